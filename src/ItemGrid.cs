using System.Collections.Generic;
using UnityEngine;

// The inventory (unequipped items), one page of slots at a time.
public class ItemGrid : MonoBehaviour
{
	public ItemSlot[] slots;

	public void Refresh(int page)
	{
		List<ItemBasic> list = ProfileController.Singleton.inventoryList;
		for (int i = 0; i < slots.Length; i++)
		{
			int n = page * slots.Length + i;
			slots[i].Deploy(n < list.Count ? list[n] : null);
		}
	}
}
