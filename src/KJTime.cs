using System.Collections.Generic;
using UnityEngine;

// The one timer table: every timer, static or a behaviour's, keyed by owner and delegate.
public static class KJTime
{
	public delegate void TimeDelegate();
	public enum SpaceType { Game, UI }

	private class Timer
	{
		public object owner;
		public TimeDelegate key, call;
		public float interval, elapsed;
		public int repeats;
		public SpaceType space;
		public bool dead;
	}

	// The hidden ticking object; the table and the pause live on it, so a host reset clears them.
	private class Ticker : MonoBehaviour
	{
		public readonly List<Timer> timers = new List<Timer>();
		public bool paused;

		private void Update()
		{
			Run();
		}
	}

	private static Ticker ticker;

	private static Ticker T
	{
		get
		{
			if (ticker == null)
			{
				GameObject go = new GameObject("KJTime");
				Object.DontDestroyOnLoad(go);
				ticker = go.AddComponent<Ticker>();
			}
			return ticker;
		}
	}

	public static bool IsPaused
	{
		get { return T.paused; }
	}

	public static void Add(TimeDelegate fn, float interval, int repeats = 1)
	{
		Add(null, fn, fn, interval, repeats, SpaceType.Game);
	}

	public static void Add(object owner, TimeDelegate fn, float interval, int repeats, SpaceType space)
	{
		Add(owner, fn, fn, interval, repeats, space);
	}

	// key names the timer (a flash is keyed by its on delegate); call is what runs.
	internal static void Add(object owner, TimeDelegate key, TimeDelegate call, float interval, int repeats, SpaceType space)
	{
		Remove(owner, key);
		T.timers.Add(new Timer { owner = owner, key = key, call = call, interval = interval, repeats = repeats, space = space });
	}

	// Whoever added it.
	public static void Remove(TimeDelegate fn)
	{
		Drop(t => t.key == fn);
	}

	public static void Remove(object owner, TimeDelegate fn)
	{
		Drop(t => t.owner == owner && t.key == fn);
	}

	public static void RemoveAll(object owner)
	{
		Drop(t => t.owner == owner);
	}

	public static void RemoveGameTimers()
	{
		Drop(t => t.space == SpaceType.Game);
	}

	public static void Pause()
	{
		T.paused = true;
	}

	public static void Resume()
	{
		T.paused = false;
	}

	public static float DeltaFor(SpaceType s)
	{
		return (s == SpaceType.Game && IsPaused) ? 0f : Time.deltaTime;
	}

	private static void Drop(System.Predicate<Timer> match)
	{
		List<Timer> table = T.timers;
		for (int i = table.Count - 1; i >= 0; i--)
		{
			if (match(table[i]))
			{
				table[i].dead = true;
				table.RemoveAt(i);
			}
		}
	}

	private static void Run()
	{
		float dt = Time.deltaTime;
		// Callbacks add and remove timers, so run a snapshot and skip entries removed meanwhile.
		foreach (Timer t in T.timers.ToArray())
		{
			if (t.dead || (t.space == SpaceType.Game && T.paused))
			{
				continue;
			}
			Object o = t.owner as Object;
			if ((object)o != null && o == null)
			{
				Drop(x => x == t);
				continue;
			}
			Component c = t.owner as Component;
			if ((object)c != null && !c.gameObject.activeInHierarchy)
			{
				continue;
			}
			t.elapsed += dt;
			if (t.elapsed < t.interval)
			{
				continue;
			}
			t.elapsed -= t.interval;
			if (t.repeats > 0 && --t.repeats == 0)
			{
				Drop(x => x == t);
			}
			t.call();
		}
	}
}
