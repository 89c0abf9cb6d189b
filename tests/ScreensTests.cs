/*
 * Checks the level map and the shared UI pieces by driving a TestGame with text commands and
 * reading its printed state, scene objects found by path, PlayerPrefs and AudioSource play
 * records. Swipes are given as screen coordinates. Left and Right differ only in direction, and
 * each is long enough to move exactly one screen. The map tests read the printed scrollbar value,
 * which steps by 0.25 across five screens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level map, the level info popup, the settings panel, language and toasts.</summary>
public class ScreensTests
{
	const string Canvas = TestGame.MapCanvas;
	/// <summary>
	/// A drag from x 800 to x 200 at a fixed height moves the content one screen forward; Right is
	/// the same drag reversed.
	/// </summary>
	const string Left = "swipe 800 1000 200 1000";
	const string Right = "swipe 200 1000 800 1000";

	[Fact]
	public void Map_SwipesMoveOneScreen_StopAtTheEnds_AndAShortSwipeEasesBack()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			// One screen forward moves the scrollbar from 0 to 0.25. Four more Left swipes reach 1
			// and a fifth is absorbed at the end.
			Assert.Contains("scrollbar 0.25", game.Do(Left, "wait 1", "show"));
			// Four screens of levels, then the poster screen made from the map's screen prefab.
			Assert.Contains("scrollbar 1\n", game.Do(Left, "wait 1", Left, "wait 1", Left, "wait 1", Left, "wait 1", "show"));
			// The last screen holds no buttons, so no level can be picked there.
			Assert.Empty(GameObject.Find(Canvas + "/ScrollView/Content/4").GetComponentsInChildren<Button>());
			// A 40-pixel drag is too short to change screens, so the view eases back to 1; the
			// newline makes sure the value is exactly 1.
			Assert.Contains("scrollbar 1\n", game.Do("swipe 500 1000 540 1000", "wait 1", "show"));
			Assert.Contains("scrollbar 0.75", game.Do(Right, "wait 1", "show"));
			Assert.Contains("scrollbar 0\n", game.Do(Right, "wait 1", Right, "wait 1", Right, "wait 1", Right, "wait 1", "show"));
			// Back on the first screen of a first launch, the tutorial panel shows.
			Assert.True(TestGame.GameObjectActive(Canvas + "/TutorialPanel"));
		}
	}

	[Fact]
	public void Map_OpensOnTheScreenOfTheLastLevelPlayed()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			// Launch is given time to finish before lastPlayedLevel is set, so ToMap reads 8 and
			// opens on the second screen, at 0.25.
			game.Do("wait 3");
			UserProfileData.Instance.lastPlayedLevel = 8;
			Assert.Contains("scrollbar 0.25", game.ToMap() + game.Do("show"));
		}
	}

	[Fact]
	public void LevelInfoPopup_ShowsLevelMovesOrTimeTargetAndGoals()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			string moves = game.PickLevel(2) + game.Do("show");
			Assert.Contains("LevelInfo_PopUp1/Panel/LevelNo: Level 2", moves);
			Assert.Contains("LevelInfo_PopUp1/Panel/ClassValue: 25", moves);
			Assert.Matches(@"LevelInfo_PopUp1/Panel/ClassType: +Moves", moves);
			Assert.Contains("LevelInfo_PopUp1/Panel/TargetScore/Text: 2000", moves);
			Assert.Contains("LevelInfo_PopUp1/Panel/Goal1/Text: 2", moves);
			// A popup already open ignores another pick.
			Assert.DoesNotContain("Level 3", game.PickLevel(3) + game.Do("show"));
			// Once the first popup is closed, the pick works. Level 3 is a Time level, so it shows
			// Seconds and a second goal.
			string time = game.Do("call " + Canvas + " UIManager.ClosePopup " + Canvas + "/LevelInfo_PopUp1", "wait 1") + game.PickLevel(3) + game.Do("show");
			Assert.Matches(@"LevelInfo_PopUp1/Panel/ClassType: +Seconds", time);
			Assert.Contains("LevelInfo_PopUp1/Panel/Goal2/Text: 2", time);
		}
	}

	/// <summary>
	/// Opening the panel reveals its elements one after another over time, and a second press
	/// during that animation is refused. Closing removes them in reverse, Exit first, and the
	/// toggle becomes interactable again when the panel is gone.
	/// </summary>
	[Fact]
	public void SettingsPanel_OpensElementsInTurn_ClosesThemInReverse_AndItsToggleComesBack()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			string toggle = "call " + Canvas + "/SettingsButton UIManager.SettingsPanel " + Canvas + "/SettingsButton";
			Assert.Contains("SettingsPanel: open Help, Info\n", game.Do(toggle, "wait 0.1", "show"));
			Assert.Contains("is not interactable", game.Do(toggle));
			Assert.Contains("SettingsPanel: open Help, Info, Facebook, Twitter, Exit", game.Do("wait 1", "show"));
			Assert.Contains("SettingsPanel: open Help, Info, Facebook, Twitter\n", game.Do(toggle, "wait 0.1", "show"));
			Assert.DoesNotContain("SettingsPanel", game.Do("wait 1", "show"));
			Assert.True(GameObject.Find(Canvas + "/SettingsButton").GetComponent<Toggle>().interactable);
		}
	}

	[Fact]
	public void PlaySettings_OpenInEveryLevelPlayed_AndVolumeTurnsTheSoundOffAndOn()
	{
		using (Device device = new Device())
		using (TestGame game = Board.Start(device, 2))
		{
			string toggle = "call UI/SettingsPanel/Settings_Button UIManager.SettingsPanel UI/SettingsPanel/Settings_Button";
			string volume = "call UI/SettingsPanel/Volume AudioHandler.ToggleSound";
			Assert.Contains("UI/SettingsPanel: open Volume, Music, Exit", game.Do(toggle, "wait 1", "show"));
			game.Do(volume, toggle, "wait 1");
			// The sound setting is stored as the string "false" or "true", not as an int.
			Assert.Equal("false", PlayerPrefs.GetString("isSoundOn"));
			Assert.DoesNotContain("UI/SettingsPanel", game.Do("show"));
			// Replacing the first row of the dead board lets a single swipe make three in a row,
			// so a match is sure to play its sound if sound is on.
			string[] threeInARow = Board.Dead.Skip(1).Prepend("2 2 1 2 5 1 2x").ToArray();
			AudioSource matches = Board.Gc.GetComponent<AudioSource>();
			matches.Played.Clear();
			Board.Arrange(0, threeInARow);
			Board.Swipe(game, 3, 0, 2, 0);
			// The move was spent, 25 to 24, yet no match sound played.
			Assert.Equal(24, Board.Gc.totalMoves);
			Assert.Empty(matches.Played);

			game.Do("call \"UI/Main Camera\" UIManager.LoadMapScene", "wait 1");
			// Level 2's button clicked while the sound was on; level 3's clicks with it off.
			Assert.Single(GameObject.Find(TestGame.LevelButton(2)).GetComponent<AudioSource>().Played);
			AudioSource click = GameObject.Find(TestGame.LevelButton(3)).GetComponent<AudioSource>();
			game.Play(3);
			Assert.Empty(click.Played);
			// The next level's play screen shows its settings toggle again.
			Assert.True(TestGame.GameObjectActive("UI/SettingsPanel/Settings_Button"));
			Assert.Contains("UI/SettingsPanel: open Volume, Music, Exit", game.Do(toggle, "wait 1", "show"));
			game.Do(volume);
			Assert.Equal("true", PlayerPrefs.GetString("isSoundOn"));
			matches = Board.Gc.GetComponent<AudioSource>();
			Board.Arrange(0, threeInARow);
			Board.Swipe(game, 3, 0, 2, 0);
			Assert.NotEmpty(matches.Played);
		}
	}

	[Fact]
	public void Language_SwitchesToHindiWithTheVowelSignMoved_AndBack()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			LocalizationManager words = LocalizationManager.instance;
			string english = words.hindiTxt.text;
			Sprite englishPlay = words.play.sprite;
			game.Do("call LocalizationManager LocalizationManager.SetLang HI", "wait 1");
			string hindi = words.GetWord("HI", "Hindi");
			// The sign has to sit after at least one character, the consonant it belongs to, for
			// the reordering below to apply.
			int sign = hindi.IndexOf('\u093F');
			Assert.True(sign > 0);
			// The sign stands after its consonant in the file and before it on screen.
			Assert.Equal(hindi.Substring(0, sign - 1) + "\u093F" + hindi[sign - 1] + hindi.Substring(sign + 1), words.hindiTxt.text);
			// Switching to Hindi also changes the play button to the second sprite; switching back
			// restores the earlier sprite.
			Assert.Same(words.playsp[1], words.play.sprite);
			game.Do("call LocalizationManager LocalizationManager.SetLang EN", "wait 1");
			Assert.Equal(english, words.hindiTxt.text);
			Assert.Same(englishPlay, words.play.sprite);
		}
	}

	[Fact]
	public void Toast_ShowsItsWordInTheCurrentLanguage_AndHidesAfterTwoSeconds()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			game.Do("call LocalizationManager LocalizationManager.SetLang HI", "wait 1");
			ToastMessageHandler toast = GameObject.Find("ToastMessageHandler").GetComponent<ToastMessageHandler>();
			// The toast text is looked up in the current language, and the panel is still shown at
			// 1.9 seconds and gone by 2.1.
			toast.SetToastMessage("Toast.NoInternet");
			Assert.Equal(LocalizationManager.instance.GetWord("HI", "Toast.NoInternet"), toast.toastMessage.text);
			game.Do("wait 1.9");
			Assert.True(toast.toastPanel.activeSelf);
			game.Do("wait 0.2");
			Assert.False(toast.toastPanel.activeSelf);
		}
	}
}
