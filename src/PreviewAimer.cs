/*
 * Shows or hides its own GameObject by toggling its active state.
 */
using UnityEngine;

public class PreviewAimer : MonoBehaviour {
	public void Show () {
		this.gameObject.SetActive (true);
	}
	public void Hide () {
		this.gameObject.SetActive (false);
	}
}
