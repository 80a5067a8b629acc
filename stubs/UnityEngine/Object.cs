// Stand-in for the Unity engine, not Unity: objects, components, behaviours and their messages,
// just as far as the game's scripts and the example host use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, t => { t.position = position; t.rotation = rotation; });
		}

		// Copies the whole object, then wakes the copy's behaviours; a component copies its object.
		static T Instantiate<T>(T original, Action<Transform> place) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = null;
			Engine.Wake(() => { copy = source.Copy(); if (place != null) place(copy.transform); });
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		public static void Destroy(Object o)
		{
			if (o != null) Engine.doomed.Add(o);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (target != null) (target as GameObject ?? (target as Component).gameObject).kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.LiveComponents().FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		/// <summary>
		/// Only the flag changes, and no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		// Public fields are copied as serialization would: lists and arrays copied, other objects kept.
		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name);
			foreach (Component c in components)
			{
				Component d = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
				// Only public fields are copied, unlike Unity's Instantiate, which also copies
				// private fields marked SerializeField. A private field of the copy keeps its
				// initializer's value.
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object v = f.GetValue(c);
					f.SetValue(d, v is Array a ? a.Clone() : v is IList && v.GetType().IsGenericType ? Activator.CreateInstance(v.GetType(), v) : v);
				}
			}
			copy.activeSelf = activeSelf;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		readonly List<KeyValuePair<string, IEnumerator>> routines = new List<KeyValuePair<string, IEnumerator>>();

		public void StartCoroutine(string methodName)
		{
			// The routine is only queued, and its body first runs at the next StepCoroutines.
			// Unity runs it at once up to its first yield.
			routines.Add(new KeyValuePair<string, IEnumerator>(methodName, (IEnumerator)Engine.Send(this, methodName)));
		}

		public void StopCoroutine(string methodName)
		{
			routines.RemoveAll(r => r.Key == methodName);
		}

		// Once a frame each routine runs to its next yield, in the order they were started.
		internal void StepCoroutines()
		{
			// The yielded value is never read, so a WaitForSeconds waits one frame here, unlike
			// Unity, which waits the given time.
			foreach (var routine in routines.ToArray())
			{
				if (routines.Contains(routine) && !routine.Value.MoveNext())
				{
					routines.Remove(routine);
				}
			}
		}
	}

	/// <summary>
	/// The host's side of the stand-in: scene builders, prefabs, frames and clicks.
	/// </summary>
	public static class Engine
	{
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static int sceneToLoad = -1;
		static bool loadedOnce;
		static List<Component> waking;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Makes an object that is never live: no messages, never found.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			objects.Remove(prefab);
			return prefab;
		}

		internal static void Added(Component c)
		{
			// Awake goes to a component of a live object even while the object is inactive. Unity
			// holds Awake back until the object is first activated.
			if (!objects.Contains(c.gameObject)) return;
			if (waking != null) waking.Add(c);
			else Send(c, "Awake");
		}

		// Components added while making run Awake once all of them are there.
		internal static void Wake(Action make)
		{
			List<Component> outer = waking, made = waking = new List<Component>();
			try { make(); }
			finally { waking = outer; }
			foreach (Component c in made)
			{
				if (!c.destroyed) Send(c, "Awake");
			}
		}

		internal static object Send(Component c, string message, params object[] args)
		{
			if (!(c is MonoBehaviour)) return null;
			string key = c.GetType().FullName + "." + message;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return m != null ? m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null) : null;
		}

		// The components of live, active objects: what is found and what gets messages.
		internal static IEnumerable<Component> LiveComponents()
		{
			return objects.Where(g => g.activeSelf).SelectMany(g => g.components);
		}

		static List<MonoBehaviour> Live()
		{
			return LiveComponents().OfType<MonoBehaviour>().ToList();
		}

		static bool Running(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeSelf; }

		/// <summary>Ends every object, as if the program started anew; builders stay.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) Kill(g);
			doomed.Clear();
			sceneToLoad = -1;
			loadedOnce = false;
			Application.quitting = false;
		}

		/// <summary>Loads the first scene at once.</summary>
		public static void Start(int index)
		{
			sceneToLoad = index;
			Frame();
		}

		public static void Frame()
		{
			if (sceneToLoad >= 0) Load();
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour b in live)
			{
				if (!b.started && Running(b)) { b.started = true; Send(b, "Start"); }
			}
			foreach (string message in new[] { "FixedUpdate", "Update" })
			{
				foreach (MonoBehaviour b in live) if (Running(b)) Send(b, message);
			}
			foreach (MonoBehaviour b in live) if (Running(b)) b.StepCoroutines();
			Flush();
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - Time.deltaTime / 2; t += Time.deltaTime) Frame();
		}

		/// <summary>Delivers a click at a screen point: OnMouseDown goes to the object there.</summary>
		public static void Click(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.buttonDown = true;
			GameObject hit = Physics.Hit(Camera.main.ScreenPointToRay(screenPoint));
			if (hit != null)
			{
				foreach (Component c in hit.components.ToList()) Send(c, "OnMouseDown");
			}
			Input.buttonDown = false;
		}

		static void Load()
		{
			int index = sceneToLoad;
			sceneToLoad = -1;
			foreach (GameObject g in objects.Where(g => !g.kept).ToList()) Kill(g);
			Wake(scenes[index]);
			if (loadedOnce)
			{
				foreach (MonoBehaviour b in Live()) Send(b, "OnLevelWasLoaded", index);
			}
			loadedOnce = true;
			Flush();
		}

		static void Flush()
		{
			List<Object> list = doomed.ToList();
			doomed.Clear();
			list.ForEach(Kill);
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject g)
			{
				objects.Remove(g);
				g.components.ForEach(c => c.destroyed = true);
			}
			else if (o is Component c)
			{
				c.gameObject.components.Remove(c);
			}
		}
	}
}
