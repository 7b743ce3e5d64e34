/*
 * Moves a falling rock that spins and deals contact damage. Deploy picks one of five sprites, can
 * attach a tail emitter, sets damage and starts the Run timer. Run moves the rock each tick and
 * removes it below y = -300. CheckForHit damages the player or the ally on contact within 22 units
 * and deactivates the rock. OnDeactivate ends the tail emitter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rock : KJSpriteBehavior
{
	private Vector2 speed;
	private float damage;
	private float timeGap = 1f;
	private Vector2 randomVelocity;

	private bool isFusing;

	private const int hitRangeSq = 22 * 22;
	private const int blastRangeSq = 120 * 120;

	private static List<Rock> _allActive;
    public static List<Rock> allActive
    {
        get
        {
            if (_allActive == null)
                _allActive = new List<Rock>();
            return _allActive;
        }
    }

	private tk2dSpriteAnimator _spriteAnimator;
	private tk2dSpriteAnimator spriteAnimator
	{
		get
		{
			if (_spriteAnimator == null) 
			{
				_spriteAnimator = GetComponent<tk2dSpriteAnimator>();
			}
			return _spriteAnimator;
		}
	}

    private KJEmitter emitter;

	public void Deploy(Vector3 position, float speedX, float speedY, float timeGap = 1f, bool hasTail = true)
	{
        // Random.Range with int arguments excludes the upper bound, so this picks Rock1 through
        // Rock5.
        sprite.SetSprite("Rock" + Random.Range(1, 6));

        // Ends any tail left from an earlier deployment, whether or not a new one is wanted.
        if (emitter != null)
        {
            emitter.Terminate();
        }
        if (hasTail)
        {
            emitter = KJActivePool.GetNewOf<KJEmitter>("KJEmitter");
            emitter.CopyFromModel(EffectController.Singleton.rockTail);
            emitter.SetObjectLink(gameObject);
            emitter.Deploy();
        }

		TutorialData.Deploy(12, null);
		this.timeGap = timeGap;
		isFusing = false;
		// Rocks hit harder than mines per level: 5 plus 3 times the level value, so a value of 10
		// gives 35, halved to 17.5 in a BrutalRock wave.
		damage = 5f + Stats.NGVForLevel(ProfileController.SectorLevel) * 3f;
        if (WaveController.type == WaveController.Type.BrutalRock) damage *= 0.5f;
		RotationByRadians = 0;
		transform.position = position;
		speed = new Vector2(speedX, speedY);
		AddTimer(Run, 0f, 0);
	}
    protected override void OnDeactivate()
    {
        if (emitter != null)
        {
            emitter.Terminate();
            // Cleared so a later Deploy or deactivation does not terminate the same emitter again.
            emitter = null;
        }
        base.OnDeactivate();
    }

	private void Run()
	{
		RotationByRadians += 1 * DeltaTime;
		transform.Translate(speed * DeltaTime);
		if (transform.position.y < -300)
		{
			Deactivate();
			return;
		}
		CheckForHit();
	}

	private void CheckForHit()
	{
        if (GameController.PlayerUnit.IsAlive)
        {
            float distSq = KJMath.DistanceSquared2d(this.gameObject, GameController.PlayerUnit.gameObject);
            if (distSq < hitRangeSq)
            {
                KJCanary.PlaySoundEffect("Rock", transform.position, false);
                GameController.PlayerUnit.TakeDamage(damage, Entity.DamageType.Mine, true);
                GameController.Singleton.BigShakeScreen();
                EffectController.MineExplosionAt(transform.position);
                Deactivate();
                // Returning here means a rock hits at most one target, and the ally is checked
                // only when the player was not hit.
                return;
            }
        }

        if (GameController.AllyUnit != null && GameController.AllyUnit.IsAlive)
        {
            float distSq = KJMath.DistanceSquared2d(this.gameObject, GameController.AllyUnit.gameObject);
            if (distSq < hitRangeSq)
            {
                KJCanary.PlaySoundEffect("Rock", transform.position, false);
                GameController.AllyUnit.TakeDamage(damage, Entity.DamageType.Mine, true);
                EffectController.MineExplosionAt(transform.position);
                Deactivate();
            }
        }
	}

}
