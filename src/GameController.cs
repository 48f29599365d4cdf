/*
 * Coordinates the Teen Patti table screen: it finds its scene collaborators once in Awake,
 * subscribes to the dispatcher's server events, and turns each event into updates of the shared
 * GameModel followed by GameView calls. Chip movements between players and pots go through a queue
 * with an in-progress counter, so view animations play in batches and each batch starts only after
 * the previous one reports completion. Login, lobby, logout and kick-out events switch screens,
 * while purchase and popup events refill the product list or show popups one after another. Awake
 * must run before any event arrives, because every handler reads the references it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using TeenPatti;
using TeenPatti.Game;
using TeenPatti.Network.Packets;
using TeenPatti.Notification;
using TeenPatti.Purchase;
using TeenPatti.Table;
using TeenPatti.Tapjoy;
using UnityEngine;

public class GameController : MonoBehaviour
{
	private const byte MAIN_POT_ID = 255;

	private const float DELAY_BETWEEN_POT_ACTIONS = 1.5f;

	private EventDispatcher eventDispatcher;

	private GameModel gameModel;

	private GameView gameView;

	private MobilePurchaseService mobilePurchaseService;

	private AvatarManager avatarManager;

	private ThemeManager themeManager;

	/// <summary>
	/// Pot actions received without the instant flag wait here in arrival order until
	/// ExecutePotActionsInQueue takes them as a batch from the front.
	/// </summary>
	private List<PotAction> queuedPotActions = new List<PotAction>();

	private DataManager dataManager;

	private bool reconnection;

	private AudioPlayer audioPlayer;

	/// <summary>
	/// Count of chip animations started but not yet reported finished; the queue stays paused while
	/// it is above zero.
	/// </summary>
	public int potActionsInProgress;

	private List<PotAction> currentActionsInProgress = new List<PotAction>();

	private bool showRatingPopup = true;

	private static Dictionary<string, int> ma;

	/// <summary>
	/// Collaborators are looked up before RegisterEventHandlers and Connect, so no dispatcher event
	/// can reach a handler while the references it uses are still null.
	/// </summary>
	private void Awake()
	{
		dataManager = FindObjectOfType<DataManager>();
		// -2 is Unity's SleepTimeout.SystemSetting, so the device follows its own sleep setting
		// outside a table; OnJoinTable switches this to -1 (never sleep).
		Screen.sleepTimeout = -2;
		HOTween.Init(false, false, true);
		HOTween.EnableOverwriteManager(true);
		mobilePurchaseService = FindObjectOfType<MobilePurchaseService>();
		audioPlayer = FindObjectOfType<AudioPlayer>();
		eventDispatcher = FindObjectOfType<EventDispatcher>();
		gameModel = FindObjectOfType<GameModel>();
		gameView = FindObjectOfType<GameView>();
		avatarManager = FindObjectOfType<AvatarManager>();
		themeManager = FindObjectOfType<ThemeManager>();
		RegisterEventHandlers();
		eventDispatcher.Connect();
		dataManager.SweepStakesManager.OnSweepStakeInfoReceived += OnSweepStakeInfoReceived;
		dataManager.SweepStakesManager.OnSweepStakeRankingReceived += OnSweepStakeRankingReceived;
	}

	private void OnSweepStakeInfoReceived(SweepStakeInfo stakeInfo)
	{
		gameView.ShowSweepStakesInfoPopup(stakeInfo);
	}

	private void OnSweepStakeRankingReceived(SweepStakeInfo stakeInfo, SweepStakeRankEntry playerRank, SweepStakeRanking rankings)
	{
		gameView.ShowSweepStakesRankingPopup(stakeInfo, playerRank, rankings);
	}

	private void Start()
	{
	}

	private void RegisterEventHandlers()
	{
		eventDispatcher.LoginEvent += OnLogin;
		eventDispatcher.JoinTableEvent += OnJoinTable;
		eventDispatcher.TurnPlayedEvent += OnTurnPlayed;
		eventDispatcher.CalledBetEvent += OnCalledBetEvent;
		eventDispatcher.CalledShowEvent += OnCalledShow;
		eventDispatcher.TurnBeginEvent += OnTurnBegin;
		eventDispatcher.RoundBeginEvent += OnRoundBegin;
		eventDispatcher.WinnerDeclaredEvent += OnWinnerDeclared;
		eventDispatcher.LoserDeclaredEvent += OnLoserDeclared;
		eventDispatcher.UpdateHandEvent += OnUpdateHand;
		eventDispatcher.PotEvent += OnPotActions;
		eventDispatcher.SideShowRequestEvent += OnSideShowRequest;
		eventDispatcher.SideShowResponseEvent += OnSideShowResponse;
		eventDispatcher.PackEvent += OnPack;
		eventDispatcher.SeeCardEvent += OnSeeCard;
		eventDispatcher.ResetGameEvent += OnResetGame;
		eventDispatcher.UpdatePlayerStatusEvent += OnUpdatePlayerStatus;
		eventDispatcher.OnJoinedNewTableEvent += OnJoinedNewTable;
		eventDispatcher.LeaveSeatEvent += OnLeaveSeat;
		eventDispatcher.PingEvent += OnPing;
		eventDispatcher.KickOutEvent += OnKickOut;
		eventDispatcher.GoToLobbyEvent += OnGoToLobby;
		eventDispatcher.LogoutEvent += OnLogout;
		eventDispatcher.ThemeChangedEvent += OnThemeChanged;
		eventDispatcher.ReceivedPurchasesEvent += OnReceivedPurchases;
		eventDispatcher.ReceivedNotificationFromServer += OnReceivedNotificationFromServer;
		eventDispatcher.ReceivedGenericPopup += OnReceivedGenericPopup;
		// The rating hook only records that the player tried to rate, in the PlayerHasRatedTheApp
		// preference.
		UniRate.Instance.OnUserAttemptToRate += OnUserAttemptToRate;
	}

	private void OnUserAttemptToRate()
	{
		PlayerPrefs.SetInt("PlayerHasRatedTheApp", 1);
	}

	private void OnReceivedGenericPopup(GenericPopupInfo[] popups)
	{
		StartCoroutine(DelayGenericPopupsCo(popups));
	}

	/// <summary>
	/// Shows the popups in array order, 0.3 seconds apart, so that each one is opened on a later
	/// frame than the one before.
	/// </summary>
	private IEnumerator DelayGenericPopupsCo(GenericPopupInfo[] popups)
	{
		GenericPopupInfo[] array = popups;
		for (int i = 0; i < array.Length; i++)
		{
			GenericPopupInfo popupInfo = array[i];
			gameView.ShowGenericPopup(popupInfo);
			yield return new WaitForSeconds(0.3f);
		}
	}

	/// <summary>
	/// Rebuilds the product catalogue from scratch; Dictionary.Add throws if the packet repeats a
	/// productId, and the products already added stay in the catalogue.
	/// </summary>
	private void OnReceivedPurchases(PurchaseConfigPacketData[] data)
	{
		gameModel.AllProducts.Clear();
		PurchaseConfigPacketData[] array = data;
		foreach (PurchaseConfigPacketData purchaseConfigPacketData in array)
		{
			gameModel.AllProducts.Add(purchaseConfigPacketData.productId, purchaseConfigPacketData);
		}
	}

	private void OnThemeChanged(int seatId, int themeId)
	{
		gameModel.Table.ThemeId = themeId;
		// The player and theme are looked up before the table background changes; the new image is
		// then loaded and handed to ChangeTableTheme.
		gameView.ShowMessageInDealerChatBubble(string.Format("{0} changed the theme to {1}!", gameModel.Table.GetPlayerBySeatId(seatId).PlayerInfo.userName, themeManager.GetThemeDataWithId(themeId).name));
		themeManager.GetThemeImageById(themeId, gameView.ChangeTableTheme, true);
	}

	private void OnReceivedNotificationFromServer(string title, string message, NotificationStyle style, ClientActionLinkInfo link)
	{
		GameNotificationPopupView.instance.ShowNotification(title, message, style, link);
	}

	private void OnGoToLobby()
	{
		gameModel.CurrentSngTemplateId = 0;
		GameScreenView.IsInGameScreen = false;
		Screen.sleepTimeout = -2;
		gameView.SetCurrentScreen("PlayNowScreen");
		gameView.ResetGameScreen();
	}

	/// <summary>
	/// The prompt time is saved under a key that includes the player's uniqueId before the dialog
	/// opens, so each account gets its own daily limit.
	/// </summary>
	public void CheckConnectToFacebook()
	{
		bool num = PromptFacebookConnect();
		if (num)
		{
			PlayerPrefs.SetString("last_connect_to_fb_promtp_date_" + gameModel.ThisPlayer.PlayerInfo.uniqueId, DateTime.Now.Ticks.ToString());
			gameView.ShowConnectToFacebook(eventDispatcher.FacebookLogin, null);
		}
	}

	/// <summary>
	/// Returns true only without a valid Facebook session, and only if no prompt time is stored or
	/// the stored time is more than one day old. For example, a prompt stored 30 hours ago gives
	/// TotalDays 1.25, so the player is prompted again; one stored 20 hours ago does not prompt.
	/// </summary>
	private bool PromptFacebookConnect()
	{
		if (!FacebookCombo.isSessionValid())
		{
			string @string = PlayerPrefs.GetString("last_connect_to_fb_promtp_date_" + gameModel.ThisPlayer.PlayerInfo.uniqueId, string.Empty);
			if (@string == string.Empty)
			{
				return true;
			}
			// The stored value is the DateTime tick count written by CheckConnectToFacebook, so it
			// is parsed back into a DateTime to measure the elapsed time.
			return (DateTime.Now - new DateTime(long.Parse(@string))).TotalDays > 1.0;
		}
		return false;
	}

	private void OnLogout()
	{
		gameView.SetCurrentScreen("LoginScreen");
		gameView.HideAllPopups();
		gameView.ShowLoginButtons();
	}

	private void OnKickOut()
	{
		// The player leaves the table once the view's 4-second kick-out timeout has run.
		gameView.DoKickOutTimeout(4f, delegate
		{
			eventDispatcher.LeaveTable(gameModel.Table.Id);
		});
	}

	/// <summary>
	/// Unknown seats and the local player's own seat are ignored; only other players are removed
	/// from the model and shown leaving.
	/// </summary>
	private void OnLeaveSeat(int seatId)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		if (playerBySeatId != null && playerBySeatId.PlayerInfo.uniqueId != gameModel.ThisPlayer.PlayerInfo.uniqueId)
		{
			gameModel.Table.Players.Remove(playerBySeatId);
			gameView.ShowMessageInDealerChatBubble(playerBySeatId.PlayerInfo.userName + " left the game.");
			gameView.DoPlayerLeave((byte)seatId);
		}
	}

	private void OnJoinedNewTable(PlayerModel playerModel)
	{
		playerModel.HasCrown = false;
		if (!gameModel.IsThisPlayer(playerModel))
		{
			gameView.ShowMessageInDealerChatBubble(playerModel.PlayerInfo.userName + " has joined the table.");
		}
		gameView.OnJoinedNewTable(playerModel);
	}

	/// <summary>
	/// Clears every player's status first, so the next round starts without stale labels.
	/// </summary>
	private void OnResetGame()
	{
		foreach (PlayerModel player in gameModel.Table.Players)
		{
			player.status = GamerStatus.NONE;
		}
		// A server-shutdown flag in PlayerPrefs makes the client leave the table with a notice
		// instead of starting a new game.
		if (PlayerPrefs.GetInt("IsServerShuttingDown") == 1)
		{
			gameView.ShowGenericError("Calleza TeenPatti", "To improve your experience with Teen Patti, we are performing server update at this moment, please wait.", false, null);
			eventDispatcher.LeaveTable(gameModel.Table.Id);
		}
		else
		{
			// The new-game view starts after a 1-second delay, while the dealer announces the
			// countdown right away.
			Helper.ExecuteAfter(1f, delegate
			{
				gameView.OnStartingNewGame();
			});
			gameView.DoDealerNewGameChat("New game in 7 seconds");
		}
	}

	private void OnSeeCard(int seatId, bool setStatus)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		// The Seen flag makes the bet change happen only once per player, even if the event
		// repeats; the view is still notified every time.
		if (!playerBySeatId.Seen)
		{
			playerBySeatId.Seen = true;
			// An all-in player keeps the ALL_IN status after seeing cards.
			playerBySeatId.status = ((playerBySeatId.status != GamerStatus.ALL_IN) ? GamerStatus.SEEN : playerBySeatId.status);
			// Seeing cards doubles the minimum bet, capped at maxBet in limited games. For
			// example, 100 becomes 200, or 150 if maxBet is 150.
			playerBySeatId.MinimumBet *= 2L;
			if (gameModel.Table.GameConfig.isLimited)
			{
				playerBySeatId.MinimumBet = Math.Min(playerBySeatId.MinimumBet, gameModel.Table.GameConfig.maxBet);
			}
		}
		gameView.OnPlayerSawCards(seatId);
	}

	private void OnPack(int seatId)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		playerBySeatId.Active = false;
		gameView.DoDealerChatQueued(playerBySeatId.PlayerInfo.userName + " packed", false);
		gameView.DoPacked(seatId);
		// A bet of -1 is passed to mark the packed player's turn as played without a bet.
		gameView.DoTurnPlayed(seatId, -1L);
		GameView.Instance.AudioPlayer.PlayAudio("Pack", false, false, 0f);
	}

	private void OnSideShowRequest(int fromSeatId, int toSeatId, float elapsedTime)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(fromSeatId);
		PlayerModel playerBySeatId2 = gameModel.Table.GetPlayerBySeatId(toSeatId);
		gameView.DoDealerChat("Sideshow request from " + playerBySeatId.PlayerInfo.userName + " to " + playerBySeatId2.PlayerInfo.userName);
		gameView.DoSideShowRequest(fromSeatId, toSeatId, elapsedTime);
	}

	private void OnSideShowResponse(bool success, byte loserId, byte winnerId)
	{
		// Both seat ids are copied before the side-show data is cleared, so the denial branch can
		// still name the requested player.
		byte sideShowRequestedSeatId = gameModel.Table.SideShowRequestedSeatId;
		byte sideShowRequesterSeatId = gameModel.Table.SideShowRequesterSeatId;
		gameModel.Table.ClearSideShowData();
		gameView.DoSideShowResponse(winnerId, loserId, success);
		if (success)
		{
			gameView.DoDealerChat(gameModel.Table.GetPlayerBySeatId(loserId).PlayerInfo.userName + " lost sideshow");
			GameView.Instance.AudioPlayer.PlayAudio("Pack", false, false, 0f);
		}
		else
		{
			gameView.DoDealerChat(gameModel.Table.GetPlayerBySeatId(sideShowRequestedSeatId).PlayerInfo.userName + " denied sideshow request");
			gameView.DeniedSideshow(sideShowRequestedSeatId);
		}
	}

	/// <summary>
	/// Instant actions start at once but still add to the in-progress counter, so queued actions
	/// wait for them before ExecutePotActionsInQueue starts the next batch.
	/// </summary>
	private void OnPotActions(bool executeInstantly, PotAction[] potActions)
	{
		if (executeInstantly)
		{
			PlayPotActions(potActions.ToList());
		}
		else
		{
			PotAction[] array = potActions;
			foreach (PotAction item in array)
			{
				queuedPotActions.Add(item);
			}
		}
		ExecutePotActionsInQueue();
	}

	/// <summary>
	/// Takes a batch from the front of the queue: the first action, plus each following action that
	/// shares a source or a target with the one before it. For example, with A (1→255), B (2→255)
	/// and C (255→3), A and B share a target, so B joins; B and C share neither, so the batch is
	/// [A, B] and C waits. Nothing starts while the queue is empty or any animation is still
	/// running.
	/// </summary>
	public void ExecutePotActionsInQueue()
	{
		if (queuedPotActions.Count <= 0 || potActionsInProgress != 0)
		{
			return;
		}
		List<PotAction> list = new List<PotAction>();
		list.Add(queuedPotActions[0]);
		if (queuedPotActions.Count > 1)
		{
			for (int i = 0; i < queuedPotActions.Count - 1; i++)
			{
				if (queuedPotActions[i].source != queuedPotActions[i + 1].source && queuedPotActions[i].target != queuedPotActions[i + 1].target)
				{
					break;
				}
				list.Add(queuedPotActions[i + 1]);
			}
		}
		PlayPotActions(list);
		// The batch is a prefix of the queue, so removing list.Count entries from index 0 drops
		// exactly the actions just started.
		queuedPotActions.RemoveRange(0, list.Count);
	}

	/// <summary>
	/// The counter is raised by the whole batch before any animation starts, so a callback that
	/// fires early cannot drop it to zero and start the next batch too soon.
	/// </summary>
	private void PlayPotActions(List<PotAction> potActions)
	{
		potActionsInProgress += potActions.Count;
		foreach (PotAction potAction in potActions)
		{
			switch (potAction.type)
			{
			case PotActionType.POT_TO_POT:
				gameView.MoveChipsFromPotToPot(potAction.source, potAction.target, potAction.amount, FinishedPotAction);
				break;
			case PotActionType.PLAYER_TO_POT:
				gameView.MoveChipsFromPlayerToPot(potAction.source, potAction.target, potAction.amount, FinishedPotAction);
				break;
			case PotActionType.POT_TO_PLAYER:
				gameView.MoveChipsFromPotToPlayer(potAction.source, potAction.target, potAction.amount, FinishedPotAction);
				break;
			}
		}
	}

	/// <summary>
	/// Passed to the view as the completion callback of each chip animation; the last one in a
	/// batch brings the counter to zero and lets the queue go on.
	/// </summary>
	public void FinishedPotAction()
	{
		potActionsInProgress--;
		ExecutePotActionsInQueue();
	}

	/// <summary>
	/// A revealed hand also marks the player as having seen their cards, without the minimum-bet
	/// change OnSeeCard applies.
	/// </summary>
	private void OnUpdateHand(int seatId, TeenpattiHand hand)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		playerBySeatId.Hand = hand;
		playerBySeatId.Seen = true;
		gameView.UpdatePlayerHand(seatId);
	}

	private void OnTurnBegin(int seatId, float elapsedTime)
	{
		gameView.DoTurnBegin(seatId, elapsedTime);
	}

	private void OnWinnerDeclared(int seatId, bool showHand, long chipsWon)
	{
		// Exactly one player, the one in the winner's seat, holds the crown afterwards.
		foreach (PlayerModel player in gameModel.Table.Players)
		{
			if (seatId == player.SeatId)
			{
				player.HasCrown = true;
			}
			else
			{
				player.HasCrown = false;
			}
		}
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		// Without a shown hand the chat reports the chips won alone.
		string message = ((!showHand) ? (playerBySeatId.PlayerInfo.userName + " won " + chipsWon) : (playerBySeatId.PlayerInfo.userName + " won " + chipsWon.ToString("n0") + " with " + GetHandTypeToDisplay(playerBySeatId.Hand.handType.ToString())));
		gameView.DoDealerChatQueued(message, false);
		gameView.DoWinnerDeclared(seatId);
		bool flag = gameModel.IsThisPlayer(playerBySeatId);
		// The local winner is shown as "You", and the flag tells the view the win is the player's
		// own.
		gameView.ShowTableBottomWinnerPopup((!flag) ? playerBySeatId.PlayerInfo.userName : "You", chipsWon, flag);
	}

	/// <summary>
	/// Maps the hand type's enum name to the label shown in chat, e.g. "TRIO" to "Trail"; any other
	/// name yields "a ".
	/// </summary>
	private string GetHandTypeToDisplay(string handType)
	{
		string result = "a ";
		switch (handType)
		{
		case "OTHER":
			result = "High Card";
			break;
		case "PAIR":
			result = "Pair";
			break;
		case "FLUSH":
			result = "Color";
			break;
		case "STRAIGHT":
			result = "Sequence";
			break;
		case "STRAIGHTFLUSH":
			result = "Pure Sequence";
			break;
		case "TRIO":
			result = "Trail";
			break;
		}
		return result;
	}

	private void OnLoserDeclared(int seatId)
	{
		gameView.DoLoserDeclared(seatId);
	}

	private void OnCalledBetEvent(int seatId, long chips, bool allIn)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		// A zero-chip call changes neither status nor chat.
		if (chips == 0)
		{
			return;
		}
		if (allIn)
		{
			playerBySeatId.status = GamerStatus.ALL_IN;
			if (chips > 0)
			{
				gameView.DoDealerChatQueued(playerBySeatId.PlayerInfo.userName + " played all-in of " + chips, true);
			}
			else if (chips == 0)
			{
				gameView.DoDealerChatQueued(playerBySeatId.PlayerInfo.userName + " played all-in", true);
			}
		}
		else if (playerBySeatId.Seen)
		{
			playerBySeatId.status = GamerStatus.CHAAL;
			gameView.DoDealerChatQueued(playerBySeatId.PlayerInfo.userName + " played a chaal of " + chips, true);
		}
		else
		{
			playerBySeatId.status = GamerStatus.BLIND;
			gameView.DoDealerChatQueued(playerBySeatId.PlayerInfo.userName + " played a blind of " + chips, true);
		}
	}

	private void OnTurnPlayed(int seatId, long bet, bool allIn)
	{
		gameView.DoTurnPlayed(seatId, bet);
	}

	private void OnCalledShow(int seatId, int otherSeatId, bool allIn)
	{
		PlayerModel playerBySeatId = gameModel.Table.GetPlayerBySeatId(seatId);
		Debug.Log((object)"---- Show was called: ");
		playerBySeatId.status = GamerStatus.SHOW;
		gameView.UpdatePlayerStatus(playerBySeatId.SeatId);
		PlayerModel playerBySeatId2 = gameModel.Table.GetPlayerBySeatId(otherSeatId);
		gameView.DoDealerChatQueued(playerBySeatId.PlayerInfo.userName + " asked " + playerBySeatId2.PlayerInfo.userName + " for a show.", false);
	}

	private void OnJoinTable(TableModel table)
	{
		// -1 is SleepTimeout.NeverSleep, which keeps the screen on while the player sits at a
		// table.
		Screen.sleepTimeout = -1;
		GameScreenView.IsInGameScreen = true;
		// Must be worked out before the table is replaced: true means the player has returned to
		// the same table id, so chat and screen state are kept and the player is welcomed back.
		bool flag = gameModel.Table != null && gameModel.Table.Id == table.Id;
		gameModel.Table = table;
		gameView.SetCurrentScreen("GameScreen");
		gameView.HideAllPopups();
		if (!flag)
		{
			gameView.ClearChatHistory();
			gameView.ShowTableInfoPopup();
			gameView.ShowMessageInDealerChatBubble("Welcome " + gameModel.ThisPlayer.PlayerInfo.userName);
			gameView.ResetGameScreen();
		}
		else
		{
			gameView.ShowMessageInDealerChatBubble("Welcome back " + gameModel.ThisPlayer.PlayerInfo.userName);
		}
		gameView.OnJoinTable(flag);
	}

	private void OnUpdatePlayerStatus(int seatId)
	{
		gameView.UpdatePlayerStatus(seatId);
	}

	private void OnRoundBegin(int dealerid, int minBet, long potAmount, bool continueGame)
	{
		// At the start of a fresh game, all players' last bets and statuses are reset; a continued
		// game keeps them.
		if (!continueGame)
		{
			foreach (PlayerModel player in gameModel.Table.Players)
			{
				player.LastBet = 0L;
				player.status = GamerStatus.NONE;
			}
		}
		gameModel.Table.PotAmount = potAmount;
		gameView.DoRoundBegin(minBet, potAmount, continueGame);
		GA.API.Design.NewEvent("Game_Began: " + gameModel.GameType.ToString());
		LocalyticsManager.TagEvent("Game_Began", "Game_Type", gameModel.GameType.ToString());
	}

	private void CheckRatingPopup()
	{
	}

	private void OnLogin(PlayerModel player)
	{
		if (player != null)
		{
			// With a valid Facebook session the player counts as a Facebook user, and only other
			// users get the ConnectedToServer call.
			bool isFacebookUser = false;
			CheckRatingPopup();
			if (FacebookCombo.isSessionValid())
			{
				isFacebookUser = true;
			}
			else
			{
				gameView.ConnectedToServer();
			}
			SetLocalyticsAttributes(isFacebookUser, player);
			gameView.ResetPlayNowScreen(0f);
		}
		else
		{
			// A null player means login failed; after the error the view goes back to the login
			// screen with its buttons.
			gameView.DoLoginError(delegate
			{
				gameView.SetCurrentScreen("LoginScreen");
				gameView.ShowLoginButtons();
			});
		}
	}

	private void SetLocalyticsAttributes(bool isFacebookUser, PlayerModel player)
	{
		LocalyticsManager.SetCustomerAttribute("ID", SystemInfo.deviceUniqueIdentifier);
		// Win percentage is potsWon / gamesPlayed * 100, e.g. 3 of 12 gives "25%"; with no games
		// played it is "0%", which avoids dividing by zero.
		LocalyticsManager.SetCustomerAttribute("WinPercentage", string.Format("{0}%", (player.playerStats.gamesPlayed > 0) ? ((float)player.playerStats.potsWon / (float)player.playerStats.gamesPlayed * 100f) : 0f));
		LocalyticsManager.SetCustomerAttribute("LastLoginDate", DateTime.Now.ToString());
		LocalyticsManager.SetCustomerAttribute("Sex", player.IsMale ? "Male" : "Female");
		LocalyticsManager.SetCustomerAttribute("FACEBOOK_USER", isFacebookUser ? "TRUE" : "FALSE");
	}

	private void OnPing(bool hasPing)
	{
		// The view receives the ping flag, which decides whether the connection-error display is
		// shown.
		gameView.DoConnectionError(hasPing);
	}
}
