/*
 * Builds the shared weapon templates once, in the static constructor, as Weapon components on a
 * single inactive object that is kept across scene loads. Weapon.CopyDataFrom can copy their
 * numbers onto a live weapon.
 */
using UnityEngine;

public static class WeaponPattern
{
	public static readonly Weapon M_BlueLaserScatter, M_BlueMissile, M_GreenLaserScatter, Player, Enemy, Elite, Turret;

	static WeaponPattern()
	{
		// templates only: an inactive object never runs their timers
		GameObject holder = new GameObject("WeaponPattern");
		holder.SetActive(false);
		Object.DontDestroyOnLoad(holder);
		M_BlueLaserScatter = Make(holder, "LaserBlue", 4f, 500f, 5, 0.8f, 0f);
		M_BlueMissile = Make(holder, "MissileBlue", 3f, 350f, 2, 0.3f, 0f);
		M_BlueMissile.stunTime = 1.5f;
		M_GreenLaserScatter = Make(holder, "LaserGreen", 4f, 500f, 5, 0.8f, 0f);
		Player = Make(holder, "BulletPlayer", 0.15f, 700f, 1, 0f, 1f);
		Enemy = Make(holder, "BulletEnemy", 1.5f, 250f, 1, 0f, 1f);
		Elite = Make(holder, "BulletElite", 0.8f, 300f, 3, 0.5f, 1f);
		Turret = Make(holder, "BulletEnemy", 0.6f, 250f, 1, 0f, 1f);
	}

	/// <summary>
	/// The arguments are, in order, fire gap, speed, shots, spread and damage factor. For example,
	/// Elite fires 3 shots per gap of 0.8 at speed 300 over a 0.5 spread.
	/// </summary>
	private static Weapon Make(GameObject holder, string projectileName, float fireGap, float speed, int shots, float spread, float damage)
	{
		Weapon w = holder.AddComponent<Weapon>();
		w.projectileName = projectileName;
		w.fireGap = fireGap;
		w.speed = speed;
		w.shots = shots;
		w.spread = spread;
		w.damage = damage;
		return w;
	}
}
