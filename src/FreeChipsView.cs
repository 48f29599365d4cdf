/*
 * Popup offering ways to earn free chips: inviting friends, opening the Facebook like page or
 * rating the app. Awake resolves its collaborators and binds buttons by child name, and Start
 * attaches the click handlers. The rate button opens the rating page and notifies the dispatcher
 * only while the PlayerHasRatedTheApp preference is 0. Otherwise it shows an already-rated
 * message.
 */
using UnityEngine;

public class FreeChipsView : PopupView
    {
        ButtonEventHandler closeButton;
        ButtonEventHandler inviteButton;
        ButtonEventHandler likeButton;
        ButtonEventHandler rateButton;

        EventDispatcher eventDispatcher;
        GameModel gameModel;
        GameView gameView;

        void Awake()
        {
            base.Awake();

            eventDispatcher = FindObjectOfType<EventDispatcher>();
            gameModel = FindObjectOfType<GameModel>();
            // GameView is found by object name rather than by type, so the scene object must be
            // named exactly that.
            gameView = GameObject.Find("GameView").GetComponent<GameView>() ;

            closeButton = transform.FindChild("Close").GetComponent<ButtonEventHandler>();
            inviteButton = transform.FindChild("InviteFriends").GetComponent<ButtonEventHandler>();
            likeButton = transform.FindChild("LikeUs").GetComponent<ButtonEventHandler>();
            rateButton = transform.FindChild("RateUs").GetComponent<ButtonEventHandler>();

            gameView.RemoveCameraFromScreen(gameObject);
        }

        void Start()
        {
            closeButton.Clicked+= () => Hide();
            inviteButton.Clicked += () => eventDispatcher.ShowPlayerInviteDialog();
            likeButton.Clicked += () => Application.OpenURL("https://www.facebook.com/examplecardgame");
            rateButton.Clicked += () =>
                {
                    // A missing key reads as 0, so a player who has never rated is sent to the
                    // rating page.
                    if (PlayerPrefs.GetInt("PlayerHasRatedTheApp", 0) == 0)
                    {
                        UniRate.Instance.OpenRatePage();
                        // This handler does not set the preference itself. Repeat taps keep
                        // opening the page until the flag becomes nonzero elsewhere.
                        eventDispatcher.RatedApp();
                    }
                    else
                    {
                        gameView.ShowGenericError("Calleza TeenPatti", "Thanks, but you have already rated the app!", false, null);
                    }
                };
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
