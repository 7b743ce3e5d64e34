using System.Collections.Generic;
using UnityEngine;

// A plate of ItemPanel's list: shows the item at itemId.
public class ItemButton : MonoBehaviour
{
	public int itemId;
	public UILabel nameLabel;

	private List<ItemBasic> list;

	public void SetCurrentList(List<ItemBasic> list)
	{
		this.list = list;
	}

	public void SetItem(int index)
	{
		itemId = index;
		bool has = index < list.Count;
		nameLabel.text = has ? list[index].Name : string.Empty;
		if (has)
		{
			nameLabel.color = list[index].TextColor;
		}
		gameObject.SetActive(has);
	}
}
