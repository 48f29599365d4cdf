// Stand-in for the Localytics Android Unity plugin (LocalyticsAndroid): each call is recorded in
// LocalyticsAndroid.Calls and nothing is sent.
using System.Collections.Generic;
using System.Linq;

public static class LocalyticsAndroid
{
	public static readonly List<string> Calls = new List<string>();

	static string Text(Dictionary<string, string> attributes)
	{
		return attributes == null ? "" : string.Join(",", attributes.Select(a => a.Key + "=" + a.Value));
	}

	public static void startSession(string appKey) { Calls.Add("startSession " + appKey); }
	public static void setLoggingEnabled(bool enabled) { Calls.Add("setLoggingEnabled " + enabled); }
	public static void tagEvent(string eventName) { Calls.Add("tagEvent " + eventName); }
	public static void tagEventWithAttributes(string eventName, Dictionary<string, string> attributes) { Calls.Add("tagEvent " + eventName + " " + Text(attributes)); }

	/// <summary>
	/// reportAttributes is dropped and not recorded, unlike Localytics, which passes it on with the
	/// event.
	/// </summary>
	public static void tagEventWithAttributesAndReportAttributes(string eventName, Dictionary<string, string> attributes, List<string> reportAttributes, long customerValueIncrease)
	{
		Calls.Add("tagEvent " + eventName + " " + Text(attributes) + " " + customerValueIncrease);
	}

	public static void setCustomerData(string key, string value) { Calls.Add("setCustomerData " + key + "=" + value); }
	public static void tagScreen(string screenName) { Calls.Add("tagScreen " + screenName); }
}
