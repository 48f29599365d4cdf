/*
 * String and number extensions that turn values into labels: a case-insensitive Contains, a
 * keyword lookup from a string to a ClientSource value, and bucketing of elapsed seconds and chip
 * counts into fixed text ranges.
 */
using System;
using TeenPatti.Network;
using UnityEngine;

public static class Extensions {
    public static bool Contains(this string source, string toCheck, StringComparison comp) {
        // IndexOf finds an empty toCheck at index 0, so an empty string always counts as
        // contained; a null source throws.
        return source.IndexOf(toCheck, comp) >= 0;
    }    

	public static ClientSource ToClientSource (this string value)
	{
	    // The keyword groups are tested in order and the first match wins; a string that matches
	    // none keeps this default, the same value as the second group.
	    ClientSource source = ClientSource.APPLE_STORE;
	    if (value.Contains("google", StringComparison.InvariantCultureIgnoreCase)
	        || value.Contains("samsung", StringComparison.InvariantCultureIgnoreCase)
	        || value.Contains("amazon", StringComparison.InvariantCultureIgnoreCase))
	    {
	        source = ClientSource.GOOGLE_PLAY;
	    }
	    else if (value.Contains("apple", StringComparison.InvariantCultureIgnoreCase)
	        || value.Contains("ios", StringComparison.InvariantCultureIgnoreCase))
	    {
	        source = ClientSource.APPLE_STORE;
	    }
        else if (value.Contains("micro", StringComparison.InvariantCultureIgnoreCase)
            || value.Contains("max", StringComparison.InvariantCultureIgnoreCase))
        {
            source = ClientSource.MICROMAX;
        }

	    return source;
	}

    public static string ToTimeTakenIntervals(this float time)
    {
        // Each lower bound is exclusive, so exactly 15 gives the 10-to-15 label, exactly 5 keeps
        // this default, and NaN fails every test and also keeps it.
        string timeResponse = "LESS_THAN_5_SECONDS";
        if (time > 15)
        {
            timeResponse = "MORE_THAN_15_SECONDS";
        }
        else if (time > 10)
        {
            timeResponse =  "BETWEEN_10_TO_15_SECONDS";
        }
        else if (time > 5)
        {
            timeResponse = "BETWEEN_5_TO_9_SECONDS";
        }
        return timeResponse;
    }

    public static string ToChipStringLocalytics(this long chips)
    {
        // Each branch runs only after the tighter bounds above it failed, so 75000 falls into
        // "50,000-99,999". Values below 10000, including zero and negatives, get the first label;
        // exactly 1,000,000,000 gets the last closed range, and anything above it gets
        // "1,000,000,000+".
        var chipsResponse = string.Empty;
        if (chips < 10000)
        {
            chipsResponse = "1-9,999";
        }
        else if (chips < 50000)
        {
            chipsResponse = "10,000-49,999";
        }
        else if (chips < 100000)
        {
            chipsResponse = "50,000-99,999";
        }
        else if (chips < 250000)
        {
            chipsResponse = "100,000-249,999";
        }
        else if (chips < 500000)
        {
            chipsResponse = "250,000-499,999";
        }
        else if (chips < 1000000)
        {
            chipsResponse = "500,000-999,999";
        }
        else if (chips < 10000000)
        {
            chipsResponse = "1,000,000-9,999,999";
        }
        else if (chips < 50000000)
        {
            chipsResponse = "10,000,000-49,000,000";
        }
        else if (chips < 100000000)
        {
            chipsResponse = "50,000,000-99,999,999";
        }
        else if (chips < 500000000)
        {
            chipsResponse = "100,000,000-499,999,999";
        }
        else if (chips <= 1000000000)
        {
            chipsResponse = "500,000,000-1,000,000,000";
        }
        else
        {
            chipsResponse = "1,000,000,000+";
        }

        return chipsResponse;
    }
}
