// Stand-in for the Prime31 Unity plugins: Google Play billing (Prime31.GoogleIAB, GoogleIABManager,
// IAP, GooglePurchase, P31Error; IAPProduct) and Facebook (FacebookCombo, FacebookManager,
// Facebook, FacebookMeResult, FacebookSessionDefaultAudience).
// Billing answers unpaid: a purchase ends in purchaseFailedEvent and its callback, the store owns
// nothing and has no product details. Only a test may set IAP.PurchaseSucceeds, then a purchase
// is paid and owned until consumed. The store's answers come on a later frame, through the
// GoogleIABManager object, as the native store's would.
// Facebook has no session: login, reauthorization and Graph calls end in their failure event or
// callback with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each store call queues a closure in a static list, and the Update of a GoogleIABManager
/// component runs the queue. That component is created when none exists, and the queue is cleared
/// at that moment; it is kept across scene loads. So no answer arrives before the next frame.
/// Update takes a snapshot and clears the list first, so an answer queued while answers run waits
/// one more frame. A paid purchase is added to IAP.androidPurchasedItems, and a consume removes the
/// first entry with that product id, failing when none matches. The Facebook classes answer at
/// once, without the queue.
/// </summary>
public class IAPProduct
{
	public string productId;
	public string title;
}

namespace Prime31
{
	public class P31Error
	{
		public int code;
		public string message;
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased }

		public string orderId;
		public string productId;
		public GooglePurchaseState purchaseState;
		public string originalJson;
		public string signature;

		public override string ToString() { return originalJson; }
	}

	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager manager;
		static readonly List<Action> answers = new List<Action>();

		static void Answer(Action answer)
		{
			if (manager == null) {
				answers.Clear();
				manager = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
				DontDestroyOnLoad(manager.gameObject);
			}
			answers.Add(answer);
		}

		void Update()
		{
			Action[] due = answers.ToArray();
			answers.Clear();
			foreach (Action answer in due)
				answer();
		}

		internal static void Init() { Answer(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }

		internal static void Purchase(string productId, Action<bool, string> completion)
		{
			Answer(() => {
				if (!IAP.PurchaseSucceeds) {
					string error = "Payment declined for " + productId;
					if (purchaseFailedEvent != null) purchaseFailedEvent(error, 6);
					if (completion != null) completion(false, error);
					return;
				}
				string orderId = Guid.NewGuid().ToString("N");
				GooglePurchase purchase = new GooglePurchase {
					orderId = orderId, productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased, signature = "",
					originalJson = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object> { { "orderId", orderId }, { "productId", productId }, { "purchaseState", 0 } })
				};
				IAP.androidPurchasedItems.Add(purchase);
				if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
				if (completion != null) completion(true, null);
			});
		}

		internal static void Consume(string productId)
		{
			Answer(() => {
				GooglePurchase owned = IAP.androidPurchasedItems.Find(p => p.productId == productId);
				if (owned == null) {
					if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent("Item not owned: " + productId);
					return;
				}
				IAP.androidPurchasedItems.Remove(owned);
				if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(owned);
			});
		}

		internal static void Query(Action<List<IAPProduct>> completion)
		{
			Answer(() => { if (completion != null) completion(new List<IAPProduct>()); });
		}
	}

	public static class GoogleIAB
	{
		public static void init(string publicKey) { GoogleIABManager.Init(); }
		public static void unbindService() { }
		public static void consumeProduct(string productId) { GoogleIABManager.Consume(productId); }
	}

	public static class IAP
	{
		// Set only by a test: true makes the store take the payment; false (the default) declines it.
		public static bool PurchaseSucceeds;

		// Purchases the store holds as owned and not yet consumed.
		public static readonly List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

		public static void init(string androidPublicKey) { GoogleIABManager.Init(); }

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			GoogleIABManager.Query(completionHandler);
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			GoogleIABManager.Purchase(productId, completionHandler);
		}
	}
}

public enum FacebookSessionDefaultAudience { EVERYONE }

public class FacebookMeResult
{
	public string id;
	public string first_name;
	public string last_name;
	public string email;
	public string gender;
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<Prime31.P31Error> reauthorizationFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;

	internal const string NoSession = "No Facebook session";

	internal static void LoginFailed() { if (loginFailedEvent != null) loginFailedEvent(new Prime31.P31Error { code = -1, message = NoSession }); }
	internal static void ReauthorizationFailed() { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(new Prime31.P31Error { code = -1, message = NoSession }); }
}

public static class FacebookCombo
{
	public static void init() { }
	public static bool isSessionValid() { return false; }
	public static string getAccessToken() { return ""; }
	public static List<object> getSessionPermissions() { return new List<object>(); }
	public static void loginWithPublishPermissions(string[] permissions) { FacebookManager.LoginFailed(); }
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) { FacebookManager.ReauthorizationFailed(); }
	public static void logout() { }
	public static void showDialog(string dialogType, Dictionary<string, string> options) { }
	public static void showFacebookShareDialog(Dictionary<string, object> parameters) { }
	public static void logEvent(string eventName, double valueToSum, Dictionary<string, object> parameters) { }
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void getMe(Action<string, FacebookMeResult> completionHandler) { completionHandler(FacebookManager.NoSession, null); }
	public void post(string path, Dictionary<string, object> parameters, Action<string, object> completionHandler) { completionHandler(FacebookManager.NoSession, null); }
	public void postImage(byte[] image, string message, Action<string, object> completionHandler) { completionHandler(FacebookManager.NoSession, null); }
	public void checkSessionValidityOnServer(Action<bool> completionHandler) { completionHandler(false); }
	public void getSessionPermissionsOnServer(Action<string, List<string>> completionHandler) { completionHandler(FacebookManager.NoSession, new List<string>()); }
}
