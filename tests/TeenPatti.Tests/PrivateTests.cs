// The private table, sit and go and sweepstakes jobs, from the lobby tiles through the stand-in
// server; and the rules they rest on: the sit and go join refusals and the sweepstakes caches.
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TeenPatti.Tests.TestGame;

namespace TeenPatti.Tests
{
	/// <summary>
	/// Drives the private table, sit and go and sweepstakes tiles from the lobby through to the
	/// server's tables, rooms and contest lists.
	/// </summary>
	public class PrivateTests
	{
		// The lobby names its tiles by their place; for a new player: sit and go 904, sweepstakes
		// 905, private table 906.
		private const string Tiles = "PlayNowItemsPopup/MiddleButtonGroup/NewMiddleButtons/Grid/";
		private const string SitNGoTile = Tiles + "904";
		private const string SweepStakesTile = Tiles + "905";
		private const string PrivateTableTile = Tiles + "906";

		private static PlayNowScreenView InLobby(TestGame game)
		{
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW));
			return Object.FindObjectOfType<PlayNowScreenView>();
		}

		private static void Click(Component view, string path)
		{
			// `SendMessage` calls the tile's `OnClick` as a click would. A path that matches
			// nothing fails on the null transform.
			view.transform.Find(path).SendMessage("OnClick");
		}



		/// <summary>Counts the requests of a kind the server receives.</summary>
		private static int[] Count(TestGame game, string packet)
		{
			// The count sits in an array so the log lambda can update it and the caller can read
			// it later. `Interlocked` is used because the server logs from its own thread.
			int[] count = { 0 };
			// The previous log delegate is kept and still called, so counters stack (as in the two
			// below) and the log output goes on.
			System.Action<string> log = game.Server.Log;
			game.Server.Log = line =>
			{
				// Only an exact match on the received-line text is counted.
				if (line == "[server] <- " + packet)
				{
					Interlocked.Increment(ref count[0]);
				}
				log(line);
			};
			return count;
		}

		[Fact]
		public void SweepstakesTileShowsTheContestItsDetailsAndTheRankingWithTheOwnRank()
		{
			using (TestGame game = new TestGame())
			{
				Click(InLobby(game), SweepStakesTile);
				SweepStakesPopupView list = game.Shown<SweepStakesPopupView>();
				SweepStakesPromotionView current = list.transform.Find("Group_CurrentPromotion").GetComponent<SweepStakesPromotionView>();
				Assert.Equal("Monsoon Millions", current.Label_title.text);
				Assert.Equal("Top 3 win 1,00,000 chips", current.Label_winnings.text);
				Assert.Equal("SweepStakesGreenRibbon", current.Sprite_ribbon.spriteName);

				current.Button_Info.SendMessage("OnClick");
				SweepStakesInfoPopupView info = game.Shown<SweepStakesInfoPopupView>();
				Assert.Equal("Monsoon Millions", Text(info, "Label_Title"));
				Assert.Equal("4 Days 23 Hours 59 Minutes Left!", Text(info, "Label_TimeLeft"));

				// Chip balance: 250,000 (Rohan), the player's 10,000, then 6,000 (Aisha).
				current.Button_Rankings.SendMessage("OnClick");
				SweepStakesRankingPopupView ranking = game.Shown<SweepStakesRankingPopupView>();
				Assert.Equal("Current Ranking: [26C0FF]Monsoon Millions", Text(ranking, "Label_Title"));
				// The player's rank arrives some frames after the popup opens.
				Assert.True(game.RunUntil(() => ranking.ThisPlayerEntry.RankLabel.text == "#2"));
				Assert.Equal(GameModel.instance.ThisPlayer.PlayerInfo.userName, ranking.ThisPlayerEntry.PlayerName.text);
				Assert.Equal("10,000", ranking.ThisPlayerEntry.DetailLabel.text);
				Assert.Equal(new[] { "Rohan", ranking.ThisPlayerEntry.PlayerName.text, "Aisha" }, ranking.Rows.Take(3).Select(r => r.PlayerName.text));
				// Only three players rank, so the fourth row stays hidden.
				Assert.False(ranking.Rows[3].gameObject.activeSelf);
			}
		}

		[Fact]
		public void NoSweepstakesShowsTheMessage()
		{
			// Emptying the server's contest list before start-up leaves the tile nothing to show.
			using (TestGame game = new TestGame(server => server.SweepStakes.Clear()))
			{
				Click(InLobby(game), SweepStakesTile);
				Assert.Equal("No Sweepstakes at the moment", Text(game.Shown<ErrorPopupView>(), "TopLabel"));
				Assert.Null(Object.FindObjectOfType<SweepStakesPopupView>());
			}
		}

		[Fact]
		public void SweepstakesAnswersAreKeptForFiveMinutes()
		{
			using (TestGame game = new TestGame())
			{
				// Both counters go in before the tile is clicked, so every request is seen.
				int[] details = Count(game, "CM_SWEEPSTAKE_DETAILS");
				int[] rankings = Count(game, "CM_SWEEPSTAKE_RANKING");
				Click(InLobby(game), SweepStakesTile);
				SweepStakesPopupView list = game.Shown<SweepStakesPopupView>();
				SweepStakesManager manager = Object.FindObjectOfType<DataManager>().SweepStakesManager;

				// The list brings the current contest's details; a past one's are asked for once.
				list.ShowStakeInfo(2);
				Assert.Equal("Monsoon Millions", Text(game.Shown<SweepStakesInfoPopupView>(), "Label_Title"));
				list.ShowStakeInfo(1);
				Assert.True(game.RunUntil(() => Text(Object.FindObjectOfType<SweepStakesInfoPopupView>(), "Label_Title") == "Diwali Dhamaka"));
				// This repeat and the repeated ranking call below must come from the cache. Each
				// request is counted once.
				list.ShowStakeInfo(1);
				list.ShowRankings(2);
				Assert.True(game.RunUntil(() => Object.FindObjectOfType<SweepStakesRankingPopupView>() != null));
				list.ShowRankings(2);
				// One extra frame gives any stray request time to reach the server before the
				// counts are read.
				game.RunUntil(() => false, 1);
				Assert.Equal(1, details[0]);
				Assert.Equal(1, rankings[0]);

				// A new list within five minutes keeps the contest it had; after, it is replaced.
				lock (game.Server.Sync)
				{
					// Changes the server's list, so a fresh request would return a different
					// current contest.
					game.Server.SweepStakes.RemoveAt(1);
				}
				list.Hide();
				Click(Object.FindObjectOfType<PlayNowScreenView>(), SweepStakesTile);
				game.RunUntil(() => false, 1);
				// Within the five minutes, the cached list still names contest 2 as current.
				Assert.Equal(2, manager.GetCurrentStake().id);
				// Frames are stepped one by one, since there is no condition to wait on.
				for (int i = 0; i < 300 * 30; i++)
				{
					Engine.Frame();
				}
				list.Hide();
				Click(Object.FindObjectOfType<PlayNowScreenView>(), SweepStakesTile);
				// After the wait, the list is fetched again, and the server's changed contest
				// takes over.
				Assert.True(game.RunUntil(() => manager.GetCurrentStake().id == 1));
				Assert.Equal("Diwali Dhamaka", list.transform.Find("Group_CurrentPromotion").GetComponent<SweepStakesPromotionView>().Label_title.text);
			}
		}

		[Fact]
		public void PrivateTableIsMadeFromTheChosenTemplateAndSeatsThePlayer()
		{
			using (TestGame game = new TestGame())
			{
				Click(InLobby(game), PrivateTableTile);
				PrivateTablePopupView popup = game.Shown<PrivateTablePopupView>();
				// Moving the slider to 1 picks its top boot of 1000.
				popup.slider.value = 1;
				Assert.Equal("1000", Text(popup, "BootAmount/Value"));
				GameObject.Find("Toggle_NoLimit").GetComponent<UIToggle>().value = true;
				GameObject.Find("Toggle_Fast").GetComponent<UIToggle>().value = true;
				Click(popup, "CreateTableButton");

				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME));
				GameServer.Table table = game.Server.Tables.Single();
				TableModel model = GameModel.instance.Table;
				Assert.Equal(table.Id, model.Id);
				Assert.Equal(1000, model.GameConfig.boot);
				Assert.False(model.GameConfig.isLimited);
				// The Fast toggle is expected to give an 8000 ms action time.
				Assert.Equal(8000, model.GameConfig.actionTime);
				// The model's one player is the very `ThisPlayer` object, not a copy made from the
				// table data.
				Assert.Same(GameModel.instance.ThisPlayer, model.Players.Single());
			}
		}

		[Fact]
		public void PrivateTableBeyondThePlayersChipsIsRefused()
		{
			// 500 chips are below the 1000 boot picked at the slider's top.
			using (TestGame game = new TestGame(server => server.Players.StartingChips = 500))
			{
				Click(InLobby(game), PrivateTableTile);
				PrivateTablePopupView popup = game.Shown<PrivateTablePopupView>();
				popup.slider.value = 1;
				Click(popup, "CreateTableButton");
				Assert.Equal("Sorry, you don't have enough chips to make this table", Text(game.Shown<InsufficientFundsPopupView>(), "CentreLabel"));
				// One more frame lets a table request reach the server if one was sent. None must
				// have made a table.
				game.RunUntil(() => false, 1);
				Assert.Empty(game.Server.Tables);
			}
		}

		[Fact]
		public void SitAndGoWaitsForItsPlayersThenPlaysTheMatchToItsResult()
		{
			// A 500 ms fill delay seats the other players one at a time, so the waiting count can
			// be seen dropping.
			using (TestGame game = new TestGame(server => server.SngFillDelayMs = 500))
			{
				Click(InLobby(game), SitNGoTile);
				SitNGoPopupView picker = game.Shown<SitNGoPopupView>();
				// Three players: the gold sit and go, 5 gold, all to the winner.
				picker.transform.Find("Group_Players/Sprite_Bg").GetComponent<UIPopupList>().value = "3";
				// The prize pool is three buy-ins of 5 gold, 15 in all, and it goes to first
				// place.
				Assert.Equal("Prizes:  1st:   [FFE680]15    [-]    [-]", Text(picker, "Group_Prizes/Label_Prizes"));
				Click(picker, "Button_PlayNow");

				SitNGoWaitingPopupView waiting = game.Shown<SitNGoWaitingPopupView>();
				Assert.Equal("Waiting for 2 more player(s) to join", Text(waiting, "Label_WaitingForPlayers"));
				// The 5 gold buy-in is taken on joining, leaving 5.
				Assert.Equal(5, GameModel.instance.ThisPlayer.Gold);
				Assert.True(game.RunUntil(() => Text(waiting, "Label_WaitingForPlayers") == "Waiting for 1 more player(s) to join"));
				Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME));
				Assert.Equal(3, GameModel.instance.CurrentSngTemplateId);
				Assert.Equal(3, GameModel.instance.Table.Players.Count);

				// The match ends with the player holding every chip: first place takes the pool.
				lock (game.Server.Sync)
				{
					GameServer.Table table = game.Server.SngTables.Keys.Single();
					foreach (GameServer.Seat seat in table.Taken)
					{
						// Only this player's seat has a session. It gets every chip and the others
						// get none, so it places first.
						seat.Player.Chips = seat.Session != null ? 15000 : 0;
					}
					game.Server.EndSng(table);
				}
				TeenPatti.Notification.FacebookSharePopupView result = game.Shown<TeenPatti.Notification.FacebookSharePopupView>();
				Assert.Equal("1", Text(result, "Group_SngResult/Label_Position"));
				Assert.Equal("15 GOLD!", Text(result, "Group_Main/Label_ChipsWon"));
				Assert.Equal(TeenPattiSceneManager.SCREEN_PLAY_NOW, GameView.CurrentScreen);
				// The 5 gold left after the buy-in plus the 15 gold prize make 20.
				Assert.Equal(20, GameModel.instance.ThisPlayer.Gold);
			}
		}

		[Fact]
		public void LeavingTheSitAndGoWaitGivesTheBuyInBack()
		{
			using (TestGame game = new TestGame(server => server.SngFillDelayMs = 0))
			{
				Click(InLobby(game), SitNGoTile);
				// The default pick is the biggest chip buy-in within half the player's chips.
				Click(game.Shown<SitNGoPopupView>(), "Button_PlayNow");
				SitNGoWaitingPopupView waiting = game.Shown<SitNGoWaitingPopupView>();
				Assert.Equal("Waiting for 4 more player(s) to join", Text(waiting, "Label_WaitingForPlayers"));
				Assert.Equal(4500, GameModel.instance.ThisPlayer.PlayerInfo.chips);

				Click(waiting, "Button_Back");
				Assert.True(game.RunUntil(() => !waiting.gameObject.activeInHierarchy));
				Assert.Empty(game.Server.SngRooms);
				// Leaving the wait returns the buy-in, restoring the full 10000 chips.
				Assert.Equal(10000, GameModel.instance.ThisPlayer.PlayerInfo.chips);
				Assert.Equal(TeenPattiSceneManager.SCREEN_PLAY_NOW, GameView.CurrentScreen);
			}
		}

		[Fact]
		public void SitAndGoJoinRefusalsSayWhy()
		{
			// With 2 gold, the 5 gold template is out of reach.
			using (TestGame game = new TestGame(server => server.Players.StartingGold = 2))
			{
				InLobby(game);
				EventDispatcher dispatcher = Object.FindObjectOfType<EventDispatcher>();
				// Each pair is a template id and the expected refusal. Null means the join must
				// succeed. The order matters: the last refusal depends on the successful join just
				// before it.
				foreach (var join in new[] { (99, "The tournament is no longer available."), (3, "You do not have enough gold to join."),
					(1, null), (2, "You are already participating in another tournament.") })
				{
					dispatcher.JoinSngMatch(join.Item1);
					if (join.Item2 == null)
					{
						Assert.True(game.RunUntil(() => game.Server.SngRooms.Count == 1));
						continue;
					}
					ErrorPopupView error = game.Shown<ErrorPopupView>();
					Assert.Equal(join.Item2, Text(error, "CentreLabel"));
					Click(error, "CloseButton");
					// The error popup must close before the next join, so that `Shown` finds the
					// new one.
					Assert.True(game.RunUntil(() => !error.gameObject.activeInHierarchy));
				}
			}
		}
	}
}
