// Stand-in for the Tapjoy Unity plugin (TapjoyPlugin, TapjoyEvent, TapjoyEventRequest): each call
// is recorded in TapjoyPlugin.Calls; nothing connects and no offer wall or ad is shown, so no
// event is raised. TapjoyViewType (the plugin's enum that the first commit holds) is compiled here.
using System;
using System.Collections.Generic;

public class TapjoyEvent { }

public class TapjoyEventRequest { }

public static class TapjoyPlugin
{
	public static readonly List<string> Calls = new List<string>();

	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	public static void RequestTapjoyConnect(string appId, string secretKey) { Calls.Add("RequestTapjoyConnect " + appId); }
	public static void SetUserID(string userId) { Calls.Add("SetUserID " + userId); }
	public static void ShowOffers() { Calls.Add("ShowOffers"); }
	public static void ShowFullScreenAd() { Calls.Add("ShowFullScreenAd"); }
}
