/*
 * Lists every value of enum T, in the order Enum.GetValues returns them.
 */
using System;
using System.Collections.Generic;

public static class KJConvert
{
	public static List<T> EnumToList<T>()
	{
		return new List<T>((T[])Enum.GetValues(typeof(T)));
	}
}
