// Stand-in for the Chartboost Unity plugin: init is recorded in Chartboost.Calls; no ad is shown.
using System.Collections.Generic;

public static class Chartboost
{
	public static readonly List<string> Calls = new List<string>();

	public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Calls.Add("init " + androidAppId + " " + iosAppId + " " + shouldRequestInterstitialsInFirstSession);
	}
}
