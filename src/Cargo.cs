using UnityEngine;

// A cargo pod that floats down the screen; touching it with the player's ship collects it.
public class Cargo : KJSpriteBehavior
{
	private const float FloatSpeed = -50f;

	private const float ReachSq = 40f * 40f;

	public void Deploy()
	{
		transform.position = new Vector3(Random.Range(-200f, 200f), 300f, 0f);
		AddTimer(Run, 0f, 0);
	}

	private void Run()
	{
		transform.Translate(new Vector3(0f, FloatSpeed * DeltaTime, 0f));
		HumanUnit player = GameController.PlayerUnit;
		if (player.IsAlive && KJMath.DistanceSquared2d(gameObject, player.gameObject) < ReachSq)
		{
			ProfileController.hasCollectedCargo = true;
			Deactivate();
		}
		else if (transform.position.y < -300f)
		{
			Deactivate();
		}
	}
}
