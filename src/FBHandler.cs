using UnityEngine;

/// <summary>
/// Shares the game's page on Facebook and Twitter.
/// </summary>
public class FBHandler : MonoBehaviour
{
	string gameLink = "https://gamestudio.example/game";
	string shareText = "Come and match with me in this puzzle game!";

	public void ShareToFB()
	{
		Share.ShareService.ShareLink(gameLink, shareText);
	}

	public void Tweet()
	{
		Share.ShareService.Tweet(shareText, gameLink);
	}
}
