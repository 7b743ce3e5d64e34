using System.Collections.Generic;
using UnityEngine;

// What the next squad looks like, drawn from the sector's seeded dice.
public class WaveData
{
	public enum Mode
	{
		REWARD,
		LIGHT,
		MEDIUM,
		HEAVY
	}

	public SquadFormation.Type formation = SquadFormation.Type.Line;

	public SquadManeuver maneuver = SquadManeuver.DIVE;

	public int size = 1;

	public List<EnemyPattern> unitPatterns = new List<EnemyPattern>();

	// waveMod runs from 0 (REWARD) to 3 (HEAVY): each step adds a unit to the squad and makes
	// the tougher pattern likelier. A squad has 2 + waveMod units plus 0 or 1; lone units and
	// elites come one at a time.
	public void Calibrate(float waveMod, bool isElite, bool isSquad, bool isBoss)
	{
		formation = KJDice.RandomMemberOf(KJConvert.EnumToList<SquadFormation.Type>(), false);
		maneuver = (SquadManeuver)KJDice.SeededRange(0, (int)SquadManeuver.LONE);
		size = (isSquad && !isElite) ? 2 + (int)waveMod + KJDice.SeededRange(0, 2) : 1;
		unitPatterns.Clear();
		for (int i = 0; i < size; i++)
		{
			unitPatterns.Add(PatternFor(waveMod, isElite, isBoss));
		}
	}

	private static EnemyPattern PatternFor(float waveMod, bool isElite, bool isBoss)
	{
		if (isElite)
		{
			return WaveController.TestElite ? WaveController.TestElitePattern : EnemyPattern.Elite_RedLaser2;
		}
		if (WaveController.TestEnemy)
		{
			return WaveController.TestEnemyPattern;
		}
		if (isBoss || KJDice.SeededRoll(0.15f * waveMod))
		{
			return EnemyPattern.SwirlGreen;
		}
		return EnemyPattern.Standard;
	}

	// Modes ramp up through a chunk: the first wave is LIGHT, the second up to MEDIUM, later ones
	// up to HEAVY, and any wave after the first may turn out a REWARD wave.
	public List<Mode> GetWavePatternForCount(int count)
	{
		List<Mode> modes = new List<Mode>();
		for (int i = 0; i < count; i++)
		{
			Mode mode = (Mode)KJDice.SeededRange(1, 2 + Mathf.Min(i, 2));
			if (i > 0 && KJDice.SeededRoll(0.1f))
			{
				mode = Mode.REWARD;
			}
			modes.Add(mode);
		}
		return modes;
	}

	public void OverridePatterns(EnemyPattern pattern)
	{
		for (int i = 0; i < unitPatterns.Count; i++)
		{
			unitPatterns[i] = pattern;
		}
	}
}
