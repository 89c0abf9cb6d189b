using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board's rules: specials, obstacles, line blockers, drops, stars and the reshuffle.</summary>
public class BoardRulesTests
{
	[Fact]
	public void Specials_FourInALineAreStriped_AnLOrTIsAnAreaSpecial_FiveIsAColourBomb()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 6))
		{
			Board.ArrangeOnDead("1 2 1 4 5 1 2", "1 1 2 1 2 3 4");
			Board.Swipe(game, 2, 5, 2, 6);
			Assert.Equal("1v", Board.At(2, 6));		// a row of four: it clears a column
			Board.ArrangeOnDead("2 3 4 5 1 2 3", "2 5 1 2 3 4 5", "1 2 3 4 5 1 2", "2 4 5 1 2 3 4");
			Board.Swipe(game, 1, 5, 0, 5);
			Assert.Equal("2h", Board.At(0, 6));		// a column of four: it clears a row
			Board.ArrangeOnDead("4 5 1 2 3 4 5", "1 2 1 4 5 1 2", "1 1 5 1 2 3 4");
			Board.Swipe(game, 3, 6, 2, 6);
			Assert.Equal("1c", Board.At(2, 6));
			Board.ArrangeOnDead("1 2 1 4 5 1 2", "1 1 5 1 1 3 4");
			Board.Swipe(game, 2, 5, 2, 6);
			Assert.Equal("1x", Board.At(2, 6));
			// A run of six or seven with a tile beside its middle is a cross: a five-special, and the
			// first cells of the run stay. The hammer on (0,0) sets the board going.
			foreach (string[] rows in new[] { new[] { "2 3 4 1 5 3 4", "1 1 1 1 1 1 2" }, new[] { "2 3 4 5 1 3 4", "1 1 1 1 1 1 1" } })
			{
				Board.ArrangeOnDead(rows);
				Board.Cleared();
				game.Do("call " + Board.Bar + "Sachin_/Sachin Loader.FnSetHammerActive", "tapcell 0 0");
				Board.Settle(game);
				string cleared = " " + Board.Cleared() + " ";
				Assert.True(Board.Rows().Contains("1f") && !cleared.Contains(" 0,6 "), Board.Rows() + "\n" + cleared);
				Assert.Equal(rows[1].EndsWith("1"), !cleared.Contains(" 1,6 "));
			}
		}
	}

	[Fact]
	public void SwappingTwoSpecials_SetsOffTheirCombinedEffect()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 6))
		{
			// Two striped tiles: the row and the column of the cell swiped onto.
			Board.ArrangeOnDead("2 3 4 5h 1 2 3", "4 5 1 2v 3 4 5", "1 2 3 4 5 1 2", "3 4 5 1 2 3 4");
			Board.Cleared();
			Board.Swipe(game, 3, 3, 3, 4);
			Assert.Equal("3,0 3,1 3,2 3,3 0,4 1,4 2,4 4,4 5,4 6,4 3,5 3,6", Board.Cleared());
			// A colour bomb and a tile: every tile of that colour.
			Board.ArrangeOnDead("2 3 4 5x 1 2 3", "4 5 1 2 3 4 5", "1 2 3 4 5 1 2", "3 4 5 1 2 3 4");
			Board.Swipe(game, 3, 3, 3, 4);
			Assert.Equal("1,0 4,1 2,2 0,3 3,3 5,3 3,4 1,5 6,5 4,6", Board.Cleared());
			// A colour bomb and a striped tile: the tiles of that colour, (0,0) and the swapped (3,3) among
			// them, go off as stripes; a tile of another colour away from them stays.
			Board.Arrange(0, "1 3 4 5 2 3 4", "4 5 2 3 4 5 2", "2 3 4 5 2 3 4", "4 5 2 3x 4 5 2", "2 3 4 1h 2 3 4", "4 5 2 3 4 5 2", "1 3 4 5 2 3 1");
			Board.Swipe(game, 3, 3, 3, 4);
			string cleared = Board.Cleared();
			Assert.True(cleared.StartsWith("0,0 1,0 2,0 3,0 4,0 5,0 6,0") && cleared.Contains("0,3 1,3 2,3 4,3 5,3 6,3") && !cleared.Contains("3,2"), cleared);
		}
	}

	[Fact]
	public void Totem_LosesALayerAMatchBesideIt_AndCountsTowardItsGoalWhenGone()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 2))
		{
			SpriteRenderer totem = GameObject.Find("Block56").GetComponent<SpriteRenderer>();
			foreach (string layer in new[] { "25", "26", null })
			{
				Board.ArrangeOnDead("4 5 1 2 3 5 5", "1 2 3 4 5 1 5", "3 4 5 1 2 3 4");
				Board.Swipe(game, 5, 4, 5, 5);
				Assert.Equal(layer, totem != null ? totem.sprite.name : null);
			}
			Assert.True(Board.Tile(5, 6).cell.isJewel);
			Assert.Contains("Sonusud/24: 1/2", game.Do("show"));
		}
	}

	[Fact]
	public void Locks_GoWhenTheirTilesMatch_AndAMetalLineTakesNoHit()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 3))
		{
			ConnectorItem left = Board.Tile(2, 3), right = Board.Tile(4, 3);
			Assert.True(left.isLocked && right.isLocked);
			Board.ArrangeOnDead("5 1 2 3 4 5 1", "2 3 4 5 4 2 3", "4 5 1 4 3 4 5", "1 2 3 4 5 1 2", "3 4 5 1 2 3 4");
			Board.Swipe(game, 3, 4, 3, 3);
			Assert.True(!left.isLocked && left.gemLock == null && !right.isLocked && right.gemLock == null);
			Assert.True(Board.Tile(3, 5).isLocked);
			Assert.NotNull(GameObject.Find("3332"));
		}
	}

	[Fact]
	public void Minion_MovesToAnotherTileAfterEachMove()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 4))
		{
			BlockManager minion = GameObject.Find("Block36").GetComponent<BlockManager>();
			Board.PlayHint(game);
			CellPoint at = minion.blockPoint;
			Assert.NotEqual(new CellPoint(3, 6), at);
			Assert.True(Board.Tile(at.x, at.y).cell.hasBlock && !Board.Tile(3, 6).cell.hasBlock);
			Vector3 grid = Board.Gc.getPoistion(at.x, at.y), now = minion.transform.localPosition;
			Assert.Equal((grid.x, grid.y), (now.x, now.y));
			// The cell the minion leaves is refilled without scoring: only the cleared tiles count.
			long score = Board.Gc.currentScore;
			Board.Cleared();
			Board.PlayHint(game);
			Assert.NotEqual(at, minion.blockPoint);
			Assert.Equal(score + 20 * Board.Cleared().Split(' ').Length, Board.Gc.currentScore);
		}
	}

	[Fact]
	public void ArmedPowerUp_IsDisarmedByATapOffTheBoard_AlsoAfterASwipe()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 4))
		{
			Board.PlayHint(game);
			game.Do("call " + Board.Bar + "Sachin_/Sachin Loader.FnSetHammerActive", "wait 0.1");
			Assert.True(Board.Gc.hammerActive);
			game.Do("tap 540 20", "wait 0.1");
			Assert.False(Board.Gc.hammerActive);
		}
	}

	[Fact]
	public void Spinner_TurnsItsRingOneStepClockwiseAfterEachMove()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 5))
		{
			Func<string> ring = () => string.Join(" ", new[] { 2, 3, 4, 4, 4, 3, 2, 2 }.Zip(new[] { 2, 2, 2, 3, 4, 4, 4, 3 }, Board.At));
			Board.Arrange(0, Board.Dead[0], "3 4 5 1 2 3 5", "5 1 2 3 4 5 5", "2 3 4 5 1 2 1", "4 5 1 2 3 4 5", Board.Dead[5], Board.Dead[6]);
			Assert.Equal("2 3 4 1 3 2 1 4", ring());
			Board.Swipe(game, 6, 3, 6, 4);
			Assert.Equal("4 2 3 4 1 3 2 1", ring());
		}
	}

	[Fact]
	public void MovesBomb_CountsDownAMove_GoesWithAMatchBesideIt_AndEndsTheGameAtZero()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 6))
		{
			ConnectorItem bomb = Board.Tile(4, 4);
			Board.Arrange(3, ". 5 5 1 5 . .");
			Board.Swipe(game, 4, 3, 3, 3);
			Assert.Contains("BombDestroy", Board.Gc.animSprites[2, 2].GetComponent<Animator>().Triggers);
			for (int stage = 1; stage <= 4; stage++)
			{
				Assert.Equal("42_" + stage, bomb.spriteRenderer.sprite.name);
				Board.PlayHint(game);
			}
			string end = game.Do("wait 1.5", "show");
			Assert.True(Board.Gc.rahulExploded);
			Assert.Contains("LevelFailed_PopUp2/Panel/GoalsText: Game Over", end);
		}
	}

	[Fact]
	public void BoardWithNoMoveLeft_IsReshuffled()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 6))
		{
			Board.Arrange(0, Board.Dead.Skip(1).Prepend("1 2 3 4 5 1 2").ToArray());
			string dead = Board.Rows();
			// The hammer takes the corner; a new tile there can't make a move on this board.
			game.Do("call " + Board.Bar + "Sachin_/Sachin Loader.FnSetHammerActive", "tapcell 0 0");
			Board.Settle(game);
			string after = Board.Rows();
			Assert.True(dead.Zip(after, (a, b) => a != b).Count(d => d) > 10, after);
			Assert.Equal(2, Board.Hint().Length);
		}
	}

	[Fact]
	public void LineBlocker_EndsARunAtIt_AndBreaksWhenAMatchBesideItTakesItsLastLayer()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 2))
		{
			Assert.NotNull(GameObject.Find("3424"));
			Board.ArrangeOnDead("2 3 4 5 1 2 3", "4 4 1 4 4 2 5", "1 2 3 4 5 1 2", "3 4 5 1 2 3 4");
			Board.Cleared();
			Board.Swipe(game, 2, 3, 2, 4);
			string cleared = Board.Cleared();
			Assert.Contains("0,4 1,4 2,4", cleared);
			Assert.DoesNotContain("3,4", cleared);
			Assert.DoesNotContain("4x", Board.Rows());
			Assert.Null(GameObject.Find("3424"));
		}
	}

	[Fact]
	public void DropModes_ACellUnderALineFillsFromTheSide_AndTheColumnAboveStays()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 2))
		{
			GameControll gc = Board.Gc;
			Assert.Equal(DROPMODE.TOP, gc.CheckForDropMode(Board.Tile(3, 2)));
			Assert.Equal(DROPMODE.TOPLEFT, gc.CheckForDropMode(Board.Tile(3, 3)));
			Assert.Equal(DROPMODE.NONE, gc.CheckForDropMode(Board.Tile(1, 6)));
			// The run takes (3,4): the tile above falls into it, and the cell under the line fills from the side.
			Board.ArrangeOnDead("4 5 1 2 2 4 2", "1 2 3 4 5 1 2", "3 4 5 1 2 3 4");
			Board.Swipe(game, 6, 4, 5, 4);
			Assert.Equal("4 1 3 5", Board.At(3, 0) + " " + Board.At(3, 1) + " " + Board.At(3, 2) + " " + Board.At(3, 4));
			Assert.True(Board.Full());
		}
	}
}
