using UnityEngine;

// A sector on the star map; a tap flies that sector when a life is left.
public class MapIcon : MonoBehaviour
{
	public int sectorId;
	public UILabel label;

	private void Start()
	{
		label.text = sectorId.ToString();
	}

	private void OnClick()
	{
		if (!InputController.CanTap(gameObject))
		{
			return;
		}
		if (ProfileController.Hearts <= 0)
		{
			UIController.popupPanel.Deploy(PopupPanel.Type.NoHearts);
			return;
		}
		ProfileController.SectorId = sectorId;
		MenuController.LoadToScene(1);
	}
}
