/*
 * Shows ships or modules in a scrolling list with a pool of reused plates, using the same rotation
 * scheme as the friend list. Index 0 is a separate plate made from currentItemPlate, which shows
 * item 0 and is never moved. The plates after it start 12 units lower and rotate as the clip
 * scrolls. Refresh builds the list for HangarController's current item type, copies it into
 * proxyList and gives item indexes to the plates in order.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class ItemPanel : MonoBehaviour
{
	public GameObject itemPlatePrefab;
	public GameObject currentItemPlate;

	private int maxItemPlates;
	
	private const float panelSize = 50;
	private const float extendedPanelSize = 24;
	private const float panelGap = 10;
	
	private float topCutOff;
	private float topOrigin;
	private float bottomCutOff;
	
	private float oldClipPos;
	
	private UIDraggablePanel uiDragPanel;
	private UIPanel uiPanel;
	
	private List<ItemBasic> proxyList;
	
	private List<ItemButton> itemButtonList = new List<ItemButton>();
	
	private void Awake()
	{
		uiPanel = GetComponent<UIPanel>();
		uiDragPanel = uiPanel.GetComponent<UIDraggablePanel>();
		
		
		// Scales the clip height with screen height against a base of 480. For example, a screen
		// height of 960 gives a ratio of 2, so a clip height of 300 becomes 600.
		float ratio = tk2dCamera.Instance.ScreenExtents.height / 480f;
		Vector4 panelRange = uiPanel.clipRange;
		panelRange.w = panelRange.w * ratio;
		uiPanel.clipRange = panelRange;
	}
	
	private void Update()
	{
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
		maxItemPlates = 2 + (int)(Mathf.Ceil((uiPanel.clipRange.w) / 60f));
		topOrigin = (uiPanel.clipRange.w - panelSize - extendedPanelSize) * 0.5f - uiPanel.clipSoftness.y;
		topCutOff = (uiPanel.clipRange.w + panelSize + extendedPanelSize) * 0.5f + panelGap;
		bottomCutOff = -topCutOff;
		
		oldClipPos = 0;
		
		itemButtonList.Clear();
		for (int i = 0; i < maxItemPlates; i++)
		{
			GameObject itemPlate;
			// The first plate uses the current-item prefab, and every other plate is moved 12
			// units further down below it.
			if (i == 0)
			{
				itemPlate = (GameObject)Instantiate(currentItemPlate);
			}
			else
			{
				itemPlate = (GameObject)Instantiate(itemPlatePrefab);
			}


			itemPlate.transform.parent = this.transform;
			
			itemPlate.transform.localScale = Vector3.one;
			itemPlate.transform.localPosition = Vector3.zero;
			
			float posY = topOrigin - (60 * i);
			if (i != 0)
			{
				posY -= 12;
			}
			
			KJMath.SetY(itemPlate.transform, posY);
			
			itemPlate.GetComponentInChildren<UIDragPanelContents>().draggablePanel = uiDragPanel;
			
			ItemButton itemButton = itemPlate.GetComponent<ItemButton>();
			itemButtonList.Add(itemButton);
		}
		
	}
	
	public void Refresh()
	{
		if (itemButtonList.Count == 0)
		{
			CreateItemPlates();
		}
		List<ItemBasic> itemList = new List<ItemBasic>();
		switch (HangarController.Singleton.currentItemType)
		{
			case ItemBasic.Type.Ship:
			// The ship at position shipId in ShipList goes first, followed by every ship whose id
			// differs from shipId. Any other item type leaves the list empty.
			itemList.Add(ItemPattern.ShipList[ProfileController.Singleton.shipId]);
			itemList.AddRange(ItemPattern.ShipList.FindAll(ship => ship.id != ProfileController.Singleton.shipId));
			break;
			case ItemBasic.Type.Module:
			itemList.AddRange(ProfileController.Singleton.inventoryList);
			break;
		}

		proxyList = new List<ItemBasic>();
		for (int i = 0; i < itemList.Count; i++)
		{
			proxyList.Add(itemList[i]);
		}
		// Plates get their start slots back in their current order, with the same 12-unit offset
		// after index 0, so rotated plates line up again.
		for (int i = 0; i < itemButtonList.Count; i++)
		{
			ItemButton itemButton = itemButtonList[i];
			itemButton.SetCurrentList(proxyList);
			
			float posY = topOrigin - (60 * i);
			if (i != 0)
			{
				posY -= 12;
			}
			
			KJMath.SetY(itemButton.transform, posY);
			
			itemButton.SetItem(i);
		}
		uiDragPanel.ResetPosition();
	}
	
	private void CheckPlateTop()
	{
		// When the top rotating plate passes topCutOff, it moves 60 units below the last plate and
		// shows the next item, unless the last item is already shown.
		ItemButton itemFirst = itemButtonList[1];
		ItemButton itemLast = itemButtonList[itemButtonList.Count - 1];
		
		if (itemLast.itemId >= proxyList.Count - 1)
		{
			return;
		}
		if ((itemFirst.transform.localPosition.y - uiPanel.clipRange.y) > topCutOff)
		{
			float nextPositionY = itemLast.transform.localPosition.y - panelGap - panelSize;
			
			itemFirst.SetItem(itemLast.itemId + 1);
			
			itemButtonList.RemoveAt(1);
			itemButtonList.Add(itemFirst);
			
			KJMath.SetY(itemFirst, nextPositionY);
		}
	}
	
	private void CheckPlateBottom()
	{
		ItemButton itemLast = itemButtonList[itemButtonList.Count - 1];
		ItemButton itemFirst = itemButtonList[1];
		
		// Item 0 stays on the fixed current-item plate, so the rotation stops once index 1 shows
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
