using UnityEngine;

// Analytics: each event is a line in the log.
public static class FlurryController
{
	public static void ShipBuying(string shipName, string shipType)
	{
		Debug.Log("Analytics ShipBuying: " + shipName + " / " + shipType);
	}

	public static void WaveType(string waveType)
	{
		Debug.Log("Analytics WaveType: " + waveType);
	}
}
