// The shop jobs: in the lobby the treasure chest, avatars, sales and sale codes, and buying chips
// through the purchase service with the billing stand-in; at a table the dealer's tip and change,
// the theme and gifts. Each through the game started as the host starts it and the stand-in
// server, acting as the user on the views' buttons.
using System.Linq;
using BranoVex.Util;
using TeenPatti.BuyChips;
using TeenPatti.Network.Packets;
using TeenPatti.Purchase;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TeenPatti.Tests.TestGame;

namespace TeenPatti.Tests
{
	/// <summary>
	/// Each test starts the game in the lobby with InLobby, sometimes seeding the server's player
	/// first through the setup delegate. It then clicks the views' buttons and waits with RunUntil
	/// until the client model, the labels and the server's records agree.
	/// </summary>
	public class ShopTests
	{
		/// <summary>The device's player, made before the game logs in.</summary>
		private static GameServer.Player Me(GameServer.Server server)
		{
			// Used from the setup delegates passed to InLobby, so the Exp, Gold or GamesPlayed set
			// on this player are already in place when the login sends it to the client; after
			// login the tests look the player up with Players.Find instead.
			return server.Players.ForDevice(SystemInfo.deviceUniqueIdentifier);
		}




		/// <summary>Waits for the error popup to show the title; gives its message.</summary>
		private static string Error(TestGame game, string title)
		{
			// Captured by the lambda so that the popup that matched is the one read after the
			// wait.
			ErrorPopupView popup = null;
			// The popup must be active and carry this title: an inactive popup, or one still
			// showing an earlier title, does not count. The wait gives up after 5 seconds, and the
			// message is then read from CentreLabel.
			Assert.True(game.RunUntil(() => (popup = Object.FindObjectOfType<ErrorPopupView>()) != null && popup.gameObject.activeInHierarchy
				&& Text(popup, "TopLabel") == title, 5));
			return Text(popup, "CentreLabel");
		}

		[Fact]
		public void TreasureChestPaysWhenOpenThenCountsDown()
		{
			// With a ten-second chest cooldown, the countdown after a claim starts at 00:00:09,
			// which the later asserts rely on.
			using (TestGame game = InLobby(server => server.TreasureChestSeconds = 10))
			{
				GameServer.Player me = game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier);
				UILabel timer = GameObject.Find("PlayNowTreasureLabel").GetComponent<UILabel>();
				ButtonEventHandler chest = GameObject.Find("Button_Treasure").GetComponent<ButtonEventHandler>();
				// The chest is open at login, so the lobby label reads "Claim Now!" before any
				// click.
				Assert.True(game.RunUntil(() => timer.text == "Claim Now!"));

				Click(chest);
				// The login chips are 10000, as the purchase tests below assert, so this 15000 is
				// that balance plus a 5000 chest payment. The client and server values are checked
				// separately.
				Assert.True(game.RunUntil(() => GameModel.instance.ThisPlayer.PlayerInfo.chips == 15000));
				Assert.Equal(15000, me.Chips);
				// The ten-second cooldown shows its first whole second as 00:00:09; the label is
				// given 5 seconds to get there.
				Assert.True(game.RunUntil(() => timer.text == "00:00:09", 5));

				// Before the time is up the lobby says so itself.
				Click(chest);
				// The lobby refuses on its own countdown, and with under ten seconds left the text
				// starts "00:00:0".
				Assert.StartsWith("Come back in 00:00:0", Error(game, "Chance for a Massive Reward!"));

				// The game's clock runs ahead of the server's (10 s of frames take far less real
				// time), so the chest the lobby shows open is still shut on the server: it refuses
				// and pays nothing.
				Assert.True(game.RunUntil(() => timer.text == "Claim Now!", 5));
				// Hidden so that Error waits for a freshly shown refusal. Otherwise the earlier
				// popup, still active with the same title, would match at once and return the old
				// message.
				Object.FindObjectOfType<ErrorPopupView>().Hide();
				Click(chest);
				// Only the prefix is checked because the remaining time comes from the server's
				// clock, not the lobby's.
				Assert.StartsWith("Come back in 00:00:", Error(game, "Chance for a Massive Reward!"));
				// After the refusal the lobby shows its countdown again instead of "Claim Now!".
				Assert.True(game.RunUntil(() => timer.text == "00:00:09", 5));
				// Neither side was paid for the refused claim: both stay at the 15000 from the
				// first claim.
				Assert.Equal(15000, GameModel.instance.ThisPlayer.PlayerInfo.chips);
				Assert.Equal(15000, me.Chips);
			}
		}

		[Fact]
		public void BuyingAnAvatarTakesItsGoldAndMakesItThePlayers()
		{
			// Seeded before login, so the client's first player info already carries 50 gold. That
			// makes the purchase below take 20 gold, leaving 30.
			using (TestGame game = InLobby(server => { Me(server).Exp = 2000; Me(server).Gold = 50; }))
			{
				GameView.Instance.ShowAvatarSelectPopup();
				AvatarSelectPopupView popup = game.Shown<AvatarSelectPopupView>();
				GameObject vikram = null;
				// The grid's avatar objects are named by avatar id and are built after the popup
				// shows, hence the wait for "3".
				Assert.True(game.RunUntil(() => (vikram = GameObject.Find("3")) != null));
				// The user scrolls the grid until the third avatar is centred.
				popup.transform.Find("AvatarScreenForeground/AvatarScrollView/Grid").GetComponent<UICenterOnChild>().onCenter(vikram);
				Assert.Equal("\"Vikram\"", Text(popup, "BottomGroup/AvatarNickname"));
				// The avatar isn't owned yet, so the select button offers a purchase.
				Assert.Equal("PURCHASE", Text(popup, "BottomGroup/AvatarSelectButton/Label_Select"));

				Click(popup.transform.Find("BottomGroup/AvatarSelectButton").GetComponent<ButtonEventHandler>());
				// The client takes avatar 3 only once the server has accepted the purchase.
				Assert.True(game.RunUntil(() => GameModel.instance.ThisPlayer.PlayerInfo.avatarId == 3));
				// 50 gold seeded minus the avatar's price leaves 30, so the price is 20.
				Assert.Equal(30, GameModel.instance.ThisPlayer.Gold);
				Assert.True(Object.FindObjectOfType<AvatarManager>().GetAvatarDataById(3).purchased);
				Assert.True(vikram.transform.Find("Label_Owned").gameObject.activeSelf);
				// A successful purchase both marks the grid item owned and closes the popup.
				Assert.False(popup.gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void AvatarTheServerRefusesShowsItsReason()
		{
			using (TestGame game = InLobby(server => { Me(server).Exp = 2000; Me(server).Gold = 50; }))
			{
				// The gold was spent elsewhere since the lobby last heard of it.
				game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier).Gold = 5;
				GameView.Instance.ShowAvatarSelectPopup();
				AvatarSelectPopupView popup = game.Shown<AvatarSelectPopupView>();
				GameObject vikram = null;
				Assert.True(game.RunUntil(() => (vikram = GameObject.Find("3")) != null));
				popup.transform.Find("AvatarScreenForeground/AvatarScrollView/Grid").GetComponent<UICenterOnChild>().onCenter(vikram);
				Click(popup.transform.Find("BottomGroup/AvatarSelectButton").GetComponent<ButtonEventHandler>());

				// The client still believes the player has 50 gold, so only the server's check,
				// made against 5 gold, refuses, and its reason reaches the error popup.
				Assert.Equal("Sorry, you don't have enough gold for that avatar", Error(game, "Couldn't change Avatar"));
				// The avatar stays at id 1 and the server's gold at 5: nothing is changed on
				// refusal.
				Assert.Equal(1, GameModel.instance.ThisPlayer.PlayerInfo.avatarId);
				Assert.Equal(5, game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier).Gold);
			}
		}

		[Fact]
		public void SaleShowsItsPopupUntilTheServerEndsIt()
		{
			// A bonusMod of 2 doubles the product's 50,000 chips to the 100,000 the popup shows.
			// The 3600 seconds left are displayed as 00:59:5x once a frame has run.
			SalePacketData sale = new SalePacketData { saleId = 7, productId = "chips_50000", bonusMod = 2f, timeToEndInSeconds = 3600, showPopup = true, saleType = SaleType.PRODUCT_ID };
			using (TestGame game = InLobby(server => Me(server).GamesPlayed = 5))
			{
				// The sale starts a while after the game did.
				game.RunUntil(() => Time.realtimeSinceStartup > 30);
				game.Server.StartSale(sale);
				SalePopupView popup = game.Shown<SalePopupView>();
				Assert.Equal("[-Chip-] 50,000", Text(popup, "Group_Offers/Label_OldChips"));
				Assert.Equal("[-Chip-] 100,000", Text(popup, "Group_Offers/Label_NewChips"));
				Assert.Equal("$0.99", Text(popup, "Group_Offers/Label_Price"));
				// One frame lets the popup write its time-left label before it is read.
				Engine.Frame();
				// Only the prefix is checked, so that a few seconds of elapsed time still pass.
				Assert.StartsWith("00:59:5", Text(popup, "Label_TimeLeft"));

				game.Server.RemoveSale(sale);
				// Removing the sale on the server both hides the popup and empties the client's
				// sale list.
				Assert.True(game.RunUntil(() => !popup.gameObject.activeInHierarchy));
				Assert.Empty(GameModel.instance.Sales);
			}
		}

		[Fact]
		public void SaleCodeUnlocksItsSaleAndAnUnknownCodeIsRefused()
		{
			// A bonusMod of 1.5 shows as a 50% bonus and turns the 50-gold pack into 1.5 × 50 =
			// 75. There is no showPopup, so no sale popup appears.
			SalePacketData sale = new SalePacketData { saleId = 8, productId = "gold_50", bonusMod = 1.5f, timeToEndInSeconds = 3600, saleType = SaleType.PRODUCT_ID };
			// The code is known only to the server; the sale reaches the client once the code is
			// submitted.
			using (TestGame game = InLobby(server => server.SaleCodes["DIWALI"] = sale))
			{
				Click(GameObject.Find("PlayNowItemsPopup/Group_TopBar/Group_Currency/Button_BuyGold").GetComponent<ButtonEventHandler>());
				BuyChipsPopupView shop = game.Shown<BuyChipsPopupView>();
				// Buy Gold opens the gold tab: the gold packs alone.
				Assert.True(shop.transform.Find("BuyChipsScreenForeground/Group_BuyGold").gameObject.activeSelf);
				Assert.False(shop.transform.Find("BuyChipsScreenForeground/Group_BuyChips").gameObject.activeSelf);
				IAPProductMono gold = shop.transform.Find("BuyChipsScreenForeground/Group_BuyGold/Group_Gold0").GetComponent<IAPProductMono>();
				// Before any sale the gold pack's bonus reads 0%; the pack is given 5 seconds to
				// fill its labels.
				Assert.True(game.RunUntil(() => gold.Label_bonus.text == "0%", 5));

				Submit(shop, "DIWALI");
				Assert.Equal("The code you entered has been applied to your account!", Error(game, "Code Accepted!"));
				Assert.True(game.RunUntil(() => gold.Label_bonus.text == "50%", 5));
				Assert.Equal("75", gold.Label_totalChips.text);
				Assert.True(gold.Sprite_sale.gameObject.activeSelf);

				Submit(shop, "NOSUCHCODE");
				Assert.Equal("Sorry, the code you entered is invalid, already used or sale has ended.", Error(game, "Invalid Code"));
				// The refused code adds no sale: only the DIWALI sale remains.
				Assert.Single(GameModel.instance.Sales);
			}
		}

		/// <summary>Types the code in the shop's bonus code box and submits it, as NGUI does on Enter.</summary>
		private static void Submit(BuyChipsPopupView shop, string code)
		{
			UIInput input = shop.transform.Find("BuyChipsScreenForeground/Group_BonusCode/Sprite_Input").GetComponent<UIInput>();
			TestGame.Submit(input, code);
			// The box is emptied after each submission.
			Assert.Equal("", input.value);
		}

		/// <summary>Plays now from the lobby (closing the Facebook prompt) and waits to be seated.</summary>
		private static void AtTable(TestGame game)
		{
			PlayNowScreenView playNow = Object.FindObjectOfType<PlayNowScreenView>();
			// Passing true includes inactive children, so the button is found by name wherever it
			// sits in the screen.
			Click(playNow.GetComponentsInChildren<ButtonEventHandler>(true).First(b => b.name == "Button_PlayNow"));
			// Play now first shows the Facebook prompt, and the join goes ahead only once it is
			// closed.
			game.Shown<ConnectToFacebookPopupView>().CloseWithButton();
			// Both conditions are needed: the screen can switch before the client's table model is
			// set.
			Assert.True(game.RunUntil(() => GameView.CurrentScreen == TeenPattiSceneManager.SCREEN_GAME && GameModel.instance.Table != null));
		}

		/// <summary>Waits for the dealer's bubble to say the line.</summary>
		private static bool DealerSays(TestGame game, string line)
		{
			UILabel bubble = GameObject.Find("DealerChatBubbleGroup").GetComponentInChildren<UILabel>();
			// Waits up to 10 seconds for the bubble's label to read exactly the line.
			return game.RunUntil(() => bubble.text == line, 10);
		}

		[Fact]
		public void TippingTheDealerTakesTheTipFromTheTableChips()
		{
			using (TestGame game = InLobby())
			{
				AtTable(game);
				GameServer.Player me = game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier);
				long before = me.Chips;
				Click(GameObject.Find("Button_TipDealer").GetComponent<ButtonEventHandler>());
				TipDealerPopupView popup = game.Shown<TipDealerPopupView>();
				game.RunUntil(() => false, 0.1);
				// The first Tip button opens the tipping group; one Plus sets the amount that the
				// dealer's line below reports as 40.
				Click(popup.transform.Find("Group_Normal/Button_Tip").GetComponent<ButtonEventHandler>());
				Click(popup.transform.Find("Group_Tipping/Button_Plus").GetComponent<ButtonEventHandler>());
				Click(popup.transform.Find("Group_Tipping/Button_Tip").GetComponent<ButtonEventHandler>());

				Assert.True(DealerSays(game, "Thanks for the 40 tip " + me.Name + "!"));
				// The tip comes off the chips on both the server and the client by the same 40.
				Assert.Equal(before - 40, me.Chips);
				Assert.Equal(before - 40, GameModel.instance.ThisPlayer.Chips);
			}
		}

		/// <summary>Opens the dealer popup's list and clicks the dealer (the list is in display order).</summary>
		private static void PickDealer(TestGame game, int index)
		{
			Click(GameObject.Find("Button_TipDealer").GetComponent<ButtonEventHandler>());
			TipDealerPopupView popup = game.Shown<TipDealerPopupView>();
			game.RunUntil(() => false, 0.1);
			Click(popup.transform.Find("Group_Normal/Button_ChangeDealer").GetComponent<ButtonEventHandler>());
			// The child's index follows the list's display order; the click goes to the first
			// button found under that child.
			Click(popup.transform.Find("Group_ChangeDealer/Scrollview/Grid").GetChild(index).GetComponentInChildren<ButtonEventHandler>());
		}

		[Fact]
		public void ChangingTheDealerTakesItsGoldAndTheServerRefusesWhatIsNotCovered()
		{
			// 10 gold is exactly what the dealer at index 1, dealer id 2, costs, so the first
			// change leaves 0.
			using (TestGame game = InLobby(server => Me(server).Gold = 10))
			{
				AtTable(game);
				PickDealer(game, 1);
				Assert.True(DealerSays(game, GameModel.instance.ThisPlayer.PlayerInfo.userName + " requested Anjali to deal."));
				Assert.Equal(2, GameModel.instance.Table.DealerId);
				Assert.Equal(0, GameModel.instance.ThisPlayer.Gold);

				// Asked again with the gold gone, the server refuses and the table keeps its dealer.
				PickDealer(game, 1);
				// With no gold left, the second request ends in the insufficient-funds popup.
				game.Shown<InsufficientFundsPopupView>();
				// Single also checks that the server holds exactly one table.
				Assert.Equal(2, game.Server.Tables.Single().DealerId);
				Assert.Equal(0, game.Server.Players.Find(SystemInfo.deviceUniqueIdentifier).Gold);
			}
		}

		/// <summary>Opens the table's theme popup and clicks the theme's button.</summary>
		private static ChangeThemePopupView PickTheme(TestGame game, int themeId)
		{
			Click(Object.FindObjectOfType<GameScreenView>().transform.Find("NewButtonGroup/Group_LeftIcons/Button_Themes").GetComponent<ButtonEventHandler>());
			ChangeThemePopupView popup = game.Shown<ChangeThemePopupView>();
			Transform button = null;
			// Theme buttons are named by theme id and appear after the popup shows, so this waits
			// up to 5 seconds.
			Assert.True(game.RunUntil(() => (button = popup.transform.Find("Scrollview_Themes/Grid_ThemeButtons/" + themeId)) != null, 5));
			Click(button.GetComponent<ButtonEventHandler>());
			return popup;
		}

		[Fact]
		public void ThemeIsBoughtWithGoldThenPutOnTheTable()
		{
			// 60 gold seeded; buying theme 2 leaves 10, so it costs 50.
			using (TestGame game = InLobby(server => { Me(server).Exp = 1000; Me(server).Gold = 60; }))
			{
				AtTable(game);
				ChangeThemePopupView popup = PickTheme(game, 2);
				Assert.Equal("Purchase", Text(popup, "Button_ChangeTheme/Label_Select"));
				Click(popup.transform.Find("Button_ChangeTheme").GetComponent<ButtonEventHandler>());
				Assert.True(game.RunUntil(() => GameModel.instance.ThisPlayer.Gold == 10));
				Assert.True(game.RunUntil(() => Object.FindObjectOfType<ThemeManager>().GetThemeDataWithId(2).purchased));
				// Buying does not apply the theme: the table keeps theme 1 until it is selected.
				Assert.Equal(1, GameModel.instance.Table.ThemeId);

				popup = PickTheme(game, 2);
				// Once owned, the button offers Select, and applying the theme spends no more
				// gold: it stays at 10.
				Assert.Equal("Select", Text(popup, "Button_ChangeTheme/Label_Select"));
				Click(popup.transform.Find("Button_ChangeTheme").GetComponent<ButtonEventHandler>());
				Assert.True(DealerSays(game, GameModel.instance.ThisPlayer.PlayerInfo.userName + " changed the theme to Royal!"));
				Assert.Equal(2, GameModel.instance.Table.ThemeId);
				Assert.Equal(2, game.Server.Tables.Single().ThemeId);
				Assert.Equal(10, GameModel.instance.ThisPlayer.Gold);
			}
		}

		[Fact]
		public void GiftForTheTableShowsOnEverySeatAndCostsItsChipsPerSeat()
		{
			using (TestGame game = InLobby())
			{
				AtTable(game);
				PlayerModel me = GameModel.instance.ThisPlayer;
				long chips = me.PlayerInfo.chips;
				// Opens the player's own profile, whose gift button leads to the gift shop.
				GameView.Instance.ShowProfilePopup(me.PlayerInfo.uniqueId);
				ProfilePopupView profile = game.Shown<ProfilePopupView>();
				game.RunUntil(() => false, 0.2);
				Click(profile.transform.Find("Button_SendGift").GetComponent<ButtonEventHandler>());
				GiftShopPopupView shop = game.Shown<GiftShopPopupView>();
				Transform gifts = shop.transform.Find("ScrollView/Table");
				// All three gifts must be built before their visibility is read.
				Assert.True(game.RunUntil(() => gifts.childCount == 3, 5));
				// The shop opens on the featured gift; the tea, the first in display order, is a drink.
				Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => gifts.GetChild(i).gameObject.activeSelf));
				Click(shop.transform.Find("Group_TabSelector/Tab_drinks").GetComponent<ButtonEventHandler>());
				Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => gifts.GetChild(i).gameObject.activeSelf));
				Click(gifts.GetChild(0).GetComponentInChildren<ButtonEventHandler>());
				Click(shop.transform.Find("Button_SendToTable").GetComponent<ButtonEventHandler>());

				// One gift per seat gives 3, and 300 chips is 3 × 100, the tea's price per seat.
				Assert.Equal("Successfully Purchased 3 Gifts", Error(game, "Thanks"));
				Assert.Equal(chips - 300, me.PlayerInfo.chips);
				// Every seat at the table carries gift id 1.
				Assert.All(GameModel.instance.Table.Players, player => Assert.Equal(1, player.Gift.giftId));
				Assert.True(DealerSays(game, me.PlayerInfo.userName + " bought Tea for everyone"));
			}
		}

		[Fact]
		public void BuyingChipsIsBlockedInTheEditorEvenWhenTheStoreWouldTakeThePayment()
		{
			using (TestGame game = InLobby())
			{
				// Makes the store accept the payment, so that only the editor guard can stop the
				// purchase. The finally block resets this shared static so that later tests start
				// with purchases failing.
				Prime31.IAP.PurchaseSucceeds = true;
				try
				{
					Click(GameObject.Find("PlayNowItemsPopup/Group_TopBar/Group_Currency/Button_BuyChips").GetComponent<ButtonEventHandler>());
					BuyChipsPopupView shop = game.Shown<BuyChipsPopupView>();
					// On this platform the purchase service in the scene is the Google Play one.
					Assert.IsType<GooglePlayPurchaseService>(Object.FindObjectOfType<PurchaseService>());
					Click(shop.transform.Find("BuyChipsScreenForeground/Group_BuyChips/Group_Chips0/Button_Buy").GetComponent<ButtonEventHandler>());

					Assert.Equal("Can not purchase product while in editor!", Error(game, "Purchase Error!"));
					game.RunUntil(() => false, 1);
					Assert.Equal(10000, GameModel.instance.ThisPlayer.PlayerInfo.chips);
					Assert.Empty(Prime31.IAP.androidPurchasedItems);
				}
				finally
				{
					Prime31.IAP.PurchaseSucceeds = false;
				}
			}
		}

		[Fact]
		public void BokuPurchaseIsRefusedUnpaidAndOpensThePaymentPageOnceOpened()
		{
			using (TestGame game = InLobby())
			{
				// What BokuPurchaseService.OnStartPurchase hands the server.
				EventDispatcher dispatcher = Object.FindObjectOfType<EventDispatcher>();
				// While BokuPaymentsOpen is false, the server refuses to prepare the purchase.
				dispatcher.PrepareBokuPurchase("chips_50000");
				Assert.Equal("Couldn't prepare boku purchase: carrier billing is not available", Error(game, "Boku purchase failed"));

				game.Server.BokuPaymentsOpen = true;
				dispatcher.PrepareBokuPurchase("chips_50000");
				// Once payments are open, the server's reply opens a payment URL for the product.
				// The chips stay at 10000 because nothing has been paid yet.
				Assert.True(game.RunUntil(() => Application.openedURLs.Exists(url => url.Contains("product=chips_50000")), 5));
				Assert.Equal(10000, GameModel.instance.ThisPlayer.PlayerInfo.chips);
			}
		}
	}
}
