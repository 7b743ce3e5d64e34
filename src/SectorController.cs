using UnityEngine;
using System.Collections.Generic;

public class SectorController
{     
	public static List<float> masterSeedList;
	
	public static int GetSeedForLevelSector(int sectorId, int subSector, int overWrite = 1)
	{
		// For example, sector 2, sub 3 gives 5006. Swapped pairs give equal seeds.
		return sectorId*1000+subSector*1000+overWrite+sectorId+subSector;
	}

	public int sectorId;
	public int overWrite = 1;
	public int story_PreBoss = -1;

	public void DeployPreBossStory()
	{
		UIController.popupPanel.DeployStory(new Story(story_PreBoss));
	}
	
}
