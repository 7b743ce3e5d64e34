/*
 * Scales local y once by screen height over 480.
 */
using UnityEngine;

public class WideOffset : MonoBehaviour 
{
	void Start () 
	{
		float scale = tk2dCamera.Instance.ScreenExtents.height / 480;
		
		float v = transform.localPosition.y * scale;
		KJMath.SetY(transform, v);
	}	
}
