// How a squad enters: the regular maneuvers come first (WaveData draws from them), then the
// special ones that WaveController assigns itself.
public enum SquadManeuver
{
	DIVE,
	DIAGONAL,
	SWEEP,
	LONE,
	SUPPORT
}
