// The stand-in game server (not the real one: no accounts, no persistence): playing a hand at a
// table. Once two seats can pay the boot, the hand starts: each is dealt three cards from a
// shuffled deck and pays the boot into the pot, then the turns go round from the seat after the
// dealer. A client plays its turn (bet, see, pack, side show, show) or times out after the
// table's action time; a stand-in opponent sees its cards and calls the stake. Side shows and
// shows are decided by the three-card ranking (trail, pure sequence, sequence, colour, pair, high
// card). The winner takes the pot, and the next hand follows after a pause. Each finished hand
// counts in the games played of every gamer dealt in, and in the winner's pots won and biggest pot.
using System;
using System.Collections.Generic;
using System.Threading;
using BranoVex.Network.Packets;
using TeenPatt.Cards;
using TeenPatti.Game;
using TeenPatti.Network.Packets;
using TeenPatti.Table;

namespace GameServer
{
	/// <summary>A seat dealt into the hand being played.</summary>
	public class Gamer
	{
		public Seat Seat;
		public TeenpattiHand Hand;
		public bool Seen;
		public bool Active = true;
	}

	/// <summary>The hand being played at a table (or the last one, until the next starts).</summary>
	public class Hand
	{
		public readonly List<Gamer> Gamers = new List<Gamer>();
		public byte Dealer;
		/// <summary>A blind gamer bets the stake, a seen one twice the stake.</summary>
		public long Stake;
		/// <summary>Whose turn it is; null once the hand is over.</summary>
		public Gamer Current;
		public Gamer SideShowFrom;
		public Gamer SideShowTo;
		/// <summary>Counts the waits (turns, side-show answers), so a timer that fires late does nothing.</summary>
		public int Step;
		public Timer Timer;
	}

	public partial class Server
	{
		/// <summary>The pot id the client draws as the table's main pot.</summary>
		public const byte MainPot = 255;

		public readonly Dictionary<Table, Hand> Hands = new Dictionary<Table, Hand>();
		/// <summary>When set, a stand-in opponent asks the gamer before it for a side show whenever
		/// it may, instead of calling.</summary>
		public bool OpponentsAskSideShow;
		/// <summary>Milliseconds a client's turn lasts before it times out; 0 takes the table's
		/// actionTime.</summary>
		public int TurnTimeoutMs;
		/// <summary>Milliseconds from the end of a hand to the start of the next.</summary>
		public int NextHandDelayMs = 8000;

		private readonly Random shuffler = new Random();

		/// <summary>A seat taken at a table with no hand going starts one; the seat before deals, so
		/// the newcomer plays first.</summary>
		partial void OnSeated(Table table, Seat seat)
		{
			if (table.State == TableState.WAITING_FOR_PLAYERS)
			{
				List<Seat> taken = table.Taken;
				StartHand(table, taken[(taken.IndexOf(seat) + taken.Count - 1) % taken.Count].Index);
			}
		}

		partial void OnLeft(Table table, Seat seat)
		{
			Fold(table, seat);
		}

		/// <summary>The seat's gamer packs, if it is still in a hand being played.</summary>
		private void Fold(Table table, Seat seat)
		{
			Hand hand;
			if (Hands.TryGetValue(table, out hand) && hand.Current != null)
			{
				Gamer gamer = hand.Gamers.Find(g => g.Seat == seat);
				if (gamer != null && gamer.Active)
				{
					gamer.Active = false;
					table.SendToAll(new SM_FOLDED { gameId = table.GameId, seatId = seat.Index });
					Continue(table, hand, gamer);
				}
			}
		}

		private void StartHand(Table table, byte dealer)
		{
			List<Seat> dealt = table.Taken.FindAll(s => s.Player.Chips >= table.Config.boot);
			if (dealt.Count < 2)
			{
				table.State = TableState.WAITING_FOR_PLAYERS;
				table.SendToAll(new SM_TABLE_UPDATE_INFO { tableState = table.State });
				return;
			}
			Hand hand = new Hand { Dealer = dealer, Stake = table.Config.boot };
			Hands[table] = hand;
			List<Card> deck = new List<Card>();
			foreach (CardSuit suit in Enum.GetValues(typeof(CardSuit)))
			{
				foreach (CardRank rank in Enum.GetValues(typeof(CardRank)))
				{
					deck.Insert(shuffler.Next(deck.Count + 1), new Card { suit = suit, rank = rank });
				}
			}
			List<PotAction> boot = new List<PotAction>();
			foreach (Seat seat in dealt)
			{
				Card[] cards = deck.GetRange(3 * hand.Gamers.Count, 3).ToArray();
				Gamer gamer = new Gamer { Seat = seat, Hand = new TeenpattiHand { cards = cards, handType = HandType(cards) } };
				hand.Gamers.Add(gamer);
				boot.Add(Pay(table, gamer, table.Config.boot));
			}
			table.GameId++;
			table.State = TableState.STARTING_GAME;
			table.SendToAll(new SM_TABLE_UPDATE_INFO { tableState = table.State });
			table.SendToAll(new SM_GAME_START { gameId = table.GameId, dealerSeat = dealer, gamersSeats = dealt.ConvertAll(s => s.Index).ToArray(), gameType = table.GameType });
			table.State = TableState.PLAYING_GAME;
			table.SendToAll(new SM_CREATE_BOOT { gameId = table.GameId, potActions = boot.ToArray() });
			SendChips(table, dealt);
			Log("[server] table " + table.Id + " starts game " + table.GameId);
			StartTurn(table, hand, NextAfter(hand, dealer));
		}

		private void StartTurn(Table table, Hand hand, Gamer gamer)
		{
			hand.Current = gamer;
			Gamer before = Before(hand, gamer);
			int active = hand.Gamers.FindAll(g => g.Active).Count;
			table.SendToAll(new SM_TURN_START
			{
				gameId = table.GameId,
				currentPlayerSeat = gamer.Seat.Index,
				pot = table.Pot,
				betAllowed = true,
				sideShowAllowed = SideShowAllowed(hand, gamer),
				showAllowed = active == 2,
				currentStake = hand.Stake,
				serverTurnEndTime = table.Config.actionTime
			});
			if (gamer.Seat.Session != null)
			{
				Wait(table, hand, TurnTimeoutMs > 0 ? TurnTimeoutMs : table.Config.actionTime, () =>
				{
					gamer.Active = false;
					table.SendToAll(new SM_TIMED_OUT { gameId = table.GameId, seatId = gamer.Seat.Index });
					Continue(table, hand, gamer);
				});
				return;
			}
			hand.Step++;
			if (!gamer.Seen)
			{
				See(table, gamer);
			}
			if (OpponentsAskSideShow && active > 2 && before.Seen)
			{
				RequestSideShow(table, hand, gamer, before);
			}
			else
			{
				Bet(table, hand, gamer, Math.Min(MinimumBet(table, hand, gamer), gamer.Seat.Player.Chips), false);
			}
		}

		/// <summary>Runs then, under the server's lock, after ms unless the hand has moved on.</summary>
		private void Wait(Table table, Hand hand, long ms, Action then)
		{
			int step = ++hand.Step;
			if (hand.Timer != null)
			{
				hand.Timer.Dispose();
			}
			hand.Timer = new Timer(state =>
			{
				lock (Sync)
				{
					if (hand.Step == step && Tables.Contains(table) && Hands[table] == hand)
					{
						then();
					}
				}
			}, null, ms, Timeout.Infinite);
		}

		/// <summary>The bet a gamer must at least make, as the client works it out from the stake.</summary>
		private long MinimumBet(Table table, Hand hand, Gamer gamer)
		{
			long bet = gamer.Seen ? 2 * hand.Stake : hand.Stake;
			return table.Config.isLimited ? Math.Min(bet, gamer.Seen ? table.Config.maxBet : table.Config.maxBet / 2) : bet;
		}

		private PotAction Pay(Table table, Gamer gamer, long amount)
		{
			gamer.Seat.Player.Chips -= amount;
			table.Pot += amount;
			return new PotAction { type = PotActionType.PLAYER_TO_POT, source = gamer.Seat.Index, target = MainPot, amount = amount };
		}

		private void SendChips(Table table, List<Seat> seats)
		{
			foreach (Seat seat in seats)
			{
				table.SendToAll(new SM_PLAYER_AT_TABLE_CHIPS_UPDATED { seatId = seat.Index, chips = seat.Player.Chips });
			}
		}

		private void Bet(Table table, Hand hand, Gamer gamer, long amount, bool allIn)
		{
			PotAction action = Pay(table, gamer, amount);
			if (!allIn)
			{
				hand.Stake = gamer.Seen ? amount / 2 : amount;
			}
			table.SendToAll(new SM_BET { gameId = table.GameId, seatId = gamer.Seat.Index, bet = amount, allIn = allIn, potActions = new[] { action } });
			SendChips(table, new List<Seat> { gamer.Seat });
			Continue(table, hand, gamer);
		}

		private void See(Table table, Gamer gamer)
		{
			gamer.Seen = true;
			foreach (Seat seat in table.Taken)
			{
				if (seat.Session != null)
				{
					seat.Session.Send(seat == gamer.Seat ? (Packet)new SM_MY_CARDS { gameId = table.GameId, hand = gamer.Hand }
						: new SM_PLAYER_SAW_CARDS { gameId = table.GameId, seatId = gamer.Seat.Index });
				}
			}
		}

		/// <summary>Ends the hand when one gamer is left or no client is left in it (the best hand
		/// wins); else, when it was the gamer's turn, the next active gamer's turn starts.</summary>
		private void Continue(Table table, Hand hand, Gamer played)
		{
			List<Gamer> active = hand.Gamers.FindAll(g => g.Active);
			if (active.Count == 1 || !active.Exists(g => g.Seat.Session != null))
			{
				Finish(table, hand, active);
			}
			else if (hand.Current == played)
			{
				StartTurn(table, hand, NextAfter(hand, played.Seat.Index));
			}
		}

		private void RequestSideShow(Table table, Hand hand, Gamer from, Gamer to)
		{
			long cost = MinimumBet(table, hand, from);
			PotAction action = Pay(table, from, cost);
			hand.SideShowFrom = from;
			hand.SideShowTo = to;
			table.SendToAll(new SM_SIDE_SHOW_REQUESTED { gameId = table.GameId, fromSeatId = from.Seat.Index, toSeatId = to.Seat.Index, cost = cost, potActions = new[] { action } });
			SendChips(table, new List<Seat> { from.Seat });
			if (to.Seat.Session == null)
			{
				AnswerSideShow(table, hand, true);
			}
			else
			{
				Wait(table, hand, table.Config.sideShowTime, () => AnswerSideShow(table, hand, false));
			}
		}

		/// <summary>An accepted side show shows the two hands to the two gamers; the worse hand
		/// packs (the requester's, when they are equal).</summary>
		private void AnswerSideShow(Table table, Hand hand, bool accepted)
		{
			Gamer from = hand.SideShowFrom, to = hand.SideShowTo;
			hand.SideShowFrom = hand.SideShowTo = null;
			if (accepted)
			{
				foreach (Gamer gamer in new[] { from, to })
				{
					if (gamer.Seat.Session != null)
					{
						gamer.Seat.Session.Send(new SM_SIDE_SHOW_ACCEPTED_DETAILS { requesterHand = from.Hand, requestedHand = to.Hand });
					}
				}
				Gamer winner = Compare(from.Hand, to.Hand) > 0 ? from : to;
				(winner == from ? to : from).Active = false;
				table.SendToAll(new SM_SIDE_SHOW_ACCEPTED { gameId = table.GameId, requesterSeatId = from.Seat.Index, requestedSeatId = to.Seat.Index, winnerSeat = winner.Seat.Index });
			}
			else
			{
				table.SendToAll(new SM_SIDE_SHOW_REJECTED { gameId = table.GameId, requesterSeat = from.Seat.Index, requestedSeat = to.Seat.Index });
			}
			Continue(table, hand, from);
		}

		/// <summary>The best hand of those involved wins the pot (the first of equal ones).</summary>
		private void Finish(Table table, Hand hand, List<Gamer> involved)
		{
			hand.Current = null;
			Gamer winner = involved[0];
			foreach (Gamer gamer in involved)
			{
				if (Compare(gamer.Hand, winner.Hand) > 0)
				{
					winner = gamer;
				}
			}
			long won = table.Pot;
			table.Pot = 0;
			foreach (Gamer gamer in hand.Gamers)
			{
				gamer.Seat.Player.GamesPlayed++;
			}
			Player player = winner.Seat.Player;
			player.Chips += won;
			player.PotsWon++;
			player.BiggestPot = Math.Max(player.BiggestPot, won);
			table.State = TableState.GAME_OVER;
			table.SendToAll(new SM_TABLE_UPDATE_INFO { tableState = table.State });
			table.SendToAll(new SM_GAME_FINISHED
			{
				seatHands = involved.ConvertAll(g => new SeatHand { seat = g.Seat.Index, hand = g.Hand }).ToArray(),
				potResults = new[] { new PotResultPacketData { potId = MainPot, involvedSeats = involved.ConvertAll(g => g.Seat.Index).ToArray(), winnerSeats = new[] { winner.Seat.Index }, chipsInThisPot = won } }
			});
			SendChips(table, new List<Seat> { winner.Seat });
			Log("[server] " + winner.Seat.Player.Name + " wins " + won + " with " + winner.Hand.handType);
			Wait(table, hand, NextHandDelayMs, () =>
			{
				List<Seat> taken = table.Taken;
				Seat dealer = taken.Find(s => s.Index > hand.Dealer);
				StartHand(table, (dealer ?? taken[0]).Index);
			});
		}

		[Request]
		private void OnBet(Session session, CM_BET request)
		{
			Table table;
			Hand hand;
			Gamer gamer = TurnOf(session, out table, out hand);
			if (gamer != null)
			{
				// A bet of 0 is the client's all-in: every chip the gamer has.
				bool allIn = request.amount == 0;
				Bet(table, hand, gamer, allIn ? gamer.Seat.Player.Chips : request.amount, allIn);
			}
		}

		[Request]
		private void OnSeeCards(Session session, CM_SEE_CARDS request)
		{
			Table table = TableOf(session);
			Hand hand;
			if (table != null && Hands.TryGetValue(table, out hand) && hand.Current != null)
			{
				Gamer gamer = hand.Gamers.Find(g => g.Seat.Session == session && g.Active && !g.Seen);
				if (gamer != null)
				{
					See(table, gamer);
				}
			}
		}

		[Request]
		private void OnFold(Session session, CM_FOLD request)
		{
			Table table = TableOf(session);
			if (table != null)
			{
				Fold(table, table.SeatOf(session));
			}
		}

		[Request]
		private void OnSideShow(Session session, CM_SIDE_SHOW request)
		{
			Table table;
			Hand hand;
			Gamer gamer = TurnOf(session, out table, out hand);
			if (gamer != null)
			{
				if (SideShowAllowed(hand, gamer))
				{
					RequestSideShow(table, hand, gamer, Before(hand, gamer));
				}
			}
		}

		[Request]
		private void OnSideShowResponse(Session session, CM_SIDE_SHOW_RESPONSE request)
		{
			Table table = TableOf(session);
			Hand hand;
			if (table != null && Hands.TryGetValue(table, out hand) && hand.SideShowTo != null && hand.SideShowTo.Seat.Session == session)
			{
				AnswerSideShow(table, hand, request.accepted);
			}
		}

		/// <summary>A show between the last two: the asker pays its bet, and loses equal hands.</summary>
		[Request]
		private void OnShow(Session session, CM_SHOW request)
		{
			Table table;
			Hand hand;
			Gamer gamer = TurnOf(session, out table, out hand);
			if (gamer != null && hand.Gamers.FindAll(g => g.Active).Count == 2)
			{
				Gamer other = NextAfter(hand, gamer.Seat.Index);
				PotAction action = Pay(table, gamer, MinimumBet(table, hand, gamer));
				table.SendToAll(new SM_SHOW_REQUESTED { requestingSeatId = gamer.Seat.Index, otherSeatId = other.Seat.Index, potActions = new[] { action } });
				SendChips(table, new List<Seat> { gamer.Seat });
				Finish(table, hand, new List<Gamer> { other, gamer });
			}
		}

		/// <summary>The client's gamer when it is its turn (no side show pending), else null.</summary>
		private Gamer TurnOf(Session session, out Table table, out Hand hand)
		{
			hand = null;
			table = TableOf(session);
			if (table == null || !Hands.TryGetValue(table, out hand) || hand.Current == null || hand.SideShowFrom != null)
			{
				return null;
			}
			return hand.Current.Seat.Session == session ? hand.Current : null;
		}

		/// <summary>A seen gamer may ask the seen gamer before it, while more than two play.</summary>
		private static bool SideShowAllowed(Hand hand, Gamer gamer)
		{
			return hand.Gamers.FindAll(g => g.Active).Count > 2 && gamer.Seen && Before(hand, gamer).Seen;
		}

		/// <summary>The first active gamer after the seat, round the table.</summary>
		private static Gamer NextAfter(Hand hand, byte seat)
		{
			List<Gamer> active = hand.Gamers.FindAll(g => g.Active);
			return active.Find(g => g.Seat.Index > seat) ?? active[0];
		}

		/// <summary>The active gamer before this one, round the table.</summary>
		private static Gamer Before(Hand hand, Gamer gamer)
		{
			List<Gamer> active = hand.Gamers.FindAll(g => g.Active && g != gamer);
			return active.FindLast(g => g.Seat.Index < gamer.Seat.Index) ?? active[active.Count - 1];
		}

		/// <summary>The three cards' ranks, highest first; a pair's rank comes before its odd card.</summary>
		private static List<CardRank> Ranks(Card[] cards)
		{
			List<CardRank> ranks = new List<CardRank>();
			foreach (Card card in cards)
			{
				ranks.Add(card.rank);
			}
			ranks.Sort((a, b) => b.IsBetterThan(a) ? 1 : a.IsBetterThan(b) ? -1 : 0);
			if (ranks[1] == ranks[2])
			{
				ranks.Reverse();
			}
			return ranks;
		}

		private static TeenpattiHandType HandType(Card[] cards)
		{
			List<CardRank> ranks = Ranks(cards);
			bool colour = cards[0].suit == cards[1].suit && cards[1].suit == cards[2].suit;
			bool sequence = ranks[0].IsNextAfter(ranks[1]) && ranks[1].IsNextAfter(ranks[2]);
			if (ranks[0] == ranks[2])
			{
				return TeenpattiHandType.TRIO;
			}
			if (sequence)
			{
				return colour ? TeenpattiHandType.STRAIGHTFLUSH : TeenpattiHandType.STRAIGHT;
			}
			if (colour)
			{
				return TeenpattiHandType.FLUSH;
			}
			return ranks[0] == ranks[1] ? TeenpattiHandType.PAIR : TeenpattiHandType.OTHER;
		}

		/// <summary>Above 0 when a beats b: the hand type first (its values follow the ranking),
		/// then the ranks in order.</summary>
		private static int Compare(TeenpattiHand a, TeenpattiHand b)
		{
			if (a.handType != b.handType)
			{
				return a.handType > b.handType ? 1 : -1;
			}
			List<CardRank> ra = Ranks(a.cards), rb = Ranks(b.cards);
			for (int i = 0; i < 3; i++)
			{
				if (ra[i] != rb[i])
				{
					return ra[i].IsBetterThan(rb[i]) ? 1 : -1;
				}
			}
			return 0;
		}
	}
}
