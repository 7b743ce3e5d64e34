/*
 * Builds the fixed ship catalogue. Each entry is a ship item with base stats and its built-in
 * module id (0 for none) at the shared module power, and each is calibrated before it goes in the
 * list.
 */
using System.Collections.Generic;

public static class ItemPattern
{
	// The ship catalogue; a ship's id is its index. Special ships cost Cores, the others Credits.
	public static List<ItemShip> ShipList = new List<ItemShip>
	{
		Ship(0, "Scout", "ps_scout", "Standard", ItemBasic.Rarity.Common, 0, 0, false, 10, 0, 100, 100),
		Ship(1, "Striker", "ps_striker", "Custom", ItemBasic.Rarity.Uncommon, 10, 0, false, 14, 5, 120, 100),
		Ship(2, "Conah", "ps_conah", "Prototype", ItemBasic.Rarity.Rare, 3, 12, true, 18, 10, 150, 120)
	};

	static ItemShip Ship(int id, string name, string clip, string shipType, ItemBasic.Rarity rarity, int cost, int moduleId, bool special, float damage, float armor, float life, float energy)
	{
		ItemShip ship = new ItemShip
		{
			id = id, Name = name, shipClip = clip, shipType = shipType, rarity = rarity, cost = cost,
			moduleId = moduleId, modulePower = Module.modulePowerToUse, isSpecialShip = special, isNew = false,
			type = ItemBasic.Type.Ship,
			baseStats = new Stats { damage = damage, armor = armor, life = life, energy = energy }
		};
		// Builds the ship's module from moduleId, so Conah carries module 12 and the others none.
		ship.Calibrate();
		return ship;
	}
}
