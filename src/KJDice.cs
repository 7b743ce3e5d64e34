using System.Collections.Generic;

// Seeded dice: one list of values made from a seed, drawn in order and wrapping around, so the
// same seed rolls the same results.
public static class KJDice
{
	private static readonly List<double> values = new List<double>();
	private static int index;

	public static void SetListForSeed(int seed, int count)
	{
		System.Random random = new System.Random(seed);
		values.Clear();
		index = 0;
		for (int i = 0; i < count; i++)
		{
			values.Add(random.NextDouble());
		}
	}

	private static double Next()
	{
		double v = values[index];
		index = (index + 1) % values.Count;
		return v;
	}

	// 0..1, from the seeded list.
	public static float NextValue
	{
		get { return (float)Next(); }
	}

	// max excluded.
	public static int SeededRange(int min, int max)
	{
		return min + (int)(Next() * (max - min));
	}

	public static bool SeededRoll(float chance)
	{
		return Next() < chance;
	}

	public static T RandomMemberOf<T>(List<T> list, bool remove)
	{
		int i = SeededRange(0, list.Count);
		T member = list[i];
		if (remove)
		{
			list.RemoveAt(i);
		}
		return member;
	}

	// Not seeded: true percent times in 100.
	public static bool Roll(int percent)
	{
		return UnityEngine.Random.Range(0, 100) < percent;
	}
}
