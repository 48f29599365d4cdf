// Stand-in for HOTween (Holoville.HOTween), the tween engine: HOTween.To moves the named
// properties or fields of the target (float, or structs of floats such as Vector3, Quaternion,
// Color) to their end values over the duration, on the engine's clock (Time.deltaTime, driven by
// a hidden runner object's Update). The delay runs first, then OnStart; OnComplete at the end.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	using Holoville.HOTween.Core;

	public enum EaseType { EaseInOutSine, EaseInOutQuint }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease;
		internal float delay;
		internal bool autoKill = true;
		internal TweenDelegate.TweenCallback onStart, onComplete;

		public TweenParms Prop(string propertyName, object endValue) { props.Add(new KeyValuePair<string, object>(propertyName, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms AutoKill(bool active) { autoKill = active; return this; }
		public TweenParms OnStart(TweenDelegate.TweenCallback function) { onStart = function; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
	}

	public class Tweener
	{
		class Part { public MemberInfo member; public object from, to; }

		internal readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly List<Part> parts = new List<Part>();
		float elapsed;
		bool started;
		internal bool isComplete;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			foreach (KeyValuePair<string, object> prop in parms.props) {
				MemberInfo member = (MemberInfo)target.GetType().GetProperty(prop.Key) ?? target.GetType().GetField(prop.Key);
				parts.Add(new Part { member = member, to = prop.Value });
			}
		}

		// Overwrite manager: a newer tween on the same target takes over a property from this one.
		internal void Overwrite(Tweener newer)
		{
			if (newer.target == target)
				parts.RemoveAll(p => newer.parts.Exists(n => n.member == p.member));
		}

		internal void Advance(float deltaTime)
		{
			elapsed += deltaTime;
			if (elapsed < parms.delay)
				return;
			if (!started) {
				started = true;
				foreach (Part part in parts)
					part.from = Get(part.member);
				if (parms.onStart != null) parms.onStart();
			}
			float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - parms.delay) / duration);
			float eased = Eased(t);
			foreach (Part part in parts)
				Set(part.member, Lerp(part.from, part.to, eased));
			if (t >= 1) {
				isComplete = true;
				if (parms.onComplete != null) parms.onComplete();
			}
		}

		float Eased(float t)
		{
			if (parms.ease == EaseType.EaseInOutQuint)
				return t < 0.5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 5) / 2;
			return (float)(1 - Math.Cos(Math.PI * t)) / 2;
		}

		static object Lerp(object from, object to, float t)
		{
			if (to is float)
				return (float)from + ((float)to - (float)from) * t;
			FieldInfo[] fields = to.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			// A value that is not a float, or a struct with a public field that is not a float,
			// holds its start value and jumps to the end value at completion, unlike HOTween,
			// whose plugins also tween ints and strings step by step.
			if (t >= 1 || !to.GetType().IsValueType || Array.Exists(fields, f => f.FieldType != typeof(float)))
				return t >= 1 ? to : from;
			object value = Activator.CreateInstance(to.GetType());
			foreach (FieldInfo field in fields) {
				float a = (float)field.GetValue(from), b = (float)field.GetValue(to);
				field.SetValue(value, a + (b - a) * t);
			}
			return value;
		}

		object Get(MemberInfo member)
		{
			return member is PropertyInfo ? ((PropertyInfo)member).GetValue(target) : ((FieldInfo)member).GetValue(target);
		}

		void Set(MemberInfo member, object value)
		{
			if (member is PropertyInfo) ((PropertyInfo)member).SetValue(target, value);
			else ((FieldInfo)member).SetValue(target, value);
		}
	}

	public class HOTween : MonoBehaviour
	{
		static HOTween runner;
		static bool overwriteManager;
		static readonly List<Tweener> tweens = new List<Tweener>();

		/// <summary>
		/// permanentInstance and renameInstanceToCountTweens are ignored here, while HOTween uses
		/// them to keep its instance alive when idle and to show the tween count in its name.
		/// </summary>
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager)
		{
			overwriteManager = allowOverwriteManager;
		}

		public static void EnableOverwriteManager(bool enable)
		{
			overwriteManager = enable;
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (runner == null) {
				tweens.Clear();
				runner = new GameObject("HOTween").AddComponent<HOTween>();
				DontDestroyOnLoad(runner.gameObject);
			}
			Tweener tweener = new Tweener(target, duration, parms);
			if (overwriteManager)
				foreach (Tweener older in tweens)
					older.Overwrite(tweener);
			tweens.Add(tweener);
			return tweener;
		}

		void Update()
		{
			foreach (Tweener tweener in tweens.ToArray()) {
				UnityEngine.Object unityTarget = tweener.target as UnityEngine.Object;
				if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
					tweener.isComplete = true;
				else
					tweener.Advance(Time.deltaTime);
			}
			// Finished tweens are removed even after AutoKill(false), unlike HOTween, which keeps
			// such a tween so it can be rewound or played again.
			tweens.RemoveAll(t => t.isComplete);
		}
	}
}
