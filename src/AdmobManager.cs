using UnityEngine;

/// <summary>
/// Shows the interstitial ad.
/// </summary>
public class AdmobManager : MonoBehaviour
{
	string interstitialAdUnitId = "interstitial-ad-unit";

	public void showAd()
	{
		Ads.InterstitialAdService.Show(interstitialAdUnitId);
	}
}
