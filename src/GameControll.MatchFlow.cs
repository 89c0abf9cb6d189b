using UnityEngine;
using System.Collections;

public partial class GameControll : MonoBehaviour
{
	private GameObject sonusud;
	private GameObject prakash;
	public bool rahulExploded = false;

	/// <summary>
	/// Runs once the board is built: the empty cells fill from the top, matches the fill made are
	/// cleared, hints are found, and input is opened.
	/// </summary>
	IEnumerator FnHandleGameStart()
	{
		CanTouchTheCell = false;
		yield return StartCoroutine(moveGridsDown());
		yield return StartCoroutine(CheckForDestroy());
		CanTouchTheCell = true;
	}

	/// <summary>
	/// Plays the swap of point1 and point2. A swap that makes no match and brings no special pair
	/// together goes back and costs nothing. Otherwise it spends a move (in Moves mode), its matches
	/// cascade, and then come the moves-bomb countdown, the minions and the spinner, each flagged
	/// until it has run, so no hint is searched on a board that is about to change.
	/// </summary>
	IEnumerator FnHandleMatch()
	{
		yield return StartCoroutine(Swapping());
		swapped = fnCheckIfMatchFound() || specialcase;
		if (swapped)
		{
			if (MoveOrTime.Equals("Moves"))
			{
				totalMoves--;
				updateMoves(totalMoves);
			}
			bombUpdate = true;
			minionMove = true;
			spinner = true;
			yield return StartCoroutine(CheckForDestroy());

			foreach (ConnectorItem tile in tilesArr)
			{
				if (tile.cell.cellType == CellData.TileTypes.bomb)
				{
					tile.updateBomb();
				}
			}
			bombUpdate = false;
			// An exploded bomb ends the level; the failed popup comes from OnMovesBombTriggeredEvent.
			if (rahulExploded)
			{
				yield break;
			}
			yield return StartCoroutine(checkForMinionAndMove());
			minionMove = false;
			yield return StartCoroutine(startSpinning());
			spinner = false;
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(moveGridsDown());
			yield return StartCoroutine(CheckForDestroy());

			// Level 1 tutorial: the horizontal swipe leads to the vertical one at (2,3)/(2,4), where
			// the hand was parked, and that leads to the random power-up.
			if (levelNo == 1)
			{
				if (currDemo == DemoModes.HORIZ)
				{
					currDemo = DemoModes.VERT;
					demoPoints[0] = new CellPoint(2, 3);
					demoPoints[1] = new CellPoint(2, 4);
					swipeHand.SetActive(true);
					swipeHand.GetComponent<Animator>().SetTrigger("VER");
					tutorialText.SetActive(true);
				}
				else if (currDemo == DemoModes.VERT)
				{
					currDemo = DemoModes.RAJINI;
					Camera.main.GetComponent<UIManager>().rajiniArrow.SetActive(true);
					tutorialText.SetActive(true);
				}
			}
		}
		else
		{
			yield return StartCoroutine(Swapping());
		}
		specialcase = false;
		point1 = new CellPoint(10, 10);
		point2 = new CellPoint(10, 10);
		CanTouchTheCell = true;
	}

	/// <summary>
	/// Clears every match on the board, lets the tiles fall and refill, and looks again until no
	/// match is left. Chocolates and crosses left at LEVELONE are then armed and go off a second
	/// time, and the cascade runs again. Last, the hint is found for the settled board, and a board
	/// with no move left is reshuffled (not while a move's after-effects are still pending).
	/// </summary>
	IEnumerator CheckForDestroy()
	{
		bool armed = true;
		while (armed)
		{
			while (fnCheckIfMatchFound())
			{
				foreach (BlockManager block in blockedCells)
				{
					block.gridType = -1;
				}
				yield return StartCoroutine(fnDestroyMatchObjects());
				yield return StartCoroutine(moveGridsDown());
			}

			armed = false;
			foreach (ConnectorItem tile in tilesArr)
			{
				if ((tile.specialType == (int)ConnectorItem.SpecialTilesType.CHOCOLATE || tile.specialType == (int)ConnectorItem.SpecialTilesType.SPECIALCROSS)
					&& tile.explodeLevel == (int)ConnectorItem.ExplodeLevel.LEVELONE)
				{
					tile.explode = true;
					armed = true;
				}
			}
			if (armed)
			{
				foreach (BlockManager block in blockedCells)
				{
					block.gridType = -1;
				}
				foreach (ConnectorItem tile in tilesArr)
				{
					if (tile.explode)
					{
						yield return StartCoroutine(fnCheckingForObjectsToBeDestroyed(tile));
					}
				}
				yield return new WaitForSeconds(0.2f);
				yield return StartCoroutine(moveGridsDown());
			}
		}

		hintItems = fnCheckForPossibleHint();
		if (hintItems.Count == 0 && !spinner && !minionMove && !bombUpdate)
		{
			yield return StartCoroutine(fnReshuffleItemsForNoPossibleMove());
		}
	}
}
