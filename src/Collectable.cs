using UnityEngine;

// A pickup that falls down the screen and is collected when the player's ship reaches it.
public class Collectable : KJSpriteBehavior
{
	public enum Type
	{
		Gem,
		Green,
		Yellow,
		Medic
	}

	private const float FallSpeed = -150f;

	private const float ReachSq = 40f * 40f;

	// Share of the player's maximum life that a medic pickup restores.
	private const float MedicShare = 0.3f;

	public Type type;

	private float wait;

	// Placed at x, y. An immediate pickup falls at once; otherwise it hangs there for half a
	// second first.
	public void Deploy(Type type, float x, float y, bool immediate)
	{
		this.type = type;
		sprite.SetSprite(type.ToString());
		transform.position = new Vector3(x, y, 0f);
		wait = immediate ? 0f : 0.5f;
		AddTimer(Run, 0f, 0);
	}

	private void Run()
	{
		if (wait > 0f)
		{
			wait -= DeltaTime;
			return;
		}
		transform.Translate(new Vector3(0f, FallSpeed * DeltaTime, 0f));
		HumanUnit player = GameController.PlayerUnit;
		if (player.IsAlive && KJMath.DistanceSquared2d(gameObject, player.gameObject) < ReachSq)
		{
			Collect(player);
		}
		else if (transform.position.y < -300f)
		{
			Deactivate();
		}
	}

	private void Collect(HumanUnit player)
	{
		switch (type)
		{
		case Type.Gem:
			ProfileController.Gems += 1;
			break;
		case Type.Medic:
			player.Heal(player.stats.lifePointsMax * MedicShare);
			break;
		default:
			player.GainReactor(type);
			break;
		}
		Deactivate();
	}
}
