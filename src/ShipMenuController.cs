using UnityEngine;

public class ShipMenuController : SlidingMenuController
{
	public static ShipMenuController Singleton { get; private set; }

	public ShipPanel shipPanel;

	protected new void Start()
	{
		Singleton = this;
		currentPanel = shipPanel.gameObject;
		base.Start();
		shipPanel.Refresh(true);
	}

	// Back to the ship list, rebuilt so a newly equipped or unlocked ship shows.
	public void GoBackToShip(bool resetAtTop)
	{
		SwapTo(shipPanel.gameObject, true);
		shipPanel.Refresh(resetAtTop);
	}

	private void OnBack()
	{
		MenuController.LoadToScene(SceneId.Hangar);
	}
}
