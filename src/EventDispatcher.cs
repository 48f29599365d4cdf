using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TeenPatti.Network.Packets;
using TeenPatti.Network;
using TeenPatti.Notification;
using TeenPatti.Leaderboard;
using TeenPatti.Table;
using TeenPatti.Game;
using TeenPatti.Util;

/// <summary>
/// An object that is responsible for managing the communications between the client (Unity game) 
/// and the server. There can be more than one EventDispacher, implementing the functions in order
/// to communicate with different sources of varying data (e.g. local input, file loading, network).
/// 
/// Events
/// ------------------
/// The EventDispatcher has a list of C# events, which can be subscribed to with a callback. A single
/// event can have multiple subscribers, and when raising an event all subscribers will receive the 
/// call.
/// 
/// Input Functions
/// ---------------
/// These functions are what should be called in Unity (either from the editor or from UI objects),
/// in order to make actions in the server.
/// 
///     Login()     --- Log in
///     Move(bet)   --- Gameplay action to make a move this turn
///     SideShowRequest() --- Request a side show with the player to the right
///     ShowDownRequest() --- Request to show your hand and end the game
///     
///     Pack()                      --- Fold your hand
/// 
/// </summary>
public abstract class EventDispatcher : MonoBehaviour
{
    #region Events
		
    // These events are abstract and implemented in the child class, and triggered when the 
    // corresponding event has been received from server.

    /// <summary>
    /// Connection has (been) lost
    /// </summary>
    public abstract event ConnectionLostEventDelegate ConnectionLostEvent;    
    public abstract event LoginEventDelegate LoginEvent;                // Received login confirmation from server.
    public abstract event JoinTableEventDelegate JoinTableEvent;        // Received join table confirmation from server.
    public abstract event GoToLobbyEventDelegate GoToLobbyEvent;        // Returning to the lobby
    public abstract event QuickPlayEventDelegate QuickPlayEvent;        // Received Quickplay confirmation from server.
    public abstract event TableListUpdateEventDelegate TableListUpdateEvent;   // Received table list update from server
    public abstract event TurnPlayedEventDelegate TurnPlayedEvent;      // Player has played a turn (bet, call, pack, etc)
    public abstract event CalledShowEventDelegate CalledShowEvent;      // Some player has showed
    public abstract event CalledBetEventDelegate CalledBetEvent;        // Some player has updated bet
    public abstract event TurnBeginEventDelegate TurnBeginEvent;        // Notification that it is some player's turn
    public abstract event RoundBeginEventDelegate RoundBeginEvent;      // Notification that round begins now
    public abstract event WinnerDeclaredEventDelegate WinnerDeclaredEvent;  // Called when winner is declared
    public abstract event LoserDeclaredEventDelegate LoserDeclaredEvent;    // Called when some player has lost
    public abstract event UpdateHandEventDelegate UpdateHandEvent;      // Update the hand of some player
    /// <summary>
    /// Subscribers should check executeInstantly before playing any pot animation.
    /// </summary>
    public abstract event PotEventDelegate PotEvent;					// Event for updating pot (possibly distributing it)
    /// <summary>
    /// Raised when a side show is asked for, with the requesting seat and the target seat.
    /// </summary>
    public abstract event SideShowRequestEventDelegate SideShowRequestEvent;
    public abstract event SideShowResponseEventDelegate SideShowResponseEvent;
    public abstract event PackEventDelegate PackEvent;                  // Some player has packed
    public abstract event SeeCardEventDelegate SeeCardEvent;            // Some player has seen the cards
    public abstract event ResetGameEventDelegate ResetGameEvent;        // Reset the game
    public abstract event LeaveSeatEventDelegate LeaveSeatEvent;        // Some player left their seat
    public abstract event UpdatePlayerModelEventDelegate UpdatePlayerModelEvent;       // Player has received an update to the PlayerModel
    public abstract event UpdatePlayerStatusEventDelegate UpdatePlayerStatusEvent;     // Player has updated their status
    public abstract event OnJoinedNewTableEventDelegate OnJoinedNewTableEvent;         // New table has been successfully joined.
    public abstract event DealerChatEventDelegate DealerChatEvent;      // Dealer has chatted
    public abstract event KickOutEventDelegate KickOutEvent;            // Kicked out from the server
    public abstract event PingEventDelegate PingEvent;                  // Ping to check network status
    public abstract event LogoutEventDelegate LogoutEvent;              // Receive a logout event from the server, meaning we must log out
    public abstract event ThemeChangedEventDelegate ThemeChangedEvent;  // Someone has changed theme
    public abstract event LeaderboardEventDelegate LeaderboardEvent;    // Received leaderboard
    public abstract event ChatEventDelegate ChatEvent;                  // Received chat
    public abstract event ReceivedGameRequestEventDelegate ReceivedGameRequestEvent;    // Received game requests
    public abstract event ReceivedFriendRequestEventDelegate ReceivedFriendRequestEvent;// Received friend requests
    public abstract event ProfileEventDelegate ProfileEvent;
    /// <summary>
    /// Has no arguments; subscribers must read the new chip count from the player model.
    /// </summary>
    public abstract event UpdatedChipsEvent UpdatedChips;
    /// <summary>
    /// Has no arguments, in the same way as UpdatedChips.
    /// </summary>
    public abstract event UpdatedGoldEvent UpdatedGold;

    #region avatar, themes and gifts lists
    /// <summary>
    /// Avatars list event
    /// </summary>
    public abstract event System.Action<AvatarPacketData[]> OnAvatarsListReceived;
    /// <summary>
    /// Themes list event
    /// </summary>
    public abstract event System.Action<ThemePacketData[]> OnThemesListReceived;

    /// <summary>
    /// History of private tables and their session information
    /// </summary>
    public abstract event System.Action<PrivateTablePacketData[]> OnPrivateTablesListReceived;

    /// <summary>
    /// Gifts config event
    /// </summary>
    public abstract event System.Action<GiftTemplatePacketData[]> OnGiftsConfigReceived;

    /// <summary>
    /// Dealers list event
    /// </summary>
    public abstract event System.Action<DealerTemplatePacketData[]> OnDealersTemplatesReceived;

    /// <summary>
    /// Experience levels data event
    /// </summary>
    public abstract event System.Action<LevelTemplatePacketData[], int> OnLevelDataReceived;
    #endregion
    /// <summary>
    /// Purchase avatar event
    /// </summary>
    public abstract event System.Action<int> OnAvatarPurchased;
    /// <summary>
    /// Purchase theme event
    /// </summary>
    public abstract event System.Action<int> OnThemePurchasedEvent;
    /// <summary>
    /// Purchases list event
    /// </summary>
    public abstract event ReceivedPurchasesEventDelegate ReceivedPurchasesEvent;
    /// <summary>
    /// Sales list event
    /// </summary>
    public abstract event ReceivedSalesEventDelegate ReceivedSalesEvent;
    /// <summary>
    /// link carries the client action attached to the notification.
    /// </summary>
    public abstract event ReceivedNotificationFromServerDelegate ReceivedNotificationFromServer;
    /// <summary>
    /// Has no arguments; subscribers must read the new level from the player data.
    /// </summary>
    public abstract event System.Action OnLeveledUp;
    /// <summary>
    /// The generic popup event
    /// </summary>
    public abstract event ReceivedGenericPopupDelegate ReceivedGenericPopup;

    /// <summary>
    /// Event which is fired when the data for the target user to see the profile of is received.
    /// </summary>
    public abstract event System.Action OnPlayerInfoLoaded;

    /// <summary>
    /// The country code registered for the player.
    /// </summary>
    /// <value>The country code.</value>
    public abstract CountryCode CountryCode { get; set; }
    #endregion

    #region Input Functions
    /// <summary>
    /// Read only by implementations; it is used together with LoginWithTestUserId.
    /// </summary>
    public string TestUserId;
    /// <summary>
    /// Defaults to false, so TestUserId has no effect unless this is switched on, for example in
    /// the editor.
    /// </summary>
    public bool LoginWithTestUserId = false;
    public ClientSource ClientSource;

    /// <summary>
    /// Part of the contract only; each subclass decides how it connects to its own data source.
    /// </summary>
    public abstract void Connect();

    public abstract void RetryLogin();
    /// <summary>
    /// The flag picks between a Facebook login and the default login.
    /// </summary>
    public abstract void Login(bool loginWithFacebook);

    #region Saga Input Functions
    public abstract void RequestSweepStakesList();
    public abstract void RequestSweepStakeInfoWithId(long sweepStakeId);
    public abstract void RequestSweepStakeRankingWithId(long sweepStakeId);

    public abstract void PostScreenshot();
    public abstract void ChangeAvatar(int avatarId);
    public abstract void ChangeTheme(int themeId);
    public abstract void BuyTheme(int themeId);
    public abstract void ChangeDealer(int dealerId);

    public abstract void TipDealer(long amount);
    public abstract void RatedApp();
    public abstract void CancelJoinGame();
    /// <summary>
    /// Echoes back the table, requester and boot value taken from a received game request, so the
    /// answer can be matched to that request.
    /// </summary>
    public abstract void AcceptGameRequest(bool accepted, long tableId, long requesterId, int bootValue);
    public abstract void AcceptFriendRequest(bool accepted, long inviterId);
    /// <summary>
    /// The signed data and the receipt are sent together, so both parts of one purchase must come
    /// from the same transaction.
    /// </summary>
    public abstract void VerifyGooglePlayReceipt(string signedData, string receiptData, string productId);
    /// <summary>
    /// The receipt is passed as one base64 string, as the name says, along with the product id.
    /// </summary>
    public abstract void VerifyItunesReceipt(string productId, string base64EncodedTransactionReceipt);

    public abstract void FacebookLogin();
    public abstract void PostFeed(GameRewardType postType);
	public abstract void ShowPlayerInviteDialog();

	public abstract void SeeCards();
    public abstract void RateApp();
    public abstract void Pack();
    public abstract void BlockPlayer(long uniqueId);
    public abstract void UnblockPlayer(long uniqueId);
    public abstract void SendChat(string msg);

    public abstract void UnlockSale(string code);

    /// <summary>
    /// Addresses the recipient by seat id, not by user id, so it only applies to players seated at
    /// the same table.
    /// </summary>
    public abstract void SendPrivateChat(string msg, byte toSeatId);

    /// <summary>
    /// One call sends the same gift to every seat in the array.
    /// </summary>
    public abstract void SendGiftToSeats(int giftId, byte[] seats);

    /// <summary>
    /// Asks for a slice of the board between start and end, letting callers page through the
    /// results.
    /// </summary>
    public abstract void LeaderboardRequest(int start, int end, LeaderBoardType type);

    #region Play Turn Functions
    /// <summary>
    /// Bid a bet amount
    /// </summary>
    /// <param name="betAmount"></param>
    public abstract void Move(long betAmount);

    /// <summary>
    /// Request a side show with the player to the right
    /// </summary>
    public abstract void SideShowRequest();

    /// <summary>
    /// Request a show, ending the game
    /// </summary>
    public abstract void ShowDownRequest();

    /// <summary>
    /// true accepts the side show that was requested, false declines it.
    /// </summary>
    public abstract void SideShowResponse(bool value);
    #endregion
    #endregion

    #region Communication Functions
    /// <summary>
    /// Log out from the server 
    /// </summary>
    public abstract void Logout();

    /// <summary>
    /// Called when connection has been lost. Send a signal internally to check if connection
    /// is regained.
    /// </summary>
    public abstract void OnDisconnected();
    public abstract void QuickPlay();
    /// <summary>
    /// Takes the table id, so the implementation knows which table to leave.
    /// </summary>
    public abstract void LeaveTable(long tableId);
    public abstract void CollectTreasureChestReward();
    #endregion
    #region Friend Functions

    /// <summary>
    /// Request profile information for a specified player
    /// </summary>
    /// <param name="uniquId">unique id of the user</param>
    public abstract void RequestSfsProfile(long uniquId);
    public abstract void JoinOthersGame(long uniqueId);
    public abstract void InviteFbFriendToGame(long uniqueId);
    /// <summary>
    /// Takes several user ids at once so one call can invite many friends.
    /// </summary>
    public abstract void InviteFriendsToTable(long[] toArray);
    public abstract void SendFriendInvitation(long friendId);
    public abstract void RemoveFriend(long id);
    /// <summary>
    /// Report the user for abuse
    /// </summary>
    /// <param name="uniqueId">id of user to report</param>
    public abstract void ReportAbuse(long uniqueId);

    #endregion
    #region PrivateTable
    /// <summary>
    /// tableTemplateId picks the table setup from the server's templates; the flags set the betting
    /// limit and speed.
    /// </summary>
    public abstract void CreatePrivateTable(bool noLimit, bool fastTable, PrivateTableType privateTableType, int tableTemplateId);
    #endregion

    public abstract void JoinSngMatch(int templateId);
    public abstract void LeaveSngMatch();


    /// <summary>
    /// limitTable selects a limit or no-limit table for the chosen game type.
    /// </summary>
    public abstract void PlayGame(bool limitTable, TeenPattiGameType gameType );

    /// <summary>
    /// Used to execute a boku purchase, since the unity purchasing framework does not seem to correctly handle that type of purchases.
    /// </summary>
    /// <param name="productId"></param>
    public abstract void PrepareBokuPurchase(string productId);

    #endregion

    #region Delegates	
    // Event delegates - each event will have a instanced version of this delegate defining parameters
    // and returns. When implementing the child instance, reference this delegate in order to make sure 
    // that the call definition matches.

    public delegate void CalledBetEventDelegate(int seatId, long chipsBet, bool allIn);
    public delegate void CalledShowEventDelegate(int seatId, int otherSeatId, bool allIn);
    /// <summary>
    /// Seat ids are bytes here, matching SendPrivateChat and SendGiftToSeats.
    /// </summary>
    public delegate void ChatEventDelegate(byte seatId, string message);
    public delegate void ConnectionLostEventDelegate();
    public delegate void DealerChatEventDelegate(string message);
    public delegate void GoToLobbyEventDelegate();
    public delegate void JoinTableEventDelegate(TableModel table);
    public delegate void KickOutEventDelegate();
    public delegate void LeaderboardEventDelegate(List<LeaderContainer> leaders);
    public delegate void LeaveSeatEventDelegate(int seatId);
    public delegate void LoginEventDelegate(PlayerModel player);
    public delegate void LogoutEventDelegate();
    public delegate void LoserDeclaredEventDelegate(int seatId);
    public delegate void OnJoinedNewTableEventDelegate(PlayerModel player);
    public delegate void PackEventDelegate(int seatId);
    public delegate void PingEventDelegate(bool hasPing);
    /// <summary>
    /// The params array lets an implementation raise the event with any number of pot actions,
    /// including none, so subscribers must handle an empty array. The flag tells subscribers
    /// whether to apply the actions at once.
    /// </summary>
    public delegate void PotEventDelegate(bool executeInstantly, params PotAction[] potActions);
    public delegate void ProfileEventDelegate(ProfileData profile);
    public delegate void QuickPlayEventDelegate(bool success, string error, string roomname);
    /// <summary>
    /// Declared with params, so one friend or a whole batch can be passed, and an empty array is
    /// possible.
    /// </summary>
    public delegate void ReceivedFriendRequestEventDelegate(params FriendData[] friends);
    public delegate void ReceivedGameRequestEventDelegate(GameRequest[] gameRequests);
    public delegate void ReceivedGenericPopupDelegate(GenericPopupInfo[] popups);
    public delegate void ReceivedNotificationFromServerDelegate(string title, string message, NotificationStyle style, ClientActionLinkInfo link);
    public delegate void ReceivedPurchasesEventDelegate(PurchaseConfigPacketData[] data);
    public delegate void ReceivedSalesEventDelegate();
    public delegate void ResetGameEventDelegate();
    /// <summary>
    /// rejoiningGame marks a round the player re-enters after reconnecting, as opposed to one
    /// starting fresh.
    /// </summary>
    public delegate void RoundBeginEventDelegate(int dealerId, int minBet, long potAmount, bool rejoiningGame);
    /// <summary>
    /// setStatus defaults to true; an implementation can raise the event with false to report seen
    /// cards without changing that seat's shown status.
    /// </summary>
    public delegate void SeeCardEventDelegate(int seatId, bool setStatus = true);
    /// <summary>
    /// elapsedTime is how much of the decision time has already run when the request is raised, so
    /// a countdown can start part way.
    /// </summary>
    public delegate void SideShowRequestEventDelegate(int fromSeatId, int toSeatId, float elapsedTime);
    /// <summary>
    /// Seats arrive here as bytes while most other seat events use int, so subscribers comparing
    /// seat ids must convert.
    /// </summary>
    public delegate void SideShowResponseEventDelegate(bool success, byte loserId, byte winnerSeatId);
    public delegate void TableListUpdateEventDelegate(List<TableModel> tables);
    public delegate void ThemeChangedEventDelegate(int seatId, int themeId);
    /// <summary>
    /// elapsedTime has the same meaning as in side show requests: time already spent on this turn
    /// when the event is raised.
    /// </summary>
    public delegate void TurnBeginEventDelegate(int seatId, float elapsedTime);
    public delegate void TurnPlayedEventDelegate(int seatId, long bet, bool allIn);
    public delegate void UpdateHandEventDelegate(int seatId, TeenpattiHand hand);
    public delegate void UpdatePlayerModelEventDelegate(PlayerModel player);
    public delegate void UpdatePlayerStatusEventDelegate(int seatId);
    public delegate void UpdatedChipsEvent();
    public delegate void UpdatedGoldEvent();
    /// <summary>
    /// chipsWon defaults to -1, so a subscriber has to treat a negative amount as no chip count
    /// sent rather than as a loss.
    /// </summary>
    public delegate void WinnerDeclaredEventDelegate(int seatId, bool showHand, long chipsWon = -1);

    #endregion
    
    /// <summary>
    /// Holds zero until StoreDisconnectionTime is first called, so any elapsed-time check must
    /// treat zero as no disconnection recorded; in this class only StoreDisconnectionTime writes
    /// it.
    /// </summary>
    protected float disconnectionTime = 0;
        /// <summary>
        /// Internal rather than protected, so code elsewhere in the assembly can stamp the moment
        /// the link dropped; calling it again overwrites the earlier stamp.
        /// </summary>
        internal void StoreDisconnectionTime()
        {
            // Uses Time.realtimeSinceStartup, which keeps counting while the game is paused or
            // Time.timeScale is zero, so a later check against this value measures real elapsed
            // time offline rather than scaled game time.
            this.disconnectionTime = Time.realtimeSinceStartup;
        }
}
