/*
 * Shows a rival's profile. Start works out which FriendItem describes ProfileController.Rival,
 * sets the social buttons from its status, and fills the equipment slots, ship text and stat bars
 * before the sliding base starts with profilePanel as current. Social actions send a database call
 * behind a wait popup. Their success callbacks change the shared item's status, merge the friend
 * lists and rerun Reset, so the buttons match the new status. The static isPostBattle, set before
 * this scene loads, together with hasCollectedCargo decides where back leads.
 */
using UnityEngine;

public class FriendProfileController : SlidingMenuController {
	public UILabel friendName;
	public UILabel shipText;
	public UISprite shipIcon;
	public BlitzButton socialButton;
	public BlitzButton declineButton;
	public BlitzButton acceptButton;
	
	private FriendItem friendItem;
	
	public ItemSlot[] equipSlots;
	public StatBar damageBar;
	public StatBar armorBar;
	public StatBar lifeBar;
	
	public GameObject profilePanel;
	public GameObject previewPanel;
	public ItemBasic previewItem;
	
	public static bool isPostBattle = false;
	
	protected void Start() {
		Reset();
		CalibrateProfilePanel();
		
		currentPanel = profilePanel;
		base.Start();
	}
	
	private void Reset() {
		
		// A friendItem already held by SocialController is reused. Otherwise the rival is looked
		// up by facebook_id in allAmazonFriendList, and the first match wins.
		if(SocialController.friendItem == null) {
			
			foreach (FriendItem fi in SocialController.allAmazonFriendList) {
				if (fi.id == ProfileController.Rival.facebook_id) {
					SocialController.friendItem = fi;
					break;
				}	
			}
			
			// With no match, a placeholder built from the rival's display name gets status None,
			// so the screen offers Add Friend. friendId also takes the rival's facebook_id.
			if(SocialController.friendItem == null) {
				SocialController.friendItem = new FriendItem();
				SocialController.friendItem.realName = ProfileController.Rival.displayName;
				SocialController.friendItem.name = ProfileController.Rival.displayName;
				SocialController.friendItem.displayName = ProfileController.Rival.displayName;
				SocialController.friendItem.status = FriendItem.FriendStatus.None;
				SocialController.friendId = SocialController.friendItem.id = ProfileController.Rival.facebook_id;
			}
			
		}
		
		
		friendItem = SocialController.friendItem;
		// friendId is set again on every Reset, including the reruns after a database success, so
		// it always follows the item on screen.
		SocialController.friendId = friendItem.id;
		friendName.text = ProfileController.Rival.displayName.ToUpper();
		
		// All three buttons are put back to a default first, so each status case only switches on
		// what it needs. A status outside the four cases leaves just the social button active,
		// with whatever label it had.
		acceptButton.gameObject.SetActive(false);
		declineButton.gameObject.SetActive(false);
		socialButton.gameObject.SetActive(true);
		switch (friendItem.status) {
			case FriendItem.FriendStatus.None:
				socialButton.buttonLabel = "Add Friend";
				socialButton.SetOptions();
				break;
			case FriendItem.FriendStatus.Requested:
				acceptButton.buttonLabel = "Waiting for Response";
				declineButton.buttonLabel = "Cancel Request";
				acceptButton.gameObject.SetActive(true);
				declineButton.gameObject.SetActive(true);
				socialButton.gameObject.SetActive(false);
				acceptButton.SetOptions();
				declineButton.SetOptions();
				break;
			case FriendItem.FriendStatus.Pending:
				acceptButton.buttonLabel = "Accept Request";
				declineButton.buttonLabel = "Decline Request";
				acceptButton.gameObject.SetActive(true);
				declineButton.gameObject.SetActive(true);
				socialButton.gameObject.SetActive(false);
				acceptButton.SetOptions();
				declineButton.SetOptions();
				break;
			case FriendItem.FriendStatus.Friend:
				socialButton.buttonLabel = "Remove Friend";
				socialButton.SetOptions();
				break;
		}
		
		Calibrate();
	}
	
	public void GoToItemPreview(ItemBasic item) {
	}
	
	private void Calibrate() {
		// Slots past the end of the rival's equipList, or holding a null entry, are deployed
		// empty; filled slots clear the item's isNew flag first. Example: 4 slots and 2 items
		// leave slots 2 and 3 empty.
		for (int i = 0; i < equipSlots.Length; i ++) {
			ItemSlot equipSlot = equipSlots[i];
			if (i < ProfileController.Rival.equipList.Count && ProfileController.Rival.equipList[i] != null) {
				ProfileController.Rival.equipList[i].isNew = false;
				equipSlot.Deploy(ProfileController.Rival.equipList[i],false);
			} else {
				equipSlot.Deploy(null,false);	
			}
		}
		
		
		ItemShip ship = ItemPattern.ShipList[ProfileController.Rival.shipId];
		// The sprite name comes from the ship clip with every "ps_" replaced by "p" and "Off"
		// appended. Example: "ps_scout" becomes "pscoutOff".
		shipIcon.spriteName = ship.shipClip.Replace("ps_","p") + "Off";
		string[] shipTypes = {"","Standard","Custom","Prototype","Classified"};
		shipText.text = ship.Name.ToUpper() + " / SECTOR " + ProfileController.Rival.sector;
		
		damageBar.Deploy("DAMAGE", ProfileController.Rival.stats.damage);
		armorBar.Deploy("ARMOR", ProfileController.Rival.stats.armor);
		lifeBar.Deploy("LIFE", ProfileController.Rival.stats.life);
	}
	
	
	private void DeclineAction() {
		UIController.ShowWait();
		// A false flag makes OnCallSucess reset the status to None instead of applying a
		// transition.
		SocialController.friendRequestStatus = false;
		DB.Singleton.CallDatabase("DeclineFriend",OnDeclineSuccess,null,"NULL", 0);
	}
	
	private void SocialAction() {
		
		// A true flag makes OnCallSucess apply the status transition. A Requested status matches
		// no case, so nothing is sent.
		SocialController.friendRequestStatus = true;
		switch (friendItem.status) {
			
			case FriendItem.FriendStatus.None:
				AddFriend();
				break;
			case FriendItem.FriendStatus.Pending:
				AcceptRequest();
				break;
			case FriendItem.FriendStatus.Friend:
				RemoveFriend();
				break;
		}
		// For Requested no database call was made, so no callback would come to close a wait
		// popup; it is skipped here.
		if(friendItem.status != FriendItem.FriendStatus.Requested){
			UIController.ShowWait();
		}
		
	
		
	}
	
	private void AddFriend() {
		DB.Singleton.CallDatabase("AddFriend",OnCallSucess,null,"NULL", 0);
	}
	
	private void AcceptRequest() {
		DB.Singleton.CallDatabase("AcceptFriend",OnCallSucess,null,"NULL", 0);
	}
	
	private void RemoveFriend() {
		DB.Singleton.CallDatabase("DeleteFriend",OnCallSucess,null,"NULL", 0);
	}
	
	private void DeclineRequest() {
		
	}
	
	/// <summary>
	/// A decline or cancel always returns the status to None before the buttons are redrawn.
	/// </summary>
	private void OnDeclineSuccess() {
		UIController.ClosePopUp();
		friendItem.status = FriendItem.FriendStatus.None;
		SocialController.MergeFriendLists();
		Reset();
	}
	
	/// <summary>
	/// Transitions on success: None becomes Requested, Pending becomes Friend and Friend becomes
	/// None, while Requested stays as is.
	/// </summary>
	private void OnCallSucess() {
		if(SocialController.friendRequestStatus){
			UIController.ClosePopUp();
			switch (friendItem.status) {
				case FriendItem.FriendStatus.None:
					friendItem.status = FriendItem.FriendStatus.Requested;
					break;
				case FriendItem.FriendStatus.Pending:
					friendItem.status = FriendItem.FriendStatus.Friend;
					break;
				case FriendItem.FriendStatus.Friend:
					friendItem.status = FriendItem.FriendStatus.None;
					break;	
			}
		}else{
			friendItem.status = FriendItem.FriendStatus.None;
		}	
		// MergeFriendLists and then Reset redraw the screen from the updated status.
		SocialController.MergeFriendLists();
		Reset();
	}
	
	/// <summary>
	/// From the profile after a battle, collected cargo leads to scene 4 and the flag is cleared so
	/// it acts only once; otherwise it leads to the hangar. Outside a battle, back returns to the
	/// friend list. From the preview it swaps back to the profile instead of leaving the scene.
	/// </summary>
	private void OnBack() {
		if (currentPanel == profilePanel) {
			if (isPostBattle) {
				if(ProfileController.hasCollectedCargo){
					ProfileController.hasCollectedCargo = false;
					MenuController.LoadToScene(4);
				}else{
					MenuController.LoadToScene(SceneId.Hangar);
				}
			} else {
				MenuController.LoadToScene(SceneId.FriendList);
			}
		}
		
		if (currentPanel == previewPanel) {
			GoBackToInventory();
		}
	}
	
	private void CalibrateProfilePanel() {
		
	}
	
	private void CalibrateItemPanel(ItemBasic item) {
		previewItem = item;
		previewPanel.GetComponent<PreviewPanel>().Calibrate(item);
	}
	
	public void GoToPreviewFor(ItemBasic item) {
		// The panel is swapped before the preview is calibrated. The bool differs by direction:
		// false when going to the preview, true when coming back.
		SwapTo(previewPanel, false);
		CalibrateItemPanel(item);
	}
	
	public void GoBackToInventory() {
		SwapTo(profilePanel, true);
		CalibrateProfilePanel();
	}
	
}
