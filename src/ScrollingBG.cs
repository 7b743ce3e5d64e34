/*
 * Scrolls a background downward at scrollSpeed while following half the camera's horizontal
 * movement, and shifts it up by 1200 once it passes y = -600.
 */
using UnityEngine;

public class ScrollingBG : KJBehavior
{
    public float scrollSpeed = 35f;
    private Vector3 newPosition;
    private float savedX;
    private Transform cameraTransform;
	void Start () 
	{
        cameraTransform = Camera.main.transform;
        newPosition = transform.position;
        savedX = newPosition.x;
        AddTimer(Run, 0f, 0);
	}
	
	private void Run()
	{
		newPosition.y -= scrollSpeed * DeltaTime;

        newPosition.x = cameraTransform.position.x * 0.5f + savedX;
		transform.position = newPosition;
		if(transform.position.y < -600f)
		{
			newPosition.y += 1200;
		}
	}
}
