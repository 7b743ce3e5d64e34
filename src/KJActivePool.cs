using System;
using System.Collections.Generic;
using UnityEngine;

// Hands out objects by name, reusing pooled ones that were made inactive (KJBehavior.Deactivate).
public static class KJActivePool
{
	private static readonly Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

	public static T GetNewOf<T>(string name) where T : Component
	{
		return Get(name, typeof(T)).GetComponent<T>();
	}

	// The component is the game class of that name.
	public static GameObject GetNew(string name)
	{
		return Get(name, typeof(KJActivePool).Assembly.GetType(name));
	}

	private static GameObject Get(string name, Type type)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(name, out pool))
		{
			pools[name] = pool = new List<GameObject>();
		}
		// Scene loads destroy pooled objects.
		pool.RemoveAll(g => g == null);
		GameObject go = pool.Find(g => !g.activeSelf);
		if (go == null)
		{
			go = new GameObject(name);
			go.AddComponent(type);
			pool.Add(go);
		}
		go.SetActive(true);
		foreach (KJBehavior b in go.GetComponents<KJBehavior>())
		{
			b.isActive = true;
		}
		return go;
	}
}
