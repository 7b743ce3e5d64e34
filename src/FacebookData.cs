/*
 * Holds the player's social profile as a shared key-value map.
 */
using System;
using System.Collections.Generic;

public static class FacebookData
{
	public static Dictionary<string, object> myProfile = new Dictionary<string, object>();
}
