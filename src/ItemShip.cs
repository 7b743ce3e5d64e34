/// <summary>
/// A ship item with its animation clip, type label and base stats.
/// </summary>
public class ItemShip : ItemBasic
{
	public string shipClip, shipType;
	public Stats baseStats;
}
