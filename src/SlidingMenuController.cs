using System.Collections;
using UnityEngine;

// Menu panels side by side: SwapTo slides the shown one out and the next one in.
public class SlidingMenuController : MonoBehaviour
{
	private const float Distance = 400f;

	public GameObject currentPanel;

	private GameObject oldPanel;
	private bool slideBack;

	protected void Start()
	{
		currentPanel.SetActive(true);
		KJMath.SetX(currentPanel.transform, 0f);
		currentPanel.SendMessage("OnSlideComplete");
	}

	// Forward the new panel comes in from the right, back from the left.
	public void SwapTo(GameObject panel, bool back)
	{
		if (panel == currentPanel)
		{
			return;
		}
		iTween.Stop(gameObject);
		if (oldPanel != null && oldPanel != panel)
		{
			oldPanel.SetActive(false);
		}
		oldPanel = currentPanel;
		currentPanel = panel;
		slideBack = back;
		panel.SetActive(true);
		OnSlide(0f);
		Hashtable tween = new Hashtable();
		tween.Add("from", 0f);
		tween.Add("to", 1f);
		tween.Add("time", 0.35f);
		tween.Add("onupdate", "OnSlide");
		tween.Add("oncomplete", "OnSlideEnd");
		tween.Add("easetype", iTween.EaseType.easeOutCirc);
		iTween.ValueTo(gameObject, tween);
	}

	private void OnSlide(float val)
	{
		float d = slideBack ? Distance : -Distance;
		KJMath.SetX(oldPanel.transform, val * d);
		KJMath.SetX(currentPanel.transform, (val - 1f) * d);
	}

	private void OnSlideEnd()
	{
		oldPanel.SetActive(false);
		oldPanel = null;
		currentPanel.SendMessage("OnSlideComplete");
	}
}
