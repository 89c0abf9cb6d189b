using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Plays rewarded videos and hands out the configured reward when one is watched to the end:
/// power-ups for "inappVideoAds", moves for "movesVideoAds", time for "timeVideoAds".
/// </summary>
public class VideoAdsManager : MonoBehaviour
{
	public static event Action<int> OnMovesTimeAwardEvent;
	public static event Action<int> OnPowerUpAwardEvent;

	/// <summary>
	/// postPopup asks for a note of the reward after the video, as the ad network shows one.
	/// </summary>
	public void showVideoAds(bool postPopup, string zone)
	{
		StartCoroutine(Ads.RewardedVideoService.Play(zone, finished => HandleVideoFinished(finished, postPopup, zone)));
	}

	void HandleVideoFinished(bool finished, bool postPopup, string zone)
	{
		// A video closed before its end earns nothing.
		if (!finished)
		{
			Debug.Log("Video not finished : " + zone);
			return;
		}

		int reward = 0;
		switch (zone)
		{
		case "inappVideoAds":
			reward = ConfigData.Instance.videoAds.videoAdsPowerUpReward;
			if (OnPowerUpAwardEvent != null)
			{
				OnPowerUpAwardEvent(reward);
			}
			break;
		case "movesVideoAds":
			reward = ConfigData.Instance.videoAds.videoAdsNumOfMovesReward;
			if (OnMovesTimeAwardEvent != null)
			{
				OnMovesTimeAwardEvent(reward);
			}
			break;
		case "timeVideoAds":
			reward = ConfigData.Instance.videoAds.videoAdsTimeDurationReward;
			if (OnMovesTimeAwardEvent != null)
			{
				OnMovesTimeAwardEvent(reward);
			}
			break;
		default:
			Debug.LogError("Unknown video zone : " + zone);
			return;
		}

		if (postPopup)
		{
			Debug.Log("Video reward : " + reward + " (" + zone + ")");
		}
	}
}
