/*
 * Drives single scenes through TestGame on a fresh Device and checks their visible text, component
 * state or log. Each test opens its own Device and TestGame in using blocks, so both are disposed
 * before the next test starts. The commands given to game.Do (call, wait, tap, show) run in the
 * order given, and the text it returns is what the assertions search. List wraps the level
 * editor's city lookup, so one call yields the dump taken after the list is rebuilt.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level editor scene and the small scripts: TabbedMenuScript, GUITest and CoroutineTest.</summary>
public class EditorAndSmallScriptsTests
{
	/// <summary>
	/// Passes the city name as the argument to handleCityWiseLevelList on the Canvas object and
	/// waits one second. It then returns the show dump, in which each listed level appears as a
	/// Container/&lt;city&gt;&lt;index&gt;/Text line.
	/// </summary>
	static string List(TestGame game, string city)
	{
		return game.Do("call Canvas DynamicLevelListGeneration.handleCityWiseLevelList " + city, "wait 1", "show");
	}

	[Fact]
	public void LevelEditor_ListsACitysLevelsSorted_FromTheStagingOrProductionLists()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device, scene: "LevelEditor"))
		{
			game.Do("wait 1");
			// Sorted as text: "Level 13" before "Level 2".
			Assert.Contains("Container/PittsburghPA0/Text: Level 1\nCanvas/LevelList/Container/PittsburghPA1/Text: Level 13\nCanvas/LevelList/Container/PittsburghPA2/Text: Level 18\nCanvas/LevelList/Container/PittsburghPA3/Text: Level 2\n", List(game, "PittsburghPA"));
			// A city with no levels yields a dump with no Container entry at all.
			Assert.DoesNotContain("Container/", List(game, "Atlantis"));
			// Staging reads LevelManager's lists, production the editor's own.
			GameObject.Find("LevelManager").GetComponent<LevelManager>().LondonLevelDataList.Clear();
			Assert.Contains("Container/London3/Text: Level 6", List(game, "London"));
			game.Do("call Canvas/Servers/Staging UIManager.fnSetServerType x");
			// The chosen server is also stored in PlayerPrefs under the key Server.
			Assert.Equal("Staging", PlayerPrefs.GetString("Server"));
			Assert.DoesNotContain("Container/", List(game, "London"));
			game.Do("call Canvas/Servers/Production UIManager.fnSetServerType x");
			Assert.Contains("Container/London3/Text: Level 6", List(game, "London"));
		}
	}

	[Fact]
	public void TabbedMenu_ShowsTheHighlightWhileItsToggleIsOn()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device, scene: "TabbedMenu"))
		{
			game.Do("wait 0.1");
			TabbedMenuScript tab = GameObject.Find("Canvas/Tab1").GetComponent<TabbedMenuScript>();
			// Assert.Same compares references, so the Image must hold the very sprite that the
			// script's hilight field points to, and later its normal field.
			Assert.Same(tab.hilight, tab.targetSprite.GetComponent<Image>().sprite);
			tab.GetComponent<Toggle>().isOn = false;
			game.Do("wait 0.1");
			Assert.Same(tab.normal, tab.targetSprite.GetComponent<Image>().sprite);
		}
	}

	[Fact]
	public void GUITest_ShowsTheFourLabels_AndItsButtonsSwitchTheLanguage()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device, scene: "GUITest"))
		{
			// The four labels must appear one after another in this order, with their spacing
			// exactly as written.
			Assert.Contains("GUI:  Moves\nGUI:  Seconds\nGUI: Loading...\nGUI: Help\n", game.Do("wait 1", "show"));
			// The buttons sit at the top left, in GUI coordinates from the top: EN at 8-72, HI at 80-144.
			Assert.Contains("GUI: " + LocalizationManager.instance.GetWord("HI", "Map.HelpText"), game.Do("tap 50 1810", "wait 1", "show"));
			Assert.Contains("GUI: Help", game.Do("tap 50 1880", "wait 1", "show"));
		}
	}

	/// <summary>
	/// Each log entry names a coroutine step and the time it was reached, so the expected string
	/// fixes order and timing together. In CoroutineTest the Shoot lines never appear, and Move and
	/// FadeAndMove end at 5.02 instead of 6.
	/// </summary>
	[Theory]
	[InlineData("CoroutineTestOk", "FadeAndMove Start: 0|Fade Start: 0|Fade End: 2|FadeAndMove Middle: 2|Move Start: 2|Move Middle: 5|Shoot Start: 5|Shoot End: 6|Move End: 6|FadeAndMove End: 6")]
	[InlineData("CoroutineTest", "FadeAndMove Start: 0|Fade Start: 0|Fade End: 2|FadeAndMove Middle: 2|Move Start: 2|Move Middle: 5|Move End: 5.02|FadeAndMove End: 5.02")]
	public void CoroutineTest_PrintsTheTimesInOrder(string scene, string expected)
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device, scene: scene))
		{
			// Waiting 7 covers the latest logged time, 6.
			game.Do("wait 7");
			// The whole log is compared, so any extra or missing line fails the test.
			Assert.Equal(expected, string.Join("|", EngineHost.LogLines));
		}
	}
}
