/// <summary>
/// What a reel is doing. none, the default, is a reel at rest.
/// </summary>
public enum EReelMode {
	none,
	rotate,
	start_stop,
	stop,
	rotate_back,
	shift,
	shift_back
}
