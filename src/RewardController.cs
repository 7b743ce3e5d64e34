/*
 * Spawns reward pickups from the "Collectable" pool and works out the gem payout at the end of a
 * level. A normal call to SpawnRewards first runs DetermineRewardType, which sets the shared
 * static type, collectableType and spawnAsCircle. For a non-gem reward, one pickup goes at the
 * centre with rings of gems around it. For gem rewards and mini waves, rows of gems start at y 500
 * and step downward. A mini wave clears spawnAsCircle, and it stays cleared until the next normal
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardController
{
    private enum Type
    {
        Medic,
        Weapon,
        Gem,
        Item
    }
	//#########################################################################
	//	SPAWN
	//#########################################################################
	private static SquadFormation formation;
	private static float spawnPoint;
	private static float spawnPointAddMajor;
	private static float spawnPointAddMinor;

	private static int minorGroups = 2;
	private static int gemCountPerGroup = 7;
	private static int gemGap = 50;
	private static bool spawnAsCircle = true;

	private static GameObject collectableObject;
	private static Collectable collectable;

	private static Type type;
    private static Collectable.Type collectableType;

	public static void SpawnRewards(float intensity = 0.0f, bool miniWave = false, int amount = 2, float offsetValue = 0.0f)
	{
		// Zero means the steps are not set yet. With gemGap 50 the major step is -85 and the minor
		// step is -42.5.
		if (spawnPointAddMajor == 0.0f)
		{
			spawnPointAddMajor = -gemGap*2*0.85f;
			spawnPointAddMinor = -gemGap*0.85f;
		}

		if (miniWave)
		{
			spawnAsCircle = false;
		} else
		{
			DetermineRewardType();
		}

		int spawnMajor;
		float offset = 0;
		if (spawnAsCircle)
		{
			spawnMajor = 1;
			spawnPoint = -700.0f;
			// For example, intensity 1 at level 10 caps 2 to give 4 rings, and each ring gets 4 +
			// (int)(3 + 2) = 9 gems.
			minorGroups = 2 + (int)KJMath.Cap(intensity*WaveController.Level/5.0f, 0.0f, 4.0f);
			gemCountPerGroup = 4 + (int)(3.0*intensity + KJMath.Cap(WaveController.Level/5.0f, 0.0f, 5.0f));
			
			collectableObject = KJActivePool.GetNew("Collectable");
			collectable = collectableObject.GetComponent<Collectable>();
			collectable.Deploy(type: collectableType, x: 0.0f, y: spawnPoint, immediate: true);
		}
		else if (miniWave)
		{
			//dynamic point generation for side event
			spawnMajor = 1;
			minorGroups = amount;
			gemCountPerGroup = amount;				
			offset = Random.Range(-offsetValue, offsetValue);
			spawnPoint = 500.0f;
		}
		else
		{
			spawnMajor = 1;
			minorGroups = 2;
			// Level 45 gives 1.5, which the int cast cuts to 1, so each row has 2 gems.
			gemCountPerGroup = 1 + (int)KJMath.Cap((WaveController.Level)/30.0f, 0.0f, 2.0f);
			spawnPoint = 500.0f;
		}

		for (; spawnMajor > 0; spawnMajor--)
		{
			for (int spawnMinor = minorGroups; spawnMinor > 0; spawnMinor--)
			{		
				if (spawnAsCircle)
				{
					// The gap scales with spawnMinor, so the rings are laid from the widest gap
					// inward.
					formation = new SquadFormation(unitCount: gemCountPerGroup, type: SquadFormation.Type.Entourage, slotGap: gemGap*spawnMinor);
				} else
				{
					formation = new SquadFormation(unitCount: gemCountPerGroup, type: SquadFormation.Type.Line, slotGap: gemGap);
				}

				for (int i = 0; i < formation.slots.Count; i++)
				{
					SquadSlot slot = formation.slots[i];
					collectableObject = KJActivePool.GetNew("Collectable");
					collectable = collectableObject.GetComponent<Collectable>();
					collectable.Deploy(type: Collectable.Type.Gem, x: slot.x+offset, y: slot.y+spawnPoint, immediate: true);
				}

				if (!spawnAsCircle)
				{
					// Each row sits 42.5 below the one before it.
					spawnPoint = spawnPoint + spawnPointAddMinor;
				}
			}
			if (!spawnAsCircle)
			{
				spawnPoint = spawnPoint + spawnPointAddMajor;
			}
		}
	}

	public static int gainGemReward (int allEnemy, int allEnemyDie)
	{
		// When allEnemy and allEnemyDie are both zero, 0/0 gives NaN, and the check below replaces
		// it.
		float killPercent = (float)allEnemyDie / (float)allEnemy;
		// For example, a box cost of 1000 with half the enemies killed gives 85, or 170 with
		// GemDouble.
		float GemForLevelCumulated = Stats.BoxCostForLevel(ProfileController.SectorLevel) * killPercent*0.17f;
		
		if (GemForLevelCumulated < 0 || float.IsNaN (GemForLevelCumulated)) {
			GemForLevelCumulated = Stats.BoxCostForLevel(ProfileController.SectorLevel)*0.5f;
		}
		if (ProfileController.GemDouble)
		{
			GemForLevelCumulated *= 2;
		}
		return (int)Mathf.Round(GemForLevelCumulated);
	}

	private static void DetermineRewardType()
	{
		List<Type> types = new List<Type>();		
		float life = GameController.PlayerUnit.LifePercent;
		float energy = GameController.PlayerUnit.EnergyPercent;
		if (life > 0.5f)
		{
			types.Add(Type.Gem);
			types.Add(Type.Weapon);
		} else
		{
			types.Add(Type.Medic);
			types.Add(Type.Weapon);
			types.Add(Type.Gem);
		}
		// Medic joins the choices only at or below half life.
		type = KJMath.RandomMemberOf<Type>(types, false);

		if (type == Type.Gem)
		{
			spawnAsCircle = false;
		} else
		{
			spawnAsCircle = true;
		}

		// A Gem result leaves collectableType unchanged, because the row layout never reads it.
		switch (type)
		{
		case Type.Medic:
			collectableType = Collectable.Type.Medic;
			break;
		case Type.Item:
			collectableType = Collectable.Type.Yellow;
			break;
		case Type.Weapon:
			collectableType = Collectable.Type.Green;
			break;
		default:
			break;
		}
	}
}
