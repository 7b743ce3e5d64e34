using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using W = WaveController;

public class BattleTests
{
	static UIController UI => All<UIController>().First();

	// A fresh profile at the sector with the modules equipped (and the ally on standby if ally), the
	// battle scene built and started.
	internal static HumanUnit Battle(int sector, int sub, bool ally = false, params int[] modules)
	{
		Play.Fresh();
		// A fixed seed makes the engine's random draws repeat from run to run, so counts such as
		// the elite ranges below stay reproducible.
		Random.seed = 1;
		ProfileController.allyStandby = ally;
		ProfileController.SectorId = ProfileController.SectorsUnlocked = sector;
		ProfileController.SubSector = sub;
		foreach (int id in modules)
			Play.Equip(id);
		Scenes.Build(1);
		// One frame lets the new scene's scripts wake and start before the player unit is read
		// back.
		Host.Frame();
		return GameController.PlayerUnit;
	}

	// Flies a sturdy ship under the enemies (elites first), shooting, until the battle is left.
	static void Pilot(System.Action watch)
	{
		GameController.PlayerUnit.stats.armor = 1e5f;
		GameController.PlayerUnit.stats.damage = 300f;
		Host.TouchDown = true;
		// The loop runs while loadedLevel stays 0 and ends as soon as the battle loads another
		// level; 9000 frames caps it if that never happens.
		for (int f = 0; f < 9000 && Application.loadedLevel == 0; f++)
		{
			// Targets only enemies with y between -100 and 300, elites before others, then the
			// lowest one; with none, the ship heads for x 0.
			EnemyUnit t = All<EnemyUnit>().Where(e => e.y > -100 && e.y < 300).OrderBy(e => e.isElite ? 0 : 1).ThenBy(e => e.y).FirstOrDefault();
			// With the camera at the origin, a target at x 40 gives the screen point (40*2+320,
			// -150*2+480) = (400, 180), so the ship is steered to y -150 under it.
			Host.TouchPosition = Camera.main.WorldToScreenPoint(new Vector3(t != null ? t.x : 0f, -150f));
			// The watcher sees the state left by the previous frame, before this frame runs.
			watch();
			Host.Frame();
		}
	}

	[Theory]
	[InlineData(6, 4, W.Type.Elite, 5, 5)]
	[InlineData(12, 5, W.Type.Balanced, 1, 2)]
	[InlineData(1, 2, W.Type.Balanced, 0, 0)]
	public void RegularSectorPausesForElitesAndIsWon(int sector, int sub, W.Type type, int minElites, int maxElites)
	{
		Battle(sector, sub);
		HashSet<Component> before = new HashSet<Component>();
		int elites = 0, joinedDuringElite = 0, gems = 0, reward = 0, bursts = 0;
		Pilot(() =>
		{
			// Enemies, rocks and mines: none joins while an elite is up.
			List<Component> now = All<EnemyUnit>().Concat<Component>(All<Rock>()).Concat(All<Mine>()).ToList();
			// eliteUp looks at the previous frame's set, so anything new this frame counts as
			// joining while an elite was already up.
			bool eliteUp = before.OfType<EnemyUnit>().Any(e => e.isElite);
			foreach (Component c in now.Where(n => !before.Contains(n)))
			{
				EnemyUnit e = c as EnemyUnit;
				elites += e != null && e.isElite ? 1 : 0;
				joinedDuringElite += (eliteUp && (e == null || !e.isElite)) ? 1 : 0;
				// An elite flies an elite pattern, and only an elite does.
				Assert.True(e == null || e.isElite == e.sprite.CurrentSpriteName.StartsWith("Elite"));
			}
			Assert.True(!now.OfType<EnemyUnit>().Any(e => e.isElite) || UI.enemyBar.gameObject.activeSelf);
			// Replacing the set each frame makes the next pass see only the objects that are new
			// since this one.
			before = new HashSet<Component>(now);
			// Keeps the largest number of collectables seen in any one frame; the test only needs
			// it to be above zero.
			bursts = System.Math.Max(bursts, All<Collectable>().Count());
			// Gems and the reward are sampled only while the wave runs, so their last values are
			// those from just before the end, and the final total must equal their sum.
			if (W.waveIsRunning)
			{
				gems = ProfileController.Gems;
				reward = RewardController.gainGemReward(W.allEnemy, W.allEnemyDie);
			}
		});
		Assert.Equal(type, W.type);
		Assert.InRange(elites, minElites, maxElites);
		Assert.Equal(0, joinedDuringElite);
		Assert.True(bursts > 0);
		Assert.Equal(2, Application.loadedLevel);
		Assert.InRange(W.allEnemyDie, 1, W.allEnemy);
		Assert.Equal(gems + reward, ProfileController.Gems);
		Assert.Equal(sub + 1, ProfileController.SubSector);
		// The saved profile is a JSON string, so the advanced sub-sector is checked as its text.
		Assert.Contains("\"subSector\":" + (sub + 1), PlayerPrefs.GetString("profile"));
	}

	[Theory]
	[InlineData(3, W.Type.BrutalRock, 60)]
	[InlineData(4, W.Type.BrutalMine, 60)]
	[InlineData(5, W.Type.Platform, 76)]
	public void HazardStageHasNoAllyHurtsAndEndsOnItsClock(int sector, W.Type type, int end)
	{
		HumanUnit p = Battle(sector, 3, true);
		// Read right after the battle starts: the ally was requested, but a hazard stage has
		// already cleared standby.
		bool standby = ProfileController.allyStandby;
		p.stats.armor = 1e5f;
		// At end - 1 seconds the battle is still on level 0; two seconds later it must be on level
		// 2, so the stage ends within that window.
		Host.RunSeconds(end - 1f);
		Assert.Equal(type, W.type);
		Assert.False(standby);
		Assert.Null(GameController.AllyUnit);
		Assert.True(p.stats.lifePoints < p.stats.lifePointsMax);
		Assert.Equal(0, Application.loadedLevel);
		Host.RunSeconds(2f);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void BossSubSectorWarnsThenTheBossFallsAndTheSectorIsWon()
	{
		Battle(4, 6);
		bool warned = false, boss = false;
		Pilot(() =>
		{
			warned |= UI.combatHeader.gameObject.activeSelf && UI.combatHeader.titleLabel.text == "WARNING!";
			boss |= All<EnemyUnit>().Any(e => e.isSectorBoss);
		});
		Assert.Equal(W.Type.Boss, W.type);
		Assert.True(warned && boss);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(5, ProfileController.SectorId);
		Assert.Equal(1, ProfileController.SubSector);
	}

	[Fact]
	public void ChallengeBringsTheRivalInsteadOfWavesWhoseFallWinsAndNoneWithoutARival()
	{
		Play.Fresh();
		Application.LoadLevelHook = Scenes.Load;
		// Without a rival set, BeginChallenge loads nothing within 2 seconds and the level stays
		// 0.
		SocialController.BeginChallenge();
		Host.RunSeconds(2f);
		Assert.Equal(0, Application.loadedLevel);
		ProfileController.Rival = DataController.RivalFromJson("Bob", "bob", "{\"shipId\":1}");
		SocialController.BeginChallenge();
		// After 2.9 seconds level 1 is loaded with the enemy bar shown but no enemy yet; 2 seconds
		// more brings exactly one, the rival.
		Host.RunSeconds(2.9f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(All<EnemyUnit>());
		Assert.True(UI.enemyBar.gameObject.activeSelf);
		Host.RunSeconds(2f);
		EnemyUnit r = All<EnemyUnit>().Single();
		Assert.True(r.isRival && r.isElite);
		Assert.Equal(ProfileController.Rival.stats.life, r.stats.lifePointsMax);
		// Damage of 1e6 is far past any life here, and the win must load level 2 within 3 seconds.
		r.TakeDamage(1e6f);
		Host.RunSeconds(3f);
		Assert.Equal(2, Application.loadedLevel);
	}

	static PopupPanel Tap(string method)
	{
		// Presses the first button bound to that method by sending OnClick, then runs 60 frames so
		// any popup has time to settle.
		All<BlitzButton>().First(b => b.methodName == method).SendMessage("OnClick");
		Host.Run(60);
		return UIController.popupPanel;
	}

	[Fact]
	public void LostShipRevivesForACreditElseRetreatLosesAHeart()
	{
		HumanUnit p = Battle(4, 2);
		Host.Run(60);
		p.TakeDamage(1e6f, instantDeath: true);
		Host.Run(60);
		Assert.Equal(PopupPanel.Type.Revive, UIController.popupPanel.currentType);
		Tap("OnSpend");
		// A revive costs one credit; with credits at 0, the later OnSpend opens the
		// not-enough-credits popup instead.
		Assert.Equal(4, ProfileController.Credits);
		Assert.True(p.IsAlive && !KJTime.IsPaused);
		ProfileController.Credits = 0;
		p.TakeDamage(1e6f, instantDeath: true);
		Host.Run(60);
		Assert.Equal(PopupPanel.Type.NotEnoughCredits, Tap("OnSpend").currentType);
		// Closing the not-enough-credits popup returns to the revive popup; closing that one
		// retreats to level 2.
		Assert.Equal(PopupPanel.Type.Revive, Tap("ClosePanel").currentType);
		Tap("ClosePanel");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(3, ProfileController.Hearts);
	}

	[Fact]
	public void PauseExitSavesAndLosesAHeart()
	{
		Battle(4, 2);
		Host.Run(60);
		Assert.Equal(PopupPanel.Type.Pause, Tap("OnPause").currentType);
		Tap("OnExitToMenu");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("\"hearts\":3", PlayerPrefs.GetString("profile"));
	}

	// Sub-sector 3 is a hazard by sector % 3, odd ones Balanced, even ones drawn from dice seeded by
	// sector and sub-sector (swapped pairs draw apart), sector 1 Balanced, sub-sector 6 the boss.
	[Theory]
	[InlineData(1, 2, W.Type.Balanced)]
	[InlineData(4, 1, W.Type.Balanced)]
	[InlineData(4, 2, W.Type.BeamHell)]
	[InlineData(2, 4, W.Type.Mines)]
	[InlineData(6, 4, W.Type.Elite)]
	[InlineData(3, 3, W.Type.BrutalRock)]
	[InlineData(4, 3, W.Type.BrutalMine)]
	[InlineData(5, 3, W.Type.Platform)]
	[InlineData(1, 6, W.Type.Boss)]
	public void SectorTypeFollowsSubSectorAndSeededDice(int sector, int sub, W.Type type)
	{
		Play.Fresh();
		ProfileController.SectorId = sector;
		ProfileController.SubSector = sub;
		W.Calibrate();
		Assert.Equal(type, W.type);
		// Only the Platform type builds walls, twelve of them; every other type builds none.
		Assert.Equal(type == W.Type.Platform ? 12 : 0, All<PlatformWall>().Count());
		if (sector == 2)
			Assert.Equal(2306, SectorController.GetSeedForLevelSector(2, 3));
	}

	// The first rock and mine come after the gaps SetSpawnTimers gives for the type and Level.
	[Theory]
	[InlineData(1, 1, -1f, -1f)]
	[InlineData(4, 1, 7.5f, -1f)]
	[InlineData(4, 2, 4.5f, -1f)]
	[InlineData(8, 1, 4.375f, 6.475f)]
	[InlineData(3, 3, 0.2f, -1f)]
	[InlineData(6, 3, 0.16f, -1f)]
	public void HazardsComeAtTheGapsOfTheLevel(int sector, int sub, float rockAt, float mineAt)
	{
		Battle(sector, sub).stats.armor = 1e5f;
		float start = Time.time, rock = -1f, mine = -1f;
		// Times are measured from the start of the battle; a hazard that never appears within 8.5
		// seconds keeps -1, which the cases expect where the type has no such hazard.
		while (Time.time - start < 8.5f)
		{
			Host.Frame();
			if (rock < 0 && All<Rock>().Any())
				rock = Time.time - start;
			if (mine < 0 && All<Mine>().Any())
				mine = Time.time - start;
		}
		// The 0.04-second margin allows for the step between frames; for example, sector 4,
		// sub-sector 1 must bring its first rock between 7.46 and 7.54 seconds.
		Assert.InRange(rock, rockAt - 0.04f, rockAt + 0.04f);
		Assert.InRange(mine, mineAt - 0.04f, mineAt + 0.04f);
	}

	[Fact]
	public void GemRewardIsTheKillShareOfABoxElseHalfABox()
	{
		Play.Fresh();
		ProfileController.SectorId = 4;
		ProfileController.SubSector = 2;
		// Five kills of ten give 40, half of the 80 for all ten; GemDouble then doubles the 235
		// given with no enemies to 470.
		Assert.Equal(40, RewardController.gainGemReward(10, 5));
		Assert.Equal(80, RewardController.gainGemReward(10, 10));
		Assert.Equal(235, RewardController.gainGemReward(0, 0));
		ProfileController.GemDouble = true;
		Assert.Equal(470, RewardController.gainGemReward(0, 0));
	}

	// Mount positions by layout (zero past the last, a throw below 0); turrets fire from their shoot
	// to their stop time; Clone copies every field.
	[Fact]
	public void PlatformTurretsSitByLayoutAndFireInTheirWindow()
	{
		Play.Fresh();
		PlatformData d = new PlatformData { turretType = PlatformData.TurretType.standard2 };
		// For standard2, slot 10 is still in the layout and slot 11 is past it, so it gives zero.
		Assert.Equal(new Vector2(0f, -150f), d.TurretPositionAt(10));
		Assert.Equal(Vector2.zero, d.TurretPositionAt(11));
		d.turretType = PlatformData.TurretType.crossBeamR;
		Assert.Equal(new Vector2(0f, -13f), d.TurretPositionAt(2));
		Assert.Throws<System.ArgumentOutOfRangeException>(() => d.TurretPositionAt(-1));
		d.AddTurret(WeaponPattern.Turret, 2, 1f, 2f, 0f, Mathf.PI, PlatformTurretData.MoveMent.Left, 15f);
		PlatformTurretData t = d.platformTurretDatas[0], c = t.Clone();
		c.stopTime = 9f;
		// c.stopTime was changed to 9, so reading t.stopTime, still 2, checks that the clone is a
		// separate object; the other fields are read from the clone.
		Assert.Equal((2, Mathf.PI, 1f, 2f, PlatformTurretData.MoveMent.Left, 15f, t.weapon), (c.index, c.direction, c.shootTime, t.stopTime, c.moveMent, c.speedY, c.weapon));
		Platform p = KJActivePool.GetNewOf<Platform>("Platform");
		p.Deploy(d);
		Weapon w = p.GetComponentInChildren<Weapon>();
		// The turret fires from 1 to 2 seconds: idle at 0.9, shooting at 1.1, stopped again at
		// 2.1.
		Host.RunSeconds(0.9f);
		Assert.False(w.isShooting);
		Host.RunSeconds(0.2f);
		Assert.True(w.isShooting);
		Host.RunSeconds(1f);
		Assert.False(w.isShooting);
	}
}
