/// <summary>
/// A cell of the match-three board: column x, row y (row 0 at the top).
/// </summary>
public struct Position {
	public int x;
	public int y;

	public Position(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
