/*
 * Acts as the single entry point through which the rest of the game drives the UI. It forwards
 * lobby, table, chat and login events to the screen views held by TeenPattiSceneManager, and it
 * opens, queues or hides popups. Popups that must not stack behind others go through QueuePopup,
 * which runs them at once or waits until no popup is displayed. A once-a-second coroutine started
 * in OnEnable checks the sale and treasure chest end times, both kept in static fields as absolute
 * points on Time.realtimeSinceStartup. Awake must run before any other call, because it caches the
 * scene manager, model, dispatcher, loading screen and error prefab used everywhere else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TeenPatti.Network.Packets;
using TeenPatti.Friends;
using TeenPatti.Purchase;
using TeenPatti.ClientActions;
using TeenPatti.Game;
using TeenPatti.BuyChips;
using TeenPatti.Gifts;
using TeenPatti.Notification;
using TeenPatti.StaticData;

public class GameView : MonoBehaviour {

	bool loading;

	/// <summary>
	/// Setting this shows or hides the whole loading screen. Turning it off also hides the retry
	/// group, so a retry button left over from one wait never shows at the start of the next.
	/// </summary>
	public bool Loading {
		get {
			return this.loading;
		}
		set {
			this.loading = value;
			LoadingScreen.gameObject.SetActive (this.loading);

            if (!loading)
            {
                this.group_loadingRetry.SetActive(false);
            }
		}
	}

    public const string GENERIC_POPUP_IMAGE_LOCATION = "http://cardgame.example/content/genericpopups/";

   
	/// <summary>
	/// Set in Awake; if more than one GameView wakes, this holds the last one to do so.
	/// </summary>
	public static GameView Instance;
	public GameObject LoadingScreen;
	public AudioPlayer AudioPlayer;

    public static string CurrentScreen { get; set; }

	public static string CurrentPopup { get; set; }

	public static string LastActiveScreen { get; set; }

     public int consecutiveLoginDays;

	GameModel gameModel;
	MobilePurchaseService mobilePurchaseService;
	EventDispatcher eventDispatcher;
	/// <summary>
	/// True from StartTreasureChestTimer until the first periodic check that finds the end time
	/// passed, or until SetTreasureChestTimer receives zero or less.
	/// </summary>
	bool isTreasureChestTimerActive;
	GameObject mainCameraGo;
	TeenPattiSceneManager sceneManager;

    // Treasure chest logic
    static float treasureChestEndTime = 0f;
    /// <summary>
    /// Seconds left before the chest can be collected. The value goes negative after the end time:
    /// an end of 190 with the clock at 200 gives -10. It is also negative while no timer is set,
    /// because the end time is then 0.
    /// </summary>
    public static float TreasureTimeLeft { get { return treasureChestEndTime - Time.realtimeSinceStartup; } }

    // Sale popup logic
    static float saleEndTime = 0f;
    /// <summary>
    /// Uses the same scheme as TreasureTimeLeft. It is negative once the end is past, or after
    /// CheckSaleTimerForExpiration resets the end to 0.
    /// </summary>
    public static float SaleTimeLeft { get { return saleEndTime - Time.realtimeSinceStartup; } }
    static SalePacketData currentSale = null;
    public static SalePacketData CurrentSaleData { get { return currentSale; } }
    public void SetCurrentSaleData(SalePacketData data)
    {
        currentSale = data;
        // The sale's end is already an absolute point on the realtime clock
        // (GameModel.AddSaleToSaleData made it so when the sale arrived).
        saleEndTime = data.timeToEndInSeconds;
    }

	/// <summary>
	/// Starts at 200 and changes only through the setter; nothing else in this class reads or
	/// writes it.
	/// </summary>
	int _currentHighestDepth = 200;

	public int CurrentHighestDepth {
		get {
			return _currentHighestDepth;
		}
		set {
			_currentHighestDepth = value;
		}
	}

    /// <summary>
    /// Moves a screen that was loaded under its own camera rig to the main camera. It climbs to the
    /// topmost parent and reads the depth of the first camera below it. Each UIPanel under go is
    /// raised by that depth times 1000, so panels from different rigs keep their order: camera
    /// depth 3 turns panel depth 10 into 3010.
    /// </summary>
    public GameObject RemoveCameraFromScreen(GameObject go)
    {
        Transform tempGo = go.transform;
        while(tempGo.parent != null)
        {
            tempGo = tempGo.parent;
        }
        Camera childCamera = tempGo.GetComponentInChildren<Camera>();

        // The float camera depth is truncated, so a depth of 2.7 shifts panels by 2000.
        int camDepth = ((int)childCamera.depth);
        UIPanel[] allChildren = go.GetComponentsInChildren<UIPanel>();
        foreach (UIPanel child in allChildren)
        {
            child.depth = child.depth + (camDepth * 1000);
        }
        go.transform.parent = mainCameraGo.transform;
        // The old root and its camera are destroyed only after go has been reparented out of it.
        // The return value is the main camera object.
        Destroy(tempGo.gameObject);
        return go.transform.parent.gameObject;
    }

    static int currentHighestPanelDepth = 5000;
	/// <summary>
	/// Each read increments the shared counter before returning it, so the first read gives 5001
	/// and the next gives 5002. Reading it just to look at the value still uses up a depth.
	/// </summary>
	public static int NextHighestPanelDepth {
        get
        {
            return (currentHighestPanelDepth = currentHighestPanelDepth + 1);
        }
	}

     /// <summary>
     /// The next read of NextHighestPanelDepth after this returns value plus one.
     /// </summary>
     public static void SetNextHighestPanelDepth(int value)
    {
        currentHighestPanelDepth = value;
    }

	DateTime lastScreenChangeTime = DateTime.Now;

	/// <summary>
	/// Holds the actions that QueuePopup deferred, in arrival order, whatever the popup type.
	/// </summary>
	List<System.Action> facebookPopupQueue = new List<System.Action> ();

	/// <summary>
	/// Caches every collaborator the rest of the class uses. GameObject.Find only finds active
	/// objects, so the object named LoadingScreen must be active when the scene loads; Start hides
	/// it afterwards. The retry group is found as a child of it, hidden here, and its button is
	/// wired to OnLoadingRetryButtonClicked.
	/// </summary>
	private void Awake () {
		Instance = this;

		this.sceneManager = GetComponent<TeenPattiSceneManager>();
		this.AudioPlayer = GetComponent<AudioPlayer> ();

		this.gameModel = FindObjectOfType<GameModel>();
		this.eventDispatcher = FindObjectOfType<EventDispatcher>();
		this.mobilePurchaseService = FindObjectOfType<MobilePurchaseService>();

        LoadingScreen = GameObject.Find("LoadingScreen");
        group_loadingRetry = LoadingScreen.transform.FindChild("Group_Retry").gameObject;

        button_loadingRetry = group_loadingRetry.transform.FindChild("Button_Retry").GetComponent<ButtonEventHandler>();
        group_loadingRetry.SetActive(false);
         button_loadingRetry.Clicked += OnLoadingRetryButtonClicked;

        // Loaded once so that ShowGenericErrorSingleton can create extra copies of the error
        // popup.
        prefab_errorPopup = Resources.Load<GameObject>("Game/Prefabs/ErrorPopup");
        mainCameraGo = GameObject.FindGameObjectWithTag("MainCamera").gameObject;
	}

    GameObject prefab_errorPopup;

	// Use this for initialization
	void Start () {

		// Gives salePopupShowTime a value before any sale popup has been shown; ShowSalePopup and
		// ShowAllSalePopup overwrite it each time they run.
		this.salePopupShowTime = DateTime.Now;
		LoadingScreen.gameObject.SetActive (false);
        // Routes the rating service's prompt to this game's own rate popup.
        UniRate.Instance.OnPromptedForRating += ShowRatePopup;
	}

	
	//--------- Auth Flow ---------

	public void ConnectedToServer() {
		// Calls the login screen directly, so that screen must already be loaded. The login
		// methods below instead wait for it through ExecuteOnScreenAfterLoaded.
		this.sceneManager.GetScreenView<LoginScreenView>().ConnectedToServer();
	}

	public void LoginAsGuest() {
		// Deferred until the login screen has loaded, so this can be called during startup before
		// the screen exists.
		this.sceneManager.ExecuteOnScreenAfterLoaded<LoginScreenView> (view => {
			view.LoginAsGuest();
		});
	}

	public void ResetLoginScreen() {
		this.sceneManager.ExecuteOnScreenAfterLoaded<LoginScreenView> (view => {
			view.ResetLoginScreen();
		});
	}

	public void BlockLoginButtons() {
		this.sceneManager.ExecuteOnScreenAfterLoaded<LoginScreenView> (view => {
			view.BlockLoginButtons();
		});
	}

	public void ShowLoginButtons() {
		this.sceneManager.ExecuteOnScreenAfterLoaded<LoginScreenView> (view => {
			view.ShowLoginButtons();
		});
	}

    public void ShowSitNGoSetup()
    {
        sceneManager.ShowPopup<SitNGoPopupView>();
    }

	//--------- Timed Actions ---------

	private void CheckTreasureChestTimerForExpiration() {
		// Runs on each once-a-second tick while the timer is active. Once the end time has passed,
		// it re-enables the chest button and clears the flag, so later ticks do nothing. Otherwise
		// it pushes the whole seconds left to the lobby, truncated, so 40.7 shows as 40. The flag
		// still clears on expiry even when the lobby screen is missing.
		if(this.isTreasureChestTimerActive) {

            var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();

			if(Time.realtimeSinceStartup > treasureChestEndTime) {
				this.isTreasureChestTimerActive = false;
                if (playNowScreen != null)
                {
                    playNowScreen.EnableTreasureChestButton(true);
                }
			} else if (playNowScreen != null) {
                playNowScreen.UpdateTreasureChestTimeLeft((int) TreasureTimeLeft);
			}

		}

	}

	//--------- Lobby Actions ---------

	public void DoTreasureCollectedChipsAnimation() {
        // The lobby helpers below check for the play-now screen and do nothing when it is not
        // loaded.
        var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
        if (playNowScreen != null)
        {
            playNowScreen.DoTreasureCollectedChipsAnimation();
        }
	}

	public void RepositionPlayNowTiles() {
        var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
        if (playNowScreen != null)
        {
            playNowScreen.ResetScrollView();
        }
	}

	/// <summary>
	/// A positive value starts a countdown from now: at realtime 100 with 90 seconds, the end
	/// becomes 190, the chest button is disabled and the periodic check takes over. Zero or a
	/// negative value means the chest can be collected now. The timer is then stopped, the end is
	/// reset to 0 and the button is enabled.
	/// </summary>
	public void SetTreasureChestTimer(int timeUntilCollection) {
		if(timeUntilCollection > 0) {
			treasureChestEndTime = Time.realtimeSinceStartup + timeUntilCollection;

            var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
            if (playNowScreen != null)
            {
                playNowScreen.EnableTreasureChestButton(false);
            }
			StartTreasureChestTimer ();
		} else {

			this.isTreasureChestTimerActive = false;
			treasureChestEndTime = 0f;

            var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
            if (playNowScreen != null)
            {
                playNowScreen.EnableTreasureChestButton(true);
            }
		}
	}

	public void ConfigureLobbyTiles(string sweepStakesText) {
        var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
        if (playNowScreen != null)
        {
            playNowScreen.ConfigureLobbyTiles(sweepStakesText);
        }
	}

	public void DoLoadingScreen() {
        var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
        if (playNowScreen != null)
        {
            playNowScreen.DoLoading();
        }
	}

	public void HideLoading() {
        var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
		if (playNowScreen != null)
		{
			playNowScreen.HideLoading();
		}
	}

	public void ResetPlayNowScreen(float delay = 0)
	{
		// The reset runs after the delay in a coroutine on this component, so it is dropped if
		// this GameObject is deactivated or destroyed first.
		StartCoroutine(ResetPlayNowScreenCo(delay));
	}

    public void ShowLoadingRetryButton()
    {
        // The retry group appears only while the loading screen is up; turning Loading off hides
        // it again.
        if(Loading)
        {
            group_loadingRetry.SetActive(true);
        }
    }

    GameObject group_loadingRetry;
    ButtonEventHandler button_loadingRetry;

    void OnLoadingRetryButtonClicked()
    {
        // A retry is handled as a logout through the event dispatcher.
        group_loadingRetry.SetActive(false);
        eventDispatcher.Logout();
    }

	IEnumerator ResetPlayNowScreenCo(float delay)
	{
		yield return new WaitForSeconds(delay);
        var playNowScreen = sceneManager.GetScreenView<PlayNowScreenView>();
		if (playNowScreen != null)
		{
			playNowScreen.Reset();
		}
	}

	//--------- Game Actions ---------

	public void ShowThisPlayerChat(string chat) {
		// The checked calls further down allow for GetScreenView returning null. The unchecked
		// forwards, like this one, expect the game screen to exist.
		this.sceneManager.GetScreenView<GameScreenView>().ShowThisPlayerChat(chat);
	}

	public void ChangeTableTheme(Texture themeBg) {
		this.sceneManager.GetScreenView<GameScreenView>().ChangeTableTheme(themeBg);
	}

	public void OnPlayerSawCards(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().OnPlayerSawCards(seatId);
	}


	public void DealerWasChanged(int dealerId, int playerSeat) {
		this.sceneManager.GetScreenView<GameScreenView>().DealerWasChanged(dealerId, playerSeat);
	}

	public void DealerWasTipped(int amount, int playerSeat) {
		// Tips, dealer chat, chat messages, the start of a turn and the screen reset check for a
		// missing game screen and then skip the view update.
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.DealerWasTipped(amount, playerSeat);
		} 
	}

	public void ShowSideshowActionButton() {
		this.sceneManager.GetScreenView<GameScreenView>().ShowSideshowActionButton();
	}

	public void UpdatePlusSymbols() {
		this.sceneManager.GetScreenView<GameScreenView>().UpdatePlusSymbols();
	}

	public void ShowChatHistoryPopup(string privateChatName) {
        // While HasCalledSideshow is set, chat history is refused and an error popup explains why.
        if (!gameModel.ThisPlayer.HasCalledSideshow)
        {
            this.sceneManager.GetScreenView<GameScreenView>().ShowChatHistoryPopup(privateChatName);
        }
        else
        {
            ShowGenericError("Can't Chat Right Now", "Sorry you cannot chat right after calling a sideshow, please wait until the next hand",false,null);
        }
	}

	public void ShowChatGroup(bool enabled) {
		this.sceneManager.GetScreenView<GameScreenView>().ShowChatGroup(enabled);
	}

	public void UpdatePlayerStatus(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdatePlayerStatus(seatId);
	}

	public void SetThisPlayerStatusToWaiting() {
		this.sceneManager.GetScreenView<GameScreenView>().SetThisPlayerStatusToWaiting();
	}

	public void UpdateGiftImage(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdateGiftImage(seatId);
	}

	public void DoSideShowResponse(int winnerId, int loserId, bool response) {
		this.sceneManager.GetScreenView<GameScreenView>().DoSideShowResponse(winnerId, loserId, response);
	}

	public void UpdatePlayerHand(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdatePlayerHand(seatId);
	}

	public void DeniedSideshow(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().DeniedSideshow(seatId);
	}

	public void DoSideShowRequest(int fromSeatId, int toSeatId, float elapsedTime) {
		this.sceneManager.GetScreenView<GameScreenView>().DoSideShowRequest(fromSeatId, toSeatId, elapsedTime);
		// The bet sound plays at once, alongside the view's request display.
		this.AudioPlayer.PlayAudio("Bet", false, false, 0);
	}

	public void ShowSideShowPopup(string username, int avatarId) {
		this.sceneManager.GetScreenView<GameScreenView>().ShowSideShowPopup(username, avatarId);
	}

	public void HideSideShowPopup() {
		this.sceneManager.GetScreenView<GameScreenView>().HideSideShowPopup();
	}

	public void PlayBigWinParticles() {
		this.sceneManager.GetScreenView<GameScreenView>().PlayBigWinParticles();
	}

	public void UpdateAvatar(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdateAvatar(seatId);
	}

	public void UpdatePlayerView(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdatePlayerView(seatId);
	}

	public void DoDealerChat(string message) {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.DoDealerChat(message);
		} 
	}

	public void ResetBottomTableCycle() {
		this.sceneManager.GetScreenView<GameScreenView>().ResetBottomTableCycle();
	}

	public void ShowTableBottomWinnerPopup(string winnerName, long potAmount, bool isThisPlayer) {
		this.sceneManager.GetScreenView<GameScreenView>().ShowTableBottomWinnerPopup(winnerName, potAmount, isThisPlayer);
	}

	public void ShowBottomTablePopup() {
		this.sceneManager.GetScreenView<GameScreenView>().ShowTableBottomPopup();
	}

	public void CycleBottomTablePopup() {
		this.sceneManager.GetScreenView<GameScreenView>().CycleBottomTablePopup();
	}

	public void HideBottomTablePopup(float delay = 0) {
		this.sceneManager.GetScreenView<GameScreenView>().HideTableBottomPopup(delay);
	}

	public void DoDealerBootChat(int minBet) {
		this.sceneManager.GetScreenView<GameScreenView>().DoDealerBootChat(minBet);
	}

	public void DoDealerChatQueued(string message, bool overrideQueue = false) {
		this.sceneManager.GetScreenView<GameScreenView>().AddDealerChatToQueue(message, overrideQueue);
	}

	public void DoDealerNewGameChat(string message) {
		this.sceneManager.GetScreenView<GameScreenView>().DoDealerNewGameChat(message);
	}

	public void UpdateGameScreen(bool isRejoining) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdateGameScreen(isRejoining);
	}

	public void UpdatePots(PotInfo[] pots) {
		this.sceneManager.GetScreenView<GameScreenView>().UpdatePots(pots);
	}

	public void ShowMessageInDealerChatBubble(string message) {
		this.sceneManager.GetScreenView<GameScreenView>().ShowMessageInDealerChatBubble(message);
	}

	public void OnStartingNewGame() {
		this.sceneManager.GetScreenView<GameScreenView>().OnStartingNewGame();
	}

	public void OnReceivedPrivateChatMessage(string message, byte fromSeatId) {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.OnReceivedPrivateChatMessage(message, fromSeatId);
		} 
	}

	public void ClearChatHistory() {
		this.sceneManager.GetScreenView<GameScreenView>().ClearChatHistory();
	}

	public void OnJoinTable(bool isReenteringTable) {
		this.sceneManager.GetScreenView<GameScreenView>().OnJoinTable( isReenteringTable);
	}

    public void OnJoinedNewTable(PlayerModel playerModel)
    {
        this.sceneManager.GetScreenView<GameScreenView>().OnJoinedNewTable(playerModel);
    }

	public void DoPlayerLeave(byte seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().DoPlayerLeave(seatId);
	}

	public void DoTurnBegin(int seatId, float elapsedTime) {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.DoTurnBegin(seatId, elapsedTime);
		} 
		// The turn sound depends only on the model, so it plays on this player's turn even when
		// the game screen is missing.
		if (gameModel.IsThisPlayer (gameModel.Table.GetPlayerBySeatId (seatId))) {
			AudioPlayer.PlayAudio ("YourTurn", false, false, 0.5f);
		}
	}

	public void DoPacked(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().DoPacked(seatId);
	}

	public void MoveChipsFromPotToPot(int sourceId, int targetId, long chips, System.Action onFinished) {
		this.sceneManager.GetScreenView<GameScreenView>().MoveChipsFromPotToPot(sourceId, targetId, chips, onFinished);
		// Moves of zero chips still go to the view but play no sound; the two methods below do the
		// same.
		if (chips > 0) {
			this.AudioPlayer.PlayAudio("Bet", false, false, 0);
		}
	}

	public void MoveChipsFromPlayerToPot(int sourceId, int targetId, long chips, System.Action onFinished) {
		this.sceneManager.GetScreenView<GameScreenView>().MoveChipsFromPlayerToPot(sourceId, targetId, chips, onFinished);
		if (chips > 0) {
			this.AudioPlayer.PlayAudio("Bet", false, false, 0);
		}
	}

	public void MoveChipsFromPotToPlayer(int sourceId, int targetId, long chips, System.Action onFinished) {
		this.sceneManager.GetScreenView<GameScreenView>().MoveChipsFromPotToPlayer(sourceId, targetId, chips, onFinished);
		if (chips > 0) {
			this.AudioPlayer.PlayAudio("Bet", false, false, 0);
		}

	}

	public void DoTurnPlayed(int seatId, long bet) {
		this.sceneManager.GetScreenView<GameScreenView>().DoTurnPlayed(seatId, bet);
	}

	public void DoRoundBegin(int minBet, long potAmount, bool rejoiningGame) {
		this.sceneManager.GetScreenView<GameScreenView>().DoRoundBegin(minBet, potAmount, rejoiningGame);
	}

	public void DoLoserDeclared(int seatId) {
		this.sceneManager.GetScreenView<GameScreenView>().DoLoserDeclared(seatId);
	}

	public void DoWinnerDeclared(int winnerId) {
		// The round is closed on the view before the winner is declared, and then the winner sound
		// plays.
		this.sceneManager.GetScreenView<GameScreenView>().DoRoundEnd();
		this.sceneManager.GetScreenView<GameScreenView>().DoWinnerDeclared(winnerId);
		this.AudioPlayer.PlayAudio("Winner", false, false, 0);
	}

	public void OnReceivedPublicChatMessage(string message, byte fromSeat) {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.OnReceivedPublicChatMessage(message, fromSeat);
		} 
	}

	public void SentChatMessage() {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.SentChatMessage();
		} 
	}

	public void SentPrivateChatMessage(string message, byte toSeat) {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.SentPrivateChatMessage(message, toSeat);
		} 
	}

	public void ResetGameScreen() {
		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if(gameScreen != null) {
			gameScreen.ResetView();
		} 
	}

	//--------- Generic Popup Actions ---------
	public void ShowGenericPopup(GenericPopupInfo popup) {
        // The download starts first, and QueuePopup is reached only from the download callback.
        // Queue order therefore follows the order in which downloads finish, not the order of
        // calls.
        LoadGenericPopupImage(popup.image, (Texture texture) =>
        {
            // If the texture is null, then no image could be downloaded, and we don't show the popup
            if (texture != null)
            {
                QueuePopup(typeof(GenericPopupView), () =>
                {
                    sceneManager.ExecuteOnPopup<GenericPopupView>(p => p.Show(popup, texture));
                });
            }
        });
	}

    void LoadGenericPopupImage(string imageUrl, System.Action<Texture> onDownloaded)
    {
        StartCoroutine(LoadGenericPopupImageCo(imageUrl, onDownloaded));
    }

    IEnumerator LoadGenericPopupImageCo(string imageUrl, System.Action<Texture> onDownloaded)
    {
        // The image name is appended to the fixed base location, and the coroutine yields until
        // the request finishes. A response of zero bytes counts as a failed download and reports
        // null.
        WWW imageRequest = new WWW(GENERIC_POPUP_IMAGE_LOCATION + imageUrl);
        yield return imageRequest;
        if (imageRequest.size > 0)
        {
            onDownloaded(imageRequest.texture);
        }
        else
        {
            onDownloaded(null);
        }
    }

	/// <summary>
	/// Builds a deferred action for a link sent by the server. link.parameters is read when the
	/// action runs, not now. An unrecognised type yields an empty action, so callers never get
	/// null.
	/// </summary>
	public System.Action GetClientAction(ClientActionLinkInfo link) {
		System.Action clientAction = null;
		switch (link.type) {
		case ClientActionLinkType.AVATAR_SELECTION:
			clientAction = () => ShowAvatarSelectPopup();
			break;
		case ClientActionLinkType.FB_FAN_PAGE:
			clientAction = () => Application.OpenURL("https://www.facebook.com/games/examplecardgame/");
			break;
		case ClientActionLinkType.FREE_CHIPS_POPUP:
			clientAction = () => ShowFreeChipsView();
			break;
		case ClientActionLinkType.IAP_POPUP:
			// A first parameter of "chips" opens the chip tab, and any other value opens the gold
			// tab. "ActionLink" is passed as the origin.
			clientAction = () => ShowBuyChipsPopup(link.parameters[0] == "chips" ? "buychips" : "buygold", "ActionLink");
			break;
		case ClientActionLinkType.IAP_PURCHASE:
			clientAction = () => mobilePurchaseService.PurchaseProduct(link.parameters[0]);
			break;
		case ClientActionLinkType.INVITE_FRIENDS:
			clientAction = () => this.eventDispatcher.ShowPlayerInviteDialog();
			break;
		case ClientActionLinkType.NEW_GAME:
			// Leaves the current table first when the game screen is active. It then starts a game
			// with parameters[1] parsed as the bool argument and parameters[0] as a
			// TeenPattiGameType name. bool.Parse and Enum.Parse throw when the text does not
			// match.
			clientAction = () => {
				if(GameScreenView.IsInGameScreen) {
					eventDispatcher.LeaveTable(gameModel.Table.GameId);
				}
				eventDispatcher.PlayGame(bool.Parse(link.parameters[1]), (TeenPattiGameType)Enum.Parse(typeof(TeenPattiGameType), link.parameters[0]));
			};
			break;
		case ClientActionLinkType.OPEN_URL:
			clientAction = () => Application.OpenURL(link.parameters[0]);
			break;
		case ClientActionLinkType.SALE_POPUP:
			clientAction = () => ShowSalesPopup();
			break;
		case ClientActionLinkType.SWEEPSTAKES:
			clientAction = () => eventDispatcher.RequestSweepStakesList();
			break;
		default:
			clientAction = () => { };
			break;
		}
		

		return clientAction;
	}

	public void UpdateFriendsOnlineStatus(long uniqueId) {

		// The update is skipped when no invite friends popup is available.
		if(this.sceneManager.GetPopup<InviteFriendsView>() != null) {
			this.sceneManager.GetPopup<InviteFriendsView>().UpdateFriendsOnlineStatus(uniqueId);
		}

	}
	
	public ErrorPopupView.ErrorPopupType GetCurrentErrorPopupName() {
		var popup = this.sceneManager.GetPopup<ErrorPopupView>();
		// None stands for no error popup at all.
		return popup != null ? popup.CurrentErrorPopupType : ErrorPopupView.ErrorPopupType.None;
	}

	public void SetCurrentErrorPopupName(ErrorPopupView.ErrorPopupType errorPopupType) {
		this.sceneManager.ExecuteOnPopup<ErrorPopupView>(p => p.CurrentErrorPopupType = errorPopupType);
	}

	public void ShowFbScreenShotConfirmation(Texture2D texture, System.Action<string> yesCallback) {
		this.sceneManager.ExecuteOnPopup<FbScreenshotView>(p => p.Show(texture, yesCallback));
	}

	//--------- Error Popup Actions ---------
	public void DoLoginError(System.Action onComplete) {

		// Opens the error popup through the queue; once the popup is available, it starts a guest
		// login on the login screen.
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				LoginAsGuest();
			});
		});
	}

	public void ShowPurchaseFailed() {
		ShowGenericError("Failed to Complete Purchase!", "Please contact support to finalize your purchase!\nPhone: 000-00000000\nEmail: support@cardgame.example");
	}
    
    public void ShowGenericError(string title, string message, bool isShowSpinner = false, System.Action callback = null) {
		
		// QueuePopup never defers error popups, so this opens at once even over other popups.
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				errorPopup.Show(title, message, isShowSpinner, callback);
			});
		});
	}

    /// <summary>
    /// Used for a second message while an error is already on screen. A new copy made from the
    /// error prefab is placed under the same parent, with the same scale and local position as the
    /// managed error popup. It appears in the same spot, and the first popup's message is left
    /// untouched.
    /// </summary>
    public void ShowGenericErrorSingleton(string title, string message, bool isShowSpinner = false, System.Action callback = null) {
		
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
                var secondPopup = (Instantiate(prefab_errorPopup) as GameObject).GetComponent<ErrorPopupView>();
                secondPopup.transform.parent = errorPopup.transform.parent;
                secondPopup.transform.localScale = errorPopup.transform.localScale;
                secondPopup.transform.localPosition = errorPopup.transform.localPosition;
                secondPopup.Show(title, message, isShowSpinner, callback);
			});
		});
	}

    /// <summary>
    /// Shows the message and hides the error popup after the given number of seconds, 5 by default.
    /// </summary>
    public void ShowGenericErrorFor(string title, string message, float time = 5f, bool isShowSpinner = false, System.Action callback = null)
    {

        QueuePopup(typeof(ErrorPopupView), () =>
        {
            sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup =>
            {
                errorPopup.Show(title, message);
            });
            // The hide is by popup type, so whatever error popup is open at that moment is closed,
            // even if a later call has put a different message in it.
            StartCoroutine(HideGenericErrorPopupCo(time));
        });
    }

    IEnumerator HideGenericErrorPopupCo(float delay)
    {
        yield return new WaitForSeconds(delay);
        sceneManager.HidePopup<ErrorPopupView>();
    }

	/// <summary>
	/// Without a ping, the connection-lost message is shown. Once a ping is back, any error popup
	/// is hidden, not only that message.
	/// </summary>
	public void DoConnectionError(bool hasPing) {
		if (!hasPing) {
			QueuePopup(typeof(ErrorPopupView), () =>{
				sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
					errorPopup.Show("Connection Lost", "Connection lost. Waiting for reconnect");
				});
			});
		} else {
            sceneManager.HidePopup<ErrorPopupView>();
		}
	}
	
	public void ShowYesNoPopup(string title, string message, ErrorPopupView.PopupResultDelegate yesCallback) {

		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				errorPopup.ShowYesNo(title, message, yesCallback);
			});
		});
	}

	public void DoQuitGameConfirm(ErrorPopupView.PopupResultDelegate result) {
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				errorPopup.ShowYesNo("Quit Application?", "Do you really want to quit the application?", result);
				// Tagging the popup after the question is shown lets GetCurrentErrorPopupName tell
				// this confirmation apart from other error popups. DoGotoLobbyConfirm does the
				// same with LeaveGame.
				errorPopup.CurrentErrorPopupType = ErrorPopupView.ErrorPopupType.QuitApplication;
			});
		});
	}

	public void DoGotoLobbyConfirm(ErrorPopupView.PopupResultDelegate result) {
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				errorPopup.ShowYesNo("Leave Game?", "Do you really want to abandon this game?", result);
				errorPopup.CurrentErrorPopupType = ErrorPopupView.ErrorPopupType.LeaveGame;
			});
		});
	}

	public void DoKickOutTimeout(float seconds, System.Action onComplete = null) {
		// The kick-out and connection-failed timeouts share the error popup and differ only in
		// their text.
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				errorPopup.ShowTimeout("Timed Out", "You have been kicked from the game for taking too long.", seconds, onComplete);
			});
		});
	}

	public void DoConnectionFailedTimeout(float seconds, System.Action onComplete = null) {
		QueuePopup(typeof(ErrorPopupView), () => {
			this.sceneManager.ExecuteOnPopup<ErrorPopupView>(errorPopup => {
				errorPopup.ShowTimeout("Connection Failed", "Failed to Connect", seconds, onComplete);
			});
		});
	}

	public void ReportAbuse() {
		
		this.sceneManager.GetScreenView<GameScreenView>().ReportAbuse();
	}

	public void HideErrorPopup() {
		this.sceneManager.HidePopup<ErrorPopupView>();
	}

	//--------- Information Popup Actions ---------
	public void ShowInformationPopup(string title, string message, System.Action onCompleted = null) {

		// Information popups also bypass the wait in QueuePopup.
		QueuePopup(typeof(InformationPopupView), () => {
			this.sceneManager.ExecuteOnPopup<InformationPopupView>(p => p.Show(title, message, onCompleted));
		});

	}

	//--------- Profile Actions ---------
	public void HideProfilePopup() {
		this.sceneManager.HidePopup<ProfilePopupView>();
	}

	public void ShowProfilePopup(long uniqueId) {
		this.sceneManager.ExecuteOnPopup<ProfilePopupView>(p => p.Show(uniqueId));
	}

	//--------- Sweepstakes Actions ---------

	public void ShowSweepStakesPopup() {
		this.sceneManager.ExecuteOnPopup<SweepStakesPopupView>(p => p.Show());
	}

	public void ShowSweepStakesInfoPopup(SweepStakeInfo stakeInfo) {
		this.sceneManager.ExecuteOnPopup<SweepStakesInfoPopupView>(p => p.Show(stakeInfo));
	}

	public void ShowSweepStakesRankingPopup(SweepStakeInfo stakeInfo, SweepStakeRankEntry playerRank, SweepStakeRanking rankings) {
		this.sceneManager.ExecuteOnPopup<SweepStakesRankingPopupView>(p => p.Show(stakeInfo, playerRank, rankings));
	}

	//--------- Shop Actions ---------

	public void FilterGifts(bool showFeatured, GiftCategory category) {
		this.sceneManager.ExecuteOnPopup<GiftShopPopupView>(p => p.FilterGifts(showFeatured, category));
	}

	//--------- Level up ---------

	public void ShowLevelUpPopup() {
		// Level-up popups wait in the queue while any other popup is displayed.
		QueuePopup(typeof(LevelUpPopupView), () => {
			this.sceneManager.ShowPopup<LevelUpPopupView>();
		});
	}

	//--------- Game Menu Popup Actions ---------

	public void ShowGameMenuPopup() {
		this.sceneManager.GetScreenView<GameScreenView>().ShowGameMenuPopup();
	}

	public void HideGameMenuPopup() {
		this.sceneManager.GetScreenView<GameScreenView>().HideGameMenuPopup();
	}

	//--------- Leaderboard Popup Actions ---------
	public void ShowLeaderboardPopup(bool visible = true) {
		if (visible) {
			// The loading screen stays up from here until the popup's Show has run in the
			// callback. ShowInviteFriends follows the same pattern.
			this.Loading = true;
			this.sceneManager.ExecuteOnPopup<LeaderboardPopupView>(p => {
				p.Show();
				this.Loading = false;
			});
		} else {
			this.sceneManager.HidePopup<LeaderboardPopupView>();
		}
	}

	//--------- Gift Shop  ---------

	public void HideGiftShopPopup()  {
		sceneManager.HidePopup<GiftShopPopupView>();
		// CurrentPopup is a plain name string. It is set when the gift shop, tip dealer or theme
		// popup opens, and cleared to empty when the first two are hidden through these methods.
		CurrentPopup = "";
	}

	public void HideTipDealerPopup() {
		sceneManager.HidePopup<TipDealerPopupView>();
		CurrentPopup = "";
	}

	public void ShowGiftShop (ProfileData profileData) {
		this.sceneManager.ExecuteOnPopup<GiftShopPopupView>(p => p.Show(profileData));
		CurrentPopup = "GiftShopPopup";
	}

	public void ShowTipDealerPopup() {
		this.sceneManager.ShowPopup<TipDealerPopupView>();
		CurrentPopup = "TipDealerPopup";
	}

	//--------- Theme Popup Actions ---------
	public void ShowChangeThemePopup() {
		this.sceneManager.ShowPopup<ChangeThemePopupView>();
		CurrentPopup = "ChangeThemePopup";
	}
	
	//--------- Avatar Select Popup Actions ---------
	public void ShowAvatarSelectPopup() {
		this.sceneManager.ShowPopup<AvatarSelectPopupView>();
	}

	//--------- Daily Login Bonus Popup Actions
	public void ShowDailyLoginPromptPopup(SM_DAILY_REWARD packet, System.Action onCompleted = null) {

		// The daily bonus prompt waits in the queue behind any popup already displayed.
		QueuePopup(typeof(DailyBonusPromptPopupView), () => {
			this.sceneManager.ExecuteOnPopup<DailyBonusPromptPopupView>(p => p.Show(packet, onCompleted));
		});
	}

	public void ShowTableInfoPopup() {
		
		// Queued like other popups that are not errors. When it runs, the table values are
		// refreshed before the popup shows, and the popup hides itself three seconds later.
		QueuePopup(typeof(TableInfoPopupView), () => {
			this.UpdateTableInfoPopupData();
			this.sceneManager.ShowPopup<TableInfoPopupView>();

			HideTableInfoPopupView(3f);
		});
	}

	public void HideTableInfoPopupView(float delay) {
		StartCoroutine(HideTableInfoPopupViewCo(delay));
	}

	IEnumerator HideTableInfoPopupViewCo(float delay) {
		yield return new WaitForSeconds(delay);
		this.sceneManager.HidePopup<TableInfoPopupView>();
	}

	public void ToggleTableInfoPopup() {
		this.UpdateTableInfoPopupData();
		// Toggling refreshes the values first, so an opened panel shows the current table
		// configuration.
		this.sceneManager.ExecuteOnPopup<TableInfoPopupView>(p => p.Toggle());
	}

	void UpdateTableInfoPopupData() {
		// With no game configuration, nothing is pushed to the popup. The limit values are turned
		// into text here, while the limited flag and the game type are passed as they are.
		var config = gameModel.Table.GameConfig;
		if(config != null) {
			string boot = config.boot.ToString();
			string blinds = config.blindRounds.ToString();
			string maxBet = config.maxBet.ToString();
			string potLimit = config.potLimit.ToString();
			string gameId = gameModel.Table.GameId.ToString();

			this.sceneManager.ExecuteOnPopup<TableInfoPopupView>(p => p.SetValues(boot, blinds, maxBet, potLimit, gameId, config.isLimited, gameModel.GameType));
		}
	}

	public void ShowHowToPlayPopup() {
		this.sceneManager.ExecuteOnPopup<HowToPlayPopupView>(p => p.Show());
	}

	public void HideHowToPlayVariations(bool hide4Cards, bool hide2Cards, bool hideMuflis, bool hideRoyal, bool hideHukam) {
		this.sceneManager.ExecuteOnPopup<HowToPlayPopupView>(p => p.HideVariations(hide4Cards, hide2Cards, hideMuflis, hideRoyal, hideHukam), false);


	}

	public void ShowSettingsView() {
		this.sceneManager.ShowPopup<SettingsPopupView>();
	}

	public void ShowRatePopup()
	{
		this.sceneManager.ShowPopup<RatePopupView> ();
	}

	//--------- Sale Popup Action
	public void UnlockedSale(SalePacketData data) {
		// Unlike SetCurrentSaleData, this adds timeToEndInSeconds to the current realtime clock,
		// treating it as a duration from now.
		saleEndTime = Time.realtimeSinceStartup + data.timeToEndInSeconds;
		currentSale = data;
	}

	public void ShowBuyChipsPopup(string selectedTab, string placeCameFrom = "Lobby") {
		this.sceneManager.ExecuteOnPopup<BuyChipsPopupView>(p => p.Show(selectedTab, placeCameFrom));
	}

	public void ShowHandRankingsPopup() {
		this.sceneManager.ExecuteOnPopup<HandRankingsPopupView>(p => p.Toggle());
	}

	/// <summary>
	/// Time of the last sale popup, shared by both login types. Together with
	/// SALE_POPUP_REFRESH_TIME of 3600 seconds, it spaces out the automatic sale popup to once an
	/// hour.
	/// </summary>
	DateTime salePopupShowTime;
	bool hasShownSalePopupForGuest = false;
	bool hasShownSalePopupForFacebook = false;
	const float SALE_POPUP_REFRESH_TIME = 3600;
	const string SALE_POPUP_REFRESH_KEY = "SalePopupRefreshKey";

	public void ShowSalesPopup () {

		// A sale is offered only when one exists, player stats are loaded and at least 5 games
		// have been played. A guest is shown it on the first call and again once more than an hour
		// has passed since the last sale popup. A Facebook session has its own shown flag under
		// the same timing. The first sale flagged showPopup is used, and if none is flagged,
		// nothing opens.
		if (this.gameModel.Sales.Count > 0 && this.gameModel.ThisPlayer.playerStats != null && this.gameModel.ThisPlayer.playerStats.gamesPlayed >= 5) {
			if (!FacebookCombo.isSessionValid ()) {
				if (!hasShownSalePopupForGuest || (DateTime.Now - salePopupShowTime).TotalSeconds > SALE_POPUP_REFRESH_TIME) {
					int saleIndex = -1;
					for (int i = 0; i < this.gameModel.Sales.Count; i++) {
						if (this.gameModel.Sales [i].showPopup) {
							saleIndex = i;
							break;
						}
					}

					// A single-product sale needs the product's purchase config. The popup gets
					// the normal count as the old chips and count times bonusMod, truncated to
					// long, as the new chips: 10000 chips at 1.5 gives 15000.
					if (saleIndex > -1 && this.gameModel.Sales [saleIndex].saleType == SaleType.PRODUCT_ID) {
						SetCurrentSaleData (this.gameModel.Sales [saleIndex]);
						var purchaseConfigPacketData = GetPurchaseConfigFromProductId (this.gameModel.Sales [saleIndex].productId);
						// A single-product sale whose product is missing from the purchase
						// configuration still becomes the current sale, but no popup opens and the
						// shown flag stays false.
						if (purchaseConfigPacketData != null) {
							ShowSalePopup (this.gameModel.Sales [saleIndex].timeToEndInSeconds, this.gameModel.Sales [saleIndex].bonusMod, purchaseConfigPacketData.count, (long)(this.gameModel.Sales [saleIndex].bonusMod * purchaseConfigPacketData.count), purchaseConfigPacketData.priceToDisplay, purchaseConfigPacketData.productType);

							hasShownSalePopupForGuest = true;
						}
					} else if (saleIndex > -1 && (this.gameModel.Sales [saleIndex].saleType == SaleType.ALL_CHIPS_PACKS || this.gameModel.Sales [saleIndex].saleType == SaleType.ALL_GOLD_PACKS)) {
						// Sales that cover every pack need no product lookup and are marked as
						// shown straight away.
						SetCurrentSaleData (this.gameModel.Sales [saleIndex]);
						hasShownSalePopupForGuest = true;
						ShowAllSalePopup (this.gameModel.Sales [saleIndex].timeToEndInSeconds, this.gameModel.Sales [saleIndex].bonusMod, this.gameModel.Sales [saleIndex].saleType);
					}
					// Returning ends the guest path. A guest whose popup is not yet due falls
					// through to the Facebook check, which fails for the same session state and
					// does nothing.
					return;
				}
			}
			if (FacebookCombo.isSessionValid())
			{
				if(!hasShownSalePopupForFacebook || (DateTime.Now - salePopupShowTime).TotalSeconds > SALE_POPUP_REFRESH_TIME)
				{
					int saleIndex = -1;
					for (int i = 0; i < this.gameModel.Sales.Count; i++) {
						if (this.gameModel.Sales [i].showPopup) {
							saleIndex = i;
							break;
						}
					}

					// Uses the same sale selection and popup choice as the guest path, but records
					// the result in the Facebook flag.
					if (saleIndex > -1 && this.gameModel.Sales [saleIndex].saleType == SaleType.PRODUCT_ID) {
						SetCurrentSaleData (this.gameModel.Sales [saleIndex]);
						var purchaseConfigPacketData = GetPurchaseConfigFromProductId (this.gameModel.Sales [saleIndex].productId);
						if (purchaseConfigPacketData != null) {
							ShowSalePopup (this.gameModel.Sales [saleIndex].timeToEndInSeconds, this.gameModel.Sales [saleIndex].bonusMod, purchaseConfigPacketData.count, (long)(this.gameModel.Sales [saleIndex].bonusMod * purchaseConfigPacketData.count), purchaseConfigPacketData.priceToDisplay, purchaseConfigPacketData.productType);
							hasShownSalePopupForFacebook = true;
						}
					} else if (saleIndex > -1 && (this.gameModel.Sales [saleIndex].saleType == SaleType.ALL_CHIPS_PACKS || this.gameModel.Sales [saleIndex].saleType == SaleType.ALL_GOLD_PACKS)) {
						hasShownSalePopupForFacebook = true;
						SetCurrentSaleData (this.gameModel.Sales [saleIndex]);
						ShowAllSalePopup (this.gameModel.Sales [saleIndex].timeToEndInSeconds, this.gameModel.Sales [saleIndex].bonusMod, this.gameModel.Sales [saleIndex].saleType);
					}
				}
			}
		}
	}


	/// <summary>
	/// A linear search by productId; the first match wins, and null means the product is not
	/// configured.
	/// </summary>
	TeenPatti.Network.Packets.PurchaseConfigPacketData GetPurchaseConfigFromProductId (string productId) {
		foreach(var packet in gameModel.PurchaseConfiguration) {
			if(packet.productId == productId) {
				return packet;
			}
		}

		return null;
	}

	public void ShowSalePopup (float timeLeft, float multipler, long oldChips, long newChips, string priceToDisplay, ProductType productType) {
		// Both sale popups record the show time, which drives the hourly refresh in
		// ShowSalesPopup.
		this.sceneManager.ExecuteOnPopup<SalePopupView>(p => p.Show(timeLeft, multipler, oldChips, newChips, priceToDisplay, productType));
		salePopupShowTime = DateTime.Now;
	}

	public void ShowAllSalePopup (float timeLeft, float multipler, SaleType saleType) {
		this.sceneManager.ExecuteOnPopup<SalePopupView>(p => p.Show(timeLeft, multipler, saleType));
		salePopupShowTime = DateTime.Now;
	}

	public void HideSalePopup () {
		this.sceneManager.HidePopup<SalePopupView>();
	}

	//--------- Share Popup

	public void ShowSitNGoResultPopup(byte position, CostType costType, long reward)
	{
		this.sceneManager.ExecuteOnPopup<FacebookSharePopupView> (p => p.ShowSngResult (position, costType, reward));
	}

	public void ShowSharePopup(GameRewardType imageType, long reward) {
		
		// A share popup opens at once unless one is already displayed; in that case, it waits in
		// the queue.
		QueuePopup(typeof(FacebookSharePopupView), () => {
			this.sceneManager.ExecuteOnPopup<FacebookSharePopupView> (p => p.ShowPopup (imageType, reward));
		});
	}

	public void ShowInsufficientFundsPopup(string message, PurchaseConfigPacketData product = null, System.Action closeCallback = null)
	{
		QueuePopup(typeof(InsufficientFundsPopupView), () =>
		{
			sceneManager.ExecuteOnPopup<InsufficientFundsPopupView>(p => p.Show(message, product, closeCallback));
		});
	}

	public void ShowConnectToFacebook(System.Action connectCallback, System.Action callbackOnClose = null)
	{
		QueuePopup(typeof(ConnectToFacebookPopupView), () =>
			{
				sceneManager.ExecuteOnPopup<ConnectToFacebookPopupView>(p => p.Show(connectCallback, callbackOnClose));
			});
	}

	public void ShowInviteFriendsMiscPopup()
	{
		sceneManager.ExecuteOnPopup<InviteFriendsMiscPopup>(p => p.Show());
	}


	//---------- Invite Friend Popup

	public void ShowInviteFriends(string tabName) {
		this.Loading = true;
		this.sceneManager.ExecuteOnPopup<InviteFriendsView>(p => {
			p.Show(tabName);
			this.Loading = false;
		});
	}

	//---------- Disconnected Popup
	public void ShowDisconnectedPopup(string title, string message, bool closable = true, System.Action onCloseCallback = null) {

		// Goes straight to the scene manager without QueuePopup, so it does not wait for other
		// popups to close.
		this.sceneManager.ExecuteOnPopup<DisconnectedPopupView>(p =>  {
			p.Show(title, message, closable, onCloseCallback);
		});
	}

	public void HideDisconnectedPopup() {
		this.sceneManager.HidePopup<DisconnectedPopupView>();
	}

    private void CheckSaleTimerForExpiration()
    {
        // Compares each sale's end time as an absolute realtime point. Only the first expired sale
        // found is handled per tick, and enumeration stops right after the model is asked to
        // remove it. A second expired sale waits for the next tick, one second later.
        foreach (SalePacketData data in gameModel.Sales)
        {
            if (Time.realtimeSinceStartup > data.timeToEndInSeconds)
            {
                saleEndTime = 0f;
                // Any expiry clears the current sale and hides the sale popup, even if a different
                // sale was current.
                currentSale = null;
                gameModel.RemoveSaleFromSalesData(data);
                RemoveSalesPopups();
                break;
            }
        }
    }

	//---------- Free Chips Screenview

	public void ShowFreeChipsView() {
		this.sceneManager.ShowPopup<FreeChipsView>();
	}

	public void HideFreeChipsView() {
		this.sceneManager.HidePopup<FreeChipsView>();
	}

	//--------- Private Table Popup

	public void ShowPrivateTablePopup() {
		this.sceneManager.ShowPopup<PrivateTablePopupView>();
	}

	public void HidePrivateTablePopup() {
		this.sceneManager.HidePopup<PrivateTablePopupView>();
	}

	//---------- Notifications Popup -----------
	NotificationsWidgetView notificationsWidgetView;
	public void RegisterNotificationsWidget(NotificationsWidgetView view) {
		// Only the last registered widget is kept and refreshed by UpdateNotifications.
		this.notificationsWidgetView = view;
	}

	public void ShowNotificationsPopup(bool visible = true) {
		if (visible) {
			this.sceneManager.ShowPopup<NotificationsPopupView> ();
		} else {
			this.sceneManager.HidePopup<NotificationsPopupView>();
		}
	}

	public void UpdateNotifications() {
		if(this.notificationsWidgetView != null) {
			// The widget's index is reset before the redraw. The notifications popup and the game
			// screen's request label are then refreshed as well.
			this.notificationsWidgetView.ResetCurrentNotificationIndex();
			this.notificationsWidgetView.UpdateWidget();
		}

		this.sceneManager.ExecuteOnPopup<NotificationsPopupView>(p => p.UpdateView());


		var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if (gameScreen != null) {
			gameScreen.UpdateRequestsLabel();
		}
	}

	//---------- Screen Navigation -------------

	public void SetCurrentScreen(string screenName) {
		// Besides switching the screen, the change is sent to analytics and screen tagging, and
		// its time is kept in lastScreenChangeTime.
		CurrentScreen = screenName;
		GA.API.Design.NewEvent ("Change_Screen: " + screenName);
		LocalyticsManager.TagScreen (screenName);

		lastScreenChangeTime = DateTime.Now;

        this.sceneManager.SwitchToScreen(screenName);
    }

	public void HideAllPopups() {
		this.sceneManager.HideAllPopups();

        // The game menu belongs to the game screen, not to the scene manager's popups, so it is
        // hidden separately.
        var gameScreen = this.sceneManager.GetScreenView<GameScreenView>();
		if (gameScreen != null) {
			gameScreen.HideGameMenuPopup();
		}
	}

	public void ExecuteWhenScreensAreLoaded(System.Action callback) {
        this.sceneManager.ExecuteWhenScreensAreLoaded(callback);
	}

	private void RemoveSalesPopups() {
		HideSalePopup ();
	}

	public void TakingScreenshot() {
		this.sceneManager.GetScreenView<GameScreenView>().TakingScreenshot();
	}

	public void StartTreasureChestTimer() {
		// Only raises the flag; the end time must already be set, as SetTreasureChestTimer does
		// before calling this.
		this.isTreasureChestTimerActive = true;

	}

	void OnEnable() {
		// Started by name so OnDisable can stop it with the string overload of StopCoroutine,
		// which only stops coroutines started by name. Disabling pauses both timer checks, and
		// enabling starts a fresh loop.
		StartCoroutine("CheckTimersCo");
	}

	void OnDisable() {
		StopCoroutine("CheckTimersCo");
	}

	/// <summary>
	/// Checks once a second. WaitForSeconds runs on scaled time while the end times use the
	/// unscaled realtime clock, so changing the time scale changes how often the check runs but not
	/// when a timer ends.
	/// </summary>
	IEnumerator CheckTimersCo() {
		while(true) {
			CheckTimersForExpiration();	
			yield return new WaitForSeconds(1);
		}
	}

	void CheckTimersForExpiration() {
		this.CheckSaleTimerForExpiration();
		this.CheckTreasureChestTimerForExpiration();
	}

	//------Popup Queue
	void QueuePopup(System.Type popupType, System.Action action) {
		// Error, information, Facebook-connect and insufficient-funds popups open at once, as does
		// a share popup when none is displayed. Any other popup opens at once only if no popup is
		// showing. Otherwise its action joins the queue and a waiting coroutine is started for it.
		if (popupType == typeof(ErrorPopupView) || popupType == typeof(InformationPopupView) || popupType == typeof(ConnectToFacebookPopupView) || popupType == typeof(InsufficientFundsPopupView) || (popupType == typeof(FacebookSharePopupView) && !this.sceneManager.IsDisplayingPopup<FacebookSharePopupView>())) {
			action.Invoke();
		} else {
			if(IsPopupShowing()) {
				facebookPopupQueue.Add(action);

				StartCoroutine(ShowPopupWhenNoneAreShowing());
			} else {
				action.Invoke();
			}
		}
	}

	IEnumerator ShowPopupWhenNoneAreShowing() {
		// Polls once per frame until no popup is displayed, then runs and removes the oldest
		// queued action. That action need not be the one whose call started this coroutine.
		while(IsPopupShowing()) {
			yield return null;
		}

		facebookPopupQueue[0].Invoke();
		facebookPopupQueue.RemoveAt(0);
	
		if (facebookPopupQueue.Count > 0) {
			this.ShowPopupWhenNoneAreShowing();
		}
	}

	public bool IsPopupShowing() {
		// This is the condition that both QueuePopup and the waiting coroutine use to decide
		// whether to defer.
		return this.sceneManager.HasDisplayedPopup();
	}
}
