using System.Text.Json;
using UnityEngine;

// Saves the profile as JSON in PlayerPrefs "profile", and on the server while logged in.
public static class DataController
{
	const string ProfileKey = "profile";
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

	// The device's first guest id, kept by SocialController.LoadSocialGuestID.
	public static string GuestKey
	{
		get { return PlayerPrefs.GetString("guestId"); }
	}

	// The callbacks come from the server's answer when logged in, else onSuccess at once.
	// A failed server save writes the local copy again once onFail has rolled the profile back.
	public static void SaveAllData(bool force = false, KJTime.TimeDelegate onSuccess = null, KJTime.TimeDelegate onFail = null)
	{
		string json = SaveLocal();
		if (SocialController.isLoggedIn)
		{
			DB.Singleton.CallDatabase("SaveData", onSuccess, delegate
			{
				if (onFail != null)
				{
					onFail();
				}
				SaveLocal();
			}, json);
		}
		else if (onSuccess != null)
		{
			onSuccess();
		}
	}

	static string SaveLocal()
	{
		string json = ProfileToJson();
		PlayerPrefs.SetString(ProfileKey, json);
		PlayerPrefs.Save();
		return json;
	}

	// Loads what the last server login brought, else the local copy; the account's identity,
	// which the login has just set, is kept.
	public static void LoadSocialData()
	{
		string id = ProfileController.SocialId, name = ProfileController.DisplayName, socialName = ProfileController.SocialName;
		string data = DB.Singleton.lastLoadedData;
		if (string.IsNullOrEmpty(data))
		{
			LoadLocalData();
		}
		else
		{
			ProfileFromJson(data);
		}
		ProfileController.SocialId = id;
		ProfileController.DisplayName = name;
		ProfileController.SocialName = socialName;
	}

	public static void LoadLocalData()
	{
		if (PlayerPrefs.HasKey(ProfileKey))
		{
			ProfileFromJson(PlayerPrefs.GetString(ProfileKey));
		}
	}

	public static string ProfileToJson()
	{
		return JsonSerializer.Serialize(ProfileController.Singleton, options);
	}

	public static void ProfileFromJson(string json)
	{
		ProfileController.Singleton = Parse(json);
		ProfileController.CalibrateStats();
	}

	public static RivalProfile RivalFromJson(string displayName, string facebookId, string json)
	{
		ProfileController p = Parse(json);
		return new RivalProfile { displayName = displayName, facebook_id = facebookId, sector = p.sectorsUnlocked, shipId = p.shipId, equipList = p.equipList, stats = ProfileController.StatsFor(p.shipId, p.equipList) };
	}

	// An account without saved data reads as a new profile.
	static ProfileController Parse(string json)
	{
		ProfileController p = string.IsNullOrEmpty(json) ? new ProfileController() : JsonSerializer.Deserialize<ProfileController>(json, options);
		// A missing equipped item stays a null entry: the inventory shows its slot empty.
		p.inventoryList.RemoveAll(item => item == null);
		foreach (ItemBasic item in p.equipList)
		{
			item?.Calibrate();
		}
		foreach (ItemBasic item in p.inventoryList)
		{
			item.Calibrate();
		}
		return p;
	}
}
