// Stand-in for the Unity engine (assembly UnityEngine): the object model (Object, GameObject,
// Component, Transform, Behaviour, MonoBehaviour and the built-in components the game uses).
// The life cycle, coroutines and scene wiring are run by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// A destroyed object compares equal to null and is false, as in Unity.
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : !Alive(a) && !Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && !Alive(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroyed at the end of the current frame.
		public static void Destroy(Object obj) { if (Alive(obj)) Engine.destroyQueue.Add(obj); }
		// Scenes are never unloaded here, so every object survives loads.
		public static void DontDestroyOnLoad(Object target) { }
		public static Object FindObjectOfType(Type type) { return Engine.FindActive(type); }
		public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindActive(typeof(T)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Copy(original); }
		internal Object CloneAsset() { var copy = (Object)MemberwiseClone(); copy.name = name + "(Clone)"; return copy; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		// blank: made by the engine in place of missing scene wiring or art; scene: part of a scene
		// (see Engine); asset: a prefab from Resources, outside the scene; copy: made by Instantiate.
		internal bool blank, scene, asset, copy, activeSelfField = true;

		public string tag { get; set; }
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			scene = Engine.current == null;
			transform = (Transform)AddRaw(typeof(Transform));
			Engine.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal bool IsScene { get { return scene || transform.parentT != null && transform.parentT.go.IsScene; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return activeSelfField && (transform.parentT == null ? !asset && !destroyed : transform.parentT.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			Engine.RefreshTree(this);
		}

		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (Own(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = AddRaw(type);
			Engine.Refresh(c, false);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		Component Own(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// On a blank the asked component stands in for the scene's or prefab's one and is added when
		// missing; on a copy it is awake already, as the prefab's would be once copied, even under an
		// inactive parent.
		public Component GetComponent(Type type)
		{
			Component c = Own(type);
			if (c == null && blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				c = AddComponent(type);
				if (copy) Engine.Wake(c as MonoBehaviour);
			}
			return c;
		}

		public T GetComponent<T>() { return GetComponent(typeof(T)) is T c ? c : default(T); }

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(transform, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !t.go.activeSelfField) return;
			foreach (Component c in t.go.components) if (c is T) found.Add((T)(object)c);
			foreach (Transform child in t.children) Collect(child, found, includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) received |= Engine.Call((MonoBehaviour)c, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// By name (any depth) or by path "A/B/C" from an object named A; active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (parts.Length == 1) return g;
				Transform t = g.transform.Find(parts[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			// A scene script that looks up an object its scene lacks gets a blank under its own object,
			// which stays when the screen moves its view out of the scene's root.
			if (Engine.current == null || !Engine.current.go.IsScene) return null;
			return Engine.current.transform.Find(name.TrimStart('/')).go;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; }
		public Vector3 localEulerAngles { get; set; }
		public Quaternion rotation { get; set; }

		internal Transform() { localScale = Vector3.one; rotation = Quaternion.identity; }

		// Offsets add up the hierarchy (no rotation or scale of the parents is applied).
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public void Rotate(Vector3 eulerAngles) { localEulerAngles += eulerAngles; }

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				Engine.RefreshTree(go);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A path under a scene object that is missing is made as blank children (scene wiring).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = t.children.Find(c => c.go.name == part);
				if (next == null)
				{
					if (!go.IsScene) return null;
					next = Engine.BlankChild(t, part).transform;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField == value) return; enabledField = value; Engine.Refresh(this, false); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object routine = Engine.Invoke(this, methodName, value, false);
			return routine is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)routine, methodName) : null;
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time }); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	public class Camera : Behaviour
	{
		public float depth { get; set; }
		public float orthographicSize { get; set; }
		public Rect rect { get; set; }
		Camera() { orthographicSize = 1; rect = new Rect(0, 0, 1, 1); }

		public static Camera main
		{
			get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); }
		}

		// Orthographic projection onto the screen, the camera's centre at the middle of the screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3((d.x / halfWidth * 0.5f + 0.5f) * Screen.width, (d.y / halfHeight * 0.5f + 0.5f) * Screen.height, d.z);
		}
	}

	public class Collider : Behaviour { }
	public class BoxCollider : Collider { }

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	// No physics step runs: forces change the velocity and nothing moves the body.
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	// No sound device: playing makes no sound.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; }
		AudioSource() { volume = 1; }
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
	}
}
