// Stands in for the game engine (UnityEngine 4.x API): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, Camera, AudioSource, Texture2D and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Alive(Object o) => (object)o != null && !o.destroyed;

		// As in the engine, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;
		internal Object Copy() => (Object)MemberwiseClone();

		// Inside a frame the object goes at the frame's end, as the engine does.
		public static void Destroy(Object obj)
		{
			if (Host.inFrame)
				Host.doomed.Add(obj);
			else
				Host.Kill(obj);
		}

		public static void DestroyImmediate(Object obj) => Host.Kill(obj);
		public static Object Instantiate(Object original) => Host.Clone(original);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target is Component c ? c.gameObject : target as GameObject;
			g.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool active = true, keep;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			Host.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.up == null || transform.up.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Host.Activate(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types)
					if (GetComponent(t) == null)
						AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Host.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		// Self first, then the children depth-first, inactive ones included.
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			found.AddRange(comps.OfType<T>());
			foreach (Transform t in transform.kids.ToArray())
				t.go.Collect(found);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);

		// Calls the method of that name, private ones included, on every script of the object; as
		// in the engine, an inactive object gets no message.
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in comps.ToArray())
				Host.Call(c, methodName, value, value != null);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (awoken && go.activeInHierarchy)
					Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
	}

	// Positions add up along the parents (world = parent.position + localPosition); no rotation
	// or scale is applied to children.
	public class Transform : Component, IEnumerable
	{
		internal Transform up;
		internal List<Transform> kids = new List<Transform>();
		Vector3 euler;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}

		// Angles read back within 0..360, as the engine gives them.
		public Vector3 localEulerAngles
		{
			get => euler;
			set => euler = new Vector3(Mathf.Repeat(value.x, 360f), Mathf.Repeat(value.y, 360f), Mathf.Repeat(value.z, 360f));
		}

		public Vector3 eulerAngles
		{
			get => up == null ? euler : up.eulerAngles + euler;
			set => localEulerAngles = up == null ? value : value - up.eulerAngles;
		}

		// Keeps the world position, as the engine does; callers set localPosition afterwards.
		public Transform parent
		{
			get => up;
			set
			{
				bool was = go.activeInHierarchy;
				Vector3 p = position;
				up?.kids.Remove(this);
				up = value;
				up?.kids.Add(this);
				position = p;
				if (was != go.activeInHierarchy)
					Host.Activate(go, !was);
			}
		}

		public void Translate(Vector3 translation) => localPosition += translation;
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	}

	// Screen pixels from (0, 0) at the bottom left, two to a world unit on a 640 x 960 screen centred
	// on the camera's position.
	public class Camera : Behaviour
	{
		static Camera mainCamera;

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 320f) / 2f, (p.y - 480f) / 2f, p.z);
		public Vector3 WorldToScreenPoint(Vector3 w) => new Vector3((w.x - transform.position.x) * 2f + 320f, (w.y - transform.position.y) * 2f + 480f, w.z - transform.position.z);

		public static Camera main
		{
			get
			{
				if (mainCamera == null)
				{
					GameObject g = new GameObject("Main Camera");
					DontDestroyOnLoad(g);
					mainCamera = g.AddComponent<Camera>();
				}
				return mainCamera;
			}
		}
	}

	// Plays nothing: it keeps which clip it was given and whether it is playing.
	public class AudioSource : Behaviour
	{
		public string clipName;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Texture2D : Object
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}
}
