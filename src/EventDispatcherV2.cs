/*
 * Connects the game server to the client's UI. Player actions become CM_ packets sent through a
 * ConnectionManager that Awake creates. Incoming SM_ packets reach the methods marked
 * [PacketListener], which update the shared GameModel, drive GameView popups and raise the
 * overridden events. Login runs in stages: when SM_INIT arrives, OnReceivedInit checks the client
 * version and calls OnConnection, which picks a guest or Facebook path that ends in Login sending
 * an auth packet. OnReceivedAuthResponse then sets authed, and queued purchase verifications wait
 * on that flag. Facebook posts go through ExecuteWithFacebookPublishPermissions, which parks one
 * callback while reauthorization runs. Hand results are played back pot by pot in a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TeenPatti;
using TeenPatti.Auth;
using TeenPatti.Avatar;
using TeenPatti.Facebook;
using TeenPatti.Game;
using TeenPatti.Leaderboard;
using TeenPatti.Matching;
using TeenPatti.Network;
using TeenPatti.Network.Packets;
using TeenPatti.Notification;
using TeenPatti.Player;
using TeenPatti.Purchase;
using TeenPatti.PushNotification;
using TeenPatti.Social.Facebook;
using TeenPatti.Table;
using TeenPatti.Themes;
using TeenPatti.Util;
using Toolbox.Util;
using Assets.Scripts.Network;
using BranoVex.Network.Packets;
using BranoVex.Network;
using TeenPatti.Tapjoy;

public class EventDispatcherV2 : EventDispatcher {
	/// <summary>
	/// PlayerPrefs flag set to 1 whenever full permissions are requested at login or on
	/// reauthorization. It is deleted on logout and whenever a Facebook session is dropped during
	/// reconnection.
	/// </summary>
	private const string PLAYER_PREFS_ASKED_FB_PUBLISH_ACTIONS = "FB_ASKED_PUBLISH_ACTIONS";
    
    /// <summary>
    /// Permission names. HasPublishActionsFbPermission checks the session's permission list for the
    /// publish name.
    /// </summary>
    private const string FB_PERMISSION_EMAIL = "email";
    private const string FB_PERMISSION_USER_FRIENDS = "user_friends";
    private const string FB_PERMISSION_PUBLISH_ACTIONS = "publish_actions";
    
    /// <summary>
    /// Message and title passed to the "apprequests" dialog by both ShowPlayerInviteDialog and
    /// InviteFbFriendToGame.
    /// </summary>
    private const string INVITE_MSG = "Let's play Calleza TeenPatti!";
    private const string INVITE_TITLE = "Join Me!";
    private const string INVITE_TO_GAME_URL = "https://www.facebook.com/games/exampleteenpatti/";
    
    /// <summary>
    /// Base of every share link built in PostFeed. A feed_type query parameter is always appended,
    /// and feed_id is added when a post is tracked.
    /// </summary>
    private const string GAME_LOCATION = "http://teenpatti.example/content/game.php";
    private const string GAME_TITLE = "Teen Patti Flash Indian Poker";
    private const string PARAM_FEED_ID = "feed_id";
    
    /// <summary>
    /// Prefix joined to the image file names chosen in PostFeed(GameRewardType), for example
    /// IMAGES_LOCATION + "trail.png".
    /// </summary>
    private const string IMAGES_LOCATION = "http://teenpatti.example/content/";
    
    /// <summary>
    /// Share texts. string.Format replaces {0} with the local player's userName when a reward post
    /// is built.
    /// </summary>
    private const string WIN_THREE_IN_ROW_POST_DESCRIPTION = "{0} is crushing it on the tables. Just won 3 hands in a row in Teenpatti. Join him and be a part of the action.";
    private const string BIGGEST_WIN_POST_DESCRIPTION = "Now that is one BIG pot of money! {0} just won big on the Teenpatti tables. Join him and be a part of the action.";
    private const string COLOR_WIN_POST_DESCRIPTION = "{0} beat his opponents in Teenpatti with a Colorful hand. Want to be a part of the thrill?";
    private const string DAILY_LOTTERY_POST_DESCRIPTION = "Are you serious? 10,000 FREE chips for just logging in every day? {0} just scored 10K bonus chips in the Teenpatti daily lottery. Claim your daily bonus now.";
    private const string SEQUENCE_WIN_POST_DESCRIPTION = "{0} beat his opponents in Teenpatti with a Sequence. Join the excitement and you too can win BIG!";
    private const string PURE_SEQUENCE_WIN_POST_DESCRIPTION = "{0} beat his opponents in Teenpatti with a PURE SEQUENCE. Join the excitement and you too can win BIG!";
    private const string TRAIL_WIN_POST_DESCRIPTION = "Who said getting a Trail was easy. But when it happens, it is Oh So Sweet! {0} beat his opponents in Teenpatti with a Trail. Show them what you’ve got and join the tables.";
     
    /// <summary>
    /// Serves both as the PlayerPrefs key and as the analytics customer-attribute name. It holds
    /// the longest consecutive-login streak seen on this device.
    /// </summary>
    private const string HIGHEST_CONSECUTIVE_LOGIN_DAYS_KEY = "HighestConsecutiveLoginDays";
    
    /// <summary>
    /// Shared model found in the scene during Awake. Most packet handlers read or write
    /// gameModel.Table and gameModel.ThisPlayer, so many of them need a table to exist.
    /// </summary>
    private GameModel gameModel;
    
    private GameView gameView;
    private GameController gameController;
    private TeenPattiSceneManager sceneManager;
    
    /// <summary>
    /// Not set in Awake. OnReceivedInit assigns it when an SM_INIT version entry matches
    /// ClientSource. SendPurchaseTransactionAfterAuthed, OnReceivedAuthResponse and
    /// OnReceivePurchase all call it, so they depend on SM_INIT having been handled first.
    /// </summary>
    private PurchaseService purchaseService;
    private AndroidGcmRegistrationService androidService;
    private IosCommonsPluginService iosService;
    private PurchaseServiceSpawner purchaseServiceSpawner;
	
	/// <summary>
	/// Public and never assigned in this class. Sweepstakes, gift-name and level lookups go through
	/// it, so it must be set before those packets arrive.
	/// </summary>
	public DataManager dataManager;
    
    public static string HAS_MADE_ONE_PURCHASE = "HasMadeAtLeastOnePurchase";

    private float roundTripDispatchTimer = 0;
    private bool roundTripReceived = true;

    /// <summary>
    /// True only between a successful auth and the next OnDisconnected. OnConnectedToFacebook uses
    /// it to tear down a running guest session before sending a Facebook auth.
    /// </summary>
    private bool isLoggedIn = false;
    private bool hasPing;
    private bool doGuestDance = false;

    private ConnectionManager connectionManager;
    private ReconnectionController reconnectionController;

    /// <summary>
    /// The same full set is requested at first login and on reauthorization, so read and publish
    /// rights are always asked for together.
    /// </summary>
    private readonly string[] FB_FULL_PERMISSIONS = new string[] { FB_PERMISSION_EMAIL, FB_PERMISSION_USER_FRIENDS, FB_PERMISSION_PUBLISH_ACTIONS };
    private readonly string[] FB_READ_PERMISSIONS = new string[] { FB_PERMISSION_EMAIL, FB_PERMISSION_USER_FRIENDS };
    private readonly string[] FB_WRITE_PERMISSIONS = new string[] { FB_PERMISSION_PUBLISH_ACTIONS };
    
    /// <summary>
    /// Assigned ANDROID in Awake and copied into every auth packet, whatever the runtime platform.
    /// </summary>
    private TeenPatti.Network.DeviceType deviceType;

    /// <summary>
    /// Compared in OnReceivedInit against the server's minimum and latest versions for
    /// ClientSource. A value below the minimum blocks login completely.
    /// </summary>
    public int ClientVersion = 0;
    public int ClientCommonVersion = 1;

    /// <summary>
    /// Static, so it survives reloads of this component. It is set when auth succeeds and cleared
    /// on logout or when switching from guest to Facebook. It decides whether OnConnection repeats
    /// the previous login method, whether auth asks to resume a game, and whether the push key is
    /// sent.
    /// </summary>
    public static bool HasConnectedBefore;
    /// <summary>
    /// Static choice of login method. OnConnection passes it to Login when reconnecting after an
    /// earlier successful session.
    /// </summary>
    public static bool LoggedInWithFacebook;
    private string currentRoom = string.Empty;
    /// <summary>
    /// Set by Logout so that OnConnection does not fall back to an automatic guest login after the
    /// player chose to leave. It is cleared again when a login path restarts.
    /// </summary>
    private bool loggedOutByChoice = false;
    
    private DateTime turnTimer = DateTime.Now;

    /// <summary>
    /// Set true only by a SUCCESS auth response. It is cleared by OnDisconnected, by application
    /// pause and by server-closed connections. Login sends an auth packet only while it is false,
    /// and purchase verification coroutines spin until it is true.
    /// </summary>
    private bool authed = false;
    
    /// <summary>
    /// Milliseconds the server clock is ahead of the local clock, set from SM_INIT. A server time
    /// of 1,000,500 against a local 1,000,000 gives 500.
    /// </summary>
    public static long DifferenceInServerTime;
    
    /// <summary>
    /// Makes the optional-update prompt logic run at most once per lifetime of this component, even
    /// if SM_INIT arrives again after reconnects.
    /// </summary>
    private bool hasShownOptionalUpdatePopup;
    /// <summary>
    /// The single action waiting for publish permission. A later request replaces it before
    /// reauthorization finishes. It is run on reauthorization success if the permission is now
    /// present, and dropped on failure.
    /// </summary>
    private Action onFacebookReauthorizationCallback;

    /// <summary>
    /// Last sit-and-go waiting state, cleared by OnDisconnected. After a lobby auth, its absence
    /// tells the client that any waiting popup still on screen is stale.
    /// </summary>
    public SM_SNG_WAITING sngWaitingPacket { get; private set; }

    /// <summary>
    /// Start times for the login and join-table durations sent to analytics. They are reset at the
    /// start of each Login, PlayGame, AcceptGameRequest and QuickPlay call.
    /// </summary>
    private DateTime timeTakenToLogin = new DateTime();
    private DateTime timeTakenToJoinGame = new DateTime();

    public override CountryCode CountryCode { get; set; }

    public override event ConnectionLostEventDelegate ConnectionLostEvent;
    public override event LoginEventDelegate LoginEvent;
    public override event JoinTableEventDelegate JoinTableEvent;
    public override event GoToLobbyEventDelegate GoToLobbyEvent;
    public override event QuickPlayEventDelegate QuickPlayEvent;
    public override event TableListUpdateEventDelegate TableListUpdateEvent;
    public override event TurnPlayedEventDelegate TurnPlayedEvent;
    public override event CalledShowEventDelegate CalledShowEvent;
    public override event CalledBetEventDelegate CalledBetEvent;
    public override event TurnBeginEventDelegate TurnBeginEvent;
    public override event RoundBeginEventDelegate RoundBeginEvent;
    public override event WinnerDeclaredEventDelegate WinnerDeclaredEvent;
    public override event LoserDeclaredEventDelegate LoserDeclaredEvent;
    public override event UpdateHandEventDelegate UpdateHandEvent;
    public override event PotEventDelegate PotEvent;
    public override event SideShowRequestEventDelegate SideShowRequestEvent;
    public override event SideShowResponseEventDelegate SideShowResponseEvent;
    public override event PackEventDelegate PackEvent;
    public override event SeeCardEventDelegate SeeCardEvent;
    public override event ResetGameEventDelegate ResetGameEvent;
    public override event LeaveSeatEventDelegate LeaveSeatEvent;
    public override event UpdatePlayerModelEventDelegate UpdatePlayerModelEvent;
    public override event UpdatePlayerStatusEventDelegate UpdatePlayerStatusEvent;
    public override event OnJoinedNewTableEventDelegate OnJoinedNewTableEvent;
    public override event DealerChatEventDelegate DealerChatEvent;
    public override event KickOutEventDelegate KickOutEvent;
    public override event PingEventDelegate PingEvent;
    public override event LogoutEventDelegate LogoutEvent;
    public override event LeaderboardEventDelegate LeaderboardEvent;
    public override event ChatEventDelegate ChatEvent;
    public override event ReceivedGameRequestEventDelegate ReceivedGameRequestEvent;
    public override event ReceivedFriendRequestEventDelegate ReceivedFriendRequestEvent;
    public override event ProfileEventDelegate ProfileEvent;
    public override event UpdatedChipsEvent UpdatedChips;
    public override event UpdatedGoldEvent UpdatedGold;
    public override event Action<AvatarPacketData[]> OnAvatarsListReceived;
    public override event Action<ThemePacketData[]> OnThemesListReceived;
    public override event Action<PrivateTablePacketData[]> OnPrivateTablesListReceived;
    public override event Action<GiftTemplatePacketData[]> OnGiftsConfigReceived;
    public override event Action<DealerTemplatePacketData[]> OnDealersTemplatesReceived;
    public override event Action<LevelTemplatePacketData[], int> OnLevelDataReceived;
    public override event Action<int> OnAvatarPurchased; 
    public override event Action<int> OnThemePurchasedEvent;
    public override event ThemeChangedEventDelegate ThemeChangedEvent;
    public override event ReceivedPurchasesEventDelegate ReceivedPurchasesEvent;
    public override event ReceivedSalesEventDelegate ReceivedSalesEvent;
    public override event ReceivedNotificationFromServerDelegate ReceivedNotificationFromServer;
    public override event Action OnLeveledUp;
    public override event ReceivedGenericPopupDelegate ReceivedGenericPopup;
    public override event Action OnPlayerInfoLoaded;
    
    /// <summary>
    /// Collects the scene singletons and creates a dedicated ConnectionManager object. It then
    /// wires platform, Facebook and settings callbacks before any packet can arrive.
    /// </summary>
    private void Awake() {
        gameModel = FindObjectOfType<GameModel>();
        gameView = FindObjectOfType<GameView>();
        gameController = FindObjectOfType<GameController>();
        sceneManager = FindObjectOfType<TeenPattiSceneManager>();
        connectionManager = new GameObject("ConnectionManager").AddComponent<ConnectionManager>();
        reconnectionController = FindObjectOfType<ReconnectionController>();
        androidService = FindObjectOfType<AndroidGcmRegistrationService>();
        iosService = FindObjectOfType<IosCommonsPluginService>();
        purchaseServiceSpawner = FindObjectOfType<PurchaseServiceSpawner>();
        // Must follow the androidService lookup above, because GetCountryCode asks that service
        // for the platform country string.
        CountryCode = GetCountryCode();
        
        deviceType = TeenPatti.Network.DeviceType.ANDROID;
        LocalyticsManager.StartSession();
        androidService.OnGcmIdReceived += SendPushNotificationInfo;

        // OnConnectedToFacebook reads screen views from sceneManager. Subscribing inside this
        // callback means Facebook session events are handled only once the initial screens exist.
        sceneManager.OnInitialScreensLoaded += () => {
            FacebookManager.sessionOpenedEvent += OnConnectedToFacebook;
        };
        
        // Dialog completions are parsed as invite results by OnSuccessShareDialog. Login and
        // reauthorization outcomes route to the error and callback handlers below.
        FacebookManager.dialogCompletedWithUrlEvent += OnSuccessShareDialog;
        FacebookManager.loginFailedEvent += OnFailedConnectToFacebook;
        FacebookManager.reauthorizationFailedEvent += OnFacebookReauthorizationFailed;
        FacebookManager.reauthorizationSucceededEvent += OnFacebookReauthorizationSucceeded;
        SettingsManager.OnPersonalizationChanged += OnPersonalizationChanged;

        SettingsManager.LoadSettings();
    }
    
    /// <summary>
    /// Runs after every Awake. The tracking service starts only when personalization is on, and the
    /// purchase service is spawned for this client's source.
    /// </summary>
    private void Start() {
        SettingsManager.SetLanguage(Language.INDIAN);

        if (SettingsManager.IsPersonalizationOn) {
            androidService.InitializeQuettra();
        
        }
        FacebookCombo.init();
        InitializeMobileAppTracking();
        GoogleAnalyticsV3.instance.StartSession();

        purchaseServiceSpawner.InitializePurchaseService(ClientSource);
    }

    /// <summary>
    /// Keeps the personalization service in step with the setting: initialized when it is switched
    /// on, closed when it is switched off.
    /// </summary>
    void OnPersonalizationChanged()
    {
        if (SettingsManager.IsPersonalizationOn)
        {
            androidService.InitializeQuettra();
        }
        else
        {
            androidService.CloseQuettra();
        }
    }

    /// <summary>
    /// Connected only records a successful connection on the login screen. Login itself happens
    /// later, after SM_INIT is handled.
    /// </summary>
    public override void Connect()
    {
        connectionManager.ConnectToServer(Connected);
    }

    private void Connected(bool success)
    {
        if (success)
        {
            LoginScreenView.HasConnectedToServer = true;
        }
    }

    /// <summary>
    /// Builds one auth packet, Facebook when loginWithFacebook is true and device otherwise, fills
    /// the shared fields and sends it. Nothing is sent when the connection is down or the session
    /// is already authed, so repeated calls during a live session are ignored.
    /// </summary>
    public override void Login(bool loginWithFacebook) {
        timeTakenToLogin = DateTime.Now;
        if (connectionManager.IsConnected && !authed) {
            CM_AUTH_BASE authPacket = null;
            if (loginWithFacebook) {
                // In the editor the token comes from FacebookHelper. On devices it comes from the
                // native FacebookCombo session.
                if (Application.isEditor)
                {
                    authPacket = new CM_FACEBOOK_AUTH()
                                     {
                                         fbAuthToken = FacebookHelper.instance.AccessToken
                                     };
                }
                else
                {
                    authPacket = new CM_FACEBOOK_AUTH()
                                     {
                                         fbAuthToken = FacebookCombo.getAccessToken(),
                                     };
                }
            }
            else
            {
                authPacket = new CM_DEVICE_AUTH();
            }

            // Seconds of real time since disconnectionTime. For example, a disconnect at 100 s
            // with a login at 130 s gives 30, which asks the server to resume the game. At 170 s
            // it gives 70, a fresh login.
            float disconnectionDeltaTime = Time.realtimeSinceStartup - disconnectionTime;
            // Test builds can log in as TestUserId instead of the hardware device identifier.
            authPacket.deviceId = LoginWithTestUserId ? TestUserId : SystemInfo.deviceUniqueIdentifier;
            authPacket.deviceType = deviceType;
            authPacket.resumingGame = HasConnectedBefore && disconnectionDeltaTime < 60.0f;
            authPacket.clientVersion = ClientVersion;
            authPacket.countryCode = (short) CountryCode;
            authPacket.localTime = DateUtil.CurrentEpocTimeMillis();
            // The push key is only sent on a first connection. Reconnects after a successful auth
            // send an empty string.
            authPacket.pushNotificationKey = HasConnectedBefore ? string.Empty : GetPushNotificationKey();
            authPacket.adKey = GetInstallReferrer();
            authPacket.clientCommonVersion = ClientCommonVersion;
            authPacket.source = ClientSource;
            connectionManager.SendPacket(authPacket);
            // The referrer key is tagged in both analytics services only when the platform
            // reported one.
            if (!string.IsNullOrEmpty(authPacket.adKey)) {
                GA.API.Design.NewEvent("Referrer: " + authPacket.adKey);
                LocalyticsManager.TagEvent("Referrer", "Ad_Key", authPacket.adKey);
            }
        }
    }
    
    /// <summary>
    /// Posting needs a valid Facebook session. Without one the player sees the connect popup, and
    /// accepting it starts FacebookLogin rather than posting.
    /// </summary>
    public override void PostScreenshot()
    {
        if (FacebookCombo.isSessionValid())
        {
            GameModel.instance.StartCoroutine(PostScreenshotCo());
        }
        else
        {
            Debug.Log("showing facebook connect popup");
            gameView.ShowConnectToFacebook(FacebookLogin);
        }
    }

    /// <summary>
    /// Waits for the end of the frame because ReadPixels must read a fully rendered back buffer. It
    /// then copies the whole screen into an RGB24 texture and encodes it as PNG before asking the
    /// player to confirm.
    /// </summary>
    IEnumerator PostScreenshotCo()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToPNG();
        WWWForm wwwForm = new WWWForm();

        wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
        yield return new WaitForEndOfFrame();
        // Notifies the view after the capture, so whatever it shows is not in the screenshot.
        gameView.TakingScreenshot();

        // The confirmation popup appears only once publish permission is held. That may happen
        // after a reauthorization round trip, through onFacebookReauthorizationCallback.
        ExecuteWithFacebookPublishPermissions(() => {
            gameView.ShowFbScreenShotConfirmation(tex, message => {
                string description = "Check me out in Calleza Teenpatti 3D!\nhttp://teenpatti.example/3d";

                // An empty message keeps the default description. Any typed text replaces it
                // entirely.
                if (message.Length > 0)
                {
                    description = message;
                }

                // Only failures are reported to the player. A successful upload shows nothing
                // further.
                Facebook.instance.postImage(screenshot, description, (error, obj) => {
                    if (error != null)
                    {
                        gameView.ShowGenericError("Error Posting Screenshot", "Sorry, there was an error posting your screen shot!");
                    }                    
                });
            });
        });
    }
    
    public override void CancelJoinGame() {
        connectionManager.SendPacket(new CM_CANCEL_JOIN_GAME());
    }
    
    /// <summary>
    /// The confirmation is shown right after sending, without waiting for any server reply.
    /// </summary>
    public override void ReportAbuse(long uniqueId) {
        connectionManager.SendPacket(new CM_REPORT_ABUSE() {
            abuserPlayerId = uniqueId
        });
        gameView.ReportAbuse();
        gameView.ShowGenericError("Reported Player", "You have successfully reported this player for inappropriate behaviour and it will be reviewed, thank you");
    }
    
    /// <summary>
    /// Error code 2 gets guidance about the phone's settings, and other codes show the raw code and
    /// message. In every case the player falls back to a guest device login.
    /// </summary>
    private void OnFailedConnectToFacebook(Prime31.P31Error error)
    {
        if (error.code == 2)
        {
            gameView.ShowGenericError("Facebook Connect Failed!", "To fix this error please close Teenpatti and go to your phones Settings. Then select Facebook and enable Teenpatti and try to login again.");
        }
        else
        {
            gameView.ShowGenericError("Facebook Connect Failed!", "An error occurred connecting to facebook. Error code: " + error.code + " Error Message: " + error.message);
        }

        Login(false);
    }

    /// <summary>
    /// Reached when a Facebook session opens, from the session event or from FacebookLogin with a
    /// valid session. It resets local state as needed, then loads the player's profile and sends a
    /// Facebook auth only if that load succeeded.
    /// </summary>
    private void OnConnectedToFacebook() {
        // Coming from a guest session: reconnect memory, table and player are cleared so the
        // Facebook account starts clean.
        if (!LoggedInWithFacebook) {
            HasConnectedBefore = false;
            gameModel.Table = null;
            gameModel.ThisPlayer.Reset();
        }

        PlayNowScreenView playNowScreenView = sceneManager.GetScreenView<PlayNowScreenView>();
        if (playNowScreenView != null) {
            playNowScreenView.SetFacebookImageToLoading();
        }

        // A live session must be dropped first. OnDisconnected clears authed, and without that
        // Login's guard would refuse to send the Facebook auth.
        if (isLoggedIn)
        {
            OnDisconnected();

            gameModel.Table = null;
            gameModel.ThisPlayer.Reset();
        }

        LoggedInWithFacebook = true;

        LoadMeInfo(result => { 
            // "-1" is LoadMeInfo's marker for a failed profile request. In that case no auth is
            // sent.
            if (result.id.Equals("-1")) {
            }
            else {
                Login(true);
            }
        });
    }

    /// <summary>
    /// Requests the Facebook profile. On success it copies gender, Facebook id and first name into
    /// ThisPlayer, invokes the callback, then records name and email as customer attributes. On
    /// error the callback gets a result whose id is "-1".
    /// </summary>
    private void LoadMeInfo(Action<FacebookMeResult> loadedCallback)
    {
        Facebook.instance.getMe((error, result) => { 
            if (string.IsNullOrEmpty(error)) {
                // Any gender value other than "female", including none, is treated as male.
                gameModel.ThisPlayer.IsMale = result.gender != "female";
                gameModel.ThisPlayer.FacebookId = long.Parse(result.id);
                // The display name is only overwritten once server player info exists, because
                // PlayerInfo is null before SM_PLAYER_INFO arrives.
                if(gameModel.ThisPlayer.PlayerInfo != null){
                    gameModel.ThisPlayer.PlayerInfo.userName = result.first_name;   
                }

                if (loadedCallback != null) {
                    loadedCallback(result);
                }

                LocalyticsManager.SetCustomerAttribute("Name", result.first_name + " " + result.last_name);
                LocalyticsManager.SetCustomerAttribute("Email", result.email);
            }
            else {
                if (loadedCallback != null) {
                    loadedCallback(new FacebookMeResult() {
                        id = "-1"
                    });
                }
            }
        });
    }
    
    #region Common

    public override void RatedApp()
    {
        connectionManager.SendPacket(new CM_RATED_APP());
    }

    public override void ChangeDealer(int dealerId) {
        connectionManager.SendPacket(new CM_CHANGE_DEALER() {
            newDealerId = dealerId
        });
    }
    
    public override void TipDealer(long amount) {
        connectionManager.SendPacket(new CM_TIP_DEALER() {
            amount = (int)amount
        });
    }
    
    public override void ChangeAvatar(int avatarId) {
        connectionManager.SendPacket(new CM_CHANGE_AVATAR() {
            avatarId = avatarId
        });
    }

    /// <summary>
    /// Sends nothing when the theme is already the table's, which requires gameModel.Table to be
    /// set.
    /// </summary>
    public override void ChangeTheme(int themeId)
    {
        if (gameModel.Table.ThemeId != themeId)
        {
            connectionManager.SendPacket(new CM_CHANGE_TABLE_THEME()
            {
                themeId = themeId
            });
        }
    }

    public override void BuyTheme(int themeId)
    {
        connectionManager.SendPacket(new CM_BUY_THEME()
        {
            themeId = themeId
        });
    }
    
    /// <summary>
    /// The join request is sent only when the chip check passes. When it fails, the player gets the
    /// insufficient-funds popup and the lobby event instead.
    /// </summary>
    public override void PlayGame(bool limitTable, TeenPattiGameType gameType) {
        timeTakenToJoinGame = DateTime.Now;
        if (!DisplayedNotEnoughChipsError()) {
            connectionManager.SendPacket(new CM_REQUEST_JOIN_GAME() {
                limitTable = limitTable,
                gameType = gameType
            });
        }
    }

    public override void PrepareBokuPurchase(string productId)
    {
        connectionManager.SendPacket(new CM_BOKU_PREPARE_PURCHASE()
        {
            productId = productId
        });
    }

    /// <summary>
    /// Responds to a table invitation. The response packet is built once and the same instance is
    /// sent on every path. Accepting needs at least the boot in chips: with a boot of 500 and 400
    /// chips, only the insufficient-funds popup appears with a pack covering 500, and nothing is
    /// sent. Declining is sent straight away.
    /// </summary>
    public override void AcceptGameRequest(bool accepted, long tableId, long requesterId, int bootValue) {
        timeTakenToJoinGame = DateTime.Now;
        CM_GAME_REQUEST_RESPONSE packet = new CM_GAME_REQUEST_RESPONSE() {
            accept = accepted,
            gameRequest = new GameRequest() {
                boot = bootValue,
                requesterId = requesterId,
                tableId = tableId
            }
        };
        
        if (accepted) {
            if (gameModel.ThisPlayer.PlayerInfo.chips >= bootValue) {

                // Outside the game screen the join proceeds immediately. During a game the player
                // must first confirm leaving it, and a refusal sends nothing.
                if (GameView.CurrentScreen != "GameScreen") {
                    gameView.DoLoadingScreen();
                    connectionManager.SendPacket(packet);
                }
                else {
                    gameView.DoGotoLobbyConfirm(delegate(bool res) {
                        if (res) {
                            gameView.DoLoadingScreen();
                            connectionManager.SendPacket(packet);
                        }
                    });
                }
            }
            else {
                gameView.ShowInsufficientFundsPopup("You don't have a sufficient amount to play.\nBuy chips?", gameModel.GetPackToSatisfyAmount(bootValue));
            }
        }
        else {
            connectionManager.SendPacket(packet);
        }
    }
    
    /// <summary>
    /// Tells the server the decision and, when accepted, adds the inviter to the local friends list
    /// straight away. The entry is taken from PendingFriendRequests, so an inviter missing from
    /// that list is stored with a null value. The pending entry itself is left in place.
    /// </summary>
    public override void AcceptFriendRequest(bool accepted, long inviterId) {
        connectionManager.SendPacket(new CM_FRIEND_INVITATION_RESPONSE() {
            accept = accepted,
            inviterId = inviterId
        });
        
        if (accepted) {
            if (!gameModel.ThisPlayer.Friends.ContainsKey(inviterId)) {
                gameModel.ThisPlayer.Friends.Add(inviterId, gameModel.ThisPlayer.PendingFriendRequests.Values.SingleOrDefault(friendData => friendData.UniqueId == inviterId));
            }
            
            gameView.UpdatePlusSymbols();
        }
    }

    /// <summary>
    /// The Google packet carries no product id. productId is passed separately only so the
    /// coroutine can credit the right amount locally.
    /// </summary>
    public override void VerifyGooglePlayReceipt(string signedData, string receiptData, string productId)
    {
        StartCoroutine(SendPurchaseTransactionAfterAuthed(new CM_GOOGLE_APP_PURCHASE()
        {
            signedData = signedData,
            reciptData = receiptData,
        }, productId));
    }

    public override void VerifyItunesReceipt(string productId, string base64EncodedTransactionReceipt)
    {
        StartCoroutine(SendPurchaseTransactionAfterAuthed(new CM_ITUNES_VERIFY_TRANSACTION()
        {
            productId = productId,
            receiptData = base64EncodedTransactionReceipt
        }, productId));
    }

    /// <summary>
    /// Waits one frame at a time until authed is true, so a receipt arriving during login or after
    /// a pause is held back. It then credits the product locally before the server answers and
    /// sends the packet. OnReceivePurchase subtracts the same count if verification fails. For
    /// example, a 1,000-chip product takes 5,000 chips to 6,000, and a rejection brings it back to
    /// 5,000.
    /// </summary>
    private IEnumerator SendPurchaseTransactionAfterAuthed(Packet packet, string productId)
    {
        gameView.HideErrorPopup();
        while (!authed)
        {
            yield return 0;
        }

        gameView.ShowGenericErrorSingleton("Purchase Successful!", "Thank you for your purchase");
        purchaseService.DoneVerifyingPurchase();

        // The product type decides which balance the product count goes to: gold for GOLD
        // products, chips for everything else.
        if (gameModel.GetProductType(productId) == ProductType.GOLD) {
            gameModel.ThisPlayer.Gold += gameModel.GetProductCount(productId);    
        }
        else {
            gameModel.ThisPlayer.PlayerInfo.chips += gameModel.GetProductCount(productId);    
        }
        

        connectionManager.SendPacket(packet);
    }
    
    #endregion
    
    #region Facebook
    
    /// <summary>
    /// With a valid session the login continues at once. Otherwise native login starts with the
    /// full permission set, and the outcome arrives later through sessionOpenedEvent or
    /// loginFailedEvent.
    /// </summary>
    public override void FacebookLogin() {
        if (FacebookCombo.isSessionValid()) {
            PrintFacebookPermissions();
            OnConnectedToFacebook();
        }
        else {
            PlayerPrefs.SetInt(PLAYER_PREFS_ASKED_FB_PUBLISH_ACTIONS, 1);
            FacebookCombo.loginWithPublishPermissions(FB_FULL_PERMISSIONS);
        } 
    }

    /// <summary>
    /// Runs the callback immediately when publish permission is already held. Otherwise the
    /// callback waits in onFacebookReauthorizationCallback while reauthorization asks for publish
    /// rights with an EVERYONE audience.
    /// </summary>
    public void ExecuteWithFacebookPublishPermissions(Action callback) {
        if (HasPublishActionsFbPermission()) {
            callback.Invoke();
        }
        else {
            onFacebookReauthorizationCallback = callback;
            PlayerPrefs.SetInt(PLAYER_PREFS_ASKED_FB_PUBLISH_ACTIONS, 1);
            FacebookCombo.reauthorizeWithPublishPermissions(FB_FULL_PERMISSIONS, FacebookSessionDefaultAudience.EVERYONE);
        }
    }

    /// <summary>
    /// A failed reauthorization discards the pending action, so the post it guarded never happens.
    /// </summary>
    private void OnFacebookReauthorizationFailed(Prime31.P31Error obj) {
        gameView.ShowGenericError("Facebook Reauthorization Failed!", "An error occurred reauthorizing with Facebook. Please restart Teenpatti and try again.");
        onFacebookReauthorizationCallback = null;
    }
    
    /// <summary>
    /// Success alone is not enough. The pending action runs only if publish_actions really appears
    /// in the session permissions afterwards.
    /// </summary>
    private void OnFacebookReauthorizationSucceeded() {
        if (onFacebookReauthorizationCallback != null && HasPublishActionsFbPermission()) {
            onFacebookReauthorizationCallback.Invoke();
        }
    }
    
    /// <summary>
    /// A null permission list counts as not having publish permission.
    /// </summary>
    private bool HasPublishActionsFbPermission() {
        List<object> permissions = FacebookCombo.getSessionPermissions();
        return permissions != null && permissions.Contains(FB_PERMISSION_PUBLISH_ACTIONS);
    }
    
    private void PrintFacebookPermissions() {

        List<object> perms = FacebookCombo.getSessionPermissions();
        foreach (object perm in perms)
            Debug.Log("-------- " + perm);
    }

    /// <summary>
    /// Maps a game reward to a share post's title, image and description. Reward types outside
    /// these six cases post nothing.
    /// </summary>
    public override void PostFeed(GameRewardType postType) {
        switch (postType) {
            case GameRewardType.WIN_STREAK:
                PostFeed(FacebookPostType.OTHER, "Won three in a row!", IMAGES_LOCATION + "3_hands_in_row.png", string.Format(WIN_THREE_IN_ROW_POST_DESCRIPTION, gameModel.ThisPlayer.PlayerInfo.userName));
            break;
            case GameRewardType.BIG_WIN:
                PostFeed(FacebookPostType.OTHER, "Big winner!", IMAGES_LOCATION + "biggest_pot.png", string.Format(BIGGEST_WIN_POST_DESCRIPTION, gameModel.ThisPlayer.PlayerInfo.userName));
            break;
            case GameRewardType.FLUSH:
                PostFeed(FacebookPostType.OTHER, "Colorful hand!", IMAGES_LOCATION + "color.png", string.Format(COLOR_WIN_POST_DESCRIPTION, gameModel.ThisPlayer.PlayerInfo.userName));
            break;
            case GameRewardType.STRAIGHT:
                PostFeed(FacebookPostType.OTHER, "Sequence hand!", IMAGES_LOCATION + "sequence.jpg", string.Format(SEQUENCE_WIN_POST_DESCRIPTION, gameModel.ThisPlayer.PlayerInfo.userName));
            break;
            case GameRewardType.TRIO:
                PostFeed(FacebookPostType.OTHER, "Trail hand!", IMAGES_LOCATION + "trail.png", string.Format(TRAIL_WIN_POST_DESCRIPTION, gameModel.ThisPlayer.PlayerInfo.userName));
            break;
            case GameRewardType.STRAIGHTFLUSH:
                PostFeed(FacebookPostType.OTHER, "Pure Sequence hand!", IMAGES_LOCATION + "pure_sequence.png", string.Format(PURE_SEQUENCE_WIN_POST_DESCRIPTION, gameModel.ThisPlayer.PlayerInfo.userName));
            break;
        }
    }

    /// <summary>
    /// Builds the share link and opens the share dialog once publish permission is held. With the
    /// OTHER type the link is GAME_LOCATION + "?feed_type=OTHER". When trackPost is true,
    /// "&amp;feed_id=" plus a generated id is appended. Every call in this class leaves trackPost
    /// false.
    /// </summary>
    private void PostFeed(FacebookPostType postType, string title, string imgUrl, string description, bool trackPost = false)
    {
        string link = string.Format("{0}?feed_type={1}", GAME_LOCATION, postType);
        string postId = string.Empty;
        
        if (trackPost) {
            postId = GeneratePostId();
            link = string.Format("{0}&{1}={2}", link, PARAM_FEED_ID, postId);
        }

        ExecuteWithFacebookPublishPermissions(() => {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("link", link);
            properties.Add("name", title);
            properties.Add("caption", GAME_TITLE);
            properties.Add("description", description);
            properties.Add("picture", imgUrl);

            FacebookCombo.showFacebookShareDialog(properties);
        });
    }

    /// <summary>
    /// The id is the player's Facebook id, an underscore, then the current tick count, for example
    /// "12345_638000000000000000".
    /// </summary>
    private string GeneratePostId()
    {
        return gameModel.ThisPlayer.FacebookId + "_" + DateTime.Now.Ticks;
    }

    /// <summary>
    /// Opens the request dialog limited to friends who have not installed the app. Without a
    /// session, the connect popup is shown instead.
    /// </summary>
    public override void ShowPlayerInviteDialog() {
        if (FacebookCombo.isSessionValid()) {
            Dictionary<string, string> inviteOptions = new Dictionary<string, string> {
                {"title", INVITE_TITLE},
                {"message", INVITE_MSG},
                {"filters", "app_non_users"}
            };
            
            FacebookCombo.showDialog("apprequests", inviteOptions);
        }
        else {
            gameView.ShowConnectToFacebook(FacebookLogin);
        }
    }
    
    /// <summary>
    /// Parses the query string of a completed dialog's URL. Keys starting with "request" give the
    /// notification id, and keys starting with "to" add invited Facebook ids. For
    /// "request=77&amp;to=11&amp;to=22" the id is "77" and the invited ids are 11 and 22. If the
    /// URL has no '?', IndexOf returns -1 and the whole string is parsed.
    /// </summary>
    private void OnSuccessShareDialog(string url) {
        string[] urlParameters = url.Substring(url.IndexOf('?') + 1).Split('&');

        var invitedIds = new List<long>();
        string notificationId = string.Empty;
        
        foreach (string parameter in urlParameters) {
            string[] keyValue = parameter.Split('=');
            string key = keyValue[0];
            // Assumes every parameter contains '='. A pair without one has no second element.
            string value = keyValue[1];
            
            if (key.StartsWith("request")) {
                notificationId = value; 
            }
            else if (key.StartsWith("to")) {
                invitedIds.Add(long.Parse(value));
            }
            else {
                Debug.Log("Unhandled Key for Share Dialog: " + key);
            }
        }
        
        SendServerFacebookFriendInviteInfo(notificationId, invitedIds.ToArray());
    }
    
    /// <summary>
    /// Reports the invited ids to the server, then promises a bonus worth 5,000 chips per invitee.
    /// For 3 invitees the message shows "15,000".
    /// </summary>
    private void SendServerFacebookFriendInviteInfo(string notificationId, params long[] invitedIds) {
        connectionManager.SendPacket(new CM_FB_INVITES_REQUEST() {
           allFbInvitesId = invitedIds
        });
        
        if (invitedIds.Length > 0) {
            gameView.ShowGenericError("Bonus for inviting Friends!", string.Format("Yay! You are eligible for a total of {0:n0} chips bonus if your friends join and play a few hands.", 5000 * invitedIds.Length));
        }
    }
    
    #endregion
    
    #region Handling game events
    
    /// <summary>
    /// This and the other in-game actions below stamp the current GameId from gameModel.Table, so
    /// they are only valid while seated at a table.
    /// </summary>
    public override void SeeCards() {
        connectionManager.SendPacket(new CM_SEE_CARDS() {
            gameId = gameModel.Table.GameId
        });
    }

    /// <summary>
    /// Calls the "rateApp" method on the current Android activity through JNI, so it only works on
    /// Android.
    /// </summary>
    public override void RateApp()
    {
        AndroidJavaClass unityClass = new AndroidJavaClass("com.facebook.unity.FBUnityPlayerActivity");
        AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("rateApp");

    }
    
    public override void Pack() {
        connectionManager.SendPacket(new CM_FOLD() {
            gameId = gameModel.Table.GameId
        });
    }
    
    public override void BlockPlayer(long uniqueId) {
        connectionManager.SendPacket(new CM_MUTE_PLAYER() {
             playerId = uniqueId
        });
    }
    
    public override void UnblockPlayer(long uniqueId) {
        connectionManager.SendPacket(new CM_UNMUTE_PLAYER() {
            playerId = uniqueId
        });
    }

    /// <summary>
    /// With chat turned off in settings, the message is dropped without being sent.
    /// </summary>
    public override void SendChat(string msg) {
        if (SettingsManager.IsChatOn)
        {
            connectionManager.SendPacket(new CM_SEND_CHAT_MESSAGE_TO_TABLE() {
                message = msg
            });
        }
    }
    
    /// <summary>
    /// The sent message is echoed into the local view at once instead of waiting for the server.
    /// </summary>
    public override void SendPrivateChat(string msg, byte toSeatId) {
        connectionManager.SendPacket(new CM_SEND_CHAT_MESSAGE_PRIVATE() {
            message = msg,
            seatIndex = toSeatId
        });
        
        gameView.SentPrivateChatMessage(msg, toSeatId);
    }

    public override void UnlockSale(string code) {
        connectionManager.SendPacket(new CM_UNLOCK_SALE() {
            unlockCode = code
        });
    }

    public override void SendGiftToSeats(int giftId, byte[] targetSeats) {
        connectionManager.SendPacket(new CM_BUY_GIFT() {
            giftId = giftId,
            targetSeats = targetSeats
        });
    }
    
    public override void LeaderboardRequest(int start, int end, LeaderBoardType type) {
        connectionManager.SendPacket(new CM_REQUEST_LEADERBOARD() {
             leaderBoardType = type,
             start = start,
             end = end
        });
    }
    
    /// <summary>
    /// Loading stays on until SM_SWEEPSTAKE_LIST or SM_NO_SWEEP_STAKES clears it. The details
    /// request below does not touch Loading.
    /// </summary>
    public override void RequestSweepStakesList() {
        gameView.Loading = true;
        connectionManager.SendPacket(new CM_REQUEST_SWEEPSTAKE_LIST());
    }
    
    public override void RequestSweepStakeInfoWithId(long sweepStakeId) {
        connectionManager.SendPacket(new CM_SWEEPSTAKE_DETAILS() {
            id = sweepStakeId
        });
    }
    
    /// <summary>
    /// Loading is cleared by the ranking response handler.
    /// </summary>
    public override void RequestSweepStakeRankingWithId(long sweepStakeId) {
        gameView.Loading = true;
        connectionManager.SendPacket(new CM_SWEEPSTAKE_RANKING() {
            id = sweepStakeId
        });
    }
    
    /// <summary>
    /// The amount is sent as given. The minimum the view offers is set per turn in OnTurnStart and
    /// OnReceivedGameStateInfo.
    /// </summary>
    public override void Move(long betAmount) {
        connectionManager.SendPacket(new CM_BET() {
            gameId = gameModel.Table.GameId,
            amount = betAmount
        });
    }
    
    public override void SideShowRequest() {
        connectionManager.SendPacket(new CM_SIDE_SHOW() {
            gameId = gameModel.Table.GameId
        });
    }
    
    public override void ShowDownRequest() {
        connectionManager.SendPacket(new CM_SHOW() {
            gameId = gameModel.Table.GameId
        });
    }
    
    public override void SideShowResponse(bool value) {
        connectionManager.SendPacket(new CM_SIDE_SHOW_RESPONSE() {
            gameId = gameModel.Table.GameId,
            accepted = value
        });
    }
    
    #endregion
    
    #region Login / Logout
    
    /// <summary>
    /// Clearing authed lets the next Login send a fresh auth packet. Dropping sngWaitingPacket lets
    /// the next lobby auth close a stale waiting popup.
    /// </summary>
    public override void OnDisconnected() {
        authed = false;
        isLoggedIn = false;
        sngWaitingPacket = null;
    }
    
    /// <summary>
    /// Ends the session locally. Facebook is logged out only when the player has a Facebook id and
    /// a valid session. The table is left before gameModel.Table is nulled, because LeaveTable
    /// reads its id. loggedOutByChoice keeps OnConnection from logging in as a guest on its own.
    /// </summary>
    public override void Logout() {
        if (gameModel.ThisPlayer.FacebookId > 0 && FacebookCombo.isSessionValid()) {
            LoggedInWithFacebook = false;
            PlayerPrefs.DeleteKey(PLAYER_PREFS_ASKED_FB_PUBLISH_ACTIONS);
            FacebookCombo.logout();
        }    
    
        if (gameModel.Table != null) {
            LeaveTable(gameModel.Table.Id);
        }
        
        loggedOutByChoice = true;
        HasConnectedBefore = false;
        gameModel.Table = null;
        gameModel.ThisPlayer.Reset();
        OnDisconnected();
        if (LogoutEvent != null) {
            LogoutEvent();
        }
    }
    
    /// <summary>
    /// Asks for a limit-table quick match. It is blocked while the shutdown flag from
    /// SM_SET_SHUTDOWN_STATE is 1, then stopped by the chip check, and then possibly diverted by
    /// the Facebook connect prompt.
    /// </summary>
    public override void QuickPlay() {
        timeTakenToJoinGame = DateTime.Now;
        if (PlayerPrefs.GetInt("IsServerShuttingDown") == 1) {
            gameView.ShowGenericError("Calleza TeenPatti", "To improve your experience with Teen Patti, we are performing server update at this moment, please wait.");
            return;
        }

        // When the Facebook prompt is shown, this request is skipped. The prompt's own second
        // callback sends the join instead.
        if (!DisplayedNotEnoughChipsError() && !ShouldPromptForFacebookConnect()) {
            connectionManager.SendPacket(new CM_REQUEST_JOIN_GAME() {
                limitTable = true
            });
        }
    }

    /// <summary>
    /// Returns true after showing the insufficient-funds popup and sending the player to the lobby
    /// when chips are below PlayNowScreenView.MIN_AMOUNT_CHIPS_TO_PLAY_GAME. Callers treat true as
    /// "stop".
    /// </summary>
    private bool DisplayedNotEnoughChipsError() {
        if (gameModel.ThisPlayer.PlayerInfo.chips < PlayNowScreenView.MIN_AMOUNT_CHIPS_TO_PLAY_GAME) {
            gameView.ShowInsufficientFundsPopup(string.Format("You must have at least 100 chips to play!", PlayNowScreenView.MIN_AMOUNT_CHIPS_TO_PLAY_GAME), gameModel.GetPackToSatisfyAmount(PlayNowScreenView.MIN_AMOUNT_CHIPS_TO_PLAY_GAME));
            GoToLobbyEvent();
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Decides how to prompt a player without a Facebook session, using a per-player date stored as
    /// "yyyyMMdd". No stored date, or one more than a day old, means PromptFirstTime. Otherwise it
    /// is Prompt. The parsed date is midnight, so any earlier calendar day qualifies: yesterday's
    /// date seen at 09:00 today is 33 hours, or 1.375 days.
    /// </summary>
    private bool ShouldPromptForFacebookConnect() {
        FacebookConnectPromptType fbPromptType = FacebookConnectPromptType.DontPrompt;
        if (!FacebookCombo.isSessionValid()) {
            string lastPromptedDateKey = "last_connect_to_fb_promtp_date2_" + gameModel.ThisPlayer.PlayerInfo.uniqueId;
            string lastPromptedDateString = PlayerPrefs.GetString(lastPromptedDateKey, string.Empty);
            if (lastPromptedDateString == string.Empty) {
                fbPromptType = FacebookConnectPromptType.PromptFirstTime;
            }
            else {
                DateTime lastPromptDate = DateTime.ParseExact(lastPromptedDateString, "yyyyMMdd", CultureInfo.InvariantCulture);
                if ((DateTime.Now - lastPromptDate).TotalDays > 1) {
                    fbPromptType = FacebookConnectPromptType.PromptFirstTime;
                }
                else {
                    fbPromptType = FacebookConnectPromptType.Prompt;
                }
            }    
        }
        
        if (fbPromptType != FacebookConnectPromptType.DontPrompt) {
            return PromptForFacebookConnect(fbPromptType);
        }
        return false;
    }
    
    /// <summary>
    /// PromptFirstTime always prompts and restarts the daily counter at 0. Later calls that day
    /// read the counter, prompt when it is 2 or 5 and the player has played more than one game, and
    /// then increment it. Trace: first call prompts; calls two and three read 0 and 1; call four
    /// reads 2 and prompts; call seven reads 5 and prompts. After that nothing is shown until a new
    /// day.
    /// </summary>
    private bool PromptForFacebookConnect(FacebookConnectPromptType promptType) {
        bool needToPrompt = false;            
        if (promptType == FacebookConnectPromptType.PromptFirstTime) {
            string lastPromptedDateKey = "last_connect_to_fb_promtp_date2_" + gameModel.ThisPlayer.PlayerInfo.uniqueId;
            string lastPromptedAmountKey = "last_connect_to_fb_promtp_amount2_" + gameModel.ThisPlayer.PlayerInfo.uniqueId;
            
            PlayerPrefs.SetString(lastPromptedDateKey, DateTime.Now.ToString("yyyyMMdd"));
            PlayerPrefs.SetInt(lastPromptedAmountKey, 0);
            needToPrompt = true;
        }
        else {
            string lastPromptedAmountKey = "last_connect_to_fb_promtp_amount2_" + gameModel.ThisPlayer.PlayerInfo.uniqueId;
            int lastPromptedAmount = PlayerPrefs.GetInt(lastPromptedAmountKey, 0);
            if (gameModel.ThisPlayer.playerStats != null && gameModel.ThisPlayer.playerStats.gamesPlayed > 1) {
                if (lastPromptedAmount == 2 || lastPromptedAmount == 5) {
                    needToPrompt = true;
                }
            }
            // The counter advances on every Prompt call, even when stats are missing or too few
            // games were played.
            PlayerPrefs.SetInt(lastPromptedAmountKey, lastPromptedAmount + 1);
        }
        
        if (needToPrompt) {
            // The first action starts Facebook login. The second sends the same limit-table join
            // request that QuickPlay skipped.
            gameView.ShowConnectToFacebook(FacebookLogin, () => {
                connectionManager.SendPacket(new CM_REQUEST_JOIN_GAME() {
                    limitTable = true
                });
            });
        }
        
        return needToPrompt;
    }
    
    public override void CollectTreasureChestReward() {
        connectionManager.SendPacket(new CM_COLLECT_TREASURE_CHEST());
    }
    
    /// <summary>
    /// Moves to the lobby immediately after sending, without waiting for the server.
    /// </summary>
    public override void LeaveTable(long tableId) {
        connectionManager.SendPacket(new CM_LEAVE_TABLE() {
            tableId = tableId
        });
        GoToLobbyEvent();
    }
    
    public override void RetryLogin() {
        sceneManager.GetScreenView<LoginScreenView>().RetryLogin();
    }
    
    /// <summary>
    /// Reached from OnReceivedInit once the client version is acceptable, and only after the
    /// screens are loaded. After an earlier successful auth, it logs in again the same way.
    /// Otherwise a valid local Facebook session is checked with the server: valid leads to
    /// FacebookLogin, invalid clears Facebook state and logs in as a guest. With no session, a
    /// guest login happens unless the player logged out on purpose. Callers in this class always
    /// pass true.
    /// </summary>
    private void OnConnection(bool success, string error) {
        if (success) {
            gameView.ExecuteWhenScreensAreLoaded(() => {
                if (HasConnectedBefore) {
                    Login(LoggedInWithFacebook);
                    sceneManager.GetScreenView<LoginScreenView>().FacebookLoginLoading();
                    loggedOutByChoice = false;
                }
                else if (FacebookCombo.isSessionValid()) {
                    Facebook.instance.checkSessionValidityOnServer(isValid => {
                        if (isValid) {
                            
                            // The server-side permission query only writes the result and
                            // permissions to the log.
                            Facebook.instance.getSessionPermissionsOnServer((result, permissions) => {
                                Debug.Log("--- Facebook.instance.getSessionPermissionsOnServer ---");
                                Debug.Log("result: " + result);
                                Debug.Log("-- permissions --");
                                foreach (string item in permissions) {
                                    Debug.Log(item);
                                }
                            });

                            sceneManager.GetScreenView<LoginScreenView>().FacebookLoginLoading();
                            FacebookLogin();
                            loggedOutByChoice = false;
                        }
                        else {
                            // The local session failed the server check, so Facebook state is
                            // wiped the same way as in the branch below before falling back to a
                            // guest login.
                            LoggedInWithFacebook = false;
                            PlayerPrefs.DeleteKey(PLAYER_PREFS_ASKED_FB_PUBLISH_ACTIONS);
                            FacebookCombo.logout();
                            sceneManager.GetScreenView<LoginScreenView>().LoginAsGuest();
                        }
                    });
                }
                else if (!loggedOutByChoice) {
                    LoggedInWithFacebook = false;
                    PlayerPrefs.DeleteKey(PLAYER_PREFS_ASKED_FB_PUBLISH_ACTIONS);
                    FacebookCombo.logout();
                    sceneManager.GetScreenView<LoginScreenView>().LoginAsGuest();
                }
            });
        }
        else {
            Debug.Log("OnConnection: fail");
        }
    }
    
    private void OnConnectionLost() {
        if (ConnectionLostEvent != null) {
            ConnectionLostEvent();
        }
    }
    
    private void OnDebugMessage(string message) {
    }
    
    private void OnLogin(bool success, string name, string error) {
        if (success) {
            Debug.Log("OnLogin: login success");
            
        }
        else {
            Debug.Log("OnLogin: login failed");
        }
    }
    
    private void OnApplicationQuit() {
        connectionManager.CloseConnection();
    }
    
    /// <summary>
    /// Pausing clears authed, so purchase verifications started on resume wait for a new auth, and
    /// Login is allowed to send one.
    /// </summary>
    private void OnApplicationPause(bool paused) {
        if (paused) {
            authed = false;
        }
    }    
    
    #endregion
    
    public override void JoinOthersGame(long uniqueId) {
        connectionManager.SendPacket(new CM_JOIN_OTHER_GAME() { 
            playerId = uniqueId
        });
    }
        
    /// <summary>
    /// Handles the server's answer to a join-other-game request. On SUCCESS the received
    /// packet is sent back to the server, after confirmation when already on the game screen.
    /// </summary>
    [PacketListener]
    void OnJoinOthersGameResponse(SM_JOIN_OTHER_GAME_RESULT packet) {
        // Every result other than SUCCESS only shows an error. Results not listed here show their
        // enum name in the message.
        if (packet.result == JoinOtherGameResult.SUCCESS) {
            if (GameView.CurrentScreen != "GameScreen") {
                gameView.DoLoadingScreen();
                connectionManager.SendPacket(packet);
            }
            else {
                gameView.DoGotoLobbyConfirm(delegate(bool res) {
                    if (res) {
                        gameView.DoLoadingScreen();
                        connectionManager.SendPacket(packet);
                    }
                });
            }
        }
        else if (packet.result == JoinOtherGameResult.AT_PRIVATE_TABLE) {
            gameView.ShowGenericError("Error joining Table", "Sorry, that player is at a private table");
        }
        else if (packet.result == JoinOtherGameResult.NO_ROOM_AT_TABLE) {
            gameView.ShowGenericError("Error joining Table", "Sorry, there is no more room on that table");
        }
        else if (packet.result == JoinOtherGameResult.NOT_AT_TABLE) {
            gameView.ShowGenericError("Error joining Table", "Sorry, that user is not currently at a table");   
        }
        else if (packet.result == JoinOtherGameResult.PLAYER_OFFLINE) {
            gameView.ShowGenericError("Error joining Table", "Sorry, that user is not currently online");   
        }
        else if (packet.result == JoinOtherGameResult.INVALID_CHIPS_RANGE) {
            gameView.ShowGenericError("Error joining Table", "Sorry, you are in invalid chips range for this table");
        }
        else if (packet.result == JoinOtherGameResult.INVITATION_BLOCKED) {
            gameView.ShowGenericError("Error joining Table", "Sorry, ability to join this table is disabled.");
        }
        else {
            gameView.ShowGenericError("Error joining Table", "Couldn't join this table " + packet.result);   
        }
    }
    
    public override void RequestSfsProfile(long uniqueId) {
        connectionManager.SendPacket(new CM_PROFILE_REQUEST() {
            uniqueId = uniqueId
        });
    }
    
    /// <summary>
    /// Any status other than INACTIVE counts as active.
    /// </summary>
    private bool IsPlayerActive(int num) {
        if (num == (int)GamerStatus.INACTIVE) return false;

        return true;
    }

    private bool IsPlayerBlind(int num) {
        if (num == (int)GamerStatus.BLIND) return true;

        return false;
    }
    
    /// <summary>
    /// Sends a targeted Facebook request to one user id. Unlike ShowPlayerInviteDialog, it does not
    /// check the session first.
    /// </summary>
    public override void InviteFbFriendToGame(long uniqueId) {
        Dictionary<string, string> inviteOptions = new Dictionary<string, string> {
                {"to", uniqueId.ToString()},
                {"message", INVITE_MSG},
                {"title", INVITE_TITLE}
        };

        FacebookCombo.showDialog("apprequests", inviteOptions);
    }
    
    /// <summary>
    /// One request packet per friend, all for the current table. An empty array sends nothing.
    /// </summary>
    public override void InviteFriendsToTable(long[] friendIds) {
        foreach (long friendId in friendIds) {
            connectionManager.SendPacket(new CM_SEND_GAME_REQUEST() { 
                friendId = friendId, 
                tableId = gameModel.Table.Id
            });
        }
    }

    public override void SendFriendInvitation(long friendId)
    {
        connectionManager.SendPacket(new CM_SEND_FRIEND_INVITATION() {
            invitedId = friendId
        });
    }
    
    /// <summary>
    /// Removes the friend locally without waiting for the server. SM_REMOVE_FRIEND repeats the
    /// removal, and Dictionary.Remove on a missing key does nothing.
    /// </summary>
    public override void RemoveFriend(long id) {
        connectionManager.SendPacket(new CM_REMOVE_FRIEND() {
            friendId = id
        });

        gameModel.ThisPlayer.Friends.Remove(id);
        gameView.UpdatePlusSymbols();
    }
    
    /// <summary>
    /// Loading is cleared by SM_SNG_WAITING or SM_JOIN_SNG_FAILED.
    /// </summary>
    public override void JoinSngMatch(int templateId) {
        gameView.Loading = true;
        connectionManager.SendPacket(new CM_JOIN_SNG() {
            sngTemplateId = templateId
        });
    }
    
    public override void LeaveSngMatch() {
        connectionManager.SendPacket(new CM_CANCEL_SNG_JOIN());
    }
    
    /// <summary>
    /// Blocked by the same shutdown flag as QuickPlay. noLimit is inverted into isLimitedTable. The
    /// template id is cast to a byte, so values above 255 wrap: 300 becomes 44.
    /// </summary>
    public override void CreatePrivateTable(bool noLimit, bool fastTable, PrivateTableType privateTableType, int tableTemplateId) {
        if (PlayerPrefs.GetInt("IsServerShuttingDown") == 1) {
            gameView.ShowGenericError("Calleza TeenPatti", "To improve your experience with Teen Patti, we are performing server update at this moment, please wait.");
            return;
        }
        connectionManager.SendPacket(new CM_CREATE_PRIVATE_TABLE() {
            isFastTable = fastTable,
            isLimitedTable = !noLimit,
            privateTableType = privateTableType,
            tableConfigTemplate = (byte)tableTemplateId
        });
    }
    
    /// <summary>
    /// The lobby is shown first, and the result popup follows half a second later on top of it.
    /// </summary>
    [PacketListener]
    void OnSngMatchResult(SM_SNG_RESULT packet) {
        GoToLobbyEvent();
        Helper.ExecuteAfter(0.5f, () => {
            gameView.ShowSitNGoResultPopup(packet.position, packet.rewardType, packet.rewardValue);
        });
    }
    
    /// <summary>
    /// Replaces the template list with the packet's templates sorted by ascending buy-in. Equal
    /// buy-ins keep the packet's order.
    /// </summary>
    [PacketListener]
    void OnSngTemplatesReceived(SM_SNG_TEMPLATES packet) {
        gameModel.SngTemplates.Clear();
        var list = packet.templates.OrderBy(p => p.buyInValue);
        gameModel.SngTemplates.AddRange(list);
    }
    
    [PacketListener]
    void OnJoinSngMatchSuccess(SM_SNG_WAITING packet) {
        // Kept so a later lobby auth can tell that the waiting popup still reflects a real
        // registration.
        sngWaitingPacket = packet;
        sceneManager.HidePopup<SitNGoPopupView>();
        sceneManager.ExecuteOnPopup<SitNGoWaitingPopupView>((p) => {
            p.Show(packet.sngTemplate, packet.players);
            
            gameView.Loading = false;
        }, true);
    }
    
    /// <summary>
    /// Each known reason shows its own message. Other reasons show nothing, but the waiting popup
    /// still closes and the lobby is shown.
    /// </summary>
    [PacketListener]
    void OnLeftSngWaitingScreen(SM_CURRENT_PLAYER_REMOVED_FROM_SNG packet) {
        switch (packet.reason) {
            case SngRemovedFromWaitingReason.ERROR:
                gameView.ShowGenericError("Removed from tournament", "An error occurred and you were removed from the tournament.");
                break;
            
            case SngRemovedFromWaitingReason.NOT_ENOUGH_GOLD_CHIPS:
                gameView.ShowGenericError("Insufficient Funds", "You no longer have enough chips or gold to participate in this tournament.");
                break;
            
            case SngRemovedFromWaitingReason.SERVER_RESTART:
                gameView.ShowGenericError("Server Restarting", "The server is restarting so the tournament was cancelled.");
                break;
        }
        
        sceneManager.HidePopup<SitNGoWaitingPopupView>();
        if (GoToLobbyEvent != null) {
            GoToLobbyEvent();
        }
    }
    
    [PacketListener]
    void OnJoinSngMatchFailed(SM_JOIN_SNG_FAILED packet) {
        // Cleared before the switch, so the UI is unblocked even for reasons that show no message.
        gameView.Loading = false;
        switch (packet.reason) {
            case SngJoinFailReason.ALREADY_IN_SNG:
                gameView.ShowGenericError("Failed to join tournament", "You are already participating in another tournament.");
                break;
            
            case SngJoinFailReason.AT_TABLE:
                gameView.ShowGenericError("Failed to join tournament", "You are currently in a another game. Please leave the game to join a tournament.");
                break;
            
            case SngJoinFailReason.IN_MATCHING:
                gameView.ShowGenericError("Failed to join tournament", "You are already registered in another tournament.");
                break;
            
            case SngJoinFailReason.INVALID_TEMPLATE_ID:
                gameView.ShowGenericError("Failed to join tournament", "The tournament is no longer available.");
                break;
            
            case SngJoinFailReason.NOT_ENOUGH_CHIPS:
                gameView.ShowGenericError("Failed to join tournament", "You do not have enough chips to join.");
                break;
            
            case SngJoinFailReason.NOT_ENOUGH_GOLD:
                gameView.ShowGenericError("Failed to join tournament", "You do not have enough gold to join.");
                break;
            
            case SngJoinFailReason.SERVER_RESTART:
                gameView.ShowGenericError("Failed to join tournament", "The server is being restarted.");
                break;
            
            case SngJoinFailReason.SNG_DISABLED:
                gameView.ShowGenericError("Failed to join tournament", "Tournament are not currently available.");
                break;
        }
    }
    
    [PacketListener]
    void OnSweepStakesListEmpty(SM_NO_SWEEP_STAKES packet) {
        gameView.Loading = false;
        gameView.ShowGenericError("No Sweepstakes at the moment", "There are currently no promotions runnings, check back daily for the chance to win big!");
    }
    
    [PacketListener]
    void OnSweepStakesListResponse(SM_SWEEPSTAKE_LIST packet) {
        gameView.Loading = false;
		// The sweepstakes data is stored before the popup opens, so the popup shows what this
		// packet carried.
		dataManager.SweepStakesManager.SetSweepStakesInfo(packet);
        gameView.ShowSweepStakesPopup();
    }
    
    [PacketListener]
    void OnSweepStakeInfoResponse(TeenPatti.Network.Packets.SM_SWEEPSTAKE_DETAILS packet) {
		dataManager.SweepStakesManager.SetSweepStakeInfo(packet.info);
    }
    
    [PacketListener]
    void OnSweepStakesRankingReceived(TeenPatti.Network.Packets.SM_SWEEPSTAKE_RANKING packet) {
        gameView.Loading = false;
		dataManager.SweepStakesManager.SetSweepStakeRanking(packet.sweepStakeId, packet.thisPlayerRank, packet.ranking);
    }
    
    [PacketListener]
    void OnGenericPopupReceived(SM_DISPLAY_POPUPS packet) {
        if (ReceivedGenericPopup != null) {
            ReceivedGenericPopup(packet.popups);
        }
    }
    
    [PacketListener]
    void OnReceiveSalesInformation(SM_SALES_CONFIGURATION packet) {
        // Every sale in the packet is merged into the model before ReceivedSalesEvent lets
        // listeners read the full set.
        foreach (SalePacketData salePacketData in packet.sales) {
            gameModel.AddSaleToSaleData(salePacketData);
        }
        
        if (ReceivedSalesEvent != null) {
            ReceivedSalesEvent();
        }
    }
    
    [PacketListener]
    void OnPurchasesReceived(SM_PURCHASES_CONFIGURATION packet) {
        gameModel.PurchaseConfiguration = packet.purchaseConfiguration;
        if (ReceivedPurchasesEvent != null) {
            ReceivedPurchasesEvent(gameModel.PurchaseConfiguration);
        }
    }
    
    /// <summary>
    /// Updates the local player's chips when the seat is theirs. Otherwise it updates the seated
    /// player, and a seat with no player is ignored.
    /// </summary>
    [PacketListener]
    void OnPlayersBalanceUpdated(SM_PLAYER_AT_TABLE_CHIPS_UPDATED packet) {
        if (packet.seatId == gameModel.ThisPlayer.SeatId) {
            gameModel.ThisPlayer.Chips = packet.chips;
        }
        else {
            PlayerModel player = gameModel.Table.GetPlayerBySeatId(packet.seatId);
            if (player != null) {
                player.Chips = packet.chips;
            }
        }
    }

    [PacketListener]
    void OnGameConfigUpdated(SM_GAME_CONFIG_UPDATE packet) {
        gameModel.Table.GameConfig = packet.config;
    }
    
    [PacketListener]
    void OnUnlockedSaleSuccess(SM_UNLOCKED_SALE packet) {
        gameModel.AddSaleToSaleData(packet.sale);
        
        gameView.ShowGenericError("Code Accepted!", "The code you entered has been applied to your account!");
    }
    
    [PacketListener]
    void OnUnlockedSaleFailed(SM_SALE_UNLOCK_FAILED packet) {
        gameView.ShowGenericError("Invalid Code", "Sorry, the code you entered is invalid, already used or sale has ended.");
    }
    
    [PacketListener]
    void OnSaleRemoved(SM_REMOVE_SALE packet) {
        // Removes every sale with that id and closes any open sale popup.
        gameModel.Sales.RemoveAll(sale => sale.saleId == packet.saleId);
        gameView.HideSalePopup();
    }
    
    [PacketListener]
    void OnReceivedPrivateChatMessage(SM_PRIVATE_CHAT_MESSAGE packet) {
        if (SettingsManager.IsChatOn) {
            gameView.OnReceivedPrivateChatMessage(packet.message, packet.senderSeatId);
        }
    }

    [PacketListener]
    void OnKickedFromTableForTimeout(SM_REMOVED_FROM_TABLE_TIMEDOUT packet) {
        gameView.ShowGenericError("Timed Out!", "You were away for too long, so we returned you to the lobby.");
    }
    
    /// <summary>
    /// Reasons not listed here show no message.
    /// </summary>
    [PacketListener]
    void OnJoinGameFailed(SM_JOIN_GAME_FAILED packet) {
        switch (packet.reason) {
            case JoinGameFailReason.ALREADY_IN_MATCHING:
                gameView.ShowGenericError("Couldn't Join Table", "Already searching for a table to join.");
                break;

            case JoinGameFailReason.ALREADY_IN_ROOM:
                gameView.ShowGenericError("Couldn't Join Table", "Already on the table you are trying to join.");
                break;

            case JoinGameFailReason.BEST_OF_FOUR_TABLES_DISABLED:
                gameView.ShowGenericError("Couldn't Join Table", "Best of four tables are disabled.");
                break;

            case JoinGameFailReason.IMAGINE_ONE_TABLES_DISABLED:
                gameView.ShowGenericError("Couldn't Join Table", "Imagine one tables are disabled.");
                break;

            case JoinGameFailReason.IN_SNG_WAITING:
                gameView.ShowGenericError("Couldn't Join Table", "You are registered in a Sit and Go Tournament.");
                break;

            case JoinGameFailReason.MUFLIS_TABLES_DISABLED:
                gameView.ShowGenericError("Couldn't Join Table", "Muflis tables are disabled.");
                break;

            case JoinGameFailReason.NON_LIMIT_TABLES_DISABLED:
                gameView.ShowGenericError("Couldn't Join Table", "No limit tables are disabled.");
                break;

            case JoinGameFailReason.ROYAL_TABLES_DISABLED:
                gameView.ShowGenericError("Couldn't Join Table", "Royal tables are disabled.");
                break;
        }
    }
    
    [PacketListener]
    void OnInsufficientFundsToTip(SM_TIP_DEALER_FAILED packet) {
        gameView.ShowInsufficientFundsPopup("Sorry, you don't have enough chips to tip the dealer");
    }
    
    [PacketListener]
    void OnInsufficientFundsToChangeDealer(SM_CHANGE_DEALER_FAILED packet) {
        gameView.ShowInsufficientFundsPopup("Sorry, you don't have enough chips to change the dealer");
    }
    
    [PacketListener]
    void OnChangedDealer(SM_DEALER_CHANGED packet) {
        gameModel.Table.DealerId = packet.newDealerId;
        // The dealer timer restarts at the moment the change arrives.
        gameModel.Table.DealerStartTime = DateTime.UtcNow;
        gameView.DealerWasChanged(packet.newDealerId, packet.playerSeat);
    }
    
    [PacketListener]
    void OnTippedDealer(SM_PLAYER_TIPPED_DEALER packet) {
        gameView.DealerWasTipped(packet.amount, packet.seatIndex);
    }
    
    [PacketListener]
    void ReceivedRewardForFbInvite(SM_FB_INVITE_RESPONSE packet) {
        gameView.ShowGenericError("Facebook Invite Reward", string.Format("You have received {0:n0} free chips for inviting people from facebook!", packet.chipsReward));
    }
    
    /// <summary>
    /// Only adds the friend when absent, so a repeated acceptance does not hit Dictionary.Add's
    /// duplicate-key exception. The notification is raised in either case.
    /// </summary>
    [PacketListener]
    void OnAcceptedFriendRequest(SM_FRIEND_ACCEPTED_INVITATION packet) {
        if (!gameModel.ThisPlayer.Friends.ContainsKey(packet.friendData.UniqueId)) {
            gameModel.ThisPlayer.Friends.Add(packet.friendData.UniqueId, packet.friendData);
        }

        if (ReceivedNotificationFromServer != null) {
            ReceivedNotificationFromServer("Friend Request Accepted", packet.friendData.friendUserName + " accepted your friend request.", NotificationStyle.NORMAL, null);
        }
    }
    
    [PacketListener]
    void OnDeniedFriendRequest(SM_FRIEND_INVITATION_DENIED packet) {
        // The refusal message uses the dealer chat bubble, so it is only shown while at a table.
        if (gameModel.Table != null) {
            gameView.ShowMessageInDealerChatBubble(packet.displayName + " denied your friend request.");
        }
    }
    
    /// <summary>
    /// At a table, the seated copy's avatar is updated and redrawn. When the change is the local
    /// player's own, their info is updated, listeners are told the avatar was bought, and an Open
    /// Graph action is published only if publish permission is already held.
    /// </summary>
    [PacketListener]
    void OnChangedAvatar(SM_CHANGED_AVATAR packet) {
        if (gameModel.Table != null) {
            PlayerModel player = gameModel.Table.GetPlayerByUniqueId(packet.playerId);
            player.PlayerInfo.avatarId = packet.avatarId;
            gameView.UpdateAvatar(player.SeatId); 
        }
        
        if (packet.playerId == gameModel.ThisPlayer.PlayerInfo.uniqueId) {
            gameModel.ThisPlayer.PlayerInfo.avatarId = packet.avatarId;
            if (OnAvatarPurchased != null) {
                OnAvatarPurchased(packet.avatarId);   
            }
            
            if (HasPublishActionsFbPermission()) {
                FacebookWrapper.PublishOpenGraphAction(FbOpenGraphAction.CreateChangeAvatar(packet.avatarId));   
            }
        }
    }
    
    /// <summary>
    /// Failure reasons not listed leave the message empty. The loading screen is hidden only
    /// outside the game screen. On success the client moves to the lobby.
    /// </summary>
    [PacketListener]
    void OnAcceptedGameRequest(SM_ACCEPT_GAME_REQUEST_RESPONSE packet) {
        if (packet.response != GameRequestResponseType.SUCCESS) {
            string reason = string.Empty;
            switch (packet.response) {
                case GameRequestResponseType.TABLE_FULL:
                    reason = "Table is full.";
                break;
                case GameRequestResponseType.NOT_ONLINE:
                    reason = "Player that sent request is offline.";
                break;
                case GameRequestResponseType.NOT_IN_GAME:
                    reason = "The table you are trying to join no longer exists.";
                break;
            }
            gameView.ShowGenericError("Error joining game", reason);
            if (!GameScreenView.IsInGameScreen) {
                gameView.HideLoading();                
            }
        }
        else {
            GoToLobbyEvent();
        }
    }
    
    [PacketListener]
    void OnReceivedPublicChatMessage(SM_PUBLIC_CHAT_MESSAGE packet) {
        if (SettingsManager.IsChatOn) {
            gameView.OnReceivedPublicChatMessage(packet.message, packet.senderSeatId);
        }
    }
    
    [PacketListener]
    void OnNotEnoughChipsToContinueAtTable(SM_NOT_ENOUGH_CHIPS_TO_CONTINUE_AT_TABLE packet) {
        gameView.ShowGenericError("Removed from the Table", "Sorry, you do not have enough chips to continue playing at that table");
    }
    
    /// <summary>
    /// Copies the server's feature switches into the model, then configures lobby tiles and hides
    /// how-to-play pages for every disabled variation.
    /// </summary>
    [PacketListener]
    void OnReceivedConfig(SM_CONFIG packet) {
        gameModel.PrivateTableFairDealEnabled = packet.fairDealTables;
        gameModel.PrivateTableRoyalVariationEnabled = packet.royalPrivateTables;
        gameModel.PrivateNonLimitTablesEnabled = packet.nonLimitPrivateTables;
        gameModel.NonLimitTileEnabled = packet.nonLimitTables;
        gameModel.BestOfFourTileEnabled = packet.bestOfFourGameTypeTables;
        gameModel.ImagineOneTileEnabled = packet.imagineOneGameTypeTables;
        gameModel.MuflisTileEnabled = packet.muflisGameTypeTables;
        gameModel.RoyalTileEnabled = packet.royalGameTypeTables;
        gameModel.SweepstakesTileEnabled = packet.sweepstakesTileEnabled;
        gameModel.PrivateTablesTileEnabled = packet.privateTablesEnabled;
        gameModel.HukamTileEnabled = packet.hukamGameTypeTables;
        gameModel.SitNGoTileEnabled = packet.sng;
        gameModel.FreeChipsTileEnabled = packet.displayFreeChipsLobbyTile;
        // No-limit invitations are enabled here whatever the packet says.
        bool isNoLimitEnabled = true;
        gameModel.IsNoLimitInvitationEnabled = isNoLimitEnabled;
        
        gameView.ConfigureLobbyTiles(packet.sweepstakesTileText);
        gameView.HideHowToPlayVariations(!packet.bestOfFourGameTypeTables, !packet.imagineOneGameTypeTables, !packet.muflisGameTypeTables, !packet.royalGameTypeTables, !packet.hukamGameTypeTables);    
    }
    
    [PacketListener]
    void OnReceivedGameRequests(SM_GAME_REQUESTS packet) {
        if (ReceivedGameRequestEvent != null) {
            ReceivedGameRequestEvent(packet.gameRequests);
        }
    }
    
    /// <summary>
    /// A request is recorded and announced only when a listener exists and the inviter is not
    /// already pending, so repeats are not shown twice.
    /// </summary>
    [PacketListener]
    void OnReceivedFriendRequest(SM_FRIEND_INVITATION packet) {
        if (ReceivedFriendRequestEvent != null && !gameModel.ThisPlayer.PendingFriendRequests.ContainsKey(packet.inviterData.UniqueId)) {
            gameModel.ThisPlayer.PendingFriendRequests[packet.inviterData.UniqueId] = packet.inviterData;
            ReceivedFriendRequestEvent(new FriendData[] { packet.inviterData });
        }
    }
    
    /// <summary>
    /// Applies one gift purchase to every target seat. The gift end time is on the
    /// realtimeSinceStartup clock: a durationLeft of 300 received at 1,000 s gives 1,300. A single
    /// recipient is named in the dealer bubble, and several are shown as "everyone".
    /// </summary>
    [PacketListener]
    void OnBoughtGift(SM_BOUGHT_GIFT packet) {
        List<string> giftedPlayersNames = new List<string>();
        
        string buyerName = gameModel.Table.GetPlayerBySeatId(packet.buyerSeat).PlayerInfo.userName;
        foreach (byte targetSeat in packet.seatIndexes) {
            PlayerModel receivingPlayer = gameModel.Table.GetPlayerBySeatId(targetSeat);
            
            receivingPlayer.Gift = packet.gift;
            receivingPlayer.GiftEndTime = Time.realtimeSinceStartup + packet.gift.durationLeft;
            
            giftedPlayersNames.Add(receivingPlayer.PlayerInfo.userName);
            gameView.UpdateGiftImage(targetSeat);
        }
        
        if (giftedPlayersNames.Count > 0) {
            string targetNames = giftedPlayersNames.Count > 1 ? "everyone" : giftedPlayersNames[0];
            gameView.ShowMessageInDealerChatBubble(string.Format("{0} bought {1} for {2}", buyerName, dataManager.GiftsManager.Gifts[packet.gift.giftId].Name, targetNames));
        }
        
        // Only the buyer sees the confirmation. notGifted counts seats skipped because they
        // already held a more valuable gift.
        if (gameModel.ThisPlayer.SeatId == packet.buyerSeat) {
            if (packet.notGifted > 0) {
                gameView.ShowGenericError("Thanks", string.Format("Successfully Purchased {0} Gifts. {1} Players on the table did not receive it because they already have a gift of higher value.", packet.seatIndexes.Length, packet.notGifted));
            }
            else {
                gameView.ShowGenericError("Thanks", string.Format("Successfully Purchased {0} Gifts", packet.seatIndexes.Length));
            }
        }
    }
    
    [PacketListener]
    void OnRemovedFriend(SM_REMOVE_FRIEND packet) {
        gameModel.ThisPlayer.Friends.Remove(packet.removedFriendId);
        gameView.UpdatePlusSymbols();
    }
    
    /// <summary>
    /// Handles the first server message. It records the clock offset, finds the version entry for
    /// ClientSource (which also locates purchaseService), and chooses a path. Below the minimum
    /// version, login is blocked and only an update popup is shown. Below the latest version, login
    /// proceeds with an occasional optional prompt. Otherwise login proceeds and the prompt counter
    /// is removed. For example, ClientVersion 5 with minimum 4 and latest 6 takes the optional
    /// path.
    /// </summary>
    [PacketListener]
    void OnReceivedInit(SM_INIT packet) {
        gameView.Loading = false;
        DifferenceInServerTime = packet.serverTime - DateUtil.CurrentEpocTimeMillis();
        bool minVersionOutOfDate = false;
        bool latestVersionOutOfDate = false;

        foreach (ClientVersionHolder cVersion in packet.versions)
        {
            Debug.Log(string.Format("SM_INIT source: {0} min: {1} latest: {2} versions", cVersion.clientSource, cVersion.minVersion, cVersion.latestVersion));
            if (cVersion.clientSource == ClientSource)
            {
                Debug.Log("SM_INIT checking version for source: " + cVersion.clientSource);
                purchaseService = FindObjectOfType<PurchaseService>();
                minVersionOutOfDate = ClientVersion < cVersion.minVersion;
                latestVersionOutOfDate = ClientVersion < cVersion.latestVersion;
            }
        }

        if (minVersionOutOfDate) {
            gameView.BlockLoginButtons();
            gameView.ShowInformationPopup("Out of date!", "Your client is currently out of date, Please download the latest TeenPatti Game!", OnClientOutOfDate);
        }
        else if (latestVersionOutOfDate) {
            OnConnection(true, string.Empty);
            if (!hasShownOptionalUpdatePopup) {
                // The counter spaces out optional prompts. With no counter, or a counter of 2 or
                // more, the prompt is shown and the counter reset to 0. Otherwise it is
                // incremented. Across launches the pattern is show, skip, skip, show.
                if (!PlayerPrefs.HasKey("UpdatePromptCounter") || PlayerPrefs.GetInt("UpdatePromptCounter", 0) >= 2) {
                    PlayerPrefs.SetInt("UpdatePromptCounter", 0);
                    gameView.ShowYesNoPopup("Update Available!", "An update is available with several fixes and features! Do you want to update now?", (result) => {
                        if(result) {
                            OnClientOutOfDate();
                        }
                    });
                }
                else {
                    PlayerPrefs.SetInt("UpdatePromptCounter", PlayerPrefs.GetInt("UpdatePromptCounter", 0) + 1);
                }
                hasShownOptionalUpdatePopup = true;
            }
        }
        else {
            OnConnection(true, string.Empty);
            PlayerPrefs.DeleteKey("UpdatePromptCounter");
        }

        // Reconnecting clears any shutdown flag left from before, which unblocks QuickPlay and
        // private tables.
        if (PlayerPrefs.HasKey("IsServerShuttingDown")) {
            PlayerPrefs.SetInt("IsServerShuttingDown", 0);
        }
    }
    
    [PacketListener]
    void OnUpdatedClientReward(SM_CLIENT_UPDATE_REWARD packet) {
        gameView.ShowInformationPopup("Bonus Received!", string.Format("You have received a {0} bonus for updating to the latest version!", packet.reward));
    }
    
    /// <summary>
    /// Every server PING is answered with a PONG immediately.
    /// </summary>
    [PacketListener]
    void OnPing(TeenPatti.Network.Packets.PING packet) {
        connectionManager.SendPacket(new PONG());
    }
    
    [PacketListener]
    void OnNotificationFromServer(SM_NOTIFICATION packet) {
        if (ReceivedNotificationFromServer != null) {
        	ReceivedNotificationFromServer(packet.title, packet.message, packet.style, packet.link);
        }
    }
    
    [PacketListener]
    void OnServerShutdownStateChanged(SM_SET_SHUTDOWN_STATE packet) {
        bool isShuttingDown = packet.shutdown;
        // The flag follows the packet's shutdown value. SM_INIT also clears it.
        PlayerPrefs.SetInt("IsServerShuttingDown", isShuttingDown ? 1 : 0);
        // The notification is shown for both shutdown values.
        GameNotificationPopupView.instance.ShowNotification("Server Update", "We're updating the server to bring you more exciting features. Please wait - it may take several minutes.", NotificationStyle.ADMIN);
    }
    
    [PacketListener]
    void OnConnectionClosedByServer(SM_CONNECTION_CLOSED packet) {
        // Block attempts to reconnect on server restart, otherwise give 0 seconds of block time so it will reconnect an intermittent disconnection
        connectionManager.BlockReconnection(packet.reason == ConnectionCloseReason.SERVER_RESTART ? 30 : 0);
        // Clearing authed makes queued purchase verifications wait for the next successful auth.
        authed = false;
        if (packet.reason == ConnectionCloseReason.SERVER_RESTART) {
            gameView.ShowInformationPopup("Server Update", "Server is being updated at this moment, please wait.");
        }
        else if (packet.reason == ConnectionCloseReason.BAN) {
            // A ban and a login from another device both block reconnection and quit the app when
            // the popup closes. Other reasons show the enum name with underscores turned into
            // spaces, for example SOME_REASON becomes "SOME REASON".
            gameView.ShowInformationPopup("Server", "Sorry, you have been banned! Please contact support@teenpatti.example for more information.", Application.Quit);
            reconnectionController.SetConnectionBlocked(true);
        }
        else if (packet.reason == ConnectionCloseReason.SOMEBODY_LOGGED_IN_ON_ACC) {
            gameView.ShowInformationPopup("Logged out", "Somebody has logged into your account on another device, so you have been logged out.", Application.Quit);
            reconnectionController.SetConnectionBlocked(true);
        }
        else {
            gameView.ShowGenericError("Disconnected", "You've been disconnected from the server: " + packet.reason.ToString().Replace("_", " ") + ". Please restart the game.", false, Application.Quit);    
        }
    }
    
    /// <summary>
    /// Logs every auth result to analytics, then acts on it. ERROR blocks reconnection and quits
    /// after the popup. SUCCESS marks the session authed and loaded, starts push registration, and
    /// sets up the rest of the session. FAILED raises LoginEvent with null.
    /// </summary>
    [PacketListener]
    void OnReceivedAuthResponse(SM_AUTH_RESPONSE authResponse) {
        GA.API.Design.NewEvent("Auth_Result: Response: " + authResponse.authResponse + "Game_State: " + authResponse.gameState + "Connection: " + Application.internetReachability.ToString());
        LocalyticsManager.TagEvent("Auth_Result", new Dictionary<string, string>() {{ "Response", authResponse.authResponse.ToString() }, { "Game_State", authResponse.gameState.ToString() }, { "Connection", Application.internetReachability.ToString() }});
        GoogleAnalyticsV3.instance.Log("Connection: " + Application.internetReachability.ToString());
        gameView.Loading = false;
        switch (authResponse.authResponse) {
            case AuthResponse.ERROR:
                connectionManager.BlockReconnection(0);
                gameView.ShowGenericError("Critical Error!", "An error occured, Please restart the game and try again!", false, Application.Quit);
            break;
            case AuthResponse.SUCCESS:
                authed = true;
                connectionManager.SetIsFullyLoaded();
                StartPushNotificationRequest();
                FindObjectOfType<TapjoyService>().SetTapjoyUserId(gameModel.ThisPlayer.PlayerInfo.uniqueId);

                PlayNowScreenView.IsLoggedInWithFacebook = FacebookCombo.isSessionValid();
                // The lobby event and LoginEvent fire only when the server says the player is in
                // the lobby. Other game states are left to the table packets that follow.
                if (authResponse.gameState == GameState.LOBBY) {
                    // A waiting popup with no waiting packet behind it is left over from before a
                    // disconnect, so it is closed.
                    if (sngWaitingPacket == null && sceneManager.IsDisplayingPopup<SitNGoWaitingPopupView>()) {
                        sceneManager.HidePopup<SitNGoWaitingPopupView>();
                    }
                    GoToLobbyEvent();
                    if (LoginEvent != null) {
                        LoginEvent(gameModel.ThisPlayer);
                    }
                }
                // From here on, reconnects reuse this login method and may resume the game.
                HasConnectedBefore = true;
                isLoggedIn = true;
                GA.API.Design.NewEvent("Time_Taken_To_Login: " + ((float)(DateTime.Now - timeTakenToLogin).TotalSeconds).ToTimeTakenIntervals());
                LocalyticsManager.TagEvent("Time_Taken_To_Login", "Time", ((float)(DateTime.Now - timeTakenToLogin).TotalSeconds).ToTimeTakenIntervals());

                string deepLinkString = GetAndConsumeDeepLinkData();
                if (deepLinkString != string.Empty) {
                    // Deep link data is reshaped and logged but not acted on. For example
                    // "/play-now/table/5" becomes ":table:5".
                    deepLinkString = deepLinkString.Replace("/play-now", string.Empty).Replace("/", ":");
                    GA.API.Design.NewEvent("Deep_Link: 1");
                    LocalyticsManager.TagEvent("Deep_Link", "Data", "1");
                    Debug.Log("Started from Deep Link: " + deepLinkString);
                }

                // Relies on purchaseService having been found in OnReceivedInit for the matching
                // client source.
                purchaseService.ProcessPendingPurchases();
                connectionManager.SendPacket(
                    new CM_CLIENT_DETAILS()
                        {
                            deviceModel = SystemInfo.deviceModel,
                            operatingSystem = SystemInfo.operatingSystem,
                        });
                break;
            case AuthResponse.FAILED:
                if (LoginEvent != null) {
                    LoginEvent(null);
                }
                break;
        }
    }
    
    [PacketListener]
    void OnFriendStateChanged(SM_FRIEND_STATE_CHANGE packet) {
        if (gameModel.ThisPlayer.Friends.ContainsKey(packet.playerId)) {
            gameModel.ThisPlayer.Friends[packet.playerId].online = packet.online;    
        }
        
        // The view is refreshed even when the player is not in the friends list.
        gameView.UpdateFriendsOnlineStatus(packet.playerId);
    }
    
    /// <summary>
    /// firstPacket clears the list so a friends list split over several packets rebuilds from
    /// scratch. A friend repeated within one sequence would hit Dictionary.Add's duplicate-key
    /// exception.
    /// </summary>
    [PacketListener]
    void OnReceivedFriendsList(SM_FRIEND_INFO friendInfoPacket) {
        if (friendInfoPacket.firstPacket) {
            gameModel.ThisPlayer.Friends.Clear();
        }
        
        foreach(FriendData friend in friendInfoPacket.friendsList) {
            gameModel.ThisPlayer.Friends.Add(friend.UniqueId, friend);
        }
        
        FacebookHelper.instance.LoadFriendsFacebookImages();    
    }
    
    /// <summary>
    /// Only requests not already pending are stored and forwarded. When nothing is new, the event
    /// is not raised.
    /// </summary>
    [PacketListener]
    void onPendingFriendInvitationReceived(SM_FRIEND_PENDING_REQUESTS packet) {
        var requestsToForward = new List<FriendData>();

        foreach (var pending in packet.pendingRequests) {
            if (!gameModel.ThisPlayer.PendingFriendRequests.ContainsKey(pending.UniqueId)) {
                gameModel.ThisPlayer.PendingFriendRequests[pending.UniqueId] = pending;
                requestsToForward.Add(pending);
            }
        }
        
        if (requestsToForward.Count > 0) {
            ReceivedFriendRequestEvent(requestsToForward.ToArray());
        }
    }
    
    [PacketListener]
    void OnReceivedTreasureChestTime(SM_TREASURE_CHEST_TIME packet) {
        gameView.SetTreasureChestTimer(packet.nextCollectionInSeconds);
    }
    
    [PacketListener]
    void OnReceivedTreasureChestFailed(SM_TREASURE_CHEST_COLLECTION_FAILED packet) {
        // Whole seconds left on the chest timer, formatted as hours, minutes and seconds. For
        // example, 3,725 seconds gives "01:02:05".
        System.TimeSpan t = new System.TimeSpan(0, 0, (int)GameView.TreasureTimeLeft);
        string timerText = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
        
        gameView.ShowGenericError("Chance for a Massive Reward!", "Come back in " + timerText + " to collect a bonus. One lucky winner gets 1 million chips every day.");
    }
    
    [PacketListener]
    void OnReceivedTreasureChestReward(SM_TREASURE_CHEST_COLLECTION_SUCCESS packet) {
        gameView.DoTreasureCollectedChipsAnimation();
        GameView.Instance.AudioPlayer.PlayAudio("LevelUp", false, false, 0.0f);
        GA.API.Design.NewEvent("Collected_Treasure", packet.chips);
        LocalyticsManager.TagEvent("Collected_Treasure", "Amount", packet.chips.ToString());
    }
    
    [PacketListener]
    void OnReceivedVipBadgeInfo(SM_VIP_BADGE packet) {
        gameModel.ThisPlayer.HasVipBadge = true;
    }
    
    [PacketListener]
    void OnReceivedProfileInformation(SM_PROFILE_RESPONSE packet) {
        ProfileData profileData = new ProfileData(packet.name, packet.avatarId, packet.fbId, packet.regDate, packet.playerStats.biggestChipsLevel, packet.playerStats, packet.uniqueId, packet.vipBadge, packet.exp, packet.isMuted);
        if (ProfileEvent != null) {
            ProfileEvent(profileData);
        }
    }
    
    /// <summary>
    /// The show is announced first, then its pot movements. It is finally reported as a played turn
    /// with -1 in the bet position, marking it as a show rather than a bet.
    /// </summary>
    [PacketListener]
    void OnReceivedShowRequest(SM_SHOW_REQUESTED packet) {
        if (CalledShowEvent != null) {
            CalledShowEvent(packet.requestingSeatId, packet.otherSeatId, packet.allIn);
        }
        
        if (PotEvent != null) {
            PotEvent(false, packet.potActions);   
        }
        
        if (TurnPlayedEvent != null) {
            TurnPlayedEvent(packet.requestingSeatId, -1, packet.allIn);
        }
    }
    
    [PacketListener]
    void OnChipsUpdate(SM_CHIPS_UPDATED packet) {
        gameModel.ThisPlayer.PlayerInfo.chips = packet.chips;
        
        if (UpdatedChips != null) {
            UpdatedChips();
        }
    }
    
    [PacketListener]
    void OnGoldUpdate(SM_GOLD_UPDATED packet) {
        gameModel.ThisPlayer.Gold = packet.gold;
        
        if (UpdatedGold != null) {
            UpdatedGold();
        }
    }
    
    /// <summary>
    /// Rebuilds the local player from the server snapshot. Reset runs first so nothing from a
    /// previous account remains, and the level is derived from experience through LevelUpManager.
    /// With a valid Facebook session the profile is reloaded, and the handler calls LoadMeInfo
    /// again whenever it receives a null result.
    /// </summary>
    [PacketListener]
    void OnRecievePlayerInfo(SM_PLAYER_INFO packet) {
        gameModel.ThisPlayer.Reset();
        gameModel.ThisPlayer.PlayerInfo = new PlayerInfo(packet.info);
        gameModel.ThisPlayer.HasVipBadge = packet.info.isVip;
        gameModel.ThisPlayer.Exp = packet.info.exp;
        gameModel.ThisPlayer.Gold = packet.gold;
        gameModel.ThisPlayer.Level = dataManager.LevelUpManager.GetLevelByExp(gameModel.ThisPlayer.Exp);
        gameModel.ThisPlayer.playerStats = packet.stats;
        LocalyticsManager.TagEvent("Game_Login_Balance", "Chips", gameModel.ThisPlayer.PlayerInfo.chips.ToChipStringLocalytics());
     
        if(FacebookCombo.isSessionValid()) {
            Action<FacebookMeResult> completionHandler = null;
            completionHandler = reuslt => {
                if(reuslt == null)
                {
                    LoadMeInfo(completionHandler);
                }
            };
            LoadMeInfo(completionHandler);
        }

        if (OnPlayerInfoLoaded != null) {
            OnPlayerInfoLoaded();
        }
    }
    
    /// <summary>
    /// Builds a fresh TableModel from the snapshot and hands it to JoinTableEvent. gameModel.Table
    /// is not assigned here. The local player's seat reuses the ThisPlayer object, so table and
    /// model share that instance, while every other seat gets a new PlayerModel.
    /// </summary>
    [PacketListener]
    void OnJoinTable(SM_TABLE_INFO packet) {
        gameView.Loading = false;
        gameModel.GameType = packet.gameType;
        gameModel.CurrentSngTemplateId = packet.sngTemplateId;
        
        TableModel tableModel = new TableModel();
        tableModel.Id = packet.id;
        tableModel.Name = packet.name;
        tableModel.GameConfig = packet.config;
        tableModel.ThemeId = packet.themeId;
        // 255, the largest byte value, is the starting current seat before any turn packet
        // arrives.
        tableModel.CurrentSeat = 255;
        
        // Dealer ids below 1 are raised to 1.
        if (packet.dealer.dealerId < 1) {
            packet.dealer.dealerId = 1;
        }
        tableModel.DealerId =  packet.dealer.dealerId;
        // Back-dates the dealer's start by the time already dealt: 90 seconds of dealing gives a
        // start 90 seconds ago.
        tableModel.DealerStartTime = DateTime.UtcNow.AddSeconds(-packet.dealer.dealingForSeconds);
        
        tableModel.Players.Clear();
        
        GA.API.Design.NewEvent("Joined_Table: Pot_Limit: ", packet.config.potLimit);
        GA.API.Design.NewEvent("Time_Taken_To_Join_Game_From_Lobby: " + ((float)(DateTime.Now - timeTakenToJoinGame).TotalSeconds).ToTimeTakenIntervals());
        LocalyticsManager.TagEvent("Joined_Table", "Pot_Limit", packet.config.potLimit.ToString());
        LocalyticsManager.TagEvent("Time_Taken_To_Join_Game_From_Lobby", "Time", ((float)(DateTime.Now - timeTakenToJoinGame).TotalSeconds).ToTimeTakenIntervals());
        
        foreach (TableSeatPacketData seat in packet.seats) {
            PlayerModel player;
            if (seat.playerInfo.uniqueId == gameModel.ThisPlayer.PlayerInfo.uniqueId) {
                player = gameModel.ThisPlayer;
            }
            else {
                player = new PlayerModel();
            }
            
            if (player.PlayerInfo == null) {
                player.PlayerInfo = new PlayerInfo();
            }
            player.PlayerInfo.avatarId = seat.playerInfo.avatarId;
            player.PlayerInfo.online = seat.playerInfo.online;
            player.PlayerInfo.uniqueId = seat.playerInfo.uniqueId;
            player.PlayerInfo.userName = seat.playerInfo.userName;
            player.Chips = seat.playerInfo.chips;
            player.HasCrown = seat.previousGameWinner;
            player.playerStats = seat.playerStats;
            player.HasVipBadge = seat.playerInfo.isVip;
            player.FacebookId = seat.facebookUserId;
            player.HasCalledSideshow = false;
            player.Active = false;
            player.Seen = false;
            player.SeatId = seat.seatIndex;
            player.Gift = seat.gift;
            player.GiftEndTime = Time.realtimeSinceStartup + seat.gift.durationLeft;
            // The local player waits for the next hand unless the table is already at GAME_OVER,
            // in which case the status is NONE.
            if (player.PlayerInfo.uniqueId == gameModel.ThisPlayer.PlayerInfo.uniqueId) {
                if (packet.tableState != TableState.GAME_OVER) {
                    player.status = GamerStatus.WAITING;
                }
                else {
                    player.status = GamerStatus.NONE;
                }
            }
            
            tableModel.Players.Add(player);
            
        }
        
        if (JoinTableEvent != null) {
            JoinTableEvent(tableModel);
        }
    }
    
    /// <summary>
    /// STARTING_GAME resets the previous hand's visuals. A lone player at a waiting table is told
    /// that two players are needed.
    /// </summary>
    [PacketListener]
    void OnTableInfoUpdate(SM_TABLE_UPDATE_INFO packet) {
        gameModel.Table.tableState = packet.tableState;
        
        if (ResetGameEvent != null && packet.tableState == TableState.STARTING_GAME) {
            ResetGameEvent();
        }
        
        if (packet.tableState == TableState.WAITING_FOR_PLAYERS && gameModel.Table.Players.Count == 1) {
            gameView.DoDealerChat("Need 2 players to start the game. Waiting for players...");
        }
    }
    
    [PacketListener]
    void OnNewTableSeatInfo(SM_NEW_TABLE_SEAT packet) {
        // Any occupant of that seat is removed first, so a seat is never listed twice.
        gameModel.Table.Players.RemoveAll(new Predicate<PlayerModel>(t => t.SeatId == packet.tableSeat.seatIndex));
        PlayerModel player = new PlayerModel();
        
        if (packet.tableSeat.playerInfo.uniqueId == gameModel.ThisPlayer.PlayerInfo.uniqueId) {
            player = gameModel.ThisPlayer;
        }
        else {
            player = new PlayerModel();
        }
        
        player.SeatId = packet.tableSeat.seatIndex;
        if (player.PlayerInfo == null) {
            player.PlayerInfo = new PlayerInfo();
        }
        player.PlayerInfo.avatarId = packet.tableSeat.playerInfo.avatarId;
        player.PlayerInfo.online = packet.tableSeat.playerInfo.online;
        player.PlayerInfo.uniqueId = packet.tableSeat.playerInfo.uniqueId;
        player.PlayerInfo.userName = packet.tableSeat.playerInfo.userName;
        player.Chips = packet.tableSeat.playerInfo.chips;
        player.playerStats = packet.tableSeat.playerStats;
        player.FacebookId = packet.tableSeat.facebookUserId;
        player.HasVipBadge = packet.tableSeat.playerInfo.isVip;
        player.Waiting = true;
        player.Active = false;
        player.status = GamerStatus.WAITING;
        player.Gift = packet.tableSeat.gift;
        player.GiftEndTime = Time.realtimeSinceStartup + packet.tableSeat.gift.durationLeft;
        gameModel.Table.Players.Add(player);
        if (OnJoinedNewTableEvent != null) {
            OnJoinedNewTableEvent(player);
        }
    }
    
    /// <summary>
    /// Acts only when the timeout is for the current table. It then clears the local seat, table id
    /// and players before returning to the lobby.
    /// </summary>
    [PacketListener]
    void OnRemovedFromTableDueToTimeOut(SM_REMOVED_FROM_TABLE_TIMEDOUT packet) {
        if (gameModel.Table.Id == packet.tableId) {
            gameModel.ThisPlayer.SeatId = 0;
            gameModel.Table.Id = 0;
            gameModel.Table.Players.Clear();
            GoToLobbyEvent();
        }
    }
    
    /// <summary>
    /// Leaving the local player's own seat also sends them to the lobby. Every seat removal is
    /// forwarded to LeaveSeatEvent.
    /// </summary>
    [PacketListener]
    void OnLeftTableSeatInfo(SM_REMOVE_TABLE_SEAT packet) {
        if (packet.seatIndex == gameModel.ThisPlayer.SeatId) {
            GoToLobbyEvent();
        }
        if(LeaveSeatEvent != null)
		{
        	LeaveSeatEvent(packet.seatIndex);
		}
    }
    
    /// <summary>
    /// Starts a hand. Each dealt-in seat is reset to active, blind and unsided with an empty hand
    /// and the table minimum bet. The opening pot is seats times boot: four players with a boot of
    /// 100 give 400.
    /// </summary>
    [PacketListener]
    void OnReceiveTeenpattiGameStart(SM_GAME_START packet) {
        gameModel.Table.GameId = packet.gameId;
        gameModel.GameType = packet.gameType;
        long gameAmount = packet.gamersSeats.Length * gameModel.Table.GameConfig.boot;
        
        bool hasSeated = false;
        
        foreach (byte gamerSeatId in packet.gamersSeats) {
            PlayerModel player = gameModel.Table.GetPlayerBySeatId(gamerSeatId);
            player.Active = true;
            player.HasCalledSideshow = false;
            player.Waiting = false;
            player.Hand = new TeenpattiHand();
            player.Seen = false;
            player.MinimumBet = gameModel.Table.GameConfig.minBet;
            
            if (gameModel.IsThisPlayer(player)) {
                hasSeated = true;
            }
        }
        // When the local player was not dealt in, the wait message is shown unless they were
        // already WAITING, and their status is set to waiting.
        if (!hasSeated) {
            if (gameModel.ThisPlayer.status != GamerStatus.WAITING) {
                gameView.ShowMessageInDealerChatBubble("Please wait for the next hand to be dealt in");
            }
            gameView.SetThisPlayerStatusToWaiting();
        }
        gameView.UpdateGameScreen(true);
        if (RoundBeginEvent != null) {
            RoundBeginEvent(packet.dealerSeat, gameModel.Table.GameConfig.boot, gameAmount, false);
        }
    }
    
    /// <summary>
    /// Receiving one's own cards marks the local seat as seen before the hand is shown.
    /// </summary>
    [PacketListener]
    void OnReceiveGameHand(SM_MY_CARDS packet) {
        if (UpdateHandEvent != null) {
            SeeCardEvent(gameModel.ThisPlayer.SeatId, true);
            UpdateHandEvent(gameModel.ThisPlayer.SeatId, packet.hand);
        }
    }
    
    [PacketListener]
    void OnSideShowRequest(SM_SIDE_SHOW_REQUESTED packet) {
        if (PotEvent != null) {
            PotEvent(true, packet.potActions);   
        }
        
        StartSideShow(packet.fromSeatId, packet.toSeatId, 0f);
    }
    
    [PacketListener]
    void OnSideShowResponseEvent(SM_SIDE_SHOW_ACCEPTED packet) {
        // Picks the side-show loser. When the requested seat won, the requester lost, and the
        // other way round. Requester 2, requested 5 and winner 5 give 2.
        byte seatId = packet.requestedSeatId == packet.winnerSeat ? packet.requesterSeatId : packet.requestedSeatId;
        if (SideShowResponseEvent != null) {
            SideShowResponseEvent(true, seatId, packet.winnerSeat);
        }
    }
    
    [PacketListener]
    void OnSideShowResponseEvent(SM_SIDE_SHOW_REJECTED packet) {
        if (SideShowResponseEvent != null) {
            SideShowResponseEvent(false, 0, 0);
        }
    }
    
    /// <summary>
    /// Uses the seats recorded by StartSideShow, so it depends on the side-show request having been
    /// handled first.
    /// </summary>
    [PacketListener]
    void OnSideShowAccepted(SM_SIDE_SHOW_ACCEPTED_DETAILS packet) {
        if (UpdateHandEvent != null) {
            UpdateHandEvent(gameModel.Table.SideShowRequestedSeatId, packet.requestedHand);
            UpdateHandEvent(gameModel.Table.SideShowRequesterSeatId, packet.requesterHand);
        }
    }
    
    [PacketListener]
    void OnFoldEvent(SM_FOLDED packet) {
        if (PackEvent != null) {
            PackEvent(packet.seatId);
        }
    }
    
    /// <summary>
    /// Order matters to listeners: the bet is shown, then its pot movements, then the turn is
    /// marked as played.
    /// </summary>
    [PacketListener]
    void OnBet(SM_BET packet) {
        if (CalledBetEvent != null) {
            CalledBetEvent(packet.seatId, packet.bet, packet.allIn);
        }
        
        if (PotEvent != null) {
            PotEvent(!packet.allIn, packet.potActions);   
        }
        
        if (TurnPlayedEvent != null) {
            TurnPlayedEvent(packet.seatId, packet.bet, packet.allIn);
        }
    }
    
    [PacketListener]
    void OnExecutePotActions(SM_EXECUTE_POT_ACTIONS packet) {
		if (PotEvent != null) 
		{
			PotEvent(false, packet.potActions);   
        }
    }
    
    [PacketListener]
    void OnOneTimeBonusesReceived(SM_ONE_TIME_BONUSES_STATUS packet) {
    }
    
    [PacketListener]
    void OnplayerSawCards(SM_PLAYER_SAW_CARDS packet) {
        if (SeeCardEvent != null) {
            SeeCardEvent(packet.seatId, true);
        }
    }
    
    /// <summary>
    /// At the end of the blind phase every active seat is reported with its cards not seen.
    /// </summary>
    [PacketListener]
    void OnEndOfBlinds(SM_END_OF_BLINDS packet) {
        foreach (PlayerModel player in gameModel.Table.Players) {
            if (SeeCardEvent != null && player.Active) {
                SeeCardEvent(player.SeatId, false);
            }
        }
    }
    
    /// <summary>
    /// Reveals every hand at the table and marks each as seen.
    /// </summary>
    [PacketListener]
    void OnPotOverflow(SM_POT_OVERFLOW packet) {
        gameModel.Table.ShowAllCards = true;
        foreach (SeatHand seatHand in packet.slotHands) {
            if (UpdateHandEvent != null) {
                UpdateHandEvent(seatHand.seat, seatHand.hand);
            }
            if (SeeCardEvent != null) {
                SeeCardEvent(seatHand.seat, true);
            }
        }
    }
    
    /// <summary>
    /// A timed-out player is made inactive and shown as if they packed.
    /// </summary>
    [PacketListener]
    void OnPlayedTimedOut(SM_TIMED_OUT packet) {
        PlayerModel player = gameModel.Table.GetPlayerBySeatId(packet.seatId);
		player.Active = false;
			if(PackEvent != null)
			{ 
          		PackEvent(packet.seatId);
			}
    }
    
    /// <summary>
    /// Starts a turn. It records the current seat and the show options allowed, sets the acting
    /// player's minimum bet, and reports the time already used. With a limit table, seen players
    /// pay double stake up to maxBet and blind players pay the stake up to half of maxBet. Stake
    /// 200 with maxBet 3,000 gives 400 seen. Stake 2,000 gives 3,000 seen and 1,500 blind.
    /// </summary>
    [PacketListener]
    void OnTurnStart(SM_TURN_START packet) {
        turnTimer = DateTime.Now;
        PlayerModel player = gameModel.Table.GetPlayerBySeatId(packet.currentPlayerSeat);
        gameModel.Table.CurrentSeat = packet.currentPlayerSeat;
        if (packet.showAllowed) {
            player.opt = ShowOptions.SHOW;
        }
        else if (packet.sideShowAllowed) {
            player.opt = ShowOptions.SIDESHOW;
        }
        else {
            player.opt = ShowOptions.NONE;
        }
        
        if (gameModel.Table.GameConfig.isLimited) {
            player.MinimumBet = MathUtils.Min(player.Seen ? packet.currentStake * 2 : packet.currentStake, player.Seen ? gameModel.Table.GameConfig.maxBet : gameModel.Table.GameConfig.maxBet / 2);
        }
        else {
            // A no-limit table has no cap: seen players pay double the stake and blind players pay
            // the stake.
            long min = packet.currentStake;
            player.MinimumBet = player.Seen ? (long)(min * 2) : (long)(min);
        }
        
        if (TurnBeginEvent != null) {
            // Time already used equals the action time minus what the server says remains: 30
            // minus 25 gives 5.
            long elapsedTime = gameModel.Table.GameConfig.actionTime - packet.serverTurnEndTime;
            TurnBeginEvent(packet.currentPlayerSeat, elapsedTime);
        }
    }
    
    [PacketListener]
    void OnSideshowEnabled(SM_SIDESHOW_ENABLED packet) {
        gameView.ShowSideshowActionButton();
    }
    
    [PacketListener]
    void OnRecievedTeenpattiGameFinished(SM_GAME_FINISHED packet) {
        StartCoroutine(GameFinishedCo(packet));
    }

    /// <summary>
    /// Plays the results back one pot at a time. Each pot is split evenly by integer division, so
    /// 1,001 chips for two winners gives 500 each. Its movements are animated, the hands are
    /// revealed when the pot was contested, and winners and losers are declared. Playback pauses up
    /// to 100 physics steps per pot, and stops early once the table leaves GAME_OVER.
    /// </summary>
    private IEnumerator GameFinishedCo(SM_GAME_FINISHED packet)
    {
        Dictionary<byte, TeenpattiHand> handsBySeat = new Dictionary<byte, TeenpattiHand>();
        foreach (SeatHand seatHand in packet.seatHands)
        {
            handsBySeat[seatHand.seat] = seatHand.hand;
        }

        bool shouldStopResults = false;
        foreach (PotResultPacketData potResult in packet.potResults)
        {
            if (shouldStopResults)
            {
                break;
            }

            byte potId = potResult.potId;
            long chipsInPot = potResult.chipsInThisPot;
            long chipsForWinner = chipsInPot / potResult.winnerSeats.Length;
            byte[] seatsInvolved = potResult.involvedSeats;
            byte[] winnerSeats = potResult.winnerSeats;
            List<PotAction> potActions = new List<PotAction>();
            foreach (byte winner in winnerSeats)
            {
                potActions.Add(new PotAction()
                    {
                        type = PotActionType.POT_TO_PLAYER,
                        source = potId,
                        target = winner,
                        amount = chipsForWinner,
                    });
            }

            if (PotEvent != null)
            {
                PotEvent(false, potActions.ToArray());
            }

            foreach (byte seat in seatsInvolved)
            {
                bool wasWinner = false;
                PlayerModel playerModel = gameModel.Table.GetPlayerBySeatId(seat);

                // Hands are only revealed when more than one seat took part in the pot. An
                // uncontested winner's cards stay hidden.
                if (seatsInvolved.Length > 1)
                {
                    UpdateHandEvent.Invoke(seat, handsBySeat[seat]);
                }

                foreach (byte winnerSeat in winnerSeats)
                {
                    if (seat == winnerSeat)
                    {
                        WinnerDeclaredEvent.Invoke(seat, (seatsInvolved.Length > 1), chipsForWinner);
                        wasWinner = true;
                        break;
                    }
                }

                if (!wasWinner)
                {
                    LoserDeclaredEvent.Invoke(seat);
                }
            }

            float waitSteps = 100.0f;
            for (int i = 0; i < waitSteps; i++)
            {
                if (gameModel.Table.tableState != TableState.GAME_OVER)
                {
                    shouldStopResults = true;
                    break;
                }

                yield return new WaitForFixedUpdate();
            }
        }

        // Iterates over a copy and marks every seated player as waiting for the next hand.
        foreach (PlayerModel playerModel in gameModel.Table.Players.ToArray())
        {
            playerModel.Waiting = true;
        }
    }
    
    /// <summary>
    /// Packets for other games are ignored. An ALL_IN status is never overwritten.
    /// </summary>
    [PacketListener]
    void OnPlayerStatusChanged(SM_GAMER_STATUS_CHANGED packet) {
        if(gameModel.Table != null && packet.gameId == gameModel.Table.GameId) {
            PlayerModel player = gameModel.Table.GetPlayerBySeatId(packet.seatId);
            player.status = player.status == GamerStatus.ALL_IN ? player.status : packet.status;
            gameView.UpdatePlayerStatus(packet.seatId);
        }
    }
    
    /// <summary>
    /// A session that broke even shows nothing.
    /// </summary>
    [PacketListener]
    void OnPlayerLeftTableByChoice(SM_CHIPS_BALANCE_FOR_TABLE packet) {
        if (packet.chipsBalance > 0) {
            gameView.ShowGenericError("Game Results", string.Format("Nice Work! You won {0:n0} chips in that session.", packet.chipsBalance));
        }
        else if (packet.chipsBalance < 0) {
            gameView.ShowGenericError("Game Results", string.Format("You went down by {0:n0} chips in that session.", Mathf.Abs(packet.chipsBalance)));
        }
    }
    
    /// <summary>
    /// Rebuilds a running hand from the server's full state, for example after a reconnect. It
    /// restores each gamer's seen, folded and status values and minimum bet using the same rules as
    /// OnTurnStart. It then starts the round in resume mode, redraws pots, restarts the turn timer
    /// and restores any active side show.
    /// </summary>
    [PacketListener]
    void OnReceivedGameStateInfo(SM_FULL_GAME_STATE packet) {
        bool hasGameStarted = false;
        gameModel.GameType = packet.gameType;
        gameModel.Table.GameId = packet.gameId;
        gameModel.Table.CurrentSeat = packet.currentGamerSeat;
        
        bool hasSeated = false;
        
        foreach (GamerInfo gamer in packet.gamers) {
            PlayerModel player = gameModel.Table.GetPlayerBySeatId(gamer.seatId);
            player.Seen = gamer.seen;
            player.Active = !gamer.folded;
            player.Waiting = false;
            player.status = gamer.status;
            if (gameModel.Table.GameConfig.isLimited) {
                player.MinimumBet = MathUtils.Min(player.Seen ? packet.currentStake * 2 : packet.currentStake, player.Seen ? gameModel.Table.GameConfig.maxBet : gameModel.Table.GameConfig.maxBet / 2);
            }
            else {
                player.MinimumBet = player.Seen ? packet.currentStake * 2 : packet.currentStake;
            }
            
            if (gameModel.IsThisPlayer(player)) {
                hasSeated = true;
            }
        }
        
        PlayerModel currentPlayer = gameModel.Table.GetPlayerBySeatId(packet.currentGamerSeat);
        if (currentPlayer != null) {
            if (packet.showAllowed) {
                currentPlayer.opt = ShowOptions.SHOW;
            }
            else if (packet.sideShowAllowed) {
                currentPlayer.opt = ShowOptions.SIDESHOW;
            }
            else {
                currentPlayer.opt = ShowOptions.NONE;
            }
        }
        
        if (RoundBeginEvent != null) {
            RoundBeginEvent(packet.dealerSeat, gameModel.Table.GameConfig.boot, packet.totalChipsInAllPots, true);   
        }
        gameView.UpdateGameScreen(true);
        
        gameView.UpdatePots(packet.pots);
        
        ShowOptions show;
        
        // The cast yields null when the side show is not active data, and then no side show is
        // restored.
        ActiveSideShowData skipInfo = packet.sideShow as ActiveSideShowData;
        long timeoutMultiplier = gameModel.Table.GameConfig.actionTime;
        if (skipInfo != null) {
            timeoutMultiplier = gameModel.Table.GameConfig.sideShowTime;
        }
        
        float renderedTimeoutDelay = timeoutMultiplier = packet.timeOutDelay;
        
        // At this point renderedTimeoutDelay holds packet.timeOutDelay. Subtracting it from the
        // action time gives the time already used, for example 30 minus 18 gives 12.
        renderedTimeoutDelay = gameModel.Table.GameConfig.actionTime - renderedTimeoutDelay;
        
        if (TurnBeginEvent != null && currentPlayer != null) {
            TurnBeginEvent(currentPlayer.SeatId, renderedTimeoutDelay);
        }
        
        if (skipInfo != null) {
            StartSideShow(skipInfo.requesterSeatId, skipInfo.requestedSeatId, renderedTimeoutDelay);
        }
        
        if (!hasSeated) {
            if (gameModel.ThisPlayer.status != GamerStatus.WAITING) {
                gameView.ShowMessageInDealerChatBubble("Please wait for the next hand to be dealt in");
            }
            gameView.SetThisPlayerStatusToWaiting();
        }
    }
    
    /// <summary>
    /// Copies every leaderboard row into a LeaderContainer, keeping the server's order.
    /// </summary>
    [PacketListener]
    void OnReceivedLeaderboard(SM_RESPONSE_LEADERBOARD packet) {
        List<LeaderContainer> leadersList = new List<LeaderContainer>();
        
        foreach (LeaderBoardPlayer entry in packet.leaderBoardPlayer) {
            leadersList.Add(new LeaderContainer(entry.value, entry.playerName, entry.facebookId, entry.playerId, entry.level));
        }
        
        if (LeaderboardEvent != null) {
            LeaderboardEvent(leadersList);
        }
    }
    
    [PacketListener]
    void onNewCharacterBonusPopup(SM_CHARACTER_CREATION_REWARD packet) {
        // "#,##0" groups thousands: 25000 shows as "25,000".
        gameView.ShowInformationPopup("Welcome Bonus!", "You have received " + packet.reward.ToString("#,##0") + " chips as a welcome bonus.  Come back every day to receive daily rewards", () => {
            GameView.Instance.AudioPlayer.PlayAudio("LevelUp", false, false, 0.0f);
        });
    }
    
    /// <summary>
    /// Shows the daily reward and records the streak. The device's highest streak is only updated
    /// when this streak beats it.
    /// </summary>
    [PacketListener]
    void onDailyBonusReceived(SM_DAILY_REWARD packet) {
        gameView.ShowDailyLoginPromptPopup(packet);
        gameView.consecutiveLoginDays = packet.consecutiveLoginDays;

        int previousHigest = PlayerPrefs.GetInt(HIGHEST_CONSECUTIVE_LOGIN_DAYS_KEY, 0);
        if (packet.consecutiveLoginDays > previousHigest)
        {
            PlayerPrefs.SetInt(HIGHEST_CONSECUTIVE_LOGIN_DAYS_KEY, packet.consecutiveLoginDays);
            LocalyticsManager.SetCustomerAttribute(HIGHEST_CONSECUTIVE_LOGIN_DAYS_KEY, packet.consecutiveLoginDays.ToString());
        }

        GA.API.Design.NewEvent("Daily_Bonus: Return_Days: " + packet.consecutiveLoginDays + "Reward"+ packet.rewardChipsAmount);
        LocalyticsManager.TagEvent("Daily_Bonus", new Dictionary<string, string>() {{ "Return_Days", packet.consecutiveLoginDays.ToString() }, { "Reward", packet.rewardChipsAmount.ToString() }});
        LocalyticsManager.SetCustomerAttribute("ConsecutiveLoginDays", packet.consecutiveLoginDays.ToString());
    }

    [PacketListener]
    private void onConnectToFacebookReward(SM_CONNECT_TO_FACEBOOK_RESULT packet) {
        if (packet.success) {
            gameView.ShowInformationPopup("Connected to Facebook Reward!", "You have been rewarded " + packet.reward.ToString("#,##0") + " chips for connecting to Facebook!", () => {
                GameView.Instance.AudioPlayer.PlayAudio("LevelUp", false, false, 0.0f);
            });
        }
        else {
            Debug.Log("failed to connect to facebook, result returend from server: " + packet.success);
        }
    }
    
    [PacketListener]
    void OnNotEnoughFundsToPlay(SM_INSUFFICIENT_TABLE_BALANCE packet)
    {
    }
    
    /// <summary>
    /// Experience always follows the server, but the level only rises. A level-up sets
    /// IsShowLevelUp so bonus share popups are held back until CoShowLevelUp shows the level-up
    /// popup one physics step later.
    /// </summary>
    [PacketListener]
    void OnExpUpdated(SM_EXP_UPDATED packet) {
        gameModel.ThisPlayer.Exp = packet.exp;
        if (gameModel.ThisPlayer.Level < packet.lvl) {
            gameModel.ThisPlayer.Level = packet.lvl;
            IsShowLevelUp = true;
            StartCoroutine(CoShowLevelUp());
            LocalyticsManager.SetCustomerAttribute("Level", packet.lvl.ToString());
            if (OnLeveledUp != null) {
                OnLeveledUp();
            }
        }
    }

    private IEnumerator CoShowLevelUp()
    {
        yield return new WaitForFixedUpdate();
        gameView.ShowLevelUpPopup();
        IsShowLevelUp = false;
    }
    
    /// <summary>
    /// Bonus packets are dropped while a level-up is pending. While a share is already pending,
    /// only a packet whose rewardType compares lower replaces it. Equal or higher ones are dropped.
    /// </summary>
    [PacketListener]
    void OnReceivedGameBonus(SM_GAME_BONUS packet) {
        if (IsShowLevelUp) {
            return;
        }
        
        if (bonusPacket == null || bonusPacket.rewardType > packet.rewardType) {
            bonusPacket = packet;
            StartCoroutine(DelaySharePopup(packet.rewardType, packet.bonus));   
        }
    }

    /// <summary>
    /// True from a level-up until its popup has been shown. It suppresses both new bonus packets
    /// and delayed share popups.
    /// </summary>
    private bool IsShowLevelUp;
    /// <summary>
    /// The pending share bonus. DelaySharePopup shows it only if it is still this packet's reward
    /// type when the delay ends, then clears it.
    /// </summary>
    private SM_GAME_BONUS bonusPacket;
    
    /// <summary>
    /// Reports the verdict to the purchase service. Success closes any insufficient-funds popup.
    /// Failure subtracts the amount that SendPurchaseTransactionAfterAuthed credited in advance.
    /// </summary>
    [PacketListener]
    void OnReceivePurchase(SM_PURCHASE_RESPONSE packet) {
        purchaseService.NotifyPurchaseVerificationResult(packet.productId, packet.transactionId, packet.success);
        if(packet.success) {
            sceneManager.HidePopup<InsufficientFundsPopupView>();
        }
        else {
			if (gameModel.GetProductType(packet.productId) == ProductType.GOLD) {
				gameModel.ThisPlayer.Gold -= gameModel.GetProductCount(packet.productId); 
			}
			else {
				gameModel.ThisPlayer.PlayerInfo.chips -= gameModel.GetProductCount(packet.productId);
			}
        }

    }
    
    /// <summary>
    /// The boot's pot movements are animated before the dealer announces the boot amount.
    /// </summary>
    [PacketListener]
    void OnBootCreated(SM_CREATE_BOOT packet) {
        if (PotEvent != null) {
            PotEvent(true, packet.potActions); 
        }
        
        gameView.DoDealerBootChat(gameModel.Table.GameConfig.boot);
    }
    
    #region Game Configuration Data
    
    [PacketListener]
    void onAvatarConfig(SM_AVATARS_CONFIG packet) {
        if(OnAvatarsListReceived != null) {
            OnAvatarsListReceived(packet.avatars);
        }
    }

    [PacketListener]
    void OnThemeChanged(SM_TABLE_THEME_CHANGED packet) {
        if (ThemeChangedEvent != null) {
            ThemeChangedEvent(packet.seatId, packet.themeId);
        }
    }

    [PacketListener]
    private void OnPrivateTablesConfigReceived(SM_PRIVATE_TABLES_TEMPLATES packet) {
        OnPrivateTablesListReceived(packet.tables);
    }

    [PacketListener]
    private void OnGiftsTemplatesReceived(SM_GIFT_TEMPLATES packet) {
        OnGiftsConfigReceived(packet.gifts);
    }

    [PacketListener]
    private void OnDealersTemplatesDataReceived(SM_DEALER_TEMPLATES packet) {
        OnDealersTemplatesReceived(packet.dealers);
    }
    
    [PacketListener]
    private void OnLevelUpTemplatesReceived(SM_LEVEL_TEMPLATES packet) {
        OnLevelDataReceived(packet.Levels, packet.MaxLevel);
    }
    
    [PacketListener]
    void OnThemeChangeFailed(SM_TABLE_THEME_CHANGE_FAILED packet) {
        gameView.ShowGenericError("Failed to Change Theme", "Sorry, the theme could not be changed at this time");
    }
    
    [PacketListener]
    void onThemesConfig(SM_THEMES_CONFIG packet) {
        if(OnThemesListReceived != null) {
            OnThemesListReceived(packet.themes);
        }
    }

    [PacketListener]
    private void OnThemePurchased(SM_THEME_PURCHASE_RESULT packet) {
        // Only a successful purchase is forwarded. Failures show nothing.
        if (packet.result == ThemePurchaseResult.SUCCESSS && OnThemePurchasedEvent != null) {
            OnThemePurchasedEvent(packet.themeId);
        }
    }
    
    #endregion
    
    /// <summary>
    /// Each known reason gets its own message. Other reasons show nothing.
    /// </summary>
    [PacketListener]
    void onAvatarChangeFailed(SM_AVATAR_CHANGE_FAIL packet) {
        if (packet.reason == AvatarChangeFailReason.NOT_ENOUGH_CHIPS) {
            gameView.ShowGenericError("Couldn't change Avatar", "Sorry, you don't have enough chips for that avatar");
        }
        else if (packet.reason == AvatarChangeFailReason.NOT_ENOUGH_GOLD) {
            gameView.ShowGenericError("Couldn't change Avatar", "Sorry, you don't have enough gold for that avatar");
        }
        else if (packet.reason == AvatarChangeFailReason.TOO_LOW_LEVEL) {
            gameView.ShowGenericError("Couldn't change Avatar", "Sorry, your level is too low for that avatar");
        }
    }
    
    [PacketListener]
    void onClientUpdateReward(SM_CLIENT_UPDATE_REWARD packet) {
        gameView.ShowGenericError("Reward for Updating!", string.Format("You have received {0:n0} free chips for upgrading to the latest version!", packet.reward));
    }
    
    [PacketListener]
    void onConsumePushNotificationKey(SM_CONSUME_PUSHNOTIFICATION_KEY packet)
    {
        ConsumePushNotificationKey();
    }
    
    [PacketListener]
    void onBokuPrepareSuccess(SM_BOKU_BUY_URL packet)
    {
        Application.OpenURL(packet.url);
    }
    
    [PacketListener]
    void OnBokuPrepareFailed(SM_BOKU_PREPARE_FAILED packet) {
        gameView.ShowGenericError("Boku purchase failed", "Couldn't prepare boku purchase: " + packet.msg);
    }
    
    #region Push notification
    
    /// <summary>
    /// Registration is asynchronous. The id comes back through OnGcmIdReceived, which Awake wired
    /// to SendPushNotificationInfo.
    /// </summary>
    private void StartPushNotificationRequest() {
        androidService.RegisterForGcm();
    }
    
    private void SendPushNotificationInfo(string registrationId) {
        connectionManager.SendPacket(new CM_REGISTER_DEVICE_PUSH_NOTIFICATION() {
            pushNotificationRegId = registrationId
        });
    }

    /// <summary>
    /// On Android the service forces a game update, and on other devices the rating URL is opened.
    /// In the editor only a warning is logged.
    /// </summary>
    private void OnClientOutOfDate() {
        if (!Application.isEditor) {
            if (Application.platform == RuntimePlatform.Android) {
                FindObjectOfType<AndroidGcmRegistrationService>().ForceGameUpdate();
            }
            else {
                Application.OpenURL(UniRate.Instance.RatingIOSURL);
            }
        }
        else {
            Debug.LogWarning("Change your EventDispatcherV2 version to be higher");
        }
    }
    
    /// <summary>
    /// Initializes app tracking, reporting whether UniRate has seen the app used before, then
    /// measures the session.
    /// </summary>
    private void InitializeMobileAppTracking() {
        MATBinding.Init();
        MATBinding.SetExistingUser(UniRate.Instance.hasUsedAppBefore);
        MATBinding.MeasureSession();
    }
    
    #endregion
    
    #region Side What


    /// <summary>
    /// Records the requester and requested seats on the table before raising the event.
    /// SM_SIDE_SHOW_ACCEPTED_DETAILS later reads them to show both hands.
    /// </summary>
    private void StartSideShow(byte fromSeatId, byte toSeatId, float elapsedTime)
    {
        gameModel.Table.UpdateSideShowData(fromSeatId, toSeatId);
        if (SideShowRequestEvent != null)
        {
            SideShowRequestEvent(fromSeatId, toSeatId, elapsedTime);
        }
    }
    
    #endregion
    
    /// <summary>
    /// Marks the last hand, then waits one physics step for TRIO rewards and 2 seconds for others.
    /// The share popup appears only if this reward is still the pending one and no level-up popup
    /// intervened.
    /// </summary>
    private IEnumerator DelaySharePopup(GameRewardType rewardType, long reward) {
        gameModel.ThisPlayer.SetLastHand();
        if (rewardType != GameRewardType.TRIO) {
            yield return new WaitForSeconds(2.0f);
        }
        else {
            yield return new WaitForFixedUpdate();
        }

        if (bonusPacket.rewardType == rewardType && !IsShowLevelUp) {
            gameView.ShowSharePopup(rewardType, reward);
            bonusPacket = null;
        }
    }
    
    #region Android Service Wrapper
    
    private void ConsumePushNotificationKey() {
        androidService.ConsumePushNotificationKey();
    }
    
    private string GetPushNotificationKey() {
        return androidService.GetPushNotificationKey();
    }
    
    private string GetAndConsumeDeepLinkData() {
        return androidService.GetAndConsumeDeepLinkData();
    }
    
    private string GetInstallReferrer() {
        return androidService.GetInstallReferrer();
    }
    
    /// <summary>
    /// Turns the platform's country string into a CountryCode without regard to case, so "in"
    /// parses as IN. An empty string, or any value that fails to parse, falls back to IN.
    /// </summary>
    private CountryCode GetCountryCode() {
        string countryCodePlatformString = androidService.GetCountryCode();
        try {
            CountryCode countryCode = string.IsNullOrEmpty(countryCodePlatformString) ? CountryCode.IN : (CountryCode) Enum.Parse(typeof (CountryCode), countryCodePlatformString, true);
            Debug.Log("COUNTRY CODE: " + countryCode);
            return countryCode;
        }
        catch (Exception) {
            return CountryCode.IN;
        }
    }

    private void ClearInstallReferrer() {
        androidService.ClearInstallReferrer();
    }
    
    #endregion
    
    /// <summary>
    /// Result of ShouldPromptForFacebookConnect. PromptFirstTime restarts the daily counter, and
    /// Prompt only shows the popup on certain repeat calls.
    /// </summary>
    private enum FacebookConnectPromptType {
        DontPrompt = 0,
        PromptFirstTime = 1,
        Prompt = 2
    }
}
