/*
 * Runs the enemy waves for one sector. Calibrate picks the sector's wave Type and Level and seeds
 * KJDice. ResetAndStart then sets elite counts, set counts and spawn timers. After that, the
 * repeating Run timer drives play: each set of sub-waves comes from GenerateSubWaves, each
 * sub-wave deploys one squad, and CalibrateNextWave either starts the next set or ends the sector
 * once the field is clear. All state is static and shared across methods, so Calibrate must run
 * before ResetAndStart, and a sector's counters persist until the next ResetAndStart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveController
{
	/// <summary>
	/// Wave type for the current sector, chosen by Calibrate and read by almost every scheduling
	/// method below.
	/// </summary>
	public static Type type;

	public static bool TestEnemy = false;

	public static EnemyPattern TestEnemyPattern = EnemyPattern.SwirlGreen;

	public static bool TestElite = false;

	public static EnemyPattern TestElitePattern = EnemyPattern.Elite_RedLaser2;

	/// <summary>
	/// When set, ResetAndStart skips all normal waves and only schedules the sector boss after one
	/// second.
	/// </summary>
	public static bool isBossTest = false;

	/// <summary>
	/// Sub-wave modes for the current set, stored reversed so Run can read them from the end as
	/// waveCount counts down.
	/// </summary>
	private static List<WaveData.Mode> wavePattern = new List<WaveData.Mode>();

	/// <summary>
	/// Sub-waves left in the current set; Run decrements it before indexing wavePattern, and
	/// IsEliteSquad only allows an elite once it reaches zero.
	/// </summary>
	private static int waveCount = 0;

	/// <summary>
	/// Squads still to deploy in the current sub-wave; Run sets it to 1 and SpawnSquad decrements
	/// it.
	/// </summary>
	private static int squadCount = 0;

	private static bool squadIsElite = false;

	/// <summary>
	/// Side the next squad enters from, 1 or -1; SpawnSingleUnit uses the opposite side.
	/// </summary>
	private static int approachDir = 1;

	private static bool approachSwitch = false;

	/// <summary>
	/// waveData holds the main squad's data for the current sub-wave. waveDataSingle is
	/// recalibrated for lone, support and boss-support spawns, so those never overwrite the main
	/// squad's data.
	/// </summary>
	private static WaveData waveData = new WaveData();

	private static WaveData waveDataSingle = new WaveData();

	private static WaveData.Mode waveMode = WaveData.Mode.LIGHT;

	private static float intensity = 0f;

	private static float intensityGain = 0f;

	private static float waveMod = 0f;

	private static float standardWaveGap = 0f;

	private static float singleSquadGap = 0f;

	private static float singleMineGap = 0f;

	private static float singleRockGap = 0f;

	private static bool standardTimerHasChanged = false;

	private static int eliteLimitMin = 0;

	private static int eliteLimitMax = 0;

	private static int eliteLimitCount = 0;

	private static bool eliteDualSquad = false;

	public static int allEnemy = 0;

	public static int allEnemyDie = 0;

	private static bool spawnGems = true;

	/// <summary>
	/// Sets still to come after the current one; CalibrateNextWave decrements it, and zero means
	/// the current set is the last.
	/// </summary>
	private static int maxWaves = 0;

	/// <summary>
	/// Difficulty value set by Calibrate; it scales the spawn gaps in SetSpawnTimers and the gem
	/// count in BurstSpawnGems.
	/// </summary>
	public static float Level { get;  private set; }
	public static bool hasCargoSpawned { get;  private set; }
	public static bool DoubleElite { get;  private set; }

	/// <summary>
	/// Gate for BurstSpawnSubSquad and BurstSpawnBossSquad; cleared by CalibrateNextWave and
	/// EndGame when the sector is won.
	/// </summary>
	public static bool waveIsRunning = false;

	/// <summary>
	/// Sub-sector 6 is treated as the boss sector; SpawnCargo also skips it.
	/// </summary>
	private static bool IsBossSector
	{
		get
		{
			return ProfileController.SubSector == 6;
		}
	}

	public static void SpawnSingleUnitSolo()
	{
		// A lone standard enemy at a random x from -200 to 200 and y 300, with no squad attached.
		EnemyUnit unit = KJActivePool.GetNewOf<EnemyUnit>("EnemyUnit");
		Vector2 deploymentPoint = default(Vector2);
		deploymentPoint.x = UnityEngine.Random.Range(-200, 200);
		deploymentPoint.y = 300f;
		unit.DeployAsNormal(deploymentPoint, EnemyPattern.Standard, false, false, false);
		unit.SetTargetDirection(Mathf.PI, true);
		unit.squad = null;
	}

	private static void SpawnSocialRival()
	{
		EnemyUnit rival = KJActivePool.GetNewOf<EnemyUnit>("EnemyUnit");
		rival.DeployAsRival();
		rival.SetTargetDirection(Mathf.PI, true);
		rival.squad = null;
	}

	private static void SpawnAlly()
	{
		// The ally spawns five seconds after start when ProfileController.allyStandby is set,
		// together with its tutorial.
		TutorialData.Deploy(29);
		GameController.Singleton.SpawnAlly();
	}


	public static void CheckTutorial()
	{
		// Types without a case, such as Balanced or Boss, show no tutorial.
		switch (type)
		{
		case Type.BulletHell:
			TutorialData.Deploy(21);
			break;
		case Type.Elite:
			TutorialData.Deploy(26);
			break;
		case Type.Quest_Bonus:
			TutorialData.Deploy(27);
			break;
		case Type.Quest_Boss:
			TutorialData.Deploy(32);
			break;
		case Type.BrutalRock:
			TutorialData.Deploy(33);
			break;
		case Type.BrutalMine:
			TutorialData.Deploy(34);
			break;
		case Type.Platform:
			TutorialData.Deploy(35);
			break;
		case Type.Raid:
			TutorialData.Deploy(23);
			break;
		}
	}

	public static void Calibrate()
	{
		// Secret missions and bosses scale from sectors unlocked rather than the current sector,
		// with a floor. For example, 2 unlocked gives 3.5, which is raised to 5.
		if (ProfileController.secretMission || ProfileController.secretBoss)
		{
			Level = ProfileController.SectorsUnlocked + 1.5f;
			if (Level < 5f)
			{
				Level = 5f;
			}
		}
		else if (ProfileController.secretRaid)
		{
			Level = ProfileController.SectorsUnlocked + 2.5f;
			if (Level < 8f)
			{
				Level = 8f;
			}
		}
		else
		{
			// Normal sectors: SectorId 4, SubSector 2 gives 4 + 0.7 = 4.7.
			Level = ProfileController.SectorId + 0.35f * ProfileController.SubSector;
		}
		// Seeding KJDice from the sector's seed makes its seeded rolls, including the random type
		// pick below, repeat for the same sector.
		KJDice.SetListForSeed(SectorController.GetSeedForLevelSector(ProfileController.SectorId, ProfileController.SubSector, ProfileController.Sector.overWrite), 100);
		// Sub-sector 3 is a challenge stage chosen by SectorId mod 3: 1 gives mines, 0 gives
		// rocks, 2 gives platforms.
		if (ProfileController.SubSector == 3)
		{
			if (ProfileController.SectorId % 3 == 1)
			{
				type = Type.BrutalMine;
			}
			if (ProfileController.SectorId % 3 == 0)
			{
				type = Type.BrutalRock;
			}
			if (ProfileController.SectorId % 3 == 2)
			{
				type = Type.Platform;
			}
		}
		else if (ProfileController.SubSector % 2 == 1)
		{
			type = Type.Balanced;
		}
		else
		{
			// Even sub-sectors pick randomly from the enum after removing the special types. This
			// leaves BulletHell, AoE, Mines, BeamHell, Homing and Elite, with AoE only from
			// SectorLevel 8. A new Type member joins this pool unless it is removed here.
			List<Type> list = KJConvert.EnumToList<Type>();
			list.Remove(Type.Boss);
			list.Remove(Type.Balanced);
			list.Remove(Type.Quest_Bonus);
			list.Remove(Type.Quest_Boss);
			list.Remove(Type.Raid);
			list.Remove(Type.BrutalRock);
			list.Remove(Type.BrutalMine);
			list.Remove(Type.Platform);
			if (ProfileController.SectorLevel < 8f)
			{
				list.Remove(Type.AoE);
			}
			type = KJDice.RandomMemberOf(list, false);
		}
		// Overrides run in order and the later ones win: sector 1, the boss sub-sector, secret
		// flags and finally preview mode.
		if (ProfileController.SectorId == 1)
		{
			type = Type.Balanced;
		}
		if (IsBossSector)
		{
			type = Type.Boss;
		}
		if (ProfileController.secretMission)
		{
			type = Type.Quest_Bonus;
		}
		else if (ProfileController.secretBoss)
		{
			type = Type.Quest_Boss;
		}
		else if (ProfileController.secretRaid)
		{
			type = Type.Raid;
		}
		if (ProfileController.previewMode)
		{
			type = Type.Balanced;
		}
		// Reset so the first SpawnWall pair starts at -300. Each of the six calls stacks its pair
		// at the y of the previous one.
		platformWall = null;
		if (type == Type.Platform)
		{
			for (int i = 0; i < 6; i++)
			{
				SpawnWall();
			}
		}
	}

	public static void ResetAndStart()
	{
		// Challenge stages never spawn the ally, even if it was on standby.
		if (type == Type.BrutalRock || type == Type.BrutalMine || type == Type.Platform)
		{
			ProfileController.allyStandby = false;
		}
		if (ProfileController.allyStandby)
		{
			KJTime.Add(SpawnAlly, 5f, 1);
		}
		WaveController.waveIsRunning = true;
		if (WaveController.isBossTest)
		{
			KJTime.Add(WaveController.SpawnSectorBoss, 1f, 1);
		}
		else if (ProfileController.Singleton.isFightingRival)
		{
			ProfileController.Singleton.isFightingRival = false;
			UIController.ShowEnemyBar();
			KJTime.Add(SpawnSocialRival, 3f, 1);
		}
		else
		{
			// Normal start: elite counts, set count and the first set's sub-waves are prepared
			// before SetSpawnTimers runs Run once right away.
			FlurryController.WaveType(WaveController.type.ToString());
			KJTime.Add(WaveController.CheckTutorial, 1.2f, 1);
			WaveController.SetEliteCountForType();
			WaveController.SetMaxWavesForType();
			WaveController.SetWaveCount();
			WaveController.intensity = 0f;
			WaveController.squadCount = 0;
			// The first set bursts no gems; CalibrateNextWave turns gems on for every later set.
			WaveController.spawnGems = false;
			// Brutal-mine pattern state starts in its converging phase (caseMine 3) from x = ±280,
			// with 12 pairs to place.
			offsetMine = 0f;
			caseMine = 3;
			lastPositionMineLeft = new Vector3(-280f, 0f);
			lastPositionMineRight = new Vector3(280f, 0f);
			directMineCount = 0;
			iniMineCount = 12;
			hasPlatformList = false;
			WaveController.SetSpawnTimers(true);
		}
	}
	/// <summary>
	/// Counts active elites and, when none remain, hides the enemy bar, restarts the spawn timers
	/// and removes itself from KJTime, so it works as a polling timer.
	/// </summary>
	public static void ResumeWhenElitesCleared()
	{
		int count = 0;
		foreach (Unit u in EnemyUnit.allActive)
		{
			if (u.isElite)
			{
				count++;
			}
		}
		if (count == 0)
		{
			UIController.HideEnemyBar();
			ResumeWaves();
			KJTime.Remove(ResumeWhenElitesCleared);
		}
	}
	/// <summary>
	/// Removes only the squad, single-unit and rock timers, plus the two mine timers unless told
	/// otherwise. The platform, wall, end-game and brutal-mine timers are not touched.
	/// </summary>
	private static void ClearSpawnTimers(bool clearMines = true)
	{
		KJTime.Remove(WaveController.Run);
		KJTime.Remove(WaveController.SpawnSingleUnit);
		KJTime.Remove(WaveController.SpawnRock);
		if (clearMines)
		{
			KJTime.Remove(WaveController.SpawnSingleMine);
			KJTime.Remove(WaveController.SpawnLineMines);
		}
	}

	/// <summary>
	/// Reached from Run when the current set is used up. With no sets left, it waits, called again
	/// on each Run tick, until every enemy is gone. Then it summons the boss for boss, quest-boss
	/// and raid sectors, or wins the sector. Otherwise it prepares the next set with gems on and
	/// decrements maxWaves.
	/// </summary>
	public static void CalibrateNextWave()
	{
		if (WaveController.maxWaves == 0)
		{
			if (EnemyUnit.allActive.Count == 0)
			{
				if (WaveController.IsBossSector && WaveController.type == Type.Boss)
				{
					KJTime.Remove(WaveController.Run);
					KJTime.Remove(WaveController.SpawnSingleUnit);
					WaveController.SpawnSectorBoss();
				}
				else if (WaveController.type == Type.Quest_Boss)
				{
					KJTime.Remove(WaveController.Run);
					KJTime.Remove(WaveController.SpawnSingleUnit);
					WaveController.SpawnSectorBoss();
				}
                else if (WaveController.type == Type.Raid)
                {
                    KJTime.Remove(WaveController.Run);
                    KJTime.Remove(WaveController.SpawnSingleUnit);
                    WaveController.SpawnSectorBoss();
                }
                else
				{
					WaveController.waveIsRunning = false;
					KJCanary.Singleton.SwitchToAmbience();
					WaveController.ClearSpawnTimers(true);
					GameController.WinGame();
				}
			}
		}
		else
		{
			WaveController.intensity = 0f;
			WaveController.squadCount = 0;
			WaveController.spawnGems = true;
			WaveController.SetWaveCount();
			WaveController.SetSpawnTimers(true);
			WaveController.maxWaves--;
		}
	}

	/// <summary>
	/// Splits the requested sub-wave count into chunks of SeededRange(2, count capped to 2..4), and
	/// takes each chunk's modes from waveData. Chunks are appended until the counter drops to zero
	/// or below, so waveCount becomes the sum of the chunk sizes. Reversing lets Run read the first
	/// generated mode first while counting down.
	/// </summary>
	public static void GenerateSubWaves(int maxWaveCount)
	{
		int chunkSize = 0;
		int totalWaves = 0;
		wavePattern.Clear();
		if (NetworkController.Singleton.isMultiplayer)
		{
			// In multiplayer, Unity's generator is reseeded from the network seed;
			// UnityEngine.Random sets the mine and rock positions here.
			UnityEngine.Random.seed = NetworkController.Singleton.currentRandomSeed;
		}
		while (maxWaveCount > 0)
		{
			chunkSize = KJDice.SeededRange(2, KJMath.Cap(maxWaveCount, 2, 4));
			totalWaves += chunkSize;
			List<WaveData.Mode> wavePatternForCount = waveData.GetWavePatternForCount(chunkSize);
			maxWaveCount -= chunkSize;
			for (int i = 0; i < wavePatternForCount.Count; i++)
			{
				wavePattern.Add(wavePatternForCount[i]);
			}
		}
		wavePattern.Reverse();
		waveCount = totalWaves;
		// Intensity grows by this each sub-wave, so it reaches 1 at the end of a set; for example,
		// 4 sub-waves add 0.25 each.
		intensityGain = 1f / totalWaves;
	}

	/// <summary>
	/// Each tick does one of three things: deploy a pending squad, start the next sub-wave (new
	/// waveData, random entry side and side switching), or hand over to CalibrateNextWave once the
	/// set is done. A sub-wave thus takes one tick to prepare and one to deploy.
	/// </summary>
	public static void Run()
	{
		if (squadCount > 0)
		{
			WaveController.SpawnSquad(squadIsElite);
		}
		else if (waveCount > 0)
		{
			waveCount--;
			// Requires wavePattern to hold at least waveCount entries.
			waveMode = wavePattern[waveCount];
			WaveController.GetWavePatternModifier();
			intensity += intensityGain;
			squadCount = 1;
			waveData = new WaveData();
			// Rolled once: the squad deploys as the kind its data was made for.
			squadIsElite = WaveController.IsEliteSquad;
			waveData.Calibrate(waveMod, squadIsElite, true, false);
			approachDir = (KJDice.Roll(50) ? 1 : -1);
			approachSwitch = KJDice.Roll(50);
			if (WaveController.spawnGems)
			{
				WaveController.BurstSpawnGems();
				WaveController.spawnGems = false;
			}
		}
		else
		{
			WaveController.CalibrateNextWave();
		}
	}

	public static void ResumeWaves()
	{
		WaveController.SetSpawnTimers(true);
	}

	private static void EliteTutorial()
	{
		TutorialData.Deploy(10);
	}

	private static void SpawnSquad(bool isElite = false)
	{
		Squad squad = KJActivePool.GetNewOf<Squad>("Squad");
		bool burstable = false;
		bool isRival = false;
		// Elite squads show the enemy bar and use up one of eliteLimitCount.
		if (isElite)
		{
			if (TutorialData.CheckTutorial(10))
			{
				KJTime.Add(EliteTutorial, 3f, 1);
			}
			UIController.ShowEnemyBar();
			// In Elite sectors, the last elite squad comes as a pair.
			if (eliteDualSquad && eliteLimitCount == 1)
			{
				waveData.size = 2;
				DoubleElite = true;
			}
			else
			{
				// Other single elites become a rival half the time, while SectorsUnlocked is in
				// the range CanSpawnRival allows.
				if (!ProfileController.secretBoss && !ProfileController.secretMission && CanSpawnRival && KJDice.SeededRoll(0.5f))
				{
					isRival = true;
				}
                waveData.size = 1;
				DoubleElite = false;
			}
			// The last Quest_Bonus elite is burstable and stops further squads. Zeroing maxWaves
			// makes the next CalibrateNextWave end the sector.
			if (eliteLimitCount == 1 && type == Type.Quest_Bonus)
			{
				KJTime.Remove(Run);
				KJTime.Remove(SpawnSingleUnit);
				burstable = true;
				if (maxWaves != 0)
				{
					maxWaves = 0;
				}
			}
			eliteLimitCount--;
		}
		squad.Deploy(waveData.maneuver, waveData.formation, waveData.size, waveData.unitPatterns, approachDir, isElite, burstable, isRival);
		squadCount--;
		if (approachSwitch)
		{
			approachDir = ((approachDir == 1) ? (-1) : 1);
		}
		// An elite halts all squad, rock and mine timers, including Run, so waves stay paused
		// until ResumeWaves or ResumeWhenElitesCleared restarts them.
		if (isElite)
		{
			KJCanary.Singleton.SwitchToCombat();
			WaveController.ClearSpawnTimers(true);
		}
	}

	/// <summary>
	/// Spawns a lone unit from the side opposite the next squad, only while sub-waves remain in the
	/// set.
	/// </summary>
	public static void SpawnSingleUnit()
	{
		if (waveCount > 0)
		{
			int approachDir = (WaveController.approachDir == 1) ? (-1) : 1;
			waveDataSingle.Calibrate(waveMod, false, false, false);
			waveDataSingle.maneuver = SquadManeuver.LONE;
			waveDataSingle.size = 1;
			GameObject gameObject = new GameObject();
			Squad squad = gameObject.AddComponent<Squad>();
			squad.Deploy(waveDataSingle.maneuver, waveDataSingle.formation, waveDataSingle.size, waveDataSingle.unitPatterns, approachDir, false, false, false);
		}
	}

	/// <summary>
	/// One slow mine at a random x between -250 and 250, drifting down at 30 to 60.
	/// </summary>
	private static void SpawnSingleMine()
	{
		Mine mine = KJActivePool.GetNewOf<Mine>("Mine");
		mine.Deploy(new Vector3(UnityEngine.Random.Range(-250, 250), 300f, 0f), UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-30, -60), 1f, 1f);
	}

	private static void SpawnMoveMine()
	{
		Mine mine = KJActivePool.GetNewOf<Mine>("Mine");
		mine.Deploy(new Vector3(UnityEngine.Random.Range(-250, 250), 300f, 0f), UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, -300), 0.5f, 1f);
	}
	private static PlatformWall platformWall = null;
	/// <summary>
	/// Deploys a wall pair at sides 1 and -1, both at the y of the last wall placed, or -300 for
	/// the first. platformWall keeps the -1 wall as the reference for the next call.
	/// </summary>
	private static void SpawnWall()
	{
		float value = -300;
		if (platformWall != null)
		{
			value = platformWall.transform.position.y;
		}
		platformWall = KJActivePool.GetNewOf<PlatformWall>("PlatformWall");
		platformWall.Deploy(1, value);
		platformWall = KJActivePool.GetNewOf<PlatformWall>("PlatformWall");
		platformWall.Deploy(-1, value);
	}
	public static List<PlatformPattern> platformPatterns = new List<PlatformPattern>();
	public static List<PlatformPattern> platformList = new List<PlatformPattern>();
	public static bool hasPlatformList = false;
	public static int platformIndex = 0;
	/// <summary>
	/// The first call after hasPlatformList is cleared builds a shuffled list of every pattern,
	/// drawn without replacement. Each call then deploys the next pattern's platforms.
	/// platformIndex is not wrapped, so the list must be at least as long as the number of calls.
	/// </summary>
	private static void SpawnPlatform()
	{
		if (!hasPlatformList)
		{
			platformIndex = 0;
			platformList.Clear();
			platformPatterns = new List<PlatformPattern>(PlatformPattern.allPatterns);
			for (int i = 0, count = platformPatterns.Count; i < count; i++)
			{
				platformList.Add(KJDice.RandomMemberOf(platformPatterns, true));
			}
			hasPlatformList = true;
		}
		PlatformPattern platformPattern = platformList[platformIndex];
		foreach (PlatformData platformData in platformPattern.platformData)
		{
			Platform platform = KJActivePool.GetNewOf<Platform>("Platform");
			platform.Deploy(platformData);
		}
		platformIndex++;
	}
	private static void SpawnRock()
	{
		Rock rock = KJActivePool.GetNewOf<Rock>("Rock");
		// Outside BrutalRock, rocks fall at a medium speed from a random x between -275 and 275.
		if (type != Type.BrutalRock)
		{
			rock.Deploy(new Vector3(UnityEngine.Random.Range(-275, 275), 300f, 0f), UnityEngine.Random.Range(-150, 150), UnityEngine.Random.Range(-220, -300), 0.5f, false);
		}
		else
		{
			// rockCount cycles 1 to 4 after the first call. Counts 1, 2 and 3 throw fast rocks.
			// Count 4 (and the very first call at 0) throws a slow rock, and at 4 it also throws a
			// fast pair from both sides, then restarts at 1.
			if (rockCount % 4 != 0)
			{
				rock.Deploy(new Vector3(UnityEngine.Random.Range(-400, 400), 300f, 0f), UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-350, -570), 0.5f, true);
			}
			else
			{
				rock.Deploy(new Vector3(UnityEngine.Random.Range(-300, 300), 300f, 0f), UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-30, -50), 0.5f, false);
			}
			if (rockCount == 4)
			{
				Rock rightRock = KJActivePool.GetNewOf<Rock>("Rock");
				Rock leftRock = KJActivePool.GetNewOf<Rock>("Rock");
				rightRock.Deploy(new Vector3(UnityEngine.Random.Range(200, 300), 300f, 0f), UnityEngine.Random.Range(0, 100), UnityEngine.Random.Range(-450, -450), 0.5f, true);
				leftRock.Deploy(new Vector3(UnityEngine.Random.Range(-200, -300), 300f, 0f), UnityEngine.Random.Range(0, -100), UnityEngine.Random.Range(-450, -450), 0.5f, true);
				rockCount = 0;
			}
			rockCount++;
		}
	}
	/// <summary>
	/// Brutal-mine state: caseMine selects the phase, 3 converging, 2 straight lanes and 1 sine
	/// sweep. The last positions carry the lane x between phases.
	/// </summary>
	private static int rockCount = 0;
	private static float offsetMine = 0f;
	private static int caseMine = 3;
	private static Vector3 lastPositionMineLeft = new Vector3(-280f, 0f);
	private static Vector3 lastPositionMineRight = new Vector3(280f, 0f);
	private static int directMineCount = 0;
	private static int iniMineCount = 12;
	private static void SpawnBrutalMineTime()
	{
		switch (caseMine)
		{
			case 1:
				// Phase 1: two mines 200 apart follow sin(offset) × 280, and the offset advances
				// about 0.15 to 0.18 per tick. When Roll(2) succeeds, the pair's positions are
				// saved and phase 2 starts with 10 plus up to 15 pairs; NextValue 0.5 gives 17.
				Mine sineLeft = KJActivePool.GetNewOf<Mine>("Mine");
				Mine sineRight = KJActivePool.GetNewOf<Mine>("Mine");
				Vector3 sineLeftPos = new Vector3(Mathf.Sin(offsetMine) * 280f - 100f, 360f);
				sineLeft.Deploy(sineLeftPos, 0f, -275f, 1f, 1f);
				Vector3 sineRightPos = new Vector3(Mathf.Sin(offsetMine) * 280f + 100f, 360f);
				sineRight.Deploy(sineRightPos, 0f, -275f, 1f, 1f);
				offsetMine += 0.15f;
				offsetMine += KJDice.NextValue * 0.03f;
				if (KJDice.Roll(2))
				{
					lastPositionMineLeft = sineLeftPos;
					lastPositionMineRight = sineRightPos;
					caseMine = 2;
					directMineCount = (int)(KJDice.NextValue * 15f + 10);
				}
				break;
			case 2:
				Mine directLeft = KJActivePool.GetNewOf<Mine>("Mine");
				Mine directRight = KJActivePool.GetNewOf<Mine>("Mine");
				// Phase 2: the lanes sit 40 inward of the saved positions and do not move, so a
				// sine pair 200 apart becomes lanes 120 apart, until directMineCount reaches zero.
				Vector3 directLeftPos = new Vector3(lastPositionMineLeft.x + 40f, lastPositionMineLeft.y);
				directLeft.Deploy(directLeftPos, 0f, -275f, 1f, 1f);
				Vector3 directRightPos = new Vector3(lastPositionMineRight.x - 40f, lastPositionMineRight.y);
				directRight.Deploy(directRightPos, 0f, -275f, 1f, 1f);


				directMineCount--;
				if (directMineCount == 0)
				{
					caseMine = 1;
				}
				break;
			case 3:
				// Phase 3: the pairs start at ±280 and step 17.5 inward per tick. After 12 pairs
				// the last placed x is ±87.5, so phase 2 then fires at ±47.5.
				Mine iniLeft = KJActivePool.GetNewOf<Mine>("Mine");
				Mine iniRight = KJActivePool.GetNewOf<Mine>("Mine");
				Vector3 iniLeftPos = new Vector3(lastPositionMineLeft.x, 360f);
				iniLeft.Deploy(iniLeftPos, 0f, -275f, 1f, 1f);
				Vector3 iniRightPos = new Vector3(lastPositionMineRight.x, 360f);
				iniRight.Deploy(iniRightPos, 0f, -275f, 1f, 1f);
				lastPositionMineLeft.x += 17.5f;
				lastPositionMineRight.x -= 17.5f;
				iniMineCount--;
				if (iniMineCount == 0)
				{
					lastPositionMineLeft = iniLeftPos;
					lastPositionMineRight = iniRightPos;
					directMineCount = (int)(KJDice.NextValue * 15f + 10);
					caseMine = 2;
				}
				break;	
		}
	}
	private static void SpawnBrutalMine()
	{
		// The state machine advances every 0.1 seconds, added with count 0 like the other
		// recurring spawners here.
		KJTime.Add(SpawnBrutalMineTime,0.1f,0);
	}
	private static void SpawnCargo()
	{
		if (ProfileController.SubSector != 6)
		{
			Cargo cargo = KJActivePool.GetNewOf<Cargo>("Cargo");
			cargo.Deploy();
		}
	}

	/// <summary>
	/// Places a line of mines drifting down at 40. One of four layouts is picked by Random.Range(1,
	/// 5): two diagonals, a horizontal row, or a vertical column.
	/// </summary>
	private static void SpawnLineMines()
	{
		Vector3 start = new Vector3(-360f, 700f);
		Vector3 end = new Vector3(360f, 300f);
		float spacing = 80f;
		// The default diagonal is about 823.7 long, so 823.7 / 80 gives 10 mines. The count is
		// fixed before the switch, so every layout gets 10 mines.
		int mineCount = (int)(Vector3.Distance(start, end) / spacing);
		int remaining = mineCount;
		switch (UnityEngine.Random.Range(1, 5))
		{
		case 1:
			start = new Vector3(-360f, 700f);
			end = new Vector3(360f, 300f);
			break;
		case 2:
			start = new Vector3(-360f, 300f);
			end = new Vector3(360f, 700f);
			break;
		case 3:
			start = new Vector3(-360f, 700f);
			end = new Vector3(360f, 700f);
			break;
		default:
			start = new Vector3(0f, 700f);
			end = new Vector3(0f, 250f);
			spacing = 60f;
			break;
		}
		while (remaining > 0)
		{
			Mine mine = KJActivePool.GetNewOf<Mine>("Mine");
			// t runs from 1 down to 1/10, so mines start at end and stop one step short of start.
			Vector3 position = Vector3.Lerp(start, end, (float)remaining / (float)mineCount);
			mine.Deploy(position, 0f, -40f, 1f, 1f);
			remaining--;
		}
	}

	/// <summary>
	/// Two support units in a line; ignored once the sector has ended.
	/// </summary>
	public static void BurstSpawnSubSquad(int approachDir)
	{
		if (!waveIsRunning)
			return;
		waveDataSingle.Calibrate(0f, false, false, false);
		waveDataSingle.maneuver = SquadManeuver.SUPPORT;
		waveDataSingle.size = 2;
		waveDataSingle.OverridePatterns(EnemyPattern.Support);
		GameObject gameObject = new GameObject();
		Squad squad = gameObject.AddComponent<Squad>();
		squad.Deploy(waveDataSingle.maneuver, SquadFormation.Type.Line, waveDataSingle.size, waveDataSingle.unitPatterns, approachDir, false, false, false);
	}
	/// <summary>
	/// Three boss-support units in a wedge; ignored once the sector has ended.
	/// </summary>
	public static void BurstSpawnBossSquad(int approachDir)
	{
		if (!waveIsRunning)
		{
			return;
		}
		waveDataSingle.Calibrate(0f, false, false, true);
		waveDataSingle.maneuver = SquadManeuver.SUPPORT;
		waveDataSingle.size = 3;
		GameObject gameObject = new GameObject();
		Squad squad = gameObject.AddComponent<Squad>();
		squad.Deploy(waveDataSingle.maneuver, SquadFormation.Type.Wedge, waveDataSingle.size, waveDataSingle.unitPatterns, approachDir, false, false, false);
	}
	private static void BurstSpawnGems()
	{
		// Level 5 gives 105 / 50 = 2.1, which truncates to 2 gems; Level 50 or higher caps at 3.
		int count = (int)KJMath.Cap((WaveController.Level + 100f) / 50f, 2f, 3f);
		RewardController.SpawnRewards(0f, true, count, 100f);
	}

	/// <summary>
	/// A pre-boss story shortens the delay before the warning to one second; otherwise it waits
	/// five.
	/// </summary>
	private static void SpawnSectorBoss()
	{
		if (ProfileController.Sector.story_PreBoss != -1)
		{
			ProfileController.Sector.DeployPreBossStory();
			KJTime.Add(WaveController.DeploySectorBossActual, 1f, 1);
		}
		else
		{
			KJTime.Add(WaveController.DeploySectorBossActual, 5f, 1);
		}
	}

	private static void DeploySectorBossActual()
	{
		// The header's callback, GameController.DeploySectorBoss, brings in the boss itself.
		UIController.ShowHeader("WARNING!", "BOSS INCOMING", new KJTime.TimeDelegate(GameController.Singleton.DeploySectorBoss), false, CombatHeader.ColorType.Red);
		KJCanary.Singleton.SwitchToRendered();
	}

	/// <summary>
	/// Maps the sub-wave mode to a difficulty modifier from 0 (reward) to 3 (heavy). Other modes
	/// leave the previous value in place.
	/// </summary>
	private static void GetWavePatternModifier()
	{
		switch (WaveController.waveMode)
		{
		case WaveData.Mode.REWARD:
			WaveController.waveMod = 0f;
			break;
		case WaveData.Mode.LIGHT:
			WaveController.waveMod = 1f;
			break;
		case WaveData.Mode.MEDIUM:
			WaveController.waveMod = 2f;
			break;
		case WaveData.Mode.HEAVY:
			WaveController.waveMod = 3f;
			break;
		}
	}

	private static void SetEliteCountForType()
	{
		WaveController.eliteDualSquad = false;
		switch (WaveController.type)
		{
		case Type.Balanced:
			WaveController.eliteLimitMin = 1;
			WaveController.eliteLimitMax = 2;
			break;
		case Type.BulletHell:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 1;
			break;
		case Type.AoE:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 1;
			break;
		case Type.Mines:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 1;
			break;
		case Type.BeamHell:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 1;
			break;
		case Type.Homing:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 1;
			break;
		case Type.Elite:
			WaveController.eliteLimitMin = 4;
			WaveController.eliteLimitMax = 4;
			WaveController.eliteDualSquad = true;
			break;
		case Type.Quest_Bonus:
			WaveController.eliteLimitMin = 4;
			WaveController.eliteLimitMax = 4;
			break;
		case Type.Quest_Boss:
			WaveController.eliteLimitMin = 2;
			WaveController.eliteLimitMax = 2;
			break;
		case Type.Raid:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 0;
			break;
		case Type.Boss:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 0;
			break;
		default:
			WaveController.eliteLimitMin = 0;
			WaveController.eliteLimitMax = 1;
			break;
		}
		// Fixed counts are used directly; ranges draw with SeededRange(min, max + 1), so Balanced
		// gets 1 or 2 elites.
		if (WaveController.eliteLimitMin == WaveController.eliteLimitMax)
		{
			WaveController.eliteLimitCount = WaveController.eliteLimitMax;
		}
		else
		{
			WaveController.eliteLimitCount = KJDice.SeededRange(WaveController.eliteLimitMin, WaveController.eliteLimitMax + 1);
		}
		// The first two sub-sectors of sector 1 never get elites.
		if (ProfileController.SectorId==1&&ProfileController.SubSector < 3)
		{
			WaveController.eliteLimitCount = 0;
		}
	}

	/// <summary>
	/// Only the last sub-wave of a set may be elite. If elites left are at least the sets left, it
	/// is forced; otherwise the chance is elites over sets. For example, 1 elite with 3 sets left
	/// gives 33 percent.
	/// </summary>
	private static bool IsEliteSquad
	{
		get
		{
			if (WaveController.waveCount != 0)
			{
				return false;
			}
			if (WaveController.eliteLimitCount == 0)
			{
				return false;
			}
			int setsLeft = WaveController.maxWaves;
			if (WaveController.eliteLimitCount >= setsLeft)
			{
				return true;
			}
			int chance = (int)(100f * ((float)WaveController.eliteLimitCount / (float)setsLeft));
			return KJDice.Roll(chance);
		}
	}

	private static void SetMaxWavesForType()
	{
		// Extra sets after the first: SubSector 2 gives 3, then hazard types add one; 4 sets are
		// played in total.
		WaveController.maxWaves = 2 + ProfileController.SubSector / 2;
		if (WaveController.maxWaves > 4)
		{
			WaveController.maxWaves = 4;
		}
		switch (WaveController.type)
		{
		case Type.BulletHell:
			WaveController.maxWaves++;
			break;
		case Type.BeamHell:
			WaveController.maxWaves++;
			break;
		case Type.AoE:
			WaveController.maxWaves++;
			break;
		case Type.Homing:
			WaveController.maxWaves++;
			break;
		case Type.Mines:
			WaveController.maxWaves++;
			break;
		case Type.Quest_Bonus:
			WaveController.maxWaves++;
			break;
		case Type.Quest_Boss:
			WaveController.maxWaves = 4;
			break;
		case Type.Boss:
			WaveController.maxWaves = 2;
			break;
		case Type.Raid:
			WaveController.maxWaves = 0;
			break;
		}
	}

	public static void SetWaveCount()
	{
		// Sub-waves per set by type; Raid gets none.
		switch (WaveController.type)
		{
		case Type.Elite:
			WaveController.waveCount = 4;
			break;
		case Type.BulletHell:
			WaveController.waveCount = 5;
			break;
		case Type.BeamHell:
			WaveController.waveCount = 5;
			break;
		case Type.Homing:
			WaveController.waveCount = 5;
			break;
		case Type.AoE:
			WaveController.waveCount = 4;
			break;
		case Type.Mines:
			WaveController.waveCount = 5;
			break;
		case Type.Quest_Bonus:
			WaveController.waveCount = 5;
			break;
		case Type.Raid:
			WaveController.waveCount = 0;
			break;
		default:
			WaveController.waveCount = 4;
			break;
		}
		WaveController.GenerateSubWaves(WaveController.waveCount);
	}

	/// <summary>
	/// Resets the gaps from a base of 1 second, applies per-type and per-Level changes, then adds
	/// the timers. The brutal and platform blocks must stay before the rock and mine timers are
	/// added, because they rewrite the gaps those timers use.
	/// </summary>
	public static void SetSpawnTimers(bool burstExecute = true)
	{
		standardWaveGap = 1f;
		singleSquadGap = standardWaveGap * 3.7f;
		singleMineGap = standardWaveGap * 3.7f;
		float timerMine = 0f;
		switch (WaveController.type)
		{
		case Type.Balanced:
			WaveController.singleRockGap = 2.5f;
			break;
		case Type.BulletHell:
			WaveController.standardWaveGap = 1.2f;
			WaveController.singleMineGap = 0f;
			WaveController.singleRockGap = 2.25f;
			break;
		case Type.BeamHell:
			WaveController.standardWaveGap = 0.9f;
			WaveController.singleMineGap = 0f;
			WaveController.singleRockGap = 1.5f;
			break;
		case Type.Mines:
			WaveController.singleMineGap = 0f;
			timerMine = 1.5f;
			WaveController.singleRockGap = 1f;
			break;
		case Type.Quest_Bonus:
			WaveController.singleRockGap = 0f;
			WaveController.singleMineGap = 0f;
			break;
		case Type.Quest_Boss:
			WaveController.singleRockGap = 0f;
			WaveController.singleMineGap = 0f;
			break;
		case Type.Raid:
			WaveController.singleRockGap = 0f;
			WaveController.singleMineGap = 0f;
			break;
		case Type.Boss:
			WaveController.singleRockGap = 0f;
			WaveController.singleMineGap = 0f;
			break;
		default:
			WaveController.standardWaveGap = 1f;
			WaveController.singleRockGap = 2.25f;
			break;
		}
		// Below Level 3, Balanced gives a squad gap of 1.35 and a rock gap of 12.5 with no mines.
		// Up to Level 20 the gaps shrink in steps; from 20 the base values apply.
		if (WaveController.Level < 3f)
		{
			WaveController.singleMineGap = 0f;
			WaveController.standardWaveGap *= 1.35f;
			WaveController.singleRockGap *= 5f;
			WaveController.singleSquadGap = standardWaveGap * 3.7f;
		}
		else if (WaveController.Level < 7f)
		{
			WaveController.singleMineGap = 0f;
			WaveController.singleRockGap *= 3f;
		}
		else if (WaveController.Level < 12f)
		{
			WaveController.singleMineGap *= 1.75f;
			WaveController.singleRockGap *= 1.75f;
		}
		else if (WaveController.Level < 20f)
		{
			WaveController.singleMineGap *= 1.25f;
			WaveController.singleRockGap *= 1.25f;
		}
		if (NetworkController.Singleton.isMultiplayer)
		{
			standardWaveGap -= 0.15f;
		}
		if (type != Type.BrutalRock && type != Type.BrutalMine && type != Type.Platform)
			KJTime.Add(Run, standardWaveGap, 0);
		if (WaveController.type == Type.BrutalRock)
		{
			KJTime.Add(EndGame, 60f, 1);
			if (WaveController.Level < 5f)
			{
				WaveController.singleRockGap = 2f;
			}
			else if (WaveController.Level < 10f)
			{
				WaveController.singleRockGap = 1.6f;
			}
			else if (WaveController.Level < 15f)
			{
				WaveController.singleRockGap = 1.3f;
			}
			else
			{
				WaveController.singleRockGap = 1f;
			}
			// BrutalRock at Level 8 throws a rock every 0.16 seconds for the 60-second stage.
			WaveController.singleRockGap *= 0.1f;
			WaveController.singleMineGap = 0f;
		}
		if (WaveController.type == Type.BrutalMine)
		{
			KJTime.Add(EndGame, 60f, 1);
			WaveController.singleRockGap = 0f;
			WaveController.singleMineGap = 0f;
			SpawnBrutalMine();
		}
		if (WaveController.type == Type.Platform)
		{
			WaveController.singleRockGap = 0f;
			WaveController.singleMineGap = 0f;
			// Platforms spawn at start and every 11 seconds until EndPlatform at 66 seconds; walls
			// every 4.5 seconds.
			KJTime.Add(EndPlatform, 66f, 1);
			SpawnPlatform();
			KJTime.Add(SpawnPlatform, 11f, 0);
			KJTime.Add(SpawnWall, 4.5f, 0);
		}
		// 15 percent chance of cargo in normal wave sectors, never in sector 1, sub-sector 1.
		if (KJDice.Roll(15) && type != Type.BrutalMine && type != Type.BrutalRock && type != Type.Platform && type != Type.Quest_Bonus && type != Type.Quest_Boss && type != Type.Raid && (ProfileController.SubSector>1 || ProfileController.SectorId>1))
		{
			SpawnCargo();
		}

		// The very first sub-sector of sector 1 never gets rocks.
		if (ProfileController.SectorId > 1 || ProfileController.SubSector > 1)
		{
			if (WaveController.singleRockGap != 0f)
			{
				KJTime.Add(WaveController.SpawnRock, WaveController.singleRockGap, 0);
			}
		}
		if (WaveController.singleMineGap != 0f)
		{
			KJTime.Add(WaveController.SpawnSingleMine, WaveController.singleMineGap, 0);
		}
		if (timerMine != 0f)
		{
			KJTime.Add(WaveController.SpawnLineMines, timerMine, 1);
		}
		// Running once now prepares the first sub-wave without waiting a full gap.
		if (burstExecute)
		{
			Run();
		}
	}

	public static bool CanSpawnRival
	{
		get
		{
			int cap = 81;
			int max = 90;

			// True only when SectorsUnlocked is between 82 and 89.
			if (ProfileController.SectorsUnlocked > cap && ProfileController.SectorsUnlocked < max)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Stops new platforms and wins the sector 10 seconds later.
	/// </summary>
	public static void EndPlatform()
	{
		hasPlatformList = false;
		KJTime.Remove(SpawnPlatform);
		KJTime.Add(WaveController.EndGame, 10, 1);
	}

	/// <summary>
	/// Ends the sector: blocks further bursts, returns to ambient music, clears the timers and
	/// declares the win.
	/// </summary>
	public static void EndGame()
	{
		waveIsRunning = false;
		// ClearSpawnTimers does not cover the brutal-mine timer, so it is removed here before the
		// win.
		KJTime.Remove(SpawnBrutalMineTime);
		KJCanary.Singleton.SwitchToAmbience();
		ClearSpawnTimers(true);
		GameController.WinGame();
	}

	/// <summary>
	/// Values are explicit; Calibrate builds its random pool from every member, so the removals
	/// there must track this list.
	/// </summary>
	public enum Type
	{
		Balanced = 0,
		BulletHell = 1,
		AoE = 2,
		Mines = 3,
		BeamHell = 4,
		Homing = 5,
		Elite = 6,
		Quest_Bonus = 7,
		Quest_Boss = 8,
		BrutalRock = 9,
		BrutalMine = 10,
		Platform = 11,
		Boss = 12,
		Raid = 13
	}
}
