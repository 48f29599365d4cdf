/*
 * Runs the in-game menu popup: InitialiseGameMenuPopup finds the shared dispatcher, model and view
 * objects and the named child buttons, then wires each button's click to a view action, the offer
 * wall, or leaving the table. It must be called once before the buttons respond, and Show and Hide
 * only toggle the popup's GameObject.
 */
using TeenPatti.Tapjoy;
using UnityEngine;

public class GameMenuPopupView : MonoBehaviour
{
	private ButtonEventHandler buyChipsButton;

	private ButtonEventHandler logoutButton;

	private ButtonEventHandler closeButton;

	private ButtonEventHandler changeAvatarButton;

	private ButtonEventHandler addChipsButton;

	private ButtonEventHandler settingsButton;

	private ButtonEventHandler howToPlayButton;

	private ButtonEventHandler backToLobbyButton;

	private EventDispatcher eventDispatcher;

	private GameModel gameModel;

	private GameView gameView;

	private TapjoyService tapjoyService;

	/// <summary>
	/// Runs lookup before wiring because MyStart attaches handlers to the buttons MyAwake finds;
	/// calling it a second time adds each handler again.
	/// </summary>
	public void InitialiseGameMenuPopup()
	{
		MyAwake();
		MyStart();
	}

	private void MyAwake()
	{
		// These objects are found by their scene names, and the buttons by exact child names, so
		// renaming any of them in the scene breaks these lookups.
		eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
		gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
		gameView = GameObject.Find("GameView").GetComponent<GameView>();
		tapjoyService = FindObjectOfType<TapjoyService>();
		addChipsButton = base.transform.FindChild("EarnChipsButton").GetComponent<ButtonEventHandler>();
		buyChipsButton = base.transform.FindChild("BuyChipsButton").GetComponent<ButtonEventHandler>();
		changeAvatarButton = base.transform.FindChild("ChangeAvatarButton").GetComponent<ButtonEventHandler>();
		closeButton = base.transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>();
		settingsButton = base.transform.FindChild("SettingsButton").GetComponent<ButtonEventHandler>();
		backToLobbyButton = base.transform.FindChild("BackToLobbyButton").GetComponent<ButtonEventHandler>();
		howToPlayButton = base.transform.FindChild("HowToPlayButton").GetComponent<ButtonEventHandler>();
	}

	private void MyStart()
	{
		buyChipsButton.Clicked += delegate
		{
			gameView.ShowBuyChipsPopup("buychips", "InGameMenu");
		};
		addChipsButton.Clicked += delegate
		{
			tapjoyService.ShowOfferWall();
		};
		howToPlayButton.Clicked += delegate
		{
			gameView.ShowHowToPlayPopup();
		};
		// The table is left only if the player confirms in the lobby dialog; cancelling leaves the
		// menu as it is.
		backToLobbyButton.Clicked += delegate
		{
			gameView.DoGotoLobbyConfirm(delegate(bool res)
			{
				if (res)
				{
					eventDispatcher.LeaveTable(gameModel.Table.Id);
				}
			});
		};
		closeButton.Clicked += delegate
		{
			gameView.AudioPlayer.PlayAudio("Click", false, false, 0f);
			Hide();
		};
		// The menu closes before the avatar picker opens, so the two are not shown at the same
		// time.
		changeAvatarButton.Clicked += delegate
		{
			Hide();
			gameView.ShowAvatarSelectPopup();
		};
		settingsButton.Clicked += delegate
		{
			gameView.ShowSettingsView();
		};
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
