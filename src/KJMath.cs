using System.Collections.Generic;
using UnityEngine;

public static class KJMath
{
	public static void SetX(this Component c, float x)
	{
		Vector3 p = c.transform.localPosition;
		p.x = x;
		c.transform.localPosition = p;
	}

	public static void SetY(this Component c, float y)
	{
		Vector3 p = c.transform.localPosition;
		p.y = y;
		c.transform.localPosition = p;
	}

	public static float Cap(float value, float min, float max)
	{
		return value < min ? min : (value > max ? max : value);
	}

	public static int Cap(int value, int min, int max)
	{
		return value < min ? min : (value > max ? max : value);
	}

	// Scales value by factor; once it falls under cutoff (either sign) it is 0.
	public static float ConvergeToZero(float value, float factor, float cutoff)
	{
		value *= factor;
		return Mathf.Abs(value) < cutoff ? 0f : value;
	}

	// Angle from one point to another with x = sin, y = cos, as Unit moves by it.
	public static float DirectionFromPosition(Vector3 from, Vector3 to)
	{
		return TreatAngle(Mathf.Atan2(from.y - to.y, to.x - from.x) + Mathf.PI / 2f);
	}

	public static float DistanceSquared2d(GameObject a, GameObject b)
	{
		return DistanceSquared2d(a.transform.position, b.transform.position);
	}

	public static float DistanceSquared2d(Vector3 a, Vector3 b)
	{
		float dx = b.x - a.x;
		float dy = b.y - a.y;
		return dx * dx + dy * dy;
	}

	public static T RandomMemberOf<T>(List<T> list, bool remove)
	{
		int i = Random.Range(0, list.Count);
		T member = list[i];
		if (remove)
		{
			list.RemoveAt(i);
		}
		return member;
	}

	// Into 0..2pi.
	public static float TreatAngle(float angle)
	{
		angle %= Mathf.PI * 2f;
		return angle < 0f ? angle + Mathf.PI * 2f : angle;
	}
}
