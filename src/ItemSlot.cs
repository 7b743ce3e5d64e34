using System;
using UnityEngine;

// One item square: the item's name and level, or empty.
public class ItemSlot : MonoBehaviour
{
	public int itemId;
	public ItemBasic item;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject newIcon;
	public GameObject emptyIcon;

	public void Deploy(ItemBasic item, bool showNew = true)
	{
		this.item = item;
		bool has = item != null;
		nameLabel.text = has ? item.Name : string.Empty;
		levelLabel.text = has ? "Lvl. " + item.upgradeLevel : string.Empty;
		if (has)
		{
			nameLabel.color = item.TextColor;
		}
		newIcon.SetActive(has && showNew && item.isNew);
		emptyIcon.SetActive(!has);
	}

	// The popup's equip slots swap in the popup's item; elsewhere the item menu previews the item.
	private void OnClick()
	{
		if (!InputController.CanTap(gameObject))
		{
			return;
		}
		PopupPanel popup = UIController.popupPanel;
		if (popup != null && popup.gameObject.activeInHierarchy && Array.IndexOf(popup.equipSlots, this) >= 0)
		{
			popup.SwapEquip(itemId);
		}
		else if (item != null && ItemMenuController.Singleton != null)
		{
			ItemMenuController.Singleton.GoToPreviewFor(item);
		}
	}
}
