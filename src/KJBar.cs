/*
 * Drives a two-layer progress bar. SetProgress clamps a target, then Run, scheduled through
 * AddTimer, eases mainBar and flashBar toward it and rescales them. A decrease drops the main bar
 * at once while the flash bar shrinks slowly behind it; an increase does the reverse. Update
 * resizes the border sprite every frame.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class KJBar : KJBehavior {

	public UISprite mainBar;
	public UISprite borderBar;
	public UISprite backBar;
	public UISprite flashBar;

	public int borderSize = 4;
	public int segments = 1;

	float progress = 1.0f;
	float flashProgress = 1.0f;
	float mainProgress = 1.0f;

	void Update() {
		CalibrateBarSize();
	}

	void ChangeBar() {
		SetProgress(Random.Range(0.2f, 0.8f));
	}

	void CalibrateBarSize() {
		
		// The ratio is relative to this object's scale: with localScale.x 100 and borderSize 4 it
		// gives 108/100 = 1.08, so the offset below is 0.04.
		float borderBarWidth = (Mathf.Abs(transform.localScale.x) + borderSize * 2) / Mathf.Abs(transform.localScale.x);
		float borderBarHeight = (transform.localScale.y + borderSize * 2) / transform.localScale.y;
		borderBar.transform.localScale = new Vector3(borderBarWidth, borderBarHeight, 1.0f);

		float borderOffset = ((borderBarWidth - 1.0f) * 0.5f);
		borderBar.transform.localPosition = new Vector3(-borderOffset, 0, 0);

	}

	public void SetProgress(float progress, bool instant = false) {
		
		if (progress < 0) progress = 0;
		if (progress > 1) progress = 1;
		
		this.progress = progress;
		
		if (instant) {
			flashProgress = progress;
			mainProgress = progress;
			SetBarSizeToProgress();
		}
		else AddTimer(Run, 0 );
		
	}

	void Run() {

		float diff = 0;
		bool finished = true;
		
		if (progress < mainProgress) {
			mainProgress = progress;
		}
		else
		if (progress > mainProgress) {
			
			diff = progress - mainProgress;
			
			if (diff < 0.01f) mainProgress = progress;
			else {
			
				// Moves 8% of the remaining gap per call, so a target of 0.5 from 0.3 adds 0.016;
				// within 0.01 it snaps.
				mainProgress += (diff) * 0.08f;
				finished = false;
			}
		}
		
		// check flash bar
		if (progress < flashProgress) {
			diff = progress - flashProgress;
				
			if (diff > -0.01f) flashProgress = progress;
			else {
			
				flashProgress += (diff) * 0.08f;
				finished = false;
			}
		}
		else
		if (progress > flashProgress) {
		
			// we can immediately fill flashBar
			flashProgress = progress;
		}
		
		SetBarSizeToProgress();
		
		// Timers are removed only once both bars have reached the target.
		if ( finished) {
			
			RemoveAllTimers();
		}

	}

	void SetBarSizeToProgress() {
		
		mainBar.transform.localScale = new Vector3(mainProgress,1,1);
		flashBar.transform.localScale = new Vector3(flashProgress,1,1);

	}

}
