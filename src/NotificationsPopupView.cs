/*
 * Lists every notification from NotificationsManager.AllNotifications in an NGUI grid, one
 * NotificationBox prefab per entry, with Yes and No buttons that accept or decline by index
 * through the manager. Awake caches scene objects by name and loads resources. On every enable
 * after the first, UpdateView runs a coroutine that clears the grid, waits, repopulates and
 * repositions it. The popup hides itself on the close button, on Escape, or when a refill finds no
 * notifications.
 */
using UnityEngine;
using System.Collections;
using System;


public class NotificationsPopupView : PopupView {

	GameView gameView;
	GameObject _notificationItem;
	UIGrid _grid;
	ButtonEventHandler _closeButton;
	ThisPlayerView thisPlayerView;
	Texture defaultJungleTexture;
	/// <summary>
	/// Unity runs Awake before OnEnable, and this flag is still false on that first OnEnable, so
	/// the grid is only rebuilt on later re-enables.
	/// </summary>
	bool hasEnabledBefore;

	public void OnEnable(){
		if(hasEnabledBefore)
			UpdateView();
		hasEnabledBefore = true;
	}

	protected override void Awake () {
		base.Awake();
		gameView = GameObject.Find("GameView").GetComponent<GameView>();

		defaultJungleTexture = (Texture)Resources.Load("CallezaImage");
		_notificationItem = (GameObject)Resources.Load("Game/Notifications/NotificationBox");
		thisPlayerView   = FindObjectOfType<ThisPlayerView>();
		_closeButton     = GameObject.Find("NotificationsPopupCloseButton").GetComponent<ButtonEventHandler>();
		_grid            = GameObject.Find("NotificationsPopupScrollViewGrid").GetComponent<UIGrid>();

		// Make sure we don't see ourselves in our mirrored camera
		gameView.RemoveCameraFromScreen(this.gameObject);
	}

	public override void Hide ()
	{
		base.Hide ();
	}
	
	void Start () {
		_closeButton.Clicked += () => {
			Hide();
		};

	}

	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape)){
			Hide();
		}
	}
	
	private void CreateNotificationItem(NotificationModel notificationModel, int index){
		// Each call instantiates a new prefab under the grid and none are reused, so RefreshGridCo
		// must clear the old children first.
		GameObject notificationGameObject = NGUITools.AddChild(_grid.gameObject, _notificationItem);
		NotificationItem notificationItem = notificationGameObject.GetComponent<NotificationItem>();
		
		notificationItem.PlayerName.text        = notificationModel.PlayerName;

		notificationItem.ProfileImage.mainTexture = defaultJungleTexture;
		GetFacebookProfileImage(notificationModel.FacebookId, notificationItem.ProfileImage, notificationItem.ProfileLoadingImage);


		// Any other request type leaves RequestType and BootValue as the prefab sets them.
		if(notificationModel.RequestType == NotificationModel.RequestTypes.GAME_REQUEST){
			notificationItem.RequestType.text       = "Game Request";
			notificationItem.BootValue.text         = "Boot Value: " + notificationModel.BootValue.ToString();
			notificationItem.BootValue.gameObject.SetActive(true);
		}else if(notificationModel.RequestType == NotificationModel.RequestTypes.FRIEND_REQUEST){
			notificationItem.RequestType.text      = "Friend Request";
			notificationItem.BootValue.gameObject.SetActive(false);
		}
		notificationItem.Index = index;
		// The handlers read Index when clicked, so they act on the entry's position in
		// AllNotifications as of the last rebuild.
		notificationItem.YesButton.Clicked += () => {
			NotificationsManager.Instance.AcceptNotificationAtIndex(notificationItem.Index);
		};
		notificationItem.NoButton.Clicked  += () => {
			NotificationsManager.Instance.DeclineNotificationAtIndex(notificationItem.Index);
		};

	}

	private void PopulateRequestsPopup(){
		int count = 0;
		foreach(NotificationModel type in NotificationsManager.Instance.AllNotifications){
			CreateNotificationItem(type, count++);
		}
		if(NotificationsManager.Instance.AllNotifications.Count == 0){
			this.Hide();
		}
	}

	private void RespositionGrid() {
		_grid.Reposition();
	}

	private void ClearRequestsPopup() {
		foreach (Transform child in _grid.transform) {
			Destroy(child.gameObject);
		}
	}


	/// <summary>
	/// Running the coroutine on GameModel.instance means it does not depend on this popup's
	/// GameObject being active, and the requests label updates at once, before the grid is rebuilt.
	/// </summary>
	public void UpdateView(){
		//You need to get rid of the old and load in the new.
		GameModel.instance.StartCoroutine(RefreshGridCo());

		if(thisPlayerView != null){
			thisPlayerView.UpdateRequestsLabel();
		}

	}

	IEnumerator RefreshGridCo() {
		// Destroy only takes effect at the end of the frame, so the waits let old children
		// disappear before the grid is refilled and repositioned.
		ClearRequestsPopup();
		// This fixes a GRID Bug when we delete an item from the prefab
		yield return new WaitForFixedUpdate();
		PopulateRequestsPopup();
		// This fixes a GRID Bug when we delete an item from the prefab
		yield return new WaitForFixedUpdate();

		RespositionGrid();
	}

	/// <summary>
	/// Shows the loading sprite until the FacebookHelper callback supplies the texture, which then
	/// replaces the default set in CreateNotificationItem.
	/// </summary>
	public void GetFacebookProfileImage(long id,UITexture profileImage, UISprite profileLoadingImage){
		profileLoadingImage.gameObject.SetActive(true);
		profileImage.gameObject.SetActive(false);

		FacebookHelper.instance.GetFacebookProfileImage(id, delegate(Texture2D tex) 
		{
			profileImage.mainTexture = (Texture)tex;
			profileLoadingImage.gameObject.SetActive(false);
			profileImage.gameObject.SetActive(true);
		});
	}
}
