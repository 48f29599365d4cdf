// The stand-in game server (not the real one: no accounts, no persistence): tables. A join request
// seats the player at a new table of the asked kind with stand-in opponents (players the server
// makes, with no client behind them); the table is sent as SM_TABLE_INFO, the player's seat as
// SM_NEW_TABLE_SEAT. Leaving, cancelling a join and table chat are handled here too. The Table
// class is the state the hand play (Hand.cs) works on.
using System;
using System.Collections.Generic;
using System.Threading;
using BranoVex.Network.Packets;
using TeenPatti.Game;
using TeenPatti.Matching;
using TeenPatti.Network.Packets;
using TeenPatti.Table;

namespace GameServer
{
	/// <summary>One seat of a table: its player, and the client behind it (null for a stand-in
	/// opponent).</summary>
	public class Seat
	{
		public byte Index;
		public Player Player;
		public Session Session;
		/// <summary>Chips the player had when sitting down; the session result is Chips minus it.</summary>
		public long ChipsAtJoin;
	}

	public class Table
	{
		public const int MaxSeats = 5;

		public long Id;
		public string Name;
		public TeenPattiGameType GameType;
		public TeenpattiGameConfig Config;
		public int DealerId;
		public int ThemeId;
		/// <summary>A private or sit-and-go table (Private.cs): public joins never land there.</summary>
		public bool Private;
		public TableState State = TableState.WAITING_FOR_PLAYERS;
		/// <summary>Seats by index; null is an empty seat.</summary>
		public readonly Seat[] Seats = new Seat[MaxSeats];
		public long Pot;
		public long GameId;

		/// <summary>The taken seats, by index.</summary>
		public List<Seat> Taken
		{
			get
			{
				List<Seat> taken = new List<Seat>();
				foreach (Seat seat in Seats)
				{
					if (seat != null)
					{
						taken.Add(seat);
					}
				}
				return taken;
			}
		}

		public Seat SeatOf(Session session)
		{
			foreach (Seat seat in Taken)
			{
				if (seat.Session == session)
				{
					return seat;
				}
			}
			return null;
		}

		public Seat Sit(Player player, Session session)
		{
			for (byte i = 0; i < MaxSeats; i++)
			{
				if (Seats[i] == null)
				{
					Seats[i] = new Seat { Index = i, Player = player, Session = session, ChipsAtJoin = player.Chips };
					return Seats[i];
				}
			}
			return null;
		}

		/// <summary>Sends the packet to every seated client.</summary>
		public void SendToAll(Packet packet)
		{
			foreach (Seat seat in Taken)
			{
				if (seat.Session != null)
				{
					seat.Session.Send(packet);
				}
			}
		}

		public TableSeatPacketData SeatData(Seat seat)
		{
			Player player = seat.Player;
			return new TableSeatPacketData
			{
				seatIndex = seat.Index,
				displayName = player.Name,
				playerInfo = player.Info(),
				playerStats = player.Stats(),
				gift = new GiftPacketData()
			};
		}
	}

	public partial class Server
	{
		public readonly List<Table> Tables = new List<Table>();
		/// <summary>Names of the stand-in opponents seated at each new table.</summary>
		public string[] Opponents = { "Arjun", "Kavya" };
		/// <summary>Kinds of table a join may ask for, as the login's SM_CONFIG shows them (no-limit
		/// tables and no variations); any other is refused with its reason.</summary>
		public bool NonLimitTables = true;
		public List<TeenPattiGameType> OpenGameTypes = new List<TeenPattiGameType> { TeenPattiGameType.TEENPATTI };
		private static readonly Dictionary<TeenPattiGameType, JoinGameFailReason> closedReasons = new Dictionary<TeenPattiGameType, JoinGameFailReason>
		{
			{ TeenPattiGameType.MUFLIS, JoinGameFailReason.MUFLIS_TABLES_DISABLED },
			{ TeenPattiGameType.BEST_OF_FOUR, JoinGameFailReason.BEST_OF_FOUR_TABLES_DISABLED },
			{ TeenPattiGameType.IMAGINE_ONE, JoinGameFailReason.IMAGINE_ONE_TABLES_DISABLED },
			{ TeenPattiGameType.ROYAL_TEENPATTI, JoinGameFailReason.ROYAL_TABLES_DISABLED }
		};

		private long nextTableId = 501;
		private long nextOpponentId = 9001;

		/// <summary>Milliseconds a join request waits before the player is seated (the time a
		/// cancel has to reach the server); 0 seats at once.</summary>
		public int JoinDelayMs;

		private readonly Dictionary<Session, Timer> joining = new Dictionary<Session, Timer>();

		[Request]
		private void OnRequestJoinGame(Session session, CM_REQUEST_JOIN_GAME request)
		{
			JoinGameFailReason? refused = null;
			if (TableOf(session) != null)
			{
				refused = JoinGameFailReason.ALREADY_IN_ROOM;
			}
			else if (joining.ContainsKey(session))
			{
				refused = JoinGameFailReason.ALREADY_IN_MATCHING;
			}
			else if (!OpenGameTypes.Contains(request.gameType))
			{
				refused = closedReasons[request.gameType];
			}
			else if (!request.limitTable && !NonLimitTables)
			{
				refused = JoinGameFailReason.NON_LIMIT_TABLES_DISABLED;
			}
			if (refused != null)
			{
				session.Send(new SM_JOIN_GAME_FAILED { reason = refused.Value });
				return;
			}
			if (JoinDelayMs == 0)
			{
				Join(session, request.limitTable, request.gameType);
				return;
			}
			joining[session] = new Timer(state =>
			{
				lock (Sync)
				{
					if (joining.Remove(session))
					{
						Join(session, request.limitTable, request.gameType);
					}
				}
			}, null, JoinDelayMs, Timeout.Infinite);
		}

		[Request]
		private void OnCancelJoinGame(Session session, CM_CANCEL_JOIN_GAME request)
		{
			Timer timer;
			if (joining.TryGetValue(session, out timer))
			{
				timer.Dispose();
				joining.Remove(session);
				Log("[server] " + session.Player.Name + " cancelled joining");
			}
		}

		/// <summary>Seats the player at a table of the kind asked for that has a free seat, else at a
		/// new one with the stand-in opponents; sends the table, then the new seat to everyone there.</summary>
		private void Join(Session session, bool limitTable, TeenPattiGameType gameType)
		{
			Table table = Tables.Find(t => !t.Private && t.GameType == gameType && t.Config.isLimited == limitTable && t.Taken.Count < Table.MaxSeats);
			if (table == null)
			{
				table = NewTable(limitTable, gameType);
			}
			SeatAtTable(session, table);
		}

		/// <summary>Seats the client at that table (a public, private or friend's one).</summary>
		private void SeatAtTable(Session session, Table table)
		{
			OnSeated(table, SendTable(table, table.Sit(session.Player, session), 0));
		}

		/// <summary>Sends the table to the seat's client and its new seat to everyone there.</summary>
		private Seat SendTable(Table table, Seat seat, int sngTemplateId)
		{
			seat.Session.Send(new SM_TABLE_INFO { id = table.Id, name = table.Name, seats = table.Taken.ConvertAll(table.SeatData).ToArray(), tableState = table.State, config = table.Config,
				dealer = new DealerPacketData { dealerId = table.DealerId }, themeId = table.ThemeId, gameType = table.GameType, sngTemplateId = sngTemplateId });
			seat.Session.Send(new SM_TABLE_UPDATE_INFO { tableState = table.State });
			table.SendToAll(new SM_NEW_TABLE_SEAT { tableSeat = table.SeatData(seat) });
			Log("[server] " + seat.Player.Name + " sits at table " + table.Id + " seat " + seat.Index);
			return seat;
		}

		/// <summary>Hand play (Hand.cs) may start a game here.</summary>
		partial void OnSeated(Table table, Seat seat);

		private Table NewTable(bool limitTable, TeenPattiGameType gameType)
		{
			Table table = new Table
			{
				Id = nextTableId++,
				GameType = gameType,
				DealerId = 1,
				ThemeId = 1,
				Config = new TeenpattiGameConfig { boot = 100, minBet = 100, actionTime = 15000, firstTurnDelay = 2000, sideShowTime = 10000, isLimited = limitTable, blindRounds = 4, maxBet = 12800, potLimit = 102400, allInEnabled = !limitTable }
			};
			table.Name = "Table " + table.Id;
			foreach (string name in Opponents)
			{
				table.Sit(new Player { Id = nextOpponentId++, Name = name, AvatarId = 1 + (int)(nextOpponentId % 2), Chips = Players.StartingChips, RegistrationDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, null);
			}
			Tables.Add(table);
			return table;
		}

		[Request]
		private void OnLeaveTable(Session session, CM_LEAVE_TABLE request)
		{
			Table table = TableOf(session);
			if (table != null)
			{
				Seat seat = table.SeatOf(session);
				Leave(table, seat);
				session.Send(new SM_CHIPS_BALANCE_FOR_TABLE { chipsBalance = seat.Player.Chips - seat.ChipsAtJoin });
			}
		}

		/// <summary>Empties the seat and tells the others; a table with no client left is closed.</summary>
		public void Leave(Table table, Seat seat)
		{
			table.Seats[seat.Index] = null;
			Log("[server] " + seat.Player.Name + " leaves table " + table.Id);
			OnLeft(table, seat);
			table.SendToAll(new SM_REMOVE_TABLE_SEAT { seatIndex = seat.Index });
			if (!table.Taken.Exists(s => s.Session != null))
			{
				Tables.Remove(table);
			}
		}

		partial void OnClosed(Session session)
		{
			LeaveTableOf(session);
		}

		/// <summary>The client leaves the table it sits at, if any.</summary>
		private void LeaveTableOf(Session session)
		{
			Table table = TableOf(session);
			if (table != null)
			{
				Leave(table, table.SeatOf(session));
			}
		}

		/// <summary>Hand play (Hand.cs) may fold the leaver's hand here.</summary>
		partial void OnLeft(Table table, Seat seat);

		[Request]
		private void OnChatToTable(Session session, CM_SEND_CHAT_MESSAGE_TO_TABLE request)
		{
			Table table = TableOf(session);
			if (table != null)
			{
				table.SendToAll(new SM_PUBLIC_CHAT_MESSAGE { senderSeatId = table.SeatOf(session).Index, message = request.message });
			}
		}

		[Request]
		private void OnChatPrivate(Session session, CM_SEND_CHAT_MESSAGE_PRIVATE request)
		{
			Table table = TableOf(session);
			Seat to = table == null || request.seatIndex >= Table.MaxSeats ? null : table.Seats[request.seatIndex];
			if (to != null && to.Session != null)
			{
				to.Session.Send(new SM_PRIVATE_CHAT_MESSAGE { senderSeatId = table.SeatOf(session).Index, message = request.message });
			}
		}

		/// <summary>Tells every client the server is about to shut down, or (false) no longer.</summary>
		public void AnnounceShutdown(bool shutdown = true)
		{
			foreach (Session session in sessions)
			{
				session.Send(new SM_SET_SHUTDOWN_STATE { shutdown = shutdown });
			}
		}

		/// <summary>The table the client sits at, or null.</summary>
		public Table TableOf(Session session)
		{
			foreach (Table table in Tables)
			{
				if (table.SeatOf(session) != null)
				{
					return table;
				}
			}
			return null;
		}
	}
}
