/*
 * A rate-the-app popup whose buttons forward the user's choice to the UniRate singleton by
 * SendMessage and then close. Rate Now sends UniRateUserWantToRate, while Close and Rate Later
 * both send UniRateUserWantRemind. Escape closes without sending anything.
 */
using UnityEngine;

public class RatePopupView : PopupView {
	private GameView gameView;
	private ButtonEventHandler button_close;
	private ButtonEventHandler button_rateNow;
	private ButtonEventHandler button_rateLater;
	
	public RatePopupView() {
	}
	
	protected override void Awake() {
		base.Awake();
		gameView = FindObjectOfType<GameView>();
		button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
		button_rateNow = transform.FindChild("Button_RateNow").GetComponent<ButtonEventHandler>();
		button_rateLater = transform.FindChild("Button_RateLater").GetComponent<ButtonEventHandler>();
		gameView.RemoveCameraFromScreen(base.gameObject);
		// Closing with the X counts as a remind request, the same as Rate Later.
		button_close.Clicked += () => {
			UniRate.Instance.SendMessage("UniRateUserWantRemind");
			Hide();
		};
		button_rateNow.Clicked += () => {
			UniRate.Instance.SendMessage("UniRateUserWantToRate");
			Hide();
		};
		button_rateLater.Clicked += () => {
			UniRate.Instance.SendMessage("UniRateUserWantRemind");
			Hide();
		};
	}
	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Hide();
		}
	}
	
	public override void Show() {
		base.Show();
	}
	
	public override void Hide() {
		base.Hide();
	}
}
