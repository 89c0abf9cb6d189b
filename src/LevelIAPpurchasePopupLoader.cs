/*
 * Shows a popup that offers one power-up type either as a store purchase or as a rewarded video,
 * then credits what the player earns to the user profile. While enabled it listens to three
 * events. A UI request opens the popup after a short delay and shows the image pair, price and
 * reward for the requested type. A finished purchase or a video award adds power-ups, refreshes
 * the three tagged count labels and saves the profile. The active powerUpImages entry records the
 * current selection, and PowerUpPack and HandleOnPowerUpAwardEvent read it, so HandleIAPopup must
 * have run first.
 */
using System;	
using UnityEngine;	
using System.Collections.Generic;	
using System.Collections;	
using UnityEngine.UI;

/// <summary>
/// Level IA ppurchase popup loader.
/// </summary>
public class LevelIAPpurchasePopupLoader : MonoBehaviour
{
	
	/// <summary>
	/// Root of the popup. Its activeSelf also tells HandleIAPopup whether the popup is already
	/// open.
	/// </summary>
	public GameObject levelPopup;	
	/// <summary>
	/// One entry per power-up type, toggled by HandleIAPopup. PowerUpPack and
	/// HandleOnPowerUpAwardEvent read indexes 0 to 2, so three entries are needed.
	/// </summary>
	public GameObject[] powerUpImages;
	/// <summary>
	/// Toggled with the same index as powerUpImages, for the video-offer side of the popup.
	/// </summary>
	public GameObject[] videoAdsPowerUpimages;
	/// <summary>
	/// Set once in OnEnable from the config reward and not changed per type.
	/// </summary>
	public Text videoAdsMultiplier;
	/// <summary>
	/// Both this and inappPrice are rewritten for each type in HandleIAPopup.
	/// </summary>
	public Text inappMultiplier;
	public Text inappPrice;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable ()
	{
		// Each += here has a matching -= in OnDisable. These are events on the types themselves,
		// so without the removal a disabled or destroyed loader would still receive them.
		UIManager.OnIAPpurchasePowerUpsEvent += HandleOnIAPpurchasePowerUpsEvent;
		SoomlaManager.OnPurchaseSuccessfullyCompletedEvent += HandleOnPurchaseSuccessfullyCompletedEvent;
		VideoAdsManager.OnPowerUpAwardEvent += HandleOnPowerUpAwardEvent;
		Debug.LogError ("Rajni : " + UserProfileData.Instance.rajnikanthPowerUpCount);
		// The labels are looked up by tag on every refresh, so objects with these three tags must
		// exist in the scene or the GetComponent call throws.
		GameObject.FindWithTag ("Rajini").GetComponent<Text> ().text = "" + UserProfileData.Instance.rajnikanthPowerUpCount;
		GameObject.FindWithTag ("Sachin").GetComponent<Text> ().text = "" + UserProfileData.Instance.sachinPowerUpCount;
		GameObject.FindWithTag ("Salman").GetComponent<Text> ().text = "" + UserProfileData.Instance.salmanKhanPowerUpCount;
		videoAdsMultiplier.text = "X " + ConfigData.Instance.videoAds.videoAdsPowerUpReward;
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>	
	private void OnDisable ()
	{
		UIManager.OnIAPpurchasePowerUpsEvent -= HandleOnIAPpurchasePowerUpsEvent;
		SoomlaManager.OnPurchaseSuccessfullyCompletedEvent -= HandleOnPurchaseSuccessfullyCompletedEvent;
		VideoAdsManager.OnPowerUpAwardEvent -= HandleOnPowerUpAwardEvent;
	}
	
	/// <summary>
	/// Handles the on purchase successfully completed event.
	/// </summary>
	/// <param name="itemId">Item id.</param>
	private void HandleOnPurchaseSuccessfullyCompletedEvent (string itemId)
	{
		// The popup closes whatever the id is. An unknown id credits nothing, but the labels are
		// still refreshed and the profile is still saved.
		levelPopup.SetActive (false);
		// Each known store item id adds that item's configured in-app reward to its own counter.
		if (itemId.Equals ("rajnikanth_powerup")) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.PowerUpsAdded");
			UserProfileData.Instance.rajnikanthPowerUpCount += ConfigData.Instance.inAppPurchase.inAppRajniPowerUpReward;
		} else if (itemId.Equals ("sachin_powerup")) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.PowerUpsAdded");
			UserProfileData.Instance.sachinPowerUpCount += ConfigData.Instance.inAppPurchase.inAppSachinPowerUpReward;
		} else if (itemId.Equals ("salmankhan_powerup")) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.PowerUpsAdded");
			UserProfileData.Instance.salmanKhanPowerUpCount += ConfigData.Instance.inAppPurchase.inAppSalmanPowerUpReward;
		}
		GameObject.FindWithTag ("Rajini").GetComponent<Text> ().text = "" + UserProfileData.Instance.rajnikanthPowerUpCount;
		GameObject.FindWithTag ("Sachin").GetComponent<Text> ().text = "" + UserProfileData.Instance.sachinPowerUpCount;
		GameObject.FindWithTag ("Salman").GetComponent<Text> ().text = "" + UserProfileData.Instance.salmanKhanPowerUpCount;
		// The profile is saved after the counters change so the new totals are written out.
		GameObject.Find ("FileManager").GetComponent<FileManager> ().saveUserProfileDataToSDCard ();
	}
	
	/// <summary>
	/// Handles the on IAP purchase power ups event.
	/// </summary>
	/// <param name="powerUpType">Power up type.</param>
	private void HandleOnIAPpurchasePowerUpsEvent (int powerUpType)
	{
		Debug.LogError ("Inside Handle On Level Popup SelectionEvent OBJ ::: " + powerUpType);
		// The event only starts the coroutine, so the popup appears after the delay in
		// HandleIAPopup, not at once.
		StartCoroutine (HandleIAPopup (powerUpType));
	}
	
	/// <summary>
	/// Handles the IAL popup event.
	/// </summary>
	/// <param name="powerUpType">Power up type.</param>
	private IEnumerator HandleIAPopup (int powerUpType)
	{
		// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the popup would never
		// open.
		yield return new WaitForSeconds (0.333f);
		// A request that arrives while the popup is already open is dropped, and images, price and
		// multiplier keep their earlier values.
		if (!levelPopup.activeSelf) {
			levelPopup.SetActive (true);
			levelPopup.GetComponentInChildren<Animator> ().SetTrigger ("Show");
			for (int i = 0; i < powerUpImages.Length; i++) {
				// powerUpType runs from 1 to 3 while the arrays start at 0, so powerUpType 2 shows entry 1. Any
				// other powerUpType hides every entry, and PowerUpPack and HandleOnPowerUpAwardEvent then
				// credit nothing.
				if (i == powerUpType - 1) {
					powerUpImages [i].SetActive (true);
				} else {
					powerUpImages [i].SetActive (false);
				}
			}
			for (int i = 0; i < videoAdsPowerUpimages.Length; i++) {
				if (i == powerUpType - 1) {
					videoAdsPowerUpimages [i].SetActive (true);
				} else {
					videoAdsPowerUpimages [i].SetActive (false);
				}
			}

			// These `as` casts give null for an item that is not a market purchase, and the member
			// access that follows would then throw and end the coroutine before the price is
			// shown.
			Debug.LogError ("Soomla - Rajni  MarketPrice&Currency : " + (IAPAssets.RAJNI_POWERUP.PurchaseType as Soomla.Store.PurchaseWithMarket).MarketItem.MarketPriceAndCurrency);
			Debug.LogError ("Soomla - Sachin MarketPrice&Currency : " + (IAPAssets.SACHIN_POWERUP.PurchaseType as Soomla.Store.PurchaseWithMarket).MarketItem.MarketPriceAndCurrency);
			Debug.LogError ("Soomla - Salman MarketPrice&Currency : " + (IAPAssets.SALMAN_POWERUP.PurchaseType as Soomla.Store.PurchaseWithMarket).MarketItem.MarketPriceAndCurrency);
			// The three branches share one shape: log the tap to analytics, pick the price and
			// show the reward. A powerUpType matching none of them leaves the price and multiplier
			// texts as they were.
			if (powerUpType == (int)Constants.PowerUpType.RANDOM) {
				// Analytics sits in try/catch so that a failure there, such as a level name with
				// no second word, only logs a stack trace and the price is still shown.
				try {
					Dictionary<String,String> flurryDict = new Dictionary<string, string> ();
					flurryDict.Add ("DeviceID", SystemInfo.deviceUniqueIdentifier);
					// Split with an empty separator array splits on whitespace, so index 1 is the
					// second word of levelName.
					flurryDict.Add ("Level", LevelData.Instance.levelName.Split (new char[]{}) [1]);	
					flurryDict.Add ("Power_Up", "Anna Cool");
					FlurryAgent.Instance.logEvent ("Powerup_Purchase_Taps", flurryDict);
				} catch (Exception e) {
					Debug.LogError (e.StackTrace.ToString ());
				}
				// The store-reported price is preferred. A null or empty value falls back to the
				// configured price with a fixed prefix, so a configured price of 30 shows as that
				// prefix followed by 30.
				string price = GameObject.Find ("SoomlaManager").GetComponent<SoomlaManager> ().inappItemsPriceList [IAPAssets.RAJNI_POWERUP.ItemId];
				if (string.IsNullOrEmpty (price)) {
					price = "Rs. " + ConfigData.Instance.inAppPurchase.inAppRajniPowerUpPrice;
				}
				inappPrice.text = price;
				// A configured reward of 5 shows as "X 5".
				inappMultiplier.text = "X " + ConfigData.Instance.inAppPurchase.inAppRajniPowerUpReward;
			} else if (powerUpType == (int)Constants.PowerUpType.HAMMER) {
				try {
					Dictionary<String,String> flurryDict = new Dictionary<string, string> ();
					flurryDict.Add ("DeviceID", SystemInfo.deviceUniqueIdentifier);
					flurryDict.Add ("Level", LevelData.Instance.levelName.Split (new char[]{}) [1]);	
					flurryDict.Add ("Power_Up", "Smash It");
					FlurryAgent.Instance.logEvent ("Powerup_Purchase_Taps", flurryDict);
				} catch (Exception e) {
					Debug.LogError (e.StackTrace.ToString ());
				}
				string price = GameObject.Find ("SoomlaManager").GetComponent<SoomlaManager> ().inappItemsPriceList [IAPAssets.SACHIN_POWERUP.ItemId];
				if (string.IsNullOrEmpty (price)) {
					price = "Rs. " + ConfigData.Instance.inAppPurchase.inAppSachinPowerUpPrice;
				}
				inappPrice.text = price;
				inappMultiplier.text = "X " + ConfigData.Instance.inAppPurchase.inAppSachinPowerUpReward;
			} else if (powerUpType == (int)Constants.PowerUpType.BOMB) {
				try {
					Dictionary<String,String> flurryDict = new Dictionary<string, string> ();
					flurryDict.Add ("DeviceID", SystemInfo.deviceUniqueIdentifier);
					flurryDict.Add ("Level", LevelData.Instance.levelName.Split (new char[]{}) [1]);	
					flurryDict.Add ("Power_Up", "Boomtastic");
					FlurryAgent.Instance.logEvent ("Powerup_Purchase_Taps", flurryDict);
				} catch (Exception e) {
					Debug.LogError (e.StackTrace.ToString ());
				}
				string price = GameObject.Find ("SoomlaManager").GetComponent<SoomlaManager> ().inappItemsPriceList [IAPAssets.SALMAN_POWERUP.ItemId];
				if (string.IsNullOrEmpty (price)) {
					price = "Rs. " + ConfigData.Instance.inAppPurchase.inAppSalmanPowerUpPrice;
				}
				inappPrice.text = price;
				inappMultiplier.text = "X " + ConfigData.Instance.inAppPurchase.inAppSalmanPowerUpReward;
			}
		}
	}
	
	
	/// <summary>
	/// Buys the power up pack.
	/// </summary>
	public void BuyPowerUpPack ()
	{
		// Button entry point. The purchase itself starts after the same short delay the popup
		// uses.
		StartCoroutine (PowerUpPack ());
	}
	
	/// <summary>
	/// Powers up pack.
	/// </summary>
	private IEnumerator PowerUpPack ()
	{
		yield return new WaitForSeconds (0.333f);
		// The images are checked in order 0, 1, 2 and the first active one decides the pack. If
		// none is active, nothing is bought.
		if (powerUpImages [0].activeSelf) {
			GameObject.Find ("SoomlaManager").GetComponent<SoomlaManager> ().BuyRajniPack ();
		} else if (powerUpImages [1].activeSelf) {
			GameObject.Find ("SoomlaManager").GetComponent<SoomlaManager> ().BuySachinPack ();
		} else if (powerUpImages [2].activeSelf) {
			GameObject.Find ("SoomlaManager").GetComponent<SoomlaManager> ().BuySalmanPack ();
		}
		// Play mode is restored whether or not a purchase started. The result arrives later
		// through the purchase-success event.
		GameControll.instance.CURRENTMODE = GameModes.PLAYMODE;

	}
	
	/// <summary>
	/// Shows the video ads.
	/// </summary>
	public void showVideoAds ()
	{
		StartCoroutine (VideoAds ());
		
	}
	

	/// <summary>
	/// Videoes the ads.
	/// </summary>
	private IEnumerator VideoAds ()
	{
		// A ping serves as a reachability check before any video is requested.
		Ping pingMasterServer = new Ping ("8.8.8.8");
		float startTime = Time.time;
		
		// The connecting toast appears only if the ping has not already finished.
		if (!pingMasterServer.isDone) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.Connecting");
		}
		
		// This polls every 0.1 s until the ping finishes or 3 s of Time.time pass. For example, a
		// start at 10.0 stops waiting by about 13.0.
		while (!pingMasterServer.isDone && (Time.time < startTime + 3)) {
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (0.033f);
		// A finished ping counts as online and requests the video. A timeout shows the no-internet
		// toast instead.
		if (pingMasterServer.isDone) {
			Debug.LogError ("ISdone");
			GameObject.Find ("VideoAdsManager").GetComponent<VideoAdsManager> ().showVideoAds (false, "inappVideoAds");
		} else {
			Debug.LogError ("Isnotdone");
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.NoInternet");
		}
		// Play mode is restored on both paths.
		GameControll.instance.CURRENTMODE = GameModes.PLAYMODE;
	}
	
	/// <summary>
	/// Handles the on power up award event.
	/// </summary>
	/// <param name="reward">Reward.</param>
	private void HandleOnPowerUpAwardEvent (int reward)
	{
		// The reward amount comes from the event argument, not from config, and goes to the first
		// active image's power-up.
		if (powerUpImages [0].activeSelf) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.PowerUpsAdded");
			UserProfileData.Instance.rajnikanthPowerUpCount += reward;
		} else if (powerUpImages [1].activeSelf) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.PowerUpsAdded");
			UserProfileData.Instance.sachinPowerUpCount += reward;
		} else if (powerUpImages [2].activeSelf) {
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.PowerUpsAdded");
			UserProfileData.Instance.salmanKhanPowerUpCount += reward;
		}
		GameObject.FindWithTag ("Rajini").GetComponent<Text> ().text = "" + UserProfileData.Instance.rajnikanthPowerUpCount;
		GameObject.FindWithTag ("Sachin").GetComponent<Text> ().text = "" + UserProfileData.Instance.sachinPowerUpCount;
		GameObject.FindWithTag ("Salman").GetComponent<Text> ().text = "" + UserProfileData.Instance.salmanKhanPowerUpCount;
		GameObject.Find ("FileManager").GetComponent<FileManager> ().saveUserProfileDataToSDCard ();

		// The popup closes only after crediting, refreshing and saving.
		levelPopup.SetActive (false);
	}
}
