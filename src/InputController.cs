using UnityEngine;

public static class InputController
{
	private static bool locked;

	// The tutorial whose target alone may be tapped while input is locked.
	internal static TutorialPrompter tutorial;

	public static bool IsLocked
	{
		get { return locked || PopupShowing; }
	}

	private static bool PopupShowing
	{
		get { return UIController.popupPanel != null && UIController.popupPanel.gameObject.activeInHierarchy; }
	}

	public static void LockControls()
	{
		locked = true;
	}

	public static void UnlockControls()
	{
		locked = false;
		tutorial = null;
	}

	// The popup is in: its own buttons take taps, nothing behind it does.
	public static void LockControlForPopUp()
	{
		locked = false;
	}

	public static bool CanTap(GameObject button)
	{
		if (locked)
		{
			if (tutorial == null || tutorial.target != button)
			{
				return false;
			}
			tutorial.tapHere.Hide();
			return true;
		}
		if (!PopupShowing)
		{
			return true;
		}
		for (Transform t = button.transform; t != null; t = t.parent)
		{
			if (t == UIController.popupPanel.transform)
			{
				return true;
			}
		}
		return false;
	}
}
