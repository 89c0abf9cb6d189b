/*
 * Drives the game through its in-play popups and checks what it prints, what it saves and the
 * state it leaves behind. Each test makes a fresh Device and TestGame and goes to the map. It then
 * plays a level with Play or RunOut and sends text commands through Do, which returns the game's
 * printed output. Assertions read that text, the GameControll and UserProfileData singletons, and
 * the profile file on the device. RunOut and MatchingSwap both work from the board text that
 * "show" prints: MatchingSwap parses it into a grid and searches for a swap that Run confirms
 * makes a line of three. The buy buttons here end in a cancelled purchase that credits nothing, so
 * crediting is exercised through StoreInventory.CompletePurchaseForTest.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Pathfinding.Serialization.JsonFx;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// The popups around play: out of moves or time, the level failed popup, the power-up purchase
/// popup, the store (which answers unpaid), rewarded videos, replay, next level, back to the map
/// and back to the level editor.
/// </summary>
public class PopupsAndStoreTests
{
	/// <summary>
	/// The quotes keep this path, which contains a space, as one word of a Do command; the other
	/// paths need none.
	/// </summary>
	const string Cam = "\"UI/Main Camera\"";
	const string OutOfMoves = "UI/OutOfMoves_PopUp";
	const string PowerUps = "UI/InAppPurchase_PowerUps_PopUp";

	/// <summary>
	/// Plays a level down to its last move or second: a Moves level gets one move left and then a
	/// real matching swap, a Time level one second. Returns what the game printed, the popup
	/// included.
	/// </summary>
	static string RunOut(TestGame game, int level)
	{
		game.Play(level);
		// On a Time level totalMoves holds the remaining seconds as well, which is why the
		// out-of-time test expects it to reach 0, so this one assignment sets up both kinds of
		// level.
		GameControll.instance.totalMoves = 1;
		// Only a Moves level has to spend its last move; a Time level runs down on its own during
		// the wait below.
		if (LevelData.Instance.objectives.objectiveClass == "Moves")
			game.Do(MatchingSwap(game.Do("show")));
		// Four seconds covers the swap's cascade or the last second, plus the popup opening,
		// before "show" prints the result.
		return game.Do("wait 4", "show");
	}

	/// <summary>A swipe of two neighbouring plain tiles that makes a run of three, read from the shown board.</summary>
	static string MatchingSwap(string show)
	{
		// Indexed [column, row]; anything that isn't a plain tile 1 to 5 becomes -1, so special
		// tiles and blockers never count toward a run.
		int[,] t = new int[7, 7];
		// Only lines that start with a one-digit row number followed by exactly seven cells are
		// read; every other line of the show output is skipped.
		foreach (Match row in Regex.Matches(show, @"^(\d) ((?: +\S+){7})$", RegexOptions.Multiline))
		{
			// RemoveEmptyEntries absorbs the extra spaces that pad the columns.
			string[] cells = row.Groups[2].Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int c = 0; c < 7; c++)
				t[c, int.Parse(row.Groups[1].Value)] = Regex.IsMatch(cells[c], @"^[1-5]$") ? int.Parse(cells[c]) : -1;
		}
		// Each cell is paired with its right neighbour (1,0) and the one below it (0,1), so every
		// adjacent pair is tried once. The first hit in row-major order wins, so the same board
		// always gives the same swipe.
		for (int r = 0; r < 7; r++)
			for (int c = 0; c < 7; c++)
				foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
				{
					int c2 = c + d[0], r2 = r + d[1];
					// Pairs off the board or with a non-plain tile are skipped, and so are equal
					// tiles, since swapping them changes nothing.
					if (c2 > 6 || r2 > 6 || t[c, r] < 0 || t[c2, r2] < 0 || t[c, r] == t[c2, r2])
						continue;
					// The swap is made on a clone so that t stays intact for the remaining
					// candidates.
					int[,] s = (int[,])t.Clone();
					s[c, r] = t[c2, r2];
					s[c2, r2] = t[c, r];
					// Either moved tile may be the one that completes the run. For example, with
					// row 0 reading 1 1 2 1, swapping columns 2 and 3 puts a 1 at column 2, and
					// Run counts three across.
					if (Run(s, c, r) || Run(s, c2, r2))
						return "swipecell " + c + " " + r + " " + c2 + " " + r2;
				}
		// The board text goes into the message, so a failing test shows which board offered no
		// move.
		throw new InvalidOperationException("no matching swap on the board:\n" + show);
	}

	/// <summary>
	/// Counts the tiles equal to (c, r), itself included, that run unbroken left and right and up
	/// and down, and succeeds when either line reaches three. It is only called on a moved tile,
	/// which is always a plain tile, so -1 cells never join a run.
	/// </summary>
	static bool Run(int[,] t, int c, int r)
	{
		int h = 1, v = 1;
		for (int i = c - 1; i >= 0 && t[i, r] == t[c, r]; i--) h++;
		for (int i = c + 1; i < 7 && t[i, r] == t[c, r]; i++) h++;
		for (int i = r - 1; i >= 0 && t[c, i] == t[c, r]; i--) v++;
		for (int i = r + 1; i < 7 && t[c, i] == t[c, r]; i++) v++;
		return h >= 3 || v >= 3;
	}

	/// <summary>
	/// Reads what was written to the device's file rather than the in-memory singleton, so an
	/// assertion on it proves the profile was saved.
	/// </summary>
	static UserProfileData SavedProfile(Device device)
	{
		return JsonReader.Deserialize<UserProfileData>(File.ReadAllText(device.File("userProfileData.json")));
	}

	static bool Active(string path)
	{
		return TestGame.GameObjectActive(path);
	}

	#region Out of moves or time, and the level failed popup

	/// <summary>
	/// Level 2 is a Moves level with two goals, which its level info popup and its failed popup
	/// both show.
	/// </summary>
	[Fact]
	public void OutOfMoves_ShowsTheFallbackPriceAndRewards_BuyingIsUnpaid_AndAVideoAddsMovesAndPlayGoesOn()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			string popup = RunOut(game, 2);
			// The out-of-moves analytics event carries the device id and the level number.
			Assert.Contains("Flurry: Out_Of_Moves {DeviceID=device-0001, Level=2}", popup);
			Assert.Contains("MovesTimeValue: 0", popup);
			Assert.DoesNotContain("24: 2/2", popup);	// the goals weren't reached
			Assert.Contains(OutOfMoves + "/Panel/Message: Out of Moves", popup);
			// The store reports no price, so the configured one shows.
			Assert.Contains(OutOfMoves + "/Panel/Price: $0.99", popup);
			Assert.Contains(OutOfMoves + "/Panel/VideoReward: 5 Moves", popup);
			Assert.Contains(OutOfMoves + "/Panel/InappReward: 5 Moves", popup);

			// The buy button logs its tap and the store cancels the purchase. The popup stays open
			// and the moves stay at 0.
			string buy = game.Do("call " + Cam + " LevelOutofMovesLoader.BuyExtraMovesTime", "wait 1", "show");
			Assert.Contains("Flurry: Powerup_IAP_Purchase_Taps {DeviceID=device-0001, EmailID=, IAP_Type=Extra Moves}", buy);
			Assert.Contains("Store (stand-in): purchase of extra_moves not paid, cancelled", buy);
			Assert.Contains("popups: " + OutOfMoves, buy);
			Assert.Equal(0, GameControll.instance.totalMoves);

			// After the video, five moves are credited and the popup closes. A real swap then
			// takes the count from 5 to 4, which proves play has resumed.
			string video = game.Do("call " + Cam + " LevelOutofMovesLoader.showVideoAds", "wait 6", "show");
			Assert.Contains("Rewarded video (stand-in): movesVideoAds", video);
			Assert.Contains("Toast: Moves added", video);
			Assert.DoesNotContain("popups:", video);
			Assert.Contains("moves 5, score", video);
			Assert.Contains("moves 4, score", game.Do(MatchingSwap(video), "wait 3", "show"));
		}
	}

	/// <summary>
	/// Level 3 is a Time level, so the same popup speaks of seconds and the purchase asks for the
	/// time item.
	/// </summary>
	[Fact]
	public void OutOfTime_ShowsTheFallbackPriceAndRewards_BuyingIsUnpaid_AndAVideoAddsTime()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			string popup = RunOut(game, 3);
			Assert.Contains("MovesTimeValue: 0", popup);
			// Touches on the board are refused while the popup is up.
			Assert.False(GameControll.instance.canTouchTheCell);
			Assert.Contains(OutOfMoves + "/Panel/Message: Out of Time", popup);
			Assert.Contains(OutOfMoves + "/Panel/Price: $0.99", popup);
			Assert.Contains(OutOfMoves + "/Panel/VideoReward: 15 Seconds", popup);
			Assert.Contains(OutOfMoves + "/Panel/InappReward: 15 Seconds", popup);
			Assert.Contains("Store (stand-in): purchase of extra_time not paid, cancelled", game.Do("call " + Cam + " LevelOutofMovesLoader.BuyExtraMovesTime", "wait 1"));
			Assert.Equal(0, GameControll.instance.totalMoves);
			string video = game.Do("call " + Cam + " LevelOutofMovesLoader.showVideoAds", "wait 6", "show");
			Assert.Contains("Rewarded video (stand-in): timeVideoAds", video);
			Assert.Contains("Toast: Time added", video);
			Assert.DoesNotContain("popups:", video);
			// The clock runs again.
			Assert.Contains("time 15, score", video);
			// Two seconds of waiting take the clock from 15 to 13.
			Assert.Contains("time 13, score", game.Do("wait 2", "show"));
		}
	}

	/// <summary>
	/// Closing the out-of-moves popup is how the player gives up. A level with goals to collect
	/// gets failed popup 1, and a level with none gets popup 2.
	/// </summary>
	[Fact]
	public void GivingUp_ShowsTheLevelFailedPopup_WithTheScoreReachedAndTheYouFailedText()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			RunOut(game, 2);
			// The score is read before the popup opens, so its text can be compared exactly; the
			// trailing newline below stops a longer number from matching.
			long score = GameControll.instance.currentScore;
			string failed = game.Do("call " + Cam + " UIManager.ClosePopup " + OutOfMoves, "wait 2", "show");
			Assert.Contains("popups: UI/LevelFailed_PopUp1", failed);
			Assert.Contains("LevelFailed_PopUp1/Panel/LevelNo: Level 2", failed);
			Assert.Contains("LevelFailed_PopUp1/Panel/TargetText: You failed to reach 2000", failed);
			Assert.Contains("LevelFailed_PopUp1/Panel/TargetScore/Text: " + score + "\n", failed);
			Assert.Contains("LevelFailed_PopUp1/Panel/Goal1/Text: 0/2", failed);
		}
		// A level with no goals to collect gets the other popup.
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			RunOut(game, 6);
			string failed = game.Do("call " + Cam + " UIManager.ClosePopup " + OutOfMoves, "wait 2", "show");
			Assert.Contains("popups: UI/LevelFailed_PopUp2", failed);
			Assert.Contains("LevelFailed_PopUp2/Panel/TargetScore/Text: " + GameControll.instance.currentScore + "\n", failed);
			Assert.Contains("LevelFailed_PopUp2/Panel/GoalsText: You failed to reach 3000", failed);
			Assert.Contains("LevelFailed_PopUp2/Panel/YouFailed: You failed!", failed);
		}
	}

	#endregion

	#region The power-up purchase popup and the store

	/// <summary>The power-up buttons in play, in the popup's pack order (1 random, 2 hammer, 3 bomb).</summary>
	static readonly string[] PowerUpButton = { "Loader.FnSetRandomSixActive", "Loader.FnSetHammerActive", "Loader.FnSetBomberActive" };
	/// <summary>
	/// Pack and ItemId are indexed like PowerUpButton: entry i is the panel suffix and the store
	/// item id for the pack that button i asks to buy.
	/// </summary>
	static readonly string[] Pack = { "Rajini", "Sachin", "Salman" };
	static readonly string[] ItemId = { "rajnikanth_powerup", "sachin_powerup", "salmankhan_powerup" };

	/// <summary>None left of any power-up, so a press on its button opens the purchase popup.</summary>
	static void NoPowerUpsLeft()
	{
		// All three must be at zero so that whichever button is pressed opens the purchase popup.
		UserProfileData.Instance.rajnikanthPowerUpCount = 0;
		UserProfileData.Instance.sachinPowerUpCount = 0;
		UserProfileData.Instance.salmanKhanPowerUpCount = 0;
	}

	/// <summary>
	/// The counts come back in the same pack order as the arrays above, so Assert.Equal can compare
	/// them with literal arrays.
	/// </summary>
	static int[] Counts()
	{
		UserProfileData p = UserProfileData.Instance;
		return new[] { p.rajnikanthPowerUpCount, p.sachinPowerUpCount, p.salmanKhanPowerUpCount };
	}

	[Fact]
	public void PowerUpPopup_EachPackShowsTheRupeeFallbackPriceAndMultiplier_AndBuyingIsUnpaid()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(2);
			NoPowerUpsLeft();
			for (int i = 0; i < 3; i++)
			{
				string popup = game.Do("call " + Cam + " " + PowerUpButton[i], "wait 1", "show");
				Assert.Contains("popups: " + PowerUps, popup);
				// Only pack i's purchase and video groups are shown; the next pack's group,
				// checked on the line below, stays hidden.
				Assert.True(Active(PowerUps + "/Panel/PowerUp" + Pack[i]) && Active(PowerUps + "/Panel/VideoPowerUp" + Pack[i]), popup);
				Assert.False(Active(PowerUps + "/Panel/PowerUp" + Pack[(i + 1) % 3]));
				// The popup pauses play, and the cancelled purchase returns the game to play mode.
				Assert.Equal(GameModes.PAUSEMODE, GameControll.instance.CURRENTMODE);
				// The store reports no price, so the configured one shows, in rupees.
				Assert.Contains(PowerUps + "/Panel/Price: Rs. 10", popup);
				Assert.Contains(PowerUps + "/Panel/InappMultiplier: X 3", popup);
				Assert.Contains(PowerUps + "/Panel/VideoMultiplier: X 1", popup);
				string buy = game.Do("call " + Cam + " LevelIAPpurchasePopupLoader.BuyPowerUpPack", "wait 1");
				Assert.Contains("Store (stand-in): purchase of " + ItemId[i] + " not paid, cancelled", buy);
				Assert.Equal(new[] { 0, 0, 0 }, Counts());
				Assert.Equal(GameModes.PLAYMODE, GameControll.instance.CURRENTMODE);
				// After the popup closes, a tap on the board must leave it unchanged, because a
				// cancelled purchase arms no power-up.
				string before = Board.Rows();
				Assert.DoesNotContain("popups:", game.Do("call " + Cam + " UIManager.ClosePopup " + PowerUps, "wait 1", "tapcell 3 3", "wait 1", "show"));
				Assert.Equal(before, Board.Rows());	// nothing armed, nothing spent
			}
		}
	}

	/// <summary>
	/// A video credits the pack with its multiplier of 1, so the second count goes from 0 to 1 in
	/// memory, on screen and in the saved file.
	/// </summary>
	[Fact]
	public void PowerUpPopup_AVideoCreditsThePack_UpdatesItsCounter_AndSavesTheProfile()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(2);
			NoPowerUpsLeft();
			game.Do("call " + Cam + " Loader.FnSetHammerActive", "wait 1");
			string video = game.Do("call " + Cam + " LevelIAPpurchasePopupLoader.showVideoAds", "wait 6", "show");
			Assert.Contains("Rewarded video (stand-in): inappVideoAds", video);
			Assert.Contains("Toast: Power-ups added", video);
			Assert.DoesNotContain("popups:", video);
			Assert.Equal(new[] { 0, 1, 0 }, Counts());
			Assert.Contains("Sachin_/SachinCount/Text: 1\n", video);
			Assert.Equal(1, SavedProfile(device).sachinPowerUpCount);
		}
	}

	/// <summary>
	/// Completing the purchase of the third pack applies its multiplier of 3, taking its count from
	/// 0 to 3. A later purchase of extra moves on the same level then adds the configured 5.
	/// </summary>
	[Fact]
	public void CompletedPurchase_CreditsThePack_AndExtraMovesOrTimeAwardTheConfiguredAmount()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(2);
			NoPowerUpsLeft();
			game.Do("call " + Cam + " Loader.FnSetBomberActive", "wait 1");
			StoreInventory.CompletePurchaseForTest("salmankhan_powerup");
			string pack = game.Do("wait 0.1", "show");
			Assert.Contains("Toast: Power-ups added", pack);
			Assert.DoesNotContain("popups:", pack);
			Assert.Equal(new[] { 0, 0, 3 }, Counts());
			Assert.Contains("Salman_/SalmanCount/Text: 3\n", pack);
			Assert.Equal(3, SavedProfile(device).salmanKhanPowerUpCount);

			// The board printed with the pack toast is used to find a swap that spends the last
			// move and opens the out-of-moves popup.
			GameControll.instance.totalMoves = 1;
			game.Do(MatchingSwap(pack), "wait 4");
			StoreInventory.CompletePurchaseForTest("extra_moves");
			string moves = game.Do("wait 0.1", "show");
			Assert.Contains("Toast: Moves added", moves);
			Assert.DoesNotContain("popups:", moves);
			Assert.Contains("moves 5, score", moves);
		}
		// A fresh device and game run a Time level out, so the extra time purchase can be checked
		// on its own.
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			RunOut(game, 3);
			StoreInventory.CompletePurchaseForTest("extra_time");
			string time = game.Do("wait 0.1", "show");
			Assert.Contains("Toast: Time added", time);
			Assert.DoesNotContain("popups:", time);
			Assert.Contains("time 15, score", time);
		}
	}

	/// <summary>
	/// A second power-up press while the popup is open is ignored: the panel still shows the first
	/// pack, and buying still asks for its item.
	/// </summary>
	[Fact]
	public void PowerUpPopup_ARequestWhileItIsOpen_IsDropped()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(2);
			NoPowerUpsLeft();
			game.Do("call " + Cam + " Loader.FnSetHammerActive", "wait 1", "call " + Cam + " Loader.FnSetBomberActive", "wait 1");
			Assert.True(Active(PowerUps + "/Panel/PowerUpSachin"));
			Assert.False(Active(PowerUps + "/Panel/PowerUpSalman"));
			Assert.Contains("purchase of sachin_powerup", game.Do("call " + Cam + " LevelIAPpurchasePopupLoader.BuyPowerUpPack", "wait 1"));
		}
	}

	#endregion

	#region Replay, next level, back to the map or the level editor

	/// <summary>
	/// Replay from the failed popup leaves the play UI and reopens level 2's info popup on the map.
	/// Play on that popup restarts level 2 with its full 25 moves.
	/// </summary>
	[Fact]
	public void Replay_ReopensTheLevelsInfoPopupOnTheMap()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			RunOut(game, 2);
			game.Do("call " + Cam + " UIManager.ClosePopup " + OutOfMoves, "wait 2");
			// The button hides its popup and replays, as the map's play button does.
			string map = game.Do("call " + Cam + " UIManager.HidePopUp UI/LevelFailed_PopUp1/Panel", "call UI/LevelFailed_PopUp1/Panel/Replay UIManager.ReplayLevel", "wait 2", "show");
			Assert.False(Active("UI"));
			Assert.Contains("popups: " + TestGame.MapCanvas + "/LevelInfo_PopUp1\n", map);	// alone, on a first launch too
			Assert.Contains("LevelInfo_PopUp1/Panel/LevelNo: Level 2", map);
			Assert.Contains("LevelInfo_PopUp1/Panel/TargetScore/Text: 2000", map);
			// The popup is hidden first and then its Play button is called, in the same order as a
			// replay.
			string again = game.Do("call " + TestGame.MapCanvas + " UIManager.HidePopUp " + TestGame.MapCanvas + "/LevelInfo_PopUp1/Panel", "call " + TestGame.MapCanvas + "/LevelInfo_PopUp1/Panel/Play UIManager.StartGameplay", "wait 3", "show");
			Assert.DoesNotContain("popups:", again);
			Assert.Contains("board: level 2, moves 25,", again);
		}
	}

	/// <summary>
	/// Next level after level 23 opens level 24's info popup. After level 24, the last level, only
	/// a toast appears and the map stays up.
	/// </summary>
	[Fact]
	public void NextLevel_OpensTheNextLevelsInfoPopup_AndAfterTheLastLevelShowsTheMoreLevelsToast()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(23);
			string next = game.Do("call " + Cam + " UIManager.PlayNextLevel", "wait 2", "show");
			Assert.Contains("LevelInfo_PopUp2/Panel/LevelNo: Level 24", next);
			string popup = TestGame.MapCanvas + "/LevelInfo_PopUp2";
			Assert.Contains("board: level 24", game.Do("call " + TestGame.MapCanvas + " UIManager.HidePopUp " + popup + "/Panel", "call " + popup + "/Panel/Play UIManager.StartGameplay", "wait 3", "show"));
			string last = game.Do("call " + Cam + " UIManager.PlayNextLevel", "wait 2", "show");
			Assert.Contains("Toast: More levels coming soon!", last);
			Assert.True(Active(TestGame.MapCanvas));
			Assert.DoesNotContain("LevelInfo_PopUp", last);
		}
	}

	/// <summary>
	/// Going back to the map hides the play UI and leaves no board or popup; the level buttons are
	/// shown again.
	/// </summary>
	[Fact]
	public void BackToTheMap_ShowsTheMap()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(2);
			string map = game.Do("call " + Cam + " UIManager.LoadMapScene", "wait 1", "show");
			Assert.False(Active("UI"));
			Assert.Contains("Content/0/Level2/Text: 2", map);
			Assert.DoesNotContain("popups:", map);
			Assert.DoesNotContain("board:", map);
		}
	}

	/// <summary>
	/// The editor reads the level number from PlayerPrefs "LevelNo", so the value saved there must
	/// match the level that was being played.
	/// </summary>
	[Fact]
	public void BackToTheLevelEditor_SavesTheLevelNumber_AndLoadsTheEditor()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Play(4);
			string editor = game.Do("call " + Cam + " UIManager.backToLevelEditor", "wait 1", "show");
			Assert.Equal(4, PlayerPrefs.GetInt("LevelNo"));
			Assert.NotNull(GameObject.Find("MainCamera").GetComponent<LevelEditor>());
			Assert.Contains("Canvas/Servers/Staging/Text: Staging", editor);
			Assert.False(Active("LevelMap"));
		}
	}

	#endregion
}
