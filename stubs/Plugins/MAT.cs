// Stand-in for the MobileAppTracking (MAT) Unity plugin (MATBinding): each call is recorded in
// MATBinding.Calls and nothing is sent.
using System.Collections.Generic;

public static class MATBinding
{
	public static readonly List<string> Calls = new List<string>();

	public static void Init() { Calls.Add("Init"); }
	public static void SetExistingUser(bool isExistingUser) { Calls.Add("SetExistingUser " + isExistingUser); }
	public static void MeasureSession() { Calls.Add("MeasureSession"); }

	public static void MeasureActionWithRevenue(string action, double revenue, string currencyCode, string refId)
	{
		Calls.Add("MeasureActionWithRevenue " + action + " " + revenue + " " + currencyCode + " " + refId);
	}
}
