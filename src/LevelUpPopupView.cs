/*
 * Level-up popup: on Show it fills in the player's new level and that level's chip bonus. It shows
 * the share button only with a valid Facebook session and a positive Facebook id. Awake finds the
 * scene objects and child widgets, and Start then connects the close, Escape and share actions, so
 * those references are already set when the handlers are attached.
 */
using UnityEngine;

public class LevelUpPopupView : PopupView {

	private GameModel gameModel;
	private GameView gameView;
	private DataManager dataManager;
	
	private UILabel label_newLevel;
	private UILabel label_chipsEarned;

	private EventDispatcher eventDispatcher;

	private ButtonEventHandler button_collect;
	private ButtonEventHandler button_close;
	private ButtonEventHandler button_share;
	
	protected override void Awake () {

		base.Awake();

		gameView = FindObjectOfType<GameView>();

		gameModel = FindObjectOfType<GameModel>();
		dataManager = FindObjectOfType<DataManager>();
		eventDispatcher = FindObjectOfType<EventDispatcher>();

		label_newLevel = transform.FindChild("Label_NewLevel").GetComponent<UILabel>();
		label_chipsEarned = transform.FindChild("Label_ChipsEarned").GetComponent<UILabel>();

		button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
		button_share = transform.FindChild("Button_Share").GetComponent<ButtonEventHandler>();

		gameView.RemoveCameraFromScreen(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {

		button_close.Clicked += () => {
			this.Hide();
		};

		button_share.Clicked += () => {

			eventDispatcher.PostScreenshot();
		};
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.Escape)) {

			this.Hide();
		}
	}

	public override void Show() {

		label_newLevel.text = string.Format("{0}", gameModel.ThisPlayer.Level);
		// Levels is indexed by the current level itself, so the bonus shown is the entry for the
		// level just reached; {0:n0} adds group separators, e.g. 25000 -> "25,000 CHIPS" in a
		// culture that uses commas.
		label_chipsEarned.text = string.Format("{0:n0} CHIPS", dataManager.LevelUpManager.Levels[gameModel.ThisPlayer.Level].ChipsBonus);


		button_share.gameObject.SetActive(FacebookCombo.isSessionValid() && gameModel.ThisPlayer.FacebookId > 0);

		base.Show();
	}

	public override void Hide() {
			
		base.Hide();
	}
}
