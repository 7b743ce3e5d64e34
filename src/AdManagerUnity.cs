/*
 * Shows a rewarded video through the Unity Ads service and pays out when it finishes: a revive, 50
 * gems while the gem ad offer is open, else one credit. A single lazily made instance serves every
 * call, and any result other than Finished shows a no-video message instead.
 */
using UnityEngine.Advertisements;

// Rewarded videos through the ad service: a revive, or the ad offer's bonus.
public class AdManagerUnity
{
	private static AdManagerUnity singleton;

	public static AdManagerUnity Singleton
	{
		get
		{
			if (singleton == null)
			{
				singleton = new AdManagerUnity();
			}
			return singleton;
		}
	}

	public void ShowAdHC(string placement, bool isRevive)
	{
		if (placement == string.Empty)
		{
			placement = null;
		}
		// An ad that isn't ready is treated as failed at once, with no call to the service.
		if (!Advertisement.IsReady(placement))
		{
			OnResult(ShowResult.Failed, isRevive);
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => OnResult(result, isRevive);
		Advertisement.Show(placement, options);
	}

	private void OnResult(ShowResult result, bool isRevive)
	{
		if (result != ShowResult.Finished)
		{
			UIController.ShowSingleClose("NO VIDEO", "No video is available right now. Please try again later.");
			if (isRevive)
			{
				// Back to the revive offer once the message is closed.
				UIController.popupPanel.OnCompleteCloseDelegate = UIController.ShowRevive;
			}
			return;
		}
		if (isRevive)
		{
			// The ad revive is spent before the unit revives.
			ProfileController.Singleton.adsReviveAvailable = false;
			GameController.Revive();
		}
		else if (UIController.popupPanel.currentType == PopupPanel.Type.ViewAdSC)
		{
			ProfileController.Gems += 50;
		}
		else
		{
			ProfileController.Credits += 1;
		}
		// Every paid outcome, the revive included, refreshes the currency display and closes the
		// popup.
		UIController.UpdateCurrency();
		UIController.ClosePopUp();
	}
}
