/*
 * Animates two UI panels that slide together to cover the screen and apart to reveal it, the
 * bottom panel always mirroring the top panel's y. Each animation records where the panels are and
 * the distance to the target. An iTween value from 0 to 1 then calls Run, which places both
 * panels. A timer after the tween reports the result: closing notifies MenuController, and opening
 * unlocks input and deactivates the object. Start registers with MenuController; if the shutter
 * was recorded as closed, it snaps shut and then animates open.
 */
using UnityEngine;
using System.Collections;

public class Shutter : KJBehavior {
	public UISprite topPanel;
	public UISprite bottomPanel;
	private const float 			InPosition = 150f;
	private const float 			OutPosition = 436f;

	private const float 			TweenTime = 0.40f;
	
	private float					topOrigin;
	private float					topFactor;
	
	private float					botOrigin;
	private float					botFactor;
	
	private Hashtable				tweenIn;
	private Hashtable				tweenOut;

	private void Awake() {
		tweenIn = new Hashtable();
		tweenIn.Add("from", 0f);
		tweenIn.Add("to", 1f);
		tweenIn.Add("time", TweenTime);
		tweenIn.Add("onupdate", "Run");
		tweenIn.Add("easetype", iTween.EaseType.easeOutCirc);
		
		tweenOut = new Hashtable();
		tweenOut.Add("from", 0f);
		tweenOut.Add("to", 1f);
		tweenOut.Add("time", 0.55f);
		tweenOut.Add("onupdate", "Run");
		tweenOut.Add("easetype", iTween.EaseType.easeInOutCirc);
		
		TimeSpaceType = KJTime.SpaceType.UI;
	}
	
	private void Start() {		
		MenuController.SetShutterAsCurrent(this);
		
		if (MenuController.isShutterClosed) {
			CloseShutters(true);
			OpenShutters();
		} else {
			OpenShutters(true);
		}
	}
	
	public void CloseShutters(bool instant = false) {
		if (instant) {
			topPanel.SetY(InPosition);
			bottomPanel.SetY(-InPosition);
		} else {
			KJCanary.PlaySoundEffect("ShutterClose");
			InputController.LockControls();
			iTween.Stop(gameObject);
			// A close during the opening: its OnOpened would drop OnClosed and hide the shutter.
			RemoveTimerOrFlash(OnOpened);
			
			topOrigin = topPanel.transform.localPosition.y;
			botOrigin = bottomPanel.transform.localPosition.y;
			// Factors hold the remaining distance, so a close started mid-open continues from
			// where the panels are. Example: top at 300 gives topFactor 150 − 300 = −150, and
			// Run(0.5) places it at 225.
			topFactor = InPosition - topOrigin;
			botFactor = -InPosition - botOrigin;
			
			// The object is activated again in case an earlier open deactivated it.
			gameObject.SetActive(true);
			iTween.ValueTo(gameObject, tweenIn);
			
			// The timer fires 0.05 after the tween's TweenTime, so the panels have reached
			// InPosition before MenuController is told.
			AddTimer(OnClosed, TweenTime + 0.05f);
		}
	}
	
	public void OpenShutters(bool instant = false) {
		if (instant) {
			topPanel.SetY(OutPosition);
			bottomPanel.SetY(-OutPosition);
			gameObject.SetActive(false); // Inactive
		} else {
			KJCanary.PlaySoundEffect("ShutterOpen");
			
			iTween.Stop(gameObject);
			// An open during the closing: its OnClosed would drop OnOpened and leave controls locked.
			RemoveTimerOrFlash(OnClosed);
			
			topOrigin = topPanel.transform.localPosition.y;
			botOrigin = bottomPanel.transform.localPosition.y;
			topFactor = OutPosition - topOrigin;
			botFactor = -OutPosition - botOrigin;
			
			iTween.ValueTo(gameObject, tweenOut);
			// The open tween lasts 0.55 and this timer fires at 0.60, so input unlocks only after
			// the panels stop.
			AddTimer(OnOpened, TweenTime + 0.2f);
			
			
			// Fix blip
			UIController.ClearCoroutines();
			KJCanary.Singleton.SetPosition();
			KJTime.Resume();
			
		}
	}
	
	private void Run(float val) {
		topPanel.SetY(val * topFactor + topOrigin);
	    bottomPanel.SetY(val * botFactor + botOrigin);
	}
	
	private void OnClosed() {
		RemoveAllTimers();
		MenuController.OnShutterClosed();
	}
	
	private void OnOpened() {
		RemoveAllTimers();
		InputController.UnlockControls();
		gameObject.SetActive(false); // Inactive
	}
}
