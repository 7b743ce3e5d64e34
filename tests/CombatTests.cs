/*
 * Tests combat rules by placing pooled units, advancing the simulated clock and checking the
 * results. Each fact starts from LifeLostToHit, Quiet or Play.Fresh. Units come from KJActivePool
 * and are moved forward with Host.Frame, Run or RunSeconds. The checks read life points and use
 * All to find the active popups, emitters and projectiles. Within a fact the steps must run in the
 * order written, because later checks compare against life or counts taken earlier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using static BattleTests;

public class CombatTests
{
	/// <summary>
	/// Returns how much of a 40-point hit the player's ship loses with the given module equipped,
	/// or with none when moduleId is 0, as before minus after.
	/// </summary>
	static float LifeLostToHit(int moduleId)
	{
		Play.Fresh();
		if (moduleId != 0)
			Play.Equip(moduleId);
		HumanUnit unit = KJActivePool.GetNewOf<HumanUnit>("PlayerUnit");
		unit.DeployAsPlayer();
		// Shooting is started and one frame run before the hit, so anything done at the start of
		// shooting is in place when the damage lands.
		unit.StartShooting();
		Host.Frame();
		float before = unit.stats.lifePoints;
		unit.TakeDamage(40f);
		return before - unit.stats.lifePoints;
	}

	// A battle with no waves: sector 1's first sub-sector without its wave timer.
	static HumanUnit Quiet(params int[] modules)
	{
		HumanUnit p = Battle(1, 1, false, modules);
		// This has to follow Battle, which is what scheduled the wave run, so that only enemies
		// the test deploys take part.
		KJTime.Remove(WaveController.Run);
		return p;
	}

	static EnemyUnit Enemy(float x, float y, bool elite = false)
	{
		EnemyUnit e = KJActivePool.GetNewOf<EnemyUnit>("EnemyUnit");
		e.DeployAsNormal(new Vector2(x, y), EnemyPattern.Standard, elite, false, false);
		return e;
	}

	/// <summary>
	/// All skips inactive objects, so popups that have already been pooled away do not count.
	/// </summary>
	static bool Popup(CombatPopup.Type type) => All<CombatPopup>().Any(c => c.type == type);

	[Fact]
	public void HitsFollowArmourFloorShieldsAndPopupColours()
	{
		HumanUnit p = Quiet();
		EnemyUnit e = Enemy(0f, 100f);
		e.stats.lifePoints = 1000f;
		e.stats.armor = 100f;
		e.TakeDamage(200f);
		// With 100 armour, the 200 hit is expected to cost between 78 and 102 life, a band rather
		// than one exact armour result.
		Assert.InRange(1000f - e.stats.lifePoints, 78f, 102f);
		float life = e.stats.lifePoints;
		e.TakeDamage(0.01f);
		// A 0.01 hit still costs exactly 1 life, the floor that damage never goes below.
		Assert.Equal(life - 1f, e.stats.lifePoints);
		Assert.True(Popup(CombatPopup.Type.Yellow) && !Popup(CombatPopup.Type.Red));
		e.ApplyShield(1f, 5f);
		int popups = All<CombatPopup>().Count(), effects = All<KJEmitter>().Count();
		e.TakeDamage(200f);
		Assert.Equal(life - 1f, e.stats.lifePoints);
		// Under the shield the 200 hit costs no life and adds no popup, only one more emitter.
		Assert.Equal((popups, effects + 1), (All<CombatPopup>().Count(), All<KJEmitter>().Count()));
		p.TakeDamage(5f);
		Assert.True(Popup(CombatPopup.Type.Red));
		p.stats.lifePoints = 50f;
		p.Heal(0.2f);
		p.Heal(2.9f);
		// From 50 life, heals of 0.2 and 2.9 together give exactly 53, 3 whole points.
		Assert.Equal(53f, p.stats.lifePoints);
		Assert.True(Popup(CombatPopup.Type.Green));
		p.stats.lifePoints = 0f;
		p.Heal(10f);
		// A unit at 0 life is not healed.
		Assert.Equal(0f, p.stats.lifePoints);
	}

	// One blast a frame (15% of max life, through armour, pushing away); a unit at 0 life explodes
	// with a non-elite it touches, else after its flare; burn ticks through armour; stun slows;
	// turns take the short way round; the boss bar sums the elites' life.
	[Fact]
	public void UnitRulesForExplosionsCriticalBuffsAndTurns()
	{
		Quiet();
		EnemyUnit a = Enemy(0f, 0f), b = Enemy(60f, 0f), c = Enemy(-60f, 0f), far = Enemy(200f, 200f);
		float blast = a.stats.lifePointsMax * 0.15f;
		// The armour of 1e4 on b shows that the blast's damage goes through armour.
		b.stats.armor = 1e4f;
		a.TakeDamage(1e6f, instantDeath: true);
		// A second death at the same point in the same frame; b's loss is checked against a single
		// blast below.
		Enemy(0f, 0f).TakeDamage(1e6f, instantDeath: true);
		float lost = b.stats.lifePointsMax - b.stats.lifePoints;
		Assert.InRange(lost, blast - 2f, blast + 1f);
		// far, at (200, 200), is out of the blast's reach.
		Assert.Equal(far.stats.lifePointsMax, far.stats.lifePoints);
		Host.Run(5);
		// After 5 frames b and c have been pushed outward from x = 60 and x = -60.
		Assert.True(b.x > 63f && c.x < -63f);
		Enemy(0f, b.y).TakeDamage(1e6f, instantDeath: true);
		// A blast in a later frame hits b again, so its loss grows by more than 2.
		Assert.True(b.stats.lifePointsMax - b.stats.lifePoints > lost + 2f);
		EnemyUnit d = Enemy(0f, 150f), e = Enemy(0f, 150f), g = Enemy(-200f, 150f);
		d.TakeDamage(1e6f);
		// Without instantDeath, lethal damage leaves d counted as alive at 0 life.
		Assert.True(d.IsAlive && d.stats.lifePoints == 0f);
		g.TakeDamage(1e6f);
		Host.Frame();
		// d touches e at the same point, so both are gone one frame later.
		Assert.False(d.isActive || e.isActive);
		Host.RunSeconds(1.2f);
		Assert.True(g.isActive);
		Host.RunSeconds(0.3f);
		// g touches nothing, so it is still active at 1.2 s and gone by 1.5 s.
		Assert.False(g.isActive);
		EnemyUnit h = Enemy(200f, 100f), s = Enemy(-200f, 250f), t = Enemy(0f, -200f);
		h.stats.armor = 1e4f;
		h.stats.lifePoints = 1000f;
		h.ApplyBurn(20f, 1f);
		s.ApplyStun(1f, 2f);
		t.SetTargetDirection(0.3f, true);
		// The second heading is 0.6 rad from the first across 0 but about 5.7 rad the other way;
		// the check on t.y below depends on the way it turns.
		t.SetTargetDirection(2f * Mathf.PI - 0.3f);
		Host.RunSeconds(1f);
		Assert.True(1000f - h.stats.lifePoints > 30f);
		// Stunned, s has dropped less than 45 from y = 250 in one second.
		Assert.True(s.y > 205f && t.y > -200f);
		EnemyUnit x = Enemy(100f, 100f, true), y = Enemy(-100f, 100f, true);
		x.stats.lifePoints = 300f;
		x.TakeDamage(1f);
		// The label is expected to read 300 plus y's life, with no decimals.
		Assert.Equal((300f + y.stats.lifePoints).ToString("F0"), All<UIController>().First().enemyBarLabel.text);
	}

	/// <summary>
	/// Counts active projectiles by sprite name, to tell which module fired.
	/// </summary>
	static int Shots(string name) => All<Projectile>().Count(x => x.sprite.CurrentSpriteName == name);

	// The beam shields shield each start of shooting; the scatters and the missile fire their own
	// static damage on their cooldowns while shooting; Regen shields every 3 s; Conah keeps the ship
	// at 1 life under a 12 s shield, then cools down.
	[Fact]
	public void ModulesShieldFireOnCooldownAndSaveTheShip()
	{
		foreach (int id in new[] { 2, 3, 4, 5, 6, 7, 8 })
			Assert.Equal(0f, LifeLostToHit(id));
		Assert.True(LifeLostToHit(0) > 0f);
		HumanUnit p = Quiet(9, 11);
		EnemyUnit e = Enemy(0f, 120f), r = Enemy(-200f, 250f);
		e.stats.lifePoints = r.stats.lifePoints = 1000f;
		r.AddModule(1, 1f, 1f);
		r.TakeDamage(50f);
		float regen = r.stats.lifePoints;
		// Huge player damage shows that module shots do fixed damage, because e only loses tens of
		// points.
		p.stats.damage = 1e6f;
		p.StartShooting();
		p.weapon.StopShooting();
		Host.RunSeconds(2.9f);
		// Nothing has fired and e is not stunned by 2.9 s.
		Assert.False(Shots("MissileBlue") > 0 || e.IsStunned);
		Host.RunSeconds(0.3f);
		r.TakeDamage(50f);
		Assert.Equal(regen, r.stats.lifePoints);
		// By 3.2 s the second 50 hit left r's life unchanged, e is stunned and there is no
		// LaserGreen shot.
		Assert.True(e.IsStunned && Shots("LaserGreen") == 0);
		float missiles = e.stats.lifePoints;
		Host.RunSeconds(1f);
		Assert.InRange(e.stats.lifePoints, 800f, missiles - 20f);
		// The first volley leaves e between 900 and 990, and the next second takes at least 20
		// more.
		Assert.InRange(missiles, 900f, 990f);
		ProfileController.EquipShip(ItemPattern.ShipList[2]);
		p.Revive();
		// Ship 2 revived gives max life 1.1 times the profile's final life.
		Assert.Equal(ProfileController.Singleton.finalStats.life * 1.1f, p.stats.lifePointsMax, 3);
		p.TakeDamage(1e6f);
		p.TakeDamage(1e6f);
		// The first lethal hit is held at 1 life and the second lands under the shield.
		Assert.Equal(1f, p.stats.lifePoints);
		Host.RunSeconds(12.5f);
		p.TakeDamage(1e6f);
		// After 12.5 s the shield is over and the save is cooling down, so a lethal hit ends at 0.
		Assert.Equal(0f, p.stats.lifePoints);
	}

	[Fact]
	public void RewardTypeFollowsLifeAndPickupsAreCollectedOnTouch()
	{
		HumanUnit p = Quiet();
		for (int i = 0; i < 20; i++)
			RewardController.SpawnRewards(1f);
		Assert.DoesNotContain(All<Collectable>(), c => c.type == Collectable.Type.Medic);
		Assert.Contains(All<Collectable>(), c => c.type == Collectable.Type.Green);
		// At full life, 20 spawns give Green and Gem pickups but no Medic, with a gem at y = 500.
		Assert.Contains(All<Collectable>(), c => c.type == Collectable.Type.Gem && c.transform.position.y == 500f);
		p.stats.lifePoints = 40f;
		for (int i = 0; i < 20; i++)
			RewardController.SpawnRewards(1f);
		Vector3 medic = All<Collectable>().First(c => c.type == Collectable.Type.Medic).transform.position;
		// At 40 life a Medic appears, and some pickup lies exactly 50 from it.
		Assert.Contains(All<Collectable>(), c => Mathf.Abs(Vector3.Distance(c.transform.position, medic) - 50f) < 0.01f);
		Host.Frame();
		int gems = ProfileController.Gems;
		KJActivePool.GetNewOf<Collectable>("Collectable").Deploy(Collectable.Type.Gem, p.x, p.y, true);
		KJActivePool.GetNewOf<Collectable>("Collectable").Deploy(Collectable.Type.Medic, p.x, p.y, true);
		Host.Frame();
		Assert.Equal(gems + 1, ProfileController.Gems);
		// Both pickups are collected in one frame: gems rise by 1 and life goes from 40 to 70, so
		// the medic gives 30.
		Assert.Equal(70f, p.stats.lifePoints);
	}

	[Fact]
	public void RandomModulesFitTheItemsRarity()
	{
		Play.Fresh();
		Assert.True(Module.isRarityCompatible(ItemBasic.Rarity.Any, ItemBasic.Rarity.Secret, 0));
		Assert.True(Module.isRarityCompatible(ItemBasic.Rarity.Uncommon, ItemBasic.Rarity.Rare, 1));
		Assert.False(Module.isRarityCompatible(ItemBasic.Rarity.Uncommon, ItemBasic.Rarity.Secret, 1));
		// Any accepts Secret; Uncommon with 1 reaches Rare but not Secret; Rare with the default
		// argument rejects Uncommon.
		Assert.False(Module.isRarityCompatible(ItemBasic.Rarity.Rare, ItemBasic.Rarity.Uncommon));
		Assert.Equal(0, Module.GetRandomModuleIdFor(-1));
		IEnumerable<int> ids = Enumerable.Range(0, 200).Select(i => Module.GetRandomModuleIdFor(1, ItemBasic.Rarity.Secret));
		// In 200 draws for Secret, exactly ids 2 to 8 and 12 appear.
		Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 12 }, ids.Distinct().OrderBy(i => i));
	}
}
