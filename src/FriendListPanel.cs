/*
 * Shows a scrolling list of friend entries with a small, fixed pool of plates that are reused as
 * the clipped panel scrolls. Refresh builds the entries for offline mode or for the current
 * SocialController list type, copies them into proxyList and gives the plates item indexes 0, 1, 2
 * and so on in list order. Each frame, Update compares the clip's y with its value from the last
 * frame and calls CheckPlateBottom or CheckPlateTop. Each of these moves one plate from one end of
 * itemButtonList to the other and gives it the neighbouring item index. The plate at index 0 is
 * never moved, so the rotation only uses indexes 1 and up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class FriendListPanel : MonoBehaviour
{
	public GameObject itemPlatePrefab;
	public GameObject currentItemPlate;

	public UILabel listLabel;

	private int maxItemPlates;
	
	private const float panelSize = 50;
	private const float extendedPanelSize = 24;
	private const float panelGap = 10;
	
	/// <summary>
	/// topCutOff and bottomCutOff are distances from the clip's y. A plate farther above or below
	/// the clip than these limits is moved to the other end of the list.
	/// </summary>
	private float topCutOff;
	private float topOrigin;
	private float bottomCutOff;
	
	/// <summary>
	/// Holds the clip y from the previous Update. Its difference from the current y gives the
	/// scroll direction.
	/// </summary>
	private float oldClipPos;
	
	private UIDraggablePanel uiDragPanel;
	private UIPanel uiPanel;
	
	/// <summary>
	/// Holds a separate copy of the entries built by Refresh. Later changes to the SocialController
	/// lists don't reach the plates until the next Refresh.
	/// </summary>
	private List<FriendItem> proxyList;
	
	private List<FriendButton> itemButtonList = new List<FriendButton>();
	
	private void Awake()
	{
		uiPanel = GetComponent<UIPanel>();
		uiDragPanel = uiPanel.GetComponent<UIDraggablePanel>();

		// A ratio of 1 leaves the clip height as set in the scene. Any other value would rescale
		// it before CreateItemPlates uses it to size the pool.
		float ratio = 1;
		Vector4 panelRange = uiPanel.clipRange;
		panelRange.w = panelRange.w * ratio;
		uiPanel.clipRange = panelRange;
	}
	
	private void Update()
	{
		// A positive difference sends the check to the bottom plate, a negative one to the top
		// plate, and zero skips both. Both checks read itemButtonList[1], so they need the plates
		// that Refresh creates.
		float clipDiff = uiPanel.clipRange.y - oldClipPos;
		
		if (clipDiff > 0)
		{
			CheckPlateBottom();
		}
		else if (clipDiff < 0)
		{
			CheckPlateTop();
		}
		
		oldClipPos = uiPanel.clipRange.y;
	}
	private void CreateItemPlates()
	{
		// This makes enough 60-unit rows to fill the clip plus two spare plates. For example, a
		// clip height of 300 gives 2 + ceil(5) = 7 plates.
		maxItemPlates = 2 + (int)(Mathf.Ceil((uiPanel.clipRange.w) / 60f));
		// With a height of 300 and no softness, this is (300 - 74) * 0.5 = 113, which is the y of
		// the first plate.
		topOrigin = (uiPanel.clipRange.w - panelSize - extendedPanelSize) * 0.5f - uiPanel.clipSoftness.y;
		// With a height of 300, this is (300 + 74) * 0.5 + 10 = 197, so plates are recycled 197
		// units above or below the clip's y.
		topCutOff = (uiPanel.clipRange.w + panelSize + extendedPanelSize) * 0.5f + panelGap;
		bottomCutOff = -topCutOff;
		
		oldClipPos = 0;
		
		itemButtonList.Clear();
		for (int i = 0; i < maxItemPlates; i++)
		{

			GameObject itemPlate = (GameObject)Instantiate(itemPlatePrefab);
			itemPlate.transform.parent = this.transform;
			
			itemPlate.transform.localScale = Vector3.one;
			itemPlate.transform.localPosition = Vector3.zero;
			
			// Rows are 60 apart, which is panelSize plus panelGap, the same step the scroll checks
			// use when they move a plate.
			float posY = topOrigin - (60 * i);
			
			KJMath.SetY(itemPlate.transform, posY);

			FriendButton itemButton = itemPlate.GetComponent<FriendButton>();
			// This links the plate's drag content to this panel, so dragging on a plate scrolls
			// the list.
			itemButton.dragPanelContent.draggablePanel = uiDragPanel;
			itemButtonList.Add(itemButton);
			itemButton.Clear();
		}
		
	}
	/// <summary>
	/// Downloads each Facebook friend's profile picture one at a time and waits for each download
	/// before starting the next. Each texture is stored on its FriendItem.
	/// </summary>
	IEnumerator LoadImage()
	{
		for (int i = 0; i < SocialController.allFacebookFriendList.Count; i++)
		{
			FriendItem friendItem = SocialController.allFacebookFriendList[i];
			string url = friendItem.profilePicURL;
			WWW www = new WWW(url);
			yield return www;
			friendItem.fbTexture = www.texture;
			// Only plates that show this friend right now are redrawn with the new texture.
			foreach (FriendButton item in itemButtonList)
			{
				if (item.friendItem == friendItem)
				{
					item.SetItem(friendItem);
				}
			}
		}
	}
	public void Refresh()
	{
		List<FriendItem> friendList = new List<FriendItem>();
		listLabel.text = string.Empty;
		if (ProfileController.Singleton.isOffline)
		{
			if (itemButtonList.Count == 0)
			{
				CreateItemPlates();
			}
			// The request list is replaced with a new, empty list before the loop, so when offline
			// the inbox gets no request entries.
			SocialController.friendListRequest = new List<FriendItem>();
			foreach (FriendItem item in SocialController.friendListRequest)
			{
				friendList.Add(item);
			}

			// Every helped player counts once. For example, 3 helped gives 3 reward points and an
			// amount of 30.
			int count = ProfileController.HelpedFriends + ProfileController.HelpedStrangers;
			if (count > 0)
			{
				FriendItem friendItem = new FriendItem();
				friendItem.status = FriendItem.FriendStatus.FriendReward;
				friendItem.rewardPoints = count;
				friendItem.rewardAmount = count * 10;
				friendList.Add(friendItem);
			}

			// A gold reward is offered when the day session string differs from the one saved
			// under keyDaySession. The saved value isn't updated here.
			string sesh = NistTime.DaySession(1);
			Debug.Log(sesh);
			if (sesh != PlayerPrefs.GetString(ProfileController.keyDaySession))
			{
				ProfileController.Singleton.hasGoldReward = true;
			}
			else
			{
				ProfileController.Singleton.hasGoldReward = false;
			}
			if (ProfileController.Singleton.hasGoldReward)
			{
				FriendItem goldItem = new FriendItem();
				goldItem.status = FriendItem.FriendStatus.GoldReward;
				goldItem.rewardPoints = 1;
				goldItem.rewardAmount = 1;
				friendList.Add(goldItem);
			}
			
			if (friendList.Count == 0)
			{
				listLabel.text = "Your Inbox is empty.";
			}
			proxyList = new List<FriendItem>();
			for (int i = 0; i < friendList.Count; i++)
			{
				proxyList.Add(friendList[i]);
			}
			Debug.Log("itemButtonList.Count" + itemButtonList.Count);
			// Plates get their positions back in the current order of itemButtonList, which the
			// scroll checks rotate. After this, the plate at index i sits at start slot i and
			// shows item i.
			for (int i = 0; i < itemButtonList.Count; i++)
			{
				FriendButton itemButton = itemButtonList[i];
				itemButton.SetCurrentList(proxyList);
				
				float posY = topOrigin - (60 * i);
				
				KJMath.SetY(itemButton.transform, posY);
				
				itemButton.SetItem(i);
			}
			uiDragPanel.ResetPosition();
		}
		else
		{
			if (itemButtonList.Count == 0)
			{
				CreateItemPlates();
			}
			
			switch (SocialController.FriendListType)
			{
			case SocialController.ListType.Friends:
				// Friends and Facebook use the SocialController list itself, while Inbox and Sent
				// copy entries into the new list. proxyList is a copy in every case.
				friendList = SocialController.friendListConfirmed;
				if (friendList.Count == 0)
				{
					listLabel.text = "Your Friend List is empty.";
				}
				break;
			case SocialController.ListType.Facebook:
				friendList = SocialController.allFacebookFriendList;
				if (friendList.Count == 0)
				{
					listLabel.text = "Your Friend List is empty.";
				}
				
				// Starts the downloads after the list is chosen. Plates are updated as each
				// picture arrives.
				StartCoroutine(LoadImage());
				break;
			case SocialController.ListType.Inbox:
				foreach (FriendItem item in SocialController.friendListRequest)
				{
					friendList.Add(item);
				}

				int count = ProfileController.HelpedFriends + ProfileController.HelpedStrangers;
				if (count > 0)
				{
					FriendItem friendItem = new FriendItem();
					friendItem.status = FriendItem.FriendStatus.FriendReward;
					friendItem.rewardPoints = count;
					friendItem.rewardAmount = count * 10;
					friendList.Add(friendItem);
				}
				// Unlike the offline branch, this uses hasGoldReward as it is and doesn't compare
				// day sessions.
				if (ProfileController.Singleton.hasGoldReward)
				{
					FriendItem goldItem = new FriendItem();
					goldItem.status = FriendItem.FriendStatus.GoldReward;
					goldItem.rewardPoints = 1;
					goldItem.rewardAmount = 1;
					friendList.Add(goldItem);
				}
				if (friendList.Count == 0)
				{
					listLabel.text = "Your Inbox is empty.";
				}
				break;
			case SocialController.ListType.Sent:
				foreach (FriendItem item in SocialController.friendListSent)
				{
					friendList.Add(item);
				}
				
				if (friendList.Count == 0)
				{
					listLabel.text = "Your Request list is empty.";
				}
				break;
			}

			proxyList = new List<FriendItem>();
			for (int i = 0; i < friendList.Count; i++)
			{
				proxyList.Add(friendList[i]);
			}
			for (int i = 0; i < itemButtonList.Count; i++)
			{
				FriendButton itemButton = itemButtonList[i];
				itemButton.SetCurrentList(proxyList);
				
				float posY = topOrigin - (60 * i);
				
				KJMath.SetY(itemButton.transform, posY);
				
				itemButton.SetItem(i);
			}
			uiDragPanel.ResetPosition();
		}
	}
	
	/// <summary>
	/// Handles scrolling that reveals entries further down the list. When the top rotating plate
	/// passes topCutOff, it moves 60 units below the last plate. For example, if the last plate is
	/// at -247 showing item 7, it moves to -307 and shows item 8.
	/// </summary>
	private void CheckPlateTop()
	{
		FriendButton itemFirst = itemButtonList[1];
		FriendButton itemLast = itemButtonList[itemButtonList.Count - 1];
		
		// Stops when the last plate already shows the final entry of proxyList.
		if (itemLast.itemId >= proxyList.Count - 1)
		{
			return;
		}
		if ((itemFirst.transform.localPosition.y - uiPanel.clipRange.y) > topCutOff)
		{
			float nextPositionY = itemLast.transform.localPosition.y - panelGap - panelSize;
			
			itemFirst.SetItem(itemLast.itemId + 1);
			
			// The plate moves from index 1 to the end, so the next plate becomes the new top of
			// the rotation.
			itemButtonList.RemoveAt(1);
			itemButtonList.Add(itemFirst);
			
			KJMath.SetY(itemFirst, nextPositionY);
		}
	}
	
	/// <summary>
	/// Does the reverse of CheckPlateTop. When the last plate falls below bottomCutOff, it moves 60
	/// units above the plate at index 1, takes the previous item index, and is inserted at index 1.
	/// </summary>
	private void CheckPlateBottom()
	{
		FriendButton itemLast = itemButtonList[itemButtonList.Count - 1];
		FriendButton itemFirst = itemButtonList[1];
		
		// Item 0 stays on the fixed plate at index 0, so the rotation stops once index 1 shows
		// item 1.
		if (itemFirst.itemId == 1)
		{
			return;
		}
		if ((itemLast.transform.localPosition.y - uiPanel.clipRange.y) < bottomCutOff)
		{
			float nextPositionY = itemFirst.transform.localPosition.y + panelGap + panelSize;
			
			itemLast.SetItem(itemFirst.itemId - 1);
			
			itemButtonList.RemoveAt(itemButtonList.Count - 1);
			itemButtonList.Insert(1, itemLast);
			
			KJMath.SetY(itemLast, nextPositionY);
		}
	}
}
