// Multiplayer session state. The game runs single-player only.
public class NetworkController
{
	private static NetworkController singleton;

	public static NetworkController Singleton
	{
		get
		{
			if (singleton == null)
			{
				singleton = new NetworkController();
			}
			return singleton;
		}
	}

	public bool isMultiplayer = false;

	public int currentRandomSeed = 0;
}
