using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Puts the engine and the game's statics back to a fresh start before each test.
static class Play
{
	static int itemIds;

	public static void Fresh()
	{
		itemIds = 0;
		Host.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.seed = 1;
		DataController.ProfileFromJson("");
		InputController.UnlockControls();
		MenuController.isShutterClosed = false;
		tk2dCamera.ScreenHeight = 480f;
		Scenes.Outside = -1;
		ProfileController.Rival = null;
		ProfileController.previewMode = ProfileController.allyStandby = ProfileController.GemDouble = ProfileController.hasCollectedCargo = false;
		ProfileController.previewShip = 0;
		FriendProfileController.isPostBattle = false;
		SocialController.id = SocialController.oldID = SocialController.vendorId = SocialController.friendId = null;
		SocialController.isLoggedIn = false;
		SocialController.shouldLoadInfo = true;
		SocialController.FriendListType = SocialController.ListType.Friends;
		SocialController.friendItem = null;
		SocialController.friendListConfirmed = new List<FriendItem>();
		SocialController.friendListRequest = new List<FriendItem>();
		SocialController.friendListSent = new List<FriendItem>();
		SocialController.allFacebookFriendList = new List<FriendItem>();
		SocialController.allAmazonFriendList = new List<FriendItem>();
		Facebook.Unity.AccessToken.CurrentAccessToken = null;
		GameServer.Server.Instance = null;
		Stores.StoreManager.TestPaid.Clear();
	}

	// The game's server with the accounts and relations given (single quotes for double).
	public static void Serve(string json)
	{
		string f = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllText(f, json.Replace('\'', '"'));
		GameServer.Server.Instance = new GameServer.Server(f);
		System.IO.File.Delete(f);
	}

	// A new item id, unique since the last Fresh.
	public static int ItemId() => ++itemIds;

	public static ItemBasic Equip(int moduleId)
	{
		ItemBasic item = new ItemBasic { id = ItemId(), moduleId = moduleId, modulePower = 1f, damage = 1f, life = 1f };
		item.Calibrate();
		ProfileController.Singleton.equipList.Add(item);
		return item;
	}

	public static IEnumerable<T> All<T>() => Host.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

	// Loads a scene as MenuController does, through the example's scene builder.
	public static void Open(int scene)
	{
		Application.LoadLevelHook = Scenes.Load;
		Application.LoadLevel(scene);
		Host.RunSeconds(1.5f);
	}

	// Through the shown button that sends it, else to every object, as the example does.
	public static void Do(string method)
	{
		BlitzButton b = All<BlitzButton>().FirstOrDefault(x => x.methodName == method);
		if (b != null)
			b.SendMessage("OnClick");
		else
			foreach (GameObject g in All<Transform>().Select(t => t.gameObject).ToList())
				g.SendMessage(method);
		Host.RunSeconds(1.5f);
	}
}
