/*
 * Launches the game on test devices against the game server and checks what is fetched, saved on
 * the device and shown, including runs with the server or the network down. A Device keeps its
 * files across the TestGame sessions opened on it, which lets a later launch see what an earlier
 * one saved. SavedProfile reads the stored profile back from the device. The save and download
 * tests go through the map's popups and UIManager calls, then look for the toast text in the
 * returned dump.
 */
using System.IO;
using Pathfinding.Serialization.JsonFx;
using Xunit;

/// <summary>Launch (level data, profile, posters) and saving or downloading progress by e-mail.</summary>
public class LaunchAndNetworkTests
{
	/// <summary>
	/// These are the paths of the save and download popups under the map canvas; in both, the
	/// e-mail field sits at Panel/EmailInput/Text.
	/// </summary>
	const string Save = TestGame.MapCanvas + "/SaveLevel_PopUp";
	const string Download = TestGame.MapCanvas + "/Download_PopUp";

	/// <summary>
	/// Reads userProfileData.json from the device's storage and parses it with JsonFx, so a check
	/// sees what was written to disk and not only what is in memory.
	/// </summary>
	static UserProfileData SavedProfile(Device device)
	{
		return JsonReader.Deserialize<UserProfileData>(File.ReadAllText(device.File("userProfileData.json")));
	}

	[Fact]
	public void Launch_FetchesAndSavesLevelData_CreatesProfileFromConfigDefaults_AndDownloadsPosters()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			// Right after start only the Loading text shows; the Tap Here text must be there after
			// the three-second wait.
			Assert.Contains("LobbyCanvas/Loading: Loading", game.Do("show"));
			Assert.Contains("TapHere/Text: Tap Here", game.Do("wait 3", "show"));
			Assert.True(File.Exists(device.File("levelDataConfig.json")));
			// A fresh device has no profile, so this count of 3 must come from the defaults in the
			// fetched config.
			Assert.Equal(3, SavedProfile(device).sachinPowerUpCount);
			Assert.True(File.Exists(device.File("Poster 4")));
			// The tap is made by calling StartLevelMapScene directly, and the first map visit is
			// expected to open the language selection popup.
			string map = game.Do("call LobbyCanvas/TapHere UIManager.StartLevelMapScene", "wait 1", "show");
			Assert.Contains("Content/1/Level7/Text: 7", map);
			Assert.Contains("popups: " + TestGame.MapCanvas + "/LanguageSelectionPopup", map);
		}
	}

	/// <summary>
	/// The three sessions share one device and must run in this order. The first, with no saved
	/// copy and the server down, never leaves loading; the online launch then saves the copy; the
	/// last, with both server and network down, still reaches Tap Here and the map using that copy.
	/// </summary>
	[Fact]
	public void Launch_WithServerDown_ReadsTheSavedCopy_OrStaysLoadingWithoutOne()
	{
		using (Device device = new Device())
		{
			using (TestGame first = new TestGame(device, serverUp: false))
				Assert.DoesNotContain("Tap Here", first.Do("wait 3", "show"));
			using (TestGame online = new TestGame(device))
				online.Do("wait 3");
			using (TestGame offline = new TestGame(device, serverUp: false, networkUp: false))
			{
				Assert.Contains("Tap Here", offline.Do("wait 3", "show"));
				// The output of ToMap is joined with a fresh dump, so the Level2 label is found in
				// whichever of the two holds it.
				Assert.Contains("Level2/Text: 2", offline.ToMap() + offline.Do("show"));
			}
		}
	}

	[Fact]
	public void Posters_AreSavedOnTheDevice_AndTakenFromItOnTheNextLaunch()
	{
		using (Device device = new Device())
		{
			using (TestGame first = new TestGame(device))
				first.Do("wait 3");
			// The saved poster is made two pixels wide: the next launch must show the saved file.
			byte[] png = File.ReadAllBytes(device.File("Poster 4"));
			png[19] = 2;
			File.WriteAllBytes(device.File("Poster 4"), png);
			using (TestGame second = new TestGame(device))
			{
				second.Do("wait 3");
				PostersDownloadHandler posters = UnityEngine.GameObject.Find("PostersDownloadHandler").GetComponent<PostersDownloadHandler>();
				// Poster 4 must carry the edited width of 2, while poster 5, left untouched, keeps
				// width 1.
				Assert.Equal(2, posters.postersSpriteDict["4"].texture.width);
				Assert.Equal(1, posters.postersSpriteDict["5"].texture.width);
			}
		}
	}

	[Fact]
	public void SaveOnOneDevice_DownloadOnAnother_ReplacesTheProfile()
	{
		// The second device is launched against the first one's server (server: first), so only
		// that server can carry the profile from one device to the other.
		using (Device first = new Device())
		using (Device second = new Device())
		{
			using (TestGame game = new TestGame(first))
			{
				game.ToMap();
				// The count is set in memory just before saving, so a 7 on the second device can
				// only have come through the server.
				UserProfileData.Instance.sachinPowerUpCount = 7;
				game.Do("call " + TestGame.MapCanvas + " UIManager.OpenAnotherPopup " + Save, "wait 1",
					"type " + Save + "/Panel/EmailInput/Text player+k@example.com",
					"call " + TestGame.MapCanvas + " UIManager.SendUserScores " + Save + "/Panel/EmailInput/Text", "wait 2");
				// Exactly one file in the server's folder means the save created one profile
				// entry.
				Assert.Single(Directory.GetFiles(first.ServerPath));
			}
			using (TestGame game = new TestGame(second, server: first))
			{
				game.ToMap();
				// Opens the download popup, types the e-mail, calls DownloadScoreFromServer on
				// that field and waits two seconds. It returns the dump, which holds any toast.
				string Fetch(string email)
				{
					return game.Do("call " + TestGame.MapCanvas + " UIManager.OpenAnotherPopup " + Download, "wait 1",
						"type " + Download + "/Panel/EmailInput/Text " + email,
						"call " + TestGame.MapCanvas + " UIManager.DownloadScoreFromServer " + Download + "/Panel/EmailInput/Text", "wait 2");
				}
				// Another e-mail that differs only in '+' or '_' has no profile of its own.
				Assert.Contains("Toast: No data found", Fetch("player_k@example.com"));
				Assert.Contains("Toast: Your data was downloaded", Fetch("player+k@example.com"));
				// The download also writes the profile to the second device's file, which now
				// holds the 7 set on the first device.
				Assert.Equal(7, SavedProfile(second).sachinPowerUpCount);
			}
		}
	}

	[Fact]
	public void SaveAndDownload_ErrorAnswers()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			// Runs the same steps for either popup; method names the UIManager call that submits
			// the typed e-mail.
			string Send(string popup, string method, string email)
			{
				return game.Do("call " + TestGame.MapCanvas + " UIManager.OpenAnotherPopup " + popup, "wait 1", "type " + popup + "/Panel/EmailInput/Text " + email,
					"call " + TestGame.MapCanvas + " UIManager." + method + " " + popup + "/Panel/EmailInput/Text", "wait 2");
			}
			// An empty address and a malformed one both get the same toast.
			Assert.Contains("Toast: Please enter a valid email", Send(Save, "SendUserScores", ""));
			Assert.Contains("Toast: Please enter a valid email", Send(Save, "SendUserScores", "not-an-email"));
			// A well-formed address with no saved profile gets No data found.
			Assert.Contains("Toast: No data found", Send(Download, "DownloadScoreFromServer", "nobody@example.com"));
			// Stopping the server in the middle of the session turns the same request into a toast
			// that starts with Server.
			game.Session.Server.Stop();
			Assert.Contains("Toast: Server", Send(Download, "DownloadScoreFromServer", "nobody@example.com"));
		}
		// On a second device with the network down, saving gives No internet, checked after a
		// longer four-second wait.
		using (Device device = new Device())
		using (TestGame game = new TestGame(device, networkUp: false))
		{
			game.ToMap();
			Assert.Contains("Toast: No internet", game.Do("call " + TestGame.MapCanvas + " UIManager.OpenAnotherPopup " + Save, "wait 1", "type " + Save + "/Panel/EmailInput/Text a@example.com", "call " + TestGame.MapCanvas + " UIManager.SendUserScores " + Save + "/Panel/EmailInput/Text", "wait 4"));
		}
	}
}
