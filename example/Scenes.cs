using System;
using System.Reflection;
using UnityEngine;

// The scenes, built as the engine loads them: the objects with their components, every public
// engine-object field joined to an object of its own, and Awake only once all is joined (the
// scene's root is activated last).
public static class Scenes
{
	// Levels of the larger game, which this code does not hold.
	public static readonly int[] Elsewhere = { 4, 12, 14 };

	// The level of the larger game that was loaded (-1: none); a run ends there.
	public static int Outside = -1;

	static GameObject root, prefabs;

	// Application.LoadLevelHook.
	public static void Load(int id)
	{
		Outside = Array.IndexOf(Elsewhere, id) >= 0 ? id : -1;
		if (Outside < 0)
			Build(id);
	}

	public static void Build(int id)
	{
		root = new GameObject("Scene" + id);
		root.SetActive(false);
		Transform r = root.transform;
		// Prefab templates wait under an inactive holder; Instantiate copies them active.
		prefabs = Make(r, "Prefabs");
		prefabs.SetActive(false);
		Make(r, "Shutter", typeof(Shutter));
		if (id != 0)
		{
			Make(r, "UI", typeof(UIController));
			Make(r, "Popup", typeof(PopupPanel));
		}
		// Started at the items or ships, a saved profile with a social id is logged in, as the larger game's start leaves it.
		if ((id == 3 || id == 5) && SocialController.id == null && ProfileController.SocialId != "")
		{
			SocialController.id = ProfileController.SocialId;
			SocialController.isLoggedIn = true;
		}
		switch (id)
		{
			case 0:
				Make(r, "Splash", typeof(SplashParticle));
				break;
			case 1:
				Button(Make(r, "Game", typeof(GameController)).transform, "pauseButton", "OnPause");
				PopupPanel pp = r.GetComponentInChildren<PopupPanel>();
				pp.pausePanel = Make(pp.transform, "pausePanel");
				Button(pp.pausePanel.transform, "exitButton", "OnExitToMenu");
				Make(r, "Effects", typeof(EffectController));
				Make(r, "BG", typeof(ScrollingBG));
				Make(r, "BigBG", typeof(ScrollingBigBG));
				break;
			case 2:
				HangarController hc = Add<HangarController>(r, "Hangar");
				Make(r, "Hearts", typeof(HeartPanel));
				ItemPanel items = hc.itemPanel = Add<ItemPanel>(r, "ItemPanel", typeof(UIDraggablePanel));
				items.itemPlatePrefab = Prefab<ItemButton>().gameObject;
				items.currentItemPlate = Prefab<ItemButton>().gameObject;
				break;
			case 3:
				ItemMenuController im = Add<ItemMenuController>(r, "ItemMenu");
				im.currentPanel = im.inventoryPanel = Make(im.transform, "inventoryPanel", typeof(InventoryPanel));
				Make(im.inventoryPanel.transform, "itemGrid", typeof(ItemGrid));
				im.previewPanel = Make(im.transform, "previewPanel", typeof(PreviewPanel));
				im.previewPanel.SetActive(false);
				foreach (string m in new[] { "ClickEquip", "ClickSell", "ClickUpgrade", "ClickBuy", "GoBackToInventory" })
					Button(im.previewPanel.transform, m, m);
				break;
			case 5:
				ShipMenuController sm = Add<ShipMenuController>(r, "ShipMenu");
				sm.shipPanel = Add<ShipPanel>(sm.transform, "shipPanel", typeof(UIDraggablePanel));
				sm.currentPanel = sm.shipPanel.gameObject;
				sm.shipPanel.itemPlatePrefab = Prefab<ShipButton>().gameObject;
				Button(sm.shipPanel.itemPlatePrefab.transform, "previewButton", "OnPreview");
				break;
			case 6:
				MapMenuController mm = Add<MapMenuController>(r, "MapMenu");
				mm.mapPanel = Add<MapPanel>(mm.transform, "mapPanel", typeof(UIDraggablePanel));
				mm.mapPanel.mapIconPrefab = Prefab<MapIcon>().gameObject;
				break;
			case 7:
				Make(r, "Login", typeof(LoginSceneController));
				break;
			case 9:
				// Started here, the saved profile's id is the one the larger game's start logs in with.
				SocialController.id = SocialController.id ?? ProfileController.SocialId;
				SocialMenuController so = Add<SocialMenuController>(r, "Social");
				so.inboxButton = Button(so, "inboxButton", "GoToInbox");
				so.connectFacebookButton = Button(so, "connectFacebookButton", "ConnectWithFB");
				so.facebookFriendButton = Button(so, "facebookFriendButton", "GoToFacebookList");
				break;
			case 10:
				FriendListController fl = Add<FriendListController>(r, "FriendList");
				fl.friendPanel = Make(fl.transform, "friendPanel");
				FriendButton plate = Prefab<FriendButton>();
				plate.dragPanelContent = plate.GetComponentInChildren<UIDragPanelContents>();
				Add<FriendListPanel>(fl.friendPanel.transform, "list", typeof(UIDraggablePanel)).itemPlatePrefab = plate.gameObject;
				break;
			case 11:
				FriendProfileController fp = Add<FriendProfileController>(r, "FriendProfile");
				fp.currentPanel = fp.profilePanel = Make(fp.transform, "profilePanel");
				fp.previewPanel = Make(fp.transform, "previewPanel", typeof(PreviewPanel));
				fp.previewPanel.SetActive(false);
				fp.socialButton = Button(fp, "socialButton", "SocialAction");
				fp.acceptButton = Button(fp, "acceptButton", "SocialAction");
				fp.declineButton = Button(fp, "declineButton", "DeclineAction");
				break;
			default:
				throw new ArgumentException("no scene " + id);
		}
		Join(id);
		root.SetActive(true);
	}

	static void Join(int id)
	{
		foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>())
			if (!(c is EffectController))
				Host.FillFields(c);
		// Arrays, one element object each, named like equipSlot0 so that it can be tapped.
		foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>())
			foreach (FieldInfo f in c.GetType().GetFields())
			{
				Type t = f.FieldType.GetElementType();
				if (t == null || !typeof(Component).IsAssignableFrom(t) || f.GetValue(c) != null)
					continue;
				// A page of the item grid is 8 slots; the IAP panel has a button for each of 3 packs.
				int n = f.Name == "heartIcons" ? ProfileController.MaxHearts : f.Name == "equipSlots" ? ProfileController.MaxEquip : f.Name == "slots" ? 8 : 3;
				Array a = Array.CreateInstance(t, n);
				for (int i = 0; i < n; i++)
				{
					Component e = Make(c.transform, f.Name.TrimEnd('s') + i, t).GetComponent(t);
					Host.FillFields(e);
					a.SetValue(e, i);
				}
				f.SetValue(c, a);
			}
		// Buttons send up the hierarchy; dragged contents get their panel from the list.
		foreach (Component c in root.GetComponentsInChildren<Component>())
		{
			if (c is BlitzButton b)
				Drop(ref b.target);
			else if (c is ButtonFlashBehavior x)
				Drop(ref x.targetObject);
			else if (c is UIDragPanelContents d)
				Drop(ref d.draggablePanel);
			else if (c is TutorialPrompter t)
			{
				// The pointer shows only once deployed.
				t.target.SetActive(false);
				t.tapHere.gameObject.SetActive(false);
			}
			else if (c is UIController u)
			{
				u.enemyBar.gameObject.SetActive(false);
				u.enemyBarLabel.gameObject.SetActive(false);
				u.combatHeader.gameObject.SetActive(false);
			}
		}
		PopupPanel p = root.GetComponentInChildren<PopupPanel>();
		if (p == null)
			return;
		Move(p.upgradeSubPanel, p.upgradeButton, p.upgradeCostLabel, p.upgradeGemSprite, p.itemSlotUpgrade1, p.itemSlotUpgrade2, p.bodyTextUpgrade, p.upgradeResultsLabel, p.upgradeNameLabel);
		Move(p.sellSubPanel, p.sellButton, p.itemSlotSell, p.bodyTextSell);
		Move(p.equipSubPanel, p.equipSlots);
		Move(p.mainPanel, p.bodyText, p.standardYesButton, p.standardNoButton, p.standardBuyButton, p.equipSubPanel.transform, p.sellSubPanel.transform, p.upgradeSubPanel.transform);
		Move(p.commonPanel, p.headerText, p.closeXButton, p.mainPanel.transform);
		p.sellButton.methodName = p.upgradeButton.methodName = "OnYes";
		p.sellButton.isSoftCurrency = p.upgradeButton.isSoftCurrency = true;
		p.sellButton.buttonLabel = "SELL";
		p.upgradeButton.buttonLabel = "UPGRADE";
		// Only the item menu's popup has the upgrade tutorial, which points at the upgrade button
		// (while it is to show, the popup lets Game time run).
		TutorialPrompter tp = p.upgradeTutorialPrompter;
		if (id != 3)
		{
			Drop(ref p.upgradeTutorialPrompter);
			return;
		}
		Drop(ref tp.target);
		tp.target = p.upgradeButton.gameObject;
		tp.tutorialId = 15;
	}

	static GameObject Make(Transform parent, string name, params Type[] types)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		foreach (Type t in types)
			g.AddComponent(t);
		return g;
	}

	static T Add<T>(Transform parent, string name, params Type[] first) where T : Component
	{
		GameObject g = Make(parent, name, first);
		return g.AddComponent<T>();
	}

	static BlitzButton Button(Component owner, string name, string method)
	{
		BlitzButton b = Add<BlitzButton>(owner.transform, name);
		b.methodName = method;
		return b;
	}

	// A list plate: its component, and the contents that drag the list.
	static T Prefab<T>() where T : Component
	{
		T c = Add<T>(prefabs.transform, typeof(T).Name);
		Make(c.transform, "dragContents", typeof(UIDragPanelContents));
		return c;
	}

	static void Move(GameObject parent, params Component[] kids)
	{
		foreach (Component k in kids)
			k.transform.parent = parent.transform;
	}

	// Removes the object that the filler joined to a field which stays empty in the scene.
	static void Drop<T>(ref T field) where T : UnityEngine.Object
	{
		UnityEngine.Object.DestroyImmediate(field is Component c ? c.gameObject : (UnityEngine.Object)field);
		field = null;
	}
}
