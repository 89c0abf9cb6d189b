/*
 * Lists obstacle kinds; None is fixed at 99 and every other member counts up from Grass at 20.
 */
using UnityEngine;

public enum Obstacles
{
	None = 99,
	/// <summary>
	/// Each later member is one more than the one before, so Slime3X is 31 and Chocolate is 45.
	/// </summary>
	Grass=20,
	CellBlocker2X,
	CellBlocker1X,
	MetalCellBlocker,
	CellOccupantBlocker3X,
	CellOccupantBlocker2X,
	CellOccupantBlocker1X,
	OpponentBlocker3X,
	OpponentBlocker2X,
	OpponentBlocker1X,
	OpponentBlock,
	Slime3X,
	Slime2X,
	Slime1X,
	OpponentSlime3X,
	OpponentSlime2X,
	OpponentSlime1X,
	ThreeXBlockerRevert3X,
	ThreeXBlockerRevert2X,
	ThreeXBlockerRevert1X,
	LockedGem,
	Minion,
	MovesBomb,
	Spinner,
	SlimeGenerator,
	Chocolate
}
