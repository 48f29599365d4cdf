// The table jobs: play now or a lobby tile seats the player at a table with the stand-in server's
// opponents; a refused join; the checks before joining; cancelling a join; leaving; another player
// leaving; table chat and quick messages.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TeenPatti.Tests.TestGame;

namespace TeenPatti.Tests
{
	/// <summary>
	/// Each test owns a TestGame in a using block, so the engine and the loopback server are reset
	/// when it ends. The helpers read client state through shared statics such as
	/// GameModel.instance and GameView.CurrentScreen, and they read the server's tables under its
	/// Sync lock.
	/// </summary>
	public class TableTests
	{
		/// <summary>
		/// Waits up to 20 real seconds for the lobby, then pumps frames until one more second of
		/// game time has passed, so the tiles have stopped moving before a test clicks one. The
		/// settle wait is not asserted because it is expected to run out.
		/// </summary>
		private static PlayNowScreenView InLobby(TestGame game)
		{
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW));
			// The lobby first reorders its tiles behind the loading circle (about half a second).
			float settled = Time.time + 1f;
			game.RunUntil(() => Time.time > settled);
			return Object.FindObjectOfType<PlayNowScreenView>();
		}

		/// <summary>Clicks the view's button of that name (the lobby renames its tile groups to
		/// sort them, so buttons are found by their own name).</summary>
		private static void Click(Component view, string button)
		{
			// Passing true includes inactive children, so buttons in hidden groups are still
			// found. First throws if no button has that name and clicks the earliest match if
			// several do. SendMessage("OnClick") runs the same handler a tap would.
			view.GetComponentsInChildren<ButtonEventHandler>(true).First(b => b.name == button).SendMessage("OnClick");
		}

		/// <summary>The error popup's title and text once it shows them.</summary>
		private static string[] ErrorShown(TestGame game)
		{
			// Index 0 holds the popup's title and index 1 its body text.
			ErrorPopupView error = game.Shown<ErrorPopupView>(20);
			return new[] { Text(error, "TopLabel"), Text(error, "CentreLabel") };
		}

		/// <summary>Logs in, joins from the high-limit lobby tile and waits for the table.</summary>
		private static GameServer.Table Seated(TestGame game)
		{
			// Succeeds only when the client shows the game screen with three seated players: this
			// one plus the server's two opponents.
			Click(InLobby(game), "Button_HighLimit");
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME && GameModel.instance.Table.Players.Count == 3));
			// The server runs on its own thread, so its table list is read under Sync. Single
			// throws unless exactly one table exists.
			lock (game.Server.Sync)
			{
				return game.Server.Tables.Single();
			}
		}

		/// <summary>A test's server whose log lines the test reads.</summary>
		private static TestGame Logged(System.Collections.Concurrent.ConcurrentQueue<string> log, System.Action<GameServer.Server> configure = null)
		{
			// The log hook is set before the caller's configure, and both run inside the TestGame
			// constructor before Server.Start. The ConcurrentQueue lets the server thread append
			// lines while the test thread reads them.
			return new TestGame(server =>
			{
				server.Log = log.Enqueue;
				if (configure != null)
				{
					configure(server);
				}
			});
		}

		/// <summary>
		/// Reads the username label at a fixed child path. If the HUD layout changes, Find returns
		/// null and this throws.
		/// </summary>
		private static string HudName(GameObject hud)
		{
			return hud.transform.Find("ActiveGroup/ActiveGroupChild/UsernameLabel").GetComponent<UILabel>().text;
		}

		/// <summary>The opponent's view showing the seat, or null.</summary>
		private static PlayerView Seated(int seat)
		{
			// Only the four slots player0 to player3 are searched. The result is null when no view
			// holds the seat, and SingleOrDefault throws if two views report the same seat.
			Transform players = Object.FindObjectOfType<GameScreenView>().transform.Find("Players");
			return Enumerable.Range(0, 4).Select(i => players.Find("player" + i).GetComponent<PlayerView>())
				.SingleOrDefault(v => v.playerModel != null && v.playerModel.SeatId == seat);
		}

		[Fact]
		public void PlayNowAfterTheFacebookPromptSeatsThePlayerAtATableWithOpponents()
		{
			using (TestGame game = new TestGame())
			{
				PlayNowScreenView playNow = InLobby(game);
				Click(playNow, "Button_PlayNow");

				// A guest is asked once a day to connect to Facebook; closing the prompt joins.
				ConnectToFacebookPopupView prompt = game.Shown<ConnectToFacebookPopupView>(20);
				// Reading no table here shows the join waits for the Facebook prompt to be closed.
				Assert.Null(game.Server.Tables.FirstOrDefault());
				prompt.CloseWithButton();

				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME));
				GameServer.Table table = game.Server.Tables.Single();
				TableModel model = GameModel.instance.Table;
				Assert.Equal(table.Id, model.Id);
				Assert.Equal(3, model.Players.Count);
				Assert.True(Object.FindObjectOfType<GameScreenView>().gameObject.activeInHierarchy);
				// The table info popup states the table's boot, which the server sets to 100.
				Assert.Equal("On this table the boot amount is 100.", Text(game.Shown<TableInfoPopupView>(20), "TitleBootAmount"));

				PlayerModel me = GameModel.instance.ThisPlayer;
				// Assert.Same checks that the seat lookup returns the very object held as
				// ThisPlayer, not an equal copy.
				Assert.Same(me, model.GetPlayerBySeatId(me.SeatId));
				Assert.Equal("Welcome " + me.PlayerInfo.userName, GameObject.Find("DealerChatBubbleGroup").GetComponent<UILabel>().text);
				Assert.Equal(me.PlayerInfo.userName, HudName(GameObject.Find("ThisPlayerHud")));
				// Seats without a Session are the server's own opponents, not network clients.
				foreach (GameServer.Seat seat in table.Taken.Where(s => s.Session == null))
				{
					PlayerView view = Seated(seat.Index);
					Assert.Equal(seat.Player.Name, view.playerModel.PlayerInfo.userName);
					// The HUD name is built from the view's suffix: view "player2" gives "2", so
					// the HUD looked up is "HUD2".
					Assert.Equal(seat.Player.Name, HudName(GameObject.Find("HUD" + view.name.Substring("player".Length))));
					Assert.True(view.transform.Find("Group").gameObject.activeSelf);
				}
			}
		}

		[Fact]
		public void AJoinTheServerRefusesShowsItsReason()
		{
			using (TestGame game = new TestGame())
			{
				Click(InLobby(game), "Button_MuflisVariation");
				// The server's refusal text appears as the popup body under a fixed client title.
				Assert.Equal(new[] { "Couldn't Join Table", "Muflis tables are disabled." }, ErrorShown(game));
				Assert.Empty(game.Server.Tables);
				Assert.Equal(TeenPattiSceneManager.SCREEN_PLAY_NOW, GameView.CurrentScreen);
			}
		}

		[Fact]
		public void NoJoinIsAskedWithTooFewChipsOrWhileTheServerShutsDown()
		{
			// Starting one chip below the client's minimum makes the client stop at the
			// insufficient-funds popup, so no join request reaches the server.
			using (TestGame game = new TestGame(server => server.Players.StartingChips = PlayNowScreenView.MIN_AMOUNT_CHIPS_TO_PLAY_GAME - 1))
			{
				Click(InLobby(game), "Button_PlayNow");
				Assert.Equal("You don't have a sufficient amount to play.\nBuy chips?", Text(game.Shown<InsufficientFundsPopupView>(20), "CentreLabel"));
				Assert.Empty(game.Server.Tables);
			}
			using (TestGame game = new TestGame())
			{
				PlayNowScreenView playNow = InLobby(game);
				lock (game.Server.Sync)
				{
					game.Server.AnnounceShutdown();
				}
				// The client records the announcement in PlayerPrefs. Waiting for that flag makes
				// sure the click sees the shutdown state.
				Assert.True(game.RunUntil(() => PlayerPrefs.GetInt("IsServerShuttingDown") == 1));
				Click(playNow, "Button_PlayNow");
				Assert.Contains("we are performing server update", ErrorShown(game)[1]);
				// Pumps frames for 0.3 real seconds with no exit condition. A join sent by mistake
				// would have time to create a table before the Empty check.
				game.RunUntil(() => false, 0.3);
				Assert.Empty(game.Server.Tables);

				// Once the shutdown is called off, play now joins again.
				lock (game.Server.Sync)
				{
					game.Server.AnnounceShutdown(false);
				}
				Assert.True(game.RunUntil(() => PlayerPrefs.GetInt("IsServerShuttingDown") == 0));
				Click(playNow, "Button_PlayNow");
				Click(game.Shown<ConnectToFacebookPopupView>(), "CloseButton");
				Assert.True(game.RunUntil(() => game.Server.Tables.Count == 1));
			}
		}

		[Fact]
		public void CancellingAJoinStopsIt()
		{
			var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
			// A 60-second join delay keeps the join pending for the whole test, so the cancel
			// always lands mid-join.
			using (TestGame game = Logged(log, server => server.JoinDelayMs = 60000))
			{
				PlayNowScreenView playNow = InLobby(game);
				Click(playNow, "Button_HighLimit");
				// The cancel button shows after a while of waiting.
				ButtonEventHandler cancel = playNow.transform.Find("PlayNowLoadingCircle/CancelJoiningTableButton").GetComponent<ButtonEventHandler>();
				Assert.True(game.RunUntil(() => cancel.gameObject.activeInHierarchy));
				Click(playNow, "CancelJoiningTableButton");

				// The server logging the cancel proves the cancel request crossed the network, not
				// only that the UI reset.
				Assert.True(game.RunUntil(() => log.Any(line => line.EndsWith("cancelled joining"))));
				Assert.False(playNow.isCurrentlyJoiningAGame);
				Assert.True(GameObject.Find("PlayNowItemsPopup").activeInHierarchy);
				Assert.Empty(game.Server.Tables);
			}
		}

		[Fact]
		public void LeavingTheTableReturnsToTheLobbyWithTheSessionResult()
		{
			using (TestGame game = new TestGame())
			{
				GameServer.Table table = Seated(game);
				GameServer.Seat mine;
				lock (game.Server.Sync)
				{
					// The one seat with a Session is this client's.
					mine = table.Taken.Single(s => s.Session != null);
				}
				GameObject.Find("GameMenuButton").SendMessage("OnClick");
				Click(Object.FindObjectOfType<GameScreenView>(), "BackToLobbyButton");
				// The same ErrorPopupView type serves as the leave confirmation, and its YesButton
				// confirms.
				game.Shown<ErrorPopupView>(20).transform.Find("YesButton").SendMessage("OnClick");

				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW));
				// The hand starts as the player sits, so the boot paid makes the session's balance.
				string[] result = ErrorShown(game);
				long balance;
				lock (game.Server.Sync)
				{
					// Computes the session net from the server's ledger. For example, a player who
					// joined and lost only the 100 boot gets -100, which gives "You went down by
					// 100 chips".
					balance = mine.Player.Chips - mine.ChipsAtJoin;
				}
				Assert.NotEqual(0L, balance);
				// A positive balance picks the winning text. Otherwise the balance is negated so
				// the text shows a positive amount, and {0:n0} adds thousands separators for the
				// current culture.
				Assert.Equal(new[] { "Game Results", balance > 0 ? string.Format("Nice Work! You won {0:n0} chips in that session.", balance)
					: string.Format("You went down by {0:n0} chips in that session.", -balance) }, result);
				// TableOf returning null shows the server has removed this session from the table.
				Assert.Null(game.Server.TableOf(mine.Session));
			}
		}

		[Fact]
		public void AnotherPlayerLeavingEmptiesTheSeat()
		{
			// A short gap between hands lets the next deal happen well inside the test's waits.
			using (TestGame game = new TestGame(server => server.NextHandDelayMs = 300))
			{
				GameServer.Table table = Seated(game);
				GameServer.Seat other;
				lock (game.Server.Sync)
				{
					other = table.Taken.First(s => s.Session == null);
				}
				PlayerView view = Seated(other.Index);
				Assert.True(view.transform.Find("Group").gameObject.activeSelf);
				lock (game.Server.Sync)
				{
					// Removes the opponent on the server side directly, as if that player had
					// left.
					game.Server.Leave(table, other);
				}
				Assert.True(game.RunUntil(() => GameModel.instance.Table.GetPlayerBySeatId(other.Index) == null));
				Assert.False(view.transform.Find("Group").gameObject.activeSelf);
				Assert.Equal(2, GameModel.instance.Table.Players.Count);
				Assert.Equal(TeenPattiSceneManager.SCREEN_GAME, GameView.CurrentScreen);

				// This player packs; the seat stays empty once the next hand is dealt.
				long gameId = GameModel.instance.Table.GameId;
				// Packing is only clicked once the table says it is this player's turn.
				Assert.True(game.RunUntil(() => GameModel.instance.Table.CurrentSeat == GameModel.instance.ThisPlayer.SeatId));
				Click(Object.FindObjectOfType<ThisPlayerView>(), "PackButton");
				Assert.True(game.RunUntil(() => GameModel.instance.Table.GameId != gameId));
				// Two seconds of game time covers the deal before the seat is checked again; this
				// wait is not asserted.
				float dealt = Time.time + 2f;
				game.RunUntil(() => Time.time > dealt);
				Assert.False(view.transform.Find("Group").gameObject.activeSelf);
			}
		}

		[Fact]
		public void TableChatIsEchoedAndPrivateChatGoesToTheSeat()
		{
			var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
			using (TestGame game = Logged(log))
			{
				GameServer.Table table = Seated(game);
				GameScreenView screen = Object.FindObjectOfType<GameScreenView>();
				// The popup is reached by its path under the screen rather than looked up by type,
				// since FindObjectOfType skips inactive objects.
				ChatHistoryPopupView chat = screen.transform.Find("ChatHistoryPopup").GetComponent<ChatHistoryPopupView>();
				UILabel bubble = GameObject.Find("ThisPlayerHud").transform.Find("ActiveGroup/ChatBubble/ChatBubbleLabel").GetComponent<UILabel>();

				// A message typed to the table comes back from the server to the history and the bubble.
				Click(screen, "Button_Chat");
				Assert.True(game.RunUntil(() => chat.gameObject.activeInHierarchy));
				chat.transform.Find("Group_ChatBar/Input_ChatText").GetComponent<UIInput>().value = "hello all";
				Click(chat, "Button_Send");
				// The [eedd82] colour tag and "Me:" mark this player's own table messages. The
				// wait lasts until the server's echo reaches the history.
				Assert.True(game.RunUntil(() => ChatHistoryPopupView.AllMessages.LastOrDefault() == "[eedd82]Me: [-]hello all"));
				Assert.Equal("hello all", bubble.text);

				// A predefined message, privately to an opponent.
				PlayerModel other = GameModel.instance.Table.Players.First(p => p != GameModel.instance.ThisPlayer);
				// Opening the popup with a username aims the next message privately at that
				// player.
				Object.FindObjectOfType<GameView>().ShowChatHistoryPopup(other.PlayerInfo.userName);
				// All predefined message buttons share the name "z", so this one is picked by its
				// label text.
				chat.GetComponentsInChildren<ButtonEventHandler>(true).First(b => b.name == "z" && b.GetComponent<UILabel>().text == "Play Fast").SendMessage("OnClick");
				Assert.True(game.RunUntil(() => log.Contains("[server] <- CM_SEND_CHAT_MESSAGE_PRIVATE")));
				// Private messages use the [00bfff] colour tag and the form "Me to name:".
				Assert.Equal("[00bfff]Me to " + other.PlayerInfo.userName + ": [-]Play Fast", ChatHistoryPopupView.AllMessages.Last());

				// A quick message of one's own: typed on the keyboard the add button opens, then sent.
				Click(screen, "Button_Chat");
				Click(chat, "Button_AddNewPdms");
				// The handler opens a TouchScreenKeyboard. The test sets its text and done flag in
				// place of a user typing and confirming.
				TouchScreenKeyboard keyboard = Object.FindObjectOfType<TeenPattiChatHandler>().keyboard;
				keyboard.text = "Good luck";
				keyboard.done = true;
				// The game names the quick messages one adds 9999, 9998, ...
				Assert.True(game.RunUntil(() => chat.GetComponentsInChildren<ButtonEventHandler>(true).Any(b => b.name == "9999" && b.GetComponent<UILabel>().text == "Good luck")));
				// A cancelled keyboard adds nothing.
				Click(chat, "Button_AddNewPdms");
				keyboard = Object.FindObjectOfType<TeenPattiChatHandler>().keyboard;
				keyboard.text = "Bye";
				// Setting both done and wasCanceled acts like a user dismissing the keyboard,
				// which must not add a button.
				keyboard.done = keyboard.wasCanceled = true;
				game.RunUntil(() => false, 0.3);
				Assert.DoesNotContain(chat.GetComponentsInChildren<UILabel>(true), label => label.text == "Bye");
				// Clicking the added quick message sends it to the table, so it comes back in the
				// own-message colour.
				Click(chat, "9999");
				Assert.True(game.RunUntil(() => ChatHistoryPopupView.AllMessages.LastOrDefault() == "[eedd82]Me: [-]Good luck"));

				// Another player's client sits at the table and messages this player privately.
				using (var second = new System.Net.Sockets.TcpClient("127.0.0.1", game.Server.Port))
				{
					var peer = new GameServer.Session(game.Server, second);
					peer.Send(new TeenPatti.Network.Packets.CM_DEVICE_AUTH { deviceId = "second-device" });
					// Asking for the same limit and game type puts the second client at the
					// existing table, making four players.
					peer.Send(new TeenPatti.Network.Packets.CM_REQUEST_JOIN_GAME { limitTable = table.Config.isLimited, gameType = table.GameType });
					Assert.True(game.RunUntil(() => GameModel.instance.Table.Players.Count == 4));
					peer.Send(new TeenPatti.Network.Packets.CM_SEND_CHAT_MESSAGE_PRIVATE { seatIndex = GameModel.instance.ThisPlayer.SeatId, message = "psst" });
					// The name is read from the server's player registry for that device, because
					// the client shows the sender by that name.
					string name = game.Server.Players.Find("second-device").Name;
					Assert.True(game.RunUntil(() => ChatHistoryPopupView.AllMessages.LastOrDefault() == "[00bfff]" + name + " to Me: [-]psst"));
				}
			}
		}

		[Fact]
		public void ChatSwitchedOffSendsNothing()
		{
			var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
			using (TestGame game = Logged(log))
			{
				Seated(game);
				// Chat is a global setting, so it is switched back on at the end of the test.
				SettingsManager.SetIsChatOn(false);
				Click(Object.FindObjectOfType<GameScreenView>(), "Button_Chat");
				Assert.Equal("Chat is Off", ErrorShown(game)[0]);
				// Calls the dispatcher directly, past the UI check. The log must show no table
				// chat packet reaching the server during the next 0.5 seconds.
				Object.FindObjectOfType<EventDispatcher>().SendChat("anyone?");
				game.RunUntil(() => false, 0.5);
				Assert.DoesNotContain("[server] <- CM_SEND_CHAT_MESSAGE_TO_TABLE", log);
				SettingsManager.SetIsChatOn(true);
			}
		}
	}
}
