/*
 * Runs the popup that offers extra moves or time when a level runs out. GameControll's
 * out-of-moves event opens it after one second, with type 1 for moves or 2 for time. Opening it
 * fills the message, price and reward labels and logs an analytics event through FlurryAgent. The
 * video and buy buttons look at the current level's objective class ("Moves" or "Time") to choose
 * between VideoAdsManager and SoomlaManager. A finished purchase or video reward closes the popup.
 * Purchases of extra_moves or extra_time are passed on as OnExtraMovesTimeAwardedEvent with the
 * reward amount set in ConfigData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class LevelOutofMovesLoader : MonoBehaviour 
{
		public GameObject levelPopup;
		public Text popupOutOfmovesText;
		public Text inappPriceText;
		public Text videoRewardAmount;
		public Text inappRewardAmount;
		
		/// <summary>
		/// Raised only for the two purchase ids handled below, and carries the reward count from
		/// ConfigData.
		/// </summary>
		public static event Action<int> OnExtraMovesTimeAwardedEvent;

		
		void OnEnable()
		{
				GameControll.OnOutOfMovesPopupEvent += HandleOnOutOfMovesPopupEvent;
				SoomlaManager.OnPurchaseSuccessfullyCompletedEvent += HandleOnPurchaseSuccessfullyCompletedEvent;	
				VideoAdsManager.OnMovesTimeAwardEvent+=HandleVideoAdsSuccessfullyShownEvent;
		}
		
		void OnDisable()
		{
				GameControll.OnOutOfMovesPopupEvent -= HandleOnOutOfMovesPopupEvent;
				SoomlaManager.OnPurchaseSuccessfullyCompletedEvent -= HandleOnPurchaseSuccessfullyCompletedEvent;
				VideoAdsManager.OnMovesTimeAwardEvent-=HandleVideoAdsSuccessfullyShownEvent;
				
		}

		void HandleOnPurchaseSuccessfullyCompletedEvent (string itemId)
		{
				// The popup closes for every purchased item id, even one that matches neither
				// branch.
				levelPopup.SetActive(false);
				if(itemId.Equals("extra_moves"))
				{
						GameObject.Find("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.PowerUpsAdded");
						// Null check because a static event with no subscribers is null.
						if(OnExtraMovesTimeAwardedEvent!=null)
								OnExtraMovesTimeAwardedEvent(ConfigData.Instance.inAppPurchase.inAppExtraMovesReward);
				}
				else if(itemId.Equals("extra_time"))
				{
						if(OnExtraMovesTimeAwardedEvent!=null)
								OnExtraMovesTimeAwardedEvent(ConfigData.Instance.inAppPurchase.inAppExtraTimeReward);
				}
				
		}


		/// <summary>
		/// The awarded value is ignored here; this handler only hides the popup.
		/// </summary>
		void HandleVideoAdsSuccessfullyShownEvent (int value)
		{
				levelPopup.SetActive(false);
		}

		void HandleOnOutOfMovesPopupEvent (int popupType)
		{
				StartCoroutine(ShowOutOfMovesPopup(popupType));
		}

		IEnumerator ShowOutOfMovesPopup(int popupType)
		{
				// The one-second delay lets the end-of-level state show before the popup covers
				// it.
				yield return new WaitForSeconds(1f);
				levelPopup.SetActive(true);
				levelPopup.GetComponentInChildren<Animator>().SetTrigger("Show");		
				
				// Any popupType other than 1 or 2 still shows and animates the popup, but every
				// label keeps its previous text.
				if(popupType.Equals(1))
				{
						popupOutOfmovesText.text=LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"OutofMoves");
				
						// Analytics errors, such as a level name with no second word, are only
						// logged so the rest of the labels still get filled.
						try
						{	
								Dictionary<string,string> flurryDict=new Dictionary<string,string>();
								flurryDict.Add("DeviceID" , SystemInfo.deviceUniqueIdentifier);
								flurryDict.Add("Level" ,LevelData.Instance.levelName.Split()[1]);
				
								FlurryAgent.Instance.logEvent("Out_Of_Moves",flurryDict);
						}
						catch(Exception ex)
						{
								Debug.LogError(ex.StackTrace.ToString());
						}
						
						// Uses the store price for the extra-moves item when the price list has
						// one. If that entry is null or empty, it falls back to "$" plus the price
						// from ConfigData.
						string price = GameObject.Find("SoomlaManager").GetComponent<SoomlaManager>().inappItemsPriceList[IAPAssets.EXTRA_MOVES.ItemId];
						if(string.IsNullOrEmpty(price))
						{
								price = "$"+ConfigData.Instance.inAppPurchase.inAppExtraMovesPrice;
						}
						
						inappPriceText.text =price;
						// string.Empty + number forces string concatenation with no separator, so
						// a reward of 5 shows as "5" directly followed by the localized word.
						videoRewardAmount.text=string.Empty + ConfigData.Instance.videoAds.videoAdsNumOfMovesReward+LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"Map.MovesText");
						inappRewardAmount.text=string.Empty + ConfigData.Instance.inAppPurchase.inAppExtraMovesReward+LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"Map.MovesText");
						
				}
				else if(popupType.Equals(2))
				{
						popupOutOfmovesText.text=LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"OutofTime");
				
						try
						{	
								Dictionary<string,string> flurryDict=new Dictionary<string,string>();
								flurryDict.Add("DeviceID" , SystemInfo.deviceUniqueIdentifier);
								flurryDict.Add("Level" ,LevelData.Instance.levelName.Split()[1]);
				
								FlurryAgent.Instance.logEvent("Out_Of_Time",flurryDict);
						}
						catch(Exception ex)
						{
								Debug.LogError(ex.StackTrace.ToString());
						}
						
						string price = GameObject.Find("SoomlaManager").GetComponent<SoomlaManager>().inappItemsPriceList[IAPAssets.EXTRA_TIME.ItemId];
						if(string.IsNullOrEmpty(price))
						{
								price = "$"+ConfigData.Instance.inAppPurchase.inAppExtraTimePrice;
						}
						inappPriceText.text =price;
						videoRewardAmount.text=string.Empty + ConfigData.Instance.videoAds.videoAdsTimeDurationReward +LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"Map.TimeText");
						inappRewardAmount.text=string.Empty + ConfigData.Instance.inAppPurchase.inAppExtraTimeReward +LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"Map.TimeText");
				}
				
								
		}
		
		public void showVideoAds()
		{   
				StartCoroutine(ShowVideoAds());
		}
		
		IEnumerator ShowVideoAds() 
		{	
				// A ping to a fixed public address is the connectivity check: it is polled every
				// 0.1 s for up to 3 seconds.
				Ping pingMasterServer = new Ping("8.8.8.8");
				float startTime = Time.time;
				
				if(!pingMasterServer.isDone)
				{
						// The "connecting" toast shows only if the ping has not already finished
						// at creation.
						GameObject.Find("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.Connecting");
				}
				while(!pingMasterServer.isDone && Time.time < startTime + 3)
				{
						yield return new WaitForSeconds(0.1f);
				}     
				yield return new WaitForSeconds(0.033f);   
						
				// A ping still pending after the timeout counts as no internet. An objective class
				// other than "Moves" or "Time" shows no ad.
				if(pingMasterServer.isDone)
				{         
						if(LevelData.Instance.objectives.objectiveClass.Equals("Moves"))
						{						
								GameObject.Find("VideoAdsManager").GetComponent<VideoAdsManager>().showVideoAds(true,"movesVideoAds");
						}
						else if(LevelData.Instance.objectives.objectiveClass.Equals("Time"))
						{							
								GameObject.Find("VideoAdsManager").GetComponent<VideoAdsManager>().showVideoAds(true,"timeVideoAds");
						}				
				}
				else
				{
						GameObject.Find("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.NoInternet");
				}
		}
		
		public void BuyExtraMovesTime()
		{
				StartCoroutine(ExtraMovesTime());
		}
		
		IEnumerator ExtraMovesTime()
		{
				// Short delay before the store call; the pack bought is chosen by the same
				// objective class check as the video path.
				yield return new WaitForSeconds(0.333f);
				if(LevelData.Instance.objectives.objectiveClass.Equals("Moves"))
				{
						GameObject.Find("SoomlaManager").GetComponent<SoomlaManager>().BuyExtraMovesPack();
				}
				else if(LevelData.Instance.objectives.objectiveClass.Equals("Time"))
				{
						GameObject.Find("SoomlaManager").GetComponent<SoomlaManager>().BuyExtraTimePack();
				}			
		}
}
