// The stand-in game server (not the real one: no accounts, no persistence): the shop. Avatars and
// themes are bought with the chips or gold the templates sent at login ask for, the treasure chest
// pays out on a timer, sales run and sale codes unlock them, and at a table the dealer is changed
// or tipped, the theme changed and gifts bought for seats.
using System;
using System.Collections.Generic;
using TeenPatti.Avatar;
using TeenPatti.Gifts;
using TeenPatti.Network.Packets;
using TeenPatti.Player;
using TeenPatti.StaticData;
using TeenPatti.Themes;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The templates SendTemplates sent at the last login.</summary>
		public AvatarPacketData[] AvatarTemplates;
		public ThemePacketData[] ThemeTemplates;
		public GiftTemplatePacketData[] GiftTemplates;
		public DealerTemplatePacketData[] DealerTemplates;

		/// <summary>Seconds between treasure chest collections, and the chips one pays.</summary>
		public int TreasureChestSeconds = 4 * 3600;
		public int TreasureChestChips = 5000;
		/// <summary>Seconds a bought gift shows on a seat.</summary>
		public int GiftSeconds = 600;

		/// <summary>Sales running now, sent after login; and the sales a code unlocks.</summary>
		public readonly List<SalePacketData> Sales = new List<SalePacketData>();
		public readonly Dictionary<string, SalePacketData> SaleCodes = new Dictionary<string, SalePacketData>();

		/// <summary>Carrier billing: no payment is taken here, so a Boku purchase is refused unless a
		/// test opens it; then the answer is the page where the carrier would take the payment.</summary>
		public bool BokuPaymentsOpen;

		private readonly Dictionary<Player, HashSet<int>> ownedAvatars = new Dictionary<Player, HashSet<int>>();
		private readonly Dictionary<Player, HashSet<int>> ownedThemes = new Dictionary<Player, HashSet<int>>();
		private readonly Dictionary<Player, DateTime> treasureDue = new Dictionary<Player, DateTime>();

		private void SendLobbyOffers(Session session)
		{
			session.Send(new SM_TREASURE_CHEST_TIME { nextCollectionInSeconds = TreasureSecondsLeft(session.Player) });
			if (Sales.Count > 0)
			{
				session.Send(new SM_SALES_CONFIGURATION { sales = Sales.ToArray() });
			}
		}

		/// <summary>Whole seconds until the player's chest opens; a new player's is open.</summary>
		private int TreasureSecondsLeft(Player player)
		{
			DateTime due;
			return treasureDue.TryGetValue(player, out due) ? Math.Max(0, (int)Math.Ceiling((due - DateTime.UtcNow).TotalSeconds)) : 0;
		}

		[Request]
		private void OnBokuPreparePurchase(Session session, CM_BOKU_PREPARE_PURCHASE request)
		{
			if (BokuPaymentsOpen)
			{
				session.Send(new SM_BOKU_BUY_URL { url = "http://127.0.0.1/boku/buy?product=" + request.productId + "&player=" + session.Player.Id });
			}
			else
			{
				session.Send(new SM_BOKU_PREPARE_FAILED { msg = "carrier billing is not available" });
			}
		}

		[Request]
		private void OnCollectTreasureChest(Session session, CM_COLLECT_TREASURE_CHEST request)
		{
			Player player = session.Player;
			if (TreasureSecondsLeft(player) > 0)
			{
				session.Send(new SM_TREASURE_CHEST_TIME { nextCollectionInSeconds = TreasureSecondsLeft(player) });
				session.Send(new SM_TREASURE_CHEST_COLLECTION_FAILED());
				return;
			}
			treasureDue[player] = DateTime.UtcNow.AddSeconds(TreasureChestSeconds);
			session.Send(new SM_TREASURE_CHEST_COLLECTION_SUCCESS { chips = TreasureChestChips });
			Credit(session, CostType.CHIPS, TreasureChestChips);
			session.Send(new SM_TREASURE_CHEST_TIME { nextCollectionInSeconds = TreasureChestSeconds });
		}

		[Request]
		private void OnUnlockSale(Session session, CM_UNLOCK_SALE request)
		{
			SalePacketData sale;
			if (SaleCodes.TryGetValue(request.unlockCode, out sale))
			{
				session.Send(new SM_UNLOCKED_SALE { sale = sale });
			}
			else
			{
				session.Send(new SM_SALE_UNLOCK_FAILED());
			}
		}

		/// <summary>Starts a sale for every client, as the operator's call.</summary>
		public void StartSale(SalePacketData sale)
		{
			lock (Sync)
			{
				Sales.Add(sale);
				foreach (Session session in sessions)
				{
					session.Send(new SM_SALES_CONFIGURATION { sales = new[] { sale } });
				}
			}
		}

		/// <summary>Ends a running sale for every client.</summary>
		public void RemoveSale(SalePacketData sale)
		{
			lock (Sync)
			{
				Sales.Remove(sale);
				foreach (Session session in sessions)
				{
					session.Send(new SM_REMOVE_SALE { saleId = sale.saleId });
				}
			}
		}

		[Request]
		private void OnChangeAvatar(Session session, CM_CHANGE_AVATAR request)
		{
			Player player = session.Player;
			AvatarPacketData avatar = Array.Find(AvatarTemplates, a => a.id == request.avatarId);
			AvatarChangeFailReason? failed = null;
			if (avatar == null)
			{
				failed = AvatarChangeFailReason.INVALID_AVATAR_ID;
			}
			else if (!avatar.purchased && !Owned(ownedAvatars, player).Contains(avatar.id))
			{
				if (LevelOf(player) < avatar.requiredLevel)
				{
					failed = AvatarChangeFailReason.TOO_LOW_LEVEL;
				}
				else if (!Pay(session, avatar.costType, avatar.cost))
				{
					failed = avatar.costType == CostType.GOLD ? AvatarChangeFailReason.NOT_ENOUGH_GOLD : AvatarChangeFailReason.NOT_ENOUGH_CHIPS;
				}
				else
				{
					Owned(ownedAvatars, player).Add(avatar.id);
				}
			}
			if (failed != null)
			{
				session.Send(new SM_AVATAR_CHANGE_FAIL { reason = failed.Value });
				return;
			}
			player.AvatarId = avatar.id;
			SM_CHANGED_AVATAR changed = new SM_CHANGED_AVATAR { playerId = player.Id, avatarId = avatar.id };
			Table table = TableOf(session);
			if (table != null)
			{
				table.SendToAll(changed);
			}
			else
			{
				session.Send(changed);
			}
		}

		[Request]
		private void OnBuyTheme(Session session, CM_BUY_THEME request)
		{
			Player player = session.Player;
			ThemePacketData theme = Array.Find(ThemeTemplates, t => t.id == request.themeId);
			ThemePurchaseResult result = ThemePurchaseResult.SUCCESSS;
			if (theme == null)
			{
				result = ThemePurchaseResult.INVALID_THEME_ID;
			}
			else if (theme.purchased || Owned(ownedThemes, player).Contains(theme.id))
			{
				result = ThemePurchaseResult.ALREADY_OWNED;
			}
			else if (LevelOf(player) < theme.requiredLevel)
			{
				result = ThemePurchaseResult.TOO_LOW_LEVEL;
			}
			else if (!Pay(session, theme.costType, theme.cost))
			{
				result = theme.costType == CostType.GOLD ? ThemePurchaseResult.NOT_ENOUGH_GOLD : ThemePurchaseResult.NOT_ENOUGH_CHIPS;
			}
			else
			{
				Owned(ownedThemes, player).Add(theme.id);
			}
			session.Send(new SM_THEME_PURCHASE_RESULT { result = result, themeId = request.themeId });
		}

		[Request]
		private void OnChangeTableTheme(Session session, CM_CHANGE_TABLE_THEME request)
		{
			Table table = TableOf(session);
			ThemePacketData theme = Array.Find(ThemeTemplates, t => t.id == request.themeId);
			if (table == null)
			{
				session.Send(new SM_TABLE_THEME_CHANGE_FAILED { themeId = request.themeId, failReason = ThemeChangeFailReason.NOT_AT_TABLE });
			}
			else if (theme == null || !theme.purchased && !Owned(ownedThemes, session.Player).Contains(theme.id))
			{
				session.Send(new SM_TABLE_THEME_CHANGE_FAILED { themeId = request.themeId, failReason = ThemeChangeFailReason.NOT_OWNED_THEME });
			}
			else
			{
				table.ThemeId = theme.id;
				table.SendToAll(new SM_TABLE_THEME_CHANGED { themeId = theme.id, seatId = table.SeatOf(session).Index });
			}
		}

		[Request]
		private void OnChangeDealer(Session session, CM_CHANGE_DEALER request)
		{
			Table table = TableOf(session);
			DealerTemplatePacketData dealer = Array.Find(DealerTemplates, d => d.Id == request.newDealerId);
			if (table == null || dealer == null || !Pay(session, dealer.CostType, dealer.Cost))
			{
				session.Send(new SM_CHANGE_DEALER_FAILED());
				return;
			}
			table.DealerId = dealer.Id;
			table.SendToAll(new SM_DEALER_CHANGED { newDealerId = dealer.Id, playerSeat = table.SeatOf(session).Index });
		}

		[Request]
		private void OnTipDealer(Session session, CM_TIP_DEALER request)
		{
			Table table = TableOf(session);
			if (table == null || request.amount <= 0 || !Pay(session, CostType.CHIPS, request.amount))
			{
				session.Send(new SM_TIP_DEALER_FAILED());
				return;
			}
			Seat seat = table.SeatOf(session);
			table.SendToAll(new SM_PLAYER_AT_TABLE_CHIPS_UPDATED { seatId = seat.Index, chips = seat.Player.Chips });
			table.SendToAll(new SM_PLAYER_TIPPED_DEALER { seatIndex = seat.Index, amount = request.amount });
		}

		/// <summary>A gift for each taken seat asked for; the cost is the template's times the seats.</summary>
		[Request]
		private void OnBuyGift(Session session, CM_BUY_GIFT request)
		{
			Table table = TableOf(session);
			GiftTemplatePacketData gift = Array.Find(GiftTemplates, g => g.Id == request.giftId);
			List<byte> seats = new List<byte>();
			foreach (byte index in request.targetSeats)
			{
				if (table != null && index < Table.MaxSeats && table.Seats[index] != null && !seats.Contains(index))
				{
					seats.Add(index);
				}
			}
			GiftPurchaseFailReason? failed = null;
			if (table == null)
			{
				failed = GiftPurchaseFailReason.NOT_AT_TABLE;
			}
			else if (gift == null)
			{
				failed = GiftPurchaseFailReason.INVALID_GIFT_ID;
			}
			else if (seats.Count == 0 || seats.Count < request.targetSeats.Length)
			{
				failed = GiftPurchaseFailReason.TOO_MANY_TARGETS;
			}
			else if (LevelOf(session.Player) < gift.RequiredLevel)
			{
				failed = GiftPurchaseFailReason.TOO_LOW_LEVEL;
			}
			else if (!Pay(session, gift.CostType, gift.Cost * seats.Count))
			{
				failed = gift.CostType == CostType.GOLD ? GiftPurchaseFailReason.NOT_ENOUGH_GOLD : GiftPurchaseFailReason.NOT_ENOUGH_CHIPS;
			}
			if (failed != null)
			{
				session.Send(new SM_BUY_GIFT_FAILED { giftId = request.giftId, failReason = failed.Value });
				return;
			}
			Seat buyer = table.SeatOf(session);
			if (gift.CostType == CostType.CHIPS)
			{
				table.SendToAll(new SM_PLAYER_AT_TABLE_CHIPS_UPDATED { seatId = buyer.Index, chips = buyer.Player.Chips });
			}
			table.SendToAll(new SM_BOUGHT_GIFT { gift = new GiftPacketData { giftId = gift.Id, durationLeft = GiftSeconds }, seatIndexes = seats.ToArray(), buyerSeat = buyer.Index });
		}

		/// <summary>Takes the cost from the player's chips or gold and tells the client the new
		/// balance; false, taking nothing, when the player has too little.</summary>
		private bool Pay(Session session, CostType costType, long cost)
		{
			if (Balance(session.Player, costType) < cost)
			{
				return false;
			}
			Credit(session, costType, -cost);
			return true;
		}

		private static long Balance(Player player, CostType type)
		{
			return type == CostType.GOLD ? player.Gold : player.Chips;
		}

		/// <summary>Adds to (or, negative, takes from) the player's chips or gold and tells the
		/// client the new balance.</summary>
		private void Credit(Session session, CostType type, long amount)
		{
			if (type == CostType.CHIPS)
			{
				session.Player.Chips += amount;
				session.Send(new SM_CHIPS_UPDATED { chips = session.Player.Chips });
			}
			else
			{
				session.Player.Gold += (int)amount;
				session.Send(new SM_GOLD_UPDATED { gold = session.Player.Gold });
			}
		}

		private static HashSet<int> Owned(Dictionary<Player, HashSet<int>> owned, Player player)
		{
			HashSet<int> ids;
			if (!owned.TryGetValue(player, out ids))
			{
				owned[player] = ids = new HashSet<int>();
			}
			return ids;
		}
	}
}
