// A place in a formation, relative to its centre.
public class SquadSlot
{
	public float x;
	public float y;
}
