/// <summary>
/// How another game is advertised: lobby icon, banner in the list, or direct (full screen) banner.
/// </summary>
public enum EOtherGameType {
	icon_game,
	banner_game,
	direct_banner_game
}
