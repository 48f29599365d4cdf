/*
 * Loads UI screens and popups as additive scenes and tracks each one by its view type. Start loads
 * the login, play-now and game screens in order while updating ScreenLoadinProgress. It then waits
 * for ConnectionManager to connect before setting ScreensLoaded and firing OnInitialScreensLoaded.
 * Popups load on first request: ExecuteOnPopup creates a PopupStatus, queues callbacks on its
 * OnLoaded and starts LoadPopup, which finds the view, hides it and runs the queue. Screens follow
 * a similar status-and-callback pattern through SwitchToScreen. Awake must fill screenInfos and
 * popupInfos before any of these run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TeenPatti;
using TeenPatti.BuyChips;
using TeenPatti.Friends;
using TeenPatti.Notification;
using TeenPatti.Scenes;
using TeenPatti.Util;
using UnityEngine;

public class TeenPattiSceneManager : MonoBehaviour
{
    /// <summary>
    /// These values are passed as scene names to LoadLevelAdditiveAsync and also serve as keys into
    /// screenInfos.
    /// </summary>
    public const string SCREEN_LOGIN = "LoginScreen";
    public const string SCREEN_PLAY_NOW = "PlayNowScreen";
    public const string SCREEN_GAME = "GameScreen";
    public const string POPUP_PROFILE = "ProfilePopup";
    public const string POPUP_LEADERBOARD = "LeaderboardPopup";
    public const string POPUP_GIFTSHOP = "GiftShopPopup";
    public const string POPUP_TIP_DEALER = "TipDealerPopup";
    public const string POPUP_CHANGE_THEME = "ChangeThemePopup";
    public const string POPUP_DAILY_LOGIN = "DailyLoginPopup";
    public const string POPUP_AVATAR_SELECT = "AvatarSelectPopup";
    public const string POPUP_LEVEL_UP = "LevelUpPopup";
    public const string POPUP_TABLE_INFO = "TableInfoPopup";
    public const string POPUP_HOW_TO_PLAY = "HowToPlayPopup";
    public const string POPUP_SETTINGS = "SettingsPopup";
    public const string POPUP_RATE = "RatePopup";
    public const string POPUP_BUY_CHIPS = "BuyChipsPopup";
    public const string POPUP_HAND_RANKINGS = "HandRankingsPopup";
    public const string POPUP_SALE = "SalePopup";
    public const string POPUP_FACEBOOK_SHARE = "FacebookSharePopup";
    public const string POPUP_INSUFFICIENT_FUNDS = "InsufficientFundsPopup";
    public const string POPUP_FACEBOOK_CONNECT = "ConnectToFacebookPopup";
    public const string POPUP_IVITE_FRIENDS = "InviteFriendsPopup";
    public const string POPUP_DISCONNECTED = "DisconnectedPopup";
    public const string POPUP_ERROR = "ErrorPopup";
    public const string POPUP_INFORMATION = "InformationPopup";
    public const string POPUP_NOTIFICATIONS = "NotificationsPopup";
    public const string POPUP_FREE_CHIPS = "FreeChipsPopup";
    public const string POPUP_FB_SCREENSHOT = "FbScreenshotPopup";
    public const string POPUP_PRIVATE_TABLE = "PrivateTablePopup";
    public const string POPUP_GENERIC_POPUP = "GenericPopup";
    public const string POPUP_SWEEP_STAKES = "SweepStakesPopup";
    public const string POPUP_SWEEP_STAKES_INFO = "SweepStakesInfoPopup";
    public const string POPUP_SWEEP_STAKES_RANKING = "SweepStakesRankingPopup";
    public const string POPUP_INVITE_FRIENDS_MISC = "InviteFriendsMiscPopup";

    public const string POPUP_SIT_N_GO = "SitNGoPopup";
    public const string POPUP_SIT_N_GO_WAITING = "SitNGoWaitingPopup";

    /// <summary>
    /// Runs from 0 to 1 during startup and reaches 1 only once the connection is up.
    /// </summary>
    public static float ScreenLoadinProgress;
    public static bool ScreensLoaded;
    /// <summary>
    /// Array order is the load order in LoadStartingScreens.
    /// </summary>
    private string[] screensToLoadedOnStart = new string[]
    {
        SCREEN_LOGIN,
        SCREEN_PLAY_NOW,
        SCREEN_GAME
    };

    /// <summary>
    /// Keyed by view type. An entry is added before its scene load starts, so OnScreenLoaded can
    /// look it up when loading finishes.
    /// </summary>
    private Dictionary<Type, ScreenStatus> screenStatuses = new Dictionary<Type, ScreenStatus>();
    /// <summary>
    /// Keyed by scene name, so SwitchToScreen can resolve a name to its view type and scene.
    /// </summary>
    private Dictionary<string, ScreenInfo> screenInfos;

    /// <summary>
    /// An entry exists from the first request of a type onward. Its loading and loaded flags tell a
    /// queued load apart from a finished one.
    /// </summary>
    private Dictionary<Type, PopupStatus> popupStatuses = new Dictionary<Type, PopupStatus>();
    /// <summary>
    /// Requesting a popup type that has no entry here throws KeyNotFoundException when its load
    /// starts.
    /// </summary>
    private Dictionary<Type, PopupInfo> popupInfos;

    public event Action OnInitialScreensLoaded;
    
    private void Awake()
    {
        // Must run first, because PreloadPopups goes through ExecuteOnPopup, which reads
        // popupInfos.
        InitializeSceneInfos();

        PreloadPopups();
    }

    /// <summary>
    /// Starts loading the sit-n-go waiting popup at startup. The callback runs after OnLoadedPopup
    /// has already called Hide on the view, and then sets its UIPanel alpha to 1.
    /// </summary>
    void PreloadPopups()
    {
        ExecuteOnPopup<SitNGoWaitingPopupView>((p) =>
        {
            var panel = p.gameObject.GetComponent<UIPanel>();


            panel.alpha = 1;
        });
    }

    void InitializeSceneInfos()
    {
        screenInfos = new Dictionary<string, ScreenInfo>();
        // The third argument is disableSceneObjectAfterLoad. The login view stays active after
        // loading, while the play-now and game views are deactivated until SwitchToScreen turns
        // them on.
        screenInfos[SCREEN_LOGIN] = new ScreenInfo(SCREEN_LOGIN, typeof(LoginScreenView), false);
        screenInfos[SCREEN_PLAY_NOW] = new ScreenInfo(SCREEN_PLAY_NOW, typeof(PlayNowScreenView), true);
        screenInfos[SCREEN_GAME] = new ScreenInfo(SCREEN_GAME, typeof(GameScreenView), true);

        popupInfos = new Dictionary<Type, PopupInfo>();
        popupInfos[typeof(ProfilePopupView)] = new PopupInfo(POPUP_PROFILE, typeof(ProfilePopupView));
        popupInfos[typeof(LeaderboardPopupView)] = new PopupInfo(POPUP_LEADERBOARD, typeof(LeaderboardPopupView));
        popupInfos[typeof(GiftShopPopupView)] = new PopupInfo(POPUP_GIFTSHOP, typeof(GiftShopPopupView));
        popupInfos[typeof(TipDealerPopupView)] = new PopupInfo(POPUP_TIP_DEALER, typeof(TipDealerPopupView));
        popupInfos[typeof(ChangeThemePopupView)] = new PopupInfo(POPUP_CHANGE_THEME, typeof(ChangeThemePopupView));
        popupInfos[typeof(DailyBonusPromptPopupView)] = new PopupInfo(POPUP_DAILY_LOGIN, typeof(DailyBonusPromptPopupView));
        popupInfos[typeof(AvatarSelectPopupView)] = new PopupInfo(POPUP_AVATAR_SELECT, typeof(AvatarSelectPopupView));
        popupInfos[typeof(LevelUpPopupView)] = new PopupInfo(POPUP_LEVEL_UP, typeof(LevelUpPopupView));
        popupInfos[typeof(TableInfoPopupView)] = new PopupInfo(POPUP_TABLE_INFO, typeof(TableInfoPopupView));
        popupInfos[typeof(HowToPlayPopupView)] = new PopupInfo(POPUP_HOW_TO_PLAY, typeof(HowToPlayPopupView));
        popupInfos[typeof(SettingsPopupView)] = new PopupInfo(POPUP_SETTINGS, typeof (SettingsPopupView));
        popupInfos[typeof(RatePopupView)] = new PopupInfo(POPUP_RATE, typeof (RatePopupView));
        popupInfos[typeof(BuyChipsPopupView)] = new PopupInfo(POPUP_BUY_CHIPS, typeof (BuyChipsPopupView));
        popupInfos[typeof(HandRankingsPopupView)] = new PopupInfo(POPUP_HAND_RANKINGS, typeof (HandRankingsPopupView));
        popupInfos[typeof(SalePopupView)] = new PopupInfo(POPUP_SALE, typeof(SalePopupView));
        popupInfos[typeof(FacebookSharePopupView)] = new PopupInfo(POPUP_FACEBOOK_SHARE, typeof(FacebookSharePopupView));
        popupInfos[typeof(InsufficientFundsPopupView)] = new PopupInfo(POPUP_INSUFFICIENT_FUNDS, typeof(InsufficientFundsPopupView));
        popupInfos[typeof(ConnectToFacebookPopupView)] = new PopupInfo(POPUP_FACEBOOK_CONNECT, typeof(ConnectToFacebookPopupView));
        popupInfos[typeof(InviteFriendsView)] = new PopupInfo(POPUP_IVITE_FRIENDS, typeof(InviteFriendsView));
        popupInfos[typeof(DisconnectedPopupView)] = new PopupInfo(POPUP_DISCONNECTED, typeof(DisconnectedPopupView));
        popupInfos[typeof(ErrorPopupView)] = new PopupInfo(POPUP_ERROR, typeof(ErrorPopupView));
        popupInfos[typeof(InformationPopupView)] = new PopupInfo(POPUP_INFORMATION, typeof(InformationPopupView));
        popupInfos[typeof(NotificationsPopupView)] = new PopupInfo(POPUP_NOTIFICATIONS, typeof(NotificationsPopupView));
        popupInfos[typeof(FreeChipsView)] = new PopupInfo(POPUP_FREE_CHIPS, typeof(FreeChipsView));
        popupInfos[typeof(FbScreenshotView)] = new PopupInfo(POPUP_FB_SCREENSHOT, typeof(FbScreenshotView));
        popupInfos[typeof(PrivateTablePopupView)] = new PopupInfo(POPUP_PRIVATE_TABLE, typeof(PrivateTablePopupView));
        popupInfos[typeof(GenericPopupView)] = new PopupInfo(POPUP_GENERIC_POPUP, typeof(GenericPopupView));
        popupInfos[typeof(SweepStakesPopupView)] = new PopupInfo(POPUP_SWEEP_STAKES, typeof(SweepStakesPopupView));
        popupInfos[typeof(SweepStakesInfoPopupView)] = new PopupInfo(POPUP_SWEEP_STAKES_INFO, typeof(SweepStakesInfoPopupView));
        popupInfos[typeof(SweepStakesRankingPopupView)] = new PopupInfo(POPUP_SWEEP_STAKES_RANKING, typeof(SweepStakesRankingPopupView));
        popupInfos[typeof(InviteFriendsMiscPopup)] = new PopupInfo(POPUP_INVITE_FRIENDS_MISC, typeof(InviteFriendsMiscPopup));
        popupInfos[typeof(SitNGoPopupView)] = new PopupInfo(POPUP_SIT_N_GO, typeof(SitNGoPopupView));
        popupInfos[typeof(SitNGoWaitingPopupView)] = new PopupInfo(POPUP_SIT_N_GO_WAITING, typeof(SitNGoWaitingPopupView));
    }

    /// <summary>
    /// Unity runs an IEnumerator-returning Start as a coroutine, so startup loading spreads over
    /// frames.
    /// </summary>
    IEnumerator Start()
    {
        return LoadStartingScreens();
    }

    /// <summary>
    /// Popups that are still loading are skipped here. Callbacks already queued for them, such as
    /// ShowPopup's Show, still run once they finish.
    /// </summary>
    public void HideAllPopups()
    {
        foreach (var popup in popupStatuses.Values)
        {
            if (popup.loaded && popup.view.gameObject.activeSelf)
            {
                popup.view.Hide();
            }
        }
    }

    /// <summary>
    /// Does nothing if the type was never requested or has not finished loading.
    /// </summary>
    public void HidePopup<T>() where T : PopupView
    {
        var type = typeof(T);
        if (popupStatuses.ContainsKey(type))
        {
            var popup = popupStatuses[type];
            if (popup.loaded && popup.view.gameObject.activeSelf)
            {
                popup.view.Hide();
            }
        }
    }

    /// <summary>
    /// Returns null if the popup was never requested or its view is not yet assigned. It never
    /// starts a load.
    /// </summary>
    public T GetPopup<T>() where T : PopupView
    {
        var type = typeof(T);
        if (popupStatuses.ContainsKey(type))
        {
            var popup = popupStatuses[type];
            if (popup.view != null)
            {
                return (T) popup.view;
            }
        }

        return null;
    }

    /// <summary>
    /// If the popup is not loaded yet, Show is queued and runs right after OnLoadedPopup.
    /// </summary>
    public void ShowPopup<T>() where T : PopupView
    {
        ExecuteOnPopup<T>((p) =>
        {
            p.Show();
        });
    }

    /// <summary>
    /// Runs onLoaded now if the popup is loaded, otherwise queues it. Example: two
    /// ShowPopup&lt;X&gt; calls before X loads. The first creates the status and starts LoadPopup;
    /// the second finds loading true and only appends its callback; both run once loaded. forceLoad
    /// only matters for the first request: with false, the callback is queued but nothing loads
    /// until a later call finds loading false and starts it.
    /// </summary>
    public void ExecuteOnPopup<T>(Action<T> onLoaded, bool forceLoad = true) where T : PopupView
    {
        var type = typeof(T);
        if (popupStatuses.ContainsKey(type))
        {
            var popupStatus = popupStatuses[type];
            if (popupStatus.loaded)
            {
                onLoaded.Invoke((T)popupStatuses[type].view);
            }
            else
            {
                popupStatus.OnLoaded += () =>
                {
                    onLoaded.Invoke((T)popupStatus.view);
                };
                // Stops a second coroutine, and a second additive copy of the scene, from starting
                // for the same type.
                if (!popupStatus.loading)
                {
                    popupStatus.loading = true;
                    StartCoroutine(LoadPopup(popupInfos[type]));
                }
            }
        }
        else
        {
            var popupStatus = new PopupStatus();
            popupStatus.OnLoaded += () =>
            {
                onLoaded.Invoke((T)popupStatus.view);
            };
            // Registered before loading because OnLoadedPopup looks the status up by type.
            popupStatuses[type] = popupStatus;
            if (forceLoad)
            {
                popupStatus.loading = true;
                StartCoroutine(LoadPopup(popupInfos[type]));
            }
        }
    }

    /// <summary>
    /// A popup counts as displayed when its view is assigned and its gameObject is active.
    /// </summary>
    public bool HasDisplayedPopup()
    {
        foreach (var popup in popupStatuses.Values)
        {
            if (popup.Displayed)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Scans every entry, which gives the same result as looking up typeof(T) and checking
    /// Displayed.
    /// </summary>
    public bool IsDisplayingPopup<T>()
    {
        
        foreach (var popupStatus in popupStatuses)
        {
            if (popupStatus.Key == typeof (T) && popupStatus.Value.Displayed)
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator LoadPopup(PopupInfo popupInfo)
    {
        var start = Time.realtimeSinceStartup;
        var ao = Application.LoadLevelAdditiveAsync(popupInfo.Name);
        // Yielding the AsyncOperation resumes the coroutine once the scene has finished loading.
        yield return ao;
        OnLoadedPopup(popupInfo);
        var end = Time.realtimeSinceStartup;
        Debug.LogWarning("Loaded popup " + popupInfo.Name + " in " + (end - start) + " seconds.");
    }

    void OnLoadedPopup(PopupInfo popupInfo)
    {
        // Any exception, for example when no view is found, is swallowed. loaded then stays false
        // and the queued callbacks never run.
        try
        {
            var popupStatus = popupStatuses[popupInfo.PopupType];
            // FindObjectOfType returns an active object, so the popup's view must be active in its
            // scene when loaded.
            popupStatus.view = (PopupView) FindObjectOfType(popupInfo.PopupType);
            // Hide is called before the queued callbacks, so any Show they call comes after it.
            popupStatus.view.Hide();
            popupStatus.loaded = true;
            if (popupStatus.OnLoaded != null)
            {
                popupStatus.OnLoaded.Invoke();
                // Cleared so each queued callback runs once; later requests take the loaded path
                // in ExecuteOnPopup.
                popupStatus.OnLoaded = null;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Callbacks passed before startup ends are added to OnInitialScreensLoaded, which
    /// LoadStartingScreens invokes once.
    /// </summary>
    public void ExecuteWhenScreensAreLoaded(Action callback)
    {
        if (ScreensLoaded)
        {
            callback.Invoke();
        }
        else
        {
            OnInitialScreensLoaded += callback;
        }
    }

    /// <summary>
    /// Deactivates every loaded screen except the target, then activates the target if it is
    /// loaded. If the target is still loading, no screen is shown. A screen with no status is
    /// loaded here, and is visible afterwards only if disableSceneObjectAfterLoad is false.
    /// </summary>
    public void SwitchToScreen(string screenName)
    {
        // An unknown screen name throws KeyNotFoundException.
        var screenInfo = screenInfos[screenName];
        var screenType = screenInfo.viewType;
        foreach (var screenStatus in screenStatuses.Values)
        {
            if (screenStatus.loaded && screenStatus.view.GetType() != screenType)
            {
                screenStatus.view.gameObject.SetActive(false);
            }
        }
        if (screenStatuses.ContainsKey(screenType))
        {
            var screenStatus = screenStatuses[screenType];
            if (screenStatus.loaded)
            {
                screenStatus.view.gameObject.SetActive(true);
            }
        }
        else
        {
            var screenStatus = new ScreenStatus();
            screenStatuses[screenType] = screenStatus;
            StartCoroutine(LoadScreen(screenInfo));
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException if no status exists for T.
    /// </summary>
    public bool IsScreenActive<T>()
    {
        return screenStatuses[typeof (T)].loaded && screenStatuses[typeof(T)].view.gameObject.activeSelf;
    }

    /// <summary>
    /// Returns null while the screen is still loading, since view is assigned only in
    /// OnScreenLoaded.
    /// </summary>
    public T GetScreenView<T>() where T : MonoBehaviour
    {
        return (T)screenStatuses[typeof(T)].view;
    }

    /// <summary>
    /// Unlike ExecuteOnPopup, this never starts a load. If T has no status yet, the callback is
    /// dropped.
    /// </summary>
    public void ExecuteOnScreenAfterLoaded<T>(Action<T> callback) where T : MonoBehaviour
    {
        var type = typeof(T);
        if (screenStatuses.ContainsKey(type))
        {
            var ss = screenStatuses[type];
            if (ss.loaded)
            {
                callback.Invoke((T)ss.view);
            }
            else
            {
                ss.OnLoaded += () =>
                {
                    callback.Invoke((T)ss.view);
                };
            }
        }
    }

    IEnumerator LoadStartingScreens()
    {
        // Example with three screens: while the second loads (i = 1) at ao.progress 0.5, the value
        // is 0.5/3 + 1/3 = 0.5, minus 0.1 gives 0.4. At i = 0 and progress 0 the result of -0.1 is
        // clamped to 0.
        var screensNo = screensToLoadedOnStart.Length;
        var totalScreensToLoad = screensNo;
        var i = 0;
        while (i < screensNo)
        {
            var screen = screensToLoadedOnStart[i];
            var si = screenInfos[screen];
            ScreenStatus ss = new ScreenStatus();
            // Registered before loading so OnScreenLoaded can find it when this scene finishes.
            screenStatuses[si.viewType] = ss;
            var start = Time.realtimeSinceStartup;
            var ao = Application.LoadLevelAdditiveAsync(screen);
            while (!ao.isDone)
            {
                yield return null;
                ScreenLoadinProgress = ao.progress / totalScreensToLoad + (float)i / totalScreensToLoad;
                ScreenLoadinProgress -= 0.1f;
                if (ScreenLoadinProgress < 0)
                {
                    ScreenLoadinProgress = 0;
                }
            }
           
            OnScreenLoaded(si);
            var end = Time.realtimeSinceStartup;
            Debug.LogWarning("Loaded scene " + screen + " in " + (end - start) + " seconds.");
            i++;
        }
        // After all screens load, progress creeps up by 0.00015 per fixed update while waiting for
        // the connection. It is capped at 0.99, which takes 600 steps from 0.9.
        while (!Assets.Scripts.Network.ConnectionManager.instance.IsConnected)
        {
            ScreenLoadinProgress += 0.00015f;
            if (ScreenLoadinProgress > 0.99)
            {
                ScreenLoadinProgress = 0.99f;
            }
            yield return new WaitForFixedUpdate();
        }
        ScreenLoadinProgress = 1;
        // Set before the event fires, so callbacks and later ExecuteWhenScreensAreLoaded calls
        // both see true.
        ScreensLoaded = true;
        if (OnInitialScreensLoaded != null)
        {
            OnInitialScreensLoaded.Invoke();
        }
    }

    /// <summary>
    /// Used by SwitchToScreen for screens that are not in the startup list.
    /// </summary>
    IEnumerator LoadScreen(ScreenInfo si)
    {
        var start = Time.realtimeSinceStartup;
        var ao = Application.LoadLevelAdditiveAsync(si.sceneName);
        yield return ao;
        OnScreenLoaded(si);
        var end = Time.realtimeSinceStartup;
        Debug.LogWarning("Loaded screen " + si.sceneName + " in " + (end - start) + " seconds.");
    }

    void OnScreenLoaded(ScreenInfo screenInfo)
    {
        var ss = screenStatuses[screenInfo.viewType];
        // FindObjectOfType returns an active object, so the screen view must be active when its
        // scene loads, before it may be deactivated below.
        ss.view = (MonoBehaviour) FindObjectOfType(screenInfo.viewType);
        if (screenInfo.disableSceneObjectAfterLoad)
        {
            ss.view.gameObject.SetActive(false);
        }
        ss.loaded = true;
        // OnLoaded is not cleared here, unlike the popup path.
        if (ss.OnLoaded != null)
        {
            ss.OnLoaded.Invoke();
        }
    }

    /// <summary>
    /// Load state of one screen. view stays null until OnScreenLoaded assigns it.
    /// </summary>
    public class ScreenStatus
    {
        public MonoBehaviour view;
        public Action OnLoaded;
        public bool loaded;

        public bool Displayed
        {
            get { return view != null && view.gameObject.activeSelf; }
        }
    }

    /// <summary>
    /// Load state of one popup. loading is set when a load starts and is not reset afterwards.
    /// Callers check loaded to know whether view is ready.
    /// </summary>
    public class PopupStatus
    {
        public PopupView view;
        public bool loading;
        public bool loaded;
        public Action OnLoaded;

        public bool Displayed
        {
            get { return view != null && view.gameObject.activeSelf; }
        }
    }
}
