/// <summary>
/// Named scene numbers; ShipMenuController's back passes Hangar to MenuController.LoadToScene.
/// </summary>
public static class SceneId
{
	public const int Hangar = 2;
	public const int FriendList = 10;
}
