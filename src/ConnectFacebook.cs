/*
 * Logs in to Facebook with profile and friend permissions and fetches the player's profile and
 * friend list through the Graph API. Connect initialises the SDK and then logs in. It calls ok
 * right after the profile request is sent, not when the answer arrives, so isSetProfile tells when
 * FacebookData.myProfile has been filled. RequestFacebookFriendList refreshes the profile first,
 * then stores the friends in SocialController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class ConnectFacebook
{
	public bool isSetProfile;

	public void Connect(KJTime.TimeDelegate ok, KJTime.TimeDelegate fail)
	{
		FB.Init(delegate
		{
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, delegate (ILoginResult result)
			{
				// A missing login, a cancel or any error message all count as failure.
				if (!FB.IsLoggedIn || result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					fail();
					return;
				}
				RequestProfile(null);
				ok();
			});
		});
	}

	void RequestProfile(KJTime.TimeDelegate then)
	{
		FB.API("/me", HttpMethod.GET, delegate (IGraphResult result)
		{
			FacebookData.myProfile = new Dictionary<string, object>(result.ResultDictionary);
			isSetProfile = true;
			if (then != null)
				then();
		});
	}

	public void RequestFacebookFriendList(KJTime.TimeDelegate ok)
	{
		RequestProfile(delegate
		{
			FB.API("/me/friends", HttpMethod.GET, delegate (IGraphResult result)
			{
				List<FriendItem> list = new List<FriendItem>();
				foreach (IDictionary<string, object> f in (IEnumerable)result.ResultDictionary["data"])
				{
					string id = (string)f["id"], name = (string)f["name"];
					// Each friend's picture link is built from their id.
					list.Add(new FriendItem { id = id, name = name, realName = name, displayName = name, profilePicURL = "https://graph.facebook.com/" + id + "/picture" });
				}
				SocialController.allFacebookFriendList = list;
				ok();
			});
		});
	}
}
