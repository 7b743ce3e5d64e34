/*
 * Marks each tutorial id as shown by setting the PlayerPrefs key "tutorial_" plus the id to 1; an
 * unset key reads 0, meaning still to show.
 */
using UnityEngine;

public static class TutorialData
{
	// True while the tutorial is still to show.
	public static bool CheckTutorial(int id)
	{
		return PlayerPrefs.GetInt("tutorial_" + id) == 0;
	}

	public static void Deploy(int id, KJTime.TimeDelegate onComplete = null)
	{
		if (CheckTutorial(id))
		{
			PlayerPrefs.SetInt("tutorial_" + id, 1);
			Debug.Log("Tutorial " + id + " shown");
		}
		// Runs even when the tutorial was already marked shown, so a caller that wants it once
		// checks CheckTutorial first.
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
