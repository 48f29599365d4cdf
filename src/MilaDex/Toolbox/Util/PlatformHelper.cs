/*
 * UnityApp is a settable switch; IsOSXWebPlayer is true only when it is set and Unity reports the
 * OS X web player.
 */
using UnityEngine;

namespace MilaDex.Toolbox.Util
{
	public class PlatformHelper
	{
		public static bool UnityApp = true;

		public static bool IsOSXWebPlayer()
		{
			return UnityApp && IsOSXWebPlayerRuntime();
		}

		private static bool IsOSXWebPlayerRuntime()
		{
			return Application.platform == RuntimePlatform.OSXWebPlayer;
		}
	}
}
