/*
 * Fills a list plate from a friend entry and routes its tap: reward entries go to reward
 * collection, others hand the entry to SocialController and open that friend's profile. The owning
 * list sets the shared list first, then calls SetItem(index) for each plate; an index past the
 * list's end clears and hides the plate.
 */
using System.Collections.Generic;
using UnityEngine;

// A plate of FriendListPanel's list: a friend (tap: profile) or a reward (tap: collect).
public class FriendButton : MonoBehaviour
{
	public int itemId;
	public FriendItem friendItem;
	public UIDragPanelContents dragPanelContent;
	public UILabel nameLabel;
	public UILabel statusLabel;

	private List<FriendItem> list;

	public void Clear()
	{
		friendItem = null;
		nameLabel.text = string.Empty;
		statusLabel.text = string.Empty;
		gameObject.SetActive(false);
	}

	public void SetCurrentList(List<FriendItem> list)
	{
		this.list = list;
	}

	public void SetItem(int index)
	{
		itemId = index;
		if (index < list.Count)
		{
			SetItem(list[index]);
		}
		else
		{
			Clear();
		}
	}

	public void SetItem(FriendItem item)
	{
		friendItem = item;
		gameObject.SetActive(true);
		nameLabel.text = item.displayName;
		switch (item.status)
		{
		case FriendItem.FriendStatus.Requested:
			statusLabel.text = "REQUEST SENT";
			break;
		case FriendItem.FriendStatus.Pending:
			statusLabel.text = "WANTS TO BE FRIENDS";
			break;
		case FriendItem.FriendStatus.Friend:
			statusLabel.text = "FRIEND";
			break;
		case FriendItem.FriendStatus.FriendReward:
		case FriendItem.FriendStatus.GoldReward:
			// Reward plates reuse the name label: GoldReward shows DAILY REWARD, FriendReward the
			// points, e.g. PILOTS HELPED: 3.
			nameLabel.text = item.status == FriendItem.FriendStatus.GoldReward ? "DAILY REWARD" : "PILOTS HELPED: " + item.rewardPoints;
			statusLabel.text = "REWARD +" + item.rewardAmount;
			break;
		default:
			statusLabel.text = string.Empty;
			break;
		}
	}

	private void OnClick()
	{
		// Cleared plates carry no entry, so their taps are ignored.
		if (friendItem == null || !InputController.CanTap(gameObject))
		{
			return;
		}
		if (friendItem.status == FriendItem.FriendStatus.FriendReward || friendItem.status == FriendItem.FriendStatus.GoldReward)
		{
			FriendListController.Singleton.GoToRewardCollection();
		}
		else
		{
			// The profile scene shows this friend's status.
			SocialController.friendItem = friendItem;
			FriendListController.Singleton.GoToFriendProfile(friendItem.id);
		}
	}
}
