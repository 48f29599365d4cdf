/*
 * A popup that offers a connect action and a close action. Show stores the two callbacks and
 * enables the connect button. A connect click runs the connect callback once, clears it and hides
 * the popup. The close button runs the close callback and then hides. Escape and the close button
 * both drop the pending connect callback without running it.
 */
using UnityEngine;
using TeenPatti.Network.Packets;

public class ConnectToFacebookPopupView : PopupView
{
	private ButtonEventHandler connectButton;
	private ButtonEventHandler closeButton;
	private GameView gameView;
	private UILabel descLabel;
	private UILabel headerLabel;
	

	event System.Action onConnectRequest;
	event System.Action onCloseCallback;

	protected override void Awake()
	{
		base.Awake();
		gameView = GameObject.FindObjectOfType<GameView>();
		connectButton = transform.FindChild("ConnectButton").GetComponent<ButtonEventHandler>(); 
		closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>(); 
		
		descLabel = transform.FindChild("CentreLabel").GetComponent<UILabel>();
		headerLabel = transform.FindChild("TopLabel").GetComponent<UILabel>();
		
		
		gameView.RemoveCameraFromScreen(gameObject);	
	}
	
	void Start()
	{		
		connectButton.Clicked += ()=> {
			if(onConnectRequest != null)
			{
				onConnectRequest();
				onConnectRequest = null;
			}
			
			Hide();
		};
		
		
		closeButton.Clicked += CloseWithButton;
		
	}

	void Update()
	{
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			onConnectRequest = null;
			Hide();
		}
	}

	public void CloseWithButton()
	{
		if(onCloseCallback != null)
		{
			onCloseCallback();
		}

		onConnectRequest = null;
		Hide();
	}
	
	public override void Hide ()
	{
		base.Hide ();
	}

	public void Show(System.Action connectRequest, System.Action callbackOnClose)
	{
		// Because this uses += rather than =, a connect callback left over from an earlier Show is
		// still attached unless a close path cleared it, and one click then runs both.
		onConnectRequest += connectRequest;
		onCloseCallback = callbackOnClose;
		connectButton.gameObject.SetActive(true);
		base.Show ();
	}
}
