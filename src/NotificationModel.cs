/*
 * Represents one pending game or friend request with its sender and issue time, and supplies a
 * comparer that orders such requests newest first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NotificationModel 
{
	public enum RequestTypes
	{
		GAME_REQUEST,FRIEND_REQUEST
	}

	public RequestTypes RequestType;
	public long TableId;
	public long RequesterId;
	public long FacebookId;
	public int BootValue;
	public string PlayerName;
	public DateTime IssueTime;

	public NotificationModel(long tableId, int bootValue, long requesterId, long facebookId, string playerName, DateTime issueTime)
	{
		RequestType = RequestTypes.GAME_REQUEST;
		TableId = tableId;
		BootValue = bootValue;
		RequesterId = requesterId;
		FacebookId = facebookId;
		PlayerName = playerName;
		IssueTime =issueTime;
	}

	/// <summary>
	/// Friend requests leave TableId and BootValue at their default of zero.
	/// </summary>
	public NotificationModel(long requesterId, long facebookId, string playerName, DateTime issueTime)
	{
		RequestType = RequestTypes.FRIEND_REQUEST;
		RequesterId = requesterId;
		FacebookId = facebookId;
		PlayerName = playerName;
		IssueTime = issueTime;
	}

	public class NotificationModelSortByIssueTime : IComparer<NotificationModel>
	{
		public DateTime IssueTime{ get; set; }
		/// <summary>
		/// Inverts DateTime.Compare so that later issue times sort first: a later request comes
		/// before an earlier one.
		/// </summary>
		public int Compare(NotificationModel model1, NotificationModel model2)
		{
			int b = DateTime.Compare(model1.IssueTime, model2.IssueTime);
			if (b<0) return 1;
			else if (b==0) return 0;
			else return -1;
		}
	}
	
}
