/*
 * Answers the game's server actions from GameServer's Server.Instance. CallDatabase starts a
 * coroutine that waits a frame, applies the action, and then calls onSuccess or onFail depending
 * on the result. An IOException calls OnConnectFail if it is set, else onFail. The actions take
 * the player's and the friend's ids from SocialController and write their results into
 * ProfileController, SocialController and lastLoadedData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;

// The game's client for its server. Answers come on a later engine frame through a coroutine,
// which runs while popups pause Game time.
public class DB : MonoBehaviour
{
	static DB singleton;
	public static DB Singleton
	{
		get
		{
			if (singleton == null)
			{
				GameObject go = new GameObject("DB");
				DontDestroyOnLoad(go);
				singleton = go.AddComponent<DB>();
			}
			return singleton;
		}
	}

	public KJTime.TimeDelegate OnConnectFail;
	public string lastLoadedData;

	public void CallDatabase(string action, KJTime.TimeDelegate onSuccess, KJTime.TimeDelegate onFail = null, string param = "NULL", int value = 0)
	{
		StartCoroutine(Answer(action, onSuccess, onFail, param));
	}

	IEnumerator Answer(string action, KJTime.TimeDelegate onSuccess, KJTime.TimeDelegate onFail, string param)
	{
		// Waiting one frame means every callback runs after CallDatabase has returned, never
		// inside it.
		yield return null;
		KJTime.TimeDelegate next;
		// Only IOException is caught. Any other exception, such as the ArgumentException for an
		// unknown action, ends the coroutine with neither callback called.
		try
		{
			next = Apply(action, param) ? onSuccess : onFail;
		}
		catch (IOException)
		{
			next = OnConnectFail ?? onFail;
		}
		if (next != null)
			next();
	}

	bool Apply(string action, string param)
	{
		Server s = Server.Instance;
		string me = SocialController.id, other = SocialController.friendId;
		switch (action)
		{
			case "CheckAccount":
				return s.AccountExists(me);
			case "Login":
				Account a = s.Login(param);
				if (a == null)
					return false;
				// DataController.LoadSocialData later loads this as the profile.
				lastLoadedData = a.data;
				ProfileController.SocialId = a.id;
				ProfileController.DisplayName = ProfileController.SocialName = a.displayName;
				return true;
			case "RequestFriendList":
				return FillFriendLists(s);
			case "RequestCompactProfile":
				Account r = s.GetAccount(param);
				if (r == null)
					return false;
				ProfileController.Rival = DataController.RivalFromJson(r.displayName, r.id, r.data);
				return true;
			case "AddFriend":
				// A friend action succeeds only if the server accepts it; the lists are refreshed
				// only then.
				return s.AddFriendRequest(me, other) && FillFriendLists(s);
			case "AcceptFriend":
				return s.Accept(me, other) && FillFriendLists(s);
			case "DeclineFriend":
				return s.Decline(me, other) && FillFriendLists(s);
			case "DeleteFriend":
				return s.Delete(me, other) && FillFriendLists(s);
			case "SaveData":
				return s.SaveData(me, param);
		}
		throw new ArgumentException("unknown action " + action);
	}

	bool FillFriendLists(Server s)
	{
		FriendLists f = s.GetFriendLists(SocialController.id);
		// All three lists are replaced with new ones built from the server's answer.
		SocialController.friendListConfirmed = Items(f.confirmed, FriendItem.FriendStatus.Friend);
		SocialController.friendListRequest = Items(f.requestedOfMe, FriendItem.FriendStatus.Pending);
		SocialController.friendListSent = Items(f.requestedByMe, FriendItem.FriendStatus.Requested);
		return true;
	}

	static List<FriendItem> Items(List<Account> accounts, FriendItem.FriendStatus status)
	{
		List<FriendItem> list = new List<FriendItem>();
		foreach (Account a in accounts)
			list.Add(new FriendItem { id = a.id, name = a.displayName, realName = a.displayName, displayName = a.displayName, status = status });
		return list;
	}
}
