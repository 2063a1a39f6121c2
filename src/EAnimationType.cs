/// <summary>
/// Sprite sequences of SpriteVideoCache. none, the default, plays nothing.
/// </summary>
public enum EAnimationType {
	none,
	frame1,
	wild,
	bonus,
	scatter,
	wild_text,
	bonus_text,
	scatter_text
}
