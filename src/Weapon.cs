/*
 * Fires projectiles for an owner Entity through a KJBehavior timer: StartShooting schedules Fire
 * after fireGap, and StopShooting removes it. Fire spreads the shots around direction and deploys
 * each one from the pool with power taken from the owner's stats. Deploy has to set owner before
 * Fire runs.
 */
using UnityEngine;

public class Weapon : KJBehavior
{
	// damage is a factor on the owner's stats.damage; staticDamage is added as it is
	public float damage = 1f, staticDamage, direction, fireGap = 1f, speed = 300f, spread, stunTime;
	public bool isModule, isShooting;
	public string projectileName = "Bullet";
	public int shots = 1;
	public Entity owner;

	public void Deploy(Entity owner)
	{
		this.owner = owner != null ? owner : GetComponent<Entity>();
	}

	public void CopyDataFrom(Weapon template)
	{
		damage = template.damage;
		staticDamage = template.staticDamage;
		fireGap = template.fireGap;
		speed = template.speed;
		shots = template.shots;
		spread = template.spread;
		stunTime = template.stunTime;
		projectileName = template.projectileName;
	}

	public void StartShooting()
	{
		// a module's weapon fires only through its module
		if (isModule)
			return;
		isShooting = true;
		AddTimer(Fire, fireGap);
	}

	public void StopShooting()
	{
		isShooting = false;
		RemoveTimerOrFlash(Fire);
	}

	public void Terminate()
	{
		StopShooting();
	}

	public void Fire()
	{
		float power = owner.stats.damage * damage + staticDamage;
		for (int i = 0; i < shots; i++)
		{
			// Shots fan evenly across the spread. For example, three shots with spread 0.6 around
			// 0 give offsets -0.5, 0 and 0.5, so the directions are -0.3, 0 and 0.3.
			float dir = (shots > 1) ? direction + spread * (i / (shots - 1f) - 0.5f) : direction;
			KJActivePool.GetNewOf<Projectile>("Projectile").Deploy(this, dir, power);
		}
	}
}
