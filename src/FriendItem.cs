using System;
using UnityEngine;

public class FriendItem
{
	// Requested: I asked them; Pending: they asked me.
	public enum FriendStatus { None, Requested, Pending, Friend, FriendReward, GoldReward }

	public string id, name, realName, displayName, profilePicURL;
	public FriendStatus status;
	public Texture2D fbTexture;
	public int rewardAmount, rewardPoints;
}
