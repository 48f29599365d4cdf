/*
 * Wires the lobby menu popup's buttons to actions elsewhere in the scene: buying chips, the Tapjoy
 * offer wall, the leaderboard, settings, closing this popup and logging out. Awake finds the child
 * buttons by name and the shared views and dispatcher by scene lookup. Start then attaches the
 * click handlers, so every reference is set before any handler is attached.
 */
using UnityEngine;

public class MenuPopupView : MonoBehaviour {

	ButtonEventHandler buyChipsButton;
	ButtonEventHandler leaderboardButton;
	ButtonEventHandler addChipsButton;
	ButtonEventHandler howToPlayButton;
	ButtonEventHandler settingsButton;
	ButtonEventHandler closeButton;
	ButtonEventHandler logoutButton;
	
	EventDispatcher eventDispatcher;

	PlayNowScreenView playNowScreen;
	GameView gameView;
	PopupView popupView;
	TeenPatti.Tapjoy.TapjoyService tapjoyService;

	// Use this for initialization
	void Awake () {

		popupView = GetComponent<PopupView>();

		// The EarnChipsButton child is stored as addChipsButton, and its click opens the offer
		// wall.
		addChipsButton = transform.FindChild("EarnChipsButton").GetComponent<ButtonEventHandler>();
		buyChipsButton = transform.FindChild("BuyChipsButton").GetComponent<ButtonEventHandler>();
		leaderboardButton = transform.FindChild("LeaderboardButton").GetComponent<ButtonEventHandler>();
		settingsButton = transform.FindChild("SettingsButton").GetComponent<ButtonEventHandler>();
		closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>();
		logoutButton = transform.FindChild("LogoutButton").GetComponent<ButtonEventHandler>();

		eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();

		playNowScreen = GameObject.Find("PlayNowScreen").GetComponent<PlayNowScreenView>();
		gameView = GameObject.Find("GameView").GetComponent<GameView>();

		// Found by type rather than by name, so the first active TapjoyService in the scene is
		// used.
		tapjoyService = FindObjectOfType(typeof(TeenPatti.Tapjoy.TapjoyService)) as TeenPatti.Tapjoy.TapjoyService;
	}

	void Start() {

		buyChipsButton.Clicked += delegate {
			gameView.ShowBuyChipsPopup("buychips", "LobbyMenu");
		};

		addChipsButton.Clicked += delegate {
			tapjoyService.ShowOfferWall ();
		};

		leaderboardButton.Clicked += delegate {

			// The play-now screen enters its loading state before the leaderboard popup is
			// requested.
			playNowScreen.DoLoading();
			gameView.ShowLeaderboardPopup(true);

		};

		settingsButton.Clicked += delegate {
			
			gameView.ShowSettingsView();

		};

		closeButton.Clicked += delegate {
			
			popupView.Hide();

		};

		logoutButton.Clicked += delegate {

			eventDispatcher.Logout();

		};

	}
	
}
