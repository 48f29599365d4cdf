// The stand-in game server (not the real one: no accounts, no persistence): private tables, sit
// and go tournaments and sweepstakes. A private table is made from the template the client picked
// (among those sent at login) with the player alone at it. A sit and go charges the buy-in and
// fee and waits in a room per template; stand-in players join one by one until the room is full,
// then the match starts at a table of its own with a tournament stack for everyone, and EndSng
// pays the places by the stacks left. Sweepstakes are a list the server holds; a ranking puts the
// asking player among stand-in entrants by the contest's score.
using System;
using System.Collections.Generic;
using System.Threading;
using TeenPatti.Game;
using TeenPatti.Network.Packets;
using TeenPatti.StaticData;
using TeenPatti.SweepStakes;
using TeenPatti.Table;

namespace GameServer
{
	/// <summary>A sit and go waiting for its players; its entries are seats not yet placed.</summary>
	public class SngRoom
	{
		public SngTemplatePD Template;
		public readonly List<Seat> Entries = new List<Seat>();
		public Timer Timer;
	}

	public partial class Server
	{
		/// <summary>Sent at login (SM_PRIVATE_TABLES_TEMPLATES).</summary>
		public PrivateTablePacketData[] PrivateTableTemplates;

		/// <summary>Sent at login (SM_SNG_TEMPLATES); SngEnabled is SM_CONFIG's sng.</summary>
		public SngTemplatePD[] SngTemplates = {
			new SngTemplatePD { id = 1, gameType = TeenPattiGameType.TEENPATTI, limitedTable = true, buyInType = CostType.CHIPS, buyInValue = 1000, fee = 100, playerCnt = 3, winnerRewards = new byte[] { 70, 30 } },
			new SngTemplatePD { id = 2, gameType = TeenPattiGameType.TEENPATTI, limitedTable = true, buyInType = CostType.CHIPS, buyInValue = 5000, fee = 500, playerCnt = 5, winnerRewards = new byte[] { 50, 30, 20 } },
			new SngTemplatePD { id = 3, gameType = TeenPattiGameType.TEENPATTI, limitedTable = false, buyInType = CostType.GOLD, buyInValue = 5, fee = 0, playerCnt = 3, winnerRewards = new byte[] { 100 } } };
		public bool SngEnabled = true;
		/// <summary>Milliseconds between stand-in players joining a waiting room; 0: none join.</summary>
		public int SngFillDelayMs = 2000;
		/// <summary>Tournament chips each player starts a match with.</summary>
		public long SngStartingStack = 5000;
		public string[] SngRivals = { "Deepak", "Sneha", "Imran", "Pooja" };
		public readonly List<SngRoom> SngRooms = new List<SngRoom>();
		public readonly Dictionary<Table, SngTemplatePD> SngTables = new Dictionary<Table, SngTemplatePD>();

		/// <summary>The contests, the last one current.</summary>
		public readonly List<SweepStakeInfo> SweepStakes = new List<SweepStakeInfo> {
			SweepStake(1, "Diwali Dhamaka", SweepStakeScoreType.GAMES_WON, -40, -10),
			SweepStake(2, "Monsoon Millions", SweepStakeScoreType.CHIP_BALANCE, -2, 5) };
		public readonly List<Player> SweepStakeRivals = new List<Player> {
			new Player { Id = 8001, Name = "Rohan", Chips = 250000, GamesPlayed = 120, PotsWon = 40 },
			new Player { Id = 8002, Name = "Aisha", Chips = 6000, GamesPlayed = 30, PotsWon = 9 } };

		private static SweepStakeInfo SweepStake(long id, string title, SweepStakeScoreType scoreType, int startDays, int endDays)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			return new SweepStakeInfo { id = id, title = title, description = "Play every day to climb the ranking.", maxWinnersCnt = 3, startTime = now + startDays * 86400000L,
				endTime = now + endDays * 86400000L, prizeDescription = "Top 3 win 1,00,000 chips", scoreType = scoreType, image = "sweepstake" + id + ".png", termsAndConditionsURL = "http://127.0.0.1/terms" + id };
		}

		[Request]
		private void OnCreatePrivateTable(Session session, CM_CREATE_PRIVATE_TABLE request)
		{
			PrivateTablePacketData template = Array.Find(PrivateTableTemplates, t => t.Id == request.tableConfigTemplate);
			Table table = new Table
			{
				Id = nextTableId++,
				Private = true,
				Name = session.Player.Name + "'s table",
				GameType = request.privateTableType == PrivateTableType.ROYAL ? TeenPattiGameType.ROYAL_TEENPATTI : TeenPattiGameType.TEENPATTI,
				DealerId = 1,
				ThemeId = 1,
				Config = new TeenpattiGameConfig { boot = template.Boot, minBet = template.MinBet, actionTime = request.isFastTable ? 8000 : 15000, firstTurnDelay = 2000, sideShowTime = 10000,
					isLimited = request.isLimitedTable, blindRounds = template.BlindRounds, maxBet = template.MaxBet, potLimit = template.PotLimit, allInEnabled = !request.isLimitedTable }
			};
			Tables.Add(table);
			SeatAtTable(session, table);
		}

		[Request]
		private void OnJoinSng(Session session, CM_JOIN_SNG request)
		{
			SngTemplatePD template = Array.Find(SngTemplates, t => t.id == request.sngTemplateId);
			Player player = session.Player;
			SngJoinFailReason? refused = null;
			if (!SngEnabled)
			{
				refused = SngJoinFailReason.SNG_DISABLED;
			}
			else if (template == null)
			{
				refused = SngJoinFailReason.INVALID_TEMPLATE_ID;
			}
			else if (RoomOf(session) != null)
			{
				refused = SngJoinFailReason.ALREADY_IN_SNG;
			}
			else if (TableOf(session) != null)
			{
				refused = SngJoinFailReason.AT_TABLE;
			}
			else if (joining.ContainsKey(session))
			{
				refused = SngJoinFailReason.IN_MATCHING;
			}
			else if (Balance(player, template.buyInType) < template.buyInValue + template.fee)
			{
				refused = template.buyInType == CostType.CHIPS ? SngJoinFailReason.NOT_ENOUGH_CHIPS : SngJoinFailReason.NOT_ENOUGH_GOLD;
			}
			if (refused != null)
			{
				session.Send(new SM_JOIN_SNG_FAILED { reason = refused.Value });
				return;
			}
			Credit(session, template.buyInType, -(template.buyInValue + template.fee));
			SngRoom room = SngRooms.Find(r => r.Template == template);
			if (room == null)
			{
				room = new SngRoom { Template = template };
				SngRooms.Add(room);
			}
			room.Entries.Add(new Seat { Player = player, Session = session });
			RoomChanged(room);
		}

		[Request]
		private void OnCancelSngJoin(Session session, CM_CANCEL_SNG_JOIN request)
		{
			SngRoom room = RoomOf(session);
			if (room != null)
			{
				room.Entries.RemoveAll(e => e.Session == session);
				Credit(session, room.Template.buyInType, room.Template.buyInValue + room.Template.fee);
				session.Send(new SM_CURRENT_PLAYER_REMOVED_FROM_SNG { reason = SngRemovedFromWaitingReason.CANCELLED });
				if (room.Entries.Exists(e => e.Session != null))
				{
					RoomChanged(room);
				}
				else
				{
					room.Timer.Dispose();
					SngRooms.Remove(room);
				}
			}
		}

		public SngRoom RoomOf(Session session)
		{
			return SngRooms.Find(r => r.Entries.Exists(e => e.Session == session));
		}

		/// <summary>Starts the match when the room is full; else tells its clients who waits and
		/// has the next stand-in player join after SngFillDelayMs.</summary>
		private void RoomChanged(SngRoom room)
		{
			if (room.Timer != null)
			{
				room.Timer.Dispose();
			}
			if (room.Entries.Count == room.Template.playerCnt)
			{
				StartSng(room);
				return;
			}
			SngWaitingPlayerInfo[] players = room.Entries.ConvertAll(e => new SngWaitingPlayerInfo { playerId = e.Player.Id, userName = e.Player.Name, avatarId = e.Player.AvatarId }).ToArray();
			foreach (Seat entry in room.Entries.FindAll(e => e.Session != null))
			{
				entry.Session.Send(new SM_SNG_WAITING { sngTemplate = room.Template, players = players });
			}
			room.Timer = new Timer(state =>
			{
				lock (Sync)
				{
					if (SngRooms.Contains(room))
					{
						string name = SngRivals[room.Entries.Count % SngRivals.Length];
						room.Entries.Add(new Seat { Player = new Player { Id = nextOpponentId++, Name = name, AvatarId = 1 + room.Entries.Count % 2 } });
						RoomChanged(room);
					}
				}
			}, null, SngFillDelayMs > 0 ? SngFillDelayMs : Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>Seats the room's players at a new table, each with the tournament stack.</summary>
		private void StartSng(SngRoom room)
		{
			SngRooms.Remove(room);
			SngTemplatePD template = room.Template;
			Table table = new Table
			{
				Id = nextTableId++,
				Private = true,
				GameType = template.gameType,
				DealerId = 1,
				ThemeId = 1,
				Config = new TeenpattiGameConfig { boot = 100, minBet = 100, actionTime = 15000, firstTurnDelay = 2000, sideShowTime = 10000, isLimited = template.limitedTable, blindRounds = 4,
					maxBet = 12800, potLimit = 102400, allInEnabled = !template.limitedTable }
			};
			table.Name = "Sit & Go " + table.Id;
			Tables.Add(table);
			SngTables[table] = template;
			foreach (Seat entry in room.Entries)
			{
				Player player = entry.Player;
				table.Sit(new Player { Id = player.Id, Name = player.Name, AvatarId = player.AvatarId, Chips = SngStartingStack, Exp = player.Exp, RegistrationDate = player.RegistrationDate }, entry.Session);
			}
			Seat last = null;
			foreach (Seat seat in table.Taken.FindAll(s => s.Session != null))
			{
				last = SendTable(table, seat, template.id);
			}
			OnSeated(table, last);
		}

		/// <summary>Ends a match: places go by the stacks left, most first; each client is paid its
		/// place's share of the buy-ins and told its result.</summary>
		public void EndSng(Table table)
		{
			SngTemplatePD template = SngTables[table];
			List<Seat> places = table.Taken;
			places.Sort((a, b) => b.Player.Chips.CompareTo(a.Player.Chips));
			for (int i = 0; i < places.Count; i++)
			{
				long reward = i < template.winnerRewards.Length ? template.playerCnt * template.buyInValue * template.winnerRewards[i] / 100 : 0;
				Session session = places[i].Session;
				if (session != null)
				{
					Credit(session, template.buyInType, reward);
					session.Send(new SM_SNG_RESULT { position = (byte)(i + 1), rewardType = template.buyInType, rewardValue = reward });
				}
			}
			Hand hand;
			if (Hands.TryGetValue(table, out hand) && hand.Timer != null)
			{
				hand.Timer.Dispose();
			}
			Hands.Remove(table);
			SngTables.Remove(table);
			Tables.Remove(table);
		}

		[Request]
		private void OnRequestSweepStakes(Session session, CM_REQUEST_SWEEPSTAKE_LIST request)
		{
			if (SweepStakes.Count == 0)
			{
				session.Send(new SM_NO_SWEEP_STAKES());
				return;
			}
			session.Send(new SM_SWEEPSTAKE_LIST { lastSweepStake = SweepStakes[SweepStakes.Count - 1],
				list = SweepStakes.ConvertAll(s => new SweepStakeShortInfo { id = s.id, image = s.image, startTime = s.startTime, endTime = s.endTime }).ToArray() });
		}

		[Request]
		private void OnSweepStakeDetails(Session session, CM_SWEEPSTAKE_DETAILS request)
		{
			SweepStakeInfo info = SweepStakes.Find(s => s.id == request.id);
			if (info != null)
			{
				session.Send(new SM_SWEEPSTAKE_DETAILS { info = info });
			}
		}

		[Request]
		private void OnSweepStakeRanking(Session session, CM_SWEEPSTAKE_RANKING request)
		{
			SweepStakeInfo info = SweepStakes.Find(s => s.id == request.id);
			if (info == null)
			{
				return;
			}
			List<Player> entrants = new List<Player>(SweepStakeRivals) { session.Player };
			entrants.Sort((a, b) => Score(b, info.scoreType).CompareTo(Score(a, info.scoreType)));
			SweepStakeRankEntry[] entries = entrants.ConvertAll(p => new SweepStakeRankEntry { playerId = p.Id, userName = p.Name, score = Score(p, info.scoreType) }).ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i].rank = i + 1;
			}
			session.Send(new SM_SWEEPSTAKE_RANKING { sweepStakeId = info.id, ranking = new SweepStakeRanking { entries = entries }, thisPlayerRank = entries[entrants.IndexOf(session.Player)] });
		}

		private long Score(Player player, SweepStakeScoreType scoreType)
		{
			switch (scoreType)
			{
				case SweepStakeScoreType.GAMES_PLAYED:
					return player.GamesPlayed;
				case SweepStakeScoreType.GAMES_WON:
					return player.PotsWon;
				case SweepStakeScoreType.CHIP_BALANCE:
					return player.Chips;
				default:
					return Math.Max(0, player.Chips - Players.StartingChips);
			}
		}
	}
}
