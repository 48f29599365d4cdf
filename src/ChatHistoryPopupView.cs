/*
 * Runs the chat popup: it sends typed text or quick messages (PDMs) either to the whole table or
 * privately to one seat, and shows the received chat history. The PDM list holds the player's own
 * messages loaded from PlayerPrefs followed by a fixed preset list; each becomes a button whose
 * click sends its text. A list of chat targets, a public entry plus every other seated player, is
 * rebuilt on Show and every five seconds. The target chosen by name decides whether
 * EventDispatcher sends public or private chat. Typed sends have a three second cooldown, and
 * every send hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using TeenPatti.Network.Packets;
using UnityEngine;

public class ChatHistoryPopupView : PopupView
{
    /// <summary>
    /// Seconds between rebuilds of chatPlayerList in FixedUpdate.
    /// </summary>
    private const int TIME_BETWEEN_UPDATING_CHAT_PLAYERS = 5;
    /// <summary>
    /// Seconds after a send before the send button works again.
    /// </summary>
    private const int DELAY_BETWEEN_CHAT = 3;
    
    private GameModel gameModel;
    private GameView gameView;
    private EventDispatcher eventDispatcher;
    
    private ButtonEventHandler button_send;
    private ButtonEventHandler button_back;
    private ButtonEventHandler button_addOwnPdm;
    private UIInput input_chatText;
    private UIGrid grid_history;
    private UIScrollView scrollview_history;

    private Vector3 pdmScrollviewPosition;
    private Vector3 pdmScrollviewScale;

    private GameObject prefab_chatObject;
    /// <summary>
    /// Chat targets. SetupChatPlayers puts the public entry with seat -1 first, then one entry per
    /// other player at the table.
    /// </summary>
    private List<ChatPlayerContainer> chatPlayerList = new List<ChatPlayerContainer>();
    private bool hasUpdatedChatPlayers;

    /// <summary>
    /// Static, so the history text is shared by all instances and kept from one popup to the next
    /// until something clears it.
    /// </summary>
    public static List<string> AllMessages = new List<string>();

    private class ChatPlayerContainer
    {
        public string Name;
        public int SeatId;
        public ChatPlayerContainer(string name, int seatId)
        {
            Name = name;
            SeatId = seatId;
        }
    }

    private GameObject prefab_pdmObject;
    private UIGrid grid_pdms;
    private UIScrollView scrollview_pdms;
    private List<string> pdmsList = new List<string>();

    private List<string> presetPdms = new List<string>() 
    { "Play Fast", 
        "Nice game", 
        "Well played!",
        "Hi all!",
        "Yahh!!",
        "Yes!!!",
        "Thanks!!",
        "I love teen patti three cards poker",
        "Please play blind",
        "I love the dealer",
        "It's your day today."
    };

    /// <summary>
    /// Runtime PDMs are named by counting down from here: 9999, 9998 and so on.
    /// </summary>
    private int pdmNameInt = 9999;

    private bool hasEnabledBefore;

    private void Awake()
    {
        base.Awake();
        gameModel = (GameModel)Object.FindObjectOfType(typeof(GameModel));
        gameView = (GameView)Object.FindObjectOfType(typeof(GameView));
        eventDispatcher = (EventDispatcher)Object.FindObjectOfType(typeof(EventDispatcher));
        chatHandler = (TeenPattiChatHandler)Object.FindObjectOfType(typeof(TeenPattiChatHandler));
        
        button_send = transform.FindChild("Group_ChatBar/Button_Send").GetComponent<ButtonEventHandler>();
        button_back = transform.FindChild("Group_ChatBar/Button_Back").GetComponent<ButtonEventHandler>();
        button_addOwnPdm = transform.FindChild("Group_Pdms/Button_AddNewPdms").GetComponent<ButtonEventHandler>();
        input_chatText = transform.FindChild("Group_ChatBar/Input_ChatText").GetComponent<UIInput>();
        grid_history = transform.FindChild("Group_History/Scrollview_History/Grid_History").GetComponent<UIGrid>();
        scrollview_history = transform.FindChild("Group_History/Scrollview_History").GetComponent<UIScrollView>();

        grid_pdms = transform.FindChild("Group_Pdms/Scrollview_Pdms/Grid_Pdms").GetComponent<UIGrid>();
        scrollview_pdms = transform.FindChild("Group_Pdms/Scrollview_Pdms").GetComponent<UIScrollView>();
        pdmScrollviewPosition = scrollview_pdms.transform.localPosition;
        pdmScrollviewScale = scrollview_pdms.transform.localScale;

        prefab_chatObject = (GameObject)Resources.Load("Game/Chat/Group_ChatObject");
        prefab_pdmObject = (GameObject)Resources.Load("Game/Chat/Group_PdmObject");

        // Loading here, before Start builds the grid, puts both the saved and the preset messages
        // in pdmsList before any buttons are made.
        LoadSavedPdms();
    }

    private void OnEnable()
    {
        // The first enable is skipped. Later enables re-lay out both grids, which may have changed
        // while the popup was hidden.
        if (hasEnabledBefore)
        {
            RepositionPdmGrid();
            RepositionChatHistoryGrid();
        }
        hasEnabledBefore = true;
    }

    private void LoadSavedPdms()
    {
        if (PlayerPrefs.HasKey("PersonalPdmMessages"))
        {
            string pdms = PlayerPrefs.GetString("PersonalPdmMessages");
            // Saved messages are split on the "<-,|,->" separator that SavePdm writes between
            // them.
            string[] tempList = Helper.SplitString(pdms, "<-,|,->", false);
            foreach (string pdmMessage in tempList)
            {
                pdmsList.Add(pdmMessage);
            }
        }

        // Presets are appended after the saved ones, so the limit in AddOwnPdmMessage counts them
        // too.
        foreach (var pdm in presetPdms)
        {
            pdmsList.Add(pdm);
        }
    }

    private void SavePdm(string message)
    {
        if (PlayerPrefs.HasKey("PersonalPdmMessages"))
        {
            string savedPdms = PlayerPrefs.GetString("PersonalPdmMessages");
            // Appends with a separator. The first message is stored alone, so the string never
            // starts with a separator.
            savedPdms += "<-,|,->" + message;
            PlayerPrefs.SetString("PersonalPdmMessages", savedPdms);
        }
        else
        {
            PlayerPrefs.SetString("PersonalPdmMessages", message);
        }
    }

    /// <summary>
    /// Time.time after which the send button works again. It starts at zero, so the first send goes
    /// through at once.
    /// </summary>
    private float chatSpamTimerReload;
    private float updateChatPlayersTimer;
    /// <summary>
    /// Name of the chosen target, matched against chatPlayerList names.
    /// </summary>
    private string currentChatPlayer;
    private TeenPattiChatHandler chatHandler;

    private void Start()
    {
        button_send.Clicked +=
            delegate
            {
                // Empty input, or a send within the cooldown, is ignored. E.g. a send at 10.0
                // seconds blocks the button until after 13.0.
                if (input_chatText.value.Length > 0 && chatSpamTimerReload < Time.time)
                {
                    // A seat below zero, from the public entry or a name not in the list, means
                    // public chat.
                    int seatIdToSendMessageTo = GetSeatIdOfChatPlayer();
                    if (seatIdToSendMessageTo < 0)
                    {
                        eventDispatcher.SendChat(input_chatText.value);
                    }
                    else
                    {
                        // The seat id is narrowed to a byte for the private chat call.
                        eventDispatcher.SendPrivateChat(input_chatText.value, (byte)seatIdToSendMessageTo);
                    }
                    input_chatText.value = string.Empty;
                    chatSpamTimerReload = Time.time + DELAY_BETWEEN_CHAT;
                    Hide();
                }
            };

        button_addOwnPdm.Clicked += delegate
        {
            chatHandler.OpenChatWindow(true);
        };

        button_back.Clicked +=
            delegate
            {
                Hide();
            };

        // Built once here; later PDMs are added one at a time by AddPdmToGrid.
        PopulatePdmsList();

        // Starts hidden once the handlers are in place.
        Hide();
    }

    public void Show(string privateChatName)
    {
        base.Show();
        // The target list is rebuilt on each Show so privateChatName can be matched against the
        // current players.
        SetupChatPlayers(privateChatName);
    }

    public void ClearChatHistory()
    {
        // Only the grid is emptied; AllMessages keeps its entries.
        foreach (Transform child in grid_history.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private int GetSeatIdOfChatPlayer()
    {
        for (int i = 0; i < chatPlayerList.Count; i++)
        {
            // String.Equals returns false for a null argument, so a null target name falls through
            // to -1.
            if (chatPlayerList[i].Name.Equals(currentChatPlayer))
            {
                return chatPlayerList[i].SeatId;
            }
        }
        return -1;
    }

    private void PopulatePdmsList()
    {
        foreach (var s in pdmsList)
        {
            GameObject pdmMessage = NGUITools.AddChild(grid_pdms.gameObject, prefab_pdmObject);
            // A per-iteration copy, so each click handler sends its own message text.
            string localPdm = s;
            // Every loaded PDM shares this name, while runtime ones get numbers from pdmNameInt.
            pdmMessage.name = "z";
            pdmMessage.transform.localScale = Vector3.one;
            pdmMessage.GetComponentInChildren<UILabel>().text = localPdm;
            pdmMessage.GetComponentInChildren<ButtonEventHandler>().Clicked +=
                delegate
                {
                    int seatIdToSendMessageTo = GetSeatIdOfChatPlayer();
                    if (seatIdToSendMessageTo < 0)
                    {
                        gameView.SentChatMessage();
                        eventDispatcher.SendChat(localPdm);
                    }
                    else
                    {
                        gameView.SentChatMessage();
                        eventDispatcher.SendPrivateChat(localPdm, (byte)seatIdToSendMessageTo);
                    }
                    input_chatText.value = string.Empty;
                    Hide();
                    chatSpamTimerReload = Time.time + DELAY_BETWEEN_CHAT;
                };
        }
        RepositionPdmGrid();
    }

    private void FixedUpdate()
    {
        // The timer starts at zero, so the first fixed update builds the list. After that it runs
        // every five seconds and keeps the chosen target by name.
        if (updateChatPlayersTimer < Time.time)
        {
            SetupChatPlayers(currentChatPlayer);
            updateChatPlayersTimer = Time.time + TIME_BETWEEN_UPDATING_CHAT_PLAYERS;
        }
    }

    private void Update() 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
    }

    public void SetupChatPlayers(string privateChatName)
    {
        chatPlayerList.Clear();
        chatPlayerList.Add(new ChatPlayerContainer("PUBLIC", -1));
        foreach (PlayerModel player in gameModel.Table.Players)
        {
            // The local player is left out by uniqueId, so the list never offers private chat with
            // oneself.
            if (player.PlayerInfo.uniqueId != gameModel.ThisPlayer.PlayerInfo.uniqueId)
            {
                chatPlayerList.Add(new ChatPlayerContainer((string)player.PlayerInfo.userName, (int)player.SeatId));
            }
        }
        currentChatPlayer = privateChatName;
    }

    public void AddOwnPdmMessage(string message)
    {
        if (message.Length > 0)
        {
            // The limit counts presets too. With the eleven presets and no saved messages, twenty
            // more can be added before the count reaches 31.
            if (pdmsList.Count < 31)
            {
                // Saved to PlayerPrefs at once, so LoadSavedPdms finds it next time.
                SavePdm(message);
                pdmsList.Add(message);
                AddPdmToGrid(message);
            }
            else
            {
                gameView.ShowGenericError("Unable to add PDM", "Sorry, you cannot add anymore PDM's.", false, null);
            }
        }
    }

    private void AddPdmToGrid(string message)
    {
        GameObject pdmMessage = NGUITools.AddChild(grid_pdms.gameObject, prefab_pdmObject);
        pdmMessage.name = (pdmNameInt--).ToString();
        pdmMessage.transform.localScale = Vector3.one;
        pdmMessage.GetComponentInChildren<UILabel>().text = message;
        // Sends the same way as the loaded PDM buttons.
        pdmMessage.GetComponentInChildren<ButtonEventHandler>().Clicked += 
            delegate 
        {
            int seatIdToSendMessageTo = GetSeatIdOfChatPlayer();
            if (seatIdToSendMessageTo < 0)
            {
                gameView.SentChatMessage();
                eventDispatcher.SendChat(message);
            }
            else
            {
                gameView.SentChatMessage();
                eventDispatcher.SendPrivateChat(message, (byte)seatIdToSendMessageTo);
            }
            input_chatText.value = string.Empty;
            Hide();
            chatSpamTimerReload = Time.time + DELAY_BETWEEN_CHAT;
        };
        RepositionPdmGrid();
    }

    public void AddMessageToChatHistory(string message, bool isPublic)
    {
        // Recorded in the static list before its grid entry is made.
        AllMessages.Add(message);
        AddMessageToGrid(message, isPublic);
    }

    private void AddMessageToGrid(string message, bool isPublic)
    {
        ChatObjectMono chatObject = NGUITools.AddChild(grid_history.gameObject, prefab_chatObject).GetComponent<ChatObjectMono>();
        chatObject.transform.localScale = Vector3.one;
        chatObject.SetMessage(message, isPublic);
        RepositionChatHistoryGrid();
    }

    private void RepositionPdmGrid()
    {
        // Started on the GameModel instance, so it runs even while this popup is inactive.
        GameModel.instance.StartCoroutine(RepositionPdmGridCo());
    }

    private IEnumerator RepositionPdmGridCo()
    {
        // Each step waits a fixed update, so the scroll view resets before the grid lays out its
        // children.
        yield return new WaitForFixedUpdate();
        scrollview_pdms.ResetPosition();
        yield return new WaitForFixedUpdate();
        grid_pdms.Reposition();
    }

    private void RepositionChatHistoryGrid()
    {
        GameModel.instance.StartCoroutine(RepositionChatHistoryGridCo());
    }

    private IEnumerator RepositionChatHistoryGridCo()
    {
        yield return new WaitForFixedUpdate();
        scrollview_history.ResetPosition();
        yield return new WaitForFixedUpdate();
        // Same two-step wait as the PDM grid, applied to the history grid after each added
        // message.
        grid_history.Reposition();
    }
}
