/*
 * Handles the login scene's three entry paths, guest, Facebook and offline, each behind a
 * confirmation popup. The online paths write the isGuest and isOffline PlayerPrefs and then call
 * CheckAccount. An existing account goes through SocialController.BeginLogin and a friend list
 * request, after which the friends are merged, social data loaded and the hangar opened. A missing
 * account leads to scene 12. Connection or login failures offer offline play instead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using Stores;
using UnityEngine;

public class LoginSceneController : MonoBehaviour {
    bool backHandled;
    ConnectFacebook connectFB = new ConnectFacebook();
    private void OnLoginGuestReal()
    {
        UIController.ShowWait();

        SocialController.LoadSocialGuestID();
        ProfileController.SocialId = SocialController.id;
        ProfileController.Singleton.isGuest = 1;
        PlayerPrefs.SetInt("isOffline", 0);
        PlayerPrefs.SetInt("isGuest", 1);
        ProfileController.IsLoadData = true;
        // The connect-fail handler is assigned before the first CheckAccount, so it is in place
        // for every call this login makes.
        DB.Singleton.OnConnectFail = ShowOfflineOption;
        // When the freshly loaded guest id differs from oldID, a failed check is not final,
        // because OnFirstCheckAccountFail retries with oldID. When the ids are equal, a failure
        // goes straight to GoToEnterNameScene.
        if (SocialController.oldID == SocialController.id)
            DB.Singleton.CallDatabase("CheckAccount", OnCheckAccountSuccess, OnCheckAccountFail, "NULL");
        else
        {
            DB.Singleton.CallDatabase("CheckAccount", OnCheckAccountSuccess, OnFirstCheckAccountFail, "NULL");
        }
    }
    private void OnLoginGuest()
    {
        UIController.ShowPopupYesOrNo("GUEST MODE", "This mode requires an internet connection to play. An offline mode is available if you do not want to connect to the internet. You can later link your account to Facebook (which we recommend) to secure your data.", "PLAY AS GUEST", "CANCEL", OnLoginGuestReal);
    }
    private void OnFirstCheckAccountFail()
    {
        // The retry extends the wait popup to 15 and restores oldID as the id before the second
        // check.
        UIController.RefreshWaitDuration(15);
        SocialController.id = SocialController.oldID;
        DB.Singleton.CallDatabase("CheckAccount", OnSecondCheckAccountSuccess, OnSecondCheckAccountFail, "NULL");
    }
    private void OnSecondCheckAccountSuccess()
    {
        SocialController.BeginLogin(SocialController.id, OnSecondDBLoginSuccess, OnDBLoginFail);
    }
    private void OnSecondDBLoginSuccess()
    {
        DB.Singleton.CallDatabase("RequestFriendList", SecondCalibrateForUser, null,"NULL");
    }
    private void SecondCalibrateForUser()
    {
        SocialController.MergeFriendLists();
        UIController.ClosePopUp();
        DataController.LoadSocialData();
        MenuController.LoadToScene(SceneId.Hangar);

        // After the hangar load is requested, id is set to vendorId. Both outcomes of the second
        // check end with id equal to vendorId.
        SocialController.id = SocialController.vendorId;
    }
    private void OnSecondCheckAccountFail()
    {
        SocialController.id = SocialController.vendorId;
        GoToEnterNameScene();
    }
    private void PromptOffline()
    {
        UIController.ShowPopupYesOrNo("OFFLINE MODE", "This mode does not require internet connection. However this will cause some features to be disabled. You will also NOT be able to link it with an online account later. Do you wish to continue?", "PLAY OFFLINE", "CANCEL", OnOffline);
    }
    private void OnOffline()
    {
        // Offline play stores isOffline 1 and isGuest 0 and goes to scene 12 without any database
        // call.
        ProfileController.Singleton.isOffline = true;
        PlayerPrefs.SetInt("isOffline", 1);
        PlayerPrefs.SetInt("isGuest", 0);
        GoToEnterNameScene();
    }
    private void ShowOfflineOption()
    {
        UIController.ShowPopupYesOrNo("CONNECTION ERROR", "Unable to connect to the servers. You may still play in OFFLINE MODE without internet connection. However this will cause some features to be disabled. You will also NOT be able to link it with an online account later.", "PLAY OFFLINE", "CANCEL", OnOffline);
    }
    private void OnLoginFBReal()
    {
        UIController.ShowWait();
        // An existing Facebook session skips the connect step.
        if (FB.IsLoggedIn)
            OnFacebookLoginSuccess();
        else
            connectFB.Connect(OnFacebookLoginSuccess, OnFacebookLoginFail);       
    }
    private void OnLoginFB()
    {
        UIController.ShowPopupYesOrNo("ONLINE MODE", "In this mode, your data will be the most secure, and you can transfer your account between different devices. However, internet connection will be required to play. An offline mode is available if you do not want to connect to the internet.", "PLAY ONLINE", "CANCEL", OnLoginFBReal);
    }

    /// <summary>
    /// Like the other scenes, backHandled allows one back action per scene instance.
    /// </summary>
    private void Update() {
        if (!backHandled && Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
            OnBack();
            backHandled = true;
        }
    }

    private void OnBack() {
        MenuController.LoadToScene(0);
    }
    private void OnFacebookLoginSuccess()
    {
        // The Facebook user id is stored as SocialController.id, which OnCheckAccountSuccess then
        // passes to BeginLogin.
        SocialController.id = AccessToken.CurrentAccessToken.UserId;
        ProfileController.Singleton.isGuest = 0;
        PlayerPrefs.SetInt("isGuest", 0);
        PlayerPrefs.SetInt("isOffline", 0);
        ProfileController.IsLoadData = true;
        DB.Singleton.CallDatabase("CheckAccount", OnCheckAccountSuccess, OnCheckAccountFail, "NULL");
        Debug.Log("AccessToken.CurrentAccessToken.UserId : " + AccessToken.CurrentAccessToken.UserId);
        UIController.RefreshWaitDuration(15);
    }
    private void OnCheckAccountSuccess()
    {
        Debug.Log("OnCheckAccountSuccess");
        SocialController.BeginLogin(SocialController.id, OnDBLoginSuccess, OnDBLoginFail);
        UIController.RefreshWaitDuration(15);
    }
    private void OnCheckAccountFail()
    {
        GoToEnterNameScene();
    }
    private void GoToEnterNameScene()
    {
        // Pending timeout delegates are cleared and the wait popup closed before the scene
        // changes.
        UIController.ClearTimeOutDelegates();
        UIController.ClosePopUp();
        MenuController.LoadToScene(12); 
    }
    private void OnFacebookLoginFail()
    {
        // Timeout delegates are cleared before the offline prompt replaces the wait popup.
        UIController.ClearTimeOutDelegates();
        ShowOfflineOption();
    }

    private void OnDBLoginFail()
    {
        // Friend lists are still merged before offline play is offered.
        SocialController.MergeFriendLists();
        ShowOfflineOption();
    }
    private void CalibrateForUser()
    {
        SocialController.MergeFriendLists();
        UIController.ClosePopUp();
        DataController.LoadSocialData();
        MenuController.LoadToScene(SceneId.Hangar);
    }
    /// <summary>
    /// The friend list is requested, then CalibrateForUser merges it and loads the hangar.
    /// </summary>
    private void OnDBLoginSuccess(){
        DB.Singleton.CallDatabase("RequestFriendList", CalibrateForUser, null, "NULL");
    }
}
