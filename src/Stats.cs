using UnityEngine;

public class Stats
{
	public float damage, armor, life, energy, lifePoints, lifePointsMax, energyPoints, energyPointsMax;

	public float LifePercent
	{
		get { return lifePoints / lifePointsMax; }
	}

	public float EnergyPercent
	{
		get { return energyPoints / energyPointsMax; }
	}

	// Incoming damage is scaled by 100 / (100 + armor), then reduced by a tenth of the armor.
	public float ArmorModifier
	{
		get { return 100f / (100f + armor); }
	}

	public float ArmorReducer
	{
		get { return armor * 0.1f; }
	}

	public float MaxLifePoints
	{
		get { return lifePointsMax; }
	}

	public Stats Clone()
	{
		return (Stats)MemberwiseClone();
	}

	// The value scale of a level: enemy hazards, module powers and item stats grow with it.
	public static float NGVForLevel(float level)
	{
		return 10f * level;
	}

	// The gem price of a common item box at a level; a fully cleared battle pays 17% of it.
	public static float BoxCostForLevel(float level)
	{
		return 100f * level;
	}
}
