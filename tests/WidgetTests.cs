/*
 * Checks the UI widgets frame by frame: the scene shutter, the stat and progress bars, the victory
 * counter, the tutorial pointer, the scrolling backgrounds and small animators, and the recycling
 * lists of friends, items and ships. A widget is either built alone by Widget, which adds the
 * component to a new object and has Host fill its fields, or comes from a whole scene built with
 * Scenes.Build. Time moves only through Host.Frame, Host.Run and Host.RunSeconds, so expected
 * values are worked out per frame; the background and splash checks count 60 frames a second. The
 * list tests share Drag, which moves the draggable panel in 10-unit steps, and Shown, which reads
 * the visible name labels from top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class WidgetTests : IDisposable
{
	public WidgetTests()
	{
		Play.Fresh();
	}

	public void Dispose()
	{
		// The ship test appends nine ships to the static ItemPattern.ShipList, and cutting it back
		// to the first three restores it for later tests; with exactly three ships the count is
		// zero and nothing is removed.
		ItemPattern.ShipList.RemoveRange(3, ItemPattern.ShipList.Count - 3);
		Play.Fresh();
	}

	/// <summary>
	/// Throws when no object of that type exists, as First does on an empty sequence.
	/// </summary>
	static T One<T>() => All<T>().First();

	static T Widget<T>() where T : Component
	{
		// The object is named after the type, for example "KJBar", and Host fills its fields
		// before any frame runs.
		T c = new GameObject(typeof(T).Name).AddComponent<T>();
		Host.FillFields(c);
		return c;
	}

	/// <summary>
	/// A bar's fill is its main bar's x scale, so 0.5 means half full.
	/// </summary>
	static float Fill(KJBar b) => b.mainBar.transform.localScale.x;

	// The shown plates' names, top first.
	static string Shown(Component list) => string.Join(",", list.GetComponentsInChildren<UILabel>()
		.Where(l => l.name == "nameLabel" && l.gameObject.activeInHierarchy).OrderByDescending(l => l.transform.position.y).Select(l => l.text));

	// A finger's drag, 10 units a frame.
	static void Drag(float dy)
	{
		UIDraggablePanel p = One<UIDraggablePanel>();
		// The step count is truncated: dy 400 gives 40 frames, dy 15 gives 1, and a drag shorter
		// than 10 gives none.
		for (int i = (int)Math.Abs(dy / 10f); i > 0; i--)
		{
			p.MoveRelative(new Vector3(0f, Math.Sign(dy) * 10f, 0f));
			Host.Frame();
		}
	}

	[Fact]
	public void ShutterClosesLoadsTheLevelAndTheNextOneOpens()
	{
		Application.LoadLevelHook = Scenes.Load;
		Application.LoadLevel(3);
		Host.Run(2);
		Assert.DoesNotContain(Host.AllObjects.SelectMany(g => g.GetComponents<Shutter>()), s => s.gameObject.activeSelf);
		// LoadToScene starts a close instead of loading: the level stays 3 while the panels close,
		// and input is locked meanwhile.
		MenuController.LoadToScene(5);
		Shutter old = One<Shutter>();
		Assert.True(InputController.IsLocked);
		Assert.Contains(Host.AllObjects.SelectMany(g => g.GetComponents<AudioSource>()), a => a.clipName == "ShutterClose" && a.isPlaying);
		Host.RunSeconds(0.4f);
		// After 0.4 s the panels sit 150 above and below the centre.
		Assert.Equal(150f, old.topPanel.transform.localPosition.y, 1);
		Assert.Equal(-150f, old.bottomPanel.transform.localPosition.y, 1);
		// Loaded once closed: 0.45 s after the close began.
		int frames = 24;
		for (; Application.loadedLevel == 3; frames++)
			Host.Frame();
		Assert.Equal(27, frames);
		Assert.Equal(5, Application.loadedLevel);
		// One more frame brings the new scene's shutter, which starts closed at 150.
		Host.Frame();
		Shutter next = One<Shutter>();
		Assert.Equal(150f, next.topPanel.transform.localPosition.y, 1);
		Host.RunSeconds(0.5f);
		// Input stays locked during the opening; between 0.5 and 0.65 s the shutter finishes,
		// unlocks input, hides itself and leaves its top panel at 436.
		Assert.True(InputController.IsLocked);
		Assert.True(next.topPanel.transform.localPosition.y > 400f);
		Host.RunSeconds(0.15f);
		Assert.False(InputController.IsLocked);
		Assert.False(next.gameObject.activeSelf);
		Assert.Equal(436f, next.topPanel.transform.localPosition.y);
	}

	[Fact]
	public void WithoutAShutterTheLevelLoadsAtOnceAndACloseDuringTheOpeningLoads()
	{
		Application.LoadLevelHook = Scenes.Load;
		// With input locked and time paused, a scene with no shutter loads at once, and both are
		// cleared.
		InputController.LockControls();
		KJTime.Pause();
		MenuController.LoadToScene(3);
		Assert.Equal(3, Application.loadedLevel);
		Assert.False(InputController.IsLocked || KJTime.IsPaused);
		Host.Frame();
		Assert.DoesNotContain(Host.AllObjects.SelectMany(g => g.GetComponents<Shutter>()), s => s.gameObject.activeSelf);
		// A close while the next scene's shutter still opens loads all the same.
		MenuController.isShutterClosed = true;
		Application.LoadLevel(5);
		// The 0.3 s wait lands inside the next scene's opening, and 0.6 s after the close is asked
		// for, level 3 has loaded.
		Host.RunSeconds(0.3f);
		MenuController.LoadToScene(3);
		Host.RunSeconds(0.6f);
		Assert.Equal(3, Application.loadedLevel);
	}
	[Fact]
	public void StatBarsShowTheProfileStatsInTheItemMenu()
	{
		Scenes.Build(3);
		Host.Frame();
		StatBar damage = One<InventoryPanel>().damageBar;
		Assert.Equal("DAMAGE", damage.nameLabel.text);
		Assert.Equal("10", damage.numLabel.text);
		// A damage of 10 fills 0.01, so 99.9 fills 0.0999 while its label truncates to "99".
		Assert.Equal(0.01f, Fill(damage.bar), 4);
		damage.Deploy("X", 99.9f);
		Assert.Equal("99", damage.numLabel.text);
		Assert.Equal(0.0999f, Fill(damage.bar), 4);
	}

	[Fact]
	public void BarAnimatesTowardsItsProgressAndClamps()
	{
		KJBar bar = Widget<KJBar>();
		bar.transform.localScale = new Vector3(100f, 10f, 1f);
		// The true flag sets 0.5 at once; the later call without it only sets a target that the
		// bar moves to over frames.
		bar.SetProgress(0.5f, true);
		bar.SetProgress(1f);
		Host.Frame();
		// The main fill closes 8% of the gap a frame; the flash fill jumps up.
		Assert.Equal(0.54f, Fill(bar), 4);
		Assert.Equal(1f, bar.flashBar.transform.localScale.x);
		Assert.Equal(new Vector3(1.08f, 1.8f, 1f), bar.borderBar.transform.localScale);
		Assert.Equal(-0.04f, bar.borderBar.transform.localPosition.x, 4);
		// Equality is exact, so after 60 frames the fill has reached 1 rather than only nearing
		// it.
		Host.Run(60);
		Assert.Equal(1f, Fill(bar));
		// A fall: the main fill drops at once, the flash fill follows.
		bar.SetProgress(0.2f);
		Host.Frame();
		Assert.Equal(0.2f, Fill(bar));
		// The flash fill also closes 8% of its gap: 1 - 0.08 × (1 - 0.2) = 0.936.
		Assert.Equal(0.936f, bar.flashBar.transform.localScale.x, 4);
		Host.Run(120);
		Assert.Equal(0.2f, bar.flashBar.transform.localScale.x);
		// Progress outside 0 to 1 is clamped to the nearest end.
		bar.SetProgress(2f, true);
		Assert.Equal(1f, Fill(bar));
		bar.SetProgress(-1f, true);
		Assert.Equal(0f, Fill(bar));
	}

	[Fact]
	public void VictoryPanelCountsUpInFortyStepsWithItsBar()
	{
		VictoryDisplayPanel v = Widget<VictoryDisplayPanel>();
		// 80 counts up in forty steps of 2, so the first shown value is already 2% and 42% is the
		// twenty-first step; only this call, with the true flag, shows a percent sign.
		v.Deploy("gem", "KILLS", 80f, 0f, true);
		Assert.Equal("2%", v.labelNum.text);
		Assert.Equal("gem", v.icon.spriteName);
		Host.RunSeconds(1f);
		Assert.Equal("42%", v.labelNum.text);
		Host.RunSeconds(1.5f);
		Assert.Equal("80%", v.labelNum.text);
		Assert.Equal(0.8f, Fill(v.bar), 2);
		// Zero shows as a bare "0" and an empty bar.
		v.Deploy("", "LOST", 0f);
		Assert.Equal("0", v.labelNum.text);
		Assert.Equal(0f, Fill(v.bar));
		// With 1000 passed as the last number, 500 fills the bar halfway.
		v.Deploy("", "GEMS", 500f, 1000f);
		Host.RunSeconds(2.5f);
		Assert.Equal("500", v.labelNum.text);
		Assert.Equal(0.5f, Fill(v.bar), 2);
	}
	[Fact]
	public void TutorialPointerShowsOncePointsAtTheUpgradeButtonAndHidesWhenItIsTapped()
	{
		ItemBasic item = Play.Equip(0);
		Scenes.Build(3);
		Host.RunSeconds(1f);
		UIController.ShowPopupUpgrade(item);
		PopupPanel p = UIController.popupPanel;
		TutorialPrompter prompter = p.upgradeTutorialPrompter;
		TutorialTapHere tap = prompter.tapHere;
		float maxScale = 0f, minY = 1e9f, maxY = -1e9f;
		List<float> glow = new List<float>();
		// Over 150 frames, only the frames where the pointer shows are sampled for its scale,
		// height and glow.
		for (int i = 0; i < 150; i++)
		{
			Host.Frame();
			if (!tap.gameObject.activeSelf)
				continue;
			maxScale = Math.Max(maxScale, tap.transform.localScale.x);
			float y = tap.transform.localPosition.y;
			minY = Math.Min(minY, y);
			maxY = Math.Max(maxY, y);
			glow.Add(prompter.glowSprite.color.b);
		}
		Assert.True(tap.gameObject.activeSelf);
		// Popped in with the back ease's overshoot, then bobbing 10 either side of 20 above the button.
		Assert.True(maxScale > 99f);
		// After the overshoot the pointer settles at a scale of 99 by 62.
		Assert.Equal(new Vector3(99f, 62f, 0f), tap.transform.localScale);
		// The anchor is the upgrade button's height relative to the pointer's parent, plus 20.
		float anchor = p.upgradeButton.transform.position.y - tap.transform.parent.position.y + 20f;
		Assert.Equal(anchor + 10f, maxY, 0);
		Assert.Equal(anchor - 10f, minY, 0);
		// The glow's blue channel pulses, falling below 0.55 and rising above 0.95 in the samples.
		Assert.True(glow.Min() < 0.55f && glow.Max() > 0.95f);
		// Only the pointed button takes a tap; tapping it hides the pointer and frees the rest.
		Assert.False(InputController.CanTap(p.closeXButton.gameObject));
		// This call counts as the tap: after it the close button takes taps too and the glow is
		// back to white.
		Assert.True(InputController.CanTap(p.upgradeButton.gameObject));
		Assert.True(InputController.CanTap(p.closeXButton.gameObject));
		Assert.Equal(Color.white, prompter.glowSprite.color);
		// The pointer hides between 0.3 and 0.4 s after the tap, and calling DeployTutorial again
		// doesn't bring it back.
		Host.RunSeconds(0.3f);
		Assert.True(tap.gameObject.activeSelf);
		Host.RunSeconds(0.1f);
		Assert.False(tap.gameObject.activeSelf);
		prompter.DeployTutorial();
		Host.Frame();
		Assert.False(tap.gameObject.activeSelf);
	}
	[Fact]
	public void BackgroundsScrollWithTheCameraAndSmallMoversMove()
	{
		Scenes.Build(1);
		Host.RunSeconds(1f);
		ScrollingBG bg = One<ScrollingBG>();
		ScrollingBigBG big = One<ScrollingBigBG>();
		// Started on the first frame: 59 frames of scrolling.
		Assert.Equal(-35f * 59f / 60f, bg.transform.position.y, 2);
		Assert.Equal(-5f * 59f / 60f, big.transform.position.y, 2);
		Camera.main.transform.position = new Vector3(100f, 0f, 0f);
		Host.Frame();
		// The backgrounds follow the camera's x at different rates: half of it for the plain one
		// and 0.7 of it for the big one.
		Assert.Equal(50f, bg.transform.position.x);
		Assert.Equal(70f, big.transform.position.x, 3);
		// The big background wraps every 1136 units.
		big.scrollSpeed = 1136f;
		Host.RunSeconds(1.5f);
		Assert.InRange(big.transform.position.y, -1136f, 0f);

		// The marker is checked through its UISprite's colour.
		MarkerFlash marker = new GameObject("marker").AddComponent<UISprite>().gameObject.AddComponent<MarkerFlash>();
		marker.flashColor = Color.red;
		SimpleSpin spin = Widget<SimpleSpin>();
		PreviewAimer aimer = Widget<PreviewAimer>();
		tk2dCamera.ScreenHeight = 568f;
		WideOffset wide = Widget<WideOffset>();
		wide.transform.localPosition = new Vector3(0f, 100f, 0f);
		Host.Run(10);
		// After 10 frames the marker bobs 3 about -12 at 2 radians a second and flashes red as
		// |sin 3t| with green held at 0, and the spinner has turned 10 degrees, one a frame.
		float t = Time.time;
		Assert.Equal(-12f + 3f * Mathf.Sin(2f * t), marker.transform.localPosition.y, 4);
		Assert.Equal(Mathf.Abs(Mathf.Sin(3f * t)), marker.GetComponent<UISprite>().color.r, 4);
		Assert.Equal(0f, marker.GetComponent<UISprite>().color.g);
		Assert.Equal(10f, spin.transform.eulerAngles.z, 3);
		Assert.Equal(118.33f, wide.transform.localPosition.y, 2);
		aimer.Hide();
		Assert.False(aimer.gameObject.activeSelf);
		aimer.Show();
		Assert.True(aimer.gameObject.activeSelf);
	}

	[Fact]
	public void ScrollingBackgroundWrapsBy1200BelowMinus600()
	{
		ScrollingBG bg = Widget<ScrollingBG>();
		bg.transform.position = new Vector3(0f, -599.5f, 0f);
		// Starting half a unit above the limit, at most three frames carry it below -600.
		for (int i = 0; i < 3 && bg.transform.position.y >= -600f; i++)
			Host.Frame();
		float y = bg.transform.position.y;
		Assert.True(y < -600f);
		Host.Frame();
		// For example, -600.1 becomes -600.1 + 1200 - 0.583 = 599.32 on the next frame.
		Assert.Equal(y + 1200f - 35f / 60f, bg.transform.position.y, 2);
	}

	[Fact]
	public void SplashShowsTheVersionAndDeploysItsTwoEmitters()
	{
		Scenes.Build(0);
		Host.RunSeconds(1f);
		Assert.EndsWith(" v " + ProfileController.VersionID, One<SplashParticle>().versionLabel.text);
		// Only emitters that are emitting count, in the order Host.AllObjects gives them.
		KJEmitter[] e = Host.AllObjects.SelectMany(g => g.GetComponents<KJEmitter>()).Where(x => x.isEmitting).ToArray();
		Assert.Equal(2, e.Length);
		Assert.Equal(new Vector3(-400f, -1300f, 0f), e[0].transform.position);
		Assert.Equal(new Vector3(-100f, -500f, 0f), e[1].transform.position);
		// 2 and 60 a second over the 59 frames since Start.
		Assert.Equal(1, e[0].emittedCount);
		Assert.Equal(59, e[1].emittedCount);
	}
	[Fact]
	public void FriendListRecyclesItsPlatesAndStopsAtTheEnds()
	{
		// Fifteen confirmed friends are more than the seven plates, so dragging has to reuse
		// plates.
		for (int i = 0; i < 15; i++)
			SocialController.friendListConfirmed.Add(new FriendItem { id = "f" + i, displayName = "F" + i, status = FriendItem.FriendStatus.Friend });
		Scenes.Build(10);
		Host.Frame();
		FriendListPanel list = One<FriendListPanel>();
		Assert.Equal("F0,F1,F2,F3,F4,F5,F6", Shown(list));
		// The first plate stays; the others move to the far end past the cut-off.
		Drag(400f);
		// A 400 drag moves the plates that showed F1 to F5 on to F7 to F11.
		Assert.Equal("F0,F6,F7,F8,F9,F10,F11", Shown(list));
		// Dragging far past the end stops with F14 last, and dragging back past the start restores
		// the first layout.
		Drag(2000f);
		Assert.Equal("F0,F9,F10,F11,F12,F13,F14", Shown(list));
		Drag(-3000f);
		Assert.Equal("F0,F1,F2,F3,F4,F5,F6", Shown(list));
	}

	[Fact]
	public void HangarItemListRecyclesAndStopsAtTheEnds()
	{
		for (int i = 0; i < 12; i++)
			ProfileController.Singleton.inventoryList.Add(new ItemBasic { id = ItemId(), Name = "I" + i });
		Scenes.Build(2);
		HangarController.Singleton.currentItemType = ItemBasic.Type.Module;
		Host.Frame();
		ItemPanel items = One<ItemPanel>();
		Assert.Equal("I0,I1,I2,I3,I4,I5,I6", Shown(items));
		Drag(400f);
		Assert.Equal("I0,I6,I7,I8,I9,I10,I11", Shown(items));
		// Dragging back 200 shows I3 to I8 behind the fixed I0.
		Drag(-200f);
		Assert.Equal("I0,I3,I4,I5,I6,I7,I8", Shown(items));

	}

	[Fact]
	public void ShipListRecyclesPastTheFitAndStaysPutWithinIt()
	{
		// The catalogue's three ships fit: the list stays put (the last plate holds the last ship).
		Scenes.Build(5);
		Host.Frame();
		ShipPanel ships = One<ShipPanel>();
		Assert.Equal("SCOUT,STRIKER,CONAH,CONAH", Shown(ships));
		Drag(400f);
		// Three ships fit, so a 400 drag changes nothing.
		Assert.Equal("SCOUT,STRIKER,CONAH,CONAH", Shown(ships));
		for (int i = 3; i < 12; i++)
			ItemPattern.ShipList.Add(new ItemShip { id = i, Name = "S" + i, shipClip = "ps_s" });
		Play.Fresh();
		Scenes.Build(5);
		Host.Frame();
		ships = One<ShipPanel>();
		// The first plate keeps the first ship and the last plate keeps the last ship, S11; only
		// the middle plates move.
		Assert.Equal("SCOUT,STRIKER,CONAH,S3,S4,S5,S6,S11", Shown(ships));
		Drag(200f);
		// A 200 drag slides the middle by one: STRIKER gives way to S7.
		Assert.Equal("SCOUT,CONAH,S3,S4,S5,S6,S7,S11", Shown(ships));
		// Stops once the plate before the fixed last one shows the ship before the last.
		Drag(2000f);
		Assert.Equal("SCOUT,S5,S6,S7,S8,S9,S10,S11", Shown(ships));
		Drag(-3000f);
		// Dragging back past the start restores the first layout.
		Assert.Equal("SCOUT,STRIKER,CONAH,S3,S4,S5,S6,S11", Shown(ships));
	}
}
