/*
 * Runs one shared modal popup whose layout, text, buttons and purchase logic are picked by a Type
 * value. Deploy records the wanted type in nextType, and SwitchToType rebuilds the shared widgets
 * for it. If a popup is already showing, ClosePanelToNext first slides it out, and
 * OnPanelCompleteOut then either hides everything or builds the queued type. Button handlers such
 * as OnYes, OnSpend and OnWatchVideo change profile values before saving. The failure callbacks
 * then undo those changes using the shared item and salePrice fields, so those fields must stay
 * unchanged until the save result arrives.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using UnityEngine;

public class PopupPanel : KJBehavior
{
	/// <summary>
	/// None means no popup is showing. Each other value selects a layout in SwitchToType and an
	/// action in OnYes, OnSpend or ClosePanel.
	/// </summary>
	public enum Type
	{
		None,
		Sell,
		Equip,
		Upgrade,
		UnlockShip,
		UpgradeShip,
		ResetData,
		Waiting,
		Empty,
		NoHearts,
		BuyHearts,
		Story,
		Error,
		NotEnoughGems,
		NotEnoughCredits,
		IAP,
		Revive,
		YesOrNo,
		SingleClose,
		Pause,
		SingleYes,
		ViewAd,
		ViewAdSC,
		Preview,
		NotEnoughCores
	}

	/// <summary>
	/// Copy of currentType taken when the layout is built. The button handlers and the ad check in
	/// ClosePanel branch on this field, not on currentType.
	/// </summary>
	private PopupPanel.Type type;

	/// <summary>
	/// Set by ClosePanelToNext when NotEnoughCredits replaces another popup, so that closing it
	/// returns there. Example: UnlockShip is open, the player lacks Credits, then closes
	/// NotEnoughCredits, and ClosePanel queues UnlockShip again instead of hiding.
	/// </summary>
	private PopupPanel.Type fallBackType;

	public GameObject waitPanel;

	public GameObject pausePanel;

	public GameObject mainPanel;

	public GameObject commonPanel;

	public StoryPanel storyPanel;

	public GameObject standardPanel;

	public IAPPanel iapPanel;

	public UILabel headerText;

	public UILabel bodyText;

	public GameObject equipSubPanel;

	public GameObject sellSubPanel;

	public GameObject upgradeSubPanel;

	public ItemSlot[] equipSlots;

	/// <summary>
	/// Must be set through SetItem before deploying Sell, Upgrade, UnlockShip or Preview, because
	/// SwitchToType and the handlers dereference it for those types. It is cleared when the panel
	/// fully closes.
	/// </summary>
	private ItemBasic item;

	/// <summary>
	/// Price shared between the layout and the handlers. SwitchToType sets it for each priced type,
	/// the NotEnoughGems text reads whatever value it still holds, and the failure callbacks refund
	/// exactly this amount.
	/// </summary>
	public ObscuredInt salePrice;

	public ItemSlot itemSlotSell;

	public UILabel bodyTextSell;

	public UILabel bodyTextUpgrade;

	public UILabel upgradeResultsLabel;

	public UILabel upgradeNameLabel;

	public ButtonFlashBehavior closeXButton;

	public BlitzButton upgradeButton;

	public BlitzButton sellButton;

	public BlitzButton standardYesButton;

	public BlitzButton standardNoButton;

	public BlitzButton standardBuyButton;

	public UILabel upgradeCostLabel;

	public UISprite upgradeGemSprite;

	public ItemSlot itemSlotUpgrade1;

	public ItemSlot itemSlotUpgrade2;

	public UISprite blackCover;

	public GameObject panelMain;

	/// <summary>
	/// Arguments for iTween.ValueTo, which calls the named methods on this GameObject by name.
	/// Renaming OnPanelTween, OnPanelCompleteIn or OnPanelCompleteOut silently breaks the animation
	/// callbacks.
	/// </summary>
	private Hashtable panelTweenIn;

	private Hashtable panelTweenOut;

	public TutorialPrompter upgradeTutorialPrompter;

	/// <summary>
	/// True while one popup is being swapped for another. It keeps the black cover at full 0.9
	/// opacity through the slide-out and slide-in so the screen does not flash.
	/// </summary>
	private bool lockBlacker;

	/// <summary>
	/// Invoked by the yes button of YesOrNo and SingleYes popups, and reset to null after a full
	/// close.
	/// </summary>
	public KJTime.TimeDelegate OnYesDelegate;

	/// <summary>
	/// Runs once after the panel has fully slid out and been hidden, then it is cleared.
	/// </summary>
	public KJTime.TimeDelegate OnCompleteCloseDelegate;

	/// <summary>
	/// Type currently on screen, or None when hidden. Deploy compares against it to ignore repeat
	/// requests for the same type.
	/// </summary>
	public PopupPanel.Type currentType;

	/// <summary>
	/// Type to build after the current slide-out finishes. None means the panel hides.
	/// </summary>
	public PopupPanel.Type nextType;

	/// <summary>
	/// Error text is kept apart from the display fields because DeployError passes "NULL" through
	/// Deploy, which overwrites displayHeader and displayBody.
	/// </summary>
	private string preSaveHeader;

	private string preSaveBody;

	private string displayHeader;

	private string displayBody;

	private string displayYes;

	private string displayNo;

	private ItemShip itemShip;

	/// <summary>
	/// Records which list ExecuteSell removed the item from, so OnSellFail can put it back in the
	/// same list.
	/// </summary>
	private bool sellItemWasEquip;

	/// <summary>
	/// Registers this instance as the global popup reference before Initialize deactivates the
	/// GameObject.
	/// </summary>
	private void Awake()
	{
		UIController.popupPanel = this;
		this.Initialize();
	}

	/// <summary>
	/// Builds the two tweens, which differ only in direction, callback and easing. It then parks
	/// the panel hidden and off-screen at y 400 with a transparent cover.
	/// </summary>
	private void Initialize()
	{
		this.panelTweenIn = new Hashtable();
		this.panelTweenIn.Add("from", 0f);
		this.panelTweenIn.Add("to", 1f);
		this.panelTweenIn.Add("time", 0.5f);
		this.panelTweenIn.Add("onupdate", "OnPanelTween");
		this.panelTweenIn.Add("oncomplete", "OnPanelCompleteIn");
		this.panelTweenIn.Add("easetype", iTween.EaseType.easeOutBack);
		this.panelTweenOut = new Hashtable();
		this.panelTweenOut.Add("from", 1f);
		this.panelTweenOut.Add("to", 0f);
		this.panelTweenOut.Add("time", 0.5f);
		this.panelTweenOut.Add("onupdate", "OnPanelTween");
		this.panelTweenOut.Add("oncomplete", "OnPanelCompleteOut");
		this.panelTweenOut.Add("easetype", iTween.EaseType.easeInBack);
		this.blackCover.alpha = 0f;
		KJMath.SetY(this.panelMain.transform, 400f);
		this.standardPanel.SetActive(true);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the tween value to position and fade. Example: at val 0.5 the cover alpha becomes 0.45
	/// and every panel sits at y 200. The easeOutBack easing briefly carries val past 1, so the
	/// panels overshoot below 0. The check leaves the cover untouched while a swap holds it at
	/// exactly 0.9.
	/// </summary>
	private void OnPanelTween(float val)
	{
		if (!this.lockBlacker || this.blackCover.alpha != 0.9f)
		{
			this.blackCover.alpha = val * 0.9f;
		}
		float panelY = 400f - val * 400f;
		KJMath.SetY(this.panelMain.transform, panelY);
		KJMath.SetY(this.storyPanel.transform, panelY);
		KJMath.SetY(this.iapPanel.transform, panelY);
		KJMath.SetY(this.commonPanel.transform, panelY);
		this.waitPanel.transform.localScale = Vector3.one * val;
	}

	/// <summary>
	/// Runs after the slide-in finishes. When tutorial 15 is due, it resumes game time so the
	/// tutorial can play, and schedules tutorial 16 to deploy once this popup fully closes.
	/// </summary>
	private void OnPanelCompleteIn()
	{
		InputController.LockControlForPopUp();
		if (this.upgradeTutorialPrompter != null && TutorialData.CheckTutorial(15))
		{
			KJTime.Resume();
			this.upgradeTutorialPrompter.DeployTutorial();
			this.OnCompleteCloseDelegate = new KJTime.TimeDelegate(this.ShowPostUpgradeStory);
		}
	}

	private void ShowPostUpgradeStory()
	{
		TutorialData.Deploy(16, null);
	}

	/// <summary>
	/// Called when the slide-out finishes. With nothing queued, it resets state, restores input and
	/// time, hides the panel and runs the close callback. Otherwise it goes straight into building
	/// the queued type.
	/// </summary>
	private void OnPanelCompleteOut()
	{
		if (this.nextType == PopupPanel.Type.None)
		{
			this.OnYesDelegate = null;
			this.item = null;
			this.currentType = this.nextType;
			InputController.UnlockControls();
			KJTime.Resume();
			base.gameObject.SetActive(false);
			if (this.OnCompleteCloseDelegate != null)
			{
				this.OnCompleteCloseDelegate();
			}
			this.OnCompleteCloseDelegate = null;
		}
		else
		{
			this.SwitchToType();
		}
	}

	/// <summary>
	/// Fills the story panel first so its content is ready when SwitchToType activates it.
	/// </summary>
	public void DeployStory(Story story)
	{
		this.storyPanel.Deploy(story);
		this.Deploy(PopupPanel.Type.Story, "NULL", "NULL", "CONFIRM", "CLOSE");
	}

	private void OnExitToMenu()
	{
		DataController.SaveAllData(false, null, null);
		GameController.LoseGameActual();
	}

	/// <summary>
	/// Promotes nextType to current, restarts the slide-in from value 0, and resets every shared
	/// widget to default. These defaults stop a previous type's buttons, labels or handlers from
	/// leaking into the new layout before the switch customises them.
	/// </summary>
	private void SwitchToType()
	{
		this.currentType = this.nextType;
		this.nextType = PopupPanel.Type.None;
		this.OnPanelTween(0f);
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, this.panelTweenIn);
		base.gameObject.SetActive(true);
		this.sellSubPanel.SetActive(false);
		this.equipSubPanel.SetActive(false);
		this.upgradeSubPanel.SetActive(false);
		this.closeXButton.gameObject.SetActive(true);
		this.commonPanel.SetActive(true);
		this.mainPanel.SetActive(true);
		this.waitPanel.SetActive(false);
		this.iapPanel.gameObject.SetActive(false);
		this.storyPanel.gameObject.SetActive(false);
		this.pausePanel.SetActive(false);
		this.bodyText.text = string.Empty;
		this.type = this.currentType;
		this.bodyText.pivot = UIWidget.Pivot.Left;
		this.closeXButton.targetObject = base.gameObject;
		this.closeXButton.methodName = "ClosePanel";
		this.closeXButton.gameObject.SetActive(true);
		this.standardYesButton.buttonLabel = "CONFIRM";
		this.standardYesButton.methodName = "OnYes";
		this.standardYesButton.gameObject.SetActive(false);
		this.standardYesButton.isFC = false;
		this.standardYesButton.sideLineLabel = false;
		// Default yes-button height. The single-button layouts move it down to -150.
		KJMath.SetY(this.standardYesButton, -100f);
		this.standardNoButton.buttonLabel = "CLOSE";
		this.standardNoButton.methodName = "ClosePanel";
		this.standardNoButton.gameObject.SetActive(false);
		this.standardBuyButton.buttonLabel = "PURCHASE";
		this.standardBuyButton.methodName = "OnSpend";
		this.standardBuyButton.plusPrice = false;
		this.standardBuyButton.isSoftCurrency = false;
		this.standardBuyButton.isFC = false;
		this.standardBuyButton.isCoreCurrency = false;
		this.standardBuyButton.gameObject.SetActive(false);
		this.standardBuyButton.SetYellowColor();
		switch (this.type)
		{
		case PopupPanel.Type.Empty:
			this.headerText.text = this.displayHeader;
			this.bodyText.text = this.displayBody;
			break;
		case PopupPanel.Type.SingleYes:
			this.headerText.text = this.displayHeader;
			this.bodyText.text = this.displayBody;
			this.standardYesButton.buttonLabel = this.displayYes;
			this.standardYesButton.gameObject.SetActive(true);
			this.closeXButton.gameObject.SetActive(false);
			KJMath.SetY(this.standardYesButton, -150f);
			break;
		case PopupPanel.Type.Pause:
			this.headerText.text = string.Empty;
			this.closeXButton.gameObject.SetActive(false);
			this.pausePanel.SetActive(true);
			break;
		case PopupPanel.Type.SingleClose:
			this.headerText.text = this.displayHeader;
			this.bodyText.text = this.displayBody;
			this.standardNoButton.gameObject.SetActive(true);
			break;
		case PopupPanel.Type.YesOrNo:
			this.headerText.text = this.displayHeader;
			this.bodyText.text = this.displayBody;
			this.standardYesButton.buttonLabel = this.displayYes;
			this.standardNoButton.buttonLabel = this.displayNo;
			this.standardYesButton.methodName = "OnYes";
			this.standardYesButton.gameObject.SetActive(true);
			this.standardNoButton.gameObject.SetActive(true);
			break;
		// Adds a retry button only when a retry delegate is registered. With forceTryAgain set,
		// both close routes are removed, so retrying becomes the only way out.
		case PopupPanel.Type.Error:
			this.headerText.text = this.preSaveHeader;
			this.bodyText.text = this.preSaveBody;
			this.standardNoButton.gameObject.SetActive(true);
			if (UIController.tryAgainDelegate != null)
			{
				this.standardYesButton.buttonLabel = "TRY AGAIN?";
				this.standardYesButton.gameObject.SetActive(true);
			}
			if (UIController.forceTryAgain)
			{
				this.standardNoButton.gameObject.SetActive(false);
				this.closeXButton.gameObject.SetActive(false);
				KJMath.SetY(this.standardYesButton, -150f);
			}
			break;
		case PopupPanel.Type.NoHearts:
			this.headerText.text = "NO LIVES";
			this.bodyText.text = "No lives left! All pilots have been killed in battle. Please wait for your pilots to be restored.";
			break;
		case PopupPanel.Type.Sell:
			this.sellSubPanel.SetActive(true);
			this.salePrice = this.item.SalePrice;
			this.headerText.text = "SELL ITEM";
			this.bodyTextSell.text = "Are you sure you want to sell this item for " + this.salePrice + " Gems?";
			this.itemSlotSell.Deploy(this.item, false);
			this.sellButton.defaultPrice = (int)this.salePrice;
			this.sellButton.SetOptions();
			break;
		case PopupPanel.Type.Equip:
		{
			// Each slot gets its index as itemId, matching its position in equipList, which is the
			// index SwapEquip receives.
			for (int i = 0; i < this.equipSlots.Length; i++)
			{
				ItemSlot itemSlot = this.equipSlots[i];
				itemSlot.itemId = i;
				itemSlot.Deploy(ProfileController.Singleton.equipList[i], false);
			}
			this.headerText.text = string.Empty;
			this.standardNoButton.buttonLabel = "CANCEL";
			this.standardNoButton.gameObject.SetActive(true);
			this.closeXButton.gameObject.SetActive(false);
			this.equipSubPanel.SetActive(true);
			break;
		}
		case PopupPanel.Type.Upgrade:
		{
			this.upgradeSubPanel.SetActive(true);
			this.salePrice = this.item.UpgradePrice;
			this.headerText.text = "UPGRADE ITEM";
			this.bodyTextUpgrade.text = this.item.Name;
			this.bodyTextUpgrade.color = this.item.TextColor;
			this.upgradeButton.defaultPrice = (int)this.salePrice;
			this.upgradeButton.SetOptions();
			string greenString = "9EFF5D";
			string redString = "FF4D4D";
			string yellowString = "FACE40";
			string resultsText = string.Empty;
			string namesText = string.Empty;
			bool hasRow = false;
			// Builds two columns line by line, values in resultsText and stat names in namesText. A newline
			// goes into both at once so the rows stay aligned. NGUI colour tags [RRGGBB]…[-] tint
			// each stat. Example row: "40 → 45" beside "DAMAGE".
			if (this.item.DamageBoostFromUpgrade != 0)
			{
				// The right-hand value is the damage at the next upgrade level, computed from the
				// same item level with upgradeLevel + 1.
				resultsText = resultsText + this.item.DamageFinal + " [" + redString + "]→[-] " + this.item.damageAtLevel(this.item.level, this.item.upgradeLevel + 1);
				namesText = namesText + "[" + redString + "]DAMAGE[-]";
				hasRow = true;
			}
			if (this.item.LifeBoostFromUpgrade != 0)
			{
				if (hasRow)
				{
					resultsText += "\n";
					namesText += "\n";
				}
				resultsText = resultsText + this.item.LifeFinal + " [" + greenString + "]→[-] " + this.item.lifeAtLevel(this.item.level, this.item.upgradeLevel + 1);
				namesText = namesText + "[" + greenString + "]LIFE[-]";
				hasRow = true;
			}
			if (this.item.ArmorBoostFromUpgrade != 0)
			{
				if (hasRow)
				{
					resultsText += "\n";
					namesText += "\n";
				}
				resultsText = resultsText + this.item.ArmorFinal + " [" + yellowString + "]→[-] " + this.item.armorAtLevel(this.item.level, this.item.upgradeLevel + 1);
				namesText = namesText + "[" + yellowString + "]ARMOR[-]";
				hasRow = true;
			}
			this.upgradeResultsLabel.text = resultsText;
			this.upgradeNameLabel.text = namesText;
			this.itemSlotUpgrade1.Deploy(this.item, false);
			this.itemSlotUpgrade2.Deploy(this.item, false);
			break;
		}
		// Costs 1 Credit, charged by OnSpend when the buy button is pressed.
		case PopupPanel.Type.BuyHearts:
			this.headerText.text = "INSTANT REVIVAL";
			this.bodyText.text = "Instantly restore all of your lives?";
			this.bodyText.pivot = UIWidget.Pivot.Center;
			this.salePrice = 1;
			this.standardBuyButton.defaultPrice = (int)this.salePrice;
			this.standardBuyButton.gameObject.SetActive(true);
			this.standardBuyButton.buttonLabel = "RESTORE";
			this.standardNoButton.gameObject.SetActive(true);
			break;
		// When an ad revive is available, the yes button becomes a watch-ad option routed to
		// OnWatchVideo, and the buy button moves up to -50. Otherwise the buy and retreat buttons
		// are stacked at -100 and -150.
		case PopupPanel.Type.Revive:
			this.headerText.text = "COUNTER ATTACK";
			this.bodyText.text = "Your ship has been destroyed. However, you may instantly deploy a second unit to resume the mission for one Credit. You have " + ProfileController.Credits + " Credits remaining.";
			this.salePrice = 1;
			this.standardBuyButton.defaultPrice = (int)this.salePrice;
			this.standardBuyButton.gameObject.SetActive(true);
			this.standardBuyButton.buttonLabel = "REVIVE";
			this.standardBuyButton.buttonLabel = "REVIVE (1 CREDIT)";
			this.standardBuyButton.defaultPrice = 0;
			this.standardNoButton.buttonLabel = "RETREAT";
			this.standardNoButton.gameObject.SetActive(true);
			if (ProfileController.Singleton.adsReviveAvailable)
			{
				this.standardYesButton.buttonLabel = "REVIVE (WATCH AD)";
				this.standardYesButton.gameObject.SetActive(true);
				this.standardYesButton.methodName = "OnWatchVideo";
				this.standardYesButton.isFC = true;
				this.standardYesButton.sideLineLabel = true;
				KJMath.SetY(this.standardYesButton, -100f);
				KJMath.SetY(this.standardBuyButton, -50f);
			}
			else
			{
				KJMath.SetY(this.standardBuyButton, -100f);
				KJMath.SetY(this.standardNoButton, -150f);
			}
			break;
		// Special ships are priced in Cores (ShipParts) and get a teal button flagged as core
		// currency. All other ships are priced in Credits.
		case PopupPanel.Type.UnlockShip:
		{
			this.salePrice = this.item.cost;
			this.headerText.text = this.item.Name.ToUpper();
			string currencyName = (!this.item.isSpecialShip) ? "Credits" : "Cores";
			this.bodyText.text = "Are you sure you want to unlock this ship for " + this.salePrice + " " + currencyName + "?";
			this.standardBuyButton.defaultPrice = (int)this.salePrice;
			this.standardBuyButton.gameObject.SetActive(true);
			this.standardBuyButton.buttonLabel = "Unlock Ship";
			if (this.item.isSpecialShip)
			{
				this.standardBuyButton.SetTealColor();
				this.standardBuyButton.isCoreCurrency = true;
			}
			this.standardNoButton.gameObject.SetActive(true);
			break;
		}
		// plusPrice shows the price as a reward rather than a cost. Pressing the button shows an
		// ad through OnSpend, and closing reloads the scene stored in loadSectorWhenEndAds.
		case PopupPanel.Type.ViewAd:
			this.headerText.text = "COMMS SIGNAL";
			this.bodyText.text = "Incoming COMMS signal! You may watch the video transmission to receive a bonus Credit.";
			this.standardBuyButton.defaultPrice = 1;
			this.standardBuyButton.plusPrice = true;
			this.standardBuyButton.gameObject.SetActive(true);
			this.standardBuyButton.buttonLabel = "Watch Video";
			this.standardNoButton.gameObject.SetActive(true);
			this.standardNoButton.buttonLabel = "NO THANKS";
			break;
		case PopupPanel.Type.ViewAdSC:
			this.headerText.text = "COMMS SIGNAL";
			this.bodyText.text = "Incoming COMMS signal! You may watch the video transmission to receive 50 bonus Gems.";
			this.standardBuyButton.defaultPrice = 50;
			this.standardBuyButton.plusPrice = true;
			this.standardBuyButton.isSoftCurrency = true;
			this.standardBuyButton.gameObject.SetActive(true);
			this.standardBuyButton.buttonLabel = "Watch Video";
			this.standardBuyButton.SetBlueColor();
			this.standardNoButton.gameObject.SetActive(true);
			this.standardNoButton.buttonLabel = "NO THANKS";
			break;
		// Fixed price of 150 Gems, which OnSpend checks and deducts before loading the preview
		// scene.
		case PopupPanel.Type.Preview:
			this.headerText.text = "SHIP PREVIEW";
			this.bodyText.text = "Start a simulation of this ship for a small cost. The ship will be equipped with your current items, and will be simulated against your current enemies.";
			this.salePrice = 150;
			this.standardBuyButton.defaultPrice = (int)this.salePrice;
			this.standardBuyButton.isSoftCurrency = true;
			this.standardBuyButton.gameObject.SetActive(true);
			this.standardBuyButton.buttonLabel = "SIMULATE";
			this.standardBuyButton.SetBlueColor();
			this.standardNoButton.gameObject.SetActive(true);
			this.standardNoButton.buttonLabel = "CANCEL";
			break;
		// Hides the common panel and shows only the wait panel, which OnPanelTween scales with the
		// tween value.
		case PopupPanel.Type.Waiting:
			this.commonPanel.SetActive(false);
			this.waitPanel.SetActive(true);
			break;
		// Redirects the close X to the story panel's OnSkip instead of this panel's ClosePanel.
		case PopupPanel.Type.Story:
			this.headerText.text = string.Empty;
			this.mainPanel.SetActive(false);
			this.storyPanel.gameObject.SetActive(true);
			this.closeXButton.targetObject = this.storyPanel.gameObject;
			this.closeXButton.methodName = "OnSkip";
			break;
		case PopupPanel.Type.IAP:
			this.headerText.text = "CREDIT EXCHANGE";
			this.mainPanel.gameObject.SetActive(false);
			this.iapPanel.Deploy();
			break;
		// Shows whatever salePrice the previous popup left behind. ExecuteUpgrade sets it
		// explicitly before deploying this type.
		case PopupPanel.Type.NotEnoughGems:
			this.headerText.text = "FAILED";
			this.bodyText.text = string.Concat(new object[]
			{
				"You do not have enough Gems. You need ",
				this.salePrice,
				" Gems to do this, but you only have ",
				ProfileController.Gems,
				" Gems."
			});
			this.standardNoButton.gameObject.SetActive(true);
			break;
		// Always states a requirement of 3 Cores and overwrites salePrice with that value.
		case PopupPanel.Type.NotEnoughCores:
			this.salePrice = 3;
			this.headerText.text = "FAILED";
			this.bodyText.text = string.Concat(new object[]
			{
				"You do not have enough Cores. You need ",
				this.salePrice,
				" Cores to do this, but you only have ",
				ProfileController.ShipParts,
				" Core(s). \n\n Cores are gained from completely defeating the Raid bosses, which appear in secret missions on the Star Map."
			});
			this.standardNoButton.gameObject.SetActive(true);
			break;
		case PopupPanel.Type.NotEnoughCredits:
			this.headerText.text = "FAILED";
			this.bodyText.text = "You do not have enough Credits. Shall we stock up?";
			this.standardYesButton.buttonLabel = "Get More Credits";
			this.standardYesButton.methodName = "OnMoreCredits";
			this.standardYesButton.gameObject.SetActive(true);
			this.standardNoButton.gameObject.SetActive(true);
			break;
		}
		// Applied after the switch, so every header is upper-cased, including the custom ones
		// passed to Deploy.
		this.headerText.text = this.headerText.text.ToUpper();
		// Only visible buttons are refreshed, which applies the label, price and colour changes
		// made above.
		if (this.standardYesButton.gameObject.activeInHierarchy)
		{
			this.standardYesButton.SetOptions();
		}
		if (this.standardNoButton.gameObject.activeInHierarchy)
		{
			this.standardNoButton.SetOptions();
		}
		if (this.standardBuyButton.gameObject.activeInHierarchy)
		{
			this.standardBuyButton.SetOptions();
		}
	}

	public void OnMoreCredits()
	{
		IAPManager.RequestIAPData();
	}

	/// <summary>
	/// Listeners are disabled before the error popup opens. The texts go to the preSave fields
	/// because Deploy overwrites the display fields with "NULL".
	/// </summary>
	public void DeployError(string header, string body)
	{
		this.preSaveHeader = header;
		this.preSaveBody = body;
		IAPManager.DisableListeners();
		this.Deploy(PopupPanel.Type.Error, "NULL", "NULL", "CONFIRM", "CLOSE");
	}

	/// <summary>
	/// Texts are always stored, but nothing is rebuilt if the type is already showing. A different
	/// type pauses time, locks input and is queued. From hidden it builds immediately; otherwise
	/// the current popup slides out first. Example: Upgrade is open and Deploy(NotEnoughGems)
	/// queues that type, then ClosePanelToNext animates out and OnPanelCompleteOut builds it.
	/// </summary>
	public void Deploy(PopupPanel.Type type, string header = "NULL", string body = "NULL", string yes = "CONFIRM", string no = "CLOSE")
	{
		this.displayHeader = header;
		this.displayBody = body;
		this.displayYes = yes;
		this.displayNo = no;
		// If a swap is already in progress, the queued type counts as current, so a repeat request
		// for that type is ignored.
		if (this.currentType != this.nextType && this.nextType != PopupPanel.Type.None)
		{
			this.currentType = this.nextType;
		}
		if (this.currentType != type)
		{
			InputController.LockControls();
			KJTime.Pause();
			this.nextType = type;
			if (this.currentType == PopupPanel.Type.None)
			{
				this.SwitchToType();
			}
			else
			{
				this.ClosePanelToNext();
			}
		}
	}

	public void SetItem(ItemBasic item)
	{
		this.item = item;
	}

	private void OnPress()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Dispatches the buy button by type. Ad types only show an ad. Preview charges Gems and loads
	/// scene 1 with preview flags. UnlockShip checks the relevant currency and then defers to
	/// ExecuteUnlockShip. The remaining types, BuyHearts and Revive, are charged salePrice in
	/// Credits here.
	/// </summary>
	private void OnSpend()
	{
		if (this.type == PopupPanel.Type.ViewAd || this.type == PopupPanel.Type.ViewAdSC)
		{
			AdManagerUnity.Singleton.ShowAdHC(string.Empty, false);
		}
		else if (this.type == PopupPanel.Type.Preview)
		{
			if (ProfileController.Gems >= this.salePrice)
			{
				ProfileController.Gems = ProfileController.Gems - this.salePrice;
				UIController.UpdateCurrency();
				this.ClosePanel();
				KJTime.RemoveGameTimers();
				ProfileController.allyStandby = false;
				ProfileController.previewMode = true;
				ProfileController.previewShip = this.item.id;
				Debug.Log("Enter Preview For Ship: " + this.item.id);
				MenuController.LoadToScene(1);
			}
			else
			{
				this.Deploy(PopupPanel.Type.NotEnoughGems, "NULL", "NULL", "CONFIRM", "CLOSE");
			}
		}
		else if (this.type == PopupPanel.Type.UnlockShip)
		{
			// Special ships are checked against Cores. The charge itself happens inside
			// ExecuteUnlockShip, which repeats the balance check.
			if (this.item.isSpecialShip)
			{
				if (ProfileController.ShipParts < this.salePrice)
				{
					this.Deploy(PopupPanel.Type.NotEnoughCores, "NULL", "NULL", "CONFIRM", "CLOSE");
				}
				else
				{
					// itemShip must be assigned before ExecuteUnlockShip, because both it and
					// OnUnlockShipSuccess read itemShip rather than item.
					this.itemShip = (ItemShip)this.item;
					this.ExecuteUnlockShip();
					UIController.UpdateCurrency();
				}
			}
			else if (ProfileController.Credits < this.salePrice)
			{
				this.Deploy(PopupPanel.Type.NotEnoughCredits, "NULL", "NULL", "CONFIRM", "CLOSE");
			}
			else
			{
				switch (this.type)
				{
				case PopupPanel.Type.UnlockShip:
					this.itemShip = (ItemShip)this.item;
					this.ExecuteUnlockShip();
					break;
				case PopupPanel.Type.BuyHearts:
					ProfileController.Credits = ProfileController.Credits - this.salePrice;
					ProfileController.RestoreHeart();
					this.ClosePanel();
					break;
				case PopupPanel.Type.Revive:
					ProfileController.Credits = ProfileController.Credits - this.salePrice;
					GameController.Revive();
					this.ClosePanel();
					break;
				}
				UIController.UpdateCurrency();
			}
		}
		else if (ProfileController.Credits < this.salePrice)
		{
			this.Deploy(PopupPanel.Type.NotEnoughCredits, "NULL", "NULL", "CONFIRM", "CLOSE");
		}
		else
		{
			switch (this.type)
			{
			case PopupPanel.Type.UnlockShip:
				this.itemShip = (ItemShip)this.item;
				this.ExecuteUnlockShip();
				break;
			case PopupPanel.Type.BuyHearts:
				ProfileController.Credits = ProfileController.Credits - this.salePrice;
				ProfileController.RestoreHeart();
				this.ClosePanel();
				break;
			case PopupPanel.Type.Revive:
				ProfileController.Credits = ProfileController.Credits - this.salePrice;
				GameController.Revive();
				this.ClosePanel();
				break;
			}
			UIController.UpdateCurrency();
		}
	}

	/// <summary>
	/// Dispatches the yes button by type. Currency labels are refreshed afterwards in every case,
	/// since sell and upgrade change Gems.
	/// </summary>
	private void OnYes()
	{
		switch (this.type)
		{
		case PopupPanel.Type.Sell:
			this.ExecuteSell();
			break;
		case PopupPanel.Type.Upgrade:
			this.ExecuteUpgrade();
			break;
		case PopupPanel.Type.YesOrNo:
		case PopupPanel.Type.SingleYes:
			if (this.OnYesDelegate != null)
			{
				this.OnYesDelegate();
			}
			break;
		case PopupPanel.Type.Error:
			if (UIController.tryAgainDelegate != null)
			{
				UIController.tryAgainDelegate();
			}
			break;
		}
		UIController.UpdateCurrency();
	}

	/// <summary>
	/// Checks the flag again at press time. If it is no longer set, the player gets an error popup
	/// and this one slides out toward whatever is queued.
	/// </summary>
	private void OnWatchVideo()
	{
		if (ProfileController.Singleton.adsReviveAvailable)
		{
			this.ShowAdsForRevive();
		}
		else
		{
			UIController.ShowPopup("ERROR", "You have already used your free revival for this mission. You can only free revive once per battle.");
			this.ClosePanelToNext();
		}
	}

	/// <summary>
	/// Shows an ad and flags GameController to stay paused for the revive.
	/// </summary>
	private void ShowAdsForRevive()
	{
		AdManagerUnity.Singleton.ShowAdHC(string.Empty, true);
		GameController.Singleton.puaseForRevive = true;
	}

	private void OnNo()
	{
		this.ClosePanel();
	}

	/// <summary>
	/// Applies the upgrade and charges Gems before saving. A successful save closes the panel; a
	/// failure or the 15-second wait timeout runs OnUpgradeFail, and the wait retry calls this
	/// method again. Example: with 200 Gems and a price of 120, the balance drops to 80, and a
	/// failed save restores it to 200 and lowers the level.
	/// </summary>
	private void ExecuteUpgrade()
	{
		if (ProfileController.Gems >= this.salePrice)
		{
			this.item.upgradeLevel++;
			this.item.Calibrate();
			// The achievement fires only when the upgrade reaches exactly level 5.
			if (this.item.upgradeLevel == 5)
			{
				Achievement.AchievementComplete(Achievement.AchievementType.A10UpgradeItem);
			}
			ProfileController.Gems = ProfileController.Gems - this.salePrice;
			UIController.UpdateCurrency();
			ItemMenuController.Singleton.RefreshPreviewFromUpgrade();
			if (SocialController.isLoggedIn)
			{
				UIController.ShowWait(15f, new KJTime.TimeDelegate(this.OnUpgradeFail), new KJTime.TimeDelegate(this.ExecuteUpgrade), null, false);
			}
			DataController.SaveAllData(false, new KJTime.TimeDelegate(this.ClosePanel), new KJTime.TimeDelegate(this.OnUpgradeFail));
		}
		else
		{
			// Copies the price onto the global popup so the NotEnoughGems text shows it.
			UIController.popupPanel.salePrice = this.salePrice;
			this.Deploy(PopupPanel.Type.NotEnoughGems, "NULL", "NULL", "CONFIRM", "CLOSE");
		}
	}

	private void DelayedUpgradeSave()
	{
	}

	/// <summary>
	/// Reverses ExecuteUpgrade: refunds salePrice, lowers upgradeLevel and recalibrates the item.
	/// It then offers an error whose retry runs the whole upgrade again.
	/// </summary>
	private void OnUpgradeFail()
	{
		ProfileController.Gems = ProfileController.Gems + this.salePrice;
		this.item.upgradeLevel--;
		this.item.Calibrate();
		UIController.UpdateCurrency();
		ItemMenuController.Singleton.RefreshPreviewFromUpgrade();
		UIController.ShowComplexError(new KJTime.TimeDelegate(this.ExecuteUpgrade), false);
	}

	/// <summary>
	/// Checks the balance again because this method also serves as the retry after a failure. It
	/// then charges, unlocks the ship and saves, with OnUnlockShipSuccess or OnUnlockShipFail as
	/// the outcomes.
	/// </summary>
	private void ExecuteUnlockShip()
	{
		if (this.item.isSpecialShip)
		{
			if (ProfileController.ShipParts >= this.salePrice)
			{
				ProfileController.ShipParts = ProfileController.ShipParts - this.salePrice;
				ProfileController.UnlockShip(this.itemShip.id);
				if (SocialController.isLoggedIn)
				{
					UIController.ShowWait(15f, new KJTime.TimeDelegate(this.OnUnlockShipFail), new KJTime.TimeDelegate(this.ExecuteUnlockShip), null, false);
				}
				DataController.SaveAllData(false, new KJTime.TimeDelegate(this.OnUnlockShipSuccess), new KJTime.TimeDelegate(this.OnUnlockShipFail));
			}
			else
			{
				this.Deploy(PopupPanel.Type.NotEnoughCores, "NULL", "NULL", "CONFIRM", "CLOSE");
			}
		}
		else if (ProfileController.Credits >= this.salePrice)
		{
			ProfileController.Credits = ProfileController.Credits - this.salePrice;
			ProfileController.UnlockShip(this.itemShip.id);
			if (SocialController.isLoggedIn)
			{
				UIController.ShowWait(15f, new KJTime.TimeDelegate(this.OnUnlockShipFail), new KJTime.TimeDelegate(this.ExecuteUnlockShip), null, false);
			}
			DataController.SaveAllData(false, new KJTime.TimeDelegate(this.OnUnlockShipSuccess), new KJTime.TimeDelegate(this.OnUnlockShipFail));
		}
		else
		{
			this.Deploy(PopupPanel.Type.NotEnoughCredits, "NULL", "NULL", "CONFIRM", "CLOSE");
		}
	}

	/// <summary>
	/// Refunds salePrice in the currency that was charged, relocks the ship, and offers a retry of
	/// ExecuteUnlockShip.
	/// </summary>
	private void OnUnlockShipFail()
	{
		if (this.item.isSpecialShip)
		{
			ProfileController.ShipParts = ProfileController.ShipParts + this.salePrice;
			ProfileController.LockShip(this.item.id);
			UIController.ShowComplexError(new KJTime.TimeDelegate(this.ExecuteUnlockShip), false);
		}
		else
		{
			ProfileController.Credits = ProfileController.Credits + this.salePrice;
			ProfileController.LockShip(this.item.id);
			UIController.ShowComplexError(new KJTime.TimeDelegate(this.ExecuteUnlockShip), false);
		}
		UIController.UpdateCurrency();
	}

	/// <summary>
	/// Runs only after a successful save. It equips the new ship, returns to the ship view, reports
	/// the purchase through FlurryController and closes the popup.
	/// </summary>
	private void OnUnlockShipSuccess()
	{
		Achievement.AchievementComplete(Achievement.AchievementType.A9UnlockShip);
		ProfileController.EquipShip(this.itemShip);
		ShipMenuController.Singleton.GoBackToShip(true);
		FlurryController.ShipBuying(this.itemShip.Name, this.itemShip.shipType);
		this.ClosePanel();
	}

	/// <summary>
	/// Removes the item from whichever list holds it and remembers which list for OnSellFail. It
	/// then adds the sale Gems and saves, with a 15-second wait when logged in.
	/// </summary>
	private void ExecuteSell()
	{
		if (ProfileController.Singleton.equipList.Contains(this.item))
		{
			ProfileController.Singleton.equipList.Remove(this.item);
			this.sellItemWasEquip = true;
		}
		else if (ProfileController.Singleton.inventoryList.Contains(this.item))
		{
			ProfileController.Singleton.inventoryList.Remove(this.item);
			this.sellItemWasEquip = false;
		}
		// Gems are added even if the item was in neither list, and in that case sellItemWasEquip
		// keeps its previous value.
		ProfileController.Gems = ProfileController.Gems + this.salePrice;
		if (SocialController.isLoggedIn)
		{
			UIController.ShowWait(15f, new KJTime.TimeDelegate(this.OnSellFail), new KJTime.TimeDelegate(this.ExecuteSell), null, false);
		}
		DataController.SaveAllData(false, new KJTime.TimeDelegate(this.OnSellComplete), new KJTime.TimeDelegate(this.OnSellFail));
	}

	private void OnSellComplete()
	{
		ItemMenuController.Singleton.GoBackToInventory();
		UIController.ClosePopUp();
	}

	/// <summary>
	/// Reverses the sale by taking the Gems back and re-adding the item at the end of its original
	/// list. It then offers a retry of ExecuteSell.
	/// </summary>
	private void OnSellFail()
	{
		ProfileController.Gems = ProfileController.Gems - this.salePrice;
		if (this.sellItemWasEquip)
		{
			ProfileController.Singleton.equipList.Add(this.item);
		}
		else
		{
			ProfileController.Singleton.inventoryList.Add(this.item);
		}
		UIController.UpdateCurrency();
		UIController.ShowComplexError(new KJTime.TimeDelegate(this.ExecuteSell), false);
	}

	/// <summary>
	/// Shows only the opaque black cover, with no panels, by activating the GameObject directly
	/// without any tween.
	/// </summary>
	public void FadeIn()
	{
		this.blackCover.alpha = 1f;
		base.gameObject.SetActive(true);
		this.blackCover.gameObject.SetActive(true);
		this.standardPanel.gameObject.SetActive(false);
		this.commonPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts from full black and runs the slide-out tween. OnPanelCompleteOut then hides the panel
	/// or builds a queued type.
	/// </summary>
	public void FadeOut()
	{
		this.blackCover.alpha = 1f;
		base.gameObject.SetActive(true);
		this.blackCover.gameObject.SetActive(true);
		this.standardPanel.gameObject.SetActive(false);
		this.commonPanel.gameObject.SetActive(false);
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, this.panelTweenOut);
	}

	/// <summary>
	/// Queues a fallback type if one was remembered, otherwise None. It animates out only when a
	/// popup is actually showing. Ad types also trigger a scene load here.
	/// </summary>
	public void ClosePanel()
	{
		// As in Deploy, a type queued during a slide-out counts as the current one.
		if (this.currentType != this.nextType && this.nextType != PopupPanel.Type.None)
		{
			this.currentType = this.nextType;
		}
		if (this.type == PopupPanel.Type.ViewAd || this.type == PopupPanel.Type.ViewAdSC)
		{
			MenuController.LoadToScene(ProfileController.Singleton.loadSectorWhenEndAds);
		}
		if (this.fallBackType != PopupPanel.Type.None)
		{
			this.nextType = this.fallBackType;
			this.fallBackType = PopupPanel.Type.None;
		}
		else
		{
			this.nextType = PopupPanel.Type.None;
		}
		if (this.currentType != PopupPanel.Type.None)
		{
			this.ClosePanelToNext();
		}
	}

	/// <summary>
	/// Starts the slide-out; OnPanelCompleteOut decides what follows. When closing completely, IAP
	/// listeners are disabled and the cover may fade. A Waiting popup clears its timeout delegates
	/// so they cannot fire after it closes.
	/// </summary>
	private void ClosePanelToNext()
	{
		InputController.LockControls();
		if (this.nextType == PopupPanel.Type.None)
		{
			IAPManager.DisableListeners();
			this.lockBlacker = false;
		}
		else
		{
			this.lockBlacker = true;
		}
		if (this.currentType == PopupPanel.Type.Waiting)
		{
			UIController.ClearTimeOutDelegates();
		}
		// Remembers the popup being replaced, so closing NotEnoughCredits brings it back through
		// ClosePanel.
		if (this.nextType == PopupPanel.Type.NotEnoughCredits)
		{
			this.fallBackType = this.currentType;
		}
		iTween.Stop(base.gameObject);
		iTween.ValueTo(base.gameObject, this.panelTweenOut);
	}

	/// <summary>
	/// Puts the pending item into equip slot id and moves the replaced item to the end of the
	/// inventory. Example: with id 2, equipList[2] becomes item, and the old occupant leaves
	/// equipList and is appended to inventoryList.
	/// </summary>
	public void SwapEquip(int id)
	{
		ItemBasic replacedItem = ProfileController.Singleton.equipList[id];
		ProfileController.Singleton.equipList[id] = this.item;
		ProfileController.Singleton.inventoryList.Remove(this.item);
		ProfileController.Singleton.inventoryList.Add(replacedItem);
		this.ClosePanel();
		ItemMenuController.Singleton.GoBackToInventory();
	}
}
