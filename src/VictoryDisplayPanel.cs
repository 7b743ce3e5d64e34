/*
 * Counts a number up from zero to endVal in steps of endVal/40, one step per countGap tick. Each
 * step updates the label and an optional progress bar.
 */
using UnityEngine;

public class VictoryDisplayPanel : KJBehavior 
{
	public UISprite icon;
	public UILabel labelText;
	public UILabel labelNum;
	public KJBarGlow bar;
	
	private float currentValue;
	private float endValue;
	private float maxValue;
	
	private const float countTime = 2f;
	private const float countGap = 0.05f;
	
	private float numberIncreaser;
	
	private bool isPercent;
	
	public void Deploy(string iconName, string text, float endVal = 0f, float maxVal = 0f, bool isPercent = false)
	{
		if (iconName != string.Empty)
		{
			icon.spriteName = iconName;		
			icon.MakePixelPerfect();
		}
		
		labelText.text = text;
		
		this.isPercent = isPercent;
		
		endValue = endVal;
		maxValue = maxVal;
		
		currentValue = 0f;
		
		
		// For example, endVal 80 adds 2 per tick. An endVal of 0 stops the timer on the first
		// update.
		numberIncreaser = endValue / 40f;
		
		AddTimer(UpdatePercent, countGap, 0);		
		
		UpdatePercent();
		
		if (bar != null)
			bar.SetProgress(0f, true);
	}
	
	void UpdatePercent()
	{
		currentValue += numberIncreaser;
		
		if (bar != null)
			bar.SetProgress(maxValue > 0f ? currentValue / maxValue : currentValue * 0.01f, false);
		
		// The last step can overshoot, so it is clamped to endValue before the timer is removed.
		if (currentValue >= endValue)
		{
			currentValue = endValue;
			
			RemoveTimerOrFlash(UpdatePercent);			
		}
		
		if (isPercent)
			labelNum.text = currentValue.ToString("F0") + "%";
		else
			labelNum.text = currentValue.ToString("F0");
	}
}
