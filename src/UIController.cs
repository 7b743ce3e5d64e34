/*
 * Keeps the current scene's UI root in a static reference set in Awake, and sends popup requests
 * to the shared static popupPanel. The popup calls set the panel's item or delegates before they
 * deploy it with a type. The wait popup starts a UI-time timer. When the timer fires, the stored
 * time-out delegate runs, or, if there is none, a connection error offers the stored retry.
 * Clearing the delegates also cancels that timer.
 */
using UnityEngine;

// The scene's UI root (currency labels; in battle the boss bar and header) and the popup calls.
public class UIController : MonoBehaviour
{
	public static PopupPanel popupPanel;
	public static bool forceTryAgain;
	public static KJTime.TimeDelegate tryAgainDelegate;

	public UILabel gemsLabel;
	public UILabel creditsLabel;
	public KJBar enemyBar;
	public UILabel enemyBarLabel;
	public CombatHeader combatHeader;

	private static UIController current;
	private static bool waiting;
	private static bool waitForce;
	private static KJTime.TimeDelegate waitTimeOut;
	private static KJTime.TimeDelegate waitTryAgain;
	private static readonly KJTime.TimeDelegate timeOut = OnWaitTimeOut;

	private void Awake()
	{
		// Each new scene's root replaces the static reference. popupPanel is not assigned here.
		current = this;
	}

	private void Start()
	{
		UpdateCurrency();
	}

	// The time-out runs in UI time: the wait popup pauses Game time.
	public static void ShowWait(float duration = 10f, KJTime.TimeDelegate onTimeOut = null, KJTime.TimeDelegate tryAgain = null, KJTime.TimeDelegate onClose = null, bool forceTryAgain = false)
	{
		waitTimeOut = onTimeOut;
		waitTryAgain = tryAgain;
		waitForce = forceTryAgain;
		waiting = true;
		// The flags are stored first because RefreshWaitDuration starts the timer only while
		// waiting is true.
		RefreshWaitDuration(duration);
		// A null onClose leaves the panel's earlier close delegate in place.
		if (onClose != null)
		{
			popupPanel.OnCompleteCloseDelegate = onClose;
		}
		popupPanel.Deploy(PopupPanel.Type.Waiting);
	}

	// Restarts the running time-out with a new duration.
	public static void RefreshWaitDuration(float duration)
	{
		if (waiting)
		{
			KJTime.Add(typeof(UIController), timeOut, duration, 1, KJTime.SpaceType.UI);
		}
	}

	private static void OnWaitTimeOut()
	{
		// The values are copied before ClearTimeOutDelegates nulls them. The copies then decide
		// between the caller's handler and the error popup.
		KJTime.TimeDelegate onTimeOut = waitTimeOut;
		KJTime.TimeDelegate tryAgain = waitTryAgain;
		bool force = waitForce;
		ClearTimeOutDelegates();
		if (onTimeOut != null)
		{
			onTimeOut();
		}
		else
		{
			// With no onTimeOut, the stored retry, which may be null, and the force flag go to the
			// connection error popup.
			ShowComplexError(tryAgain, force);
		}
	}

	public static void ClearTimeOutDelegates()
	{
		waitTimeOut = null;
		waitTryAgain = null;
		waitForce = false;
		// This also removes the pending timer, so clearing mid-wait means neither handler nor
		// error popup follows.
		ClearCoroutines();
	}

	public static void ClearCoroutines()
	{
		waiting = false;
		KJTime.Remove(typeof(UIController), timeOut);
	}

	public static void ClosePopUp()
	{
		popupPanel.ClosePanel();
	}

	public static void ShowPopup(string header, string body)
	{
		popupPanel.Deploy(PopupPanel.Type.Empty, header, body);
	}

	public static void ShowError(string header, string body)
	{
		// Resets the retry fields that ShowComplexError sets, so this error carries no retry left
		// over from an earlier connection error.
		tryAgainDelegate = null;
		forceTryAgain = false;
		popupPanel.DeployError(header, body);
	}

	// A connection error; retry, when given, is offered as TRY AGAIN (the only way out if force).
	public static void ShowComplexError(KJTime.TimeDelegate retry, bool force)
	{
		tryAgainDelegate = retry;
		forceTryAgain = force;
		popupPanel.DeployError("CONNECTION ERROR", "Could not reach the server. Please check your connection.");
	}

	public static void ShowSingleClose(string header, string body)
	{
		popupPanel.Deploy(PopupPanel.Type.SingleClose, header, body);
	}

	public static void ShowPopupYesOrNo(string header, string body, string yes, string no, KJTime.TimeDelegate onYes)
	{
		popupPanel.OnYesDelegate = onYes;
		popupPanel.Deploy(PopupPanel.Type.YesOrNo, header, body, yes, no);
	}

	public static void ShowPopupBuyHeart()
	{
		popupPanel.Deploy(PopupPanel.Type.BuyHearts);
	}

	public static void ShowPopupEquip(ItemBasic item)
	{
		ShowItemPopup(PopupPanel.Type.Equip, item);
	}

	public static void ShowPopupSell(ItemBasic item)
	{
		ShowItemPopup(PopupPanel.Type.Sell, item);
	}

	public static void ShowPopupUpgrade(ItemBasic item)
	{
		ShowItemPopup(PopupPanel.Type.Upgrade, item);
	}

	public static void ShowItemPopup(PopupPanel.Type type, ItemBasic item)
	{
		popupPanel.SetItem(item);
		popupPanel.Deploy(type);
	}

	public static void ShowRevive()
	{
		popupPanel.Deploy(PopupPanel.Type.Revive);
	}

	// The header calls onDone when it has shown (WaveController brings the boss in this way).
	public static void ShowHeader(string title, string sub, KJTime.TimeDelegate onDone, bool keep, CombatHeader.ColorType color)
	{
		// current is the root from the latest Awake, and this call needs it to have combatHeader
		// set, as the bar calls need enemyBar and enemyBarLabel.
		current.combatHeader.Deploy(title, sub, onDone, keep, color);
	}

	public static void ShowEnemyBar()
	{
		SetEnemyBar(true);
	}

	public static void HideEnemyBar()
	{
		SetEnemyBar(false);
	}

	private static void SetEnemyBar(bool show)
	{
		current.enemyBar.gameObject.SetActive(show);
		current.enemyBarLabel.gameObject.SetActive(show);
	}

	public static void UpdateBossBar(float percent, string text)
	{
		current.enemyBar.SetProgress(percent);
		current.enemyBarLabel.text = text;
	}

	public static void UpdateCurrency()
	{
		// Unlike the header and bar calls, this one tolerates a missing root or missing labels.
		if (current == null)
		{
			return;
		}
		if (current.gemsLabel != null)
		{
			current.gemsLabel.text = ProfileController.Gems.ToString();
		}
		if (current.creditsLabel != null)
		{
			current.creditsLabel.text = ProfileController.Credits.ToString();
		}
	}
}
