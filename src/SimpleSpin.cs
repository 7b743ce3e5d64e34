/*
 * Turns its object one degree about z each frame, so the spin speed depends on frame rate.
 */
using UnityEngine;

public class SimpleSpin : MonoBehaviour {
	void Update () {
		transform.eulerAngles = transform.eulerAngles + Vector3.forward;
	}
}
