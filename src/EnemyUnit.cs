/*
 * Spawns and runs enemy ships from pooled objects as a normal or elite wave member, as the rival
 * built from a profile, or as the sector boss. Each deploy path calls Begin, which places the
 * unit, installs stats and weapon, adds it to allActive, counts it for the wave and schedules
 * RunUnit every tick. The path then sets sprite, modules and timers and starts shooting. Explode
 * counts a kill and wins the game when the boss or rival dies, and OnDeactivate takes the unit out
 * of allActive.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyUnit : Unit
{
	public static List<EnemyUnit> allActive = new List<EnemyUnit>();
	public Squad squad;
	public bool isSectorBoss;
	private float cruiseSpeed;
	private const float holdY = 150f;

	public void DeployAsNormal(Vector2 point, EnemyPattern pattern, bool isElite, bool isBurstable, bool isRival)
	{
		// Elites get 8x life and 1.5x damage; e.g. Standard as an elite at level factor 2: life
		// 3*2*8 = 48, damage 0.5*2*1.5 = 1.5.
		Begin(point, StatsFor(pattern, isElite ? 8f : 1f, isElite ? 1.5f : 1f), pattern.weapon, pattern.speed, isElite, isRival);
		sprite.SetSprite(pattern.spriteName);
		// elites carry a beam shield module (the pattern's, else the plain elite one)
		if (isElite)
			AddModule(pattern.moduleId != 0 ? pattern.moduleId : 8, WaveController.Level, 1f);
		if (isBurstable)
			AddTimer(BurstSubSquad, 6f);
		StartShooting();
	}

	public void DeployAsRival()
	{
		RivalProfile rival = ProfileController.Rival;
		// Starts at a random x from -150 to 149 near the top of the screen.
		Begin(new Vector2(Random.Range(-150, 150), 300f), rival.stats.Clone(), WeaponPattern.Player, EnemyPattern.Standard.speed, true, true);
		// Set after Begin, which clears it.
		isSocial = true;
		GetComponent<tk2dSpriteAnimator>().Play(ItemPattern.ShipList[rival.shipId].shipClip);
		AddModule(1, WaveController.Level, 1f);
		foreach (ItemBasic item in rival.equipList)
			if (item != null && item.moduleId != 0)
				AddModule(item.moduleId, item.level, item.modulePower);
		StartShooting();
	}

	public void DeployAsBoss()
	{
		EnemyPattern pattern = EnemyPattern.Boss;
		Begin(new Vector2(0, 320f), StatsFor(pattern, 1f, 1f), pattern.weapon, pattern.speed, true, false);
		sprite.SetSprite(pattern.spriteName);
		// Set after Begin, which clears it.
		isSectorBoss = true;
		AddModule(pattern.moduleId, WaveController.Level, 1f);
		AddTimer(BurstBossSquad, 10f);
		StartShooting();
	}

	private static Stats StatsFor(EnemyPattern pattern, float lifeFactor, float damageFactor)
	{
		// Armor gets neither factor; speed is left to Begin.
		float ngv = Stats.NGVForLevel(WaveController.Level);
		Stats s = new Stats();
		s.life = pattern.life * ngv * lifeFactor;
		s.damage = pattern.damage * ngv * damageFactor;
		s.armor = pattern.armor * ngv;
		return s;
	}

	private void Begin(Vector2 point, Stats newStats, Weapon template, float speed, bool isElite, bool isRival)
	{
		x = point.x;
		y = point.y;
		Deploy();
		team = Team.Enemy;
		stats = newStats;
		// The unit starts at full life.
		stats.lifePoints = stats.lifePointsMax = stats.life;
		this.isElite = isElite;
		this.isRival = isRival;
		isSectorBoss = isSocial = false;
		cruiseSpeed = this.speed = speed;
		// The weapon component stays on the object across pool reuses and is only reloaded from
		// the template.
		if (weapon == null)
			weapon = gameObject.AddComponent<Weapon>();
		weapon.CopyDataFrom(template);
		weapon.Deploy(this);
		// Angle pi points opposite the player's facing of 0, down the screen.
		SetTargetDirection(Mathf.PI, true);
		allActive.Add(this);
		if (isElite)
			UpdateEliteBar();
		WaveController.allEnemy++;
		// Interval 0 and repeats 0: RunUnit runs each tick until deactivation removes the timers.
		AddTimer(RunUnit, 0, 0);
	}

	private void RunUnit()
	{
		travelDirection = ConvergeAngleTo(travelDirection, targetTravelDirection, 0.05f);
		// stun and void bleed speed off in Run; elites stop to fight once on screen
		if (!buffStun.IsActive && !buffVoid.IsActive)
			speed = (isElite && y < holdY) ? 0 : cruiseSpeed;
		Run();
		// Run may deactivate the unit; the bounds check is skipped then.
		if (!isActive)
			return;
		// leaving the screen is no kill
		if (y < -300 || (y > 400 && velocityY > 1) || (x > 380 && velocityX > 1) || (x < -380 && velocityX < -1))
			Deactivate();
	}

	private void BurstSubSquad()
	{
		// Random.Range(0, 2) gives 0 or 1, so the side passed is -1 or 1.
		WaveController.BurstSpawnSubSquad(Random.Range(0, 2) * 2 - 1);
	}

	private void BurstBossSquad()
	{
		WaveController.BurstSpawnBossSquad(Random.Range(0, 2) * 2 - 1);
	}

	protected override void Explode()
	{
		if (!isActive)
		{
			base.Explode();
			return;
		}
		// an elite goes down in a few bursts before the real explosion
		if (isElite && !isEliteCanExplode)
		{
			if (!hasBeenExploded)
			{
				// Further Explode calls during the sequence do nothing.
				hasBeenExploded = true;
				StopWeapons();
				// Five bursts 0.15 s apart, then the real explosion at 0.9 s.
				AddTimer(ExplodeBurst, 0.15f, 5);
				AddTimer(EliteActualExplode, 0.9f, 1);
			}
			return;
		}
		// Counted only on a real death, not when the unit leaves the screen; GameController passes
		// this count with allEnemy to the gem reward.
		WaveController.allEnemyDie++;
		base.Explode();
		if (isSectorBoss || isSocial)
			GameController.WinGame();
	}

	protected override void OnDeactivate()
	{
		// Keeps allActive to deployed units, whether they died or left the screen.
		allActive.Remove(this);
		base.OnDeactivate();
	}
}
