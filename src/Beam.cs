/// <summary>
/// A beam that TerminateBeam ends through the inherited Deactivate.
/// </summary>
public class Beam : KJBehavior
{
	public void TerminateBeam()
	{
		Deactivate();
	}
}
