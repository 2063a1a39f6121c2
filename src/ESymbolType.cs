/// <summary>
/// Kind of a reel symbol, set in the inspector. The code names no kind yet.
/// </summary>
public enum ESymbolType {
}
