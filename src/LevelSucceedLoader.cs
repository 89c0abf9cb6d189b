/*
 * When GameControll reports a won level, waits a second, then shows the success popup with the
 * level number and score. It then scores the run with stars and records it in UserProfileData.
 * Star thresholds come from LevelData.Instance.objectives. A level already in userLevelData keeps
 * the higher of old and new score and the higher star count; otherwise a new entry is added.
 * Either way the profile is saved through FileManager. fileManager is only set in Start, so the
 * event must not arrive before that.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelSucceedLoader : MonoBehaviour 
{
		public GameObject levelPopup1;
		public Text popup1LevelNoText;
		public GameObject[] starsEnable;
		public GameObject[] starsDisable;
		public GameObject popupAcheivedScore;
		
		FileManager fileManager;
		
		void Start()
		{
				fileManager=GameObject.Find("FileManager").GetComponent<FileManager>();
		}
		
		void OnEnable()
		{
				GameControll.OnLevelSucceedPopupEvent +=HandleOnLevelSucceedPopupEvent;	
		}
		
		void OnDisable()
		{
				GameControll.OnLevelSucceedPopupEvent -=HandleOnLevelSucceedPopupEvent;
		}
		

		void HandleOnLevelSucceedPopupEvent ()
		{    
				StartCoroutine(ShowLevelSucceedPopup());
		    	
		}
		
		IEnumerator ShowLevelSucceedPopup()
		{
        yield return new WaitForSeconds(1f);
				levelPopup1.SetActive(true);
				levelPopup1.GetComponentInChildren<Animator>().SetTrigger("Show");
				
				popup1LevelNoText.text = LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"),"Map.LevelNoText")+ LevelData.Instance.levelName.Split()[1];
				popupAcheivedScore.GetComponentInChildren<Text>().text = string.Empty+GameControll.instance.currentScore;
				
				LevelCompletionData data=new LevelCompletionData();
				
				// The level number is the second word of levelName parsed as a short. Text that is
				// not a number throws FormatException and stops the coroutine before anything is
				// saved.
				data.LevelNum = Convert.ToInt16(LevelData.Instance.levelName.Split()[1]);
				data.Score =GameControll.instance.currentScore;
				
				// maxLevelPlayed only ever rises; replaying an earlier level leaves it unchanged.
				if(UserProfileData.Instance.maxLevelPlayed<Convert.ToInt16(LevelData.Instance.levelName.Split()[1]))
				{
						UserProfileData.Instance.maxLevelPlayed=Convert.ToInt16(LevelData.Instance.levelName.Split()[1]);
				}
							
				// On first launch the score is ignored: three stars are given and the flag is
				// cleared. Otherwise thresholds are checked from highest down; with
				// 3000/2000/1000, a score of 2500 fails the first test and earns two stars.
				if(UserProfileData.Instance.isFirstLaunch||GameControll.instance.currentScore >= LevelData.Instance.objectives.threeStarScorePoints)
				{
						UserProfileData.Instance.isFirstLaunch = false;
						starsEnable[0].SetActive(true);
						starsEnable[1].SetActive(true);
						starsEnable[2].SetActive(true);
						starsDisable[0].SetActive(false);
						starsDisable[1].SetActive(false);
						starsDisable[2].SetActive(false);
						data.StarsEarned=3;
				}
				else if(GameControll.instance.currentScore >= LevelData.Instance.objectives.twoStarScorePoints)
				{
						starsEnable[0].SetActive(true);
						starsEnable[1].SetActive(true);
						starsEnable[2].SetActive(false);
						starsDisable[0].SetActive(false);
						starsDisable[1].SetActive(false);
						starsDisable[2].SetActive(true);
						data.StarsEarned=2;
				}
				else if(GameControll.instance.currentScore >= LevelData.Instance.objectives.oneStarScorePoints)
				{
						starsEnable[0].SetActive(true);
						starsEnable[1].SetActive(false);
						starsEnable[2].SetActive(false);
						starsDisable[0].SetActive(false);
						starsDisable[1].SetActive(true);
						starsDisable[2].SetActive(true);
						data.StarsEarned=1;
				}
				else
				{
						// A score below the one-star threshold still completes the level, but
						// records zero stars.
						for(int i=0;i<3;i++)
						{
								starsEnable[i].SetActive(false);
								starsDisable[i].SetActive(true);
						}
						data.StarsEarned=0;
				}
				
				
				Debug.LogError("Data : ("+data.LevelNum+", "+data.Score+", "+data.StarsEarned+")");
				
				
				// Only the first entry for this level is merged, with score and stars maxed
				// separately: stored (1200, 2) plus new (900, 3) becomes (1200, 3).
				foreach (LevelCompletionData levelCompletedData in UserProfileData.Instance.userLevelData) {
					
						if (levelCompletedData.LevelNum == Convert.ToInt16 (LevelData.Instance.levelName.Split ()[1])) {
					
								if(levelCompletedData.Score<data.Score)
								{
										levelCompletedData.Score=data.Score;
								}
								
								Debug.LogError("UserProfile Stars : "+levelCompletedData.StarsEarned);
								Debug.LogError("Stars earned  : "+ data.StarsEarned);
								
								if(levelCompletedData.StarsEarned<data.StarsEarned)
								{
										levelCompletedData.StarsEarned=data.StarsEarned;
								}
								
								Debug.LogError("Level already played before : ("+levelCompletedData.LevelNum+", "+levelCompletedData.Score+", "+levelCompletedData.StarsEarned+")");
										
								fileManager.saveUserProfileDataToSDCard();
							
								// Ends the coroutine so the new data is not also appended as a
								// duplicate entry below.
								yield break;			
						}
				}
				
				
				Debug.LogError("Num of UserProfile data 11111 : "+UserProfileData.Instance.userLevelData.Capacity);
				// Reached only when no entry for this level exists.
				UserProfileData.Instance.userLevelData.Add(data);
				fileManager.saveUserProfileDataToSDCard();
				
				Debug.LogError("Level not played before : ("+data.LevelNum+", "+data.Score+", "+data.StarsEarned+")");
				
				Debug.LogError("Num of UserProfile data 222222 : "+UserProfileData.Instance.userLevelData.Capacity);
				
		}
}
