// The stand-in game server (not the real one: no accounts, no persistence): the social part.
// Profiles, muting and abuse reports; the leaderboard over the players it knows (the device
// players and a few stand-in players that have no client behind them); friends, friend
// invitations and online states; joining a friend's table and game requests; notifications and
// popups sent on the operator's call. Stand-in players answer at once: they accept a friend
// invitation. A new player starts as a friend of the first two stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using TeenPatti.ClientActions;
using TeenPatti.Game;
using TeenPatti.Leaderboard;
using TeenPatti.Network.Packets;
using TeenPatti.Notification;

namespace GameServer
{
	public partial class Server
	{
		public readonly List<Player> StandIns = new List<Player>
		{
			new Player { Id = 11, Name = "Asha", AvatarId = 2, Chips = 250000, Exp = 4500, GamesPlayed = 320, PotsWon = 95, BiggestPot = 48000 },
			new Player { Id = 12, Name = "Ravi", AvatarId = 1, Chips = 42000, Exp = 1200, GamesPlayed = 80, PotsWon = 31, BiggestPot = 91000 },
			new Player { Id = 13, Name = "Kiran", AvatarId = 1, Chips = 7000, Exp = 300, GamesPlayed = 12, PotsWon = 160, BiggestPot = 2500 }
		};
		/// <summary>Ids of the stand-ins that are online (device players are online while connected).</summary>
		public readonly HashSet<long> OnlineStandIns = new HashSet<long> { 11, 12 };
		/// <summary>Abuse reports as (reporter id, reported id).</summary>
		public readonly List<long[]> AbuseReports = new List<long[]>();

		private readonly Dictionary<long, HashSet<long>> friends = new Dictionary<long, HashSet<long>>();
		private readonly Dictionary<long, HashSet<long>> muted = new Dictionary<long, HashSet<long>>();
		/// <summary>Friend invitations not yet answered: invited id to inviter ids.</summary>
		private readonly Dictionary<long, HashSet<long>> invitations = new Dictionary<long, HashSet<long>>();
		/// <summary>The table each client was told it may join (SM_JOIN_OTHER_GAME_RESULT SUCCESS).</summary>
		private readonly Dictionary<Session, Table> joinsOffered = new Dictionary<Session, Table>();

		private static HashSet<long> Set(Dictionary<long, HashSet<long>> sets, long id)
		{
			HashSet<long> set;
			if (!sets.TryGetValue(id, out set))
			{
				set = sets[id] = new HashSet<long>();
			}
			return set;
		}

		private Session SessionOf(long playerId)
		{
			return sessions.FirstOrDefault(s => s.Player != null && s.Player.Id == playerId);
		}

		/// <summary>Stand-ins, device players and the table opponents, by id; null if unknown.</summary>
		public Player PlayerById(long id)
		{
			return KnownPlayers().FirstOrDefault(p => p.Id == id);
		}

		private IEnumerable<Player> KnownPlayers()
		{
			return StandIns.Concat(Players.All).Concat(Tables.SelectMany(t => t.Taken.Select(s => s.Player))).Distinct();
		}

		private bool IsOnline(Player player)
		{
			return OnlineStandIns.Contains(player.Id) || SessionOf(player.Id) != null;
		}

		private Table TableWith(Player player)
		{
			return Tables.FirstOrDefault(t => t.Taken.Any(s => s.Player.Id == player.Id));
		}

		private FriendData FriendDataOf(Player player)
		{
			return new FriendData
			{
				friendId = player.Id, friendUserName = player.Name, online = IsOnline(player), friendLevel = LevelOf(player),
				friendDataStats = new FriendDataStats { totalPoints = player.Chips, biggestPot = player.BiggestPot, potsWon = player.PotsWon }
			};
		}

		// ---- Profile

		[Request]
		private void OnProfileRequest(Session session, CM_PROFILE_REQUEST request)
		{
			Player player = PlayerById(request.uniqueId);
			session.Send(new SM_PROFILE_RESPONSE
			{
				uniqueId = player.Id, name = player.Name, regDate = player.RegistrationDate, avatarId = player.AvatarId,
				playerStats = player.Stats(), exp = player.Exp, isMuted = Set(muted, session.Player.Id).Contains(player.Id)
			});
		}

		[Request]
		private void OnMutePlayer(Session session, CM_MUTE_PLAYER request)
		{
			Set(muted, session.Player.Id).Add(request.playerId);
		}

		[Request]
		private void OnUnmutePlayer(Session session, CM_UNMUTE_PLAYER request)
		{
			Set(muted, session.Player.Id).Remove(request.playerId);
		}

		[Request]
		private void OnReportAbuse(Session session, CM_REPORT_ABUSE request)
		{
			AbuseReports.Add(new[] { session.Player.Id, request.abuserPlayerId });
			Log("[server] " + session.Player.Name + " reports player " + request.abuserPlayerId);
		}

		// ---- Leaderboard

		private static long Score(Player player, LeaderBoardType type)
		{
			return type == LeaderBoardType.POTS_WON ? player.PotsWon : type == LeaderBoardType.BIGGEST_POT_WON ? player.BiggestPot : player.Chips;
		}

		/// <summary>Ranks start..end-1 of the board, best first.</summary>
		[Request]
		private void OnLeaderboardRequest(Session session, CM_REQUEST_LEADERBOARD request)
		{
			session.Send(new SM_RESPONSE_LEADERBOARD
			{
				leaderBoardPlayer = KnownPlayers().OrderByDescending(p => Score(p, request.leaderBoardType)).Skip(request.start).Take(request.end - request.start)
					.Select(p => new LeaderBoardPlayer { playerName = p.Name, value = Score(p, request.leaderBoardType), playerId = p.Id, level = LevelOf(p) }).ToArray(),
				leaderBoardType = request.leaderBoardType
			});
		}

		// ---- Friends

		/// <summary>After login: the friend list, invitations waiting for an answer, and the
		/// player's friends told that the player is online.</summary>
		public void SendFriends(Session session)
		{
			Player player = session.Player;
			if (!friends.ContainsKey(player.Id))
			{
				MakeFriends(player.Id, StandIns[0].Id);
				MakeFriends(player.Id, StandIns[1].Id);
			}
			session.Send(new SM_FRIEND_INFO { friendsList = Set(friends, player.Id).Select(id => FriendDataOf(PlayerById(id))).ToArray(), firstPacket = true });
			if (Set(invitations, player.Id).Count > 0)
			{
				session.Send(new SM_FRIEND_PENDING_REQUESTS { pendingRequests = invitations[player.Id].Select(id => FriendDataOf(PlayerById(id))).ToArray() });
			}
			TellFriends(player, true);
		}

		private void MakeFriends(long a, long b)
		{
			Set(friends, a).Add(b);
			Set(friends, b).Add(a);
		}

		private void TellFriends(Player player, bool online)
		{
			foreach (long id in Set(friends, player.Id))
			{
				Session friend = SessionOf(id);
				if (friend != null)
				{
					friend.Send(new SM_FRIEND_STATE_CHANGE { playerId = player.Id, online = online });
				}
			}
		}

		/// <summary>A stand-in comes online or goes offline; its friends are told.</summary>
		public void SetOnline(long standInId, bool online)
		{
			lock (Sync)
			{
				if (online)
				{
					OnlineStandIns.Add(standInId);
				}
				else
				{
					OnlineStandIns.Remove(standInId);
				}
				TellFriends(PlayerById(standInId), online);
			}
		}

		/// <summary>A connected invited player is asked; one not connected finds the invitation at
		/// its next login; a stand-in accepts at once.</summary>
		public void InviteFriend(long inviterId, long invitedId)
		{
			lock (Sync)
			{
				Player inviter = PlayerById(inviterId);
				if (StandIns.Any(p => p.Id == invitedId))
				{
					MakeFriends(inviterId, invitedId);
					SessionOf(inviterId).Send(new SM_FRIEND_ACCEPTED_INVITATION { friendData = FriendDataOf(PlayerById(invitedId)) });
					return;
				}
				Set(invitations, invitedId).Add(inviterId);
				Session invited = SessionOf(invitedId);
				if (invited != null)
				{
					invited.Send(new SM_FRIEND_INVITATION { inviterData = FriendDataOf(inviter) });
				}
			}
		}

		[Request]
		private void OnSendFriendInvitation(Session session, CM_SEND_FRIEND_INVITATION request)
		{
			InviteFriend(session.Player.Id, request.invitedId);
		}

		[Request]
		private void OnFriendInvitationResponse(Session session, CM_FRIEND_INVITATION_RESPONSE request)
		{
			Player player = session.Player;
			Set(invitations, player.Id).Remove(request.inviterId);
			Session inviter = SessionOf(request.inviterId);
			if (request.accept)
			{
				MakeFriends(player.Id, request.inviterId);
			}
			if (inviter == null)
			{
				return;
			}
			if (request.accept)
			{
				inviter.Send(new SM_FRIEND_ACCEPTED_INVITATION { friendData = FriendDataOf(player) });
			}
			else
			{
				inviter.Send(new SM_FRIEND_INVITATION_DENIED { playerId = player.Id, displayName = player.Name });
			}
		}

		/// <summary>The friendship ends on both sides; the removed friend's client is told.</summary>
		public void RemoveFriend(long removerId, long friendId)
		{
			lock (Sync)
			{
				Set(friends, removerId).Remove(friendId);
				Set(friends, friendId).Remove(removerId);
				Session friend = SessionOf(friendId);
				if (friend != null)
				{
					friend.Send(new SM_REMOVE_FRIEND { removedFriendId = removerId });
				}
			}
		}

		[Request]
		private void OnRemoveFriend(Session session, CM_REMOVE_FRIEND request)
		{
			RemoveFriend(session.Player.Id, request.friendId);
		}

		public bool AreFriends(long a, long b)
		{
			lock (Sync)
			{
				return Set(friends, a).Contains(b);
			}
		}

		// ---- Playing with friends

		[Request]
		private void OnJoinOtherGame(Session session, CM_JOIN_OTHER_GAME request)
		{
			Player other = PlayerById(request.playerId);
			Table table = TableWith(other);
			JoinOtherGameResult result = JoinOtherGameResult.SUCCESS;
			if (!IsOnline(other))
			{
				result = JoinOtherGameResult.PLAYER_OFFLINE;
			}
			else if (table == null)
			{
				result = JoinOtherGameResult.NOT_AT_TABLE;
			}
			else if (table.Taken.Count == Table.MaxSeats)
			{
				result = JoinOtherGameResult.NO_ROOM_AT_TABLE;
			}
			else
			{
				joinsOffered[session] = table;
			}
			session.Send(new SM_JOIN_OTHER_GAME_RESULT { result = result });
		}

		/// <summary>A stand-in sits down at a new table of its own; returns the table.</summary>
		public Table StartPlaying(long standInId)
		{
			lock (Sync)
			{
				Table table = NewTable(true, TeenPattiGameType.TEENPATTI);
				table.Sit(PlayerById(standInId), null);
				return table;
			}
		}

		/// <summary>The client sends the SUCCESS result back to take the offered seat.</summary>
		[Request]
		private void OnJoinOtherGameConfirmed(Session session, SM_JOIN_OTHER_GAME_RESULT confirm)
		{
			Table table;
			if (joinsOffered.TryGetValue(session, out table))
			{
				joinsOffered.Remove(session);
				LeaveTableOf(session);
				SeatAtTable(session, table);
			}
		}

		/// <summary>The friend's client gets a game request for the requester's table.</summary>
		public void SendGameRequest(long requesterId, long friendId, long tableId)
		{
			lock (Sync)
			{
				Session friend = SessionOf(friendId);
				Table table = Tables.First(t => t.Id == tableId);
				if (friend != null)
				{
					friend.Send(new SM_GAME_REQUESTS { gameRequests = new[] { new GameRequest { tableId = tableId, boot = table.Config.boot, requesterId = requesterId } } });
				}
			}
		}

		[Request]
		private void OnSendGameRequest(Session session, CM_SEND_GAME_REQUEST request)
		{
			SendGameRequest(session.Player.Id, request.friendId, request.tableId);
		}

		/// <summary>A decline needs no answer; an accept is answered, and on SUCCESS the player is
		/// seated at the requester's table.</summary>
		[Request]
		private void OnGameRequestResponse(Session session, CM_GAME_REQUEST_RESPONSE response)
		{
			if (!response.accept)
			{
				return;
			}
			Table table = Tables.FirstOrDefault(t => t.Id == response.gameRequest.tableId);
			Player requester = PlayerById(response.gameRequest.requesterId);
			GameRequestResponseType result = GameRequestResponseType.SUCCESS;
			if (requester == null || !IsOnline(requester))
			{
				result = GameRequestResponseType.NOT_ONLINE;
			}
			else if (table == null || TableWith(requester) != table)
			{
				result = GameRequestResponseType.NOT_IN_GAME;
			}
			else if (table.Taken.Count == Table.MaxSeats)
			{
				result = GameRequestResponseType.TABLE_FULL;
			}
			session.Send(new SM_ACCEPT_GAME_REQUEST_RESPONSE { response = result });
			if (result == GameRequestResponseType.SUCCESS)
			{
				LeaveTableOf(session);
				SeatAtTable(session, table);
			}
		}

		// ---- Notifications and popups (the operator's calls)

		/// <summary>A notification for the player's client; NORMAL style shows a client message,
		/// ADMIN a server message with its title.</summary>
		public void Notify(long playerId, string title, string message, NotificationStyle style)
		{
			lock (Sync)
			{
				SessionOf(playerId).Send(new SM_NOTIFICATION { title = title, message = message, style = style, link = new ClientActionLinkInfo { type = ClientActionLinkType.NONE, parameters = new string[0] } });
			}
		}

		/// <summary>Popups for the player's client, each an image from the content server and
		/// buttons with their links.</summary>
		public void DisplayPopups(long playerId, params GenericPopupInfo[] popups)
		{
			lock (Sync)
			{
				SessionOf(playerId).Send(new SM_DISPLAY_POPUPS { popups = popups });
			}
		}
	}
}
