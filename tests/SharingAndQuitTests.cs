/*
 * Checks that outward actions (share, tweet, support mail, the interstitial ad and the info tap)
 * each produce their expected output line, and that quitting saves the profile. The quit test
 * reads userProfileData.json from the device after the first game is disposed, then starts a new
 * TestGame on the same Device to show the saved count is loaded back.
 */
using System;
using System.IO;
using Pathfinding.Serialization.JsonFx;
using Xunit;

/// <summary>Share, tweet, support mail, the interstitial ad, the info tap, and quitting.</summary>
public class SharingAndQuitTests
{
	[Fact]
	public void ShareTweetMailAdAndInfo_GoOutThroughTheirServices()
	{
		using (Device device = new Device())
		using (TestGame game = new TestGame(device))
		{
			game.ToMap();
			Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=", game.Do("call FBHandler FBHandler.ShareToFB"));
			Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=", game.Do("call FBHandler FBHandler.Tweet"));
			string mail = game.Do("call " + TestGame.MapCanvas + " UIManager.SendMail", "wait 1");
			// Only the first OpenURL line is kept and unescaped, so the mail body fields can be
			// matched as plain text.
			mail = Uri.UnescapeDataString(mail.Substring(mail.IndexOf("OpenURL: ")).Split('\n')[0]);
			Assert.StartsWith("OpenURL: mailto:support@gamestudio.example?subject=Support mail", mail);
			Assert.Contains("DeviceID            : device-0001", mail);
			Assert.Contains("PowerUpCount2       : 3", mail);
			Assert.Contains("Interstitial ad (stand-in)", game.Do("call " + TestGame.MapCanvas + " UIManager.ShowInterstitialAds"));
			Assert.Contains("Flurry: Info_Button_Tap {DeviceID=device-0001}", game.Do("call " + TestGame.MapCanvas + " UIManager.TrackInfoButtonClicked"));
		}
	}

	[Fact]
	public void Quit_SavesTheProfile_AndTheNextLaunchFindsIt()
	{
		using (Device device = new Device())
		{
			using (TestGame game = new TestGame(device))
			{
				game.ToMap();
				UserProfileData.Instance.rajnikanthPowerUpCount = 9;
				game.Do("quit");
				Assert.True(game.Session.QuitRequested);
			}
			// The file is read after the first game is disposed, so it holds what the quit saved.
			Assert.Equal(9, JsonReader.Deserialize<UserProfileData>(File.ReadAllText(device.File("userProfileData.json"))).rajnikanthPowerUpCount);
			using (TestGame game = new TestGame(device))
			{
				// Three seconds lets the new launch load the profile before the count is read.
				game.Do("wait 3");
				Assert.Equal(9, UserProfileData.Instance.rajnikanthPowerUpCount);
			}
		}
	}
}
