/*
 * Compares CardRank values by their underlying integers, so rank order follows the enum's
 * numbering.
 */
using System;

namespace TeenPatt.Cards
{
	public static class CardRankHelper
	{
		public static bool IsNextAfter(this CardRank card, CardRank other)
		{
			return (Int32)card == (Int32)other + 1;
		}

		public static bool IsBetterThan(this CardRank card, CardRank other)
		{
			return (Int32)card > (Int32)other;
		}
	}
}
