using UnityEngine;

/// <summary>
/// A kind of match-three item UIMatchDesk can generate. Items match by id, so a wild or scatter
/// variant shares the id of its plain item.
/// </summary>
public class GeneratedItem {
	public int id;
	public EMatch3ItemType type;
	public Sprite sprite;

	public GeneratedItem(int id, EMatch3ItemType type, Sprite sprite) {
		this.id = id;
		this.type = type;
		this.sprite = sprite;
	}
}
