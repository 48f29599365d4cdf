using UnityEngine;
using TeenPatti.Network.Packets;

/// <summary>
/// 
/// Handles the chat aspect of the game.
/// 
/// </summary>
public class TeenPattiChatHandler : MonoBehaviour
{
	/// <summary>
	/// The keyboard instance.
	/// </summary>
	public TouchScreenKeyboard keyboard;

	private EventDispatcher eventDispatcher;
	private GameView gameView;
	private GameModel gameModel;
	private ChatHistoryPopupView chatHistoryPopup;
	private bool isKeyboardOpen = false;
	private string keyboardText = string.Empty;

	private void Awake()
	{
		eventDispatcher = FindObjectOfType<EventDispatcher>();
		gameView = FindObjectOfType<GameView>();
		gameModel = FindObjectOfType<GameModel>();
        chatHistoryPopup = FindObjectOfType<ChatHistoryPopupView>();
	}

	/// <summary>
	/// Opens the chat window.
	/// </summary>
	public void OpenChatWindow(bool isAddingPdm)
	{
		// Update polls the keyboard only while this flag is set.
		isKeyboardOpen = true;
		gameView.AudioPlayer.PlayAudio("Click", false);
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
	}

	public void Update()
	{
		if(isKeyboardOpen)
		{
			keyboardText = keyboard.text;

			// When the keyboard reports done without being cancelled, the current text is posted once
			// as the player's own message, and polling stops until the window is reopened.
			if(keyboard.done)
			{
				if(!keyboard.wasCanceled)
				{
					chatHistoryPopup.AddOwnPdmMessage(keyboardText);
				}
				isKeyboardOpen = false;
			}
		}
	}
}
