/*
 * Shows a marker over a target object: Deploy places it, grows it in with an iTween value tween,
 * then repeatedly runs Run to bob it up and down and pulse an optional glow sprite's color. Hide
 * reverses this: it unlocks input, shrinks the marker, stops the Run timer and restores the
 * sprite's color. The object deactivates itself when the shrink tween finishes, so Deploy must be
 * called again to show it.
 */
using UnityEngine;
using System.Collections;

public class TutorialTapHere : KJBehavior 
{
	private UISprite glowSprite;
	private Color glowColor;
	private Color originalColor;
	private Hashtable panelTweenIn;
	private Hashtable panelTweenOut;
	private bool hideTapHere;
	
	private float anchorY;
	private float moveRange = 10f;
	
	void Awake()
	{
		panelTweenIn = new Hashtable();
		panelTweenIn.Add("from", 0f);
		panelTweenIn.Add("to", 1f);
		panelTweenIn.Add("time", .35f);
		panelTweenIn.Add("onupdate", "OnPanelTween");
		panelTweenIn.Add("oncomplete", "OnPanelCompleteIn");
		panelTweenIn.Add("easetype", iTween.EaseType.easeOutBack);	
		
		panelTweenOut = new Hashtable();
		panelTweenOut.Add("from", 1f);
		panelTweenOut.Add("to", 0f);
		panelTweenOut.Add("time", .35f);
		panelTweenOut.Add("onupdate", "OnPanelTween");
		panelTweenOut.Add("oncomplete", "OnPanelCompleteOut");
		panelTweenOut.Add("easetype", iTween.EaseType.easeInBack);			
	}
	
	void OnPanelTween(float val)
	{
		// With hideTapHere set, scale stays at the zero set in Deploy, so the marker is invisible
		// while bobbing and glow still run.
		if (!hideTapHere)
			transform.localScale = new Vector2(99f, 62f) * val;		
	}
	
	void OnPanelCompleteIn()
	{
				
	}
	
	void OnPanelCompleteOut()
	{
		gameObject.SetActive(false);
	}
	
	public void Deploy(GameObject targetObject, UISprite glowSprite, Color glowColor, float yOffset = 20f, float moveRange = 10f, bool hideTapHere = false)
	{	
		gameObject.SetActive(true);	
		
		transform.position = targetObject.transform.position;
		
		Vector3 pos = transform.localPosition;
		// Only the target's position is copied; depth is then forced to -120.
		pos.z = -120;
		transform.localPosition = pos;
		
		// Bobbing is centred yOffset above the target, e.g. local y 100 with offset 20 gives an
		// anchor of 120.
		anchorY = transform.localPosition.y + yOffset;		
		
		transform.localScale = Vector2.zero;
		
		this.moveRange = moveRange;
		
		iTween.ValueTo(gameObject, panelTweenIn);	
		
		this.glowSprite = glowSprite;
		this.glowColor = glowColor;
		
		if (glowSprite != null)
			originalColor = glowSprite.color;
		
		this.hideTapHere = hideTapHere;
		
		// Calling Run once first puts the marker on its bob path before the timer's first tick.
		Run();
		AddTimer(Run, 0, 0);
	}
	
	void Run()
	{	
		// With anchor 120 and range 10, wave in [-1, 1] moves y between 110 and 130. A colVal of 0
		// gives glowColor and 1 gives the sprite's original color.
		float wave = Mathf.Sin(Time.time * 3f);
		float colVal = Mathf.Abs(Mathf.Sin(Time.time * 4f));
			
		float posY = anchorY + (wave * moveRange);
		
		if (glowSprite != null)
			glowSprite.color = Color.Lerp(glowColor, originalColor, colVal);
		KJMath.SetY(this, posY);
	}
	
	public void Hide()
	{
		InputController.UnlockControls();
		iTween.ValueTo(gameObject, panelTweenOut);
		RemoveTimerOrFlash(Run);
		
		if (glowSprite != null)
			glowSprite.color = originalColor;
	}
}
