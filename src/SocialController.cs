/*
 * Keeps the player's social state in static fields. A guest id is built from the device
 * identifier, and the first one ever seen is kept in PlayerPrefs as oldID. Login goes through a
 * database call that sets isLoggedIn only on success. The friend lists can be merged into one, and
 * a rival challenge flags the profile and loads scene 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SocialController
{
	public enum ListType { Friends, Facebook, Inbox, Sent }

	public static string id, oldID, vendorId, friendId;
	public static bool isLoggedIn, shouldLoadInfo = true, friendRequestStatus;
	public static List<FriendItem> friendListConfirmed = new List<FriendItem>(), friendListRequest = new List<FriendItem>(), friendListSent = new List<FriendItem>();
	public static List<FriendItem> allFacebookFriendList = new List<FriendItem>(), allAmazonFriendList = new List<FriendItem>();
	public static FriendItem friendItem;
	public static ListType FriendListType;

	// The guest id comes from the device; the first one is kept, so a device whose id changed
	// can still reach its old account (oldID) while id/vendorId are the current one.
	public static void LoadSocialGuestID()
	{
		vendorId = id = "guest_" + SystemInfo.deviceUniqueIdentifier;
		if (!PlayerPrefs.HasKey("guestId"))
		{
			PlayerPrefs.SetString("guestId", id);
			PlayerPrefs.Save();
		}
		oldID = PlayerPrefs.GetString("guestId");
	}

	public static void BeginLogin(string id, KJTime.TimeDelegate ok, KJTime.TimeDelegate fail)
	{
		// The parameter id shadows the static field, so the field stays unchanged; isLoggedIn is
		// set before ok runs.
		DB.Singleton.CallDatabase("Login", delegate
		{
			isLoggedIn = true;
			ok();
		}, fail, id);
	}

	public static void MergeFriendLists()
	{
		// A fresh list on each call, so anyone holding the earlier one keeps its old contents.
		allAmazonFriendList = new List<FriendItem>();
		allAmazonFriendList.AddRange(friendListConfirmed);
		allAmazonFriendList.AddRange(friendListRequest);
		allAmazonFriendList.AddRange(friendListSent);
	}

	public static void BeginChallenge()
	{
		// Without a rival, nothing is flagged and no scene loads.
		if (ProfileController.Rival == null)
			return;
		ProfileController.Singleton.isFightingRival = true;
		MenuController.LoadToScene(1);
	}
}
