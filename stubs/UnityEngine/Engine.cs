// Stand-in for the Unity engine (assembly UnityEngine): the player loop. Engine is the one class
// that Unity does not have: the host and the tests run frames, register scene builders, start
// anew and name the content server's folder through it. It calls the scripts' own messages
// (Awake, OnEnable, Start, Update, ...) by reflection, runs coroutines and Invoke, destroys objects
// at the end of the frame, and stands in for the scenes' wiring (blank objects, filled serialized
// fields).
// Unity code calls it only from the main thread, so nothing here is locked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public static class Engine
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action<GameObject>> scenes = new Dictionary<string, Action<GameObject>>();
		static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		// The script whose code runs now (null: the host's or a test's own code).
		internal static MonoBehaviour current;
		internal static int frameCount;
		static int fillDepth;
		enum Phase { Update, Fixed, EndOfFrame }

		/// <summary>The content server's files: WWW answers an http URL with the file at the URL's
		/// path under this folder (stubs/ContentServer, copied beside the program, by default).</summary>
		public static string ContentFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "ContentServer");

		/// <summary>What Application.LoadLevelAdditiveAsync(sceneName) builds on the next Frame: a
		/// root named sceneName, a scene object, is given to the builder (inactive, so the scene's
		/// scripts wake together after it), and the operation is done.</summary>
		public static void RegisterScene(string sceneName, Action<GameObject> builder) { scenes[sceneName] = builder; }

		/// <summary>Runs one frame of 1/30 s: scene loads, Start, FixedUpdate, Update, coroutines,
		/// Invoke, LateUpdate, end-of-frame coroutines, then the Destroy calls of the frame.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.deltaTime;
			var pending = loads.ToArray();
			loads.Clear();
			foreach (var load in pending) Build(load.Key, load.Value);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start", null); }
			Each("FixedUpdate");
			Resume(Phase.Fixed);
			Each("Update");
			Resume(Phase.Update);
			foreach (Invocation i in invokes.ToArray())
				if (i.at <= Time.time && invokes.Remove(i) && Object.Alive(i.owner) && i.owner.go.activeInHierarchy) Call(i.owner, i.method, null);
			Each("LateUpdate");
			Resume(Phase.EndOfFrame);
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		/// <summary>Forgets every object (each is destroyed as on quitting), scene builder,
		/// coroutine, Invoke and loaded asset, and sets the clock back to 0. PlayerPrefs are kept
		/// unless clearPlayerPrefs.</summary>
		public static void Reset(bool clearPlayerPrefs)
		{
			foreach (GameObject g in objects.ToArray()) if (g.transform.parentT == null) DestroyNow(g);
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			loaded.Clear();
			scenes.Clear();
			loads.Clear();
			current = null;
			frameCount = 0;
			Time.time = Time.realtimeSinceStartup = 0;
			Application.quitRequested = false;
			Application.openedURLs.Clear();
			if (clearPlayerPrefs) PlayerPrefs.values.Clear();
		}

		internal static AsyncOperation LoadScene(string sceneName)
		{
			var op = new AsyncOperation();
			loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		// The scene's objects wake together once the builder has made them all, as a loaded scene does.
		static void Build(string sceneName, AsyncOperation op)
		{
			Action<GameObject> builder;
			if (!scenes.TryGetValue(sceneName, out builder)) Debug.LogError("Level '" + sceneName + "' has no scene builder registered.");
			MonoBehaviour caller = current;
			current = null;
			var root = new GameObject(sceneName);
			root.SetActive(false);
			try { if (builder != null) builder(root); }
			finally { current = caller; }
			root.SetActive(true);
			op.isDone = true;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.live && mb.started) Call(mb, message, null);
		}

		// ---- messages ----

		static MethodInfo Method(Type type, string name)
		{
			MethodInfo found;
			var key = (type, name);
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0)) found = m;
			return methods[key] = found;
		}

		// Runs the script's method of that name as the engine would, logging what it throws.
		internal static object Invoke(MonoBehaviour mb, string name, object value, bool quiet)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null)
			{
				if (!quiet) Debug.LogError("Method " + name + " not found on " + mb);
				return null;
			}
			MonoBehaviour caller = current;
			current = mb;
			try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
			finally { current = caller; }
		}

		// A message; one that returns IEnumerator (Start) runs as a coroutine. False: no such method.
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			if (Method(mb.GetType(), name) == null) return false;
			object r = Invoke(mb, name, value, true);
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
			return true;
		}

		// ---- life cycle ----

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Refresh(c, false);
			foreach (Transform child in g.transform.children.ToArray()) RefreshTree(child.go);
		}

		// Fields filled (in a scene) and Awake, once.
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			if (mb.go.IsScene) Fill(mb);
			Call(mb, "Awake", null);
		}

		// Brings a script up to date with its object's state: fields filled and Awake on first
		// activation, OnEnable/OnDisable when it goes live or stops, coroutines end when inactive.
		internal static void Refresh(Component c, bool dying)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (!dying && mb.go.activeInHierarchy) Wake(mb);
			bool active = !dying && !mb.destroyed && mb.go.activeInHierarchy;
			bool live = active && mb.awoken && mb.enabled;
			if (live != mb.live)
			{
				mb.live = live;
				Call(mb, live ? "OnEnable" : "OnDisable", null);
			}
			if (!active) StopCoroutines(mb, null);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var g = o as GameObject;
			if (g != null)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.go);
				foreach (Component c in g.components.ToArray()) DestroyNow(c);
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component)
			{
				var mb = o as MonoBehaviour;
				if (mb != null)
				{
					Refresh(mb, true);
					invokes.RemoveAll(i => i.owner == mb);
					if (mb.awoken) Call(mb, "OnDestroy", null);
					behaviours.Remove(mb);
				}
				((Component)o).go.components.Remove((Component)o);
			}
			o.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Run(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (methodName == null || co.methodName == methodName)) co.done = true;
		}

		static void Resume(Phase phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && Ready(co, phase)) Run(co);
			coroutines.RemoveAll(co => co.done);
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (frameCount <= co.frame) return false;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (phase != Phase.Update) return false;
			if (w is WaitForSeconds) return Time.time >= co.until;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		// Steps the coroutine to its next wait; a yielded IEnumerator runs nested at once.
		static void Run(Coroutine co)
		{
			MonoBehaviour caller = current;
			current = co.owner;
			try
			{
				while (!co.done)
				{
					if (co.stack.Count == 0) { co.done = true; return; }
					IEnumerator top = co.stack.Peek();
					bool more;
					try { more = top.MoveNext(); }
					catch (Exception e) { Debug.LogError(e); co.done = true; return; }
					if (!more) { co.stack.Pop(); continue; }
					if (top.Current is IEnumerator) { co.stack.Push((IEnumerator)top.Current); continue; }
					co.wait = top.Current;
					co.frame = frameCount;
					if (co.wait is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
					return;
				}
			}
			finally { current = caller; }
		}

		// ---- finding, copying and scene wiring ----

		internal static Object FindActive(Type type)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) return g;
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		internal static GameObject BlankChild(Transform parent, string name)
		{
			var g = new GameObject(name) { blank = true, scene = true };
			g.transform.parent = parent;
			return g;
		}

		// A blank asset of the asked type: a prefab is an inactive-in-scene GameObject.
		internal static Object Blank(Type type, string name)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var g = new GameObject(name) { blank = true, scene = true, asset = true };
				return type == typeof(GameObject) ? (Object)g : g.GetComponent(type);
			}
			var o = (Object)Activator.CreateInstance(type == typeof(Texture) || type == typeof(Object) ? typeof(Texture2D) : type, true);
			o.name = name;
			return o;
		}

		static bool StandIn(Type t) { return t.Assembly == typeof(Engine).Assembly || t.Assembly.GetName().Name == "Plugins" || t.Assembly == typeof(object).Assembly; }

		// What a wired scene leaves in a script's serialized (public) fields that are still null.
		static void Fill(MonoBehaviour mb)
		{
			if (StandIn(mb.GetType()) || fillDepth >= 4) return;
			fillDepth++;
			try
			{
				for (Type t = mb.GetType(); !StandIn(t); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.GetValue(mb) == null)
						{
							object v = Wired(mb, f);
							if (v != null) f.SetValue(mb, v);
						}
			}
			finally { fillDepth--; }
		}

		static object Wired(MonoBehaviour owner, FieldInfo f)
		{
			Type t = f.FieldType;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (typeof(MonoBehaviour).IsAssignableFrom(t) && !StandIn(t))
				{
					// Only the one instance of its type is the scene's (a manager or a view); a type
					// with several (buttons, rows) is the owner's own part.
					var found = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(t.IsInstanceOfType).Take(2).ToList();
					if (found.Count == 1) return found[0];
				}
				if (t.IsAbstract) return null;
				GameObject child = BlankChild(owner.transform, f.Name);
				return t == typeof(GameObject) ? child : (object)child.GetComponent(t);
			}
			if (typeof(Object).IsAssignableFrom(t)) return t.IsAbstract ? null : Blank(t, f.Name);
			bool ownClass = t.Assembly == owner.GetType().Assembly || t.Assembly == typeof(Engine).Assembly;
			if (ownClass && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
			return null;
		}

		// Instantiate: a GameObject is copied with its children and components (public fields
		// copied shallowly, references into the copied hierarchy pointing at the copies), then woken.
		internal static Object Copy(Object original)
		{
			var c = original as Component;
			GameObject g = c != null ? c.go : original as GameObject;
			if (g == null) return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Clone(g, map);
			copy.name = g.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			RefreshTree(copy);
			return c != null ? (Object)map[c] : copy;
		}

		static GameObject Clone(GameObject g, Dictionary<object, object> map)
		{
			var n = new GameObject(g.name) { blank = g.blank, scene = g.scene, copy = true, activeSelfField = g.activeSelfField, tag = g.tag, layer = g.layer };
			map[g] = n;
			map[g.transform] = n.transform;
			n.transform.localPosition = g.transform.localPosition;
			n.transform.localScale = g.transform.localScale;
			n.transform.localEulerAngles = g.transform.localEulerAngles;
			n.transform.rotation = g.transform.rotation;
			foreach (Component c in g.components) if (!(c is Transform)) map[c] = n.AddRaw(c.GetType());
			foreach (Transform child in g.transform.children)
			{
				GameObject k = Clone(child.go, map);
				k.transform.parentT = n.transform;
				n.transform.children.Add(k.transform);
			}
			return n;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledField = ((Behaviour)from).enabledField;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && !StandIn(t) || f.IsInitOnly) continue;
					object v = f.GetValue(from), mapped;
					if (v != null && map.TryGetValue(v, out mapped)) v = mapped;
					else if (v is Array) v = ((Array)v).Clone();
					else if (v is IList && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), v);
					f.SetValue(to, v);
				}
		}
	}
}
