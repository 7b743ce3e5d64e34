/*
 * Scrolls the ship list using a small pool of plates that are recycled as the draggable panel
 * moves, instead of one plate per ship. Refresh must run before any scrolling, since the checks
 * index into the pool it fills; it puts the current ship first and lays the plates out 60 units
 * apart. Update compares the clip center with its value on the previous frame and calls
 * CheckPlateTop or CheckPlateBottom, which move one middle plate from one end to the other and
 * give it the next ship.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipPanel : MonoBehaviour
{
	public GameObject itemPlatePrefab;
	public GameObject currentItemPlate;
	
	int maxItemPlates;
	
	const float panelSize = 50f;
	const float extendedPanelSize = 24f;
	const float panelGap = 10f;
	
	float topCutOff;
	float topOrigin;
	float bottomCutOff;
	
	float oldClipPos;
	
	UIDraggablePanel uiDragPanel;
	UIPanel uiPanel;
	
	List<ItemShip> proxyList;
	
	List<ShipButton> itemButtonList = new List<ShipButton>();
	
	void Awake ()
	{
		uiPanel = GetComponent<UIPanel>();
		uiDragPanel = uiPanel.GetComponent<UIDraggablePanel>();
		
		//Fit to device----------
		float screenMult = tk2dCamera.Instance.ScreenExtents.height / 480; //iPad = 1, iPhone 960 = 2, iPhone 1136 = 2.3666
		// Clip height scales with screen height relative to 480, so taller screens show more rows.
		Vector4 clipFix = uiPanel.clipRange;
		clipFix.w *= screenMult;
		uiPanel.clipRange = clipFix;
		//-----------------------
	}
	
	void Update ()
	{
		// When clip y rises, the view moves toward higher y and needs a plate above, which
		// CheckPlateBottom supplies; when it falls, CheckPlateTop runs instead.
		float clipDiff = uiPanel.clipRange.y - oldClipPos;
		
		if (clipDiff > 0)
			CheckPlateBottom();
		else if (clipDiff < 0)
			CheckPlateTop();
		
		oldClipPos = uiPanel.clipRange.y;
		
		//Lock Clip Center to 0
		if (uiPanel.clipRange.x != 0)
		{
			Vector4 lockClipCenter = uiPanel.clipRange;
			lockClipCenter.x = 0f;
			uiPanel.clipRange = lockClipCenter;
		}
	}
	
	void CreateItemPlates ()
	{		
		// The plate pitch is 60, which is panelSize plus panelGap; a clip 480 high gives 3 + 8 =
		// 11 plates.
		maxItemPlates = 3 + (int)Mathf.Ceil(uiPanel.clipRange.w / 60f);
		
		// For a clip 480 high with no softness, the first plate sits at (480 - 74) / 2 = 203, and
		// plates are recycled once they are more than (480 + 74) / 2 + 10 = 287 from the clip
		// center.
		topOrigin = (uiPanel.clipRange.w - panelSize - extendedPanelSize) * 0.5f - uiPanel.clipSoftness.y;
		topCutOff = (uiPanel.clipRange.w + panelSize + extendedPanelSize) * 0.5f + panelGap;
		bottomCutOff = -topCutOff;
		
		oldClipPos = 0;
		
		itemButtonList.Clear();
		
		for (int i = 0; i < maxItemPlates; i++)
		{
			//Create Plate
			GameObject newPlate = Instantiate(itemPlatePrefab) as GameObject;
			newPlate.transform.parent = transform;
			newPlate.transform.localScale = Vector3.one;
			newPlate.transform.localPosition = Vector3.zero;
			
			float topPos = topOrigin - 60f * i;
			KJMath.SetY(newPlate.transform, topPos);
			
			newPlate.GetComponentInChildren<UIDragPanelContents>().draggablePanel = uiDragPanel;
			
			ShipButton itemControl = newPlate.GetComponent<ShipButton>();
			itemButtonList.Add(itemControl);
		}
	}
	
	public void Refresh (bool resetAtTop = false)
	{
		if (itemButtonList.Count == 0)
			CreateItemPlates();
		
		List<ItemShip> itemList = new List<ItemShip>();
		
		itemList = ItemPattern.ShipList;
		
		proxyList = new List<ItemShip>();
		
		for (int i = 0; i < itemList.Count; i++)
		{
			// The current ship moves to the front and the others keep their order, so ships A, B,
			// C with shipId 2 become C, A, B.
			if (ProfileController.Singleton.shipId == i)
			{
				proxyList.Insert(0, itemList[i]);
			}
			else
				proxyList.Add(itemList[i]);
		}
		
		for (int i = 0; i < itemButtonList.Count; i++)
		{
			//Define this ItemPlate
			ShipButton tempItem = itemButtonList[i];
			tempItem.SetCurrentList(proxyList);
			
			//Set Offset
			float topPos = topOrigin - 60f * i;
			KJMath.SetY(tempItem.transform, topPos);
			
			//Calibrate tempItem for proper list, with offset
			if (i == 0)
			{
				tempItem.SetShip(i, true);
			}
			else
			{
				tempItem.SetShip(i, false);
			}
			
			//Force Extra Plate to last item of list
			if (i == itemButtonList.Count - 1)
			{
				// The last plate shows the last ship at that ship's full-list position, so the
				// plates span the whole list while the middle ones are recycled.
				tempItem.SetShip(proxyList.Count - 1, false);
				
				topPos = topOrigin - 60f * (proxyList.Count - 1);
				KJMath.SetY(tempItem.transform, topPos);
			}
		}
		
		//Reset Position to Top
		if (resetAtTop)
			uiDragPanel.ResetPosition();
		
		//Run repeatedly for bounds check of newly created plates
		for (int i = 0; i < 25; i++)
		{
			// Each check moves at most one plate, so repeating them lets the pool catch up after a
			// reset, with at most 25 moves in each direction.
			CheckPlateTop();
			CheckPlateBottom();
		}
	}
	
	void CheckPlateTop ()
	{
		// List order matches screen order, and indices 0 and Count - 1 hold the pinned first and
		// last plates, so recycling uses only indices 1 and Count - 2.
		ShipButton platePoint = itemButtonList[1]; //Check Mid Plate, not first
		ShipButton switchPoint = itemButtonList[itemButtonList.Count - 2];
		
		// Stops once the lowest middle plate already shows the ship just before the last one.
		if (switchPoint.itemId >= proxyList.Count - 2)
			return;
		
		if (platePoint.transform.localPosition.y - uiPanel.clipRange.y > topCutOff)
		{
			float newPos = switchPoint.transform.localPosition.y - panelGap - panelSize;
			
			platePoint.SetShip(switchPoint.itemId + 1, false);
			itemButtonList.RemoveAt(1);
			itemButtonList.Insert(itemButtonList.Count - 1, platePoint);
			KJMath.SetY(platePoint, newPos);
		}
	}
	
	void CheckPlateBottom ()
	{
		ShipButton platePoint = itemButtonList[itemButtonList.Count - 2];
		ShipButton switchPoint = itemButtonList[1];
		
		//Lock List Bottom to 0 pos
		if (switchPoint.itemId == 1)
			return;
		
		if (platePoint.transform.localPosition.y - uiPanel.clipRange.y < bottomCutOff)
		{
			float newPos = switchPoint.transform.localPosition.y + panelGap + panelSize;
			
			// Mirrors CheckPlateTop: the lowest middle plate moves 60 above the topmost one, takes
			// the previous ship and becomes index 1.
			platePoint.SetShip(switchPoint.itemId - 1, false);
			itemButtonList.RemoveAt(itemButtonList.Count - 2);
			itemButtonList.Insert(1, platePoint);
			KJMath.SetY(platePoint, newPos);
		}
	}
	
	void OnSlideComplete ()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		// Setting the spring's target to the current position keeps it from pulling the panel
		// elsewhere.
		if (spring != null)
			spring.target = transform.localPosition;
	}
}
