using System;

public static class NistTime
{
	// Names the current period of `days` days by the local clock.
	public static string DaySession(int days)
	{
		return ((DateTime.Now.Date - DateTime.UnixEpoch).Days / days).ToString();
	}
}
