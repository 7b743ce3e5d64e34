// Stands in for Master Audio (DarkTonic audio plug-in): the game only imports its namespace.
namespace DarkTonic.MasterAudio
{
	// A namespace needs a type in it to exist for a `using`.
	internal class Placeholder
	{
	}
}
