using UnityEngine;

public class MapMenuController : MonoBehaviour
{
	public MapPanel mapPanel;

	// Where MapPanel put the map to show the current sector.
	public static Vector3 CurrentPosition { get; private set; }

	private void Start()
	{
		mapPanel.Refresh();
	}

	public static void SetCurrentPosition(Vector3 position)
	{
		CurrentPosition = position;
	}

	private void OnBack()
	{
		MenuController.LoadToScene(SceneId.Hangar);
	}
}
