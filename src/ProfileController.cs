/*
 * Holds the player's money, hearts, sector progress, ship and items on one lazily created
 * singleton, and the first read loads the local save and computes finalStats. Every equip or ship
 * change recomputes finalStats. Heart refills are kept as a UTC tick mark: LoseHeart pushes the
 * mark later, and GainHeart and RestoreHeart clear it once hearts are full. A win advances the
 * sub-sector and can raise SectorsUnlocked.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using UnityEngine;

// The player's profile. Its statics read and write the singleton; DataController saves the
// [JsonInclude] fields and the public ones that are not [JsonIgnore].
public class ProfileController
{
	/// <summary>
	/// Seconds one lost heart takes to come back. LoseHeart turns this into ticks.
	/// </summary>
	public const int SecondsPerRefill = 600;
	public const int MaxEquip = 4;
	public const int MaxHearts = 4;
	public const string keyDaySession = "daySession";
	public const string VersionID = "1.0";

	static ProfileController singleton;
	static SectorController sector;

	public static RivalProfile Rival;
	public static long HeartTimeAdjuster;
	public static bool allyStandby, previewMode, secretBoss, secretMission, secretRaid, GemDouble, hasCollectedCargo, IsLoadData;
	public static int previewShip;

	public List<ItemBasic> equipList = new List<ItemBasic>(), inventoryList = new List<ItemBasic>();
	public int shipId;
	/// <summary>
	/// Derived from shipId and equipList by CalibrateStats, so it is rebuilt instead of saved.
	/// </summary>
	[JsonIgnore]
	public Stats finalStats;
	// Set by the login screen together with the PlayerPrefs of the same names.
	[JsonIgnore]
	public int isGuest = PlayerPrefs.GetInt("isGuest");
	[JsonIgnore]
	public bool isOffline = PlayerPrefs.GetInt("isOffline") == 1;
	[JsonIgnore]
	public bool hasGoldReward, isFightingRival, adsReviveAvailable = true;
	[JsonIgnore]
	public int loadSectorWhenEndAds;

	/// <summary>
	/// Defaults for a profile with no save: sector 1, sub-sector 1, one sector unlocked and full
	/// hearts.
	/// </summary>
	[JsonInclude]
	internal int credits = 5, gems = 200, shipParts, hearts = MaxHearts, sectorId = 1, subSector = 1, sectorsUnlocked = 1, helpedFriends, helpedStrangers;
	[JsonInclude]
	internal long refillMarkedTime;
	[JsonInclude]
	internal string displayName = string.Empty, socialId = string.Empty, socialName = string.Empty;
	[JsonInclude]
	internal List<int> unlockedShips = new List<int> { 0 };

	public static ProfileController Singleton
	{
		get
		{
			if (singleton == null)
			{
				// Assigned before LoadLocalData runs, so a Singleton read during the load finds it
				// set and does not build another.
				singleton = new ProfileController();
				DataController.LoadLocalData();
				CalibrateStats();
			}
			return singleton;
		}
		// Replacing the singleton does not rerun CalibrateStats.
		internal set { singleton = value; }
	}

	public static int Credits { get { return Singleton.credits; } set { Singleton.credits = value; } }
	public static int Gems { get { return Singleton.gems; } set { Singleton.gems = value; } }
	public static int ShipParts { get { return Singleton.shipParts; } set { Singleton.shipParts = value; } }
	public static int Hearts { get { return Singleton.hearts; } set { Singleton.hearts = value; } }
	// Ticks (UTC) when all hearts are back; 0 when none is pending.
	public static long RefillMarkedTime { get { return Singleton.refillMarkedTime; } set { Singleton.refillMarkedTime = value; } }
	public static int SectorId { get { return Singleton.sectorId; } set { Singleton.sectorId = value; } }
	public static int SubSector { get { return Singleton.subSector; } set { Singleton.subSector = value; } }
	public static int SectorsUnlocked { get { return Singleton.sectorsUnlocked; } set { Singleton.sectorsUnlocked = value; } }
	public static int HelpedFriends { get { return Singleton.helpedFriends; } set { Singleton.helpedFriends = value; } }
	public static int HelpedStrangers { get { return Singleton.helpedStrangers; } set { Singleton.helpedStrangers = value; } }
	public static string DisplayName { get { return Singleton.displayName; } set { Singleton.displayName = value; } }
	public static string SocialId { get { return Singleton.socialId; } set { Singleton.socialId = value; } }
	public static string SocialName { get { return Singleton.socialName; } set { Singleton.socialName = value; } }

	public static float SectorLevel
	{
		// Each sub-sector adds 0.35, so sector 2, sub-sector 3 gives 2 + 1.05 = 3.05.
		get { return SectorId + 0.35f * SubSector; }
	}

	public static SectorController Sector
	{
		get
		{
			// Rebuilt whenever SectorId changes, so the cached controller always matches the
			// current sector.
			if (sector == null || sector.sectorId != SectorId)
			{
				sector = new SectorController { sectorId = SectorId };
			}
			return sector;
		}
	}

	public static int InboxCount
	{
		get { return SocialController.friendListRequest.Count; }
	}

	public static bool HasEquipSpace
	{
		get { return Singleton.equipList.Count < MaxEquip; }
	}

	// A ship's base stats plus the stats of the items on it, with life and energy filled.
	internal static Stats StatsFor(int shipId, List<ItemBasic> items)
	{
		Stats stats = ItemPattern.ShipList[shipId].baseStats.Clone();
		foreach (ItemBasic item in items)
		{
			if (item == null)
			{
				continue;
			}
			stats.damage += item.DamageFinal;
			stats.armor += item.ArmorFinal;
			stats.life += item.LifeFinal;
		}
		// Current life and energy start full, at their computed maximums.
		stats.lifePoints = stats.lifePointsMax = stats.life;
		stats.energyPoints = stats.energyPointsMax = stats.energy;
		return stats;
	}

	public static void CalibrateStats()
	{
		Singleton.finalStats = StatsFor(Singleton.shipId, Singleton.equipList);
	}

	// An item bought while every slot is taken goes to the inventory.
	public static void EquipItem(ItemBasic item)
	{
		// Removing from the inventory first keeps an item moved out of it from being listed twice.
		// With all four slots taken, it goes back to the inventory.
		Singleton.inventoryList.Remove(item);
		(HasEquipSpace ? Singleton.equipList : Singleton.inventoryList).Add(item);
		CalibrateStats();
	}

	public static void UnequipItem(ItemBasic item)
	{
		Singleton.equipList.Remove(item);
		Singleton.inventoryList.Add(item);
		CalibrateStats();
	}

	public static bool IsItemEquipped(ItemBasic item)
	{
		return Singleton.equipList.Contains(item);
	}

	public static void EquipShip(ItemShip ship)
	{
		Singleton.shipId = ship.id;
		CalibrateStats();
	}

	public static void UnlockShip(int id)
	{
		// Keeps each id in the list at most once.
		if (!IsShipUnlocked(id))
		{
			Singleton.unlockedShips.Add(id);
		}
	}

	public static void LockShip(int id)
	{
		// Nothing happens if the id is not unlocked.
		Singleton.unlockedShips.Remove(id);
	}

	public static bool IsShipUnlocked(int id)
	{
		return Singleton.unlockedShips.Contains(id);
	}

	public static void GainHeart()
	{
		// Capped at MaxHearts. Once hearts are full, the refill mark clears, even if they were
		// full already.
		if (Hearts < MaxHearts)
		{
			Hearts++;
		}
		if (Hearts == MaxHearts)
		{
			RefillMarkedTime = 0;
		}
	}

	public static void RestoreHeart()
	{
		Hearts = MaxHearts;
		RefillMarkedTime = 0;
	}

	// The lost heart comes back SecondsPerRefill after the ones already pending (or after now).
	public static void LoseHeart()
	{
		Hearts--;
		// With nothing pending, the mark is now plus 600 s. Losing a second heart 100 s later
		// gives max(first mark, now) + 600 s, which is 1200 s after the first loss.
		RefillMarkedTime = Math.Max(RefillMarkedTime, DateTime.UtcNow.Ticks) + SecondsPerRefill * TimeSpan.TicksPerSecond;
	}

	// After a win: the next sub-sector, past 6 the next sector's first.
	public static void UnlockNextSubSector()
	{
		// From sub-sector 6 a win moves to the next sector's first, so 3-6 becomes 4-1.
		SubSector++;
		if (SubSector > 6)
		{
			SubSector = 1;
			SectorId++;
		}
		// SectorsUnlocked only rises, so replaying an earlier sector keeps later ones open.
		if (SectorId > SectorsUnlocked)
		{
			SectorsUnlocked = SectorId;
		}
	}
}

/// <summary>
/// The data held in ProfileController.Rival: a name, sector, ship, equipment and stats.
/// </summary>
public class RivalProfile
{
	public string displayName, facebook_id;
	public int sector, shipId;
	public List<ItemBasic> equipList;
	public Stats stats;
}
