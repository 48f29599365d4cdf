// Stand-in for the UC Web 9Games payment SDK (UCWeb9GamesPayment: SDKUnityCore,
// SDKUnityProtocolKeys, MiniJSON): calls are recorded in SDKUnityCore.Calls, no payment is made;
// Json.Serialize hands on to System.Text.Json.
using System.Collections.Generic;

namespace UCWeb9GamesPayment
{
	public static class SDKUnityProtocolKeys
	{
		public const string APP_ID = "appId";
		public const string APP_NAME = "appName";
		public const string PRI_KEY = "priKey";
		public const string PUB_KEY = "pubKey";
		public const string PRODUCT_ID = "productId";
		public const string NOTIFY_URL = "notifyUrl";
		public const string ATTACH_INFO = "attachInfo";
	}

	public static class SDKUnityCore
	{
		public static readonly List<string> Calls = new List<string>();

		public static void init(string infoJson) { Calls.Add("init " + infoJson); }
		public static void pay(string infoJson) { Calls.Add("pay " + infoJson); }
		public static void exitSDK() { Calls.Add("exitSDK"); }
	}
}

namespace UCWeb9GamesPayment.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj); }
	}
}
