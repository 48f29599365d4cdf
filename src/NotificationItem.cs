/*
 * Holds inspector-assigned references to the labels, images and yes/no buttons of one notification
 * row, plus an Index.
 */
using System;
using UnityEngine;


public class NotificationItem : MonoBehaviour
{
	public int Index = 0;
	public UISprite ProfileLoadingImage;
	public UITexture ProfileImage;
	public UILabel RequestType;
	public UILabel PlayerName;
	public UILabel BootValue;
	public UILabel IssueTime;
	public ButtonEventHandler YesButton;
	public ButtonEventHandler NoButton;
}
