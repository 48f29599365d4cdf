/*
 * Converts between Unix epoch milliseconds and DateTime values, and formats time spans and month
 * numbers for display.
 */
using System;

namespace Toolbox.Util
{
    public class DateUtil
    {
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0 , 0, 0, DateTimeKind.Utc);
        public static long CurrentEpocTimeMillis()
        {
            // The UTC time elapsed since the epoch, cut to whole milliseconds by the cast to long.
            return (long) ((DateTime.UtcNow - Jan1st1970).TotalMilliseconds);
        }
        
        public static DateTime GetDateTime(long milliseconds)
        {
            // Builds the UTC instant from epoch milliseconds (1 ms = 10,000 ticks), then adds the
            // local offset in force at the time of the call, not at that instant. The result holds
            // local clock time with an Unspecified kind.
            return new DateTime(Jan1st1970.Ticks + milliseconds * TimeSpan.TicksPerMillisecond) + (DateTime.Now - DateTime.UtcNow);
        }
        
        public static string GetHoursMinutesLeftString(TimeSpan timeRemaining)
        {
			// Days are folded into the hours, so 1 day 3 h 5 min gives "27:05"; the hours have no
			// padding and the minutes have two digits.
			return string.Format("{0}:{1}", ( timeRemaining.Days * 24 ) + (timeRemaining.Hours), timeRemaining.Minutes.ToString("D2"));
        }

        public static string GetHoursMinutesSecondsLeftString(TimeSpan timeRemaining)
        {
            // Same as above with seconds added, so 2 h 4 min 9 s gives "2:04:09".
            return string.Format("{0}:{1}:{2}", ( timeRemaining.Days * 24 ) + (timeRemaining.Hours), timeRemaining.Minutes.ToString("D2"), timeRemaining.Seconds.ToString("D2"));
        }

        /// <summary>
        /// Months 1 to 12 map to their names, and any other number gives "Undefined".
        /// </summary>
        public static string ConvertMonthToName(int month, bool shortName = true)
        {
            var monthName = "Undefined";
            switch (month)
            {
                case 1:
                    monthName = shortName ? "Jan" : "January";
                    break;
                case 2:
                    monthName = shortName ? "Feb" : "February";
                    break;
                case 3:
                    monthName = shortName ? "Mar" : "March";
                    break;
                case 4:
                    monthName = shortName ? "Apr" : "April";
                    break;
                case 5:
                    monthName = shortName ? "May" : "May";
                    break;
                case 6:
                    monthName = shortName ? "Jun" : "June";
                    break;
                case 7:
                    monthName = shortName ? "Jul" : "July";
                    break;
                case 8:
                    monthName = shortName ? "Aug" : "August";
                    break;
                case 9:
                    monthName = shortName ? "Sep" : "September";
                    break;
                case 10:
                    monthName = shortName ? "Oct" : "October";
                    break;
                case 11:
                    monthName = shortName ? "Nov" : "November";
                    break;
                case 12:
                    monthName = shortName ? "Dec" : "December";
                    break;
            }

            return monthName;
        }
    }
}
