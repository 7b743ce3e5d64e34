/*
 * Runs the social menu. It connects to Facebook, logs in through SocialController, fills in labels
 * and buttons, and opens the friend, Facebook, inbox and sent lists. Each list is opened by
 * setting SocialController.FriendListType and then loading the FriendList scene, where
 * FriendListPanel.Refresh reads that type. A login ends in OnDataLoaded, which asks the database
 * for the friend list and then refreshes the view through CalibrateForUser. CalibrateNull is the
 * failure path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;

public class SocialMenuController : MonoBehaviour
{
	public UILabel loginLabel;
	public UILabel displayLabel;
	public BlitzButton inboxButton;
	public BlitzButton connectFacebookButton;
	public BlitzButton facebookFriendButton;

	ConnectFacebook connectFB = new ConnectFacebook();

	private void Start()
	{
		Debug.Log("ProfileController.Singleton.isOffline " + ProfileController.Singleton.isOffline);
		if (!ProfileController.Singleton.isOffline)
		{
			CalibrateForUser();
			if (SocialController.shouldLoadInfo)
			{
				// Queues a data reload through KJTime and clears the flag, so a later Start
				// doesn't queue another one.
				KJTime.Add(ReloadData, 0.2f, 1);
				SocialController.shouldLoadInfo = false;
			}
		}
		else
		{
			CalibrateForUser();
			Debug.Log("Offline Mode");
		}
	}

	private void OnFacebookLoginSuccess()
	{
		SocialController.id = AccessToken.CurrentAccessToken.UserId;
		// A Facebook login marks the account as not a guest and not offline, both in the profile
		// and in PlayerPrefs.
		ProfileController.Singleton.isGuest = 0;
		PlayerPrefs.SetInt("isGuest", 0);
		PlayerPrefs.SetInt("isOffline", 0);
		UIController.RefreshWaitDuration(15.0f);

		// Uses the Facebook user id as the login id. OnDataLoaded runs on success and
		// CalibrateNull on failure.
		SocialController.BeginLogin(SocialController.id, OnDataLoaded, CalibrateNull);
	}
	private void WaitDataFacebook()
	{

	}
	private void OnFacebookLoginFail()
	{
		UIController.ShowError("ERROR", "Could not connect to Facebook. Please try again later.");
	}
	private void OnAccountId()
	{
		UIController.ShowSingleClose("ACCOUNT ID",
		                              "DN: " + ProfileController.DisplayName + "\n\n" +
		                              " SID: " + ProfileController.SocialId + "\n\n" +
		                              " DUI: " + SystemInfo.deviceUniqueIdentifier + "\n\n" +
		                              " GK: " + DataController.GuestKey);
	}
	
	private void OnBack()
	{
		MenuController.LoadToScene(SceneId.Hangar);
	}
	private void ReloadData()
	{
		// If the wait runs out, OnFailClose closes the popup and returns to the Hangar scene.
		UIController.ShowWait(10.0f, OnFailClose);
		SocialController.BeginLogin(SocialController.id, OnDataLoaded, CalibrateNull);
	}
	
	private void ConnectWithFB()
	{
		UIController.ShowWait(15.0f);
		Debug.Log("FB.IsLoggedIn " + FB.IsLoggedIn);
		CheckLogin();
	}
	
	private void CheckLogin()
	{
		// An existing Facebook session skips the connect step and goes straight to the login.
		if (FB.IsLoggedIn)
		{
			OnFacebookLoginSuccess();
		}
		else
		{
			connectFB.Connect(OnFacebookLoginSuccess, OnFacebookLoginFail);
		}
	}
	
	private void OnLoadFailed()
	{
		UIController.ShowPopup("POP UP", "Body Text Here!");
	}
	private void OnFailClose()
	{
		UIController.ClosePopUp();
		MenuController.LoadToScene(SceneId.Hangar);
	}
	private void GoToFriendList()
	{
		if (SocialController.isLoggedIn)
		{
			SocialController.FriendListType = SocialController.ListType.Friends;
			MenuController.LoadToScene(SceneId.FriendList);
		}
	}
	private void GoToFacebookList()
	{
		if (FB.IsLoggedIn)
		{
			UIController.ShowWait(15.0f);
			connectFB.RequestFacebookFriendList(OnGetFacebookFriendList);
		}
	}
	private void GoToInbox()
	{
		// Offline players can open the inbox without a login, because FriendListPanel builds the
		// offline inbox locally.
		if (ProfileController.Singleton.isOffline)
		{
			SocialController.FriendListType = SocialController.ListType.Inbox;
			MenuController.LoadToScene(SceneId.FriendList);
		}
		else
		{
			if (SocialController.isLoggedIn)
			{
				SocialController.FriendListType = SocialController.ListType.Inbox;
				MenuController.LoadToScene(SceneId.FriendList);
			}
		}
		
	}
	private void GoToSent()
	{
		if (SocialController.isLoggedIn)
		{
			SocialController.FriendListType = SocialController.ListType.Sent;
			MenuController.LoadToScene(SceneId.FriendList);
		}
	}
	
	private void OnGetFacebookFriendList()
	{
		// Closes the wait popup opened in GoToFacebookList before switching scenes.
		UIController.ClosePopUp();
		CalibrateForUser();
		SocialController.FriendListType = SocialController.ListType.Facebook;
		MenuController.LoadToScene(SceneId.FriendList);
	}
	
	private IEnumerator WaitLogin()
	{
		// Checks once per frame until the Facebook profile is set, then logs in with its id.
		while (true)
		{
			if (connectFB.isSetProfile)
			{
				SocialController.BeginLogin((string)FacebookData.myProfile["id"], OnDataLoaded, CalibrateForUser);
				break;
			}
			yield return null;
		}
	}
	private void Challenge()
	{
		SocialController.BeginChallenge();
	}
	
	private void OnDataLoaded()
	{
		if (SocialController.isLoggedIn)
		{
			// The view is refreshed only after the friend list request finishes.
			DB.Singleton.CallDatabase("RequestFriendList", CalibrateForUser);
		}
	}
	
	private void CalibrateForUser()
	{
		// Offline mode only sets the name and currency and leaves the buttons as they are.
		if (ProfileController.Singleton.isOffline)
		{
			UIController.ClosePopUp();
			loginLabel.text = "Pilot Name : " + ProfileController.DisplayName;
			UIController.UpdateCurrency();
			return;
		}
		// Only one of the connect and Facebook friend buttons is visible, depending on the
		// Facebook session.
		if (FB.IsLoggedIn)
		{
			connectFacebookButton.gameObject.SetActive(false);
			facebookFriendButton.gameObject.SetActive(true);
		}
		else
		{
			connectFacebookButton.gameObject.SetActive(true);
			facebookFriendButton.gameObject.SetActive(false);
		}
		
		if (SocialController.isLoggedIn)
		{
			SocialController.MergeFriendLists();
			
			inboxButton.SetNewValue(ProfileController.InboxCount);
			
			// A guest value of 0 means an account linked to Facebook.
			if (ProfileController.Singleton.isGuest == 0)
			{
				loginLabel.text = "Connected as " + ProfileController.SocialName;
			}
			else
			{
				loginLabel.text = "Logged in as Guest";
			}
			displayLabel.text = ProfileController.DisplayName.ToUpper();
		}
		else
		{
			displayLabel.text = ProfileController.DisplayName;
		}
		UIController.ClosePopUp();
		UIController.UpdateCurrency();
	}
	
	private void CalibrateNull()
	{
		loginLabel.text = "Not Connected.";
	}
}
