/*
 * Describes a ship or module item: rarity, cost, level, upgrade count and stat weights, with
 * derived prices, text colour and stats. Each stat rounds weight times level factor times (1 + 0.2
 * x upgrades), and the boost properties give the gain from one more upgrade. Calibrate rebuilds
 * the optional module from the library.
 */
using System.Text.Json.Serialization;
using UnityEngine;

public class ItemBasic
{
	public enum Rarity
	{
		Any,
		Common,
		Uncommon,
		Rare,
		Secret
	}

	public enum Type
	{
		Ship,
		Module
	}

	// Text colours by rarity: Any, Common, Uncommon, Rare, Secret.
	static readonly Color[] rarityColors =
	{
		Color.white, Color.white, new Color(0.4f, 1f, 0.3f, 1f), new Color(0.3f, 0.6f, 1f, 1f), new Color(0.85f, 0.4f, 1f, 1f)
	};

	public int id, level = 1, upgradeLevel, cost, moduleId;
	public float modulePower;
	// Stat weights: a stat at a level is its weight times Stats.NGVForLevel(level), +20% per upgrade.
	public float damage, life, armor;
	public bool isNew = true, isSpecialShip;
	public Rarity rarity = Rarity.Common;
	public Type type = Type.Module;
	/// <summary>
	/// Left out of JSON; Calibrate rebuilds it from moduleId.
	/// </summary>
	[JsonIgnore]
	public Module module;

	public string Name { get; set; }

	public Color TextColor
	{
		// The rarity's enum value indexes the colour table.
		get { return rarityColors[(int)rarity]; }
	}

	public int SalePrice
	{
		// Integer division: cost 15 sells for 7.
		get { return cost / 2; }
	}

	public int UpgradePrice
	{
		// e.g. cost 10 at upgradeLevel 2 costs 10*3/2 = 15.
		get { return cost * (upgradeLevel + 1) / 2; }
	}

	public int DamageFinal
	{
		get { return damageAtLevel(level, upgradeLevel); }
	}

	public int LifeFinal
	{
		get { return lifeAtLevel(level, upgradeLevel); }
	}

	public int ArmorFinal
	{
		get { return armorAtLevel(level, upgradeLevel); }
	}

	public int DamageBoostFromUpgrade
	{
		get { return damageAtLevel(level, upgradeLevel + 1) - DamageFinal; }
	}

	public int LifeBoostFromUpgrade
	{
		get { return lifeAtLevel(level, upgradeLevel + 1) - LifeFinal; }
	}

	public int ArmorBoostFromUpgrade
	{
		get { return armorAtLevel(level, upgradeLevel + 1) - ArmorFinal; }
	}

	public int damageAtLevel(int level, int upgradeLevel)
	{
		return StatAt(damage, level, upgradeLevel);
	}

	public int lifeAtLevel(int level, int upgradeLevel)
	{
		return StatAt(life, level, upgradeLevel);
	}

	public int armorAtLevel(int level, int upgradeLevel)
	{
		return StatAt(armor, level, upgradeLevel);
	}

	static int StatAt(float weight, int level, int upgradeLevel)
	{
		// e.g. weight 10, level factor 1, upgradeLevel 2: 10 * 1.4 = 14.
		return (int)Mathf.Round(weight * Stats.NGVForLevel(level) * (1f + 0.2f * upgradeLevel));
	}

	// Rebuilds the item's module (none for id 0) for its level and power.
	public void Calibrate()
	{
		module = null;
		if (moduleId != 0)
		{
			module = ModuleLibrary.GetFromId(moduleId);
			module.Calibrate(level, modulePower);
		}
	}
}
