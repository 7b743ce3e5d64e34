/*
 * Drives the login, hub, friend-list, inbox and friend-profile scenes against a served account
 * world, then checks the loaded level, the popup headers, the stored PlayerPrefs and the server's
 * own friend lists. Each test first calls Serve to set what the server holds and opens a scene by
 * number with Open. It then fires handlers with Do and advances frames through Host. The helpers
 * share Me, the player's guest id, and read results back either from the UI or straight from
 * Server.Instance. Play.Fresh runs both when a test is built and when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameServer;
using UnityEngine;
using Xunit;
using static Play;

public class SocialTests : IDisposable
{
	/// <summary>
	/// For a guest login, SocialController.id ends up as "guest_" plus the device id, so World's
	/// first account matches the player.
	/// </summary>
	static readonly string Me = "guest_" + SystemInfo.deviceUniqueIdentifier;
	// Me (Ann) is friends with Bob; Cy and Dee asked Me.
	static readonly string World = "{'accounts':[{'id':'" + Me + "','name':'Ann','data':{'gems':500}},{'id':'bob','name':'Bob'},{'id':'cy','name':'Cy'},{'id':'dee','name':'Dee'}],"
		+ "'friends':[['" + Me + "','bob']],'requests':[{'from':'cy','to':'" + Me + "'},{'from':'dee','to':'" + Me + "'}]}";

	public SocialTests()
	{
		// Resetting here as well as in Dispose means a test starts from Play.Fresh's state even if
		// an earlier test left changes behind.
		Dispose();
	}

	public void Dispose()
	{
		Play.Fresh();
	}

	static void Escape()
	{
		// The key is held for one frame and then released, and the 1.5 s run lets the scene change
		// or popup it causes finish.
		Host.HeldKeys.Add(KeyCode.Escape);
		Host.Frame();
		Host.HeldKeys.Clear();
		Host.RunSeconds(1.5f);
	}

	static void TapPlate(string name)
	{
		// Takes the first plate whose name matches; First throws if no plate has that name, which
		// fails the test.
		All<FriendButton>().First(p => p.nameLabel.text == name).SendMessage("OnClick");
		Host.RunSeconds(1.5f);
	}

	static string Header()
	{
		// Returns null while the popup is hidden, so asserting a header also asserts that the
		// popup is open.
		return UIController.popupPanel.gameObject.activeInHierarchy ? UIController.popupPanel.headerText.text : null;
	}

	static string[] Ids(Func<FriendLists, List<Account>> list)
	{
		// Reads Me's lists from the server rather than the UI, so the asserts check what a friend
		// action stored.
		return list(Server.Instance.GetFriendLists(Me)).Select(a => a.id).ToArray();
	}

	// The player starts from a saved online guest profile with Me as its id.
	static void OpenOnlineHub(string id = null, int guest = 1)
	{
		// id defaults to Me, the account in World; isGuest 1 is a guest, and 0 is the Facebook
		// login that HubOfflineFacebookAndFailedReload uses.
		ProfileController.SocialId = id ?? Me;
		ProfileController.Singleton.isGuest = guest;
		Open(9);
	}

	[Fact]
	public void GuestLoginStoresAnOnlineGuestWithItsFriendsAndLoadsTheHangar()
	{
		Serve(World);
		Open(7);
		// Escape on level 7 goes back to level 0 before the real login starts.
		Escape();
		Assert.Equal(0, Application.loadedLevel);
		Open(7);
		Do("OnLoginGuest");
		Assert.Equal("GUEST MODE", Header());
		// Confirming GUEST MODE logs in, stores isOffline 0 and isGuest 1 and loads level 2.
		Do("OnYes");
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(ProfileController.Singleton.isOffline);
		Assert.Equal(1, ProfileController.Singleton.isGuest);
		Assert.True(SocialController.isLoggedIn);
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("isOffline"), PlayerPrefs.GetInt("isGuest")));
		// Holds Bob, the confirmed friend, then Cy and Dee, who sent requests, in World's order.
		Assert.Equal("bob cy dee", string.Join(" ", SocialController.allAmazonFriendList.Select(f => f.id)));
		// The 500 gems come from the account's data in World.
		Assert.Equal(500, ProfileController.Gems);
	}

	// A changed device id retries the old one; the vendor id is restored either way.
	[Theory]
	[InlineData("OnLoginGuest", "guest_old", 2)]
	[InlineData("OnLoginGuest", null, 12)]
	[InlineData("OnLoginFB", "fb42", 2)]
	[InlineData("OnLoginFB", null, 12)]
	public void TheAccountCheckLeadsToTheHangarOrTheNameScene(string handler, string account, int level)
	{
		bool fb = handler == "OnLoginFB";
		if (fb)
			AccessToken.CurrentAccessToken = new AccessToken { UserId = "fb42" };
		else
			PlayerPrefs.SetString("guestId", "guest_old");
		// The "{}" world has no account to find, which sends both logins to level 12; with the
		// account served they reach level 2 with Bob as the one confirmed friend.
		Serve(account == null ? "{}" : "{'accounts':[{'id':'" + account + "','name':'Old'},{'id':'bob','name':'Bob'}],'friends':[['" + account + "','bob']]}");
		Open(7);
		Do(handler);
		Do("OnYes");
		Assert.Equal(level, Application.loadedLevel);
		// For a guest the id stays Me even when "guest_old" is the account found; that account
		// lands in ProfileController.SocialId instead.
		Assert.Equal(fb ? "fb42" : Me, SocialController.id);
		if (account != null)
			Assert.Equal(account, ProfileController.SocialId);
		if (account != null)
			Assert.Equal("bob", SocialController.friendListConfirmed.Single().id);
	}

	[Theory]
	[InlineData("{'reachable':false}", "OnLoginGuest", "CONNECTION ERROR")]
	[InlineData("{}", "OnLoginFB", "CONNECTION ERROR")]
	[InlineData("{}", "PromptOffline", "OFFLINE MODE")]
	public void OfflinePlayIsOfferedAndStored(string server, string handler, string header)
	{
		Serve(server);
		Open(7);
		Do(handler);
		// PromptOffline opens OFFLINE MODE itself; the two logins first need OnYes on their
		// confirm popup before the error popup shows.
		if (handler != "PromptOffline")
			Do("OnYes");
		Assert.Equal(header, Header());
		// Accepting the offline offer loads level 12 and stores isOffline 1.
		Do("OnYes");
		Assert.Equal(12, Application.loadedLevel);
		Assert.True(ProfileController.Singleton.isOffline);
		Assert.Equal(1, PlayerPrefs.GetInt("isOffline"));
	}

	[Fact]
	public void OnlineHubReloadsOnceAndShowsTheLogin()
	{
		Serve(World);
		OpenOnlineHub();
		SocialMenuController hub = All<SocialMenuController>().First();
		Assert.Equal("Logged in as Guest", hub.loginLabel.text);
		Assert.Equal("ANN", hub.displayLabel.text);
		// The badge counts World's two requests, from Cy and Dee.
		Assert.Equal("2", hub.inboxButton.badgeLabel.text);
		Assert.True(hub.connectFacebookButton.gameObject.activeSelf);
		Assert.False(hub.facebookFriendButton.gameObject.activeSelf);
		// After the hub's one reload this flag is off, so the hub doesn't reload again.
		Assert.False(SocialController.shouldLoadInfo);
		Do("GoToSent");
		Assert.Equal(10, Application.loadedLevel);
		Assert.Equal(SocialController.ListType.Sent, SocialController.FriendListType);
	}

	[Fact]
	public void HubOfflineFacebookAndFailedReload()
	{
		ProfileController.Singleton.isOffline = true;
		ProfileController.DisplayName = "Zed";
		// Offline, the label shows the pilot name, GoToFriendList stays on level 9 and GoToInbox
		// still opens level 10.
		Open(9);
		Assert.Equal("Pilot Name : Zed", All<SocialMenuController>().First().loginLabel.text);
		Do("GoToFriendList");
		Assert.Equal(9, Application.loadedLevel);
		Do("GoToInbox");
		Assert.Equal(10, Application.loadedLevel);

		Dispose();
		Serve(World);
		// An id the served world doesn't hold leaves the hub unconnected, and 10 s later it is
		// back on level 2.
		OpenOnlineHub("nobody");
		Assert.Equal("Not Connected.", All<SocialMenuController>().First().loginLabel.text);
		Host.RunSeconds(10f);
		Assert.Equal(2, Application.loadedLevel);

		Dispose();
		Serve(World);
		// A Facebook token for Me with isGuest 0 connects as Ann and hides the connect button.
		AccessToken.CurrentAccessToken = new AccessToken { UserId = Me };
		OpenOnlineHub(null, 0);
		SocialMenuController hub = All<SocialMenuController>().First();
		Assert.Equal("Connected as Ann", hub.loginLabel.text);
		Assert.False(hub.connectFacebookButton.gameObject.activeSelf);
		Do("GoToFacebookList");
		Assert.Equal(SocialController.ListType.Facebook, SocialController.FriendListType);
		Assert.Equal("Your Friend List is empty.", All<FriendListPanel>().First().listLabel.text);
	}

	[Fact]
	public void FriendListOpensAFriendsProfile()
	{
		Serve(World);
		OpenOnlineHub();
		Do("GoToFriendList");
		// Escape from the list returns to the hub on level 9.
		Escape();
		Assert.Equal(9, Application.loadedLevel);
		Do("GoToFriendList");
		TapPlate("Bob");
		Assert.Equal(11, Application.loadedLevel);
		// The tapped friend becomes ProfileController.Rival and shows on level 11 with an
		// upper-case name.
		Assert.Equal("bob", ProfileController.Rival.facebook_id);
		Assert.Equal("BOB", All<FriendProfileController>().First().friendName.text);
	}

	[Fact]
	public void InboxRewardsAndEmptyLists()
	{
		ProfileController.HelpedFriends = 2;
		ProfileController.HelpedStrangers = 1;
		ProfileController.Singleton.hasGoldReward = true;
		SocialController.FriendListType = SocialController.ListType.Inbox;
		Open(10);
		// Two helped friends plus one helped stranger make 3 pilots, and the reward reads +30.
		Assert.Equal("REWARD +30", All<FriendButton>().First(p => p.nameLabel.text == "PILOTS HELPED: 3").statusLabel.text);
		TapPlate("DAILY REWARD");
		Assert.Equal(14, Application.loadedLevel);

		// Offline the daily reward waits for the next day session.
		foreach (bool claimed in new[] { true, false })
		{
			Dispose();
			ProfileController.Singleton.isOffline = true;
			// The claimed pass stores NistTime.DaySession(1) as the day session; the other pass
			// stores "0".
			PlayerPrefs.SetString(ProfileController.keyDaySession, claimed ? NistTime.DaySession(1) : "0");
			Open(10);
			// With that session stored the inbox is empty and shows its message; with "0" the
			// DAILY REWARD plate shows and the label is blank.
			Assert.Equal(claimed ? "Your Inbox is empty." : "", All<FriendListPanel>().First().listLabel.text);
			Assert.Equal(!claimed, All<FriendButton>().Any(p => p.nameLabel.text == "DAILY REWARD"));
		}

		Dispose();
		SocialController.FriendListType = SocialController.ListType.Sent;
		Open(10);
		// The Sent list has its own empty message.
		Assert.Equal("Your Request list is empty.", All<FriendListPanel>().First().listLabel.text);
	}

	[Fact]
	public void AcceptingThenRemovingChangesTheServersFriends()
	{
		Serve(World);
		OpenOnlineHub();
		Do("GoToInbox");
		TapPlate("Cy");
		FriendProfileController profile = All<FriendProfileController>().First();
		Assert.Equal("Accept Request", profile.acceptButton.label.text);
		Assert.Equal("Decline Request", profile.declineButton.label.text);
		// The first SocialAction accepts Cy's request and puts cy in the server's confirmed list;
		// the second removes the friend again.
		Do("SocialAction");
		Assert.Equal("Remove Friend", profile.socialButton.label.text);
		Assert.Contains("cy", Ids(f => f.confirmed));
		Do("SocialAction");
		Assert.Equal("Add Friend", profile.socialButton.label.text);
		Assert.DoesNotContain("cy", Ids(f => f.confirmed));
		// Back from the profile returns to the inbox on level 10.
		Do("OnBack");
		Assert.Equal(10, Application.loadedLevel);
	}

	[Fact]
	public void EachFriendActionChangesTheRelationAndTheButtons()
	{
		Serve(World);
		OpenOnlineHub();
		Do("GoToInbox");
		TapPlate("Dee");
		FriendProfileController profile = All<FriendProfileController>().First();
		// Declining Dee's request drops it from requestedOfMe and offers Add Friend.
		Do("DeclineAction");
		Assert.Equal("Add Friend", profile.socialButton.label.text);
		Assert.DoesNotContain("dee", Ids(f => f.requestedOfMe));
		// Adding sends Me's own request: the accept button shows the wait, the social button hides
		// and dee joins requestedByMe.
		Do("SocialAction");
		Assert.Equal("Waiting for Response", profile.acceptButton.label.text);
		Assert.False(profile.socialButton.gameObject.activeSelf);
		Assert.Contains("dee", Ids(f => f.requestedByMe));
		// Waiting for Response makes no call.
		Do("SocialAction");
		Assert.Contains("dee", Ids(f => f.requestedByMe));
		// Declining while waiting withdraws the request, leaving requestedByMe empty.
		Do("DeclineAction");
		Assert.Equal("Add Friend", profile.socialButton.label.text);
		Assert.Empty(Ids(f => f.requestedByMe));

		// Back after a battle with cargo collected loads level 4 and clears the cargo flag;
		// without cargo it loads level 2.
		TapBack(true, true, 4);
		Assert.False(ProfileController.hasCollectedCargo);
		TapBack(true, false, 2);
	}

	void TapBack(bool postBattle, bool cargo, int level)
	{
		Open(11);
		FriendProfileController.isPostBattle = postBattle;
		ProfileController.hasCollectedCargo = cargo;
		Do("OnBack");
		Assert.Equal(level, Application.loadedLevel);
		Scenes.Outside = -1;
	}
}
