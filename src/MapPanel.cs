/*
 * Lays out one map icon for each unlocked sector on a vertical path and works out the panel's
 * scroll limits. The panel is then placed so the current sector's icon is at its origin. The
 * layout uses a fixed random seed, so icon positions are the same every time.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapPanel : MonoBehaviour
{
	public GameObject mapIconPrefab;
	public GameObject mapLinePrefab;
	public GameObject currentMapIcon;
	public GameObject navPanel;
	private int maxMapIcons;
	
	private const float panelSize = 50;
	private const float extendedPanelSize = 24;
	private const float panelGap = 10;
	
	private float panelExcess;
	
	public float panelMaxY;
	public float panelMinY;
	private float topCutOff;
	private float topOrigin;
	private float bottomCutOff;
	
	private float oldClipPos;
	
	private UIDraggablePanel uiDragPanel;
	private UIPanel uiPanel;
	
	private List<ItemBasic> proxyList;
	private List<MapIcon> mapIconList = new List<MapIcon>();
	
	private void Awake()
	{
		uiPanel = GetComponent<UIPanel>();
		uiDragPanel = uiPanel.GetComponent<UIDraggablePanel>();
		
		float ratio = tk2dCamera.Instance.ScreenExtents.height / 480f;
		Vector4 panelRange = uiPanel.clipRange;
		panelRange.w = panelRange.w * ratio;
		uiPanel.clipRange = panelRange;
		
		// Half the scaled clip height, minus the softness and a margin of 20. It is used to keep
		// the first and last icons inside the view.
		panelExcess = panelRange.w * 0.5f - (uiPanel.clipSoftness.y + 20);
	}
	
	public void Refresh()
	{
		// Seeding the shared UnityEngine.Random with 99 repeats the same sequence of x offsets and
		// gaps.
		UnityEngine.Random.seed = 99;
		int vert = 120;
		int iconY = vert;
		
		for (int i = 1; i < ProfileController.SectorsUnlocked + 1; i++)
		{
			GameObject mapIconObj = (GameObject)Instantiate(mapIconPrefab);
			mapIconObj.transform.parent = navPanel.transform;
			Vector3 pos = Vector3.up * iconY;
			// The integer range gives x values from -120 to 9. Each next icon sits 60 to 159 units
			// higher.
			pos.x = Random.Range(-120, 10);
			mapIconObj.transform.localPosition = pos;
			
			mapIconObj.transform.localScale = Vector3.one;
			
			MapIcon mapIcon = mapIconObj.GetComponent<MapIcon>();
			mapIcon.sectorId = i;
			
			iconY += 60 + Random.Range(0, 100);
			
			mapIconList.Add(mapIcon);
		}
		
		// The limits come from the highest icon and the starting height of 120. This needs at
		// least one unlocked sector in mapIconList.
		panelMinY = -(mapIconList[mapIconList.Count - 1].transform.localPosition.y - panelExcess) - 30;
		panelMaxY = (0 - panelExcess) - vert + 30;
		
		for (int i = 1; i < ProfileController.SectorsUnlocked + 1; i++)
		{
			MapIcon mapIcon1 = mapIconList[i - 1];
			MapIcon mapIcon2 = (i == ProfileController.SectorsUnlocked) ? null : mapIconList[i];

			if (i == ProfileController.SectorId)
			{
				// Moves the panel down by the icon's height, which brings the current sector's
				// icon to the panel origin.
				navPanel.transform.localPosition = Vector3.down * mapIcon1.transform.localPosition.y;
				MapMenuController.SetCurrentPosition(navPanel.transform.localPosition);
			}
		}
	}
}
