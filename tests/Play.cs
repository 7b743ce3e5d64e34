using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Puts the engine and the game's statics back to a fresh start before each test.
static class Play
{
	public static void Fresh()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		DataController.ProfileFromJson("");
	}

	public static ItemBasic Equip(int moduleId)
	{
		ItemBasic item = new ItemBasic { id = ProfileController.NewItemId(), moduleId = moduleId, modulePower = 1f, damage = 1f, life = 1f };
		item.Calibrate();
		ProfileController.Singleton.equipList.Add(item);
		return item;
	}
}
