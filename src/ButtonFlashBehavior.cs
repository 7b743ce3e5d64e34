using UnityEngine;

// A plain tap target (the popup's close X) that sends methodName like BlitzButton.
public class ButtonFlashBehavior : MonoBehaviour
{
	public GameObject targetObject;
	public string methodName;

	private void OnClick()
	{
		if (InputController.CanTap(gameObject))
		{
			BlitzButton.Send(transform, targetObject, methodName);
		}
	}
}
