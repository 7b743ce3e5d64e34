/*
 * Marks an achievement done by storing 1 under its type's PlayerPrefs key, then logs it.
 */
using UnityEngine;

public static class Achievement
{
	public enum AchievementType
	{
		A9UnlockShip,
		A10UpgradeItem
	}

	public static void AchievementComplete(AchievementType type)
	{
		PlayerPrefs.SetInt("achievement_" + type, 1);
		Debug.Log("Achievement complete: " + type);
	}
}
