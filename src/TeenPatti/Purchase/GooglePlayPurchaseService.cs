/*
 * Google Play billing backend built on MobilePurchaseService. Initialisation registers the store
 * event handlers. Successful purchases go to the server for receipt verification, and the
 * verification result triggers consumption. The asyncOperationInProgress flag serialises product
 * queries and consume calls: each coroutine waits a frame at a time until the flag clears, then
 * sets it, and the query callback or the consume success and failure handlers clear it again.
 * Pending purchases from an earlier session go through the same verification path unless their
 * order id is already recorded as consumed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

namespace TeenPatti.Purchase {
	public class GooglePlayPurchaseService : MobilePurchaseService {

		private const String GOOGLE_PRIVATE_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		
		private bool asyncOperationInProgress = false;
		
		private static Action ua;
		
		public GooglePlayPurchaseService() {

		}

		protected override void InitializePurchaseService() {
			
			base.InitializePurchaseService();
			
			IAP.init(GOOGLE_PRIVATE_KEY);
			
			RegisterCallbacks();
		}

		private void RegisterCallbacks() {

			GoogleIABManager.purchaseFailedEvent += OnPurchasedFailed;
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFailed;
			// Billing is enabled only by this event; the base class refuses purchases until it
			// fires.
			GoogleIABManager.billingSupportedEvent += () => { SetBillingEnabled(true); } ;
			GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
			GoogleIABManager.queryInventoryFailedEvent += OnInventoryReceivedFailed;

		}
		
		public override void ProcessPendingPurchases() {
			
			StartCoroutine(ProcessPendingPurchasesCo());
		}

		private IEnumerator ProcessPendingPurchasesCo() {
			
			// Waits frame by frame for any running query or consume to finish before starting its
			// own.
			while (asyncOperationInProgress) {
				yield return 0;
			}
			MonoBehaviourHelper.Log(this, "Executing ProcessPendingPurchasesCo");
			asyncOperationInProgress = true;
			
			IAP.requestProductData(PRODUCT_IDS.ToArray(), PRODUCT_IDS.ToArray(), (List<IAPProduct> products) => {
				asyncOperationInProgress = false;
				// The flag is cleared before this loop runs; only purchases in Purchased state
				// whose order id is not in ConsumedOrderIds are verified again.
				foreach (GooglePurchase purchaseObj in IAP.androidPurchasedItems) {
					
					Debug.Log("Purchase: " + purchaseObj);
					if (purchaseObj.purchaseState == GooglePurchase.GooglePurchaseState.Purchased
						&& !ConsumedOrderIds.Contains(purchaseObj.orderId)) {
						
						Debug.Log("Verifying Trasnaction for purchase: " + purchaseObj.orderId);
						
						VerifyTransaction(purchaseObj.originalJson,  purchaseObj.signature, purchaseObj.productId);

						// localytics event:
						if (!Debug.isDebugBuild) {
							
							GA.API.Design.NewEvent("Continue_Purchase_After_Disconnect");
							LocalyticsManager.TagEvent("Continue_Purchase_After_Disconnect");
						}


					}
				}
			});
		}

		private void BillingNotSupportedEvent(string msg) {
			MonoBehaviourHelper.Log(this, "Billing not supported: " + msg);
			// The retry runs in the background; as in the other error handlers, analytics are sent
			// only outside debug builds.
			StartCoroutine(AttemptInitGooglePurchasesAgain());
			// localytics event:
			if (!Debug.isDebugBuild) {
				
				GA.API.Design.NewEvent("AppError: Billing_Not_Supported - " + msg);
				LocalyticsManager.TagEvent("AppError", "Billing_Not_Supported", msg);
			}



		}

		private void OnApplicationQuit() {
			// Be sure not to leave the killer running on app close. It can interfere with application updates etc.
			GoogleIAB.unbindService();
		}

		/// <summary>
		/// Polls every three seconds until the device reports some network reachability, then
		/// initialises billing again; the first check happens only after one wait.
		/// </summary>
		private IEnumerator AttemptInitGooglePurchasesAgain() {
			do {
				yield return new WaitForSeconds(3f);
			} while(Application.internetReachability == NetworkReachability.NotReachable);
			
			GoogleIAB.init(GOOGLE_PRIVATE_KEY);
		}

		/// <summary>
		/// Consumption follows verification whatever the success value, because the base class
		/// calls this hook before it checks success.
		/// </summary>
		protected override void OnNotifyPurchaseVerificationResult(String purchaseId, String transactionId) {

			ConsumeProduct(purchaseId);
		}

		protected override void ConsumeProduct(String purchaseId) {

			StartCoroutine(ConsumeProductCo(purchaseId));
		}

		private IEnumerator ConsumeProductCo(String purchaseId) {
			while (asyncOperationInProgress) {
				yield return 0;
			}
			MonoBehaviourHelper.Log(this, "Executing ConsumeProductCo");
			asyncOperationInProgress = true;
			
			// The flag stays set until OnConsumeSucceeded or OnConsumeFailed clears it; until then
			// later queries and consumes keep waiting.
			GoogleIAB.consumeProduct(purchaseId);
		}
		
		private void VerifyTransaction(String signedData, String signature, String productId) {
			
			MonoBehaviourHelper.Log(this, "Sending verificaiton data to server. SignedData: " + signedData + " signature: " + signature);				
			
			eventDispatcher.VerifyGooglePlayReceipt(signedData, signature, productId);
		}

		private void OnInventoryReceivedFailed(string error) {
			
			MonoBehaviourHelper.LogError(this, "An error occurred retreiving Google Play's product info: " + error);
			// localytics event:
			if (!Debug.isDebugBuild) {
				
				GA.API.Design.NewEvent("AppError: Inventory_Received_Failed - " + error);
				LocalyticsManager.TagEvent("AppError", "Inventory_Received_Failed", error);
			}

			//Let's try re-initializaing IAP
			IAP.init(GOOGLE_PRIVATE_KEY);
			
			// Product data is requested again one second after re-initialisation, with no result
			// callback.
			Helper.ExecuteAfter(1f, delegate() {
				IAP.requestProductData(PRODUCT_IDS.ToArray(), PRODUCT_IDS.ToArray(), null);
			});
			
		}
		
		/// <summary>
		/// The verification result arrives later through NotifyPurchaseVerificationResult in the
		/// base class.
		/// </summary>
		private void OnPurchaseSucceeded(GooglePurchase purchaseInfo) {

			MonoBehaviourHelper.Log(this, "Purchase Succeeded: " + purchaseInfo);
			//Do server side pemission upgrade and then consume
			VerifyTransaction(purchaseInfo.originalJson, purchaseInfo.signature, purchaseInfo.productId);

		}
		
		private void OnConsumeFailed(string error) {
			asyncOperationInProgress = false;

			MonoBehaviourHelper.Log(this, "An error occured conusming the product: " + error);
			// localytics event:
			if (!Debug.isDebugBuild) {
				
				GA.API.Design.NewEvent("AppError: Consume_Failed - " + error);
				LocalyticsManager.TagEvent("AppError", "Consume_Failed", error);
			}
		}
		
		private void OnConsumeSucceeded(GooglePurchase purchaseInfo) {
			asyncOperationInProgress = false;

			MonoBehaviourHelper.Log(this, "Product was successfully consumed!: " + purchaseInfo);
		}
		
		/// <summary>
		/// Every failure reported by this event shows the failure popup, unlike the purchase
		/// callback in the base class, which stays silent on cancellations.
		/// </summary>
		private void OnPurchasedFailed(string error, int code) {
			
			MonoBehaviourHelper.Log(this, "Purchase failed: " + error + "code: " + code);
			GameView.Instance.ShowPurchaseFailed();
			
			if (!Debug.isDebugBuild) {
				
				GA.API.Design.NewEvent("Purchase_Failed: " + error + "code: " + code);
				LocalyticsManager.TagEvent("Purchase_Failed", "Error", error + "code: " + code);
			}
			
		}

	}

}
