/*
 * Makes sure a GameControll exists in the gameplay scene and handles the three power-up buttons.
 * Hammer and bomb set GameControll flags and rule each other out. The random power-up spends one
 * use at once and starts GameControll's FnHandleFisher coroutine. Each handler broadcasts
 * OnPowerUpSelectedEvent with the power-up type and whether it ended up active. With none left,
 * the handler opens the purchase dialog on the main camera's UIManager instead. On level 1 the
 * handlers also drive the tutorial arrow, text and swipe hand.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{	
		public GameObject gameController;
		public static event Action<int, bool> OnPowerUpSelectedEvent;
	
		void OnEnable()
		{
				Debug.LogError("Inside On OnEnable() of Gameplay Loader......");
				// The prefab is only instantiated when no instance exists, so enabling again does
				// not create a second controller.
				if(GameControll.instance == null)
				{   
						Debug.LogError("Inside IF condition of Gameplay Loader......");
						Instantiate(gameController);
				}
				StartCoroutine(InitializeDefaults());
				
		}
		
		IEnumerator InitializeDefaults()
		{
				yield return new WaitForSeconds(0.5f);
		}
		/// <summary>
		/// Bomb is cleared first so at most one of hammer and bomb is active. With stock the hammer
		/// flag toggles; the count is not decreased here.
		/// </summary>
		public void FnSetHammerActive()
		{
				GameControll.instance.bombActive = false;
				
				if(UserProfileData.Instance .sachinPowerUpCount > 0)
				{
						GameControll.instance.hammerActive = !GameControll.instance.hammerActive;
						// On level 1 the toggle is forced back to true, so a tap during the
						// tutorial cannot switch the hammer off.
						if(GameControll.instance.levelNo ==1){
								GameControll.instance.hammerActive=true;
								Camera.main.GetComponent<UIManager>().sachinArrow.SetActive(false);
								GameControll.instance.tutorialText.SetActive(true);
								GameControll.instance.swipeHand.SetActive(true);
								GameControll.instance.swipeHand.GetComponent<Animator>().SetTrigger("POINT");
								// Expects a UIManager on this same GameObject, while the arrows
								// are reached through the main camera's UIManager.
								gameObject.GetComponent<UIManager>().HandlePowerUpsinDemo();
						}
				}
				else
				{   
						GameControll.instance.hammerActive = false;
						Camera.main.GetComponent<UIManager>().SetIAPpurchasePowerups((int)Constants.PowerUpType.HAMMER);
				}
				
				// Carries the final state, so it reports false both after toggling off and when
				// there was no stock.
				if(OnPowerUpSelectedEvent!=null)
						OnPowerUpSelectedEvent((int)Constants.PowerUpType.HAMMER,GameControll.instance.hammerActive);
				
		}

		public void FnSetBomberActive()
		{
				GameControll.instance.hammerActive = false;
				if(UserProfileData.Instance.salmanKhanPowerUpCount > 0)
				{
						GameControll.instance.bombActive = !GameControll.instance.bombActive;
						if(GameControll.instance.levelNo ==1)
						{
								GameControll.instance.bombActive=true;
								Camera.main.GetComponent<UIManager>().salmanArrow.SetActive(false);
								GameControll.instance.tutorialText.SetActive(true);
								GameControll.instance.swipeHand.SetActive(true);
								GameControll.instance.swipeHand.GetComponent<Animator>().SetTrigger("POINT");
								gameObject.GetComponent<UIManager>().HandlePowerUpsinDemo();
						}
				}
				else
				{   
						GameControll.instance.bombActive = false;
						Camera.main.GetComponent<UIManager>().SetIAPpurchasePowerups((int)Constants.PowerUpType.BOMB);
				}
				if(OnPowerUpSelectedEvent!=null)
						OnPowerUpSelectedEvent((int)Constants.PowerUpType.BOMB,GameControll.instance.bombActive);
		}

		/// <summary>
		/// Unlike hammer and bomb, this does not toggle: with stock it clears both other power-ups,
		/// spends one use and fires at once.
		/// </summary>
		public void FnSetRandomSixActive()
		{   
				Debug.LogError("fish");
				GameControll.instance.bombActive = false;
				GameControll.instance.hammerActive = false;
				if(UserProfileData.Instance.rajnikanthPowerUpCount > 0)
				{
						if(GameControll.instance.levelNo ==1)
						{
								Camera.main.GetComponent<UIManager>().rajiniArrow.SetActive(false);
								GameControll.instance.tutorialText.SetActive(false);
						}
								
						// Decremented before the event and the coroutine start, so the label set
						// below shows the count that remains.
						UserProfileData.Instance.rajnikanthPowerUpCount--;
						
						if(OnPowerUpSelectedEvent!=null)
								OnPowerUpSelectedEvent((int)Constants.PowerUpType.RANDOM,true);
								
								
						gameObject.GetComponent<UIManager>().HandlePowerUpsinDemo();
								
						StartCoroutine(GameControll.instance.FnHandleFisher());
						GameObject.FindWithTag("Rajini").GetComponent<Text>().text = ""+UserProfileData.Instance.rajnikanthPowerUpCount;
				}
				else
				{
						if(OnPowerUpSelectedEvent!=null)
								OnPowerUpSelectedEvent((int)Constants.PowerUpType.RANDOM,false);
						
								Camera.main.GetComponent<UIManager>().SetIAPpurchasePowerups((int)Constants.PowerUpType.RANDOM);
				}       
		
		}
		
}
