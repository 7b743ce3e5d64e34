/*
 * Moves a mine that spins and drifts each tick after Deploy, and blows up once the player comes
 * within 20 units. Deploy sets speed and damage and starts the Run timer. Run moves the mine and
 * calls CheckForHit, which calls FuseExplode. FuseExplode hurts the player, the ally and each
 * enemy within 120 units, then deactivates the mine.
 */
using UnityEngine;

public class Mine : KJSpriteBehavior 
{
    private Vector2 speed;
    private float damage = 15f;
	private float timeGap = 1f;
	private float damageFactor = 1f;
    private Vector2 randomVelocity;

	private bool isFusing;
	private static Color mineFlash = new Color(0.9f, 0.15f, 0.03f, 1f);
	/// <summary>
	/// Squared trigger radius: 400 means the player must come within 20 units.
	/// </summary>
	private const int hitRangeSq = 400;
	private const int fuseRangeSq = 20*20;
	/// <summary>
	/// Squared blast radius of 120 units, compared against squared distances.
	/// </summary>
	private const int blastRangeSq = 120 * 120;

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

    public void Deploy(Vector3 position, float speedX, float speedY, float timeGap = 1f, float damageFactor = 1f)
    {
        TutorialData.Deploy(11, null);
        this.timeGap = timeGap;
        this.damageFactor = damageFactor;
        isFusing = false;
        // Damage grows with the sector level as 5 plus 1.7 times the level value, so a value of 10
        // gives 22, cut to 15.4 in a BrutalMine wave.
        damage = 5f + (Stats.NGVForLevel(ProfileController.SectorLevel) * 1.7f);
        if(WaveController.type == WaveController.Type.BrutalMine) damage *= 0.7f;
        RotationByRadians = 0;
		transform.position = position;
		speed = new Vector2(speedX, speedY);
		spriteAnimator.Play("MineOff");
		// Run is registered as a timer with zero delay, so movement and hit checks begin at once.
		AddTimer(Run, 0f, 0);
	}
	
	private void Run()
	{
		RotationByRadians += 1 * DeltaTime;
		transform.Translate(speed * DeltaTime);
		// Below y = -300 the mine is removed without exploding.
		if(transform.position.y < -300)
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
                FuseExplode();
            }
        }
	}
	
	private void StartFuse()
	{
        KJCanary.PlaySoundEffect("MineOn", false);
        AddFlash(FlashOn, FlashOff, 0.1f, 0, null);
		AddTimer(FuseExplode, timeGap, 1);
		spriteAnimator.Play("MineOn");
		isFusing = true;
	}
	
	private void FuseExplode()
	{
        KJCanary.PlaySoundEffect("MineBoom", false);
        float distSq = KJMath.DistanceSquared2d(this.gameObject, GameController.PlayerUnit.gameObject);
        if (distSq < blastRangeSq)
		{
			GameController.PlayerUnit.TakeDamage(damage, Entity.DamageType.Mine, true);
			GameController.Singleton.BigShakeScreen();
		}
		if (GameController.AllyUnit != null && GameController.AllyUnit.IsAlive)
		{
            distSq = KJMath.DistanceSquared2d(this.gameObject, GameController.AllyUnit.gameObject);
            if (distSq < blastRangeSq)
            {
                GameController.AllyUnit.TakeDamage(damage, Entity.DamageType.Mine, true);
            }
		}

        // Iterates backward and re-checks Count so the index stays valid if damage removes enemies
        // from allActive during the loop.
        for (int i = EnemyUnit.allActive.Count - 1; i > -1; i--)
        {
            if (i >= EnemyUnit.allActive.Count) continue;
            Unit u = EnemyUnit.allActive[i];
            distSq = KJMath.DistanceSquared2d(this.gameObject, u.gameObject);
            if (distSq < blastRangeSq)
            {
                // Push strength falls off linearly with squared distance: at 60 units distSq is
                // 3600, giving 1 - 3600/14400 = 0.75.
                u.ExternalBlast(KJMath.DirectionFromPosition(this.gameObject.transform.position, u.transform.position), 1f * (1f - distSq / blastRangeSq));
		        u.TakeDamage(damage * 1.5f * damageFactor, Entity.DamageType.Mine, true);
            }
        }
	
        
		EffectController.MineExplosionAt(transform.position);
		spriteAnimator.Stop();
        Deactivate();
	}
	
	private void FlashOn()
    {
        sprite.color = mineFlash;
	}

	private void FlashOff()
	{
		sprite.color = Color.black;
	}
		
}
