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

	// Closes the scene's shutter first; the level loads once it is closed.
	public static void LoadToScene(int scene)
	{
		nextScene = scene;
		if (shutter != null)
		{
			shutter.CloseShutters();
		}
		else
		{
			isShutterClosed = false;
			Load();
		}
	}

	public static void OnShutterClosed()
	{
		isShutterClosed = true;
		Load();
	}

	// A popup or shutter of the old scene never finishes, so its pause and locks end here.
	private static void Load()
	{
		InputController.UnlockControls();
		KJTime.Resume();
		Application.LoadLevel(nextScene);
	}
}
