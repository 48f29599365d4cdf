// The stand-in game server (not the real one: no accounts, no persistence): rewards and the
// connection's end. Rating the app is rewarded with chips, once a player; the experience, daily
// and game bonuses the real server gives on its own schedule (after a hand, at the first login of
// a day) are given here when its caller says so; and the server can drop a client or close it
// with a reason.
using System;
using System.Collections.Generic;
using BranoVex.Network;
using TeenPatti.Network.Packets;
using TeenPatti.Notification;
using TeenPatti.StaticData;

namespace GameServer
{
	public partial class Server
	{
		public const long RatedAppReward = 5000;

		/// <summary>The daily bonus table: entry d is day d of consecutive logins.</summary>
		public const int DailyBonusDays = 7;

		private static int DailyBonus(int day)
		{
			return 1000 * Math.Max(day, 1);
		}

		/// <summary>Ids of the players whose rating was rewarded (once each).</summary>
		private readonly HashSet<long> rated = new HashSet<long>();

		[Request]
		private void OnRatedApp(Session session, CM_RATED_APP request)
		{
			if (rated.Add(session.Player.Id))
			{
				Credit(session, CostType.CHIPS, RatedAppReward);
			}
		}

		/// <summary>The client session the player is logged in on, or null.</summary>
		public Session SessionOf(Player player)
		{
			lock (Sync)
			{
				return SessionOf(player.Id);
			}
		}

		/// <summary>Adds experience; reaching a new level also gives its chips bonus (the level
		/// templates SendTemplates sends).</summary>
		public void AwardExp(Player player, long exp)
		{
			lock (Sync)
			{
				int level = LevelOf(player);
				player.Exp += exp;
				int newLevel = LevelOf(player);
				Session session = SessionOf(player);
				session.Send(new SM_EXP_UPDATED { exp = player.Exp, lvl = newLevel });
				if (newLevel > level)
				{
					Credit(session, CostType.CHIPS, LevelChipsBonus(newLevel));
				}
			}
		}

		/// <summary>The bonus of a player's login on the given day of consecutive logins.</summary>
		public void GiveDailyReward(Player player, int consecutiveLoginDays)
		{
			lock (Sync)
			{
				DayConfigPacketData[] days = new DayConfigPacketData[DailyBonusDays + 1];
				for (int i = 0; i < days.Length; i++)
				{
					days[i] = new DayConfigPacketData { day = i, bonus = DailyBonus(i) };
				}
				long reward = DailyBonus(Math.Min(consecutiveLoginDays, DailyBonusDays));
				Session session = SessionOf(player);
				session.Send(new SM_DAILY_REWARD
				{
					config = new DailyRewardConfigPacketData { baseDailyBonus = DailyBonus(0), daysBonus = days },
					consecutiveLoginDays = consecutiveLoginDays,
					rewardChipsAmount = reward
				});
				Credit(session, CostType.CHIPS, reward);
			}
		}

		/// <summary>A bonus for a won hand of the given kind.</summary>
		public void GiveGameBonus(Player player, GameRewardType rewardType, long bonus)
		{
			lock (Sync)
			{
				Session session = SessionOf(player);
				session.Send(new SM_GAME_BONUS { rewardType = rewardType, bonus = bonus });
				Credit(session, CostType.CHIPS, bonus);
			}
		}

		/// <summary>Ends the player's connection from the server's side, telling the reason first
		/// when there is one.</summary>
		public void Disconnect(Player player, ConnectionCloseReason? reason = null)
		{
			Session session = SessionOf(player);
			if (reason.HasValue)
			{
				session.Send(new SM_CONNECTION_CLOSED { reason = reason.Value });
			}
			session.Close();
		}
	}
}
