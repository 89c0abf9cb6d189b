using UnityEngine;

/// <summary>
/// The data of one board cell. It is a reference type: cells[x, y] and the ConnectorItem standing on
/// it share the same Cell, and swaps move the object between grid positions.
/// </summary>
public class Cell
{
	public CellData.TileTypes cellType = CellData.TileTypes.Empty;

	public bool hasBlock
	{
		get { return cellType == CellData.TileTypes.block; }
	}

	public bool IsEmpty
	{
		get { return cellType == CellData.TileTypes.Empty; }
	}

	/// <summary>
	/// Only the five colours match and swap.
	/// </summary>
	public bool isJewel
	{
		get { return (int)cellType >= 1 && (int)cellType <= 5; }
	}

	/// <summary>
	/// With random set, code is the number of colours to draw from: (5, true) gives a jewel of 1 to 5.
	/// Otherwise code is a level or generator code: 0 and the jewels 1 to 5 keep their number, the
	/// obstacle codes (12 and 20 to 45) become block, and any other code keeps its number. Callers
	/// turn code 42 into townpart themselves.
	/// </summary>
	public void FnSetRandomCellType(int code, bool random)
	{
		if (random)
		{
			cellType = (CellData.TileTypes)Random.Range(1, code + 1);
		}
		else if (code == 12 || (code >= 20 && code <= 45))
		{
			cellType = CellData.TileTypes.block;
		}
		else
		{
			cellType = (CellData.TileTypes)code;
		}
	}
}
