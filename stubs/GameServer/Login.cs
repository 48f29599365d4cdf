// The stand-in game server (not the real one: no accounts, no persistence): connecting and
// logging in. On accept it sends SM_INIT; a device login gets the templates, the lobby
// configuration and the device's player, then SM_AUTH_RESPONSE (SUCCESS, LOBBY).
using System;
using TeenPatti.Auth;
using TeenPatti.Game;
using TeenPatti.Gifts;
using TeenPatti.Network;
using TeenPatti.Network.Packets;
using TeenPatti.Player;
using TeenPatti.Purchase;
using TeenPatti.StaticData;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Minimum client version per source; above the client's version the client is
		/// out of date and must not log in.</summary>
		public int MinClientVersion;

		/// <summary>The level templates: level n starts at (n - 1) * 1000 exp and gives n * 1000
		/// chips when reached.</summary>
		public const int MaxLevel = 10;

		private static int LevelOf(Player player)
		{
			return (int)Math.Min(MaxLevel, player.Exp / 1000 + 1);
		}

		private static int LevelChipsBonus(int level)
		{
			return level * 1000;
		}

		private void OnAccepted(Session session)
		{
			Array sources = Enum.GetValues(typeof(ClientSource));
			ClientVersionHolder[] versions = new ClientVersionHolder[sources.Length];
			for (int i = 0; i < versions.Length; i++)
			{
				versions[i] = new ClientVersionHolder { clientSource = (ClientSource)sources.GetValue(i), minVersion = MinClientVersion, latestVersion = MinClientVersion };
			}
			session.Send(new SM_INIT
			{
				removedminClientVersionNumber = MinClientVersion,
				latestClientVersionNumber = MinClientVersion,
				serverTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				versions = versions
			});
		}

		[Request]
		private void OnDeviceAuth(Session session, CM_DEVICE_AUTH auth)
		{
			Player player = Players.ForDevice(auth.deviceId);
			session.Player = player;
			session.ResumingGame = auth.resumingGame;
			session.CountryCode = auth.countryCode;
			Log("[server] device " + auth.deviceId + " logs in as " + player.Name + " (" + player.Chips + " chips)");
			SendTemplates(session);
			session.Send(new SM_CONFIG { nonLimitTables = true, privateTablesEnabled = true, nonLimitPrivateTables = true, sng = SngEnabled, sweepstakesTileEnabled = true, sweepstakesTileText = "" });
			SendPlayerInfo(session);
			session.Send(new SM_AUTH_RESPONSE { authResponse = AuthResponse.SUCCESS, gameState = GameState.LOBBY });
			SendFriends(session);
			SendLobbyOffers(session);
		}

		private void SendTemplates(Session session)
		{
			LevelTemplatePacketData[] levels = new LevelTemplatePacketData[MaxLevel];
			for (int i = 0; i < levels.Length; i++)
			{
				levels[i] = new LevelTemplatePacketData { Level = i + 1, Exp = i * 1000L, Name = "Level " + (i + 1), ChipsBonus = LevelChipsBonus(i + 1) };
			}
			session.Send(new SM_LEVEL_TEMPLATES { MaxLevel = MaxLevel, Levels = levels });
			session.Send(new SM_AVATARS_CONFIG { avatars = AvatarTemplates = new[] {
				new AvatarPacketData { id = 1, gender = Gender.MALE, nickName = "Raju", requiredLevel = 1, costType = CostType.CHIPS, purchased = true, displayOrder = 1, version = 1 },
				new AvatarPacketData { id = 2, gender = Gender.FEMALE, nickName = "Meera", requiredLevel = 1, costType = CostType.CHIPS, purchased = true, displayOrder = 2, version = 1 },
				new AvatarPacketData { id = 3, gender = Gender.MALE, nickName = "Vikram", requiredLevel = 3, cost = 20, costType = CostType.GOLD, displayOrder = 3, version = 1 } } });
			session.Send(new SM_THEMES_CONFIG { themes = ThemeTemplates = new[] {
				new ThemePacketData { id = 1, name = "Classic", requiredLevel = 1, costType = CostType.CHIPS, purchased = true, version = 1 },
				new ThemePacketData { id = 2, name = "Royal", requiredLevel = 2, cost = 50, costType = CostType.GOLD, version = 1 } } });
			session.Send(new SM_GIFT_TEMPLATES { gifts = GiftTemplates = new[] {
				new GiftTemplatePacketData { Id = 1, Name = "Tea", RequiredLevel = 1, Cost = 100, CostType = CostType.CHIPS, GiftCategory = GiftCategory.DRINK, DisplayOrder = 1, Version = 1 },
				new GiftTemplatePacketData { Id = 2, Name = "Samosa", RequiredLevel = 1, Cost = 200, CostType = CostType.CHIPS, GiftCategory = GiftCategory.FOOD, Featured = true, DisplayOrder = 2, Version = 1 },
				new GiftTemplatePacketData { Id = 3, Name = "Rose", RequiredLevel = 2, Cost = 5, CostType = CostType.GOLD, GiftCategory = GiftCategory.MISC, DisplayOrder = 3, Version = 1 } } });
			session.Send(new SM_DEALER_TEMPLATES { dealers = DealerTemplates = new[] {
				new DealerTemplatePacketData { Id = 1, Name = "Priya", CostType = CostType.CHIPS, DisplayOrder = 1, Version = 1 },
				new DealerTemplatePacketData { Id = 2, Name = "Anjali", Cost = 10, CostType = CostType.GOLD, DisplayOrder = 2, Version = 1 } } });
			session.Send(new SM_PRIVATE_TABLES_TEMPLATES { tables = PrivateTableTemplates = new[] {
				new PrivateTablePacketData { Id = 1, Boot = 100, MinBet = 100, MaxBet = 12800, PotLimit = 102400, BlindRounds = 4 },
				new PrivateTablePacketData { Id = 2, Boot = 1000, MinBet = 1000, MaxBet = 128000, PotLimit = 1024000, BlindRounds = 4 } } });
			session.Send(new SM_SNG_TEMPLATES { templates = SngTemplates });
			session.Send(new SM_PURCHASES_CONFIGURATION { purchaseConfiguration = new[] {
				new PurchaseConfigPacketData { productId = "chips_50000", count = 50000, productType = ProductType.CHIPS, name = "50,000 Chips", displayOrder = 1, countMod = 1f, priceToDisplay = "$0.99", priceValue = 0.99f, currency = "USD", marketType = MarketType.GOOGLE_APP_STORE },
				new PurchaseConfigPacketData { productId = "gold_50", count = 50, productType = ProductType.GOLD, name = "50 Gold", displayOrder = 2, countMod = 1f, priceToDisplay = "$1.99", priceValue = 1.99f, currency = "USD", marketType = MarketType.GOOGLE_APP_STORE } } });
		}

		public void SendPlayerInfo(Session session)
		{
			Player player = session.Player;
			session.Send(new SM_PLAYER_INFO
			{
				info = player.Info(),
				stats = player.Stats(),
				gold = player.Gold
			});
		}

		/// <summary>The device details sent after login; the stand-in keeps nothing of them.</summary>
		[Request]
		private void OnClientDetails(Session session, CM_CLIENT_DETAILS details)
		{
		}

		[Request]
		private void OnPing(Session session, PING ping)
		{
			session.Send(new PONG());
		}

		[Request]
		private void OnPong(Session session, PONG pong)
		{
		}
	}
}
