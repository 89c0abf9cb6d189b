using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Plays, reads and arranges the board of the level being played.</summary>
static class Board
{
	public const string Bar = "UI/BottomPanel/";

	/// <summary>A board with no match and no move: every three cells in a line differ. A colour bomb at (6,0) keeps a move on it.</summary>
	public static readonly string[] Dead =
	{
		"1 2 3 4 5 1 2x", "3 4 5 1 2 3 4", "5 1 2 3 4 5 1", "2 3 4 5 1 2 3", "4 5 1 2 3 4 5", "1 2 3 4 5 1 2", "3 4 5 1 2 3 4",
	};

	public static GameControll Gc { get { return GameControll.instance; } }

	static object Private(string name)
	{
		return typeof(GameControll).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gc);
	}

	public static ConnectorItem Tile(int x, int y)
	{
		return ((ConnectorItem[,])Private("tilesArr"))[x, y];
	}

	/// <summary>The tiles the game's own hint points at: a real move.</summary>
	public static ConnectorItem[] Hint()
	{
		return ((ArrayList)Private("hintItems")).Cast<ConnectorItem>().ToArray();
	}

	/// <summary>A cell as `show` prints it: its type, a special's letter, L when locked.</summary>
	public static string At(int x, int y)
	{
		ConnectorItem t = Tile(x, y);
		return (int)t.cell.cellType + (t.specialType > 0 ? " hvcfx"[t.specialType].ToString() : "") + (t.isLocked ? "L" : "");
	}

	public static string Rows()
	{
		return string.Join("\n", Enumerable.Range(0, 7).Select(y => string.Join(" ", Enumerable.Range(0, 7).Select(x => At(x, y)))));
	}

	/// <summary>
	/// Sets the tiles of rows from row top down: a colour 1-5 with a special's letter as `show` prints
	/// it, or "." to keep the tile; blocks and locks stay. The sprite is the one getSprite gives.
	/// </summary>
	public static void Arrange(int top, params string[] rows)
	{
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int x = 0; x < 7; x++)
			{
				ConnectorItem tile = Tile(x, top + r);
				if (cells[x] == "." || tile.cell.hasBlock)
					continue;
				int type = cells[x][0] - '0';
				Gc.cells[x, top + r].cellType = (CellData.TileTypes)type;
				tile.specialType = cells[x].Length > 1 ? " hvcfx".IndexOf(cells[x][1]) : 0;
				tile.isSpecial = tile.specialType > 0;
				tile.spriteRenderer.sprite = Gc.getSprite(type);
			}
		}
	}

	/// <summary>The dead board with its bottom rows replaced.</summary>
	public static void ArrangeOnDead(params string[] bottom)
	{
		Arrange(0, Dead.Take(7 - bottom.Length).Concat(bottom).ToArray());
	}

	/// <summary>The cells whose clearing effect played since the last call, "x,y" a row at a time from the top.</summary>
	public static string Cleared()
	{
		string cleared = "";
		for (int y = 0; y < 7; y++)
			for (int x = 0; x < 7; x++)
			{
				var triggers = Gc.animSprites[x, y].GetComponent<Animator>().Triggers;
				if (triggers.Contains("Smoke"))
					cleared += (cleared.Length > 0 ? " " : "") + x + "," + y;
				triggers.Clear();
			}
		return cleared;
	}

	/// <summary>Swipes tile to tile and waits until the board takes input again.</summary>
	public static string Swipe(TestGame game, int x1, int y1, int x2, int y2)
	{
		return game.Do("swipecell " + x1 + " " + y1 + " " + x2 + " " + y2) + Settle(game);
	}

	public static string PlayHint(TestGame game)
	{
		ConnectorItem[] hint = Hint();
		return Swipe(game, hint[0].point.x, hint[0].point.y, hint[1].point.x, hint[1].point.y);
	}

	/// <summary>A swipe by a number of pixels from the middle of a tile.</summary>
	public static string Drag(int x, int y, float dx, float dy)
	{
		Camera cam = Camera.main;
		Vector3 w = Tile(x, y).transform.position, eye = cam.transform.position;
		float ppu = Screen.height / (2f * cam.orthographicSize);
		float sx = Screen.width / 2f + (w.x - eye.x) * ppu, sy = Screen.height / 2f + (w.y - eye.y) * ppu;
		return FormattableString.Invariant($"swipe {sx} {sy} {sx + dx} {sy + dy}");
	}

	/// <summary>Runs game time until the board takes input again or the game is over (at most 30 s).</summary>
	public static string Settle(TestGame game)
	{
		string output = game.Do("wait 0.1");
		for (int i = 0; i < 300 && Gc.CURRENTMODE == GameModes.PLAYMODE && !(Gc.canTouchTheCell && Gc.movingCount == 0); i++)
			output += game.Do("wait 0.1");
		return output;
	}

	/// <summary>Every cell holds a tile standing on its grid point.</summary>
	public static bool Full()
	{
		for (int y = 0; y < 7; y++)
			for (int x = 0; x < 7; x++)
			{
				Vector3 at = Tile(x, y).transform.localPosition, grid = Gc.getPoistion(x, y);
				if (Tile(x, y).cell.IsEmpty || Mathf.Abs(at.x - grid.x) > 0.01f || Mathf.Abs(at.y - grid.y) > 0.01f)
					return false;
			}
		return true;
	}

	/// <summary>Launches, picks the level on the map and plays it until the board takes input.</summary>
	public static TestGame Start(Device device, int level, int seed = 1)
	{
		TestGame game = new TestGame(device, seed: seed);
		game.ToMap();
		game.Play(level);
		Settle(game);
		return game;
	}

	/// <summary>Level 1's tutorial: the two scripted swipes, the random power-up, the hammer and the bomb on (3,2).</summary>
	public static void Tutorial(TestGame game)
	{
		Swipe(game, 3, 2, 4, 2);
		Swipe(game, 2, 3, 2, 4);
		game.Do("call " + Bar + "Rajini_/Rajini Loader.FnSetRandomSixActive");
		Settle(game);
		game.Do("call " + Bar + "Sachin_/Sachin Loader.FnSetHammerActive", "tapcell 3 2");
		Settle(game);
		game.Do("call " + Bar + "Salman_/Salman Loader.FnSetBomberActive", "tapcell 3 2");
		Settle(game);
		game.Do("wait 1.5");
	}
}

/// <summary>Playing a level from the start, as a player does.</summary>
public class GameplayTests
{
	[Fact]
	public void MatchingSwipe_ClearsTheRun_ScoresSpendsOneMove_AndRefills()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 2))
		{
			long score = Board.Gc.currentScore;
			string[] swapped = Board.Hint().Select(t => t.point.x + "," + t.point.y).ToArray();
			Board.Cleared();
			Board.PlayHint(game);
			string[] cleared = Board.Cleared().Split(' ');
			Assert.True(cleared.Length >= 3 && swapped.Any(cleared.Contains), string.Join(" ", cleared));
			Assert.True(Board.Gc.currentScore >= score + 60);
			Assert.Contains("MovesTimeValue: 24", game.Do("show"));
			Assert.True(Board.Full(), Board.Rows());
		}
	}

	[Fact]
	public void SwipeThatMatchesNothing_SwapsTheTilesBack_AndSpendsNoMove()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 4))
		{
			string before = Board.Rows();
			game.Do("swipecell 0 0 1 0", "wait 0.1");
			Assert.Equal("3 2", Board.At(0, 0) + " " + Board.At(1, 0));
			Board.Settle(game);
			Assert.Equal(before, Board.Rows());
			Assert.Equal(30, Board.Gc.totalMoves);
		}
	}

	[Fact]
	public void SwipesThatCantBeMade_ChangeNothing()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 7))
		{
			string before = Board.Rows();
			string[] swipes =
			{
				Board.Drag(0, 2, -140, 0),		// off the board's edge
				"swipecell 4 4 5 4",			// across a wooden line
				"swipecell 3 1 4 1",			// across a metal line
				"swipecell 3 3 3 2",			// onto a locked tile
				"swipecell 2 4 2 5",			// onto a block
				Board.Drag(1, 1, 30, 0),		// too short
				"swipecell 3 2 3 3",			// from a locked tile
			};
			foreach (string swipe in swipes)
			{
				game.Do(swipe, "wait 0.1");
				Assert.True(before == Board.Rows() && Board.Gc.canTouchTheCell, swipe);
			}
		}
	}

	[Fact]
	public void Hint_ShakesItsTilesAfterSixIdleSeconds()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 2))
		{
			Board.PlayHint(game);
			var shakes = Board.Hint().Select(t => t.GetComponentInChildren<Animator>().Triggers).ToList();
			shakes.ForEach(t => t.Clear());
			game.Do("wait 5.8");
			Assert.All(shakes, t => Assert.DoesNotContain("Shake", t));
			game.Do("wait 0.4");
			Assert.Equal(2, shakes.Count);
			Assert.All(shakes, t => Assert.Contains("Shake", t));
		}
	}

	[Fact]
	public void PowerUps_EachClearsAndSpendsOne()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 4))
		{
			// The hammer takes the tile: the ones above it fall a row.
			game.Do("call " + Board.Bar + "Sachin_/Sachin Loader.FnSetHammerActive", "tapcell 0 3");
			Board.Settle(game);
			Assert.Equal("2 1 5", Board.At(0, 1) + " " + Board.At(0, 2) + " " + Board.At(0, 3));
			// The bomb takes the 3x3 around the tile.
			Board.Cleared();
			game.Do("call " + Board.Bar + "Salman_/Salman Loader.FnSetBomberActive", "tapcell 5 2");
			Board.Settle(game);
			Assert.Equal("4,1 5,1 6,1 4,2 5,2 6,2 4,3 5,3 6,3", Board.Cleared());
			// The random one takes six: a block's layer and five tiles.
			game.Do("call " + Board.Bar + "Rajini_/Rajini Loader.FnSetRandomSixActive");
			Board.Settle(game);
			Assert.True(Board.Cleared().Split(' ').Length >= 5);
			Assert.Equal("25", GameObject.Find("Block06").GetComponent<SpriteRenderer>().sprite.name);
			string counts = game.Do("show");
			foreach (string p in new[] { "Rajini", "Sachin", "Salman" })
				Assert.Contains(p + "_/" + p + "Count/Text: 2", counts);
		}
	}

	[Fact]
	public void Tutorial_TakesOnlyItsScriptedSwipes_ThenThePowerUpSteps_ToSuccess()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 1))
		{
			UIManager ui = Camera.main.GetComponent<UIManager>();
			string board = Board.Rows();
			Board.Swipe(game, 2, 3, 2, 4);
			Assert.Equal(board, Board.Rows());
			Board.Swipe(game, 3, 2, 4, 2);
			Assert.Equal(19, Board.Gc.totalMoves);
			board = Board.Rows();
			Board.Swipe(game, 3, 2, 4, 2);
			Assert.Equal(board, Board.Rows());
			Board.Swipe(game, 2, 3, 2, 4);
			Assert.Equal(18, Board.Gc.totalMoves);
			Assert.True(ui.rajiniArrow.activeSelf);

			Assert.Contains("not interactable", game.Do("call " + Board.Bar + "Sachin_/Sachin Loader.FnSetHammerActive"));
			game.Do("call " + Board.Bar + "Rajini_/Rajini Loader.FnSetRandomSixActive");
			Board.Settle(game);
			Assert.True(ui.sachinArrow.activeSelf);
			game.Do("call " + Board.Bar + "Sachin_/Sachin Loader.FnSetHammerActive", "tapcell 3 2");
			Board.Settle(game);
			Assert.True(ui.salmanArrow.activeSelf);
			game.Do("call " + Board.Bar + "Salman_/Salman Loader.FnSetBomberActive", "tapcell 3 2");
			Board.Settle(game);
			Assert.Contains("popups: UI/LevelSucceed_PopUp", game.Do("wait 1.5", "show"));
		}
	}

	[Fact]
	public void Win_ShowsStarsByScore_AndTheProfileKeepsTheBestOfEveryReplay()
	{
		string stars = "UI/LevelSucceed_PopUp/Panel/Star";
		Func<int> shown = () => Enumerable.Range(1, 3).Count(i => TestGame.GameObjectActive(stars + i));
		Func<long, int> byScore = score => new[] { LevelData.Instance.objectives.oneStarScorePoints, LevelData.Instance.objectives.twoStarScorePoints, LevelData.Instance.objectives.threeStarScorePoints }.Count(s => score >= s);
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 1, seed: 8))
		{
			Board.Tutorial(game);
			long first = Board.Gc.currentScore;
			Assert.Equal(3, shown());	// a first launch's first win has three
			game.Do("call " + stars.Replace("Star", "Replay") + " UIManager.ReplayLevel", "wait 2");
			game.Play(1);
			Board.Settle(game);
			Board.Tutorial(game);
			long second = Board.Gc.currentScore;
			Assert.True(second < first, first + " " + second);
			Assert.Equal(byScore(second), shown());
			LevelCompletionData saved = UserProfileData.Instance.userLevelData.Single(d => d.LevelNum == 1);
			Assert.Equal((first, 3), (saved.Score, saved.StarsEarned));
			Assert.Contains("\"Score\":" + first + ",\"StarsEarned\":3", File.ReadAllText(device.File("userProfileData.json")));
		}
		// A Moves level won before any other level, then replayed better: the better result is saved.
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 5, seed: 29))
		{
			UserProfileData.Instance.isFirstLaunch = false;
			string played = "";
			long[] scores = new long[2];
			for (int play = 0; play < 2; play++)
			{
				if (play > 0)
					played += game.Do("call \"UI/Main Camera\" UIManager.HidePopUp UI/LevelSucceed_PopUp/Panel", "call " + stars.Replace("Star", "Replay") + " UIManager.ReplayLevel", "wait 2") + game.Play(5) + Board.Settle(game);
				while (Board.Gc.CURRENTMODE == GameModes.PLAYMODE)
					played += Board.PlayHint(game);
				played += game.Do("wait 20");
				Assert.Contains("popups: UI/LevelSucceed_PopUp", game.Do("show"));
				scores[play] = Board.Gc.currentScore;
				Assert.Equal(byScore(scores[play]), shown());
			}
			Assert.True(byScore(scores[0]) < byScore(scores[1]), scores[0] + " " + scores[1]);
			Assert.DoesNotContain("Exception", played);
			LevelCompletionData saved = UserProfileData.Instance.userLevelData.Single(d => d.LevelNum == 5);
			Assert.Equal((scores[1], byScore(scores[1])), (saved.Score, saved.StarsEarned));
			Assert.Contains("\"Score\":" + scores[1] + ",\"StarsEarned\":" + saved.StarsEarned, File.ReadAllText(device.File("userProfileData.json")));
		}
	}
}
