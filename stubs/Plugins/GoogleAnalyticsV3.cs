// Stand-in for the Google Analytics V3 Unity plugin (GoogleAnalyticsV3.instance): each call is
// recorded in Calls and nothing is sent.
using System.Collections.Generic;

public class GoogleAnalyticsV3
{
	public static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();
	public readonly List<string> Calls = new List<string>();

	public void StartSession() { Calls.Add("StartSession"); }
	public void Log(string message) { Calls.Add("Log " + message); }

	public void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Calls.Add("LogTransaction " + transactionId + " " + affiliation + " " + revenue + " " + tax + " " + shipping + " " + currencyCode);
	}
}
