/*
 * A reusable message popup with three modes: a plain message with a close button, a yes/no
 * question, and a message that hides itself after a set time. Show and ShowYesNo set the labels,
 * the button visibility and the spinner. Yes reports true to the stored delegate, and close or no
 * report false, before the popup hides. A one-shot close callback is kept in closeCallback so that
 * Hide can detach it when the popup closes some other way. Instances flagged IsSingleton are
 * destroyed on Hide; the others reset the current error popup name through rp and hide.
 */
using UnityEngine;
using TeenPatti.Network.Packets;

public class ErrorPopupView : PopupView
{
	public enum ErrorPopupType
	{
		None,
		QuitApplication,
		LeaveGame,
		VerifyingPurchase,
	}
	
	public delegate void PopupResultDelegate(bool result);
	
	private ButtonEventHandler closeButton;
	private ButtonEventHandler yesButton;
	private ButtonEventHandler noButton;
	private GameObject loadingSpinnerGo;
	private UILabel descLabel;
	private UILabel headerLabel;
	public ErrorPopupType CurrentErrorPopupType;	
	private PopupResultDelegate yesNoDelegate;
	private System.Action closeCallback;
	private bool isClosable;
	public bool IsSingleton;
	
	protected override void Awake()
	{
		base.Awake();
		closeButton = transform.FindChild("CloseButton").GetComponent<ButtonEventHandler>(); 
		yesButton = transform.FindChild("YesButton").GetComponent<ButtonEventHandler>(); 
		noButton = transform.FindChild("NoButton").GetComponent<ButtonEventHandler>(); 
		
		descLabel = transform.FindChild("CentreLabel").GetComponent<UILabel>();
		headerLabel = transform.FindChild("TopLabel").GetComponent<UILabel>();
		loadingSpinnerGo = transform.FindChild("LoadingSpinner").gameObject;
		
		// IsSingleton is read here in Awake, so it must already hold its value when the object
		// wakes.
		if(!IsSingleton)
		{
			rp.RemoveCameraFromScreen(gameObject);	
		}
	}
	
	void Start()
	{		
		closeButton.Clicked += ()=> {
			
			if(yesNoDelegate != null)
			{
				yesNoDelegate(false);
			}
			Hide();
		};
		
		yesButton.Clicked += ()=> {
			if(yesNoDelegate != null)
			{
				yesNoDelegate(true);
			}
			Hide();
		};
		
		noButton.Clicked += ()=> {
			if(yesNoDelegate != null)
			{
				yesNoDelegate(false);
			}
			Hide();
		};
	}

	void Update()
	{
		// isClosable stays false until the four-argument Show first runs, and nothing here sets it
		// back to false. Escape hides without calling yesNoDelegate.
		if(Input.GetKeyDown(KeyCode.Escape) && isClosable)
		{
			Hide();
		}
	}

	public void ShowTimeout(string header, string desc, float seconds, System.Action onComplete = null)
	{
		// Passes false for the spinner, and the close button stays active, so the user can still
		// close the popup before the timer ends.
		Show (header, desc, false);
		Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms();
		// Tweens to the current position as a pure timer: after the given number of seconds, the
		// popup hides and then onComplete runs.
		tweenParms.Prop("position", this.transform.position);
		tweenParms.Ease(Holoville.HOTween.EaseType.EaseInOutSine);
		tweenParms.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(()=>{
			Hide();

			if(onComplete != null)
			{
				onComplete();
			}
		}));
		Holoville.HOTween.HOTween.To (transform, seconds, tweenParms);
	}
	
	public void ShowYesNo(string header, string desc, PopupResultDelegate onComplete = null)
	{
		// All three buttons are on. The close button answers false, just like no.
		yesButton.gameObject.SetActive(true);
		noButton.gameObject.SetActive(true);
		closeButton.gameObject.SetActive(true);
		
		loadingSpinnerGo.SetActive(false);
		
		headerLabel.text = header;
		descLabel.text = desc;
		
		yesNoDelegate = onComplete;

		Show ();
	}
	
	public void Show(string header, string desc, bool isShowSpinner = false, System.Action onCompleted = null)
	{	
		yesNoDelegate = null;
		headerLabel.text = header;
		descLabel.text = desc;
		yesButton.gameObject.SetActive(false);
		noButton.gameObject.SetActive(false);
		loadingSpinnerGo.SetActive(isShowSpinner);
		isClosable = true;
		closeButton.gameObject.SetActive(true);
		if(onCompleted != null)
		{
			System.Action callback = null;
			// A self-removing handler that runs onCompleted once. It is stored in closeCallback so
			// that Hide can also detach it if the popup is closed by yes, no, Escape or the timer.
			callback = ()=>
			{
				onCompleted();
				closeButton.Clicked -= callback;
			};
			closeCallback = callback;
			closeButton.Clicked += callback;
		}

		Show ();
	}
	
	public override void Hide ()
	{
		if(closeCallback != null)
		{
			closeButton.Clicked -= closeCallback;
			closeCallback = null;
		}
		if(IsSingleton)
		{
			// Singleton popups are destroyed rather than hidden, so the same instance cannot be
			// shown again.
			Destroy (gameObject);
		}
		else
		{
			// Clears the current error popup type through rp before the base hide.
			rp.SetCurrentErrorPopupName(ErrorPopupType.None);
			base.Hide();
		}
	}
}
