/*
 * Purchase service that sends the player to an external payment web page. OnStartPurchase looks up
 * the product's config and opens a browser URL carrying the player id, product id, product name
 * and price as query parameters.
 */
using UnityEngine;
using System;
using TeenPatti;
using TeenPatti.Network.Packets;
using TeenPatti.Player;
using TeenPatti.Util;

namespace TeenPatti.Purchase {
	public class DirectPayPurchaseService : PurchaseService {

		private const String GET_URL = "https://payments.example/direcpay/tp/index.php?";
		
		public DirectPayPurchaseService() {

		}

		// PurchaseService Implementation:
		protected override void InitializePurchaseService() {
			
			InitialiseNativePurchaseService();
			RegisterCallbacks();
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		protected override void OnStartPurchase(String purchaseId) {

			PurchaseConfigPacketData productData = GetPurchaseConfigFromProductId(purchaseId);

			// The product id and name are URL-escaped but the numeric id and price are not;
			// gameserver is DEV in debug builds and PROD otherwise, while env is always PROD.
			Application.OpenURL((GET_URL + "userid=" + gameModel.ThisPlayer.PlayerInfo.uniqueId + "&productid=" + WWW.EscapeURL(purchaseId) +
			                     "&env=PROD" + "&gameserver=" + (Debug.isDebugBuild ? "DEV" : "PROD" ) +
			                     "&productname=" + WWW.EscapeURL(productData.name) + "&price=" + productData.priceValue));
			
		}

		//------------------------------------------------------------------
		//------------------------------------------------------------------

		private void InitialiseNativePurchaseService() {

		}
		
		private void RegisterCallbacks() {

		}

	}

}
