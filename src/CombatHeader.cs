using UnityEngine;

// The battle's banner ("WARNING! / BOSS INCOMING"): shows, then calls back after 2.5 s of UI time.
public class CombatHeader : KJBehavior
{
	public enum ColorType { White, Red }

	private const float ShowTime = 2.5f;

	public UILabel titleLabel;
	public UILabel subLabel;

	private KJTime.TimeDelegate onDone;
	private bool keep;

	private void Awake()
	{
		TimeSpaceType = KJTime.SpaceType.UI;
	}

	// keep leaves the header up after the callback.
	public void Deploy(string title, string sub, KJTime.TimeDelegate onDone, bool keep, ColorType color)
	{
		gameObject.SetActive(true);
		titleLabel.text = title;
		subLabel.text = sub;
		titleLabel.color = color == ColorType.Red ? new Color(1f, 0.3f, 0.3f, 1f) : Color.white;
		this.onDone = onDone;
		this.keep = keep;
		AddTimer(OnShown, ShowTime, 1);
	}

	private void OnShown()
	{
		if (!keep)
		{
			gameObject.SetActive(false);
		}
		if (onDone != null)
		{
			onDone();
		}
	}
}
