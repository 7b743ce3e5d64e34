/*
 * Tests the hangar menus and profile rules end to end. Each fact builds items straight into the
 * profile's lists, opens a scene with Open and drives it with Tap and Do. Both helpers advance the
 * simulated clock, so slides and popups finish before the checks. The static properties read the
 * live popup panel, the profile singleton and the item menu's panels. Popup flows go step by step,
 * because each Do acts on the buttons visible after the one before. Server, store and PlayerPrefs
 * effects are checked after the actions that save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static Play;
using T = PopupPanel.Type;

public class HangarTests : IDisposable
{
	public HangarTests()
	{
		// Resetting in the constructor as well as in Dispose means each fact starts from a fresh
		// state, whatever ran before it.
		Dispose();
	}

	public void Dispose()
	{
		Play.Fresh();
	}

	static PopupPanel P => UIController.popupPanel;
	/// <summary>
	/// Reads currentType only while the panel is active in the hierarchy, and reports None
	/// otherwise.
	/// </summary>
	static T Shown => P.gameObject.activeInHierarchy ? P.currentType : T.None;
	static ProfileController Me => ProfileController.Singleton;
	static ItemMenuController Menu => ItemMenuController.Singleton;
	static InventoryPanel Inventory => Menu.inventoryPanel.GetComponent<InventoryPanel>();
	static PreviewPanel Preview => Menu.previewPanel.GetComponent<PreviewPanel>();
	static ItemSlot[] Grid => Inventory.GetComponentInChildren<ItemGrid>().slots;

	// An item of weight 1 on one stat (10 at level 1), priced 100.
	static ItemBasic Item(string name, bool equip = false, int upgradeLevel = 0, int moduleId = 0)
	{
		// Each item gets a new id from ItemId, unique until the next Fresh, and is calibrated
		// after its fields are set.
		ItemBasic i = new ItemBasic { id = ItemId(), Name = name, damage = 1f, cost = 100, upgradeLevel = upgradeLevel, moduleId = moduleId, modulePower = 1f };
		i.Calibrate();
		(equip ? Me.equipList : Me.inventoryList).Add(i);
		return i;
	}

	static void Tap(Component c, string method = "OnClick")
	{
		// Sends straight to the component's object, then runs one second so any slide or popup can
		// finish.
		c.SendMessage(method);
		Host.RunSeconds(1f);
	}

	[Fact]
	public void InventoryShowsEquippedSlotsStatBarsAndFirstPageAndEscapeGoesToTheHangar()
	{
		Item("Gun", true);
		// A null in the equip list shows as an empty slot.
		Me.equipList.Add(null);
		for (int i = 0; i < 9; i++)
			Item("Box" + i);
		// Round-trips the profile through JSON, so the null slot and the items must survive saving
		// and loading.
		DataController.ProfileFromJson(DataController.ProfileToJson());
		Open(3);
		Assert.Equal(new[] { "Gun", "", "", "" }, Inventory.equipSlots.Select(s => s.nameLabel.text));
		Assert.True(Inventory.equipSlots[1].emptyIcon.activeSelf && Inventory.equipSlots[3].emptyIcon.activeSelf);
		Assert.Equal(new[] { "DAMAGE 20", "ARMOR 0", "LIFE 100" }, new[] { Inventory.damageBar, Inventory.armorBar, Inventory.lifeBar }.Select(b => b.nameLabel.text + " " + b.numLabel.text));
		// Nine boxes were added but only Box0 to Box7 show, because the first page holds eight
		// slots.
		Assert.Equal(Enumerable.Range(0, 8).Select(i => "Box" + i), Grid.Select(s => s.nameLabel.text));
		Host.HeldKeys.Add(KeyCode.Escape);
		Host.Frame();
		Host.HeldKeys.Clear();
		Host.RunSeconds(1f);
		// Escape is held for exactly one frame; a second later the hangar, level 2, is loaded.
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void TappingAnItemSlidesToItsPreviewWhereEquipAndUnequipChangeTheProfile()
	{
		ItemBasic gun = Item("Gun", moduleId: 9);
		gun.rarity = ItemBasic.Rarity.Rare;
		Open(3);
		TutorialPrompter tutorial = Preview.tutorialPrompter;
		tutorial.target.SetActive(true);
		// The target is made active and given id 40, so the check below shows whether the preview
		// started it.
		tutorial.tutorialId = 40;
		Tap(Grid[0]);
		Assert.Same(Menu.previewPanel, Menu.currentPanel);
		// The slide's end reached the preview, which started its tutorial.
		Assert.False(TutorialData.CheckTutorial(40));
		// Input is unlocked here, before the preview's buttons are driven.
		InputController.UnlockControls();
		Assert.Equal(gun.TextColor, Preview.itemName.color);
		Assert.Equal("Gun Lvl. 0", Preview.itemName.text + " " + Preview.itemType.text);
		// The damage line comes first, then the module's name and description inside colour tags.
		Assert.Equal("+ 10 Damage\n\n[D8FFB8]" + gun.module.name + ": [-][89FF52]" + gun.module.Description + "[-]", Preview.itemDescLong.text);
		Do("ClickEquip");
		Assert.Equal(new[] { gun }, Me.equipList);
		Assert.Same(Menu.inventoryPanel, Menu.currentPanel);
		// Equip puts the gun in the first equip slot and slides back to the inventory.
		Assert.Same(gun, Inventory.equipSlots[0].item);
		Tap(Inventory.equipSlots[0]);
		Do("ClickEquip");
		Assert.Equal(new[] { gun }, Me.inventoryList);
		Assert.Null(Inventory.equipSlots[0].item);
		// From the equipped slot's preview the same button unequips, so the gun returns as the
		// first grid item.
		Assert.Same(gun, Grid[0].item);
	}

	[Fact]
	public void SellingPaysTheSalePriceSavesAndGoesBackToTheInventory()
	{
		Item("Gun", true);
		Serve("{'accounts':[{'id':'bob','name':'Bob'}]}");
		SocialController.id = "bob";
		// The player is logged in as the served account, so the sale is also saved on the server.
		SocialController.isLoggedIn = true;
		Open(3);
		Tap(Inventory.equipSlots[0]);
		Do("ClickSell");
		Assert.Equal(T.Sell, Shown);
		// A 100-cost item sells for 50.
		Assert.Equal("Are you sure you want to sell this item for 50 Gems?", P.bodyTextSell.text);
		Do("OnYes");
		// The server's answer closes the wait, whose time-out then undoes nothing.
		Host.RunSeconds(16f);
		// The starting 200 gems plus 50 give 250, which must appear on the server account, in
		// memory and in the saved profile.
		Assert.Contains("\"gems\":250", Server.Instance.GetAccount("bob").data);
		Assert.Empty(Me.equipList);
		Assert.Equal(250, ProfileController.Gems);
		Assert.Contains("\"gems\":250", PlayerPrefs.GetString("profile"));
		Assert.Equal(T.None, Shown);
		Assert.Same(Menu.inventoryPanel, Menu.currentPanel);
	}

	[Fact]
	public void UpgradingToLevelFivePaysSavesRefreshesAndThenOffersNoMore()
	{
		ItemBasic gun = Item("Gun", upgradeLevel: 4);
		ProfileController.Gems = 300;
		Open(3);
		Tap(Grid[0]);
		Do("ClickUpgrade");
		Assert.Equal(T.Upgrade, Shown);
		// Damage grows 2 per level from 10, so level 4 gives 18 and level 5 gives 20.
		Assert.Equal("18 [FF4D4D]→[-] 20", P.upgradeResultsLabel.text);
		Assert.Equal("[FF4D4D]DAMAGE[-]", P.upgradeNameLabel.text);
		// The upgrade price is 50 plus 50 per level (50 at level 0, 150 at level 2), so 250 at
		// level 4, leaving 50 of the 300 gems.
		Assert.Equal("250 Gems", P.upgradeButton.priceLabel.text);
		Do("OnYes");
		Assert.Equal(5, gun.upgradeLevel);
		Assert.Equal(50, ProfileController.Gems);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_A10UpgradeItem"));
		Assert.Contains("\"upgradeLevel\":5", PlayerPrefs.GetString("profile"));
		Assert.Equal("Lvl. 5", Preview.itemType.text);
		Assert.Equal(T.None, Shown);
		Do("ClickUpgrade");
		// At level 5 ClickUpgrade opens no popup.
		Assert.Equal(T.None, Shown);
	}

	[Fact]
	public void EquippingWhenFullSwapsWithTheTappedSlot()
	{
		ItemBasic[] on = Enumerable.Range(0, 4).Select(i => Item("On" + i, true)).ToArray();
		ItemBasic gun = Item("Gun");
		Open(3);
		Tap(Grid[0]);
		Do("ClickEquip");
		Assert.Equal(T.Equip, Shown);
		Assert.Equal(new[] { "On0", "On1", "On2", "On3" }, P.equipSlots.Select(s => s.nameLabel.text));
		Tap(P.equipSlots[1]);
		// Tapping chooser slot 1 swaps the gun in at index 1 and sends On1 back to the inventory.
		Assert.Equal(new[] { on[0], gun, on[2], on[3] }, Me.equipList);
		Assert.Equal(new[] { on[1] }, Me.inventoryList);
		Assert.Equal(T.None, Shown);
		Assert.Same(gun, Inventory.equipSlots[1].item);
	}

	[Fact]
	public void BuyingPaysEquipsAndRecalibratesOnlyWithEnoughGems()
	{
		ItemBasic gun = Item("Gun");
		ProfileController.Gems = 150;
		Open(3);
		Tap(Grid[0]);
		Do("ClickBuy");
		Assert.Equal(50, ProfileController.Gems);
		Assert.Equal(new[] { gun }, Me.equipList);
		Assert.Equal(20f, Me.finalStats.damage);
		// Out of 150 gems the buy pays 100, equips the gun, recalculates final damage to 20 and
		// leaves input unlocked.
		Assert.False(InputController.IsLocked);
		Me.equipList.Clear();
		Do("ClickBuy");
		Assert.Equal(50, ProfileController.Gems);
		// With only 50 gems left, the second buy changes nothing.
		Assert.Empty(Me.equipList);
	}

	[Fact]
	public void UnlockingALockedShipPaysSavesEquipsItAndListsItFirst()
	{
		ProfileController.Credits = 15;
		Open(5);
		ShipButton[] plates = All<ShipButton>().ToArray();
		// Reads the first three ship plates as name plus info line.
		Func<string[]> shown = () => plates.Take(3).Select(p => p.nameLabel.text + " " + p.infoLabel.text).ToArray();
		Assert.Equal(new[] { "SCOUT EQUIPPED", "STRIKER 10 Credits", "CONAH 3 Cores" }, shown());
		Tap(plates[1]);
		Assert.Equal(T.UnlockShip, Shown);
		Assert.Equal("Are you sure you want to unlock this ship for 10 Credits?", P.bodyText.text);
		Do("OnSpend");
		Assert.Equal(5, ProfileController.Credits);
		Assert.Equal(1, Me.shipId);
		Assert.Contains("\"unlockedShips\":[0,1]", PlayerPrefs.GetString("profile"));
		Assert.Equal(T.None, Shown);
		// Paying 10 of the 15 credits leaves 5, equips ship 1, saves ships 0 and 1 as unlocked and
		// lists the striker first.
		Assert.Equal(new[] { "STRIKER EQUIPPED", "SCOUT READY", "CONAH 3 Cores" }, shown());
	}

	[Fact]
	public void ShortOfCreditsTheStoreAddsOnlyAPaidPackAndThePreviewCosts150Gems()
	{
		ProfileController.Gems = 100;
		Open(5);
		ShipButton striker = All<ShipButton>().ElementAt(1);
		Tap(striker);
		Do("OnSpend");
		// A fresh profile holds 5 credits, short of the striker's 10.
		Assert.Equal(T.NotEnoughCredits, Shown);
		Do("OnMoreCredits");
		Assert.Equal(T.IAP, Shown);
		Do("OnBuy0");
		Assert.Equal(T.Error, Shown);
		// With no paid store entry the purchase ends in an error and credits stay at 5.
		Assert.Equal(5, ProfileController.Credits);
		// Closing what followed NotEnoughCredits reopens the popup that led to it, once.
		Do("ClosePanel");
		Assert.Equal(T.UnlockShip, Shown);
		Do("ClosePanel");
		Assert.Equal(T.None, Shown);
		// Paid, the pack's 10 credits are added.
		Stores.StoreManager.TestPaid.Add("credits_10");
		Tap(striker);
		Do("OnSpend");
		Do("OnMoreCredits");
		Do("OnBuy0");
		Assert.Equal("PURCHASE COMPLETE", P.headerText.text);
		// 5 plus the pack's 10 gives 15.
		Assert.Equal(15, ProfileController.Credits);
		Do("ClosePanel");
		Assert.Equal(T.UnlockShip, Shown);
		Do("ClosePanel");
		Assert.Equal(T.None, Shown);
		Tap(striker, "OnPreview");
		Do("OnSpend");
		// With 100 gems the preview cannot be paid.
		Assert.Equal(T.NotEnoughGems, Shown);
		Do("ClosePanel");
		ProfileController.Gems = 200;
		Tap(striker, "OnPreview");
		Do("OnSpend");
		Assert.Equal(50, ProfileController.Gems);
		Assert.True(ProfileController.previewMode);
		Assert.Equal(1, ProfileController.previewShip);
		// With 200 gems the preview costs 150, leaving 50, and loads level 1 in preview mode with
		// ship 1.
		Assert.Equal(1, Application.loadedLevel);
		// The striker's own life, not the equipped scout's.
		Assert.Equal(120f, GameController.PlayerUnit.stats.lifePointsMax);
	}

	[Fact]
	public void HeartsFollowTheRefillMarkAndRestoreForACredit()
	{
		ProfileController.RefillMarkedTime = DateTime.UtcNow.Ticks + 700 * TimeSpan.TicksPerSecond;
		ProfileController.Credits = 1;
		Open(2);
		HeartPanel panel = All<HeartPanel>().Single();
		Assert.NotEmpty(All<ItemButton>());
		// Takes the sixth character of each icon's sprite name, F or E in the expected strings.
		Func<string> icons = () => string.Join(" ", panel.heartIcons.Select(h => h.sprite.spriteName.Substring(5, 1)));
		Assert.Equal(2, ProfileController.Hearts);
		Assert.Equal("F F E E", icons());
		ProfileController.Hearts = 3;
		ProfileController.RefillMarkedTime = DateTime.UtcNow.Ticks - 1;
		Host.RunSeconds(1.5f);
		Assert.Equal("F F F F", icons());
		Assert.All(panel.heartIcons, h => Assert.Equal(Color.white, h.sprite.color));
		Assert.Equal("", panel.refillLabel.text);
		// A mark in the past refills to four within 1.5 s, clears the countdown and saves the
		// hearts.
		Assert.Contains("\"hearts\":4", PlayerPrefs.GetString("profile"));
		Do("BuyHearts");
		// At full hearts BuyHearts only shows PILOTS READY.
		Assert.Equal("PILOTS READY", P.headerText.text);
		Do("ClosePanel");
		// The first pass spends the single credit on a refill to 4; the second, at 0 credits,
		// reaches NotEnoughCredits and leaves 1 heart.
		for (int credits = 1; credits >= 0; credits--)
		{
			ProfileController.Hearts = 1;
			Do("BuyHearts");
			Assert.Equal(T.BuyHearts, Shown);
			Do("OnSpend");
			Assert.Equal(credits == 1 ? T.None : T.NotEnoughCredits, Shown);
			Assert.Equal(credits == 1 ? 4 : 1, ProfileController.Hearts);
			Assert.Equal(0, ProfileController.Credits);
		}
	}

	[Fact]
	public void TheMapLaysOutOneIconPerSectorFromSeed99CentredOnTheCurrentOne()
	{
		ProfileController.SectorsUnlocked = 4;
		ProfileController.SectorId = 3;
		ProfileController.Hearts = 0;
		Open(6);
		MapIcon[] icons = All<MapIcon>().ToArray();
		Assert.Equal(new[] { "1", "2", "3", "4" }, icons.Select(i => i.label.text));
		UnityEngine.Random.seed = 99;
		float y = 120f;
		foreach (MapIcon icon in icons)
		{
			Assert.Equal(new Vector3(UnityEngine.Random.Range(-120, 10), y, 0f), icon.transform.localPosition);
			// Replays seed 99 to predict each icon: x is Range(-120, 10), and y starts at 120 and
			// grows by 60 plus Range(0, 100); this holds only if the map draws the same numbers in
			// the same order.
			y += 60 + UnityEngine.Random.Range(0, 100);
		}
		// The parent is moved down by the third icon's y, centring the current sector 3.
		Assert.Equal(Vector3.down * icons[2].transform.localPosition.y, icons[2].transform.parent.localPosition);
		// With no life left a sector is not flown.
		Tap(icons[0]);
		Assert.Equal(T.NoHearts, Shown);
		// The sector id stays at 3.
		Assert.Equal(3, ProfileController.SectorId);
	}

	[Fact]
	public void TheWaitTimesOutToItsDelegateOrToTryAgainAndAForcedErrorHasNoOtherWayOut()
	{
		Open(2);
		int n = 0;
		UIController.ShowWait(2f, () => n++);
		Host.RunSeconds(2.5f);
		// Timing out with only the first delegate runs it once by 2.5 s.
		Assert.Equal(1, n);
		UIController.ShowWait(2f, null, () => n += 10);
		Host.RunSeconds(3.5f);
		Assert.Equal(T.Error, Shown);
		Assert.Equal("TRY AGAIN?", P.standardYesButton.label.text);
		Do("OnYes");
		// With the first delegate null, the timeout shows an error whose yes runs the second
		// delegate, taking n from 1 to 11.
		Assert.Equal(11, n);
		Do("ClosePanel");
		UIController.ShowComplexError(() => n += 100, true);
		Host.RunSeconds(1f);
		// The forced error leaves OnYes as the only button message across both button kinds; yes
		// adds 100, giving 111.
		Assert.Equal(new[] { "OnYes" }, All<BlitzButton>().Select(b => b.methodName).Concat(All<ButtonFlashBehavior>().Select(b => b.methodName)));
		Do("OnYes");
		Assert.Equal(111, n);
	}

	[Fact]
	public void YesNoStoryAndAdPopupsDoWhatTheirCallersAsk()
	{
		Open(2);
		int n = 0;
		UIController.ShowPopupYesOrNo("ask", "Sure?", "YEP", "NOPE", () => n++);
		Host.RunSeconds(1f);
		// The header is shown in capitals, so "ask" reads ASK.
		Assert.Equal("ASK YEP NOPE", P.headerText.text + " " + P.standardYesButton.label.text + " " + P.standardNoButton.label.text);
		Do("OnYes");
		Assert.Equal(1, n);
		Do("ClosePanel");
		P.DeployStory(new Story(1, "one", "two"));
		Host.RunSeconds(1f);
		Tap(P.storyPanel);
		// Tapping the story panel moves from the first line to the second.
		Assert.Equal("two", P.storyPanel.storyLabel.text);
		Tap(P.closeXButton);
		Assert.Equal(T.None, Shown);
		UIController.ShowSingleClose("Single", "body");
		Host.RunSeconds(1f);
		Assert.Equal(new[] { "ClosePanel" }, All<BlitzButton>().Select(b => b.methodName));
		Do("ClosePanel");
		foreach (T ad in new[] { T.ViewAd, T.ViewAdSC })
		{
			P.Deploy(ad);
			Host.RunSeconds(1f);
			Do("OnSpend");
			Assert.Equal("NO VIDEO", P.headerText.text);
			Do("ClosePanel");
		}
		Assert.Equal(200, ProfileController.Gems);
		// Both ad popups answer NO VIDEO, and the fresh 200 gems and 5 credits are untouched.
		Assert.Equal(5, ProfileController.Credits);
	}

	[Fact]
	public void FailedSavesUndoTheSaleTheUpgradeAndTheUnlockAndOfferTryAgain()
	{
		ItemBasic gun = Item("Gun");
		Item("Box");
		ProfileController.Gems = 300;
		ProfileController.Credits = 20;
		SocialController.isLoggedIn = true;
		// The unreachable server makes the saves below fail.
		Server.Instance = new Server { Reachable = false };
		Open(3);
		Tap(Grid[0]);
		Do("ClickSell");
		Do("OnYes");
		Assert.Equal("TRY AGAIN?", P.standardYesButton.label.text);
		Assert.Equal(300, ProfileController.Gems);
		Assert.Contains("\"gems\":300", PlayerPrefs.GetString("profile"));
		// The failed sale keeps the 300 gems in memory and in the saved profile, and the gun is
		// put back at the end of the inventory.
		Assert.Same(gun, Me.inventoryList.Last());
		Do("ClosePanel");
		Do("ClickUpgrade");
		Do("OnYes");
		Assert.Equal(T.Error, Shown);
		Assert.Equal(0, gun.upgradeLevel);
		Assert.Equal(300, ProfileController.Gems);
		// The failed upgrade leaves level 0, the gems and the preview's level text unchanged.
		Assert.Equal("Lvl. 0", Preview.itemType.text);
		Do("ClosePanel");
		Open(5);
		Tap(All<ShipButton>().ElementAt(1));
		Do("OnSpend");
		Assert.Equal(T.Error, Shown);
		Assert.Equal("20", All<UIController>().First().creditsLabel.text);
		// The failed unlock leaves the credits label at 20 and ship 1 locked.
		Assert.False(ProfileController.IsShipUnlocked(1));
	}

	[Fact]
	public void PricesStatStepsAndEquipSpace()
	{
		ItemBasic i = new ItemBasic { damage = 1f, life = 3f, cost = 100 };
		// At cost 100 both the sale price and the level-0 upgrade price are 50; weights 1 and 3
		// give 10 and 30 at level 0.
		Assert.Equal(new[] { 50, 50, 10, 30, 0 }, new[] { i.SalePrice, i.UpgradePrice, i.DamageFinal, i.LifeFinal, i.ArmorFinal });
		i.upgradeLevel = 2;
		// At level 2, damage goes from 10 to 14 and life from 30 to 42, steps of 2 and 6 per
		// level, which is what the boost properties report.
		Assert.Equal(new[] { 150, 14, 42, 2, 6, 0 }, new[] { i.UpgradePrice, i.DamageFinal, i.LifeFinal, i.DamageBoostFromUpgrade, i.LifeBoostFromUpgrade, i.ArmorBoostFromUpgrade });
		for (int n = 0; n < 3; n++)
			Item("On" + n, true);
		Assert.True(ProfileController.HasEquipSpace);
		Item("On3", true);
		// Three equipped items leave space; the fourth fills all four slots.
		Assert.False(ProfileController.HasEquipSpace);
	}

	[Fact]
	public void LosingHeartsPushesTheRefillMarkAndTheLastHeartBackClearsIt()
	{
		long now = DateTime.UtcNow.Ticks;
		ProfileController.LoseHeart();
		ProfileController.LoseHeart();
		Assert.Equal(2, ProfileController.Hearts);
		// Two losses from 4 leave 2 hearts and put the mark 1200 s ahead.
		Assert.InRange(ProfileController.RefillMarkedTime - now, 1200 * TimeSpan.TicksPerSecond, 1201 * TimeSpan.TicksPerSecond);
		ProfileController.GainHeart();
		Assert.NotEqual(0, ProfileController.RefillMarkedTime);
		ProfileController.GainHeart();
		ProfileController.GainHeart();
		Assert.Equal(4, ProfileController.Hearts);
		// Gaining one heart back keeps the mark; reaching 4 clears it to 0.
		Assert.Equal(0, ProfileController.RefillMarkedTime);
		ProfileController.LoseHeart();
		ProfileController.RestoreHeart();
		Assert.Equal(4, ProfileController.Hearts);
		// RestoreHeart after a loss also returns to 4 hearts and clears the mark.
		Assert.Equal(0, ProfileController.RefillMarkedTime);
	}

	[Theory]
	[InlineData(5, "00:05")]
	[InlineData(65, "01:05")]
	[InlineData(540, "09:00")]
	[InlineData(610, "10:10")]
	public void TheRefillCountdownPadsMinutesAndSeconds(int seconds, string shown)
	{
		// The extra half second keeps the shown seconds from dropping by one before the label is
		// drawn; 65 s reads 01:05.
		ProfileController.RefillMarkedTime = DateTime.UtcNow.Ticks + seconds * TimeSpan.TicksPerSecond + TimeSpan.TicksPerSecond / 2;
		Open(2);
		Assert.Equal("Refill in " + shown, All<HeartPanel>().Single().refillLabel.text);
	}

	[Fact]
	public void ThePopupQueuesTheNextTypeAndIgnoresTheOneShowing()
	{
		Open(2);
		P.Deploy(T.SingleClose, "A", "a");
		Host.RunSeconds(1f);
		P.Deploy(T.SingleClose, "B", "b");
		Host.RunSeconds(1f);
		// A second SingleClose while one is showing is ignored, so the header stays A.
		Assert.Equal("A", P.headerText.text);
		P.Deploy(T.Empty, "C", "c");
		// A different type is queued in nextType rather than shown.
		Assert.Equal(T.Empty, P.nextType);
		// Asked for while the first slides out, the queued one counts as current and is passed over.
		P.Deploy(T.NoHearts);
		Host.RunSeconds(1f);
		Assert.Equal(T.NoHearts, Shown);
		Assert.True(KJTime.IsPaused);
		P.ClosePanel();
		Host.RunSeconds(1f);
		Assert.Equal(T.None, Shown);
		// Closing the popup unpauses the clock and unlocks input.
		Assert.False(InputController.IsLocked || KJTime.IsPaused);
	}
}
