/*
 * Shows one ship from the list given by SetCurrentList, which has to be called before SetShip
 * because SetShip indexes that list. SetShip fills the labels and hides the plate when the index
 * is past the list's end. OnClick then uses the stored ship: it equips the ship and returns to the
 * ship list, or it opens the unlock popup.
 */
using System.Collections.Generic;
using UnityEngine;

// A plate of ShipPanel's list. Tap: unlock (popup) or equip; its preview button sends OnPreview.
public class ShipButton : MonoBehaviour
{
	public int itemId;
	public UILabel nameLabel;
	public UILabel infoLabel;
	public UISprite shipIcon;

	private List<ItemShip> list;
	private ItemShip ship;

	public void SetCurrentList(List<ItemShip> list)
	{
		this.list = list;
	}

	public void SetShip(int index, bool isCurrent)
	{
		itemId = index;
		// An index equal to or beyond list.Count gives no ship, so the plate is switched off
		// rather than showing stale text.
		ship = index < list.Count ? list[index] : null;
		gameObject.SetActive(ship != null);
		if (ship == null)
		{
			return;
		}
		nameLabel.text = ship.Name.ToUpper();
		// For example, the clip ps_blue becomes the sprite pblueOff.
		shipIcon.spriteName = ship.shipClip.Replace("ps_", "p") + "Off";
		if (isCurrent)
		{
			infoLabel.text = "EQUIPPED";
		}
		else if (ProfileController.IsShipUnlocked(ship.id))
		{
			infoLabel.text = "READY";
		}
		else
		{
			infoLabel.text = ship.cost + (ship.isSpecialShip ? " Cores" : " Credits");
		}
	}

	private void OnClick()
	{
		if (!InputController.CanTap(gameObject))
		{
			return;
		}
		if (ProfileController.IsShipUnlocked(ship.id))
		{
			ProfileController.EquipShip(ship);
			ShipMenuController.Singleton.GoBackToShip(true);
		}
		else
		{
			UIController.ShowItemPopup(PopupPanel.Type.UnlockShip, ship);
		}
	}

	private void OnPreview()
	{
		UIController.ShowItemPopup(PopupPanel.Type.Preview, ship);
	}
}
