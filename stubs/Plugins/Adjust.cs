// Stand-in for the Adjust Unity SDK (com.adjust.sdk.Adjust): each call is recorded in
// Adjust.Calls and nothing is sent.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public class AdjustUtil
	{
		public enum AdjustEnvironment { Production }
		public enum LogLevel { Info }
	}

	public static class Adjust
	{
		public static readonly List<string> Calls = new List<string>();

		public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel, bool eventBuffering)
		{
			Calls.Add("appDidLaunch " + appToken + " " + environment);
		}

		public static void trackRevenue(double cents, string eventToken, Dictionary<string, string> parameters)
		{
			Calls.Add("trackRevenue " + cents + " " + eventToken);
		}
	}
}
