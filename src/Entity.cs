/*
 * Base for game units: position, team, stats, weapon, beam and effect emitters, with life
 * accessors, healing capped at the maximum and damage floored at zero. On deactivation it stops
 * every Weapon on the object, ends the beam and terminates the emitters before the pool handling
 * of KJBehavior.
 */
using UnityEngine;

public class Entity : KJSpriteBehavior
{
	public enum DamageType
	{
		Normal,
		Mine,
		Burn
	}

	public enum Team
	{
		Human,
		Enemy
	}

	public Stats stats = new Stats();
	public float x, y;
	public Weapon weapon;
	public Beam beam;
	public KJEmitter emitter, buffEmitter;
	public Team team;
	public float faceDirection, targetTravelDirection;
	public bool isLockingOn, isBeamLock;

	public virtual float WeaponDirection
	{
		get { return faceDirection; }
	}

	public float LifePercent
	{
		get { return stats.LifePercent; }
	}

	public virtual bool IsAlive
	{
		get { return stats.lifePoints > 0; }
	}

	public virtual void Deploy()
	{
		isLockingOn = false;
		transform.position = new Vector3(x, y, 0);
	}

	public virtual void Heal(float life)
	{
		// e.g. 90 of 100 healed by 20 becomes 100.
		stats.lifePoints = Mathf.Min(stats.lifePointsMax, stats.lifePoints + life);
	}

	public virtual void TakeDamage(float damage, DamageType damageType = DamageType.Normal, bool isCriticalDamage = false, bool instantDeath = false, bool ignoreArmor = false)
	{
		// This base version ignores the type, critical, instant-death and armor flags.
		stats.lifePoints = Mathf.Max(0, stats.lifePoints - damage);
	}

	public virtual void TerminateEffects()
	{
		if (emitter != null)
		{
			emitter.Terminate();
			// Nulled so a later call does not terminate the same emitter again.
			emitter = null;
		}
		if (buffEmitter != null)
		{
			buffEmitter.Terminate();
			buffEmitter = null;
		}
	}

	protected override void OnDeactivate()
	{
		// weapon timers would resume when the pool hands the object out again
		foreach (Weapon w in GetComponents<Weapon>())
			w.StopShooting();
		if (beam != null)
			beam.TerminateBeam();
		TerminateEffects();
		base.OnDeactivate();
	}
}
