/*
 * Shows queued messages one at a time in a bubble, 2.3 seconds each. ShowMessage appends to a
 * list; if nothing is showing, a coroutine displays the message, waits, removes it, then restarts
 * for the next entry or hides the bubble once the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DealerChatBubble : MonoBehaviour
{
    private UISprite bubbleSprite;
    private UILabel messageLabel;

    private bool isShowingMessage;

    private List<string> messageQueue = new List<string>(); 

	// Use this for initialization
	private void Awake ()
	{
	    bubbleSprite = this.GetComponentInChildren<UISprite>();
        messageLabel = this.GetComponentInChildren<UILabel>();
	}

    public void ShowMessage(string message)
    {
        AddToQueue(message);
    }

    private void AddToQueue(string message)
    {

        
        messageQueue.Add(message);

        if (!isShowingMessage)
            GameModel.instance.StartCoroutine(ShowMessageCo(message));
    }

    private IEnumerator ShowMessageCo(string message)
    {
        isShowingMessage = true;    

        messageLabel.text = message;
        bubbleSprite.enabled = true;
        messageLabel.enabled = true;

        yield return new WaitForSeconds(2.3f);

        messageQueue.Remove(message);

        if (messageQueue.Count > 0)
            GameModel.instance.StartCoroutine(ShowMessageCo(messageQueue[0]));
        else
            HideMessageBubble();
    }

    private void HideMessageBubble()
    {
        bubbleSprite.enabled = false;
        messageLabel.enabled = false;
        isShowingMessage = false;
    }
}
