// Stand-in for the interstitial ad network (AdMob can't be had here): shows nothing and logs the ad unit it would show.
using UnityEngine;

namespace Ads
{
	public static class InterstitialAdService
	{
		public static void Show(string adUnitId)
		{
			Debug.Log("Interstitial ad (stand-in): " + adUnitId);
		}
	}
}
