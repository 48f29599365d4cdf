/*
 * A popup that shows a header and a message. It is either closable with a close button, or not
 * closable with a loading spinner shown instead. When the popup is closable, an optional callback
 * is attached to the close button for a single click.
 */
using UnityEngine;
using TeenPatti.Network.Packets;

public class DisconnectedPopupView : PopupView
{
	private GameView gameView;
	private ButtonEventHandler closeButton;
	private GameObject loadingSpinnerGo;
	private UILabel descLabel;
	private UILabel headerLabel;
	
	protected override void Awake()
	{
		base.Awake();
		gameView = GameObject.FindObjectOfType<GameView>();
		closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>(); 
		
		descLabel = transform.FindChild("CentreLabel").GetComponent<UILabel>();
		headerLabel = transform.FindChild("TopLabel").GetComponent<UILabel>();
		loadingSpinnerGo = transform.FindChild("LoadingSpinner").gameObject;

		gameView.RemoveCameraFromScreen(gameObject);	
	}
	
	void Start()
	{		
		closeButton.Clicked += ()=> {
			Hide();
		};
	}

	public void Show(string header, string desc, bool closable, System.Action onCompleted)
	{
		base.Show();
		headerLabel.text = header;
		descLabel.text = desc;
		loadingSpinnerGo.SetActive(!closable);
		
		// A non-closable popup ignores onCompleted and hides its button, so it closes only when
		// Hide is called from code.
		if(closable)
		{
			closeButton.gameObject.SetActive(true);
			
			if(onCompleted != null)
			{
				// callback is declared before it is assigned so that the lambda can refer to
				// itself and unsubscribe after its first run. Each Show therefore adds at most one
				// pending handler per click.
				System.Action callback = null;
				callback = ()=>
				{
					onCompleted();
					closeButton.Clicked -= callback;
				};
				closeButton.Clicked += callback;
			}
		}
		else
		{
			closeButton.gameObject.SetActive(false);
		}
	}
	
	public override void Hide ()
	{
		base.Hide();
	}
}
