// Stand-in for the rewarded video ad network (not available here): shows nothing, lets VideoLength seconds of game
// time pass, then reports the video watched to the end. The caller runs Play with StartCoroutine.
using System;
using System.Collections;
using UnityEngine;

namespace Ads
{
	public static class RewardedVideoService
	{
		public static float VideoLength = 5f;

		public static IEnumerator Play(string zone, Action<bool> onFinished)
		{
			Debug.Log("Rewarded video (stand-in): " + zone);
			yield return new WaitForSeconds(VideoLength);
			onFinished(true);
		}
	}
}
