/*
 * A generic message popup. Show fills the header and body labels and stores one close callback.
 * The accept button runs Hide, which invokes that callback before the base popup hides.
 */
using System;
using UnityEngine;

public class InformationPopupView : PopupView
{

    private GameView gameView = null;
    private ButtonEventHandler acceptButton = null;
    private UILabel descLabel = null;
    private UILabel headerLabel = null;

	protected override void Awake ()
	{
		base.Awake ();

        gameView = FindObjectOfType<GameView>();
        acceptButton = transform.FindChild("AcceptButton").GetComponent<ButtonEventHandler>();
        descLabel = transform.FindChild("CentreLabel").GetComponent<UILabel>();
        headerLabel = transform.FindChild("TopLabel").GetComponent<UILabel>();
		gameView.RemoveCameraFromScreen(gameObject);
	}

	private void Start()
	{
        acceptButton.Clicked += new System.Action(Hide);
    }

    public override void Hide()
    {
        // The callback runs on every Hide, including calls from other code, not only on the accept
        // button.
        if(OnClosedEvent != null)
        {
            OnClosedEvent();
        }

        base.Hide();
    }

    private event Action OnClosedEvent;

    public void Show(string header, string desc, System.Action onClosed = null)
    {
        // Clearing the event first keeps at most one callback, so a callback from an earlier Show
        // never fires later. A null onClosed leaves the event empty.
        OnClosedEvent = null;
        OnClosedEvent += onClosed;
        headerLabel.text = header;
        descLabel.text = desc;
        acceptButton.gameObject.SetActive(true);
        base.Show();
    }
}
