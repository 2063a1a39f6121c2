/// <summary>
/// The store and SDK set the build runs against.
/// </summary>
public enum EGamePlatform {
	Android,
	iPhone,
	Amazon
}
