/// <summary>
/// Holds the tile types a Cell can take. The five jewel colours are the values 1 to 5 and are used
/// by number: they are cast from ints, drawn with Random.Range(1, 6) and index colors[type - 1].
/// The named values sit outside 1 to 5.
/// </summary>
public class CellData
{
	public enum TileTypes
	{
		/// <summary>
		/// 0, the code that ranDomGrid and addItemOnGrid treat as an empty cell to be filled from the top.
		/// </summary>
		Empty = 0,
		/// <summary>
		/// Taps on these are ignored; no level code or generated element produces them.
		/// </summary>
		roketBomb = 6,
		BomberBomb = 7,
		/// <summary>
		/// The moves bomb is level and generator code 42 (townpart). Three and bomb are the names its
		/// clearing paths use: each sets nextBombType to 5 and calls updateBomb, and the countdown
		/// after every move advances it through RenterixIcons/42_1 to 42_4.
		/// </summary>
		townpart = 42,
		Three = 42,
		bomb = 42,
		/// <summary>
		/// A cell covered by a BlockManager; addItemOnGrid places the block for a cell of type 200.
		/// </summary>
		block = 200
	}
}
