/*
 * Drives the friend list scene: Start publishes the instance as Singleton and refreshes the
 * FriendListPanel under friendPanel, and the Android back key or the reward button load other
 * scenes. Choosing a friend shows the wait popup and asks the database for a compact profile. Only
 * on success is the popup closed, the post-battle flag cleared and scene 11 loaded; no failure
 * callback is passed.
 */
using UnityEngine;

public class FriendListController : MonoBehaviour {
	public static FriendListController Singleton { get; private set; }
	
	public GameObject friendPanel;
	
	private bool backHandled;
	
	protected void Start() {
		Singleton = this;
		
		CalibrateFriendPanel();
	}
	
	private void Update() {
        // backHandled makes the back key act only once per scene instance, since GetKey stays true
        // while the key is held.
        if (!backHandled && Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
            OnBack();
            backHandled = true;
        }
    }

    private void OnBack() {
        MenuController.LoadToScene(9);
    }
	
	private void CalibrateFriendPanel() {
		friendPanel.GetComponentInChildren<FriendListPanel>().Refresh();
	}
	
	public void GoToFriendProfile(string friendId) {
		UIController.ShowWait();
		DB.Singleton.CallDatabase("RequestCompactProfile",OnSmallDataSuccess,null,friendId);
	}
	
	
	private void OnSmallDataSuccess() {
		UIController.ClosePopUp();
		FriendProfileController.isPostBattle = false;
		MenuController.LoadToScene(11);
	}
	
	public void GoToRewardCollection () {
		MenuController.LoadToScene(14);
	}
}
