// The hand jobs at a table: the hand starts, bets, seeing cards, packing, timing out, side shows
// (as requester and as target), the show and the winner; then the client's own rules they rest on.
using System.Collections.Generic;
using System.Linq;
using TeenPatt.Cards;
using TeenPatti.Game;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace TeenPatti.Tests
{
	/// <summary>
	/// Each test plays part of a hand through the real client screens, against the server the game
	/// object builds, then reads both the client's models and views and that server's state.
	/// `MyTurn` is the shared entry: it logs in, joins a table and waits for this player's turn, so
	/// every hand test starts with this player to act.
	/// </summary>
	public class HandTests
	{
		/// <summary>Logs in, joins a limited (or a no-limit) table through the dispatcher's play call
		/// (what the lobby tiles call) and waits for this player's first turn.</summary>
		private static GameServer.Table MyTurn(TestGame game, bool limited = true)
		{
			// The join is asked for only once the lobby screen is up, so it follows a finished
			// login.
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_PLAY_NOW));
			Object.FindObjectOfType<EventDispatcherV2>().PlayGame(limited, TeenPattiGameType.TEENPATTI);
			// `Table` stays null until a table is joined, so the null check guards the
			// `CurrentSeat` read on the frames before that.
			Assert.True(game.RunUntil(() => GameModel.instance.Table != null && GameModel.instance.Table.CurrentSeat == GameModel.instance.ThisPlayer.SeatId));
			// `Single` throws unless the server holds exactly one table, so a second table made by
			// the join fails here.
			return game.Server.Tables.Single();
		}

		/// <summary>The object at the path under the game screen's view.</summary>
		private static GameObject Find(string path)
		{
			// `transform.Find` gives null for a path that matches nothing, so a mistyped path
			// fails with a null reference on `.gameObject` and not on a later assertion.
			return Object.FindObjectOfType<GameScreenView>().transform.Find(path).gameObject;
		}

		/// <summary>The object at the path under this player's view (its buttons are found there).</summary>
		private static GameObject Mine(string path)
		{
			return Object.FindObjectOfType<ThisPlayerView>().transform.Find(path).gameObject;
		}

		/// <summary>Runs frames until the dealer says the message (its chat shows one line at a time).</summary>
		private static bool DealerSays(TestGame game, string message)
		{
			// The label is looked up once, and the predicate rereads its text on each frame. A
			// false result is returned rather than asserted, so callers wrap the call in
			// `Assert.True`.
			UILabel dealer = Find("DealerChatLabel").GetComponent<UILabel>();
			return game.RunUntil(() => dealer.text == message);
		}

		[Fact]
		public void TheHandStartsWithTheBootInThePotAndThisPlayersTurn()
		{
			using (TestGame game = new TestGame())
			{
				GameServer.Table table = MyTurn(game);
				TableModel model = GameModel.instance.Table;
				PlayerModel me = GameModel.instance.ThisPlayer;
				Assert.Equal(table.GameId, model.GameId);
				// Three seats each pay the boot of 100: 3 × 100 = 300.
				Assert.Equal(300, model.PotAmount);
				Assert.All(model.Players, p => Assert.True(p.Active));
				Assert.Equal(100, me.MinimumBet);
				// The 10000 starting chips less the 100 boot leave 9900. The chip count can lag
				// the model, so the test waits for it.
				Assert.True(game.RunUntil(() => me.Chips == 9900));
				Assert.True(Mine("ButtonsPopupView").activeInHierarchy);
				// The player has not seen the cards yet, so the bet button shows the blind sprite.
				Assert.Equal("ButtonBlind", Mine("ButtonsPopupView/BetButton").GetComponent<UISprite>().spriteName);
				Assert.True(Find("ThisPlayerHud/ActiveGroup/ActiveGroupChild/Timer/TimerRing").activeInHierarchy);
				Assert.StartsWith("New game in", Find("DealerNewGameLabel").GetComponent<UILabel>().text);
				Assert.True(DealerSays(game, "Collecting boot amount of 100"));
			}
		}

		[Fact]
		public void ABlindBetGoesIntoThePotAndTheOpponentsSeeAndCall()
		{
			using (TestGame game = new TestGame())
			{
				MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				// The click bets the current minimum of 100 as a blind.
				Mine("ButtonsPopupView/BetButton").SendMessage("OnClick");

				Assert.True(DealerSays(game, me.PlayerInfo.userName + " played a blind of 100"));
				Assert.True(DealerSays(game, "Kavya played a chaal of 200"));
				// This player has paid 100 boot and 100 blind, so 10000 − 200 = 9800.
				Assert.True(game.RunUntil(() => GameModel.instance.Table.CurrentSeat == me.SeatId && me.Chips == 9800));
				Assert.All(GameModel.instance.Table.Players.Where(p => p != me), p => Assert.Equal(GamerStatus.CHAAL, p.status));
				Assert.All(GameModel.instance.Table.Players.Where(p => p != me), p => Assert.True(p.Seen));
				// The opponents' chaals of 200 are twice a stake of 100, so a blind player's
				// minimum stays at 100.
				Assert.Equal(100, me.MinimumBet);
				CenterChipStack pot = Object.FindObjectOfType<CenterChipStack>();
				// The pot is the 300 in boots, plus this player's 100 blind, plus two chaals of
				// 200, which makes 800.
				Assert.True(game.RunUntil(() => pot.GetComponentsInChildren<UILabel>().Any(l => l.text == "TOTAL POT: 800")));
			}
		}

		[Fact]
		public void SeeingTheCardsShowsTheDealtHandAndTurnsTheBlindIntoAChaal()
		{
			using (TestGame game = new TestGame())
			{
				GameServer.Table table = MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				GameObject see = Mine("ButtonsPopupView/SeeButton");
				Assert.True(game.RunUntil(() => see.activeSelf));
				see.SendMessage("OnClick");

				// This player's server-side gamer is the only one whose seat has a session. The
				// opponents' seats have none.
				GameServer.Gamer mine = game.Server.Hands[table].Gamers.Single(g => g.Seat.Session != null);
				Assert.True(game.RunUntil(() => me.Hand.IsVisible));
				Assert.Equal(mine.Hand.handType, me.Hand.handType);
				for (int i = 0; i < 3; i++)
				{
					TeenPatti.Network.Packets.Card card = mine.Hand.cards[i];
					// Each card's sprite name is its rank's name followed by its suit, and the
					// cards must appear in the server's order.
					Assert.Equal(card.rank.ToString() + card.suit, Mine("Group/Cards/Cards/" + i).GetComponent<UISprite>().spriteName);
					Assert.True(Mine("Group/Cards/Cards/" + i).activeSelf);
				}
				Assert.Equal(GamerStatus.SEEN, me.status);
				// Seeing doubles the minimum from the stake of 100 to 200.
				Assert.Equal(200, me.MinimumBet);
				Assert.True(Mine("ButtonsPopupView").activeSelf);
				Assert.Equal("ButtonChaal", Mine("ButtonsPopupView/BetButton").GetComponent<UISprite>().spriteName);
				Assert.False(see.activeSelf);
			}
		}

		[Fact]
		public void PackingFoldsThisPlayerAndTheLastOneInWinsThePot()
		{
			// With a single opponent, packing leaves one player in, and that ends the hand.
			using (TestGame game = new TestGame(server => server.Opponents = new[] { "Arjun" }))
			{
				MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				Mine("ButtonsPopupView/BetButton").SendMessage("OnClick");
				Assert.True(DealerSays(game, "Arjun played a chaal of 200"));
				Assert.True(game.RunUntil(() => GameModel.instance.Table.CurrentSeat == me.SeatId));
				// This player is blind and faces a chaal of 200, and now packs on the returned
				// turn.
				Mine("ButtonsPopupView/PackButton").SendMessage("OnClick");

				Assert.True(DealerSays(game, me.PlayerInfo.userName + " packed"));
				Assert.False(me.Active);
				Assert.False(Mine("ButtonsPopupView").activeSelf);
				Assert.True(game.RunUntil(() => GameModel.instance.Table.tableState == TeenPatti.Table.TableState.GAME_OVER));
				// No hand is shown: the winner takes the two boots and both bets.
				Assert.True(DealerSays(game, "Arjun won 500"));
				Assert.Contains("POT VALUE 500 ", Find("Group_WinningPlayerBottom/Group_WinningPlayer/Label_PotValue").GetComponent<UILabel>().text);
			}
		}

		[Fact]
		public void ATurnLeftToTimeOutPacksThisPlayer()
		{
			// A 200 ms turn limit lets the turn run out with no click.
			using (TestGame game = new TestGame(server => server.TurnTimeoutMs = 200))
			{
				MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;

				// Nothing is clicked: the timeout alone packs the player.
				Assert.True(DealerSays(game, me.PlayerInfo.userName + " packed"));
				Assert.False(me.Active);
				Assert.False(Mine("ButtonsPopupView").activeSelf);
			}
		}

		/// <summary>Sees the cards, bets a chaal and waits for the turn to come back.</summary>
		private static void SeeAndChaal(TestGame game)
		{
			PlayerModel me = GameModel.instance.ThisPlayer;
			GameObject see = Mine("ButtonsPopupView/SeeButton");
			Assert.True(game.RunUntil(() => see.activeSelf));
			see.SendMessage("OnClick");
			Assert.True(game.RunUntil(() => me.Hand.IsVisible));
			// After seeing, the bet button bets the seen minimum of twice the stake, 2 × 100 =
			// 200.
			Mine("ButtonsPopupView/BetButton").SendMessage("OnClick");
			Assert.True(DealerSays(game, me.PlayerInfo.userName + " played a chaal of 200"));
		}

		[Fact]
		public void AnAcceptedSideShowShowsBothHandsAndTheLoserPacks()
		{
			using (TestGame game = new TestGame())
			{
				GameServer.Table table = MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				SeeAndChaal(game);
				// The turn has to come round again, past both opponents, before the side show can
				// be asked.
				Assert.True(game.RunUntil(() => GameModel.instance.Table.CurrentSeat == me.SeatId));
				GameObject show = Mine("ButtonsPopupView/ShowButton");
				Assert.True(show.activeSelf);
				// Three players are still in, so the show button is expected to offer a side show.
				// The two-player tests below expect `ButtonShow` instead.
				Assert.Equal("ButtonSideshow", show.GetComponent<UISprite>().spriteName);
				show.SendMessage("OnClick");

				GameServer.Hand hand = game.Server.Hands[table];
				// The side show is expected to go to this opponent. Its server-side hand is what
				// the client must show afterwards.
				GameServer.Gamer target = hand.Gamers.Single(g => g.Seat.Player.Name == "Kavya");
				GameServer.Gamer loser = null;
				// Who loses depends on the dealt cards, so the loser is taken as whichever gamer
				// the server makes inactive. The assignment inside the lambda keeps it for the
				// next checks.
				Assert.True(game.RunUntil(() => (loser = hand.Gamers.FirstOrDefault(g => !g.Active)) != null));
				// The client marks the same seat as out. Seats are matched by the server's seat
				// index.
				Assert.True(game.RunUntil(() => !GameModel.instance.Table.GetPlayerBySeatId(loser.Seat.Index).Active));
				PlayerModel kavya = GameModel.instance.Table.GetPlayerBySeatId(target.Seat.Index);
				// The cards are compared as rank-and-suit strings, in order, between the server's
				// hand and the one revealed on the client.
				Assert.Equal(target.Hand.cards.Select(c => c.rank.ToString() + c.suit), kavya.Hand.cards.Select(c => c.rank.ToString() + c.suit));
			}
		}

		[Fact]
		public void ASideShowAskedOfThisPlayerCanBeDenied()
		{
			// This setting makes the opponents ask for side shows, so one reaches this player
			// after its chaal.
			using (TestGame game = new TestGame(server => server.OpponentsAskSideShow = true))
			{
				MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				SeeAndChaal(game);
				GameObject window = Find("GameScreenGroup/Window_SideShow");
				Assert.True(game.RunUntil(() => window.activeSelf));
				Assert.Equal("Arjun requested a sideshow. Do you want to accept?", window.transform.Find("CenterLabel").GetComponent<UILabel>().text);
				window.transform.Find("DenyButton").SendMessage("OnClick");

				// The game goes on: the two opponents settle their own side show, and this player,
				// still in, is one of the last two.
				Assert.True(game.RunUntil(() => GameModel.instance.Table.CurrentSeat == me.SeatId));
				Assert.False(window.activeSelf);
				Assert.True(me.Active);
				// `byte.MaxValue` is expected once no side show request is pending.
				Assert.Equal(byte.MaxValue, GameModel.instance.Table.SideShowRequestedSeatId);
				// Refused, so the asker's cards were never shown here.
				Assert.False(GameModel.instance.Table.Players.Single(p => p.PlayerInfo.userName == "Arjun").Hand.IsVisible);
				// Only two players remain, so the button has gone back from side show to show.
				Assert.Equal("ButtonShow", Mine("ButtonsPopupView/ShowButton").GetComponent<UISprite>().spriteName);
			}
		}

		/// <summary>The view showing the seat: this player's or an opponent's.</summary>
		private static Component ViewOf(int seat)
		{
			// This player's own seat has its own view. Opponents sit in the four
			// `player0`–`player3` slots.
			if (seat == GameModel.instance.ThisPlayer.SeatId)
			{
				return Object.FindObjectOfType<ThisPlayerView>();
			}
			// Empty slots have a null `playerModel` and are skipped. `Single` throws if no slot,
			// or more than one, shows the seat.
			return Enumerable.Range(0, 4).Select(i => Find("Players/player" + i).GetComponent<PlayerView>()).Single(v => v.playerModel != null && v.playerModel.SeatId == seat);
		}

		[Fact]
		public void AShowEndsTheHandAndTheWinnerIsCrownedAndPaid()
		{
			// With one opponent the show button offers a full show at once, and a show ends the
			// hand.
			using (TestGame game = new TestGame(server => server.Opponents = new[] { "Arjun" }))
			{
				MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				GameObject show = Mine("ButtonsPopupView/ShowButton");
				Assert.Equal("ButtonShow", show.GetComponent<UISprite>().spriteName);
				show.SendMessage("OnClick");

				Assert.True(DealerSays(game, me.PlayerInfo.userName + " asked Arjun for a show."));
				PlayerModel winner = null;
				// `SingleOrDefault` returns null until a crown appears, and throws if two players
				// wear one.
				Assert.True(game.RunUntil(() => (winner = GameModel.instance.Table.Players.SingleOrDefault(p => p.HasCrown)) != null));
				Assert.Equal(TeenPatti.Table.TableState.GAME_OVER, GameModel.instance.Table.tableState);
				Assert.True(ViewOf(winner.SeatId).transform.Find("Group/Sprite_Crown").gameObject.activeSelf);
				// This maps each hand type to the name the dealer uses. The indexer throws for any
				// type not listed.
				string hand = new Dictionary<TeenpattiHandType, string> { { TeenpattiHandType.OTHER, "High Card" }, { TeenpattiHandType.PAIR, "Pair" },
					{ TeenpattiHandType.FLUSH, "Color" }, { TeenpattiHandType.STRAIGHT, "Sequence" }, { TeenpattiHandType.STRAIGHTFLUSH, "Pure Sequence" },
					{ TeenpattiHandType.TRIO, "Trail" } }[winner.Hand.handType];
				Assert.True(DealerSays(game, winner.PlayerInfo.userName + " won 300 with " + hand));

				// The pot of two boots and the show's blind bet goes to the winner.
				GameServer.Player paid = game.Server.Tables.Single().Seats[winner.SeatId].Player;
				// Each side paid a 100 boot, and this player also paid the 100 show blind, so a
				// winning player ends on 10000 − 200 + 300 = 10100 and a winning opponent on 10000
				// − 100 + 300 = 10200.
				Assert.Equal(winner == me ? 10100 : 10200, paid.Chips);
				// The client's chip count catches up with the server's over some frames.
				Assert.True(game.RunUntil(() => winner.Chips == paid.Chips));
			}
		}

		[Fact]
		public void CardRanksFollowOneAnotherWithoutWrappingRoundAndRankByValue()
		{
			// `IsNextAfter` holds only for the rank exactly one step up. ACE counts as next after
			// KING, but TWO is not next after ACE.
			Assert.True(CardRank.SIX.IsNextAfter(CardRank.FIVE));
			Assert.True(CardRank.ACE.IsNextAfter(CardRank.KING));
			Assert.False(CardRank.FIVE.IsNextAfter(CardRank.SIX));
			Assert.False(CardRank.SEVEN.IsNextAfter(CardRank.FIVE));
			Assert.False(CardRank.TWO.IsNextAfter(CardRank.ACE));

			Assert.True(CardRank.ACE.IsBetterThan(CardRank.KING));
			Assert.True(CardRank.THREE.IsBetterThan(CardRank.TWO));
			// `IsBetterThan` is strict: equal ranks are not better.
			Assert.False(CardRank.TEN.IsBetterThan(CardRank.TEN));
			Assert.False(CardRank.TWO.IsBetterThan(CardRank.ACE));
		}

		[Fact]
		public void TheBetFollowsTheStakeDoublesWhenSeenAndStaysUnderTheTableMaximum()
		{
			using (TestGame game = new TestGame())
			{
				GameServer.Table table = MyTurn(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				TeenPattiSlider slider = Mine("ButtonsPopupView/BetAmountSlider").GetComponent<TeenPattiSlider>();

				// Blind: the stake is the minimum, and at most half the table maximum (12800) is bet.
				Assert.Equal(100, me.MinimumBet);
				Assert.Equal(6400, slider.MaxBet);
				// A raise doubles the minimum; the buttons hide once the bet is made.
				TestGame.Click(slider.transform.Find("PlusButton"));
				Mine("ButtonsPopupView/BetButton").SendMessage("OnClick");
				// The buttons hide right on the click, before the server answers.
				Assert.False(Mine("ButtonsPopupView/BetButton").activeInHierarchy);
				Assert.True(DealerSays(game, me.PlayerInfo.userName + " played a blind of 200"));
				Assert.True(game.RunUntil(() => GameModel.instance.Table.CurrentSeat == me.SeatId));
				// The 200 blind raised the stake, so the blind minimum is now 200.
				Assert.Equal(200, me.MinimumBet);
				// The slider's raise state is cleared once the bet is made.
				Assert.False(slider.stateRaise);

				// Seeing doubles the minimum once, and the whole table maximum may be bet.
				GameObject see = Mine("ButtonsPopupView/SeeButton");
				Assert.True(game.RunUntil(() => see.activeSelf));
				see.SendMessage("OnClick");
				Assert.True(game.RunUntil(() => me.Hand.IsVisible));
				// Twice the stake of 200 gives 400.
				Assert.Equal(400, me.MinimumBet);
				// The player has 10000 − 100 boot − 200 blind = 9700 chips. That is below the
				// 12800 table maximum, so 9700 is the most the player can bet.
				Assert.Equal(9700, slider.MaxBet);

				// A seen player's minimum is twice the stake, capped at the table maximum; short of
				// it, the player is offered chips to buy.
				lock (game.Server.Sync)
				{
					// A turn start with a stake of 8000 is pushed straight to the table.
					table.SendToAll(new TeenPatti.Network.Packets.SM_TURN_START { gameId = table.GameId, currentPlayerSeat = me.SeatId, betAllowed = true, currentStake = 8000, serverTurnEndTime = 15000 });
				}
				// Twice 8000 is 16000, which the 12800 table maximum caps.
				Assert.True(game.RunUntil(() => me.MinimumBet == 12800));
				// A minimum of 12800 exceeds the player's 9700 chips, so the buy-chips popup is
				// expected.
				Assert.True(game.RunUntil(() => Object.FindObjectOfType<InsufficientFundsPopupView>() != null && Object.FindObjectOfType<InsufficientFundsPopupView>().gameObject.activeInHierarchy));
			}
		}

		[Fact]
		public void ANoLimitBetIsChosenWithTheSlidersButtons()
		{
			using (TestGame game = new TestGame())
			{
				// `false` asks for a no-limit table.
				MyTurn(game, false);
				PlayerModel me = GameModel.instance.ThisPlayer;
				NoLimitSlider slider = Mine("ButtonsPopupView/NoLimitBetAmountSlider").GetComponent<NoLimitSlider>();
				Assert.True(game.RunUntil(() => slider.CurrentBet == 100));
				// The steps double from the minimum up to all the chips.
				TestGame.Click(slider.transform.Find("PlusButton"));
				// The steps go 100 → 200 → 400, and the minus button brings the bet back to 200.
				TestGame.Click(slider.transform.Find("PlusButton"));
				TestGame.Click(slider.transform.Find("MinusButton"));
				Assert.Equal("200", Mine("ButtonsPopupView/BetButton/Label").GetComponent<UILabel>().text);
				Mine("ButtonsPopupView/BetButton").SendMessage("OnClick");
				Assert.True(DealerSays(game, me.PlayerInfo.userName + " played a blind of 200"));
			}
		}
	}
}
