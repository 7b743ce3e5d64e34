/*
 * A floating combat text that rises 40 units a second, then deactivates after 0.8 s of its time. A
 * critical hit shows at 1.5 times scale.
 */
using UnityEngine;

public class CombatPopup : KJBehavior
{
	public enum Type
	{
		White,
		Yellow,
		Red,
		Green
	}

	public string text;
	public Type type;
	private float timeLeft;

	public void Deploy(Vector3 position, string text, Type type, bool isCritical = false)
	{
		this.text = text;
		this.type = type;
		timeLeft = 0.8f;
		transform.position = position;
		transform.localScale = Vector3.one * (isCritical ? 1.5f : 1f);
		AddTimer(Run, 0, 0);
	}

	private void Run()
	{
		transform.Translate(new Vector3(0, 40f * DeltaTime, 0));
		timeLeft -= DeltaTime;
		if (timeLeft <= 0)
			Deactivate();
	}
}
