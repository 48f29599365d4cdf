/*
 * Shows one notification pop-up at a time, using the server group for ADMIN style and the client
 * group for every other style. While a pop-up is showing, further requests are stored as closures
 * and replayed one by one as each pop-up finishes. Each pop-up grows open, stays for a fixed
 * number of seconds, then shrinks closed inside a coroutine. Tapping the background runs the
 * linked client action, if any, and hides the group early.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using TeenPatti.Notification;

public class GameNotificationPopupView : MonoBehaviour
{
	const int SERVER_WAIT_TIME = 7;
	const int CLIENT_WAIT_TIME = 5;

	public static GameNotificationPopupView instance = null;

	private GameView gameView = null;
	private GameObject group_server = null;
	private GameObject group_client = null;
	private UILabel label_clientMessage = null;
	private UILabel label_serverTitle = null;
	private UILabel label_serverMessage = null;

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	private List<string> messageQueue = new List<string>();
	private bool isShowingMessage = false;

	private List<Action> queuedActions = new List<Action>();

	void Awake()
	{
		instance = this;
		
		gameView = FindObjectOfType<GameView>();

		this.group_server = transform.FindChild( "Group_Server" ).gameObject;
		this.group_client = transform.FindChild( "Group_Client" ).gameObject;
		this.label_clientMessage = transform.FindChild( "Group_Client/Label_Message" ).GetComponent<UILabel>();
		this.label_serverTitle = transform.FindChild( "Group_Server/Label_Title" ).GetComponent<UILabel>();
		this.label_serverMessage = transform.FindChild( "Group_Server/Label_Message" ).GetComponent<UILabel>();
	}

	public void ShowNotification( string title, string message, NotificationStyle style = NotificationStyle.NORMAL, ClientActionLinkInfo link = null )
	{
		if (this.isShowingMessage) {
			this.queuedActions.Add( () => { ShowNotification(title, message, style, link); } );
			return;
		}

		// Runs on GameModel's MonoBehaviour, so the animation keeps going even if this object's
		// own coroutines would stop. StartCoroutine sets isShowingMessage at once, before
		// returning.
		GameModel.instance.StartCoroutine( ShowMessagesCo(title, message, style, link) );
	}

	IEnumerator ShowMessagesCo( string title, string message, NotificationStyle style, ClientActionLinkInfo link )
	{
		this.isShowingMessage = true;

		GameObject targetGroup = ( style == NotificationStyle.ADMIN ? this.group_server : this.group_client );

		targetGroup.SetActive( true );

		// A new handler is added for each pop-up and destroyed on tap or when the pop-up closes.
		ButtonEventHandler handler = this.transform.FindChild( "Group_"+(style == NotificationStyle.ADMIN ? "Server" : "Client")+"/Sprite_Background" ).gameObject.AddComponent<ButtonEventHandler>();
		handler.Clicked += delegate {
			if (link != null) {
				this.gameView.GetClientAction( link ).Invoke();
			}
			targetGroup.SetActive( false );
			Destroy( handler );
		};

		//Show Global Notification Pop-up
		if (style == NotificationStyle.ADMIN) {
			label_serverTitle.text = title;
			label_serverMessage.text = message;
		} else {
			label_clientMessage.text = message;
		}

		// Equals 1/12, so the 12 steps below change the y scale by exactly 1 in total. The group
		// should therefore start with a y scale of 0.
		float increment = 1f / 3f / 4f;

		for( int i = 0; i < 12; i++ )
		{
			targetGroup.transform.localScale += new Vector3( 0, increment, 0 );
			yield return new WaitForFixedUpdate();
		}
		// Holds for 7 seconds for ADMIN pop-ups and 5 seconds for the rest, in scaled game time.
		yield return new WaitForSeconds( style == NotificationStyle.ADMIN ? SERVER_WAIT_TIME : CLIENT_WAIT_TIME );
		for( int i = 0; i < 12; i++ )
		{
			targetGroup.transform.localScale -= new Vector3( 0, increment, 0 );
			yield return new WaitForFixedUpdate();
		}

		// Unity's overloaded null check is true here if a tap already destroyed the handler, which
		// stops a second Destroy call.
		if (handler != null) {
			Destroy( handler );
		}

		this.isShowingMessage = false;

		if (this.queuedActions.Count > 0) {
		    // The replayed call starts the next coroutine and sets isShowingMessage at once, so
		    // removing index 0 afterwards drops exactly the closure that just ran.
		    this.queuedActions[0].Invoke();
			this.queuedActions.RemoveAt( 0 );
		}
	}
}
