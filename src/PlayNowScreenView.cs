/*
 * Runs the lobby screen as a Unity component. Awake looks up the scene's model, view and
 * dispatcher objects and every tile and label by hierarchy path. Start attaches click handlers,
 * and OnEnable and Reset rebuild the tile layout and player info each time the screen returns.
 * Every game-start tile follows one flow: check chips, switch to the loading state with DoLoading,
 * send a request through the event dispatcher, then stop the theme music. Update runs each frame
 * to handle Escape, show or hide the Facebook tile, count down to the cancel-joining button and
 * ease the chip and gold labels toward the model's values. Short animations run as coroutines,
 * several of them hosted on the game model rather than on this component.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using BranoVex;
using BranoVex.Util;
using TeenPatti;
using TeenPatti.Game;
using TeenPatti.Tapjoy;
using UnityEngine;

/// <summary>
/// Expects every named object and child path looked up in Awake to exist in the scene. Each lookup
/// is dereferenced straight away, so a renamed or missing object stops Awake with an exception.
/// </summary>
public class PlayNowScreenView : MonoBehaviour
{
    /// <summary>
    /// DoLoading loads this into cancelButtonTimer. Update counts it down while joining and shows
    /// the cancel button once it reaches zero, so a join that is still waiting after 20 seconds
    /// gets a way out.
    /// </summary>
    private const int SECONDS_BEFORE_CANCEL_BUTTON_APPEARS = 20;
    private const bool ENABLE_TILE_LIGHTS = false;
    /// <summary>
    /// Chip floor checked by HasEnoughChipsToPlay with a strict less-than: 99 chips is refused and
    /// 100 is allowed. It is public, static and not readonly, so it can be changed at run time, and
    /// the next check uses the new value.
    /// </summary>
    public static int MIN_AMOUNT_CHIPS_TO_PLAY_GAME = 100;
    private ButtonEventHandler button_playNow;
    private ButtonEventHandler button_privateTable;
    private ButtonEventHandler button_connectToFb;
    private ButtonEventHandler profileWidgetButton;
    private ButtonEventHandler button_settings;
    private ButtonEventHandler button_treasure;
    private ButtonEventHandler button_greenFriends;
    private ButtonEventHandler button_buyChips;
    private ButtonEventHandler button_buyChips2;
    private ButtonEventHandler button_buyGold;
    private ButtonEventHandler button_howToPlay;
    private ButtonEventHandler button_highLimit;
    private ButtonEventHandler button_fourCardVariation;
    private ButtonEventHandler button_twoCardVariation;
    private ButtonEventHandler button_muflisVariation;
    private ButtonEventHandler button_royalVariation;
    private ButtonEventHandler button_hukamVariation;
    private ButtonEventHandler button_normalVariation;
    private ButtonEventHandler button_inviteFriends;
    private ButtonEventHandler button_variations;
    private ButtonEventHandler button_sweepStakes;
    private ButtonEventHandler button_freeChipsTile;
    private ButtonEventHandler button_sale;
    private ButtonEventHandler freeChipsButton;
    private ButtonEventHandler cancelJoiningTableButton;
    private ButtonEventHandler button_leaderboard;
    private ButtonEventHandler button_sitNGo;

    private UILabel label_sweepStakesText;
    /// <summary>
    /// Light overlays for the middle tiles. Awake gathers them and then switches each one off.
    /// </summary>
    private List<UITexture> sprites_buttonLights = new List<UITexture>();

    /// <summary>
    /// True from DoLoading until a join attempt ends through HideLoading, Escape or the cancel
    /// button. Update uses it to decide whether Escape cancels the join and whether the cancel
    /// countdown runs. OnEnable and OnDisable also clear it.
    /// </summary>
    public bool isCurrentlyJoiningAGame
    {
        get;
        private set;
    }

    private PopupView itemsPopup;
    private ButtonEventHandler button_variationsClose;

    private GameObject grid_variations;
    private GameObject group_variationsScaler;
    /// <summary>
    /// Open/closed flag flipped by ToggleVariations. The panel's actual scale is driven separately
    /// by ShowVariationsCo.
    /// </summary>
    private bool areVariationsShow;

    /// <summary>
    /// X offsets keyed by how many variation tiles are active. Tiles sit 90 units apart and are
    /// centred on zero, so 3 tiles go to -90, 0 and 90, and 4 tiles go to -135, -45, 45 and 135.
    /// Keys run from 1 to 6 only, so RepositionVariationTiles needs between one and six active
    /// tiles for its lookup to succeed; zero active tiles skips the lookup entirely.
    /// </summary>
    private Dictionary<int, Vector3[]> variationTilePositions = new Dictionary<int, Vector3[]>()
				{
								{1, new Vector3[]{new Vector3(0, 0, 0)}},
								{2, new Vector3[]{new Vector3(-45, 0, 0), new Vector3(45, 0, 0)}},
								{3, new Vector3[]{new Vector3(-90, 0, 0), new Vector3(0, 0, 0), new Vector3(90, 0, 0)}},
								{4, new Vector3[]{new Vector3(-135, 0, 0), new Vector3(-45, 0, 0), new Vector3(45, 0, 0), new Vector3(135, 0, 0)}},
								{5, new Vector3[]{new Vector3(-180, 0, 0), new Vector3(-90, 0, 0), new Vector3(0, 0, 0), new Vector3(90, 0, 0), new Vector3(180, 0, 0)}},
								{6, new Vector3[]{new Vector3(-225, 0, 0), new Vector3(-135, 0, 0), new Vector3(-45, 0, 0), new Vector3(45, 0, 0), new Vector3(135, 0, 0), new Vector3(225, 0, 0)}}
		};


    /// <summary>
    /// Shown during a join wait and also by RepositionGridCo during its fade, which hides it again
    /// when it finishes.
    /// </summary>
    public GameObject loadingCircle;
    private GameObject loadingQuotes;

    private GameObject _profileWidetLoadingCircle;
    private UITexture _profileWidgetIcon;

    private EventDispatcher eventDispatcher;
    private GameView gameView;
    private GameModel gameModel;
    private TapjoyService tapjoyService;
    private DataManager dataManager;

    /// <summary>
    /// Chip count currently displayed. HandleDisplayChips moves it toward the model's value every
    /// frame instead of jumping there. It starts at zero, so the label counts up when the screen
    /// first appears.
    /// </summary>
    long currentChips;

    public UILabel label_chips;

    /// <summary>
    /// Displayed gold, eased toward the model's gold the same way as currentChips.
    /// </summary>
    long currentGold;
    public UILabel label_gold;

    private UILabel profileNameLabel;

    private UITexture sprite_levelBar;
    private UILabel label_level;
    private UISprite _playNowArrow;

    private GameObject group_playNow;
    private UISprite sprite_treasureCollectedChips;
    private Vector3 treasureStartPosition;
    private int _playNowArrowStartWidth;

    private bool hasPlayedGame = false;
    private UIGrid middleButtonsGrid;
    private UIScrollView middleButtonsScroll;

    private UILabel treasureLabel;
    private UISprite sprite_treasureGlow;

    /// <summary>
    /// Seconds left before the cancel-joining button appears. DoLoading sets it to 20, Update
    /// reduces it while joining, and it is zeroed whenever joining ends.
    /// </summary>
    float cancelButtonTimer = 0;

    private float lastFacebookSessionCheckTime;


    /// <summary>
    /// Scene singletons come from FindObjectOfType and must exist when this object wakes. Tiles
    /// under the middle grid are found relative to this transform. Top-bar and profile widgets are
    /// found by global name with GameObject.Find, which only sees active objects.
    /// </summary>
    void Awake()
    {
        gameModel = GameObject.FindObjectOfType<GameModel>();
        dataManager = GameObject.FindObjectOfType<DataManager>();
        gameView = GameObject.FindObjectOfType<GameView>();
        eventDispatcher = GameObject.FindObjectOfType<EventDispatcher>();
        tapjoyService = GameObject.FindObjectOfType<TapjoyService>();

        this.button_playNow = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Group_PlayNow/Button_PlayNow").GetComponent<ButtonEventHandler>();
        // Each middle tile has a Sprite_Lights child. The list collects them so they can be
        // switched off together further down.
        this.sprites_buttonLights.Add(this.button_playNow.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());
        this.group_playNow = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Group_PlayNow").gameObject;

        this.button_connectToFb = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_ConnectToFb").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_connectToFb.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_inviteFriends = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_InviteFriends").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_inviteFriends.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_variations = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_Variations").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_variations.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_privateTable = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_PrivateTable").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_privateTable.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_sitNGo = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_SitNGo").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_sitNGo.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_highLimit = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_HighLimit").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_highLimit.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_freeChipsTile = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_FreeChips").GetComponent<ButtonEventHandler>();
        this.sprites_buttonLights.Add(this.button_freeChipsTile.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_sweepStakes = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/Button_Sweepstakes").GetComponent<ButtonEventHandler>();
        // Text label on the sweepstakes tile, written by ConfigureLobbyTiles.
        label_sweepStakesText = this.button_sweepStakes.transform.FindChild("Label_Text").GetComponent<UILabel>();
        this.sprites_buttonLights.Add(this.button_sweepStakes.transform.FindChild("Sprite_Lights").GetComponent<UITexture>());

        this.button_fourCardVariation = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid/Button_FourCardVariation").GetComponent<ButtonEventHandler>();
        this.button_muflisVariation = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid/Button_MuflisVariation").GetComponent<ButtonEventHandler>();
        this.button_royalVariation = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid/Button_RoyalVariation").GetComponent<ButtonEventHandler>();
        this.button_twoCardVariation = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid/Button_TwoCardVariation").GetComponent<ButtonEventHandler>();
        this.button_hukamVariation = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid/Button_HukamVariation").GetComponent<ButtonEventHandler>();
        this.button_normalVariation = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid/Button_NormalVariation").GetComponent<ButtonEventHandler>();

        this.grid_variations = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler/Grid").gameObject;
        this.group_variationsScaler = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Group_Scaler").gameObject;
        // Collapses the variations panel to zero height so it starts hidden. ShowVariationsCo
        // grows its Y scale back toward 1 in steps of 0.1.
        this.group_variationsScaler.transform.localScale = new Vector3(this.group_variationsScaler.transform.localScale.x, 0f, this.group_variationsScaler.transform.localScale.z);

        this.button_variationsClose = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Button_CloseCollider").GetComponent<ButtonEventHandler>();

        this.loadingCircle = GameObject.Find("PlayNowLoadingCircle");
        this.loadingQuotes = this.loadingCircle.transform.FindChild("Label_LoadingQuotes").gameObject;

        // Popup holding the lobby tiles. DoLoading hides it while a join is pending, and
        // HideLoading, Escape and the cancel button show it again.
        this.itemsPopup = GameObject.Find("PlayNowItemsPopup").GetComponent<PopupView>();
        this.itemsPopup.DisableDepthSorting();

        this.button_settings = GameObject.Find("Button_Settings").GetComponent<ButtonEventHandler>();
        this.button_treasure = GameObject.Find("Button_Treasure").GetComponent<ButtonEventHandler>();
        this.sprite_treasureCollectedChips = this.transform.FindChild("PlayNowItemsPopup/MiddleButtonGroup/Group_Variations/Sprite_TreasureCollectChips").GetComponent<UISprite>();
        // Records where the treasure chips sprite starts, so each run of MoveTreasureToChipsCo
        // begins from the same world position rather than from where the previous run ended near
        // the chips label.
        treasureStartPosition = sprite_treasureCollectedChips.transform.position;
        this.sprite_treasureGlow = this.transform.FindChild("PlayNowItemsPopup/BottomBar/Button_Treasure/Sprite_Glow").GetComponent<UISprite>();

        this.button_greenFriends = GameObject.Find("Button_GreenFriends").GetComponent<ButtonEventHandler>();
        this.button_leaderboard = GameObject.Find("Button_Leaderboard").GetComponent<ButtonEventHandler>();
        this.treasureLabel = GameObject.Find("PlayNowTreasureLabel").GetComponent<UILabel>();

        this.button_buyChips = this.transform.FindChild("PlayNowItemsPopup/Group_TopBar/Group_Currency/Button_BuyChips").GetComponent<ButtonEventHandler>();
        this.button_buyChips2 = this.transform.FindChild("PlayNowItemsPopup/Group_TopBar/Group_Currency/Button_BuyChips2").GetComponent<ButtonEventHandler>();
        this.button_buyGold = this.transform.FindChild("PlayNowItemsPopup/Group_TopBar/Group_Currency/Button_BuyGold").GetComponent<ButtonEventHandler>();

        this.middleButtonsScroll = GameObject.Find("NewMiddleButtons").GetComponent<UIScrollView>();
        this.middleButtonsGrid = this.middleButtonsScroll.transform.FindChild("Grid").GetComponent<UIGrid>();

        this.button_howToPlay = GameObject.Find("Button_HowToPlay").GetComponent<ButtonEventHandler>();

        this.profileWidgetButton = GameObject.Find("ProfileWidgetButton").GetComponent<ButtonEventHandler>();
        this._profileWidetLoadingCircle = GameObject.Find("ProfileWidgetLoadingCircle");
        this._profileWidgetIcon = GameObject.Find("ProfileWidgetIconSprite").GetComponent<UITexture>();
        // A new material with a masking shader is made for the icon. GetFacebookProfileImage later
        // writes the photo into its _MainTex and the mask into its _AlphaTex.
        this._profileWidgetIcon.material = new Material(Shader.Find("Unlit/Transparent Colored with mask"));
        this.sprite_levelBar = GameObject.Find("Sprite_PlayNowLevelProgressFg").GetComponent<UITexture>();
        this.label_level = GameObject.Find("Label_PlayNowLevel").GetComponent<UILabel>();
        this._playNowArrow = GameObject.Find("PlayNowArrow").GetComponent<UISprite>();
        // Baseline width that the Play Now arrow animation resets to on every start, so repeated
        // enables don't accumulate width changes.
        _playNowArrowStartWidth = _playNowArrow.width;
        this.profileNameLabel = GameObject.Find("ProfileWidgetNameLabel").GetComponent<UILabel>();
        this.label_chips = GameObject.Find("ProfileWidgetChipsLabel").GetComponent<UILabel>();
        this.label_gold = GameObject.Find("ProfileWidgetGoldLabel").GetComponent<UILabel>();
        this.cancelJoiningTableButton = this.transform.FindChild("PlayNowLoadingCircle/CancelJoiningTableButton").GetComponent<ButtonEventHandler>();

        // Sales events from the dispatcher open the sales popup only once TeenPattiSceneManager
        // reports the screens loaded; see OnReceivedSales.
        this.eventDispatcher.ReceivedSalesEvent += OnReceivedSales;

        foreach (var sprite in this.sprites_buttonLights)
        {
            sprite.gameObject.SetActive(false);
        }

        // Anchors the middle scroll panel to the camera that gameView.RemoveCameraFromScreen
        // returns for this screen.
        var camera = this.gameView.RemoveCameraFromScreen(this.gameObject);
        this.middleButtonsScroll.GetComponent<UIPanel>().SetAnchor(camera);

    }

    /// <summary>
    /// A sales event that arrives before the screens are loaded shows nothing here. Reset checks
    /// the same flag and shows the sales popup on a later return to the lobby.
    /// </summary>
    void OnReceivedSales()
    {
        if (TeenPattiSceneManager.ScreensLoaded)
        {
            gameView.ShowSalesPopup();
        }
    }

    /// <summary>
    /// Shows only the variation tiles the model enables, then re-centres them. The normal-variation
    /// tile is not toggled in this method, so its existing active state still counts toward the
    /// tile total used for positioning.
    /// </summary>
    void ShowVariationTiles()
    {
        this.button_fourCardVariation.gameObject.SetActive(this.gameModel.BestOfFourTileEnabled);
        this.button_hukamVariation.gameObject.SetActive(this.gameModel.HukamTileEnabled);
        this.button_muflisVariation.gameObject.SetActive(this.gameModel.MuflisTileEnabled);
        this.button_royalVariation.gameObject.SetActive(this.gameModel.RoyalTileEnabled);
        this.button_twoCardVariation.gameObject.SetActive(this.gameModel.ImagineOneTileEnabled);
        this.RepositionVariationTiles();
    }


    /// <summary>
    /// Chooses which middle tiles show, and in what order, from two facts: whether a purchase was
    /// ever recorded in PlayerPrefs, and how many games the player has played. Players with a
    /// purchase get the same layout as players without one who have played 50 or more games. Each
    /// tile is renamed to a three-digit numeric string, and equal-length digit strings sort the
    /// same alphabetically and numerically. A grid sorted by name therefore lays them out in this
    /// order once ResetScrollView repositions it.
    /// </summary>
    void ReorderMiddleButtons()
    {
        // A missing key reads as 0, so a fresh install counts as never having purchased.
        if (PlayerPrefs.GetInt(EventDispatcherV2.HAS_MADE_ONE_PURCHASE, 0) == 0)
        {
            // Fewer than 5 games: Play Now and Variations always show and three tiles follow model
            // flags. The Facebook, invite, high-limit and free-chips tiles are hidden. The invite
            // tile gets no new name here since it is hidden.
            if (this.gameModel.ThisPlayer.playerStats.gamesPlayed < 5)
            {
                group_playNow.name = "902";
                button_variations.name = "903";
                
                button_sitNGo.name = "904";
                button_sweepStakes.name = "905";
                button_privateTable.name = "906";

                group_playNow.gameObject.SetActive(true);
                button_variations.gameObject.SetActive(true);

                this.button_sitNGo.gameObject.SetActive(this.gameModel.SitNGoTileEnabled);
                this.button_sweepStakes.gameObject.SetActive(gameModel.SweepstakesTileEnabled);
                this.button_privateTable.gameObject.SetActive(this.gameModel.PrivateTablesTileEnabled);
                this.button_connectToFb.gameObject.SetActive(false);
                this.button_inviteFriends.gameObject.SetActive(false);
                this.button_highLimit.gameObject.SetActive(false);
                this.button_freeChipsTile.gameObject.SetActive(false);
            }
            else if (gameModel.ThisPlayer.playerStats.gamesPlayed < 50)
            {
                button_inviteFriends.name = "901";
                group_playNow.name = "902";
                button_variations.name = "903";
                button_highLimit.name = "904";
                button_sweepStakes.name = "905";
                button_sitNGo.name = "906";
                button_privateTable.name = "907";

                button_connectToFb.name = "908";

                button_inviteFriends.gameObject.SetActive(true);
                group_playNow.gameObject.SetActive(true);
                button_variations.gameObject.SetActive(true);
                this.button_highLimit.gameObject.SetActive(this.gameModel.NonLimitTileEnabled);
                this.button_sweepStakes.gameObject.SetActive(gameModel.SweepstakesTileEnabled);
                this.button_sitNGo.gameObject.SetActive(this.gameModel.SitNGoTileEnabled);
                this.button_privateTable.gameObject.SetActive(this.gameModel.PrivateTablesTileEnabled);
                this.button_connectToFb.gameObject.SetActive(true);
                this.button_freeChipsTile.gameObject.SetActive(false);
            }
            else
            {
                group_playNow.name = "901";
                button_variations.name = "902";
                button_sitNGo.name = "903";
                button_sweepStakes.name = "904";
                button_highLimit.name = "905";
                button_privateTable.name = "906";

                group_playNow.gameObject.SetActive(true);
                button_variations.gameObject.SetActive(true);
                this.button_sitNGo.gameObject.SetActive(this.gameModel.SitNGoTileEnabled);
                this.button_sweepStakes.gameObject.SetActive(gameModel.SweepstakesTileEnabled);
                this.button_highLimit.gameObject.SetActive(this.gameModel.NonLimitTileEnabled);
                this.button_privateTable.gameObject.SetActive(this.gameModel.PrivateTablesTileEnabled);
                this.button_connectToFb.gameObject.SetActive(false);
                this.button_inviteFriends.gameObject.SetActive(false);
                this.button_freeChipsTile.gameObject.SetActive(false);
            }
        }
        else
        {
            group_playNow.name = "901";
            button_variations.name = "902";
            button_sitNGo.name = "903";
            button_sweepStakes.name = "904";
            button_highLimit.name = "905";
            button_privateTable.name = "906";

            group_playNow.gameObject.SetActive(true);
            button_variations.gameObject.SetActive(true);
            this.button_sitNGo.gameObject.SetActive(this.gameModel.SitNGoTileEnabled);
            this.button_sweepStakes.gameObject.SetActive(gameModel.SweepstakesTileEnabled);
            this.button_highLimit.gameObject.SetActive(this.gameModel.NonLimitTileEnabled);
            this.button_privateTable.gameObject.SetActive(this.gameModel.PrivateTablesTileEnabled);
            this.button_connectToFb.gameObject.SetActive(false);
            this.button_inviteFriends.gameObject.SetActive(false);
            this.button_freeChipsTile.gameObject.SetActive(false);
        }

        // Starts the fade-out, reposition and fade-in coroutine so the renamed and toggled tiles
        // are laid out again.
        this.ResetScrollView();

    }

    /// <summary>
    /// timeLeft is a count of seconds, so 3725 becomes 01:02:05. Only the hours part of the
    /// TimeSpan is printed, so a value of a day or more loses its days: 90000 seconds shows as
    /// 01:00:00.
    /// </summary>
    public void UpdateTreasureChestTimeLeft(int timeLeft)
    {
        TimeSpan timeSpan = new TimeSpan(0, 0, timeLeft);

        this.treasureLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// Enabling makes the button white, turns the glow on and puts a claim prompt in the label.
    /// Disabling only greys the button and hides the glow; the label keeps its text until
    /// UpdateTreasureChestTimeLeft writes a time.
    /// </summary>
    public void EnableTreasureChestButton(bool enabled)
    {
        if (enabled)
        {
            this.button_treasure.uiButton.defaultColor = Color.white;
            this.EnableTreasureChestGlow();
            this.treasureLabel.text = "Claim Now!";
        }
        else
        {
            this.button_treasure.uiButton.defaultColor = Color.gray;
            this.DisableTreasureChestGlow();
        }
    }


    /// <summary>
    /// The coroutine is hosted on GameModel.instance, so StopCoroutine calls made on this component
    /// do not affect it.
    /// </summary>
    public void DoTreasureCollectedChipsAnimation()
    {
        GameModel.instance.StartCoroutine(MoveTreasureToChipsCo());
    }

    /// <summary>
    /// Runs three phases, each step waiting for a fixed update: fade in over 14 steps, slide toward
    /// the chips label, then fade out over 14 steps. The slide moves at most Time.deltaTime world
    /// units per step and ends once within 0.05 units. Vector2.Distance ignores z, so a depth
    /// difference alone does not keep the loop running.
    /// </summary>
    IEnumerator MoveTreasureToChipsCo()
    {
        // Resets to the remembered start and full transparency so a rerun doesn't begin mid-screen
        // or already visible.
        sprite_treasureCollectedChips.transform.position = treasureStartPosition;
        sprite_treasureCollectedChips.alpha = 0f;

        yield return new WaitForFixedUpdate();

        // Fourteen steps of 1/14 take alpha from 0 to about 1, and the same steps later take it
        // back down.
        float increment = 1f / 14f;
        for (int i = 0; i < 14; i++)
        {
            sprite_treasureCollectedChips.alpha += increment;
            yield return new WaitForFixedUpdate();
        }

        while (Vector2.Distance(sprite_treasureCollectedChips.transform.position, label_chips.transform.position) > .05f)
        {
            sprite_treasureCollectedChips.transform.position = Vector3.MoveTowards(sprite_treasureCollectedChips.transform.position, label_chips.transform.position, Time.deltaTime);

            yield return new WaitForFixedUpdate();
        }

        for (int i = 0; i < 14; i++)
        {
            sprite_treasureCollectedChips.alpha -= increment;
            yield return new WaitForFixedUpdate();
        }
    }

    private void EnableTreasureChestGlow()
    {
        this.sprite_treasureGlow.gameObject.SetActive(true);
    }

    private void DisableTreasureChestGlow()
    {
        this.sprite_treasureGlow.gameObject.SetActive(false);
    }


    /// <summary>
    /// Started by method name so it can be stopped later using the same string.
    /// </summary>
    void DoPlayNowAnimation()
    {
        this.StartCoroutine("DoPlayNowAnimationCo");
    }

    /// <summary>
    /// Endless loop that pulses the arrow. Over each block of 40 fixed updates the width changes by
    /// 1 on the 20 even steps, so it grows 20 pixels. The sign then flips and it shrinks 20, back
    /// to the start width. It runs until the coroutine is stopped or the object is deactivated.
    /// </summary>
    IEnumerator DoPlayNowAnimationCo()
    {
        float multiplier = 1f;
        float glowIncrement = .025f;

        _playNowArrow.width = _playNowArrowStartWidth;

        while (true)
        {
            for (int i = 0; i < 40; i++)
            {
                if (i % 2 == 0)
                {
                    // The cast truncates, but multiplier is only ever 1 or -1, so each even step
                    // changes the width by exactly one pixel.
                    _playNowArrow.width += (int) multiplier;
                }
                yield return new WaitForFixedUpdate();
            }
            multiplier *= -1;
        }
    }

    /// <summary>
    /// Separates the first enable from later returns to the lobby. The first enable happens during
    /// scene load, before Start, and only later enables run Reset.
    /// </summary>
    private bool hasEnabledBefore = false;
    void OnEnable()
    {
		
        this.isCurrentlyJoiningAGame = false;
        cancelButtonTimer = 0f;

        // The arrow animation starts only when the model already has a player with stats.
        if (this.gameModel.ThisPlayer != null && this.gameModel.ThisPlayer.playerStats != null)
        {
            DoPlayNowAnimation();
        }

        if (hasEnabledBefore)
        {
            // On a return to the lobby, Reset rebuilds the layout and player info. Then each NGUI
            // particle system under BackgroundElements is stopped and played so its effect starts
            // fresh.
            Reset();

            foreach (Transform child in transform.FindChild("BackgroundElements"))
            {
                var particles = child.GetComponent<NGUIParticleSystem>();
                if (particles)
                {
                    particles.Stop();
                    particles.Play();
                }
            }
        }

        hasEnabledBefore = true;
    }

    /// <summary>
    /// Leaving the lobby stops the theme music, collapses the variations panel and clears the
    /// joining state and cancel button, so the next enable starts idle.
    /// </summary>
    void OnDisable()
    {
		GameView.Instance.AudioPlayer.StopThemeMusic();
		try
		{
			GameView.Instance.StopCoroutine("DoPlayNowAnimationCo");
		}
		catch (Exception e)
		{
			
		}
        // ShowVariations hosts its coroutine on the game model, so the collapse can still run
        // after this object becomes inactive. An inactive object cannot start a coroutine of its
        // own.
        ShowVariations(false);
        this.CancelInvoke("ShowCancelButton");
        this.isCurrentlyJoiningAGame = false;
        this.cancelJoiningTableButton.gameObject.SetActive(false);
    }

    public void SetFacebookImageToLoading()
    {
        _profileWidetLoadingCircle.SetActive(true);
    }

    /// <summary>
    /// Set while a profile-image request is outstanding. HandleProfileImage checks it so Update
    /// doesn't issue a new request every frame while waiting.
    /// </summary>
    public bool isGettingFacebookImage = false;
    /// <summary>
    /// Shows the loading circle in place of the icon until the callback arrives. The callback then
    /// puts the photo into the icon's texture and material, with the helper's photo mask as the
    /// alpha texture. It clears the in-flight flag before anything else.
    /// </summary>
    public void GetFacebookProfileImage(long id)
    {
        _profileWidetLoadingCircle.SetActive(true);
        _profileWidgetIcon.gameObject.SetActive(false);
            
        isGettingFacebookImage = true;
        FacebookHelper.instance.GetFacebookProfileImage(id, (tex) =>
        {
            isGettingFacebookImage = false;
            _profileWidgetIcon.mainTexture = tex;

            _profileWidgetIcon.material.SetTexture("_MainTex", tex);
            _profileWidgetIcon.material.SetTexture("_AlphaTex", FacebookHelper.instance.photoMask);

            _profileWidetLoadingCircle.SetActive(false);
            _profileWidgetIcon.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Enters the joining state: hides the tile popup, collapses the variations panel, shows the
    /// loading circle and arms the 20-second cancel countdown that Update runs. Click handlers call
    /// this before sending the join request.
    /// </summary>
    public void DoLoading()
    {
        this.itemsPopup.Hide();
        this.ShowVariations(false);
        loadingCircle.gameObject.SetActive(true);
        isCurrentlyJoiningAGame = true;

        cancelButtonTimer = SECONDS_BEFORE_CANCEL_BUTTON_APPEARS;
    }

    /// <summary>
    /// Leaves the joining state and undoes everything DoLoading set, including hiding the cancel
    /// button and zeroing the countdown.
    /// </summary>
    public void HideLoading()
    {
        this.itemsPopup.Show();
        loadingCircle.gameObject.SetActive(false);
        cancelJoiningTableButton.gameObject.SetActive(false);
        isCurrentlyJoiningAGame = false;
        cancelButtonTimer = 0f;
    }

    /// <summary>
    /// Update reads this every frame. While it is true the Facebook tile is hidden, whatever the
    /// number of games played.
    /// </summary>
    public static bool IsLoggedInWithFacebook = false;

    /// <summary>
    /// Rebuilds the lobby for a return visit. It turns the music on, hides the loading circle,
    /// shows and reorders the tiles, filters and re-centres the variation tiles, and refreshes the
    /// name, photo and level. ReorderMiddleButtons starts the reposition coroutine, which shows the
    /// loading circle during its fade, so the circle hidden here reappears briefly.
    /// </summary>
    public void Reset()
    {
		GameView.Instance.AudioPlayer.PlayThemeMusic();
        this.loadingCircle.gameObject.SetActive(false);
        this.itemsPopup.Show();
        ReorderMiddleButtons();
        ShowVariationTiles();
        this.UpdatePlayerInfo();

        if (TeenPattiSceneManager.ScreensLoaded)
        {
            gameView.ShowSalesPopup();
        }
    }


    /// <summary>
    /// Hosted on GameModel.instance rather than on this component.
    /// </summary>
    public void ResetScrollView()
    {
        GameModel.instance.StartCoroutine(this.RepositionGridCo());
    }


    /// <summary>
    /// Moves the displayed chips and gold toward the model values through Helper.IncrementValue,
    /// using the same two tuning numbers for both. Gold is printed with thousands separators, so
    /// 1234567 shows as 1,234,567. Nothing changes while the player or its PlayerInfo is null.
    /// </summary>
    private void HandleDisplayChips()
    {
        if (gameModel.ThisPlayer != null && gameModel.ThisPlayer.PlayerInfo != null)
        {
            currentChips = Helper.IncrementValue(currentChips, gameModel.ThisPlayer.PlayerInfo.chips, 1.7f, 1.07f);
            this.label_chips.text = NumberUtil.FormatChips(currentChips);


            currentGold = Helper.IncrementValue(currentGold, gameModel.ThisPlayer.Gold, 1.7f, 1.07f);
            this.label_gold.text = currentGold.ToString("#,0");
        }
    }

    /// <summary>
    /// Runs each frame in this order: Escape handling, Facebook tile visibility, the cancel-button
    /// countdown, the animated currency labels, then the profile photo check.
    /// </summary>
    void Update()
    {
        // Escape during a join cancels it with the same steps as the cancel button. Otherwise it
        // asks whether to quit, but only when the quit prompt isn't already the current error
        // popup and no other popup is showing, so repeated presses don't stack prompts.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isCurrentlyJoiningAGame)
            {
                this.itemsPopup.Show();
                this.loadingCircle.gameObject.SetActive(false);
                GameView.Instance.AudioPlayer.PlayThemeMusic();
                this.eventDispatcher.CancelJoinGame();
                isCurrentlyJoiningAGame = false;
                cancelButtonTimer = 0f;
            }
            else if (gameView.GetCurrentErrorPopupName() != ErrorPopupView.ErrorPopupType.QuitApplication && !gameView.IsPopupShowing())
            {
                gameView.DoQuitGameConfirm((res) =>
                {
                    if (res)
                    {
                        Application.Quit();
                    }
                    // Clears the recorded popup type whatever the answer, so a later Escape can
                    // open the prompt again.
                    gameView.SetCurrentErrorPopupName(ErrorPopupView.ErrorPopupType.None);
                });
            }
        }

        // Each change to the Facebook tile's visibility repositions the grid at once. The
        // activeSelf checks make Reposition run only on an actual change, not every frame.
        if (IsLoggedInWithFacebook)
        {
            if (this.button_connectToFb.gameObject.activeSelf)
            {
                this.button_connectToFb.gameObject.SetActive(false);
                this.middleButtonsGrid.Reposition();
            }
        }
        else
        {
            // When not logged in, the tile hides below 6 games and above 50, and shows from 6
            // through 50. This overrides the visibility ReorderMiddleButtons set: a purchasing
            // player with 20 games sees the tile even though that layout hides it.
            if (gameModel != null && gameModel.ThisPlayer != null && gameModel.ThisPlayer.playerStats != null
                && (gameModel.ThisPlayer.playerStats.gamesPlayed < 6 || gameModel.ThisPlayer.playerStats.gamesPlayed > 50))
            {
                if (this.button_connectToFb.gameObject.activeSelf)
                {
                    this.button_connectToFb.gameObject.SetActive(false);
                    this.middleButtonsGrid.Reposition();
                }
            }
            else if (!this.button_connectToFb.gameObject.activeSelf)
            {
                this.button_connectToFb.gameObject.SetActive(true);
                this.middleButtonsGrid.Reposition();
            }
        }

        // Counts down from the value DoLoading set. Once it drops to zero or below the button is
        // activated, and ShowCancelButton is called again on each later frame, which only
        // re-activates an already active object.
        if (isCurrentlyJoiningAGame)
        {
            cancelButtonTimer -= Time.deltaTime;
            if (cancelButtonTimer <= 0f)
            {
                ShowCancelButton();
            }
        }
        else if (cancelJoiningTableButton.gameObject.activeSelf)
        {
            cancelJoiningTableButton.gameObject.SetActive(false);
        }

        HandleDisplayChips();
        HandleProfileImage();
    }

    /// <summary>
    /// Requests the photo when the player has a Facebook id, the icon still shows the helper's
    /// default image and no request is in flight. Expects ThisPlayer to be set whenever Update
    /// runs.
    /// </summary>
    void HandleProfileImage()
    {
        if (gameModel.ThisPlayer.FacebookId > 0 && _profileWidgetIcon.mainTexture == FacebookHelper.instance.DefaultProfileImage && !isGettingFacebookImage)
        {
            GetFacebookProfileImage(gameModel.ThisPlayer.FacebookId);
        }
    }

    /// <summary>
    /// Fades the middle panel out in 4 steps of 0.25, repositions the grid, waits half a second and
    /// resets the scroll position. It then fades back in 4 steps and plays a click sound. The
    /// loading circle shows meanwhile without its quotes label, which is turned back on at the end.
    /// Alpha changes are relative, so a fade from 1 to 0 and back assumes the panel starts fully
    /// opaque.
    /// </summary>
    IEnumerator RepositionGridCo()
    {
        loadingCircle.gameObject.SetActive(true);
        loadingQuotes.gameObject.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            this.middleButtonsScroll.panel.alpha -= .25f;
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForFixedUpdate();

        this.middleButtonsGrid.Reposition();
        yield return new WaitForSeconds(.5f);
        this.middleButtonsScroll.ResetPosition();

        loadingCircle.gameObject.SetActive(false);
        loadingQuotes.gameObject.SetActive(true);

        for (int i = 0; i < 4; i++)
        {
            this.middleButtonsScroll.panel.alpha += .25f;
            yield return new WaitForFixedUpdate();
        }

        gameView.AudioPlayer.PlayAudio("Click");
    }

    /// <summary>
    /// Fills the name label, requests the Facebook photo and refreshes the level text and bar.
    /// Requires ThisPlayer and its PlayerInfo to be set.
    /// </summary>
    private void UpdatePlayerInfo()
    {
        this.profileNameLabel.text = string.Format("{0}", this.gameModel.ThisPlayer.PlayerInfo.userName);


        GetFacebookProfileImage(gameModel.ThisPlayer.FacebookId);
        UpdateLevelInfo();
    }

    /// <summary>
    /// The bar fill is the level-up manager's completion value for the player's experience, applied
    /// as UITexture.fillAmount, which works in the 0 to 1 range.
    /// </summary>
    private void UpdateLevelInfo()
    {
        this.label_level.text = string.Format("Level {0}", gameModel.ThisPlayer.Level);
        this.sprite_levelBar.fillAmount = dataManager.LevelUpManager.LevelCompletion(gameModel.ThisPlayer.Exp);
    }

    /// <summary>
    /// Only the sweepstakes tile text is configured here.
    /// </summary>
    public void ConfigureLobbyTiles(string sweepStakesText)
    {
        this.label_sweepStakesText.text = sweepStakesText;
    }

    /// <summary>
    /// Collects the active children of the variations grid in hierarchy order and places the i-th
    /// child at the i-th offset for that count, keeping y and z at 0. With 2 active tiles they land
    /// at x = -45 and 45.
    /// </summary>
    private void RepositionVariationTiles()
    {
        var tiles = new List<GameObject>();
        foreach (Transform tile in this.grid_variations.transform)
        {
            if (tile.gameObject.activeSelf)
            {
                tiles.Add(tile.gameObject);
            }
        }

        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].transform.localPosition = new Vector3(this.variationTilePositions[tiles.Count][i].x, 0f, 0f);
        }
    }

    void ShowCancelButton()
    {
        cancelJoiningTableButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns true unless the player has fewer than MIN_AMOUNT_CHIPS_TO_PLAY_GAME chips. In that
    /// case it offers, through the insufficient-funds popup, the pack the model picks for that
    /// amount. Any exception while reading the player or showing the popup also returns false, so a
    /// missing player blocks the join instead of throwing.
    /// </summary>
    bool HasEnoughChipsToPlay()
    {
        bool hasEnough = true;
        try
        {
            if (gameModel.ThisPlayer.PlayerInfo.chips < MIN_AMOUNT_CHIPS_TO_PLAY_GAME)
            {
                this.gameView.ShowInsufficientFundsPopup("You don't have a sufficient amount to play.\nBuy chips?",
                                                     gameModel.GetPackToSatisfyAmount(MIN_AMOUNT_CHIPS_TO_PLAY_GAME), null);
                hasEnough = false;
            }
        }
        catch (Exception e)
        {
            hasEnough = false;
        }

        return hasEnough;
    }

    /// <summary>
    /// Flips the remembered state and animates toward it. Both the Variations tile and the close
    /// collider call this.
    /// </summary>
    void ToggleVariations()
    {
        areVariationsShow = !areVariationsShow;
        this.ShowVariations(areVariationsShow);
    }

    /// <summary>
    /// The coroutine is hosted on the game model, and nothing runs if the model reference is
    /// missing.
    /// </summary>
    void ShowVariations(bool state)
    {
        if(this.gameModel != null)
            this.gameModel.StartCoroutine(ShowVariationsCo(state));
    }

    /// <summary>
    /// Moves the panel's Y scale by 0.1 per fixed update for 10 steps, clamped to 0..1, so opening
    /// fully from closed takes all 10 steps. Starting from a partly open panel still runs 10 steps,
    /// and the clamp absorbs the extra. The close collider is toggled immediately, before the
    /// animation begins.
    /// </summary>
    IEnumerator ShowVariationsCo(bool state)
    {
        this.button_variationsClose.gameObject.SetActive(state);
        float increment = 0.1f;
        int multiplier = (state) ? 1 : -1;

        float newScaleY = 0f;

        for (int i = 0; i < 10; i++)
        {
            newScaleY = Mathf.Clamp01(this.group_variationsScaler.transform.localScale.y + (increment * multiplier));
            this.group_variationsScaler.transform.localScale = new Vector3(this.group_variationsScaler.transform.localScale.x, newScaleY, this.group_variationsScaler.transform.localScale.z);
            yield return new WaitForFixedUpdate();
        }
    }


    /// <summary>
    /// Attaches all click handlers, which relies on Awake having already found every button. Each
    /// play tile repeats one sequence: chip check, DoLoading, the dispatcher request, stop the
    /// theme music, then the analytics events.
    /// </summary>
    void Start()
    {

        this.button_variationsClose.Clicked += () =>
        {
            this.ToggleVariations();
        };

        this.button_variations.Clicked += () =>
        {
            this.ToggleVariations();
        };

        // Play Now and the normal-variation tile both send QuickPlay. The normal tile logs the
        // TEENPATTI game type as its analytics type.
        this.button_playNow.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.QuickPlay();
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: QUICK_PLAY");
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", "QUICK_PLAY");
            }
        };


        this.button_howToPlay.Clicked += () =>
        {
            this.gameView.ShowHowToPlayPopup();
        };

        // Opens the Tapjoy offer wall and records the event in both analytics services.
        this.button_freeChipsTile.Clicked += () =>
        {
            this.tapjoyService.ShowOfferWall();

            GA.API.Design.NewEvent("Showing_Tapjoy_Offers");
            LocalyticsManager.TagEvent("Showing_Tapjoy_Offers");
        };

        this.button_sweepStakes.Clicked += () =>
        {
            this.eventDispatcher.RequestSweepStakesList();
        };
        // High limit sends the plain game type with false as the first PlayGame argument, whereas
        // every variation tile passes true.
        this.button_highLimit.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.PlayGame(false, TeenPatti.Game.TeenPattiGameType.TEENPATTI);
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: HIGH_LIMIT");
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", "HIGH_LIMIT");
            }
        };

        this.button_fourCardVariation.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.PlayGame(true, TeenPatti.Game.TeenPattiGameType.BEST_OF_FOUR);
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: " + TeenPatti.Game.TeenPattiGameType.BEST_OF_FOUR.ToString());
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", TeenPatti.Game.TeenPattiGameType.BEST_OF_FOUR.ToString());
            }
        };

        this.button_twoCardVariation.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.PlayGame(true, TeenPatti.Game.TeenPattiGameType.IMAGINE_ONE);
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: " + TeenPatti.Game.TeenPattiGameType.IMAGINE_ONE.ToString());
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", TeenPatti.Game.TeenPattiGameType.IMAGINE_ONE.ToString());
            }
        };

        this.button_muflisVariation.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.PlayGame(true, TeenPatti.Game.TeenPattiGameType.MUFLIS);
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: " + TeenPatti.Game.TeenPattiGameType.MUFLIS.ToString());
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", TeenPatti.Game.TeenPattiGameType.MUFLIS.ToString());
            }
        };

        this.button_royalVariation.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.PlayGame(true, TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI);
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: " + TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI.ToString());
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI.ToString());
            }
        };


        this.button_normalVariation.Clicked += () =>
        {
            if (HasEnoughChipsToPlay())
            {
                DoLoading();
                this.eventDispatcher.QuickPlay();
                GameView.Instance.AudioPlayer.StopThemeMusic();
                this.hasPlayedGame = true;

                GA.API.Design.NewEvent("Clicked_Play_Game: " + TeenPatti.Game.TeenPattiGameType.TEENPATTI.ToString());
                LocalyticsManager.TagEvent("Clicked_Play_Game", "Type", TeenPatti.Game.TeenPattiGameType.TEENPATTI.ToString());
            }
        };

        this.button_privateTable.Clicked += () =>
        {
            this.gameView.ShowPrivateTablePopup();
        };
        this.button_sitNGo.Clicked += () =>
        {
            this.gameView.ShowSitNGoSetup();
        };
        this.button_connectToFb.Clicked += () =>
        {
            this.eventDispatcher.FacebookLogin();
        };
        this.profileWidgetButton.Clicked += () =>
        {
            this.gameView.ShowProfilePopup(this.gameModel.ThisPlayer.PlayerInfo.uniqueId);

            GA.API.Design.NewEvent("Show_Profile_Popup");
            LocalyticsManager.TagEvent("Show_Profile_Popup");
        };
        this.button_inviteFriends.Clicked += () =>
        {
            this.gameView.ShowInviteFriendsMiscPopup();
        };
        this.button_settings.Clicked += () =>
        {
            this.gameView.ShowSettingsView();
        };
        // Zero or negative time left means the reward is ready, and it is claimed through the
        // dispatcher. Otherwise the remaining time is truncated to whole seconds and shown in an
        // HH:MM:SS message.
        this.button_treasure.Clicked += () =>
        {
            if (GameView.TreasureTimeLeft <= 0)
            {
                this.eventDispatcher.CollectTreasureChestReward();
            }
            else
            {
                TimeSpan timeSpan = new TimeSpan(0, 0, (int)GameView.TreasureTimeLeft);

                string timeLeft = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                this.gameView.ShowGenericError("Chance for a Massive Reward!", "Come back in " + timeLeft + " to collect a bonus. One lucky winner gets 1 million chips every day.", false, null);
            }
        };
        this.button_greenFriends.Clicked += () =>
        {
            this.gameView.ShowInviteFriends("playwithfriends");
        };
        this.button_leaderboard.Clicked += () =>
        {
            this.gameView.ShowLeaderboardPopup(true);
        };

        this.button_buyChips.Clicked += () =>
        {
            this.gameView.ShowBuyChipsPopup("buychips", "Lobby");
        };
        this.button_buyChips2.Clicked += () =>
        {
            this.gameView.ShowBuyChipsPopup("buychips", "Lobby");
        };
        this.button_buyGold.Clicked += () =>
        {
            this.gameView.ShowBuyChipsPopup("buygold", "Lobby");
        };

        // Undoes the joining state like HideLoading, and also restarts the theme music and tells
        // the dispatcher to cancel the join.
        this.cancelJoiningTableButton.Clicked += () =>
        {
            this.itemsPopup.Show();
            this.loadingCircle.gameObject.SetActive(false);
            GameView.Instance.AudioPlayer.PlayThemeMusic();
            this.eventDispatcher.CancelJoinGame();

            cancelJoiningTableButton.gameObject.SetActive(false);
            isCurrentlyJoiningAGame = false;
            cancelButtonTimer = 0f;
        };
    }
}
