// Stands in for the game engine (UnityEngine 4.x API): its player loop, as Host (not engine API), through which the example and tests play the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static bool inFrame;
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		public static HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
		public static bool TouchDown;
		// The pixel touched (Camera maps pixels to the world).
		public static Vector3 TouchPosition;
		public static IEnumerable<GameObject> AllObjects => objects.ToArray();

		/// <summary>
		/// Only Start and Update run each frame; unlike Unity, no FixedUpdate or LateUpdate is ever
		/// called.
		/// </summary>
		public static void Frame(float dt = 1f / 60f)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			inFrame = true;
			// Scripts made during this frame are not in the snapshot: they start next frame.
			MonoBehaviour[] scripts = objects.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour b in scripts)
				Begin(b);
			foreach (MonoBehaviour b in scripts)
				if (Begin(b))
					Call(b, "Update");
			// Any yielded value other than an unfinished WWW resumes on the next frame, so a yield
			// that Unity would hold for a time or for another coroutine lasts one frame here. A
			// coroutine started during this frame's Update has already been stepped once by
			// StartCoroutine, and it is stepped again here; Unity would resume it next frame.
			foreach (Coroutine r in routines.ToArray())
				if (routines.Contains(r) && !(r.routine.Current is WWW w && !w.isDone))
					Step(r);
			inFrame = false;
			foreach (Object o in doomed.ToArray())
				Kill(o);
			doomed.Clear();
		}

		public static void Run(int frames, float dt = 1f / 60f)
		{
			for (int i = 0; i < frames; i++)
				Frame(dt);
		}

		public static void RunSeconds(float seconds, float dt = 1f / 60f) => Run((int)Math.Ceiling(seconds / dt - 1e-3), dt);

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				Kill(g);
			doomed.Clear();
			routines.Clear();
			HeldKeys.Clear();
			TouchDown = false;
			TouchPosition = Vector3.zero;
			inFrame = false;
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Application.loadedLevel = 0;
			Application.LoadLevelHook = null;
			Application.platform = RuntimePlatform.Android;
		}

		// Gives every null public GameObject or component field of c a new child object named after
		// the field, with that component, filled the same way in turn.
		public static void FillFields(Component c) => Fill(c, new HashSet<Type>());

		static void Fill(Component c, HashSet<Type> path)
		{
			if (!path.Add(c.GetType()))
				return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					Type ft = f.FieldType;
					if (!f.IsPublic || f.IsInitOnly || f.GetValue(c) != null
						|| ft.IsAbstract || ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
						continue;
					GameObject g = new GameObject(f.Name);
					g.transform.parent = c.transform;
					Component n = ft == typeof(GameObject) ? null : ft == typeof(Transform) ? g.transform : g.AddComponent(ft);
					f.SetValue(c, (object)n ?? g);
					if (n != null)
						Fill(n, path);
				}
			path.Remove(c.GetType());
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy;

		static bool Begin(MonoBehaviour b)
		{
			if (!Runs(b))
				return false;
			if (!b.started)
			{
				b.started = true;
				Call(b, "Start");
			}
			return Runs(b);
		}

		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed || !c.go.activeInHierarchy)
				return;
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && !c.destroyed)
				Call(c, "OnEnable");
		}

		// g's activeInHierarchy has just become `on`: wake or enable, or disable, it and its children.
		internal static void Activate(GameObject g, bool on)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (!c.awoken)
				{
					Wake(c);
					continue;
				}
				if (c is Behaviour b && b.enabled)
					Call(c, on ? "OnEnable" : "OnDisable");
				if (!on)
					routines.RemoveAll(r => r.owner == c);
			}
			foreach (Transform t in g.transform.kids.ToArray())
				if (t.go.active)
					Activate(t.go, on);
		}

		internal static void Kill(Object o)
		{
			// Destroying a Transform does nothing here, whereas Unity refuses it with an error.
			if (o == null || o is Transform)
				return;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.kids.ToArray())
					Kill(t.go);
				foreach (Component c in g.comps.ToArray())
					Kill(c);
				g.transform.up?.kids.Remove(g.transform);
				g.transform.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				if (c.awoken)
				{
					if (c is Behaviour b && b.enabled && c.go.activeInHierarchy)
						Call(c, "OnDisable");
					Call(c, "OnDestroy");
				}
				c.go.comps.Remove(c);
				routines.RemoveAll(r => r.owner == c);
			}
			o.destroyed = true;
		}

		// Runs the method of that name on a script, private or inherited private included; the
		// most derived declaration wins.
		internal static void Call(Component c, string name, object arg = null, bool withArg = false)
		{
			if (!(c is MonoBehaviour))
				return;
			MethodInfo m = Find(c.GetType(), name, withArg);
			if (m != null)
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
		}

		static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo x in t.GetMethods(Declared))
				{
					int n = x.GetParameters().Length;
					if (x.Name == name && !x.IsGenericMethod && n <= 1 && (m == null || n == (withArg ? 1 : 0)))
						m = x;
				}
			return methods[(type, name, withArg)] = m;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			if (!b.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started: " + b.name + " is inactive");
				return null;
			}
			Coroutine r = new Coroutine { owner = b, routine = routine };
			routines.Add(r);
			Step(r);
			return r;
		}

		static void Step(Coroutine r)
		{
			if (!r.routine.MoveNext())
				routines.Remove(r);
		}

		// The copy is built inactive, its references into the original are turned to the copies,
		// and then it wakes at once if the original is active.
		internal static Object Clone(Object original)
		{
			GameObject src = original is Component oc ? oc.go : original as GameObject;
			if (src == null)
				return original.Copy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localEulerAngles = src.transform.eulerAngles;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Value is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(Declared))
							f.SetValue(c, Remap(f.GetValue(c), map));
			root.SetActive(src.active);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name) { active = parent != null && s.active };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localScale = s.transform.localScale;
			g.transform.localEulerAngles = s.transform.localEulerAngles;
			foreach (Component c in s.comps)
				if (!(c is Transform))
				{
					Component n = (Component)c.Copy();
					n.go = g;
					n.awoken = n.started = false;
					g.comps.Add(n);
					map[c] = n;
				}
			foreach (Transform t in s.transform.kids)
				CopyTree(t.go, g.transform, map);
			return g;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
				return map.TryGetValue(o, out Object n) ? n : v;
			if (!(v is IList list) || !(v is Array || v.GetType().IsGenericType))
				return v;
			Type e = v is Array ? v.GetType().GetElementType() : v.GetType().GetGenericArguments()[0];
			if (!typeof(Object).IsAssignableFrom(e))
				return v;
			IList copy = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
			for (int i = 0; i < copy.Count; i++)
				copy[i] = Remap(copy[i], map);
			return copy;
		}
	}
}
