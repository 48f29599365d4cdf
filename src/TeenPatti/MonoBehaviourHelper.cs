using UnityEngine;

namespace TeenPatti
{
	/// <summary>
	/// Logs a message with the name of the component that wrote it.
	/// </summary>
	public static class MonoBehaviourHelper
	{
		public static void Log(MonoBehaviour behaviour, string message)
		{
			Debug.Log(behaviour.GetType().Name + ": " + message);
		}

		public static void LogError(MonoBehaviour behaviour, string message)
		{
			Debug.LogError(behaviour.GetType().Name + ": " + message);
		}
	}
}
