/// <summary>
/// The player block of a spin reply, kept until the win is shown and then handed to
/// Player.UpdatePlayer.
/// </summary>
public class PlayerState {
	public JSON json;

	public PlayerState(JSON json) {
		this.json = json;
	}
}
