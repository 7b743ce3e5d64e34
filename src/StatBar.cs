/*
 * Shows a stat's name, its whole-number value and a bar filled in proportion to the value over
 * 1000.
 */
using UnityEngine;

public class StatBar : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel numLabel;
	public KJBarGlow bar;
	
	public void Deploy (string name, float statValue) {
		// The cast truncates toward zero, so 99.9 shows as 99.
		int statInt = (int) statValue;
		this.nameLabel.text = name;
		this.numLabel.text = statInt.ToString();
		float progress = statValue / 1000f;
		this.bar.SetProgress (progress, true);
	}
}
