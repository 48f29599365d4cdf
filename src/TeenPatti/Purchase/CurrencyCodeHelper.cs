/*
 * Extension and parsing helpers for CurrencyCode: Format prefixes "$" for USD and "Rs." for INR,
 * and prints any other code's name, a space, then the value.
 */
using UnityEngine;
using System;

namespace TeenPatti.Purchase {
	public static class CurrencyCodeHelper {

		public static string Format(this CurrencyCode @this, float value) {

			switch (@this) {
				case CurrencyCode.USD:
					return string.Format("${0}", (value));
				case CurrencyCode.INR:
					return string.Format("Rs.{0}", (value));
				default:
					return String.Format("{0} {1}", @this, value);
			}

		}

		public static CurrencyCode Parse(string val) {
			try {
				// Matching ignores case; any string Enum.Parse rejects, null included, maps to
				// UNK.
				return (CurrencyCode)Enum.Parse(typeof(CurrencyCode), val, true);
			} catch (Exception) {
				return CurrencyCode.UNK;
			}
		}
	}
}
