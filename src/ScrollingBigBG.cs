/*
 * Scrolls a background downward, wrapping y, and blends x between the camera's x and the object's
 * starting x.
 */
using UnityEngine;

public class ScrollingBigBG : KJBehavior {
	public float scrollSpeed = 5.0f;
	public float cameraFactor = 0.3f;
	//*/ Private
	private float x;
	private float cameraFactorInverse;
	private Vector3 newPosition;
	private Transform cameraTransform;
	private float savedX;
	//*/ Run
	private void Start () {
		cameraTransform = Camera.main.transform;
		this.newPosition = transform.position;
		this.savedX = this.newPosition.x;
		this.AddTimer (this.Run, 0.0f, 0);
		this.x = transform.position.x;
		this.cameraFactorInverse = 1.0f - this.cameraFactor;
	}
	
	private void Run () {
		// C# % keeps the sign, so y wraps back toward zero once it passes -1136.
		this.newPosition.y = (this.newPosition.y - this.scrollSpeed * this.DeltaTime) % 1136f;
		// Example: cameraFactor 0.3, camera x 100 and start x 0 give 100*0.7 + 0*0.3 = 70.
		this.newPosition.x = this.cameraTransform.position.x * this.cameraFactorInverse + this.x * this.cameraFactor;
		transform.position = this.newPosition;
	}
}
