using UnityEngine;

public static class MenuController
{
	public static bool isShutterClosed;

	private static Shutter shutter;
	private static int nextScene;

	public static void SetShutterAsCurrent(Shutter current)
	{
		shutter = current;
	}

	// Closes the scene's shutter first; the level loads once it is closed, and the next scene's
	// shutter unlocks the controls when it has opened.
	public static void LoadToScene(int scene)
	{
		nextScene = scene;
		if (shutter != null)
		{
			shutter.CloseShutters();
		}
		else
		{
			// No shutter will open: a popup of the old scene never finishes, so its pause and
			// locks end here.
			isShutterClosed = false;
			InputController.UnlockControls();
			KJTime.Resume();
			Application.LoadLevel(nextScene);
		}
	}

	public static void OnShutterClosed()
	{
		isShutterClosed = true;
		Application.LoadLevel(nextScene);
	}
}
