// Stand-in for the Unity engine (assembly UnityEngine): not a rebuild of Unity, only the members
// that the game's code calls, doing plainly what lets that code run outside the engine.
// This file: the engine's static services (log, application, clock, settings, input, device).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum KeyCode { None, Return, Escape, A }

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public enum TextureFormat { RGB24, RGBA32 }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum TouchScreenKeyboardType { Default }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static bool isEditor { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		// What the game asked the device to do, kept for the host and the tests to see.
		public static bool quitRequested;
		public static readonly List<string> openedURLs = new List<string>();
		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.LoadScene(levelName); }
	}

	// The clock moves only with Engine.Frame: each frame is 1/30 s.
	public static class Time
	{
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float deltaTime { get { return 1f / 30; } }
		public static float fixedDeltaTime { get { return 1f / 30; } }
	}

	// Kept in memory for the life of the process, each key with the type it was set with.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	// No keyboard or axis is pressed outside the engine.
	public static class Input
	{
		public static float GetAxis(string axisName) { return 0; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		// The same on every run on this machine.
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	// The device's screen keyboard: the one typing sets its text and finishes it (done) or cancels
	// it (done and wasCanceled).
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return new TouchScreenKeyboard { text = text }; }
	}

	// No Android device: calls do nothing and answer default values ("" for strings).
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
		internal static T Default<T>()
		{
			if (typeof(T) == typeof(string)) return (T)(object)"";
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject("");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Default<ReturnType>(); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Default<FieldType>(); }
	}

	// An ICMP echo to the address; time is the round trip in ms, -1 when it got no answer.
	public class Ping
	{
		readonly System.Threading.Tasks.Task<System.Net.NetworkInformation.PingReply> reply;
		public Ping(string address) { reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 2000); }
		public bool isDone { get { return reply.IsCompleted; } }
		public int time
		{
			get
			{
				return reply.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success
					? (int)reply.Result.RoundtripTime : -1;
			}
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class NotConvertedAttribute : Attribute { }
	public sealed class NotRenamedAttribute : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}
