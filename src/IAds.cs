/*
 * Declares an ad provider contract covering setup, event handler wiring, interstitial display, and
 * showing or hiding banners.
 */
using UnityEngine;

public interface IAds
{
	void Init ();
	void InitEventHandlers();	
	void ShowInterstitialAds ();
	void ShowBannerAds ();
	void HideBannerAds();
	
}
