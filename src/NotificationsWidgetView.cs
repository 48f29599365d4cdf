/*
 * Shows one entry of NotificationsManager.AllNotifications at a time, chosen by
 * _currentNotificationIndex. The left and right buttons step that index with wraparound, and Yes
 * and No accept or decline it. Awake finds the widget's controls by name and registers the widget
 * with GameView. UpdateWidget redraws the labels and profile image from the current model, and it
 * activates or deactivates the whole GameObject depending on whether any notifications exist.
 * FixedUpdate keeps the age label ticking for entries younger than a minute.
 */
using UnityEngine;
using System;

/// <summary>
///
/// This is the view for the widget, so this class allows
/// us to atleast display one notification and handle some basic
/// user input for that notification. It will be up to all individual
/// subclasses to provide specific presentations.
///
/// This suite is specifically for NotificationRequests that have
/// special cards, but it can be used for a normal card.
///
/// </summary>
public class NotificationsWidgetView : MonoBehaviour 
{
	GameView gameView;
	ButtonEventHandler _leftButton;
	ButtonEventHandler _rightButton;
	ButtonEventHandler _yesButton;
	ButtonEventHandler _noButton;
	UILabel _friendsNameLabel;
	UILabel _requestTypeLabel;
	UILabel _descriptionLabel;
	UILabel _issueTimeLabel;
	UITexture _image;
	GameObject _loadingCircle;

	/// <summary>
	/// This index is not clamped when the list shrinks, so GetNotificationModel can return null
	/// until a button press or ResetCurrentNotificationIndex moves it back into range.
	/// </summary>
	int _currentNotificationIndex;

	Texture defaultJungleTexture;

	public void ResetCurrentNotificationIndex(){
		_currentNotificationIndex = 0;
	}

	void Awake () 
	{
		gameView                   = FindObjectOfType<GameView>();
		defaultJungleTexture       = (Texture)Resources.Load("CallezaImage");

		_leftButton                = GameObject.Find("NotificationsWidgetLeftButton").GetComponent<ButtonEventHandler>();
		_rightButton               = GameObject.Find("NotificationsWidgetRightButton").GetComponent<ButtonEventHandler>();
		_yesButton                 = GameObject.Find("NotificationsWidgetYesButton").GetComponent<ButtonEventHandler>();
		_noButton                  = GameObject.Find("NotificationsWidgetNoButton").GetComponent<ButtonEventHandler>();
		_friendsNameLabel          = GameObject.Find("NotificationsWidgetNameLabel").GetComponent<UILabel>();
		_requestTypeLabel          = GameObject.Find("NotificationsWidgetTypeLabel").GetComponent<UILabel>();
		_descriptionLabel          = GameObject.Find("NotificationsWidgetDescriptionLabel").GetComponent<UILabel>();
		_issueTimeLabel            = GameObject.Find("NotificationsWidgetTimeLabel").GetComponent<UILabel>();
		_image                     = GameObject.Find("NotificationsWidgetImage").GetComponent<UITexture>();
		_loadingCircle			   = GameObject.Find("NotificationsWidgetLoadingCircle");

		gameView.RegisterNotificationsWidget(this);
	}
	
	void Start () 
	{
		_leftButton.Clicked    += () => {
			ShowPreviousNotification();
		};
		_rightButton.Clicked   += () => {
			ShowNextNotification();
		};

		// Hide ourselves if we have not notifications
		if (NotificationsManager.Instance.AllNotifications.Count == 0) {
			// SetActive(false) does not end this method, so the Yes and No handlers below are
			// still attached.
			gameObject.SetActive(false);
		}
		
		_yesButton.Clicked     += () => {
			// Accept and decline act on whichever index is shown when the button is clicked.
			NotificationsManager.Instance.AcceptNotificationAtIndex(_currentNotificationIndex);
		};
		_noButton.Clicked      += () => {
			NotificationsManager.Instance.DeclineNotificationAtIndex(_currentNotificationIndex);
		};
	}

	public void Show () 
	{
		gameObject.SetActive(true);
	}

	public void Hide () 
	{
		gameObject.SetActive(false);
	}

	// Display the next notification
	private void ShowNextNotification() {
		// Steps backward and wraps to the last entry, so with 3 notifications index 0 becomes 2.
		// With none, it becomes -1, and UpdateWidget then hides the widget.
		_currentNotificationIndex--;
		if (_currentNotificationIndex < 0) {
			_currentNotificationIndex = NotificationsManager.Instance.AllNotifications.Count - 1;
		}
		
		UpdateWidget();
	}
	
	// Display the previous notification
	private void ShowPreviousNotification() {
		// Steps forward and wraps to 0 past the last entry, so with 3 notifications index 2
		// becomes 0.
		_currentNotificationIndex++;
		if(_currentNotificationIndex >= NotificationsManager.Instance.AllNotifications.Count) {
			_currentNotificationIndex = 0;
		}
		
		UpdateWidget();
	}
	
	// Get the notification model for the index we should currently
	// be viewing
	private NotificationModel GetNotificationModel() {
		if (_currentNotificationIndex >= 0 &&
			_currentNotificationIndex < NotificationsManager.Instance.AllNotifications.Count)
		{
			return NotificationsManager.Instance.AllNotifications[_currentNotificationIndex];	
		}
		
		return null;
	}

	/// <summary>
	/// Picks the largest whole unit and rounds its fractional total. For example, 96 minutes gives
	/// TotalHours 1.6, which prints as "2 hours ago". A future IssueTime gives a negative span and
	/// falls through to the seconds branch.
	/// </summary>
	private string FormatIssueTime(DateTime time) {
		TimeSpan span = DateTime.Now - time;
		string str;
		if ((int)span.TotalDays > 0) {
			str = string.Format("{0:0} days ago", span.TotalDays);
		} else if ((int)span.TotalHours > 0) {
			str = string.Format("{0:0} hours ago", span.TotalHours);
		} else if ((int)span.TotalMinutes > 0) {
			str = string.Format("{0:0} minutes ago", span.TotalMinutes);
		} else {
			str = string.Format("{0:0} seconds ago", span.TotalSeconds);
		}
		
		return str;
	}

	private void UpdateWidgetTime() {
		if (GetNotificationModel() != null) {
			_issueTimeLabel.text = FormatIssueTime(GetNotificationModel().IssueTime);
		}
	}

	void FixedUpdate() {
		if (GetNotificationModel() != null) {
			// Only notifications under a minute old are refreshed here, so the seconds count
			// ticks; older labels keep the text UpdateWidget set.
			if ((DateTime.Now - GetNotificationModel().IssueTime).TotalSeconds < 60) {
				UpdateWidgetTime();
			}
		}
	}
	
	public void UpdateWidget () 
	{

		// Activates the widget only when notifications exist, then redraws the image, type, name,
		// boot value and age of the current one.
		if(NotificationsManager.Instance.AllNotifications.Count > 0){
			gameObject.SetActive(true);
			NotificationModel model = GetNotificationModel();
			if (model != null) {
				GetFacebookProfileImage(model.FacebookId);
				if(model.RequestType == NotificationModel.RequestTypes.GAME_REQUEST){
					_descriptionLabel.gameObject.SetActive(true);
					_requestTypeLabel.text  = "Game Request";
					_friendsNameLabel.text  = model.PlayerName;
					_descriptionLabel.text  = "Boot Value: " + model.BootValue.ToString();
					_issueTimeLabel.text    = FormatIssueTime(model.IssueTime);
				}else if(model.RequestType == NotificationModel.RequestTypes.FRIEND_REQUEST){
					_descriptionLabel.gameObject.SetActive(false);
					_requestTypeLabel.text  = "Friend Request";
					_friendsNameLabel.text  = model.PlayerName;
					_issueTimeLabel.text    = FormatIssueTime(model.IssueTime);
				}
			}	
		}else{
			gameObject.SetActive(false);
		}
	
	
	}

	/// <summary>
	/// Hides the image behind the loading circle until the FacebookHelper callback supplies the
	/// texture.
	/// </summary>
	public void GetFacebookProfileImage(long id){
		_loadingCircle.SetActive(true);
		_image.gameObject.SetActive(false);
		FacebookHelper.instance.GetFacebookProfileImage(id, delegate(Texture2D tex) 
		{
			_image.mainTexture = (Texture)tex;
			_loadingCircle.SetActive(false);
			_image.gameObject.SetActive(true);
		});
	}
}
