using System.Collections.Generic;
using UnityEngine;

public static class ItemPattern
{
	// The ship catalogue; a ship's id is its index. Special ships cost Cores, the others Credits.
	public static List<ItemShip> ShipList = new List<ItemShip>
	{
		Ship(0, "Scout", "ps_scout", "Standard", ItemBasic.Rarity.Common, 0, 0, false, 10, 0, 100, 100),
		Ship(1, "Striker", "ps_striker", "Custom", ItemBasic.Rarity.Uncommon, 10, 0, false, 14, 5, 120, 100),
		Ship(2, "Conah", "ps_conah", "Prototype", ItemBasic.Rarity.Rare, 3, 12, true, 18, 10, 150, 120)
	};

	static readonly string[] statNames = { "Cannon", "Plating", "Hull" };

	static ItemShip Ship(int id, string name, string clip, string shipType, ItemBasic.Rarity rarity, int cost, int moduleId, bool special, float damage, float armor, float life, float energy)
	{
		ItemShip ship = new ItemShip
		{
			id = id, Name = name, shipClip = clip, shipType = shipType, rarity = rarity, cost = cost,
			moduleId = moduleId, modulePower = Module.modulePowerToUse, isSpecialShip = special, isNew = false,
			type = ItemBasic.Type.Ship, weaponName = "Player",
			baseStats = new Stats { damage = damage, armor = armor, life = life, energy = energy }
		};
		ship.Calibrate();
		return ship;
	}

	// A new module item: one stat (damage, armor or life) weighted by rarity, a random eligible
	// module, priced at the level's box cost times the rarity.
	public static ItemBasic NewItem(int level, ItemBasic.Rarity rarity)
	{
		int stat = Random.Range(0, 3);
		ItemBasic item = new ItemBasic
		{
			id = ProfileController.NewItemId(), level = level, rarity = rarity, Name = rarity + " " + statNames[stat],
			cost = (int)(Stats.BoxCostForLevel(level) * (int)rarity),
			moduleId = Module.GetRandomModuleIdFor(level, rarity), modulePower = Module.modulePowerToUse
		};
		if (stat == 0)
		{
			item.damage = 0.5f * (int)rarity;
		}
		else if (stat == 1)
		{
			item.armor = 0.5f * (int)rarity;
		}
		else
		{
			item.life = 3f * (int)rarity;
		}
		item.Calibrate();
		return item;
	}
}
