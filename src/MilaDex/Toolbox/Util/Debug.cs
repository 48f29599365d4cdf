/*
 * Sends log, warning and error messages to Unity's console when PlatformHelper.UnityApp is true,
 * otherwise to standard output, where warnings and errors carry "Warning: " or "Error: " prefixes.
 */
using System;

namespace MilaDex.Toolbox.Util
{
	public class Debug
	{
		public static void Log(object message)
		{
			if (PlatformHelper.UnityApp)
			{
				UnityEngine.Debug.Log(message);
			}
			else
			{
				Console.Out.WriteLine(message);
			}
		}

		public static void LogWarning(object message)
		{
			if (PlatformHelper.UnityApp)
			{
				UnityEngine.Debug.LogWarning(message);
			}
			else
			{
				Console.Out.WriteLine("Warning: " + message);
			}
		}

		public static void LogError(object message)
		{
			if (PlatformHelper.UnityApp)
			{
				UnityEngine.Debug.LogError(message);
			}
			else
			{
				Console.Out.WriteLine("Error: " + message);
			}
		}
	}
}
