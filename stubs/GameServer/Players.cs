// The stand-in game server (not the real one: no accounts, no persistence): the players it knows
// in this run, one per device id, each starting with the same chips and gold.
using System.Collections.Generic;
using TeenPatt.Cards;
using TeenPatti.Network.Packets;

namespace GameServer
{
	public class Player
	{
		public long Id;
		public string DeviceId;
		public string Name;
		public int AvatarId;
		public long Chips;
		public int Gold;
		public long Exp;
		public int GamesPlayed;
		public int PotsWon;
		public long BiggestPot;
		public long RegistrationDate;

		/// <summary>What the player's own info, a seat and a friend list show of the player.</summary>
		public PlayerInfoPacketData Info()
		{
			return new PlayerInfoPacketData { uniqueId = Id, userName = Name, avatarId = AvatarId, chips = Chips, online = true, exp = Exp };
		}

		public PublicPlayerStats Stats()
		{
			return new PublicPlayerStats { gamesPlayed = GamesPlayed, biggestHand = new TeenpattiHand { cards = new Card[0] }, biggestPotWon = BiggestPot, biggestChipsLevel = Chips, potsWon = PotsWon, registrationDate = RegistrationDate };
		}
	}

	public class Players
	{
		public long StartingChips = 10000;
		public int StartingGold = 10;

		private readonly Dictionary<string, Player> byDevice = new Dictionary<string, Player>();
		private long nextId = 1001;

		public IEnumerable<Player> All
		{
			get { return byDevice.Values; }
		}

		/// <summary>The device's player, or null before its first login.</summary>
		public Player Find(string deviceId)
		{
			Player player;
			byDevice.TryGetValue(deviceId, out player);
			return player;
		}

		/// <summary>The device's player, made on its first login.</summary>
		public Player ForDevice(string deviceId)
		{
			Player player;
			if (!byDevice.TryGetValue(deviceId, out player))
			{
				long id = nextId++;
				player = new Player
				{
					Id = id,
					DeviceId = deviceId,
					Name = "Guest" + id,
					AvatarId = 1,
					Chips = StartingChips,
					Gold = StartingGold,
					RegistrationDate = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
				};
				byDevice[deviceId] = player;
			}
			return player;
		}
	}
}
