using UnityEngine;

/// <summary>
/// A block standing on a board cell (the Prefabs/Block object). blockType is the level code it was
/// placed with and never changes; the sprite name is the current layer. The totems go 24, 25, 26
/// and 37, 38, 39, one layer per hit, and count toward goal 24 or 37 when the last layer goes.
/// Every other block goes with its first hit, except holes (20) and spinners (43), which take none.
/// </summary>
public class BlockManager : MonoBehaviour
{
	public CellPoint blockPoint;
	public int blockType;
	/// <summary>
	/// Set by a board clear: the next hit takes the whole block and scores its remaining layers.
	/// </summary>
	public bool destroy = false;
	/// <summary>
	/// Cell type of the match that took this block's last layer, or -1. Several tiles of one match
	/// that touch the block take one layer between them; the board resets it to -1 after each round.
	/// </summary>
	public int gridType = -1;
	/// <summary>
	/// Type of the tile a collector block (12) covers, given back when the block goes.
	/// </summary>
	public int previousCellType = 0;
	/// <summary>
	/// True once the block has been taken off the board.
	/// </summary>
	public bool removed = false;

	/// <summary>
	/// Takes one layer for a hit coming from a tile of type cellType; item is the tile that hit.
	/// Each layer scores 100.
	/// </summary>
	public void updateLayer(int cellType, ConnectorItem item)
	{
		if (removed || blockType == 20 || blockType == 43 || gridType == cellType)
			return;
		gridType = cellType;
		GameControll.instance.updateGameScore(100);

		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		int layer = int.Parse(spriteRenderer.sprite.name);
		if (layer == 24 || layer == 25 || layer == 37 || layer == 38)
		{
			spriteRenderer.sprite = GameControll.instance.getSprite(layer + 1);
		}
		else
		{
			removeBlock();
		}
	}

	/// <summary>
	/// Takes the whole block off: its goal is counted, the tile under it is emptied to be refilled,
	/// or, under a collector, gets its old type back.
	/// </summary>
	public void removeBlock()
	{
		removed = true;
		GameControll.instance.updateCollecionObjective(blockType);
		GameControll.instance.removeBlockOnGrid(this);
		if (previousCellType != 0)
		{
			GameControll.instance.FindTileAt(blockPoint).changeToSameType(previousCellType);
		}
	}
}
