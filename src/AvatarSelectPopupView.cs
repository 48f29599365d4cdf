/*
 * Shows a scrollable popup of avatars where the player can select an owned avatar or buy one whose
 * level requirement they meet. Awake caches scene objects and the AvatarView children already
 * placed under the grid, hiding all of them. It then wires the handlers: centering a grid child
 * makes it the current selection, the bottom button selects or buys, and purchase and level-up
 * events redraw the tiles. Show fills the grid in a coroutine run on GameModel.instance, and
 * Update closes on Escape and redraws the tiles every two seconds. currentSelectedAvatarId is the
 * shared state that every button helper reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using TeenPatti.StaticData;
public class AvatarSelectPopupView : PopupView
{
    /// <summary>
    /// Seconds between the periodic redraws in Update, measured against Time.realtimeSinceStartup,
    /// so time scale does not affect it.
    /// </summary>
    private const int AVATAR_IMAGES_UPDATE_INTERVAL = 2;
    private ButtonEventHandler selectButton;
    private ButtonEventHandler backButton;
    private ButtonEventHandler leftButton;
    private ButtonEventHandler rightButton;
    
    private UIPanel avatarScrollViewPanel;
    private UIGrid avatarGrid;
    
    private GameObject avatarPrefab;

    /// <summary>
    /// Id of the avatar centered in the grid. PopulateAvatarGridCo replaces zero or negative values
    /// with 2.
    /// </summary>
    private int currentSelectedAvatarId;
    
    private UILabel label_selectedAvatarNickname;
    private UILabel label_select;

    private GameView myGameView;
    private GameModel gameModel;
    private AvatarManager avatarManager;
    private EventDispatcher eventDispatcher;
    
    private bool hasBeenEnabledBefore = false;
    
    /// <summary>
    /// Starts at 0, so the first Update call triggers a redraw immediately.
    /// </summary>
    private float timeToUpdateAvatarImages;

    /// <summary>
    /// Fixed pool of views collected from the grid in Awake. PopulateAvatarGridCo indexes it by
    /// position, so the grid needs at least as many children as avatarManager.AvatarsInOrder has
    /// entries.
    /// </summary>
    private List<AvatarView> avatarViews = new List<AvatarView>();

    private bool hasPopulatedListAlready = false;

	protected override void Awake()
    {
        base.Awake();
        myGameView = FindObjectOfType<GameView>();
        gameModel = FindObjectOfType<GameModel>();
        eventDispatcher = FindObjectOfType<EventDispatcher>();
        avatarManager = FindObjectOfType<AvatarManager>();

        avatarPrefab = (GameObject)Resources.Load("Game/Avatars/AvatarPrefab");

        selectButton = transform.FindChild("BottomGroup/AvatarSelectButton").GetComponent<ButtonEventHandler>();
        backButton = transform.FindChild("BottomGroup/AvatarBackButton").GetComponent<ButtonEventHandler>();        

        avatarGrid = transform.FindChild("AvatarScreenForeground/AvatarScrollView/Grid").GetComponent<UIGrid>();
        label_select = transform.FindChild("BottomGroup/AvatarSelectButton/Label_Select").GetComponent<UILabel>();
        label_selectedAvatarNickname = transform.FindChild("BottomGroup/AvatarNickname").GetComponent<UILabel>();

        // Every grid child must carry an AvatarView. Each one stays hidden and inactive until
        // PopulateAvatarGridCo assigns it an avatar.
        foreach (Transform child in avatarGrid.transform)
        {
            AvatarView avatarView = child.GetComponent<AvatarView>();
            avatarView.IsActive = false;
            avatarView.gameObject.SetActive(false);
            avatarViews.Add(avatarView);
        }

        myGameView.RemoveCameraFromScreen(gameObject);

        // When centering settles on a child, every child's tween is aimed at 0.85 scale from its
        // current scale. The centered child's tween is then re-aimed at 1.2, so it ends larger
        // than the rest.
        avatarGrid.GetComponent<UICenterOnChild>().onCenter += (go) =>
        {
            foreach (Transform child in avatarGrid.transform)
            {
                var tween = child.gameObject.GetComponentInChildren<TweenScale>();
                if (tween != null)
                {
                    tween.from = child.localScale;
                    tween.to = new Vector3(0.85f, 0.85f, 1f);
                    tween.duration = 0.4f;
                    tween.Play();
                }
            }

            TweenScale centeredAvatarTweenScale = go.GetComponentInChildren<TweenScale>();
            if (centeredAvatarTweenScale != null)
            {
                centeredAvatarTweenScale.from = go.transform.localScale;
                centeredAvatarTweenScale.to = new Vector3(1.2f, 1.2f, 1f);
                centeredAvatarTweenScale.duration = 0.4f;
                centeredAvatarTweenScale.Play();
            }

            // Populated tiles are named with their numeric avatar id. A name under five characters
            // is therefore parsed as the id and must be numeric, while longer names fall back to
            // id 2.
            if (go.name.Length < 5)
            {
                currentSelectedAvatarId = int.Parse(go.name);
            }
            else
            {
                currentSelectedAvatarId = 2;
            }

            label_selectedAvatarNickname.text = string.Format("\"{0}\"", avatarManager.GetAvatarNicknameById(currentSelectedAvatarId));

            // Relabels the bottom button for the newly centered avatar.
            HandleBuyButton();
        };

        backButton.Clicked += () =>
        {
            Hide();
        };

        selectButton.Clicked += SelectAvatar;

        // After a purchase, each active tile showing that id gets its image fetched again and is
        // redrawn as unlocked and purchased.
        eventDispatcher.OnAvatarPurchased += avatarId =>
        {
            foreach (AvatarView avatarView in avatarViews)
            {
                if (avatarView.IsActive && avatarView.AvatarId == avatarId)
                {
                    var localAvatarView = avatarView;
                    avatarManager.GetAvatarImageById(avatarView.AvatarId, true, texture =>
                    {
                        localAvatarView.UpdateAvatarData(texture, true, true, avatarManager.GetAvatarDataById(avatarId).cost);
                    });
                }
            }
        };

        // Leveling up can unlock avatars, so every tile is checked again against the new level.
        eventDispatcher.OnLeveledUp += UpdateAvatarImages;
    }

    /// <summary>
    /// Hides and deactivates each active tile, then waits one fixed-update step before the caller
    /// continues.
    /// </summary>
    IEnumerator RemoveAllAvatarsCo()
    {
        foreach (var view in avatarViews)
        {
            if (view.IsActive)
            {
                view.gameObject.SetActive(false);
                view.IsActive = false;
            }
        }
        yield return new WaitForFixedUpdate();
    }

    void PopulateAvatarGrid()
    {
        // The coroutine is started on GameModel.instance, so it runs independently of this popup
        // object's active state.
        GameModel.instance.StartCoroutine(PopulateAvatarGridCo());
    }

    IEnumerator PopulateAvatarGridCo()
    {
        // Clears the old tiles before reassigning them, so avatars removed from the list do not
        // stay visible.
        yield return GameModel.instance.StartCoroutine(RemoveAllAvatarsCo());

        // z walks the view pool in the same order as AvatarsInOrder, one tile per avatar.
        int z = 0;
        foreach (var avatarData in avatarManager.AvatarsInOrder)
        {
            avatarViews[z].gameObject.SetActive(true);
            // Naming the tile by id is what lets the onCenter handler recover the id from the
            // centered object.
            avatarViews[z].name = avatarData.id.ToString();
            avatarViews[z].AvatarId = avatarData.id;

            var isUnlocked = avatarData.requiredLevel <= gameModel.ThisPlayer.Level;
            var costChips = avatarData.costType == CostType.CHIPS;
            // data and view are copied into locals so that each asynchronous image callback
            // updates its own tile with its own avatar's values.
            var data = avatarData;
            var view = avatarViews[z];

            avatarManager.GetAvatarImageById(avatarData.id, true, texture =>
            {
                view.SetAvatarData(texture, isUnlocked, data.purchased, data.cost, costChips, data.requiredLevel);
            });

            // Marked active right after the image is requested, so the purchase and refresh
            // handlers include the tile before its texture arrives.
            avatarViews[z].IsActive = true;

            z++;
        }

        // No avatar has been centered yet, so id 2 is used to give the button something to show.
        if (currentSelectedAvatarId <= 0)
        {
            currentSelectedAvatarId = 2;
        }

        // Sets the button label for whichever id is current after the rebuild.
        HandleBuyButton();
    }

    /// <summary>
    /// For each active tile, re-reads the avatar data and the player's level, and redraws the tile
    /// when the image arrives. Called from Update every two seconds and on level-up.
    /// </summary>
    void UpdateAvatarImages()
    {
        foreach (var avatarView in avatarViews)
        {
            var localAvatarView = avatarView;
            if (localAvatarView.IsActive)
            {
                var avatarData = avatarManager.GetAvatarDataById(localAvatarView.AvatarId);
                var isUnlocked = avatarData.requiredLevel <= gameModel.ThisPlayer.Level;

                avatarManager.GetAvatarImageById(avatarData.id, true, texture =>
                {
                    localAvatarView.UpdateAvatarData(texture, isUnlocked, avatarData.purchased, avatarData.cost);
                });
            }
        }
    }

    /// <summary>
    /// Accepts when the avatar is owned or affordable, then dispatches ChangeAvatar, sends
    /// analytics events and closes. Locked avatars do not reach this method, because
    /// HandleBuyButton disables the button's collider for them.
    /// </summary>
    void SelectAvatar()
    {
        if (HasEnoughChipGoldToBuy() || avatarManager.GetAvatarDataById(currentSelectedAvatarId).purchased)
        {
            eventDispatcher.ChangeAvatar(currentSelectedAvatarId);
        	GA.API.Design.NewEvent("Updated_Avatar: " + avatarManager.GetAvatarNicknameById(currentSelectedAvatarId).ToString());
			LocalyticsManager.TagEvent("Updated_Avatar","Id",avatarManager.GetAvatarNicknameById(currentSelectedAvatarId).ToString());
			Hide();
        }
        else
        {
            // Reports which currency is short based on the cost type; any type other than GOLD is
            // reported as chips.
            var avatarData = avatarManager.GetAvatarDataById(currentSelectedAvatarId);
            var isGold = avatarData.costType == CostType.GOLD;
            myGameView.ShowInformationPopup(
                string.Format("Not Enough {0}", isGold ? "Gold" : "Chips"),
                string.Format("You don't have enough {0} to make this purchase.", isGold ? "gold" : "chips"),
                null
                );
        }
    }

    /// <summary>
    /// Compares the cost with chips or gold, depending on the cost type. Example: a 500-chip avatar
    /// with 400 chips on hand returns false. An unknown cost type counts as unaffordable.
    /// </summary>
    private bool HasEnoughChipGoldToBuy()
    {
        var avatarData = avatarManager.GetAvatarDataById(currentSelectedAvatarId);

        if (avatarData.costType == CostType.CHIPS)
        {
            return avatarData.cost <= gameModel.ThisPlayer.PlayerInfo.chips;
        }
        else if (avatarData.costType == CostType.GOLD)
        {
            return avatarData.cost <= gameModel.ThisPlayer.Gold;
        }
        return false;
    }

    /// <summary>
    /// Only the level requirement decides whether PURCHASE is offered; the balance is checked
    /// later, in SelectAvatar.
    /// </summary>
    private bool CanBuyAvatar()
    {
        var avatarData = avatarManager.GetAvatarDataById(currentSelectedAvatarId);
        return gameModel.ThisPlayer.Level >= avatarData.requiredLevel;
    }

    private bool CanSelectAvatar()
    {
        var avatarData = avatarManager.GetAvatarDataById(currentSelectedAvatarId);
        return avatarData.purchased;
    }

    /// <summary>
    /// Checks in priority order: owned gives SELECT, level reached gives PURCHASE, and anything
    /// else gives a gray LOCKED button with its collider off so it cannot be clicked.
    /// </summary>
    private void HandleBuyButton()
    {
        if (CanSelectAvatar())
        {
            label_select.text = "SELECT";
            selectButton.uiButton.collider.enabled = true;
            selectButton.uiButton.defaultColor = Color.white;
        }
        else if (CanBuyAvatar())
        {
            label_select.text = "PURCHASE";
            selectButton.uiButton.collider.enabled = true;
            selectButton.uiButton.defaultColor = Color.white;
        }
        else
        {
            label_select.text = "LOCKED";
            selectButton.uiButton.collider.enabled = false;
            selectButton.uiButton.defaultColor = Color.gray;
        }
    }

    public override void Show()
    {
        base.Show();
        // The grid is rebuilt on every show, so ownership and level state are current.
        PopulateAvatarGrid();
    }

    public override void Hide()
    {
        base.Hide();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }

        if (timeToUpdateAvatarImages < Time.realtimeSinceStartup)
        {
            // Schedules the next redraw before doing this one. Example: a redraw at 10.3 s makes
            // the next one due after 12.3 s.
            timeToUpdateAvatarImages = Time.realtimeSinceStartup + AVATAR_IMAGES_UPDATE_INTERVAL;
            UpdateAvatarImages();
        }
    }
}
