/*
 * Shared flow for mobile store purchases. OnStartPurchase checks the isPurchasing and
 * isVerifyingPurchase flags, the editor and billing support, then StartPurchase issues a consume,
 * opens the connecting popup and asks the store to buy. When the server answers,
 * NotifyPurchaseVerificationResult lets the subclass consume the product and records the
 * transaction id in a colon-separated PlayerPrefs list, which subclasses read through
 * ConsumedOrderIds. On success it also sends revenue events outside debug builds. Subclasses
 * supply consumption and the verification hook, and must call SetBillingEnabled(true) before
 * purchases can start.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;
using Prime31;
using TeenPatti;
using TeenPatti.Network.Packets;
using TeenPatti.Player;
using TeenPatti.Util;

namespace TeenPatti.Purchase {
	public abstract class MobilePurchaseService : PurchaseService {
		
		private const String CONSUMED_ORDER_IDS_PREF = "CONSUMED_ORDER_IDS";

		/// <summary>
		/// isPurchasing refuses a second purchase while one is in flight; it is cleared by the
		/// store callback, by HideConnectingToStorePopup and on a successful verification.
		/// </summary>
		private bool isPurchasing;
		private bool isBillingEnabled;

		/// <summary>
		/// Set when a store purchase starts, and cleared only by DoneVerifyingPurchase or by a
		/// store callback that reports an error.
		/// </summary>
		private bool isVerifyingPurchase;

		protected abstract void OnNotifyPurchaseVerificationResult(String purchaseId, String transactionId);

		protected abstract void ConsumeProduct(String purchaseId);

		/// <summary>
		/// Order ids already handled, loaded from PlayerPrefs at initialisation;
		/// GooglePlayPurchaseService skips these when replaying pending purchases.
		/// </summary>
		protected List<String> ConsumedOrderIds = new List<String>();

		protected MobilePurchaseService() {
		}

		public override void DoneVerifyingPurchase() {
			isVerifyingPurchase = false;
		}
		
		public override void ProcessPendingPurchases() {
		}
		
		public override void NotifyPurchaseVerificationResult(String purchaseId,
		                                                      String transactionId, bool success) {
			OnNotifyPurchaseVerificationResult(purchaseId, transactionId);
			
			// The id is stored for both outcomes, so a rejected transaction id is also treated as
			// handled on later replays.
			SaveConsumedOrderId(transactionId);
			
			if (success) {
				PlayerPrefs.SetInt(EventDispatcherV2.HAS_MADE_ONE_PURCHASE, 1);
			
				PurchaseConfigPacketData product = GameModel.instance.AllProducts[purchaseId];
				
				isPurchasing = false;
				
				// The registration time is cut to midnight, so Days_Since_Registered counts from
				// the start of that day, e.g. registered yesterday at 18:00 and now 10:00 gives 34
				// hours, about 1.42 days.
				DateTime dateRegistered;
				{
					DateTime registerFromDT = Toolbox.Util.DateUtil.GetDateTime(gameModel.ThisPlayer.playerStats.registrationDate);
					
					dateRegistered = registerFromDT.Date;
				}
				
				// All tracking below is skipped in debug builds; there only the purchase pref and
				// isPurchasing change.
				if (!Debug.isDebugBuild) {
					GA.API.Business.NewEvent("Purchased_Product: " + purchaseId, product.currency, (int)product.priceValue * 100);
					
					// Table-dependent fields fall back to "OutOfGame" or "0" when gameModel.Table
					// is null; the hand type is reported only if the player has seen the cards,
					// else "Blind".
					LocalyticsManager.TagEvent("Purchased_Product",
					                           new Dictionary<String, String>() {
						{"Id", purchaseId},
						{"Current_Balance", gameModel.ThisPlayer.PlayerInfo.chips.ToString()},
						{"Platform", Application.platform.ToString()},
						{"Internet_Connection_Type", Application.internetReachability.ToString()},
						{"Days_Since_Registered", ((DateTime.Now - dateRegistered).TotalDays).ToString()},
						
						{"Current_Consecutive_Login_Day_Count", gameView.consecutiveLoginDays.ToString()},
						
						{"Account_Type", FacebookCombo.isSessionValid() ? "Facebook" : "Guest"},
						
						{"Purchase_Source", BuyChips.BuyChipsPopupView.placeUserCameFrom},
						
						{"Hand_Type", gameModel.ThisPlayer.Seen ? gameModel.ThisPlayer.Hand.handType.ToString() : "Blind"},
						{"Game_Type", (gameModel.Table != null) ? gameModel.GameType.ToString() : "OutOfGame"},
						{"Table_Player_Count", (gameModel.Table != null) ? gameModel.Table.Players.Count.ToString() : "0"},
						{"Chips_Difference_Since_Joined_Table", (gameModel.Table != null) ? (gameModel.ThisPlayer.Chips - thisPlayerView.ChipsWhenJoinedTable).ToString() : "0"},
						{"Games_Won_On_Table", (gameModel.Table != null) ? thisPlayerView.GamesWonSinceTableJoined.ToString() : "0"},
						{"Games_Loss_On_Table", (gameModel.Table != null) ? thisPlayerView.GamesLostSinceTableJoined.ToString() : "0"},
						{"Round_Count", (gameModel.Table != null) ? thisPlayerView.RoundCountOnTable.ToString() : "0"},
						{"Min_Bet_Required", (gameModel.Table != null) ? gameModel.ThisPlayer.MinimumBet.ToString() : "0"}
						
					},
					                           new List<String>(),
					                           (long)product.removed_usdPrice * 100);
					
					// track the purchase against google analytics
					GoogleAnalyticsV3.instance.LogTransaction (purchaseId, eventDispatcher.ClientSource.ToString(), (double)product.removed_usdPrice, 0d, 0d, "USD");

					// track generic Purchased Event as part of our Measure.Actions system:
					MATBinding.MeasureActionWithRevenue("Purchase", (long)product.removed_usdPrice, "USD", transactionId);
					
					Adjust.trackRevenue((long)product.removed_usdPrice * 100, adjustStartup.GetRevenueToken(), null);

					if (FacebookCombo.isSessionValid()) {
					
						// Facebook track purchased event:
						string EVENT_NAME_PURCHASED = "EVENT_NAME_PURCHASED";
						// The value sent is the USD price scaled by 100 as a double, e.g. 1.99 ->
						// 199.
						double EVENT_PARAM_VALUE_SUM = product.removed_usdPrice * 100;

						var parameters = new Dictionary<string, object>();
						parameters.Add("EVENT_PARAM_NUM_ITEMS", 1);
						parameters.Add("EVENT_PARAM_CONTENT_TYPE", "VIRTUAL_CURRENCY");
						parameters.Add("EVENT_PARAM_CONTENT_ID", purchaseId);
						parameters.Add("EVENT_PARAM_CURRENCY", "USD");

						FacebookCombo.logEvent(EVENT_NAME_PURCHASED, EVENT_PARAM_VALUE_SUM, parameters);
					}

				}
			} else {
				MonoBehaviourHelper.Log(this, "Received failed purchase verification: " + purchaseId + " transaction : " + transactionId);

				// Failure also clears isPurchasing through HideConnectingToStorePopup before the
				// failed-purchase popup opens.
				HideConnectingToStorePopup();
				gameView.ShowPurchaseFailed();
			}
			
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private void OnApplicationPause(bool paused) {

			// When the app returns from the background while a purchase is marked in progress, the
			// connecting popup closes and isPurchasing is reset.
			if (!paused && isPurchasing) {
				
				HideConnectingToStorePopup();
			}
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		protected override void InitializePurchaseService() {

			InitializeNativePurchaseService();
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private void InitializeNativePurchaseService() {

			LoadConsumedOrderIds();
		}

		private void LoadConsumedOrderIds() {

			String consumedOrdersStr = PlayerPrefs.GetString(CONSUMED_ORDER_IDS_PREF, String.Empty);
			ConsumedOrderIds.Clear();
			// With nothing saved the string is empty and Split yields one entry, so the list
			// starts as [""] rather than empty.
			foreach (String orderId in consumedOrdersStr.Split(':')) {
				ConsumedOrderIds.Add(orderId);
			}

		}

		/// <summary>
		/// Appends without a duplicate check and rewrites the whole list, e.g. ["a","b"] plus "c"
		/// -&gt; "a:b:c"; starting from [""], adding "c" stores ":c".
		/// </summary>
		private void SaveConsumedOrderId(String consumedOrderId) {

			ConsumedOrderIds.Add(consumedOrderId);

			String consumedOrdersStr = ConsumedOrderIds[0];
			for (int i = 1; i < ConsumedOrderIds.Count; i++) {
				consumedOrdersStr += ":" + ConsumedOrderIds[i];
			}

			PlayerPrefs.SetString(CONSUMED_ORDER_IDS_PREF, consumedOrdersStr);
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		protected void SetBillingEnabled(bool enabled) {

			isBillingEnabled = enabled;
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		protected override void OnStartPurchase(String purchaseId) {

			Debug.Log("Beginning purchase: " + purchaseId);
			if (isPurchasing) {
				MonoBehaviourHelper.Log(this, "A purchase is in progress...");
			} else if (isVerifyingPurchase) {
				//If we're veifying a purchase, then we can delay purchasing the product for 3 seconds
				ShowConnectingToStorePopup();
				isPurchasing = true;
				Helper.ExecuteAfter(3f, delegate() {
					StartPurchase(purchaseId);
				});
				
			} else if (Application.isEditor) {
				MonoBehaviourHelper.Log(this, "Purchase produt blocked due to running game in editor!");
				gameView.ShowGenericError("Purchase Error!", "Can not purchase product while in editor!");
			}
			else if (!isBillingEnabled) {
				gameView.ShowGenericError("Purchase Error!", "Your device currently has billing disabled!");
			}
			else {
				StartPurchase(purchaseId);
			}
			return;
		}

		private void StartPurchase(String purchaseId) {
			// A consume request for this product is issued first, and both flags are set before
			// the store request so a second tap is refused.
			ConsumeProduct(purchaseId);
			ShowConnectingToStorePopup();
			isPurchasing = true;
			isVerifyingPurchase = true;
			IAP.purchaseConsumableProduct(purchaseId, (success, error) => {
				MonoBehaviourHelper.Log(this, "Purchase Consumable Product Result: " + success);
				HideConnectingToStorePopup();
				// A null error leaves isVerifyingPurchase set for DoneVerifyingPurchase to clear;
				// "Item Already Owned" always shows the failure popup, while cancellations and
				// "Cannot connect" errors show nothing.
				if (error != null) {
					if (!success && error.Contains("Item Already Owned")) {
						gameView.ShowPurchaseFailed();
					} else if (!success && !error.Contains("canceled") && !error.Contains("Cannot connect")) {
						Debug.LogWarning("Received Google Play purchase error: " + error);
						//Did not purchase and did not cancel, need to notify user
						gameView.ShowPurchaseFailed();
					}
					//No matter what, we're done verifying a failed purchase just to be safe
					isVerifyingPurchase = false;
				}
				//Purchase process finished
				isPurchasing = false;
			});
		}
		
		private void ShowConnectingToStorePopup() {
			gameView.ShowGenericError("Connecting to Store!", "Please wait while we connect you to the App Store...", true);
		}

		/// <summary>
		/// Hiding the popup always resets isPurchasing, so every caller also ends the
		/// purchase-in-progress state.
		/// </summary>
		private void HideConnectingToStorePopup() {

			isPurchasing = false;
			
		gameView.HideErrorPopup();
		}

	}
}
