/*
 * Holds settings for one sector and builds a seed from its sector numbers. DeployPreBossStory
 * passes story_PreBoss to the popup panel as a Story.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectorController
{     
	public static List<float> masterSeedList;
	
	public static int GetSeedForLevelSector(int sectorId, int subSector, int overWrite = 1)
	{
		// For example, sector 2, sub 3 gives 2000 + 300 + 1 + 2 + 3 = 2306.
		return sectorId*1000+subSector*100+overWrite+sectorId+subSector;
	}

	public int sectorId;
	public int overWrite = 1;
	public int story_PreBoss = -1;

	public void DeployPreBossStory()
	{
		UIController.popupPanel.DeployStory(new Story(story_PreBoss));
	}
	
}
