/*
 * Shows the player's hearts as a row of icons and a countdown to the next refill. At start,
 * HeartPanel works out the heart count from the stored refill time, and while below the maximum it
 * runs Tick every second. When the countdown reaches zero, Tick adds a heart, turns the matching
 * icons full and stops the timer once hearts are at the maximum. HeartIcon swaps its sprite
 * between full and empty and flashes when it goes from empty to full.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class HeartIcon : KJBehavior
{
	public UISprite sprite;

	private const string heartFull 		= "HeartFull_v3";
	private const string heartEmpty 	= "HeartEmpty_v3";

	public Color flashColor = new Color(1.0f, 0.35f, 0.85f, 1);

	private void Start()
	{
	}

	public void SetToEmpty()
	{
		sprite.spriteName = heartEmpty;
	}

	public void SetToFull()
	{
		sprite.spriteName = heartFull;
	}

	/// <summary>
	/// Only an empty icon changes, so calling this on an already full heart doesn't flash it again.
	/// </summary>
	public void Refill()
	{
		if (sprite.spriteName == heartEmpty)
		{
			SetToFull();
			AddFlash(FlashOn, FlashOff, 0.05f, 3);
		}
	}

	private void FlashOn()
	{
		sprite.color = flashColor;
	}
	private void FlashOff()
	{
		sprite.color = Color.white;
	}
}
public class HeartPanel : KJBehavior
{
	public HeartIcon[] heartIcons;
	public UILabel refillLabel;
	
	private void Start()
	{
		refillLabel.text = string.Empty;
		if (ProfileController.RefillMarkedTime > System.DateTime.UtcNow.Ticks)
		{
			// Tick counts are divided by ten million to get seconds. For example, with MaxHearts 5
			// and SecondsPerRefill 600, 1500 seconds left gives ceil(2.5) = 3 missing hearts, so
			// Hearts is set to 2.
			float timeDifference = ((ProfileController.RefillMarkedTime - System.DateTime.UtcNow.Ticks) / 10000000);
			ProfileController.Hearts = ProfileController.MaxHearts - (int)Mathf.Ceil(timeDifference / ProfileController.SecondsPerRefill);
		}
		
		if (ProfileController.Hearts < ProfileController.MaxHearts)
		{
			AddTimer(Tick, 1.0f);
			// Tick also runs right away, so the label is filled without waiting for the first
			// timer second.
			Tick();
		}
		SetCurrentHearts();
	}

	private void SetCurrentHearts()
	{
		for (int i = 0; i < heartIcons.Length; i++)
		{
			HeartIcon heart = heartIcons[i];
			if (ProfileController.Hearts > i)
			{
				heart.SetToFull();
			}
			else
			{
				heart.SetToEmpty();
			}
		}
	}
	private void Tick()
	{
		long difference = ProfileController.RefillMarkedTime - (System.DateTime.UtcNow.Ticks + ProfileController.HeartTimeAdjuster);
		// A mark of zero means no pending refill time, so a heart is granted at once.
		if (ProfileController.RefillMarkedTime == 0)
		{
			difference = 0;
		}
		if (difference <= 0)
		{
			difference = 0;
			
			ProfileController.GainHeart();
			RefillHeart();
			
			if (ProfileController.Hearts == ProfileController.MaxHearts)
			{
				refillLabel.text = string.Empty;
				RemoveAllTimers();
			}
		}
		else
		{
			// Only the minutes and seconds parts are used, so hours don't appear. For example, 7
			// minutes 5 seconds shows "07:05", and 12 minutes 0 seconds shows "12:00".
			string min = System.TimeSpan.FromTicks(difference).Minutes + "";
			string sec = System.TimeSpan.FromTicks(difference).Seconds + "";
			
			min = (int.Parse(min) < 10 && int.Parse(min) > 0) ? "0" + min : min;
			sec = (int.Parse(sec) < 10 && int.Parse(sec) > 0) ? "0" + sec : sec;
			
			if (min == "0")
			{
				min = "00";
			}
			if (sec == "0")
			{
				sec = "00";
			}
			refillLabel.text = "Refill in " + min + ":" + sec;
		}
	}
	
	private void RefillHeart()
	{
		for (int i = 0; i < heartIcons.Length; i++)
		{
			HeartIcon heart = heartIcons[i];
			if (ProfileController.Hearts > i)
			{
				heart.Refill();
				// Data is saved once for each full icon in the loop.
				DataController.SaveAllData();
			}
		}
	}
	
	private void BuyHearts()
	{
		if (ProfileController.Hearts == ProfileController.MaxHearts)
		{
			UIController.ShowSingleClose("PILOTS READY", "Lives are fully restored. All Gemini Pilots standby for action!");
			return;
		}
		UIController.ShowPopupBuyHeart();
	}
	
	private void RestoreHearts()
	{
		ProfileController.RestoreHeart();
		for (int i = 0; i < heartIcons.Length; i++)
		{
			HeartIcon heart = heartIcons[i];
			// Every icon still empty turns full and flashes, whatever the heart count is after
			// RestoreHeart.
			heart.Refill();
		}
	}
}
