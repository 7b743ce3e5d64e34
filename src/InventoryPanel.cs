/*
 * Fills the equipment slots and stat bars from the player's profile. Deploy recalculates the final
 * stats first, then gives each slot its equipped item or null, then passes damage, armor and life
 * to their bars.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class InventoryPanel : MonoBehaviour
{
	public ItemSlot[] equipSlots;

	public StatBar damageBar;
	public StatBar armorBar;
	public StatBar lifeBar;

	[HideInInspector]
	public int pageCurrent;
	public const int pageMax = 2;

	public TutorialPrompter tutorialPrompter;

	public void Deploy()
	{

		// This runs first so that finalStats is current when the bars read it.
		ProfileController.CalibrateStats();

		for (int i = 0; i < equipSlots.Length; i++)
		{
			ItemSlot itemSlot = equipSlots[i];
			// Slots beyond the equip list, or with a null entry, are deployed with null.
			if (i < ProfileController.Singleton.equipList.Count && ProfileController.Singleton.equipList[i] != null)
			{
				itemSlot.Deploy(ProfileController.Singleton.equipList[i]);
			}
			else
			{
				itemSlot.Deploy(null);
			}
		}

		string lines = string.Empty;
		lines += ProfileController.Singleton.finalStats.damage + " Damage :: ";
		lines += ProfileController.Singleton.finalStats.armor + " Armor :: ";
		lines += ProfileController.Singleton.finalStats.life + " Life :: ";
		lines += ProfileController.Singleton.finalStats.energy + " Energy";

		damageBar.Deploy("DAMAGE", ProfileController.Singleton.finalStats.damage);
		armorBar.Deploy("ARMOR", ProfileController.Singleton.finalStats.armor);
		lifeBar.Deploy("LIFE", ProfileController.Singleton.finalStats.life);
		
	}

	private void OnSlideComplete()
	{
		tutorialPrompter.DeployTutorial();
	}
}
