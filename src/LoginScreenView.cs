/*
 * Drives the login screen through three stages. A loading bar runs while screens load and the
 * connection is made, then the Facebook and guest buttons appear, then a spinner and message show
 * during login. Login clicks are refused with an error popup when the connection manager exists
 * but is not connected. During login, Update checks each frame whether TIME_UNTIL_CANCEL_SHOW
 * seconds have passed since the last ResetReconnectionButton and, if so, shows the cancel button
 * once. Cancel closes the connection, and TryReconnect then waits for a connection and repeats the
 * last login kind.
 */
using UnityEngine;
using System.Collections;

using Assets.Scripts.Network;

public class LoginScreenView : MonoBehaviour
{
    /// <summary>
    /// Public and static, and only read here: once true, the loading bar's simulated progress stops
    /// and the bar is set full.
    /// </summary>
    public static bool HasConnectedToServer = false;
    private const int TIME_UNTIL_CANCEL_SHOW = 20; //seconds

    ConnectionManager connectionManager;
    EventDispatcher eventDispatcher;

    ButtonEventHandler button_facebook;
    ButtonEventHandler button_guest;
    GameObject group_loginButtons;
    GameObject group_loading;
    GameObject group_testuser;
    GameView gameView;
    UILabel label_loading;
	UILabel label_loadingPhrases;

    UI2DSprite sprite_loadingBarFg;
    UI2DSprite sprite_loadingBarBg;
    UISprite sprite_spinner;

    ButtonEventHandler button_cancel;
    UILabel label_takingToLong;
    UILabel label_testUserId;

    /// <summary>
    /// Once BlockLoginButtons sets this, ShowLoginButtons no longer shows the buttons; nothing in
    /// this class clears it.
    /// </summary>
    bool blockedLoginButtons;

    /// <summary>
    /// True from the start of a login until OnEnable or ResetLoginScreen; it gates the cancel timer
    /// and makes ConnectedToServer keep the spinner instead of showing buttons.
    /// </summary>
    bool isConnectingToAccount;
    /// <summary>
    /// Tells TryReconnect which login to repeat; it starts false, so a retry before any guest login
    /// uses Facebook.
    /// </summary>
    bool isConnectingToGuestAccount;

    bool shouldShowReconnectionButton;
    /// <summary>
    /// With shouldShowReconnectionButton, this makes the cancel button appear at most once per
    /// ResetReconnectionButton.
    /// </summary>
    bool hasShownReconnectionButton;

    /// <summary>
    /// The 1e9 starting value keeps the prompt from firing before the first reset; times are on the
    /// real-time clock, unaffected by time scale.
    /// </summary>
    float reconnectionPromptTime = 1e9f;

    private void Awake()
    {
        this.connectionManager = FindObjectOfType<ConnectionManager>();
        this.gameView = FindObjectOfType<GameView>();

        this.eventDispatcher = FindObjectOfType<EventDispatcher>();

        button_cancel = transform.FindChild("Button_Cancel").GetComponent<ButtonEventHandler>();
        label_takingToLong = transform.FindChild("Button_Cancel/Label_TakingTooLong").GetComponent<UILabel>();

        group_loginButtons = transform.FindChild("Group_LoginButtons").gameObject;
        button_facebook = transform.FindChild("Group_LoginButtons/Button_FacebookLogin").GetComponent<ButtonEventHandler>();
        button_guest = transform.FindChild("Group_LoginButtons/Button_GuestLogin").GetComponent<ButtonEventHandler>();
        group_loading = transform.FindChild("Group_Loading").gameObject;
        group_testuser = transform.FindChild("Group_LoginButtons/Group_TestUser").gameObject;
        sprite_spinner = transform.FindChild("Sprite_Spinner").GetComponent<UISprite>();
        label_loading = transform.FindChild("Group_Loading/Label_Loading").GetComponent<UILabel>();
        label_loadingPhrases = transform.FindChild("Group_Loading/Label_LoadingPhrases").GetComponent<UILabel>();
        sprite_loadingBarFg = transform.FindChild("Group_Loading/Sprite_LoadingBarFg").GetComponent<UI2DSprite>();
        sprite_loadingBarBg = transform.FindChild("Group_Loading/Sprite_LoadingBarBg").GetComponent<UI2DSprite>();

        label_testUserId = transform.FindChild("Group_LoginButtons/Group_TestUser/Input/Input_TestUser").GetComponent<UILabel>();
        this.gameView.RemoveCameraFromScreen(this.gameObject);

        button_cancel.Clicked += OnCancel;
    }

    /// <summary>
    /// TryReconnect only waits for IsConnected and does not reopen the connection itself. The
    /// prompt is disarmed so the button stays hidden until the next login start re-arms it.
    /// </summary>
    private void OnCancel()
    {
        connectionManager.CloseConnection();
        StartCoroutine("TryReconnect");
        this.button_cancel.gameObject.SetActive(false);
        this.shouldShowReconnectionButton = false;
    }

    private IEnumerator TryReconnect()
    {
        // If connectionManager is null the wait ends at once and login is retried immediately.
        while (this.connectionManager != null && !this.connectionManager.IsConnected)
        {
            yield return null;
        }

        if (isConnectingToGuestAccount)
        {
            LoginAsGuest();
        } else
        {
            // Here the Facebook request goes out before the UI switches, the reverse of the button
            // handler's order.
            this.eventDispatcher.FacebookLogin();
            FacebookLoginLoading();
        }
    }

    void OnEnable()
    {
        // Re-arms the timer but clears isConnectingToAccount, so the cancel button stays hidden
        // until a login actually starts.
        ResetReconnectionButton();

        this.isConnectingToAccount = false;
        this.button_cancel.gameObject.SetActive(false);
    }

    public void BlockLoginButtons()
    {
        this.blockedLoginButtons = true;
        group_loginButtons.SetActive(false);
    }

    /// <summary>
    /// A connection arriving mid-login keeps the spinner up instead of offering the buttons again.
    /// </summary>
    public void ConnectedToServer()
    {
        if (this.isConnectingToAccount)
            sprite_spinner.gameObject.SetActive(true);
        else
            ShowLoginButtons();
    }

    public void ResetLoginScreen()
    {
        this.isConnectingToAccount = false;
        ShowLoginButtons();
    }

    public void ShowLoginButtons()
    {
        // The loading group and spinner are hidden even when the buttons are blocked.
        group_loading.SetActive(false);
        if (!this.blockedLoginButtons)
        {
            group_loginButtons.SetActive(true);
            this.button_cancel.gameObject.SetActive(false);
        }
        sprite_spinner.gameObject.SetActive(false);
    }

    public void FacebookLoginLoading()
    {
        group_loginButtons.SetActive(false);
        group_loading.SetActive(true);
        sprite_spinner.gameObject.SetActive(true);
        sprite_loadingBarBg.gameObject.SetActive(false);
        sprite_loadingBarFg.gameObject.SetActive(false);
        label_loading.gameObject.SetActive(false);
        label_loadingPhrases.gameObject.SetActive(true);
        label_loadingPhrases.text = string.Format("Logging into facebook account...");

        isConnectingToAccount = true;
        this.isConnectingToGuestAccount = false;

        ResetReconnectionButton();
    }

    void Start()
    {
        // Starts the loading-bar coroutine at once. In test-user mode the Facebook button is
        // hidden and the id field is pre-filled.
        ShowLoadingBar();
        button_facebook.Clicked += () =>
        {
            if (this.connectionManager != null && !this.connectionManager.IsConnected)
            {
                this.gameView.ShowGenericError("Connection Error", "There was an error with your internet connect, please try again", false);
                return;
            }
            FacebookLoginLoading();
            this.eventDispatcher.FacebookLogin();
        };

        button_guest.Clicked += () =>
        {
            if (this.connectionManager != null && !this.connectionManager.IsConnected)
            {
                this.gameView.ShowGenericError("Connection Error", "There was an error with your internet connect, please try again", false);
                return;
            }
            if (this.eventDispatcher.LoginWithTestUserId)
            {
                string str = label_testUserId.text;
                // An empty test id ignores the click, and no login starts.
                if (string.IsNullOrEmpty(str))
                    return;
                this.eventDispatcher.TestUserId = str;
            }

            LoginAsGuest();
        };
        if (this.eventDispatcher.LoginWithTestUserId)
        {
            button_facebook.gameObject.SetActive(false);
            group_testuser.gameObject.SetActive(true);
            label_testUserId.text = this.eventDispatcher.TestUserId;
        }
    }

    public void LoginAsGuest()
    {
        // Sends the guest login first, then switches the UI; the flags make ConnectedToServer and
        // TryReconnect treat this as a guest login.
        this.eventDispatcher.Login(false);
        group_loginButtons.SetActive(false);
        group_loading.SetActive(true);
        sprite_spinner.gameObject.SetActive(true);
        sprite_loadingBarBg.gameObject.SetActive(false);
        sprite_loadingBarFg.gameObject.SetActive(false);
        label_loading.gameObject.SetActive(false);
        label_loadingPhrases.gameObject.SetActive(true);
        label_loadingPhrases.text = string.Format("Logging into guest account...");

        isConnectingToAccount = true;
        this.isConnectingToGuestAccount = true;
        
        ResetReconnectionButton();
    }

    public void RetryLogin()
    {
        StartCoroutine("TryReconnect");
    }

    private void ResetReconnectionButton()
    {
        shouldShowReconnectionButton = true;
        hasShownReconnectionButton = false;

        // E.g. called at real time 35.0 s, the cancel button may appear from 55.0 s.
        reconnectionPromptTime = Time.realtimeSinceStartup + TIME_UNTIL_CANCEL_SHOW;
        this.button_cancel.gameObject.SetActive(false);
    }

    private void HandleReconnection()
    {
        // All four conditions must hold: a login in progress, the prompt armed, the time reached
        // and the button not yet shown this round.
        if (this.isConnectingToAccount && this.shouldShowReconnectionButton && this.reconnectionPromptTime <= Time.realtimeSinceStartup && !hasShownReconnectionButton)
        {
            hasShownReconnectionButton = true;
            shouldShowReconnectionButton = false;
            this.button_cancel.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        HandleReconnection();

        // Any Loading flag raised on gameView is cleared on the next frame while this screen runs.
        if (gameView.Loading)
        {
            gameView.Loading = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does not open a second quit popup when one is current; the callback resets
            // the current popup name whatever the answer.
            if (gameView.GetCurrentErrorPopupName() != ErrorPopupView.ErrorPopupType.QuitApplication)
            {
                this.gameView.DoQuitGameConfirm((res) =>
                   {
                       if (res)
                       {
                           Application.Quit();
                       }
                       gameView.SetCurrentErrorPopupName(ErrorPopupView.ErrorPopupType.None);
                   });
            }
        }
    }
    public void ShowLoadingBar()
    {
        StartCoroutine(ShowLoadingBarProgressCo());
    }

    /// <summary>
    /// First the bar mirrors scene-loading progress, e.g. 0.42 shows "loading... 42%". Then it
    /// creeps up 0.0005 per frame until connected or full; from 0.5 that is 1000 frames, about 17 s
    /// at 60 fps. A full bar without a connection closes the connection; a connection snaps the bar
    /// to full.
    /// </summary>
    private IEnumerator ShowLoadingBarProgressCo()
    {
        while (!TeenPattiSceneManager.ScreensLoaded)
        {
            float progress = TeenPattiSceneManager.ScreenLoadinProgress;
            sprite_loadingBarFg.fillAmount = progress;
            label_loading.text = string.Format("loading... {0:0}%", progress * 100);
            yield return new WaitForFixedUpdate();
        }

        while (!HasConnectedToServer && sprite_loadingBarFg.fillAmount < 1.0f)
        {
            sprite_loadingBarFg.fillAmount += 0.0005f;
            label_loading.text = string.Format("loading... {0:0}%", sprite_loadingBarFg.fillAmount * 100);
            yield return null;
        }

        if (!HasConnectedToServer)
        {
            this.connectionManager.CloseConnection();
        }
        else
        {
            sprite_loadingBarFg.fillAmount = 1f;
			label_loading.text = string.Format("loading... fetching player stats and information");

        }
    }
}
