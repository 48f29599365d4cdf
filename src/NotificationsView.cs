using UnityEngine;

/// <summary>
/// This class allows you to display a single notification and handle user
/// input on that notification.
///
/// We are also assuming that you want to display your notifications like
/// a carousel (i.e. grid), but if you use something else you will need
/// to modify a bunch of stuff in this class to work.
/// </summary>
public class NotificationsView : MonoBehaviour {

	/// <summary>
	/// Delegates for a widget answering a notification and for a widget asking its parent to supply
	/// one.
	/// </summary>
	public delegate void ActionEventDelegate(int index, bool value);
	public delegate void NotificationRequestDelegate(int index, int widgetIndex);

	// The parent should fill this array so that its suites its needs
	// This allows the parent to randomize or sort their array of notifications
	//
	// -- Accept it
	public event ActionEventDelegate ActionEvent;
	// -- Request a notification from a parent
	public event NotificationRequestDelegate NotificationRequestEvent;

	// Number of notifications to display
	protected int numRequests;

	// Notification models to display
	protected NotificationModel[] notifications;
	// Keep track of whether or not we have sent a request for the models
	protected bool[] sentRequests;

	// Position within the current display
	// If the first item in your display is at position 6 in you total notification
	// list then set this value to 6 that way we take the 6th element first and then give
	// you it and set it to position 0
	private int _position;
	/// <summary>
	/// Setting this asks for every slot again: with Position 6 and three slots, indexes 6, 7 and 8
	/// go to slots 0, 1 and 2.
	/// </summary>
	public int Position {
		get {
			return _position;
		}
		set {
			_position = value;
			for (int i = 0; i < numRequests; i++) {
				RequestModel(_position + i, i);
			}
		}
	}

	// Time between updates
	private float elapsedTime = 0;

	protected void RaiseActionEvent(int index, bool value) {
		if (ActionEvent != null) {
			ActionEvent(index, value);
		}
	}

	protected void RaiseNotificationRequestEvent(int index, int widgetIndex) {
		if (NotificationRequestEvent != null) {
			NotificationRequestEvent(index, widgetIndex);
		}
	}

	// Wrapper to request a model from the controller
	private void RequestModel(int index, int widgetIndex) {
		// Marked true until SetNotificationModel fills this slot.
		sentRequests[widgetIndex] = true;
		if (NotificationRequestEvent != null) {
			NotificationRequestEvent(index, widgetIndex);
		}
	}

	/// <summary>
	/// numRequests must be set before Awake runs; while it is zero both arrays are empty and every
	/// slot index is out of range.
	/// </summary>
	protected virtual void Awake() {
		notifications = new NotificationModel[numRequests];
		sentRequests = new bool[numRequests];
	}

	protected virtual void Start() {
		UpdateWidget();
	}

	// This is called to tell the view to update with a notification
	// that has been requested. The widgetIndex is the index within
	// the widgets array. The index is the real index of the notification
	public void SetNotificationModel(NotificationModel notification, int widgetIndex) {
		// Out-of-range slots are ignored; a negative widgetIndex is not checked and would throw.
		if (widgetIndex >= numRequests) { return; }
		notifications[widgetIndex] = notification;
		sentRequests[widgetIndex] = false;
		UpdateWidget();
	}

	protected virtual void UpdateWidget() {
	}

	private void Update () {
		// Every 30 seconds we should update the time display
		// on our widget
		if (elapsedTime > 30.0f) {
			elapsedTime = 0.0f;
			UpdateWidget();
		}
		elapsedTime += Time.deltaTime;
	}
}
