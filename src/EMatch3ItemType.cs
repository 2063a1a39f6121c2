/// <summary>
/// Kind of a match-three board item.
/// </summary>
public enum EMatch3ItemType {
	item,
	wild,
	scatter
}
