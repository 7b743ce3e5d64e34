public class ItemShip : ItemBasic
{
	public string shipClip, shipType, weaponName;
	public Stats baseStats;
}
