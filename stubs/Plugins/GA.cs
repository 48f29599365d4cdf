// Stand-in for the GameAnalytics Unity SDK (GA.API.Design / GA.API.Business events): each event
// is recorded in GA.Calls and nothing is sent.
using System.Collections.Generic;

public class GA
{
	public static readonly List<string> Calls = new List<string>();
	public static readonly GA_API API = new GA_API();

	public class GA_API
	{
		public readonly GA_Design Design = new GA_Design();
		public readonly GA_Business Business = new GA_Business();
	}
}

public class GA_Design
{
	public void NewEvent(string eventName) { GA.Calls.Add("Design " + eventName); }
	public void NewEvent(string eventName, float eventValue) { GA.Calls.Add("Design " + eventName + " " + eventValue); }
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount) { GA.Calls.Add("Business " + eventName + " " + currency + " " + amount); }
}
