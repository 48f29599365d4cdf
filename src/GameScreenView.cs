/*
 * Drives the card table screen. Awake caches the scene's table, dealer, pot and player view
 * objects, and the public methods then turn game events from callers into view updates: dealing,
 * turns, sideshows, winners, chat and chip movement between stacks. Seats map to four opponent
 * views plus this player's view through GetVirtualPlayerSeat and GetPlayerView. Chip stacks are
 * resolved either by seat or by the reserved main and dealer pot ids. Dealer chat lines pass
 * through a queue drained in FixedUpdate, while Update handles the back key and refreshes dealer
 * and player images about once a second. Several delayed steps run as coroutines on
 * GameModel.instance rather than on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class GameScreenView : MonoBehaviour {
    #region fields

    public Action OnFinishedPotAction;
    // game contants
    private const byte MAIN_POT_ID = 255;
    /// <summary>
    /// Pot id reserved for the dealer's tip stack, resolved by GetPotChipStack in the same way as
    /// the main pot id.
    /// </summary>
    private const byte DEALER_POT_ID = 254;
    /// <summary>
    /// Minimum gap, in real-time seconds, between dealer and player image refreshes in Update.
    /// </summary>
    private const int TABLE_IMAGES_UPDATE_INTERVAL = 1; // in seconds

    /// <summary>
    /// Stays false until the first OnEnable, so the reset in OnEnable runs only when the screen is
    /// re-enabled, not on its first activation.
    /// </summary>
    private bool hasEnabledBefore = false;

    // game model
    private GameModel gameModel;

    // theme manager
    private ThemeManager themeManager;

    // this player props
    public static string AVATAR_VIEW_KEY = "Avatar_View_Key";
    /// <summary>
    /// Local player's view. GetPlayerView returns it whenever a seat id matches this player's seat.
    /// </summary>
    private ThisPlayerView thisPlayer;

    // event dispatcher
    private EventDispatcher eventDispatcher;

    // deal cards
    private DealCards dealCards;

    // pots
    private ChipStack dealerStack;
    /// <summary>
    /// Stack shown for the main pot (MAIN_POT_ID). UpdatePots sets its amount from the table's pot
    /// total.
    /// </summary>
    private CenterChipStack centreStack;

    // dealer props
    private UILabel dealerChatLabel;
    private UILabel dealerNewGameLabel;
    /// <summary>
    /// Used for one-off dealer messages such as tips and dealer changes, which bypass the queued
    /// dealer chat label.
    /// </summary>
    private DealerChatBubble dealerChatBubble;

    // theme 
    private UITexture sprite_dealerAvatar;
    private UITexture sprite_themeBg;
    private UITexture sprite_tableFelt, sprite_tableLogo;
    private Tweener activeTweener;
    /// <summary>
    /// Felt and logo textures are loaded once in Awake. ChangeTableFelt picks the gold pair for the
    /// royal game type.
    /// </summary>
    private Texture2D tex_royalTableFelt, tex_normalTableFelt, tex_royalTableLogo, tex_normalTableLogo;

    private ButtonEventHandler button_tipDealer;
    private ButtonEventHandler button_buyChips;
    private ButtonEventHandler button_themes;
    private ButtonEventHandler button_avatarToggle;
    private ButtonEventHandler button_handRankings;
    private ButtonEventHandler button_giftShop;
    private ButtonEventHandler button_openChat;
    private ButtonEventHandler button_camera;
    private ButtonEventHandler button_tableInfo;

    /// <summary>
    /// Looked up by name and may be null, which ShowChatGroup checks before toggling it.
    /// </summary>
    private GameObject _chatGroup;

    /// <summary>
    /// First-in, first-out list of dealer chat lines. FixedUpdate shows the head entry and removes
    /// it once it has aged out.
    /// </summary>
    private List<DealerChatQueueContainer> _dealerChatQueue = new List<DealerChatQueueContainer>();
    /// <summary>
    /// Set by AddDealerChatToQueue and cleared by FixedUpdate once the queue is empty, so
    /// FixedUpdate does no dealer chat work while idle.
    /// </summary>
    private bool _isShowingDealerChat = false;

    public static bool IsInGameScreen = false;

    private GameView gameView;
    private GameController gameController;

    // Big win stuff
    private UILabel label_bigWinYouWin;
    private NGUIParticleSystem bigWinCoinsParticles;
    private NGUIParticleSystem bigWinRaysParticles;

    // player props
    private PlayerView[] opponents = new PlayerView[4];

    // sub views
    private TableBottomPopup tableBottomPopup;
    private ChatHistoryPopupView chatHistoryPopup;
    private GameMenuPopupView gameMenuPopup;
    private SideshowWindow sideShowPopup;
    private DataManager dataManager;

    private ScreenshotFlashView screenshotFlashView;

    /// <summary>
    /// Real-time deadline for the next image refresh. Because it starts at zero, the first eligible
    /// Update refreshes at once.
    /// </summary>
    private float timeToUpdateTableImages = 0;
    /// <summary>
    /// Makes Update skip the image refresh on its very first call.
    /// </summary>
    private bool hasUpdatedOnce = false;

    #endregion

    #region MonoBheavior

    /// <summary>
    /// Caches every scene object by name or child path and wires the button handlers. A missing
    /// object makes GetComponent run on null and throw, and most public methods depend on these
    /// references.
    /// </summary>
    void Awake() {
        // get some components
        themeManager = FindObjectOfType<ThemeManager>();
        gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
        gameView = GameObject.Find("GameView").GetComponent<GameView>();
        dataManager = FindObjectOfType<DataManager>();
        gameController = FindObjectOfType<GameController>();
        eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
        thisPlayer = FindObjectOfType<ThisPlayerView>();
        chatHistoryPopup = FindObjectOfType<ChatHistoryPopupView>();

        // Opponent view i comes from Players/player{i}. Index i is the relative seat that
        // GetVirtualPlayerSeat produces, counted from this player.
        for (int i = 0; i < 4; i++) {
            opponents[i] = GameObject.Find("Players/player" + i).GetComponent<PlayerView>();
        }

        gameMenuPopup = transform.FindChild("GameMenuPopup").GetComponent<GameMenuPopupView>();
        gameMenuPopup.InitialiseGameMenuPopup();

        sideShowPopup = transform.FindChild("GameScreenGroup/Window_SideShow").GetComponent<SideshowWindow>();

        button_buyChips = transform.FindChild("NewButtonGroup/Group_RightIcons/Button_BuyChips").GetComponent<ButtonEventHandler>();
        button_openChat = transform.FindChild("NewButtonGroup/Group_RightIcons/Button_Chat").GetComponent<ButtonEventHandler>();
        button_camera = transform.FindChild("NewButtonGroup/Group_RightIcons/Button_Camera").GetComponent<ButtonEventHandler>();
        button_tableInfo = transform.FindChild("NewButtonGroup/Group_RightIcons/Button_TableInfo").GetComponent<ButtonEventHandler>();
        button_avatarToggle = transform.FindChild("NewButtonGroup/Group_LeftIcons/Button_AvatarToggle").GetComponent<ButtonEventHandler>();
        button_themes = transform.FindChild("NewButtonGroup/Group_LeftIcons/Button_Themes").GetComponent<ButtonEventHandler>();

        dealCards = FindObjectOfType<DealCards>();

        centreStack = GameObject.Find("CenterPotChipStack").GetComponent<CenterChipStack>();
        dealerStack = GameObject.Find("DealerPotChipStack").GetComponent<ChipStack>();
        dealerChatLabel = GameObject.Find("DealerChatLabel").GetComponent<UILabel>();
        dealerNewGameLabel = GameObject.Find("DealerNewGameLabel").GetComponent<UILabel>();
        button_tipDealer = GameObject.Find("Button_TipDealer").GetComponent<ButtonEventHandler>();
        sprite_dealerAvatar = GameObject.Find("DealerAvatar").GetComponent<UITexture>();
        sprite_themeBg = transform.FindChild("Sprite_ThemeBg").GetComponent<UITexture>();
        sprite_tableFelt = transform.FindChild("GameScreenGroup/Sprite_Table").GetComponent<UITexture>();
        sprite_tableLogo = transform.FindChild("GameScreenGroup/Sprite_Table/Sprite_Logo").GetComponent<UITexture>();
        dealerChatBubble = GameObject.Find("DealerChatBubbleGroup").GetComponent<DealerChatBubble>();

        // big win stuff
        label_bigWinYouWin = transform.Find("GameScreenGroup/Group_BigWinAnimation/Label_BigWinYouWin").GetComponent<UILabel>();
        bigWinCoinsParticles = GameObject.Find("Group_BigWinAnimation/BigWinCoinsAnimation").GetComponent<NGUIParticleSystem>();
        bigWinRaysParticles = GameObject.Find("Group_BigWinAnimation/BigWinRaysAnimation").GetComponent<NGUIParticleSystem>();

        _chatGroup = GameObject.Find("ChatButtonGroup");

        tableBottomPopup = transform.FindChild("Group_WinningPlayerBottom").GetComponent<TableBottomPopup>();
        screenshotFlashView = transform.FindChild("Group_ScreenshotFlash").GetComponent<ScreenshotFlashView>();

        // Loaded once here so ChangeTableFelt can swap textures without loading them again.
        tex_normalTableFelt = (Texture2D)Resources.Load("Game/Table/TableFelt");
        tex_royalTableFelt = (Texture2D)Resources.Load("Game/Table/TableFeltGold");
        tex_normalTableLogo = (Texture2D)Resources.Load("Game/Table/TableLogo");
        tex_royalTableLogo = (Texture2D)Resources.Load("Game/Table/TableLogoGold");

        gameView.RemoveCameraFromScreen(gameObject);

        // Awake runs once per component, so each click handler is attached only once.
        button_buyChips.Clicked += () => {
            gameView.AudioPlayer.PlayAudio("Click", false, false, 0f);
            gameView.ShowBuyChipsPopup("buychips", "GameTable");
        };

        button_themes.Clicked += () => {
            gameView.ShowChangeThemePopup();
        };

        button_avatarToggle.Clicked += () => {
            ToggleAvatarView();
        };

        button_tableInfo.Clicked += () => {
            gameView.AudioPlayer.PlayAudio("Click", false, false, 0f);
            gameView.ToggleTableInfoPopup();
        };

        // Chat history opens on the public tab only when chat is enabled in settings. Otherwise an
        // error popup explains how to turn chat on.
        button_openChat.Clicked += () => {
            if (SettingsManager.IsChatOn) {
                gameView.ShowChatHistoryPopup("PUBLIC");
            } else {
                gameView.ShowGenericError("Chat is Off", "Please turn your chat on in the settings if you want to chat", false, null);
            }
        };

        // The camera button only posts a screenshot request through the event dispatcher. The
        // flash and click sound come from TakingScreenshot.
        button_camera.Clicked += () => {
            eventDispatcher.PostScreenshot();
        };
    }

    public void ShowGameMenuPopup() {
        gameMenuPopup.Show();
    }

    public void HideGameMenuPopup() {
        gameMenuPopup.Hide();
    }

    public void ShowChatHistoryPopup(string privateChatName) {
        chatHistoryPopup.Show(privateChatName);
    }

    private void HideChatHistoryPopup() {
        chatHistoryPopup.Hide();
    }

    /// <summary>
    /// Changes the table theme
    /// </summary>
    /// <param name="themeBg">Theme background.</param>
    public void ChangeTableTheme(Texture themeBg) {
        Debug.Log("--- On changed table theme to image: " + themeBg.name);
        sprite_themeBg.mainTexture = themeBg;
    }

    /// <summary>
    /// Chooses by the model's game type. Royal tables get the gold felt and an opaque white logo;
    /// other types get the normal felt with the logo tinted black at 40% opacity.
    /// </summary>
    public void ChangeTableFelt() {
        sprite_tableFelt.mainTexture = gameModel.GameType == TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI ? tex_royalTableFelt : tex_normalTableFelt;
        sprite_tableLogo.mainTexture = gameModel.GameType == TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI ? tex_royalTableLogo : tex_normalTableLogo;
        sprite_tableLogo.color = gameModel.GameType == TeenPatti.Game.TeenPattiGameType.ROYAL_TEENPATTI ? Color.white : new Color(0, 0, 0, 0.4f);
    }

    /// <summary>
    /// Shows the chat group.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void ShowChatGroup(bool state) {
        if (_chatGroup != null) {
            _chatGroup.SetActive(state);
        }
    }

    /// <summary>
    /// Shows my chat message in my bubble
    /// </summary>
    /// <param name="msg">Message.</param>
    public void ShowThisPlayerChat(string msg) {
        thisPlayer.ShowChatMessage(msg, true);
    }

    /// <summary>
    /// Start this scene instance.
    /// </summary>
    void Start() {
        // The tip button is wired here in Start. Both dealer labels start hidden until dealer chat
        // or the new-game countdown shows them.
        button_tipDealer.Clicked += () => {
            gameView.ShowTipDealerPopup();
        };

        dealerChatLabel.gameObject.SetActive(false);
        dealerNewGameLabel.gameObject.SetActive(false);
    }

    public void PlayBigWinParticles() {


        // HideBigWinParticlesCo hides the label again after three seconds. It is a coroutine on
        // this object, so it stops if the object goes inactive first.
        label_bigWinYouWin.gameObject.SetActive(true);
        // play particles
        bigWinRaysParticles.Play();
        bigWinCoinsParticles.Play();
        // start corouitne to deactivate the label and hide particle view
        StartCoroutine(HideBigWinParticlesCo());
    }

    public void OnReceivedPrivateChatMessage(string message, byte fromSeatId) {
        // The sender must be a seated opponent. GetOpponentBySeatId returns null for this player's
        // own seat or an empty seat, and the next line dereferences the result.
        PlayerView player = GetOpponentBySeatId(fromSeatId);
        string fromName = player.playerModel.PlayerInfo.userName;

        thisPlayer.OnReceivedPrivateChatMessage(message, fromName);
        // The bracketed hex is NGUI label colour markup and [-] restores the previous colour, so
        // only the sender prefix is tinted.
        chatHistoryPopup.AddMessageToChatHistory(string.Format("[00bfff]{0} to Me: [-]{1}", fromName, message), false);
    }

    public void OnReceivedPublicChatMessage(string message, byte fromSeat) {
        // Messages from this player go to its own bubble. Any other seat is looked up among the
        // opponents.
        if (fromSeat == thisPlayer.playerModel.SeatId) {
            thisPlayer.OnSaidPublicChatMessage(message);
        } else {
            PlayerView player = GetOpponentBySeatId(fromSeat);
            player.OnSaidPublicChatMessage(message);
        }

        var playerView = GetPlayerView(fromSeat);
        // The history line says "Me" when the sender's uniqueId matches this player's. Otherwise
        // it uses the sender's user name.
        chatHistoryPopup.AddMessageToChatHistory(string.Format("[eedd82]{0}: [-]{1}", playerView.playerModel.PlayerInfo.uniqueId == gameModel.ThisPlayer.PlayerInfo.uniqueId ? "Me" : playerView.playerModel.PlayerInfo.userName, message), true);
    }

    public void TakingScreenshot() {
        gameView.AudioPlayer.PlayAudio("Click", false, false, 0f);
        screenshotFlashView.TakeScreenshot();
    }

    public void SentChatMessage() {
        thisPlayer.SentChatMessage();
    }

    public void SentPrivateChatMessage(string message, byte toSeat) {
        // The target seat must hold a seated opponent, as in OnReceivedPrivateChatMessage.
        string name = GetOpponentBySeatId(toSeat).playerModel.PlayerInfo.userName;
        thisPlayer.OnSentPrivateChatMessage(message, name);
        chatHistoryPopup.AddMessageToChatHistory(string.Format("[00bfff]Me to {0}: [-]{1}", name, message), false);
    }

    private void ToggleAvatarView() {
        // Flips the stored avatar view flag between 0 and 1, treating a missing key as 0, so the
        // first toggle stores 1. Each seated opponent and this player is then told to update its
        // avatar view.
        PlayerPrefs.SetInt(AVATAR_VIEW_KEY, PlayerPrefs.GetInt(AVATAR_VIEW_KEY, 0) == 0 ? 1 : 0);
        foreach (var opponent in opponents) {
            // Empty seats have no model and are skipped.
            if (opponent.playerModel != null) {
                opponent.UpdateAvatarView();
            }
        }
        thisPlayer.UpdateAvatarView();
    }

    private IEnumerator HideBigWinParticlesCo() {
        // Fixed three-second display time for the big win label.
        yield return new WaitForSeconds(3f);
        label_bigWinYouWin.gameObject.SetActive(false);
    }

    public void DoDealerBootChat(int minBet) {
        // Runs on GameModel.instance, so the delay survives this object being deactivated. Unity
        // stops a coroutine when its owner's GameObject goes inactive.
        GameModel.instance.StartCoroutine(DoInitialBootCollectionCo(minBet));
    }

    private IEnumerator DoInitialBootCollectionCo(int minBet) {
        // The boot line is queued 1.25 seconds after the request. For example, minBet 100 queues
        // "Collecting boot amount of 100".
        yield return new WaitForSeconds(1.25f);
        AddDealerChatToQueue("Collecting boot amount of " + minBet);
    }

    public void UpdatePlusSymbols() {
        // Touches every opponent view, including views for empty seats.
        foreach (PlayerView view in opponents) {
            view.UpdatePlusSymbol();
        }
    }

    public void AddDealerChatToQueue(string message, bool overrideQueue = false) {
        // New lines join the back of the queue. overrideQueue lets a line be cut short after 0.75
        // seconds once another line is waiting, instead of staying the full 2 seconds.
        DealerChatQueueContainer newDealerChat = new DealerChatQueueContainer(message, overrideQueue);
        _dealerChatQueue.Add(newDealerChat);
        // Wakes the queue handling in FixedUpdate.
        _isShowingDealerChat = true;
    }

    private void Update() {

        // back button
        if (Input.GetKeyDown(KeyCode.Escape) && gameView.GetCurrentErrorPopupName() != ErrorPopupView.ErrorPopupType.LeaveGame && !gameView.IsPopupShowing()) {
            // Escape opens the leave confirmation only when no popup is showing and the leave
            // popup isn't already current. A confirm leaves the current table. Either answer
            // resets the current error popup name, so Escape works again afterwards.
            gameView.DoGotoLobbyConfirm((bool res) => {
                if (res)
                    eventDispatcher.LeaveTable(gameModel.Table.Id);
                gameView.SetCurrentErrorPopupName(ErrorPopupView.ErrorPopupType.None);
            });
        }

        // Refreshes at most once per TABLE_IMAGES_UPDATE_INTERVAL of real time, which ignores
        // Time.timeScale. For example, a refresh at 10.2s sets the next deadline to 11.2s.
        if (hasUpdatedOnce && timeToUpdateTableImages < Time.realtimeSinceStartup) {
            timeToUpdateTableImages = Time.realtimeSinceStartup + TABLE_IMAGES_UPDATE_INTERVAL;
            UpdateDealerImage();
            UpdatePlayerImages();
        }

        hasUpdatedOnce = true;
    }

    private void UpdateDealerImage() {
        // If the dealer lookup throws, for example because the table is not set, the default
        // dealer texture is shown instead. On success the texture is assigned through the
        // callback.
        try {
            dataManager.DealerManager.GetDealerImageById(gameModel.Table.DealerId, (Texture texture) => {
                sprite_dealerAvatar.mainTexture = texture;
            });
        } catch {
            sprite_dealerAvatar.mainTexture = dataManager.DealerManager.GetDefaultDealerTex();
        }
    }

    private void UpdatePlayerImages() {
        // Without a table there are no players to refresh. Seats whose view can't be found are
        // skipped.
        if (gameModel.Table != null) {
            foreach (PlayerModel player in gameModel.Table.Players) {
                PlayerViewBase playerView = GetPlayerView(player.SeatId);
                if (playerView != null) {
                    playerView.UpdateGiftImage();
                    playerView.UpdateAvatarImage();
                }
            }
        }
    }

    void FixedUpdate() {
        // Runs once per physics step. Inside FixedUpdate, Time.deltaTime returns the fixed step,
        // so TimeAlive counts fixed-step seconds.
        if (_isShowingDealerChat) {
            if (_dealerChatQueue.Count > 0) {
                // The head message is written to the label on every step, so a newly promoted
                // entry appears on the next step.
                DoDealerChat(_dealerChatQueue[0].Message);
                _dealerChatQueue[0].TimeAlive += Time.deltaTime;
                // remove message if we need to override
                if (_dealerChatQueue.Count > 1 && _dealerChatQueue[0].ShouldBeOverriden && _dealerChatQueue[0].TimeAlive > 0.75f) {
                    _dealerChatQueue.RemoveAt(0);
                }

                // Any line is dropped after 2 seconds. If the check above removed an entry, this
                // reads the new head; Count is still at least one here, because removal above
                // needs Count > 1.
                if (_dealerChatQueue[0].TimeAlive > 2f) {
                    _dealerChatQueue.RemoveAt(0);
                }
            } else {
                // With the queue empty, processing stops and the label is hidden.
                _isShowingDealerChat = false;
                dealerChatLabel.gameObject.SetActive(false);
            }
        }
    }

    public void DealerWasChanged(int dealerId, int playerSeat) {
        // The new dealer texture arrives through the callback, but the bubble message is shown at
        // once. The message needs dealerId to be a valid index into Dealers and playerSeat to have
        // a view.
        dataManager.DealerManager.GetDealerImageById(dealerId, (Texture texture) => {
            sprite_dealerAvatar.mainTexture = texture;
        });
        ShowMessageInDealerChatBubble(string.Format("{0} requested {1} to deal.", GetPlayerView(playerSeat).playerModel.PlayerInfo.userName, dataManager.DealerManager.Dealers[dealerId].Name));
    }

    public void DealerWasTipped(int amount, int playerSeat) {
        // Chips fly from the player to the dealer stack with no completion step. The n0 format
        // adds group separators, so 1500 becomes "1,500" in an English culture.
        MoveChipsFromPlayerToDealer(playerSeat, amount);
        ShowMessageInDealerChatBubble(string.Format("Thanks for the {0:n0} tip {1}!", amount, GetPlayerView(playerSeat).playerModel.PlayerInfo.userName));
    }

    public void UpdateGiftImage(int seatId) {
        GetPlayerView(seatId).UpdateGiftImage();
    }

    public void OnPlayerSawCards(int seatId) {
        GetPlayerView(seatId).DoSawCards();
    }

    public void DoDealerChat(string message) {
        dealerChatLabel.text = message;
        dealerChatLabel.gameObject.SetActive(true);
    }

    private IEnumerator HideDealerChatAfterCo(float delay) {
        yield return new WaitForSeconds(delay);
        dealerChatLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only re-enables clear the dealer chat queue and refresh the requests label. The first enable
    /// just sets the flag.
    /// </summary>
    private void OnEnable() {
        if (hasEnabledBefore) {
            _isShowingDealerChat = false;
            _dealerChatQueue.Clear();
            UpdateRequestsLabel();
        }
        hasEnabledBefore = true;
    }

    private void OnDisable() {
        // Leaving the screen empties the side pots of seated players and the centre pot. The
        // dealer stack is left as it is.
        ClearAllPots();
    }

    public void DoDealerNewGameChat(string message) {
        dealerNewGameLabel.text = message;
        dealerNewGameLabel.gameObject.SetActive(true);
        // The countdown runs on GameModel.instance and replaces the given message after the first
        // second.
        GameModel.instance.StartCoroutine(DealerNewGameCountdownCo());
    }

    IEnumerator DealerNewGameCountdownCo() {
        // Six one-second ticks count from 6 down to 1 ("New game in 6 seconds" at 1s, "New game in
        // 1 seconds" at 6s). One more second then passes before the label hides, about seven
        // seconds in all.
        for (int i = 0; i < 6; i++) {
            yield return new WaitForSeconds(1f);
            int index = i;
            dealerNewGameLabel.text = "New game in " + (6 - index) + " seconds";
            dealerNewGameLabel.gameObject.SetActive(true);

        }
        yield return new WaitForSeconds(1f);
        GameModel.instance.StartCoroutine(HideNewGameLabelAfterCo(0f));
    }

    private IEnumerator HideNewGameLabelAfterCo(float delay) {
        yield return new WaitForSeconds(delay);
        dealerNewGameLabel.gameObject.SetActive(false);
    }

    private PlayerViewBase GetPlayerView(int seatId) {
        // A seat id equal to this player's seat returns this player's view. Any other seat
        // searches the opponents and yields null when nobody sits there.
        if (seatId == gameModel.ThisPlayer.SeatId) {
            return thisPlayer;
        } else {
            return GetOpponentBySeatId(seatId);
        }
    }

    private PlayerView GetOpponentBySeatId(int seatId) {
        for (int i = 0; i < opponents.Length; i++) {
            // Matches on the model's seat id, not the array index. Views without a model are
            // skipped.
            if (opponents[i] != null && opponents[i].playerModel != null && opponents[i].playerModel.SeatId == seatId) {
                return opponents[i];
            }
        }
        return null;
    }

    public void DoPlayerLeave(int seatId) {
        PlayerView player = GetOpponentBySeatId(seatId);
        // Clearing the model makes this view count as an empty seat in every loop that tests
        // playerModel.
        if (player != null) {
            player.Deactivate();
            player.playerModel = null;
        }
    }

    public void UpdateAvatar(int seatId) {
        GetPlayerView(seatId).UpdateAvatarImage();
    }

    public void DoPlayerJoin(PlayerModel player) {
        if (!gameModel.IsThisPlayer(player)) {
            // Opponents are placed by seat relative to this player, so gameModel.ThisPlayer must
            // already hold its seat.
            int virtualPos = GetVirtualPlayerSeat(player.SeatId);
            opponents[virtualPos].playerModel = player;
        } else {
            thisPlayer.playerModel = player;
        }
    }

    public void DoLoserDeclared(int seatId) {
        PlayerViewBase player = GetPlayerView(seatId);
        // The loser is marked inactive before its lose sequence plays.
        player.playerModel.Active = false;
        player.DoLoseSequence();
    }

    public void ShowTableBottomWinnerPopup(string winnerName, long potAmount, bool isThisPlayer) {
        tableBottomPopup.ShowWinner(winnerName, potAmount, isThisPlayer);
        // The popup hides itself three seconds later through a coroutine on GameModel.instance.
        HideTableBottomPopup(3f);
    }

    public void ResetBottomTableCycle() {
        tableBottomPopup.ResetCycle();
    }

    public void ShowTableBottomPopup() {
        tableBottomPopup.ShowPopup();
    }

    public void CycleBottomTablePopup() {
    }

    public void HideTableBottomPopup(float delay) {
        GameModel.instance.StartCoroutine(HideTableBottomPopupAfterCo(delay));
    }

    private IEnumerator HideTableBottomPopupAfterCo(float delay) {
        yield return new WaitForSeconds(delay);
        tableBottomPopup.HideAll();
    }

    public void ReportAbuse() {
        thisPlayer.ReportedAbuse();
    }

    public void DoWinnerDeclared(int seatId) {
        // Plays the win sequence for the winner. The crown is then shown only on the view whose
        // seat matches and hidden on every other seated player's view.
        GetPlayerView(seatId).DoWinSequence(false);

        foreach (PlayerModel player in gameModel.Table.Players) {
            PlayerViewBase playerView = GetPlayerView(player.SeatId);
            if (playerView.playerModel.SeatId == seatId) {
                playerView.ShowWinnersCrown(true);
            } else {
                playerView.ShowWinnersCrown(false);
            }
        }
    }

    public void OnStartingNewGame() {
        // Refreshes every opponent view, including views for empty seats, then this player's view.
        foreach (PlayerView view in opponents) {
            view.UpdatePlayerView();
        }
        thisPlayer.UpdatePlayerView();
    }

    public void DoRoundBegin(int minBet, long potAmount, bool rejoiningGame) {
        // collect participants
        bool[] participants = new bool[5];               // playing participants
        // Slots 0-3 follow the opponents array order and slot 4 is this player, so the flags line
        // up with the views passed to dealCards.
        PlayerViewBase[] playerViews = new PlayerViewBase[5]; // participating player views

        // opponents
        var c = 0;
        // Active seated opponents get a view. Empty or inactive seats get false and keep a null
        // view.
        foreach (var opponent in opponents) {
            if (opponent.playerModel != null && opponent.playerModel.Active) {
                participants[c] = true;
                playerViews[c] = GetPlayerView(opponent.playerModel.SeatId);
            } else {
                participants[c] = false;
            }
            c++;
        }

        // me
        if (thisPlayer.playerModel != null) {
            // This player takes part only if active. Without a model, slot 4 stays false.
            participants[4] = thisPlayer.playerModel.Active;
            playerViews[4] = GetPlayerView(thisPlayer.playerModel.SeatId);
        }
        // Any open sideshow popup is closed and the pot stacks are emptied before the deal
        // animation begins.
        HideSideShowPopup();
        ClearAllPots();
        // deal cards
        dealCards.Deal(participants, playerViews,
            () => {
                // Runs when dealing finishes: each seated opponent and then this player start the
                // round. An exception stops the remaining calls and is only logged, not rethrown.
                try {
                    foreach (var opponent in opponents) {
                        if (opponent.playerModel != null) opponent.DoRoundBegin(minBet, rejoiningGame);
                    }
                    thisPlayer.DoRoundBegin(minBet, rejoiningGame);
                } catch (Exception e) {
                    Debug.Log(e);
                }

            }, rejoiningGame);
    }

    /// <summary>
    /// Clears the side pot stacks of seated opponents and of this player, then the centre stack.
    /// Needs gameModel.ThisPlayer to be set.
    /// </summary>
    private void ClearAllPots() {
        foreach (PlayerView player in opponents) {
            if (player.playerModel != null) {
                ChipStack playerChipstack = GetPotChipStack(player.playerModel.SeatId);
                playerChipstack.Clear();
            }
        }

        ChipStack myPlayerChipStack = GetPotChipStack(gameModel.ThisPlayer.SeatId);
        myPlayerChipStack.Clear();

        ChipStack mainChipStack = GetPotChipStack(MAIN_POT_ID);
        mainChipStack.Clear();
    }

    public void UpdatePlayerStatus(int seatId) {
        GetPlayerView(seatId).UpdateStatus();
    }

    public void SetThisPlayerStatusToWaiting() {
        thisPlayer.SetStatusToWaiting();
    }

    public void DoRoundEnd() {
        foreach (PlayerView opponent in opponents) {
            opponent.DoRoundEnd();
        }
        thisPlayer.DoRoundEnd();
    }

    /// <summary>
    /// All timers are switched off first so that only the new turn's timer runs. On an opponent's
    /// turn, this player's turn is also ended.
    /// </summary>
    public void DoTurnBegin(int seatId, float elapsedTime) {
        DisableAllTimers();

        if (seatId != thisPlayer.playerModel.SeatId) {
            PlayerView turnPlayer = GetOpponentBySeatId(seatId);
            turnPlayer.DoTurnBegin(elapsedTime);
            thisPlayer.DoTurnEnd();
        } else {
            thisPlayer.DoTurnBegin(elapsedTime, true);
        }
    }

    public void DoSideShowRequest(int fromSeatId, int toSeatId, float elapsedTime) {
        // The requester's turn ends with DoTurnPlayed(-1). The request prompt goes only to the
        // target seat, and only when that seat is this player's.
        PlayerViewBase fromPlayer = GetPlayerView(fromSeatId);

        fromPlayer.DoTurnPlayed(-1);

        if (toSeatId == thisPlayer.playerModel.SeatId) {
            thisPlayer.DoSideShowRequest(true, fromSeatId, elapsedTime);
        }
    }

    public void DoSideShowResponse(int winnerId, int loserId, bool response) {
        // cancel pop up
        if (gameModel.Table.SideShowRequestedSeatId == thisPlayer.playerModel.SeatId) {
            thisPlayer.DoSideShowRequest(false, 0, 0f);
        }

        // Only an accepted sideshow has an outcome. The loser goes inactive, and the full win and
        // lose sequences play only when this player is one of the two; otherwise the loser just
        // shows as packed. Either way, the loser's turn ends with DoTurnPlayed(-1).
        if (response) {
            if (thisPlayer.playerModel.SeatId == loserId) {
                // When this player lost, HasCalledSideshow is set on its model.
                gameModel.ThisPlayer.HasCalledSideshow = true;
            }

            PlayerViewBase winPlayer = GetPlayerView(winnerId);
            PlayerViewBase losePlayer = GetPlayerView(loserId);
            losePlayer.playerModel.Active = false;
            if (gameModel.ThisPlayer.SeatId == winPlayer.playerModel.SeatId || gameModel.ThisPlayer.SeatId == losePlayer.playerModel.SeatId) {
                winPlayer.DoSideShowWinSequence();
                losePlayer.DoSideShowLoseSequence();
            } else
                losePlayer.DoPacked();

            losePlayer.DoTurnPlayed(-1);
        }
    }

    public void UpdatePlayerHand(int seatId) {
        GetPlayerView(seatId).UpdatePlayerHand();
    }

    public void DeniedSideshow(int seatId) {
        if (gameModel.ThisPlayer.SeatId == seatId)
            thisPlayer.DoSideshowDenied();
    }

    public void DoPacked(int seatId) {
        GetPlayerView(seatId).DoPacked();
    }

    /// <summary>
    /// 255 maps to the centre stack, 254 to the dealer stack, and any other id to that seat's side
    /// pot. An unknown seat or a view that throws gives null, and a null source makes the later
    /// Move call throw inside the move methods' try blocks.
    /// </summary>
    private ChipStack GetPotChipStack(int seatId) {
        ChipStack potStack = null;
        if (seatId == MAIN_POT_ID) {
            potStack = centreStack;
        } else if (seatId == DEALER_POT_ID) {
            potStack = dealerStack;
        } else {
            PlayerViewBase player = GetPlayerView(seatId);
            if (player != null)
                try {
                    potStack = player.GetSidePotChipStack();
                } catch {
                    potStack = null;
                }
        }
        return potStack;
    }

    /// <summary>
    /// The same lookup for the player's own chip stack. Returns null when the seat has no view or
    /// the view throws.
    /// </summary>
    private ChipStack GetPlayerChipStack(int seatId) {
        PlayerViewBase player = GetPlayerView(seatId);
        ChipStack playerStack = null;
        if (player != null)
            try {
                playerStack = player.GetPlayerChipStack();
            } catch {
                playerStack = null;
            }
        return playerStack;
    }

    /// <summary>
    /// On completion, the target pot's amount grows by chips and the stack is redrawn before
    /// onFinished runs. If any step throws synchronously, onFinished is called at once, so a caller
    /// waiting on it still continues.
    /// </summary>
    public void MoveChipsFromPotToPot(int sourceId, int targetId, long chips, Action onFinished) {
        try {
            ChipStack potStack = GetPotChipStack(sourceId);
            ChipStack targetStack = GetPotChipStack(targetId);
            potStack.Move(targetStack, chips, () =>
            {
                targetStack.AddToPotAmount(chips);
                targetStack.RefreshStack();

                if (onFinished != null) onFinished();
            });
        } catch {
            if (onFinished != null) onFinished();
        }
    }

    public void MoveChipsFromPlayerToPot(int sourceId, int targetId, long chips, Action onFinished) {
        try {
            ChipStack playerStack = GetPlayerChipStack(sourceId);
            ChipStack targetStack = GetPotChipStack(targetId);
            playerStack.Move(targetStack, chips, () =>
            {
                targetStack.AddToPotAmount(chips);
                targetStack.RefreshStack();

                if (onFinished != null)
                    onFinished();
            });
        } catch {
            if (onFinished != null) onFinished();
        }
    }

    public void MoveChipsFromPotToPlayer(int sourceId, int targetId, long chips, Action onFinished) {
        try {
            ChipStack sourceStack = GetPotChipStack(sourceId);
            ChipStack targetStack = GetPlayerChipStack(targetId);
            // Unlike the pot moves, no amount is added to the target stack here; onFinished goes
            // straight to Move.
            sourceStack.Move(targetStack, chips, onFinished);
        } catch {
            if (onFinished != null) onFinished();
        }
    }

    /// <summary>
    /// Moves chips into the dealer stack without waiting for a result. Any exception is swallowed.
    /// </summary>
    private void MoveChipsFromPlayerToDealer(int sourceId, long chips) {
        try {
            ChipStack playerStack = GetPlayerChipStack(sourceId);
            playerStack.Move(dealerStack, chips, null);
        } catch {
        }
    }

    public void DoTurnPlayed(int seatId, long bet) {
        GetPlayerView(seatId).DoTurnPlayed(bet);
    }

    public void UpdatePlayerView(int seatId) {
        GetPlayerView(seatId).UpdatePlayerView();
    }

    public void DoJoinedTable(int seatId) {
        GetPlayerView(seatId).DoJoinedTable();
    }

    /// <summary>
    /// Null entries in the opponents array are skipped. This player's view is always reset.
    /// </summary>
    public void ResetView() {
        // reset others
        foreach (PlayerView opponent in opponents) {
            if (opponent != null) {
                opponent.ResetPlayer();
            }
        }
        // reset myself
        thisPlayer.ResetPlayer();
    }

    private void AssignModelToView(PlayerModel player) {
        // Identifies this player by comparing uniqueId, where DoPlayerJoin calls IsThisPlayer
        // instead.
        if (gameModel.ThisPlayer.PlayerInfo.uniqueId != player.PlayerInfo.uniqueId) {
            int virtualPos = GetVirtualPlayerSeat(player.SeatId);
            opponents[virtualPos].playerModel = player;
        } else {
            thisPlayer.playerModel = player;
        }
    }

    /// <summary>
    /// Maps a seat to an opponent index relative to this player, assuming five seats numbered 0-4.
    /// With this player at seat 2, seat 3 gives (3-2+5)%5-1 = 0 and seat 1 gives (1-2+5)%5-1 = 3.
    /// This player's own seat gives -1, so call it only for opponents.
    /// </summary>
    private int GetVirtualPlayerSeat(int pos) {
        int virtualSeat = (pos - gameModel.ThisPlayer.SeatId + 5) % 5 - 1;
        return virtualSeat;
    }

    private void ClearPlayerViews() {
        foreach (PlayerView opponent in opponents) {
            opponent.Deactivate();
        }
        thisPlayer.ResetPlayer();
    }

    public void ClearChatHistory() {
        chatHistoryPopup.ClearChatHistory();
    }

    private void ShowCenterDealCards(bool state) {
        foreach (var view in opponents) view.ShowDealCardsCenter(state);
        thisPlayer.ShowDealCardsCenter(state);
    }

    /// <summary>
    /// Full reset on joining a table: theme, felt, images, deal cards, timers, crowns and chat
    /// bubbles. Every opponent view is then emptied and the models are reassigned from the table's
    /// player list, so seats left from an earlier table are not kept.
    /// </summary>
    public void OnJoinTable(bool isReenteringTable) {
        dealerChatLabel.gameObject.SetActive(false);
        dealerNewGameLabel.gameObject.SetActive(false);

        themeManager.GetThemeImageById(gameModel.Table.ThemeId, ChangeTableTheme, true);
        HideChatHistoryPopup();
        ChangeTableFelt();
        UpdateDealerImage();
        UpdatePlayerImages();

        ShowCenterDealCards(false);
        DisableAllTimers();
        DisablePlayerCrowns();
        DisablePlayerChatBubbles();

        // For a positive template id, the camera button shows only when the session check passes.
        // Otherwise the button is always shown.
        if (gameModel.CurrentSngTemplateId > 0) {
            button_camera.gameObject.SetActive(FacebookCombo.isSessionValid());
        } else {
            button_camera.gameObject.SetActive(true);
        }

        // reset all
        foreach (PlayerView view in opponents) {
            view.playerModel = null;
            view.UpdatePlayerView();
        }


        // Covers every player on the table, including this player, whom AssignModelToView routes
        // to thisPlayer.
        foreach (PlayerModel player in gameModel.Table.Players) {
            AssignModelToView(player);
            UpdatePlayerView(player.SeatId);
        }
    }

    public void OnJoinedNewTable(PlayerModel playerModel) {
        // This player's view is reset before its join animation. An opponent is first assigned to
        // its relative view, then that view is activated.
        if (gameModel.IsThisPlayer(playerModel)) {
            thisPlayer.ResetPlayer();
            DoJoinedTable(playerModel.SeatId);
        } else {
            AssignModelToView(playerModel);
            PlayerView opponent = GetOpponentBySeatId(playerModel.SeatId);
            opponent.Activate();
            DoJoinedTable(playerModel.SeatId);
        }
    }

    private void DisableAllTimers() {
        foreach (PlayerView view in opponents) {
            view.DisablePlayerTimer();
        }
        thisPlayer.DisablePlayerTimer();
    }

    private void DisablePlayerCrowns() {
        thisPlayer.ShowWinnersCrown(false);
        foreach (PlayerView view in opponents) {
            view.ShowWinnersCrown(false);
        }
    }

    private void DisablePlayerChatBubbles() {
        thisPlayer.HideChatMessage();
        foreach (PlayerView view in opponents) {
            view.HideChatMessage();
        }
    }

    public void ShowSideshowActionButton() {
        thisPlayer.ShowSideshowActionButton();
    }

    public void ShowSideShowPopup(string username, int avatarId) {
        sideShowPopup.Show(username, avatarId);
    }

    public void HideSideShowPopup() {
        sideShowPopup.Hide();
    }

    public void ShowMessageInDealerChatBubble(string message) {
        dealerChatBubble.ShowMessage(message);
    }

    public void UpdateGameScreen(bool isRejoining) {

        // Lighter than OnJoinTable: refreshes the theme and each seated player's view without
        // reassigning models.
        themeManager.GetThemeImageById(gameModel.Table.ThemeId, ChangeTableTheme, true);
        ShowCenterDealCards(false);
        foreach (PlayerModel player in gameModel.Table.Players) {
            UpdatePlayerView(player.SeatId);
        }
    }

    /// <summary>
    /// The centre stack first takes the table's total, then each listed pot is set by the id that
    /// GetPotChipStack resolves. A main pot id in the list therefore replaces that total.
    /// </summary>
    public void UpdatePots(TeenPatti.Network.Packets.PotInfo[] pots) {
        centreStack.SetPotAmount(gameModel.Table.PotAmount);
        centreStack.RefreshStack();

        foreach (TeenPatti.Network.Packets.PotInfo pot in pots) {
            ChipStack potStack = GetPotChipStack(pot.potId);
            potStack.SetPotAmount(pot.chipsInPot);
            potStack.RefreshStack();
        }
    }

    public void UpdateRequestsLabel() {
        thisPlayer.UpdateRequestsLabel();
    }

    /// <summary>
    /// One queued dealer chat line, together with how long it has been shown, measured in
    /// FixedUpdate seconds.
    /// </summary>
    private class DealerChatQueueContainer {
        public string Message;
        public bool ShouldBeOverriden; // if true, dealer chat may be overriden by another one in queue
        /// <summary>
        /// Increases only while the entry is at the head of the queue.
        /// </summary>
        public float TimeAlive;

        public DealerChatQueueContainer(string message, bool shouldOverride) {
            this.Message = message;
            this.ShouldBeOverriden = shouldOverride;
            this.TimeAlive = 0;
        }
    }

    #endregion
}
