/*
 * An invite popup with three buttons, each of which closes it first. One only closes, one opens
 * the invite dialog through the event dispatcher, and one opens the device's messaging app. Unlike
 * the other popups, its handlers are wired in Awake rather than Start.
 */
using UnityEngine;

public class InviteFriendsMiscPopup : PopupView 
{
    private EventDispatcher eventDispatcher = null;

    private GameModel gameModel = null;
    private GameView gameView = null;

    private ButtonEventHandler button_close = null;
    private ButtonEventHandler button_facebook = null;
    private ButtonEventHandler button_sms = null;

    private string URL_TO_STORE;

    void Awake()
    {
        // The base popup setup runs first, before the button handlers and the camera removal
        // below.
        base.Awake();

        eventDispatcher = FindObjectOfType<EventDispatcher>();
        gameModel = FindObjectOfType<GameModel>();
        gameView = GameObject.Find("GameView").GetComponent<GameView>();

        button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
        button_facebook = transform.FindChild("Button_Facebook").GetComponent<ButtonEventHandler>();
        button_sms = transform.FindChild("Button_Sms").GetComponent<ButtonEventHandler>();

        button_close.Clicked += () =>
        {
            Hide();
        };

        button_facebook.Clicked += () =>
        {
            Hide();
            eventDispatcher.ShowPlayerInviteDialog();
        };

        button_sms.Clicked += () =>
        {
            Hide();

            // An sms: URL with no number or body asks the operating system to open its messaging
            // app.
            Application.OpenURL("sms:");
        };

        gameView.RemoveCameraFromScreen(gameObject);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
