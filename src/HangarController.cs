/*
 * Exposes the hangar scene's controller and fills its item panel once the scene starts.
 */
using UnityEngine;

public class HangarController : MonoBehaviour
{
	public static HangarController Singleton { get; private set; }

	// The kind of item ItemPanel lists.
	public ItemBasic.Type currentItemType;
	public ItemPanel itemPanel;

	private void Awake()
	{
		Singleton = this;
	}

	private void Start()
	{
		itemPanel.Refresh();
	}
}
