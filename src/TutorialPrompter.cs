using UnityEngine;

// Points at target once per tutorial; until target is tapped nothing else takes a tap.
public class TutorialPrompter : MonoBehaviour
{
	public int tutorialId;
	public GameObject target;
	public UISprite glowSprite;
	public Color glowColor = new Color(1f, 1f, 0.5f, 1f);
	public TutorialTapHere tapHere;

	// Only a shown target can be pointed at (the upgrade button is hidden in other popups).
	public void DeployTutorial()
	{
		if (target.activeInHierarchy && TutorialData.CheckTutorial(tutorialId))
		{
			TutorialData.Deploy(tutorialId, ShowPointer);
		}
	}

	private void ShowPointer()
	{
		tapHere.Deploy(target, glowSprite, glowColor);
		InputController.LockControls();
		// InputController.CanTap hides the pointer (tapHere.Hide unlocks) when target is tapped.
		InputController.tutorial = this;
	}
}
