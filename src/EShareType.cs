/// <summary>
/// What a social share tells about.
/// </summary>
public enum EShareType {
	levelUp
}
