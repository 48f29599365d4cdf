/*
 * Drives the settings popup: on load it copies four stored toggles from SettingsManager into
 * switches, then wires each switch and button so changes write back to SettingsManager or call
 * into GameView and EventDispatcher. Every frame it shows either the Facebook connect button or
 * the logout button, depending on EventDispatcherV2's login flag, and Escape closes the popup. The
 * support button opens a mailto link whose subject and body carry the player name, player id,
 * device id and current game id. When the game model has no player or no table, placeholder text
 * is used instead.
 */
using System;
using System.Text;
using UnityEngine;

public class SettingsPopupView : PopupView
{
    private GameModel gameModel;
    private GameView gameView;
    private EventDispatcher eventDispatcher;

    private ButtonEventHandler button_support;
    private ButtonEventHandler button_help;
    private ButtonEventHandler button_back;
    private ButtonEventHandler button_friends;
    private ButtonEventHandler button_facebookConnect;
    private ButtonEventHandler button_logout;
    private ButtonEventHandler button_policy;

    private SwitchEventHandler switch_chat;
    private SwitchEventHandler switch_vibrate;
    private SwitchEventHandler switch_sound;
    private SwitchEventHandler switch_personalization;

    private UISlider _soundVolumeSlider;

    protected override void Awake()
    {
        base.Awake();

        // The three collaborators are looked up by type once here; Start and every click handler
        // use them without null checks.
        gameView = FindObjectOfType<GameView>();
        gameModel = FindObjectOfType<GameModel>();
        eventDispatcher = FindObjectOfType<EventDispatcher>();

        // References
        switch_chat = transform.FindChild("SettingsScreenForeground/Group_Chat/Switch_Chat").GetComponent<SwitchEventHandler>();
        // Each lookup uses a fixed hierarchy path, so renaming or moving a node makes FindChild
        // return null and GetComponent throw during Awake.
        switch_vibrate = transform.FindChild("SettingsScreenForeground/Group_Vibrate/Switch_Vibrate").GetComponent<SwitchEventHandler>();
        switch_sound = transform.FindChild("SettingsScreenForeground/Group_Sound/Switch_Sound").GetComponent<SwitchEventHandler>();
        switch_personalization = transform.FindChild("SettingsScreenForeground/Group_Personalization/Switch_Personalization").GetComponent<SwitchEventHandler>();

        // References
        button_support = transform.FindChild("SettingsScreenForeground/Button_Support").GetComponent<ButtonEventHandler>();
        button_help = transform.FindChild("SettingsScreenForeground/Button_Help").GetComponent<ButtonEventHandler>();
        button_back = transform.FindChild("SettingsScreenForeground/Button_Back").GetComponent<ButtonEventHandler>();
        button_facebookConnect= transform.FindChild("SettingsScreenForeground/Button_FacebookConnect").GetComponent<ButtonEventHandler>();
        button_friends = transform.FindChild("SettingsScreenForeground/Button_Friends").GetComponent<ButtonEventHandler>();
        button_logout = transform.FindChild("SettingsScreenForeground/Button_Logout").GetComponent<ButtonEventHandler>();
        // The policy link is a label inside the personalization group, not a button under the
        // foreground root.
        button_policy = transform.FindChild("SettingsScreenForeground/Group_Personalization/Label_Policy").GetComponent<ButtonEventHandler>();

        gameView.RemoveCameraFromScreen(this.gameObject);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Pushes the stored values into the switches; Start calls it before any StateChangedEvent
    /// handler is attached.
    /// </summary>
    private void LoadSettingsView()
    {
        switch_chat.SetActive(SettingsManager.IsChatOn);
        switch_vibrate.SetActive(SettingsManager.IsVibrateOn);
        switch_sound.SetActive(SettingsManager.IsSoundOn);
        switch_personalization.SetActive(SettingsManager.IsPersonalizationOn);
    }

    private void Update()
    {
        // Polled every frame instead of reacting to a login event, so the two buttons follow the
        // login flag within one frame, even while the popup stays open.
        RefreshFacebookConnectButton();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
    }

    /// <summary>
    /// Both buttons read the same flag with opposite values, so exactly one of connect and logout
    /// is active at a time.
    /// </summary>
    private void RefreshFacebookConnectButton()
    {
        button_facebookConnect.gameObject.SetActive(!EventDispatcherV2.LoggedInWithFacebook);
        button_logout.gameObject.SetActive(EventDispatcherV2.LoggedInWithFacebook);
    }

    private void Start()
    {
        LoadSettingsView();

        switch_chat.StateChangedEvent += (state) =>
        {
            // Chat is the only toggle with a visible effect here: it is persisted and also shows
            // or hides the chat group on the game view.
            SettingsManager.SetIsChatOn(state);
            gameView.ShowChatGroup(state);
        };
        switch_vibrate.StateChangedEvent += (state) =>
        {
            SettingsManager.SetIsVibrateOn(state);
        };
        switch_sound.StateChangedEvent += (state) =>
        {
            SettingsManager.SetIsSoundOn(state);
        };
        switch_personalization.StateChangedEvent += (state) =>
        {
            SettingsManager.SetIsPersonalizationOn(state);
        };

        button_support.Clicked += () =>
        {
            OpenSendEmailToSupport();
        };

        button_help.Clicked += () =>
        {
            gameView.ShowHowToPlayPopup();
        };

        button_back.Clicked += () =>
        {
            Hide();
        };

        button_friends.Clicked += () =>
        {
            eventDispatcher.ShowPlayerInviteDialog();
        };

        // The popup closes right after the login request; swapping connect for logout is left to
        // Update once the flag changes.
        button_facebookConnect.Clicked += () =>
        {
            eventDispatcher.FacebookLogin();
            Hide();
        };

        // Logout leaves the popup open, so Update shows the connect button again when the flag
        // clears.
        button_logout.Clicked += () =>
        {
            eventDispatcher.Logout();
        };

        button_policy.Clicked += () =>
        {
            Application.OpenURL("http://www.cardgame.example/privacy-policy/");
        };
    }

    /// <summary>
    /// Subject and body are escaped separately before going into the mailto query, so an '&amp;' or
    /// a newline inside them cannot split the subject/body parameters.
    /// </summary>
    private void OpenSendEmailToSupport()
    {
        string to = "support@cardgame.example";

        string subject = EscapeURL(string.Format("Support request from UserName={0} UserId={1}",
            GetPlayerName(),
            GetPlayerId()));

        string body = EscapeURL(DefaultMailBody());

        Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", to, subject, body));
    }

    /// <summary>
    /// A prompt area comes first, then a marked block with player id, device identifier and game
    /// id; each getter returns fallback text instead of throwing.
    /// </summary>
    private string DefaultMailBody()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("<<How can we help you?>>\n\n\n\n").Append("\n");

        stringBuilder.Append("==== DO NOT MODIFY BELOW =======\n");
        stringBuilder.Append("\tPlayer Id: ").Append(GetPlayerId()).Append("\n");
        stringBuilder.Append("\tDevice Id: ").Append(SystemInfo.deviceUniqueIdentifier).Append("\n");
        stringBuilder.Append("\tGame Id: ").Append(GetGameId()).Append("\n");
        stringBuilder.Append("================================\n\n");

        return stringBuilder.ToString();
    }

    /// <summary>
    /// A null anywhere along gameModel.Table is caught and reported as text, so the email can still
    /// be built outside a game.
    /// </summary>
    private string GetGameId()
    {
        try
        {
            return gameModel.Table.GameId.ToString();
        }
        catch (NullReferenceException)
        {
            return "No game in progress";
        }
    }

    private string GetPlayerId()
    {
        try
        {
            return gameModel.ThisPlayer.PlayerInfo.uniqueId.ToString();
        }
        catch (NullReferenceException)
        {
            return "Couldn't get player id";
        }
    }

    /// <summary>
    /// A null userName does not throw here; string.Format then renders it as empty text in the
    /// subject.
    /// </summary>
    private string GetPlayerName()
    {
        try
        {
            return gameModel.ThisPlayer.PlayerInfo.userName;
        }
        catch (NullReferenceException)
        {
            return "Couldn't get player name";
        }
    }

    private string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+","%20");
    }
}
