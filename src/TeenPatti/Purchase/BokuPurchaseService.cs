/*
 * Purchase service whose OnStartPurchase logs the request, shows a "Preparing purchase..."
 * information popup and passes the product id to eventDispatcher.PrepareBokuPurchase;
 * initialisation calls its native-setup and callback-registration steps in that order.
 */
using UnityEngine;
using System;
using TeenPatti;
using TeenPatti.Network.Packets;
using TeenPatti.Player;
using TeenPatti.Util;

namespace TeenPatti.Purchase {
	public class BokuPurchaseService : PurchaseService {

		public BokuPurchaseService() {
			
		}

		// PurchaseService Implementation:
		protected override void InitializePurchaseService() {
			
			InitialiseNativePurchaseService();
			RegisterCallbacks();
		}

		protected override void OnStartPurchase(String purchaseId) {

			Debug.Log("buying product with boku");
			gameView.ShowInformationPopup("Boku Purchase", "Preparing purchase...", null);

			eventDispatcher.PrepareBokuPurchase(purchaseId);
		}
		
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		
		private void InitialiseNativePurchaseService() {

		}
		
		private void RegisterCallbacks() {

		}

	}
}
