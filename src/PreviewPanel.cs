/*
 * Shows one item in a detail panel and handles its sell, upgrade, equip and buy buttons. Calibrate
 * must run first, because it stores the item that every click handler acts on, then fills the
 * labels, slot, equip sprite, upgrade bar and stat text. Buying spends gems and equips the item,
 * then locks input and recalibrates after a delay so the panel redraws before controls unlock.
 */
using UnityEngine;

public class PreviewPanel : MonoBehaviour
{
	public UILabel itemName;
	public UILabel itemType;
	
	public UILabel itemDescLong;
	public UILabel itemDescShort;
	
	public UISprite equipButton;
	
	public ItemSlot itemSlot;
	
	public KJBarGlow upgradeBar;
	
	public GameObject previewObject;
	
	int itemId;
	ItemBasic item;
	
	public TutorialPrompter tutorialPrompter;
	public TutorialPrompter tutorialPrompterUpgrade;
	
	public void Calibrate (ItemBasic item)
	{
		this.item = item;
		itemId = item.id;
		item.isNew = false;
		
		itemName.text = item.Name;
		itemName.color = item.TextColor;
		itemType.text = "Lvl. " + item.upgradeLevel;
		
		itemSlot.Deploy(item, false);
		
		if (equipButton != null)
		{
			if (ProfileController.IsItemEquipped(item))
				equipButton.spriteName = "Unequip_v3";
			else
				equipButton.spriteName = "Equip_v3";
		}
		
		// Maps the upgrade level onto the bar out of 5, so level 3 fills 0.6.
		upgradeBar.SetProgress(item.upgradeLevel/5f, true);
		
		SetItemDesc();
	}
	
	/// <summary>
	/// Puts each positive stat on its own line; for example, 5 damage and 3 armor give "+ 5 Damage"
	/// then "+ 3 Armor". A module appends its name and description and switches the text to the
	/// long label.
	/// </summary>
	void SetItemDesc()
	{
		string itemDesc = string.Empty;
		int descCount = 0;
		int statIndex = 0;
		
		bool isLongDesc = false;
		
		if (item.DamageFinal > 0)
		{
			itemDesc += "+ " + item.DamageFinal.ToString() + " Damage";
			descCount++;
			statIndex = 0;
		}
		
		if (item.LifeFinal > 0)
		{
			if (descCount > 0) itemDesc += "\n";
			itemDesc += "+ " + item.LifeFinal.ToString() + " Life";
			descCount++;
			statIndex = 1;
		}
		
		if (item.ArmorFinal > 0)
		{
			if (descCount > 0) itemDesc += "\n";
			itemDesc += "+ " + item.ArmorFinal.ToString() + " Armor";
			descCount++;
			statIndex = 2;
		}

		if (item.module != null)
		{
			if (descCount > 0)
				itemDesc += "\n";
			
			// Together with the newline above, this leaves a blank line before the module text,
			// and the NGUI [RRGGBB] ... [-] tags color its name and description.
			itemDesc += "\n";
			itemDesc += "[D8FFB8]" + item.module.name + ": [-]";
			itemDesc += "[89FF52]" + item.module.Description + "[-]";
			
			isLongDesc = true;
		}
		
		// Both labels are cleared so that only one shows text and nothing from a previously shown
		// item remains.
		itemDescLong.text = string.Empty;
		itemDescShort.text = string.Empty;
		
		if (isLongDesc)
			itemDescLong.text = itemDesc;
		else
			itemDescShort.text = itemDesc;
	}
	
	void OnSlideComplete ()
	{
		if (tutorialPrompter != null)
			tutorialPrompter.DeployTutorial();
			
		if (tutorialPrompterUpgrade != null)
			tutorialPrompterUpgrade.DeployTutorial();
	}
	
	public void RunPreviewFollow ()
	{
		KJMath.SetX(previewObject.transform, transform.localPosition.x);
	}
	
	public void ClickSell ()
	{
		UIController.ShowPopupSell(item);
	}
	
	public void ClickUpgrade ()
	{
		if (item.upgradeLevel < 5)
			UIController.ShowPopupUpgrade(item);
	}
	
	public void ClickEquip ()
	{
		if (ProfileController.IsItemEquipped(item))
		{
			ProfileController.UnequipItem(item);
		}
		else
		{
			if (!ProfileController.IsItemEquipped(item))
			{
				if (ProfileController.HasEquipSpace)
				{	
					ProfileController.EquipItem(item);
				}
				else
				{
					// When there is no free slot, the popup takes over and the panel stays open
					// rather than returning to the inventory.
					UIController.ShowPopupEquip(item);
					return;
				}
			}
		}
		ItemMenuController.Singleton.GoBackToInventory();
	}
	
	public void ClickBuy ()
	{
		// If there are not enough gems, the click does nothing.
		if (ProfileController.Gems >= item.cost)
		{
			//spend gems
			ProfileController.Gems -= item.cost;
			
			ProfileController.EquipItem(item);
			
			//Update GemCount
			UIController.UpdateCurrency();
			
			// Controls lock after 0.05 s, and DelayedCalibrate redraws the panel and unlocks them
			// after 0.3 s.
			KJTime.Add(DelayedControlLock, 0.05f);
			KJTime.Add(DelayedCalibrate, 0.3f);
		}
	}
	
	void DelayedCalibrate ()
	{
		Calibrate(item);
		InputController.UnlockControls();
	}
	
	void DelayedControlLock ()
	{
		InputController.LockControls();
	}
}
