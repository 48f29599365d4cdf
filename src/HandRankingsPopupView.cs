/*
 * Shows the hand rankings popup. The close button and the Escape key both call Hide, and Show and
 * Hide only call the base PopupView.
 */
using UnityEngine;

public class HandRankingsPopupView : PopupView
{
	private ButtonEventHandler button_close;
	private GameView gameView;
	
	protected override void Awake()
	{
		base.Awake();
		gameView	= FindObjectOfType<GameView>();
		button_close = transform.FindChild("Button_Close").GetComponent<ButtonEventHandler>();
		gameView.RemoveCameraFromScreen(gameObject);
		button_close.Clicked += () => { Hide(); };
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
		}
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
