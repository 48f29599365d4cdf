/*
 * Keeps the list of pending game and friend requests shown to the player. Requests arrive through
 * EventDispatcher events and become NotificationModel entries, with names and Facebook ids looked
 * up among the player's friends. Every change re-sorts the list newest first and asks GameView to
 * redraw. Accepting or declining an entry sends the answer back through EventDispatcher and
 * removes the entry.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TeenPatti.Network.Packets;

public class NotificationsManager : MonoBehaviour
{
	public static NotificationsManager Instance = null;
	
	public List<NotificationModel> AllNotifications
	{
		get { return _notificationsList; }
	}

	public static int TestSenderId;
	private GameModel _gameModel;
	private EventDispatcher _eventDispatcher;
	private GameView _gameView;
	private List<NotificationModel> _notificationsList = new List<NotificationModel>();
	
	/// <summary>
	/// The index addresses the list in its current sorted order, as left by the last
	/// UpdateNotifications call.
	/// </summary>
	public void AcceptNotificationAtIndex(int index)
	{
		if (_notificationsList[index].RequestType == NotificationModel.RequestTypes.GAME_REQUEST)
		{
			_eventDispatcher.AcceptGameRequest(true, _notificationsList[index].TableId, _notificationsList[index].RequesterId, _notificationsList[index].BootValue);
		}
		else if (_notificationsList[index].RequestType == NotificationModel.RequestTypes.FRIEND_REQUEST)
		{
			_eventDispatcher.AcceptFriendRequest(true, _notificationsList[index].RequesterId);
		}
		RemoveNotificationAtIndex(index);
	}

	public void DeclineNotificationAtIndex(int index)
	{
		if (_notificationsList[index].RequestType == NotificationModel.RequestTypes.GAME_REQUEST)
		{
			_eventDispatcher.AcceptGameRequest(false, _notificationsList[index].TableId, _notificationsList[index].RequesterId, _notificationsList[index].BootValue);
		}
		else if (_notificationsList[index].RequestType == NotificationModel.RequestTypes.FRIEND_REQUEST)
		{
			_eventDispatcher.AcceptFriendRequest(false, _notificationsList[index].RequesterId);
		}
		RemoveNotificationAtIndex(index);
	}
	
	/// <summary>
	/// Removal goes through UpdateNotifications, so the view is redrawn from the re-sorted list.
	/// </summary>
	private void RemoveNotificationAtIndex(int index)
	{
		_notificationsList.RemoveAt(index); 
		UpdateNotifications();
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Expects scene objects named GameView and EventDispatcher, and a GameModel, to exist when
		// this Awake runs.
		Instance = this;
		_gameModel =  GameObject.FindObjectOfType<GameModel>();
		_gameView =  GameObject.Find("GameView").GetComponent<GameView>();
		_eventDispatcher = GameObject.Find("EventDispatcher").GetComponent<EventDispatcher>();
		_eventDispatcher.ReceivedGameRequestEvent += OnReceivedGameRequest;
		_eventDispatcher.ReceivedFriendRequestEvent += OnReceivedFriendRequest;
	}
	
	private void UpdateNotifications()
	{
		SortNotificationsByIssueTime();
		_gameView.UpdateNotifications();			
	}
	
	private long GetFacebookIdFromUniqueId(long uniqueId)
	{
		foreach(KeyValuePair<long, FriendData> friend in _gameModel.ThisPlayer.Friends)
		{
			if (uniqueId == friend.Value.UniqueId)
			{
				return friend.Value.friendFacebookId;
			}
		}
		// -1 marks a requester who is not found among the player's friends.
		return -1;
	}

	private string GetUsernameFromUniqueId(long uniqueId)
	{
		foreach(FriendData friend in _gameModel.ThisPlayer.Friends.Values)
		{
			if (uniqueId == friend.UniqueId)
			{
				return friend.friendUserName;
			}
		}
		return string.Empty;
	}

	void OnReceivedGameRequest(GameRequest[] gameRequests)
	{
		StartCoroutine(DelayOnReceivedGameRequestCo(gameRequests));
	}

	IEnumerator DelayOnReceivedGameRequestCo(GameRequest[] gameRequests)
	{
		yield return new WaitForSeconds(1f);
		bool updateNotifications = false;
		foreach (GameRequest gr in gameRequests)
		{
			long requesterId = gr.requesterId;
			long tableId = gr.tableId;
			int bootValue = gr.boot;
			// Names and Facebook ids come from the friends list, so a sender who is not a friend
			// shows an empty name and id -1.
			var facebookId = GetFacebookIdFromUniqueId(requesterId);
			var username = GetUsernameFromUniqueId(requesterId);

			// Any existing entry from the same requester, game or friend, is dropped first, so
			// each sender keeps only its newest game request; i-- revisits the element that
			// shifted into the removed slot.
			for (int i = 0; i < _notificationsList.Count; i++)
			{
				if (_notificationsList[i].RequesterId == gr.requesterId)
				{
					_notificationsList.Remove(_notificationsList[i]);
					i--;
				}
			}
			
			_notificationsList.Add(new NotificationModel(tableId, bootValue, requesterId, facebookId, username, DateTime.Now));
			updateNotifications = true;
		}
		if (updateNotifications)
		{
			UpdateNotifications();
		}		
	}

	void OnReceivedFriendRequest(params FriendData[] requests)
	{
		foreach (FriendData fr in requests)
		{
			// Friend requests are appended without removing earlier entries from the same sender.
			_notificationsList.Add(new NotificationModel(fr.friendId, fr.friendFacebookId, fr.friendUserName, DateTime.Now));
		}
		UpdateNotifications();
	}
	
	void SortNotificationsByIssueTime()
	{
		// A new comparer is created for each sort; the newest issue time ends up at index 0.
		_notificationsList.Sort(new NotificationModel.NotificationModelSortByIssueTime());
	}
}
