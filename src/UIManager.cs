/*
 * Handles the game's menus, popups and power-up buttons from UI callbacks. Most public methods
 * start a coroutine that waits about a third of a second before acting, so a button's press
 * animation can play first. Scene changes are reported through the static OnStateChangeEvent with
 * a state number. Before raising it, the coroutine destroys GameControll and the gameplay objects
 * and writes level and scene markers to PlayerPrefs. Level choices, failures and purchase requests
 * go out as static events too, and power-up buttons and glows are updated in reply to events from
 * GameControll, Loader and ConnectorItem. The current level number comes from splitting
 * LevelData.Instance.levelName on whitespace and taking the second word.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
	
public class UIManager : MonoBehaviour 
{
	/// <summary>
	/// These events are static, so subscribers hear them from any UIManager instance. Every raise
	/// below first checks for null, because invoking an event that has no subscribers throws.
	/// </summary>
	public static event Action<int> OnLevelNumSelectedEvent;
	public static event Action<int> OnLevelPopupSelectionEvent;
	public static event Action<int> OnIAPpurchasePowerUpsEvent;
	public static event Action OnLevelFailedEvent;
	public static event Action<int> OnStateChangeEvent;

	public GameObject settingsPanel;
	public GameObject[] settingsPanelElements;
	public GameObject demoPanel;

	public GameObject rajiniArrow;
	public GameObject sachinArrow;
	public GameObject salmanArrow;

	public GameObject savePopUp;
	public GameObject downLoadPopUp;

	private bool clickSettings=true;

	/// <summary>
	/// Items are read back as Transforms, so every entry must be one. Names containing "Count" are
	/// tinted through their Image component, and all other entries are switched through their
	/// Button component.
	/// </summary>
	public ArrayList powerUpObjects = new ArrayList();
	public ArrayList powerUpGlowObjects = new ArrayList();

	private static Dictionary<string, int> eq;

	void Awake()
	{
	}

	void OnEnable()
	{
		// The manager subscribes to its own static failure event, so OnLevelFailedPopup and a
		// moves-bomb trigger both end in HandleOnLevelFailedEvent.
		OnLevelFailedEvent += HandleOnLevelFailedEvent;
		ConnectorItem.OnMovesBombTriggeredEvent += HandleOnLevelFailedEvent;

		GameControll.OnPowerUpsEnabledDisabledEvent += HandleOnPowerUpsEnabledDisabledEvent;
		Loader.OnPowerUpSelectedEvent += HandleOnPowerUpSelectedEvent;
		GameControll.OnPowerUpSelectedEvent += HandleOnPowerUpSelectedEvent;
	}

	void OnDisable()
	{
		// Static events keep handler references after this object is disabled or destroyed, so
		// every subscription made in OnEnable is removed here.
		OnLevelFailedEvent -= HandleOnLevelFailedEvent;
		ConnectorItem.OnMovesBombTriggeredEvent -= HandleOnLevelFailedEvent;

		GameControll.OnPowerUpsEnabledDisabledEvent -= HandleOnPowerUpsEnabledDisabledEvent;
		Loader.OnPowerUpSelectedEvent -= HandleOnPowerUpSelectedEvent;
		GameControll.OnPowerUpSelectedEvent -= HandleOnPowerUpSelectedEvent;
	}

	void HandleOnLevelFailedEvent ()
	{
		if (OnLevelPopupSelectionEvent != null) 
		{
			// Split() with no arguments splits on whitespace. For example, "Level 7" gives "7",
			// which converts to 7. A name without a second word makes the index throw.
			OnLevelPopupSelectionEvent(Convert.ToInt16(LevelData.Instance.levelName.Split()[1]));
		}
	}

	public void HandlePowerUpsinDemo()
	{
		// Greys every count image and blocks every power-up button. This is the same result as the
		// HORIZ and VERT cases of the demo handler below.
		foreach (Transform obj in this.powerUpObjects)
		{
			if (obj.name.Contains("Count"))
			{
				obj.gameObject.GetComponent<Image>().color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
			}
			else
			{
				obj.gameObject.GetComponent<Button>().interactable = false;
			}
		}
	}

	/// <summary>
	/// powerUpType 1, 2 and 3 select the Rajini, Sachin and Salman glow; the other glows are switched off.
	/// Any other powerUpType leaves every glow as it is.
	/// </summary>
	void HandleOnPowerUpSelectedEvent (int powerUpType, bool enable)
	{
		// The three checks are independent, and an unmatched type skips all of them for every
		// glow. The enable flag only reaches the glow that matches; the others are forced off.
		foreach (Transform obj in this.powerUpGlowObjects)
		{
			if (powerUpType == (int)Constants.PowerUpType.RANDOM)
			{
				if (obj.name.Contains ("Rajini"))
				{
					obj.gameObject.SetActive (enable);
				}
				else
				{
					obj.gameObject.SetActive (false);
				}
			}

			if (powerUpType == (int)Constants.PowerUpType.HAMMER)
			{
				if (obj.name.Contains ("Sachin")) 
				{
					obj.gameObject.SetActive (enable);
				}
				else
				{
					obj.gameObject.SetActive (false);
				}
			}

			if (powerUpType == (int)Constants.PowerUpType.BOMB)
			{
				if(obj.name.Contains("Salman"))
				{
					obj.gameObject.SetActive(enable);
				}
				else
				{
					obj.gameObject.SetActive(false);
				}
			}
		}
	}

	public void StartTutorial(GameObject tutorial)
	{
		// The tutorial shows only while isFirstLaunch is true. LoadMapScene clears that flag, so
		// leaving for the map stops later tutorials.
		if(UserProfileData.Instance.isFirstLaunch)
		{
			StartCoroutine(Tutorial (tutorial));
		}
	}

	IEnumerator Tutorial(GameObject tutorial)
	{
		// The delay lets the caller's button animation play before the tutorial object appears.
		yield return new WaitForSeconds(0.333f);
		tutorial.SetActive(true);
	}

	void HandleOnPowerUpsEnabledDisabledEvent (bool enabled)
	{
		// Level 1 runs the guided demo and ignores the enabled argument. Only the power-up tied to
		// the current demo mode can be unlocked, and only while its arrow is showing.
		if (GameControll.instance.levelNo == 1)
		{
			switch(GameControll.instance.currDemo)
			{
				
			case DemoModes.HORIZ:
			case DemoModes.VERT:
				foreach (Transform obj in this.powerUpObjects)
				{
					if (obj.name.Contains("Count"))
					{
						obj.gameObject.GetComponent<Image>().color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
					}
					else
					{
						obj.gameObject.GetComponent<Button>().interactable = false;
					}
				}
				break;
			case DemoModes.RAJINI:
				foreach (Transform obj in this.powerUpObjects)
				{
					// Exact name matches come first, so "RajiniCount" reaches the second branch
					// rather than the generic "Count" one. For example, with rajiniArrow hidden,
					// the Rajini button falls through to the last branch and is disabled.
					if (obj.name.Equals("Rajini") && rajiniArrow.activeSelf)
					{
						obj.gameObject.GetComponent<Button>().interactable = true;
					}
					else if(obj.name.Equals("RajiniCount") && rajiniArrow.activeSelf)
					{
						obj.gameObject.GetComponent<Image>().color = Color.white;
					}
					else if (obj.name.Contains("Count"))
					{
						obj.gameObject.GetComponent<Image>().color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
					}
					else
					{
						obj.gameObject.GetComponent<Button>().interactable = false;
					}
				}
				break;
			case DemoModes.SACHIN:
				foreach (Transform obj in this.powerUpObjects)
				{
					if (obj.name.Equals("Sachin") && sachinArrow.activeSelf)
					{
						obj.gameObject.GetComponent<Button>().interactable = true;
					}
					else if(obj.name.Equals("SachinCount") && sachinArrow.activeSelf)
					{
						obj.gameObject.GetComponent<Image>().color = Color.white;
					}
					else if (obj.name.Contains("Count"))
					{
						obj.gameObject.GetComponent<Image>().color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
					}
					else
					{
						obj.gameObject.GetComponent<Button>().interactable = false;
					}
				}
				break;
			case DemoModes.SALMAN:
				foreach (Transform obj in this.powerUpObjects)
				{
					if (obj.name.Equals("Salman") && salmanArrow.activeSelf)
					{
						obj.gameObject.GetComponent<Button>().interactable = true;
					}
					else if(obj.name.Equals("SalmanCount") && salmanArrow.activeSelf)
					{
						obj.gameObject.GetComponent<Image>().color = Color.white;
					}
					else if (obj.name.Contains("Count"))
					{
						obj.gameObject.GetComponent<Image>().color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
					}
					else
					{
						obj.gameObject.GetComponent<Button>().interactable = false;
					}
				}
				break;
			default:
				// Other demo modes leave the buttons exactly as they were.
				break;
			}
		}
		else
		{
			// Outside level 1, the flag applies to all power-ups. Counts become white with buttons
			// enabled, or grey with buttons disabled.
			if (enabled)
			{
				foreach (Transform obj in this.powerUpObjects)
				{
					if (obj.name.Contains("Count"))
					{
						obj.gameObject.GetComponent<Image>().color = Color.white;
					}
					else
					{
						obj.gameObject.GetComponent<Button>().interactable = enabled;
					}
				}
			}
			else
			{
				foreach (Transform obj in this.powerUpObjects)
				{
					if (obj.name.Contains("Count"))
					{
						obj.gameObject.GetComponent<Image>().color = new Color (0.7f, 0.7f, 0.7f, 1.0f);
					}
					else
					{
						obj.gameObject.GetComponent<Button>().interactable = enabled;
					}
				}
			}
		}
	}


	public void fnSetServerType(string serverType)
	{
		// The server is chosen from the text of the first child Text label. "Staging" and
		// "Production" set the LevelEditor flag on MainCamera and save the choice under the
		// PlayerPrefs key "Server". Any other label changes nothing.
		switch(gameObject.GetComponentInChildren<Text>().text)
		{
		case "Staging":
		    GameObject.Find("MainCamera").GetComponent<LevelEditor>().isStaginServer = true;
		    PlayerPrefs.SetString("Server","Staging");
		    break;
		case "Production":
		    GameObject.Find("MainCamera").GetComponent<LevelEditor>().isStaginServer = false;
		    PlayerPrefs.SetString("Server","Production");
		    break;
		default:
			break;
		}
	}

	public void backToLevelEditor()
	{
	    // Saves the current level number before the GameControll object is destroyed and the
	    // LevelEditor scene is loaded by name.
	    PlayerPrefs.SetString("Default","False");
		PlayerPrefs.SetInt("LevelNo",LevelData.Instance.levelNo);
	    Destroy (GameControll.instance.gameObject);
	    Application.LoadLevel("LevelEditor");
	}

	public void StartLevelMapScene()
	{
		// Starts the coroutine by its name as a string. Renaming StartCoroutineLevelMapScene
		// without updating this string stops it from starting.
		StartCoroutine ("StartCoroutineLevelMapScene");
	}

	IEnumerator StartCoroutineLevelMapScene()
	{
		yield return new WaitForSeconds(0.3f);
		GameObject.Find("LobbyCanvas").SetActive(false);
		GameObject.Find("LobbyMainCamera").SetActive(false);
		// Destroy is given the GameControll component, not its GameObject, so the object itself
		// stays in the scene.
		Destroy(GameControll.instance);
		Destroy (GameObject.Find("BGGamePlay"));
		Destroy (GameObject.Find("New Game Object"));

		if (OnStateChangeEvent != null)
		{
			OnStateChangeEvent(2);
		}
	}

	public void LoadMapScene()
	{
	    Debug.LogError("Inside LoadMapscene");
		if (UserProfileData.Instance.isFirstLaunch)
		{
			// Clearing the flag here stops StartTutorial from showing tutorials on later visits.
			UserProfileData.Instance.isFirstLaunch = false;
		}
		StartCoroutine(OpenLevelMapScene ());
	}

	IEnumerator OpenLevelMapScene()
	{
		Debug.LogError("Inside OpenLevelMapScene");
		yield return new WaitForSeconds(0.333f);
		rajiniArrow.SetActive (false);
		sachinArrow.SetActive (false);
		salmanArrow.SetActive (false);
		// Hides the tutorial hand and text before GameControll is destroyed, while the instance
		// can still be reached.
		GameControll.instance.swipeHand.SetActive (false);
		GameControll.instance.tutorialText.SetActive (false);
		Destroy(GameControll.instance);
		Destroy (GameObject.Find("BGGamePlay"));
		Destroy (GameObject.Find("New Game Object"));
		if (OnStateChangeEvent != null)
		{
			OnStateChangeEvent(2);
		}
	}

	public void SetLevelDataInstance(GameObject gob)
	{
		// The gob is the Text label under a level button. Taps on a non-interactable (locked)
		// button do nothing.
		if (gob.GetComponentInParent<Button>().interactable == true) {
			gob.GetComponentInParent<AudioHandler>().PlaySound();
			// The level number is parsed from the label text, and a non-numeric label throws here,
			// outside the try block.
			int levelNo = Convert.ToInt32 (gob.GetComponent<Text> ().text);
			Debug.LogError (levelNo);
			// An analytics failure is only logged, so the selection events below still fire.
			try {
				Dictionary<string,string> parameterList = new Dictionary<string, string>();
				parameterList.Add ("LevelNum", levelNo.ToString());
				parameterList.Add ("DeviceID", SystemInfo.deviceUniqueIdentifier);
				FlurryAgent.Instance.logEvent ("Level_Num_Taps", parameterList);
			} catch (Exception e) {
				Debug.LogError (e.StackTrace.ToString ());
			}
		
			// Level-number subscribers are notified before popup subscribers, both with the same
			// number.
			if (OnLevelNumSelectedEvent != null) 
			{
				OnLevelNumSelectedEvent(levelNo);
			}

			if (OnLevelPopupSelectionEvent != null) 
			{
				OnLevelPopupSelectionEvent(levelNo);
			}
		}
	}

	public void StartGameplay()
	{
		// Play counts are stored as strings keyed by the level's number text. For example, a first
		// play of "Level 4" stores "1" under "4".
		if(!UserProfileData.Instance.numOfTimesLvlPlayedDict.ContainsKey(LevelData.Instance.levelName.Split()[1]))
		{
			UserProfileData.Instance.numOfTimesLvlPlayedDict.Add(LevelData.Instance.levelName.Split()[1],1.ToString());
		}
		else
		{
			// For example, a stored "3" converts to 3, becomes 4, and is written back as "4".
			int timesPlayed = Convert.ToInt16(UserProfileData.Instance.numOfTimesLvlPlayedDict[LevelData.Instance.levelName.Split()[1]])+1;
			UserProfileData.Instance.numOfTimesLvlPlayedDict[LevelData.Instance.levelName.Split()[1]] = timesPlayed.ToString();
		}
		try
		{
			Dictionary<string,string> param = new Dictionary<string, string>();
			param.Add("DeviceID",SystemInfo.deviceUniqueIdentifier);
			param.Add("Level",LevelData.Instance.levelName.Split()[1]);
			param.Add("Num_Of_Times_Played",UserProfileData.Instance.numOfTimesLvlPlayedDict[LevelData.Instance.levelName.Split()[1]]);
			FlurryAgent.Instance.logEvent("User_Level_Count",param);
		}
		catch(Exception e)
		{
			Debug.LogError (e.StackTrace.ToString());
		}
		// The last played level is recorded at once, before the delayed state change.
		UserProfileData.Instance.lastPlayedLevel = Convert.ToInt16(LevelData.Instance.levelName.Split()[1]);
		StartCoroutine (GameplayStart ());
	}

	IEnumerator GameplayStart()
	{
		yield return new WaitForSeconds(0.333f);
		if (GameControll.instance != null) 
		{
			// The static reference is cleared right away, because Destroy only takes effect at the
			// end of the frame.
			Destroy (GameControll.instance);
			GameControll.instance = null;
		}
		PlayerPrefs.SetString ("PreviousScene", "LevelMap");
		// Scene markers are written before state 1 is raised, so handlers of that event can read
		// them.
		PlayerPrefs.SetInt ("LevelNo", Convert.ToInt16 (LevelData.Instance.levelName.Split () [1]));
	
		if (OnStateChangeEvent != null)
		{
			OnStateChangeEvent(1);
		}
	}


	public void ReplayLevel()
	{
		StartCoroutine (LevelReplay ());
	}

	IEnumerator LevelReplay()
	{
		yield return new WaitForSeconds(0.333f);
		// A replay raises state 2 with PreviousScene set to "GamePlay" and the same level number.
		Destroy (GameControll.instance);
		Destroy (GameObject.Find("BGGamePlay"));
		Destroy (GameObject.Find("New Game Object"));
		PlayerPrefs.SetString ("PreviousScene", "GamePlay");
		PlayerPrefs.SetInt ("LevelNo", Convert.ToInt16 (LevelData.Instance.levelName.Split () [1]));
		if (OnStateChangeEvent != null)
		{
			OnStateChangeEvent(2);
		}
	}

	public void PlayNextLevel()
	{
		StartCoroutine (NextLevelPlay ());
	}

	IEnumerator NextLevelPlay()
	{
		yield return new WaitForSeconds(0.333f);
		if (GameControll.instance != null) 
		{
			// Unlike the replay, this destroys the whole GameControll GameObject.
			Destroy (GameControll.instance.gameObject);
			GameControll.instance = null;
		}
		Destroy (GameObject.Find("BGGamePlay"));
		Destroy (GameObject.Find("New Game Object"));
		// The last level is detected when the current number equals the list's Count; then a
		// toast is shown and state 2 is raised without setting new level data.
		if (Convert.ToInt16 (LevelData.Instance.levelName.Split () [1]) == GameObject.Find("LevelManager").GetComponent<LevelManager>().levelDataList.Count) 
		{
			// The toast key is resolved by ToastMessageHandler. The level data stays unchanged in
			// this branch.
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.MoreLevels");

			if (OnStateChangeEvent != null)
			{
				OnStateChangeEvent(2);
			}
		}
		else 
		{
			// For example, with 50 levels and the current level at 12, level 13's data is set.
			// LevelNo is then read from levelName after that call, so it stores whatever name the
			// setter left.
			GameObject.Find ("LevelManager").GetComponent<LevelManager> ().setLevelDataClassForLevelNum (Convert.ToInt16 (LevelData.Instance.levelName.Split () [1]) + 1);
			PlayerPrefs.SetString ("PreviousScene", "GamePlay");
			PlayerPrefs.SetInt ("LevelNo", Convert.ToInt16 (LevelData.Instance.levelName.Split () [1]));
			if (OnStateChangeEvent != null)
			{
				OnStateChangeEvent(2);
			}
		}
	}

	public void OnLevelFailedPopup()
	{
		if (OnLevelFailedEvent != null) 
		{
			OnLevelFailedEvent();
		}
	}

	public void SetIAPpurchasePowerups(int itemType)
	{
		if(GameControll.instance!=null)
		{
			// Pauses gameplay while the purchase popup is open. Closing the popup named
			// InAppPurchase_PowerUps_PopUp brings back PLAYMODE.
			GameControll.instance.CURRENTMODE = GameModes.PAUSEMODE;
		}

		if (OnIAPpurchasePowerUpsEvent != null) 
		{
			OnIAPpurchasePowerUpsEvent (itemType);
		} 
	}

	public void checkForSettingsEnable(GameObject settings)
	{
		if (settings.GetComponent<Toggle> ().isOn) 
		{
			// Setting isOn to false first makes SettingsPanel take its closing path.
			settings.GetComponent<Toggle> ().isOn = false;
			SettingsPanel (settings);
		}
	}

	public void SettingsPanel(GameObject button)
	{
		if (settingsPanel != null) 
		{
			// Both the settings button and the toggle stay non-interactable until the coroutine
			// finishes, so repeated taps can't start overlapping animations.
			settingsPanel.GetComponent<Button>().interactable = false;
		}
		button.GetComponent<Toggle> ().interactable = false;
		if (button.GetComponent<Toggle> ().isOn)
		{
			StartCoroutine (EnableSettinsPanel (button));
		}
		else
		{
			StartCoroutine (DisableSettinsPanel (button));
		}
	}

	IEnumerator EnableSettinsPanel(GameObject btn)
	{
		if (settingsPanel != null) 
		{
			settingsPanel.SetActive (true);
		}
		yield return new WaitForSeconds(0f);
		// Elements open in order, 0.07 s apart. For example, five elements take about 0.35 s
		// before input is enabled again.
		for (int i = 0; i < settingsPanelElements.Length; i++) 
		{
			settingsPanelElements[i].SetActive(true);
			settingsPanelElements[i].GetComponent<Animator>().SetTrigger("Pressed");
			yield return new WaitForSeconds(0.07f);
		}

		btn.GetComponent<Toggle> ().interactable = true;
		if (settingsPanel != null) 
		{
			settingsPanel.GetComponent<Button>().interactable = true;
		}
	}

	IEnumerator DisableSettinsPanel(GameObject button)
	{
		yield return new WaitForSeconds(0f);
		// Elements close in reverse order, and only active ones animate. The panel is hidden after
		// the last one closes.
		for (int i = settingsPanelElements.Length - 1; i >= 0; i--) 
		{
			if(settingsPanelElements[i].activeSelf)
			{
				settingsPanelElements[i].GetComponent<Animator>().SetTrigger("Pressed");
				yield return new WaitForSeconds(0.07f);
				settingsPanelElements[i].SetActive(false);
			}
		}
		button.GetComponent<Toggle> ().interactable = true;
		if (settingsPanel != null) 
		{
			settingsPanel.GetComponent<Button>().interactable = true;
			settingsPanel.SetActive (false);
		}
	}

	public void ApplicationQuit()
	{
		Debug.LogError("Inside ApplicationQuit");
		StartCoroutine (QuitApplication ());
	}

	IEnumerator QuitApplication()
	{
		yield return new WaitForSeconds(0.3f);
		// The static GameControll reference is cleared before the application quits.
		GameControll.instance = null;
		Debug.LogError("Calling Application Quit");
		Application.Quit ();
	}

	public void Buttonpressed(Animator anim)
	{
		anim.SetTrigger ("Pressed");
	}

	public void HidePopUp(GameObject popup)
	{
		StartCoroutine (Hide (popup));
	}

	IEnumerator Hide(GameObject pop)
	{
		yield return new WaitForSeconds(0.33f);
		// The scale is set to zero and the parent is deactivated, so the popup must have a parent.
		pop.GetComponent<RectTransform> ().localScale = Vector3.zero;
		pop.transform.parent.gameObject.SetActive (false);
	}

	public void SendMail()
	{
		StartCoroutine ("OpenMailAppChooser");
	}

	IEnumerator OpenMailAppChooser()
	{
		yield return new WaitForSeconds(0.333f);
		string subject = "Support mail For CricketVsCinema";
		// The body collects profile fields for troubleshooting. Any field that is null becomes
		// empty text when joined.
		string body="\n\n\n\n\n\n..........................................................\nWe are sending your following data for better troubleshooting purpose :"+
			"\nDeviceID            : "+UserProfileData.Instance.deviceID+
			"\nOS                  : "+UserProfileData.Instance.OS+
			"\nRegistered emailID  : "+UserProfileData.Instance.emailID+ 
			"\nPowerUpCount1       : "+UserProfileData.Instance.rajnikanthPowerUpCount+
			"\nPowerUpCount2       : "+UserProfileData.Instance.sachinPowerUpCount+
			"\nPowerUpCount3       : "+UserProfileData.Instance.salmanKhanPowerUpCount+
			"\nLevels Played       : "+UserProfileData.Instance.maxLevelPlayed;

		// Subject and body are percent-encoded, so their spaces and line breaks stay intact inside
		// the mailto URI.
		Application.OpenURL ("mailto:support@gamestudio.example?subject="+Uri.EscapeDataString(subject)+"&body="+Uri.EscapeDataString(body));
	}

	public void ClosePopup(GameObject popup)
	{
		StartCoroutine (ClosePopupAfterDelay (popup));
	}
	IEnumerator ClosePopupAfterDelay(GameObject popup)
	{
		yield return new WaitForSeconds(0.333f);
		// A popup already playing PopUpHideAnim is skipped, so a second close request does not
		// start the hide animation again.
		if (!popup.GetComponentInChildren<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("PopUpHideAnim")) 
		{
			popup.GetComponentInChildren<Animator> ().SetTrigger ("Hide");
			yield return new WaitForSeconds(0.333f);
			popup.SetActive (false);
			if(popup.name.Equals("InAppPurchase_PowerUps_PopUp"))
			{
				GameControll.instance.CURRENTMODE = GameModes.PLAYMODE;
			}

			// Closing the out-of-moves popup raises the failure event. Its handler reopens the
			// level popup with the current level number.
			if (popup.name.Contains ("OutOfMoves")) {
				yield return new WaitForSeconds (0.05f);
				OnLevelFailedPopup ();
			}
		}
	}

	public void OpenAnotherPopup(GameObject popup)
	{
		StartCoroutine (OpenAnotherPopupAfterDelay (popup));
	}

	IEnumerator OpenAnotherPopupAfterDelay(GameObject popup)
	{
		yield return new WaitForSeconds(0.05f);
		// These three popups wait about 0.383 s in total; every other popup waits 0.05 s.
		if(popup.name.Equals("Download_PopUp")||popup.name.Equals("SaveLevel_PopUp") || popup.name.Equals("LanguageSelectionPopup"))
		{
			yield return new WaitForSeconds(0.333f);
		}
		// A popup that is already active is not shown again, so repeated calls do not restart its
		// Show animation.
		if(!popup.activeSelf)
		{
			popup.SetActive (true);
			popup.GetComponentInChildren<Animator> ().SetTrigger ("Show");
		}

	}
	public void SendUserScores(Text emailID)
	{
		// The email is checked before anything else. A valid address is stored in the profile
		// before the save coroutine starts.
		if (!EmailValidator.isValidEmailID (emailID.text)) {
			Debug.LogError ("Email is Invalid");
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.EnterValidEmail");
		} else {
			Debug.LogError ("Email is Valid");
			UserProfileData.Instance.emailID = emailID.text;
			StartCoroutine(Save());
		}
	}

	IEnumerator Save()
	{
		Ping pingMasterServer = new Ping("8.8.8.8");
		float startTime = Time.time;
		if(!pingMasterServer.isDone)
		{
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.Connecting");
		}
		// Polls every 0.1 s for at most 3 s, about 30 checks, while the connecting toast shows.
		while (!pingMasterServer.isDone && Time.time < startTime + 3.0f)
		{   
			yield return new WaitForSeconds(0.1f); 
		}
		// Data is sent and the popup closed only if the ping finished within the wait. Otherwise
		// the no-internet toast replaces the connecting one.
		if (pingMasterServer.isDone == true) 
		{
			GameObject.Find("ServerSideManager").GetComponent<ServerSideManager>().sendUserProfileDataToServer();
			ClosePopup(savePopUp);
		}
		else
		{
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.NoInternet");
		}
	}

	public void DownloadScoreFromServer(Text emailID)
	{
		if (!EmailValidator.isValidEmailID (emailID.text)) 
		{
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.EnterValidEmail");
		} 
		else 
		{
			StartCoroutine(DownLoad(emailID));
		}
	}

	IEnumerator DownLoad(Text emailID)
	{
		Ping pingMasterServer = new Ping("8.8.8.8");
		float startTime = Time.time;
		if(!pingMasterServer.isDone)
		{
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.Connecting");
		}
		while (!pingMasterServer.isDone && Time.time < startTime + 3.0f)
		{   
			yield return new WaitForSeconds(0.1f); 
		}
		if (pingMasterServer.isDone == true) 
		{
			// The download uses the typed address directly and, unlike the save path, does not
			// store it in the profile first.
			GameObject.Find("ServerSideManager").GetComponent<ServerSideManager>().getUserProfileDataFromServer(emailID.text);
			ClosePopup(downLoadPopUp);
		}
		else
		{
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler>().SetToastMessage("Toast.NoInternet");
		}
	}

	public void ShowRestrictedVideoAds(bool isRestricted=false)
	{
	}

	public void ShowInterstitialAds()
	{
		// The object is looked up by name on each call. If it is missing, Find returns null and
		// GetComponent throws.
		GameObject.Find ("AdMobManager").GetComponent<AdmobManager> ().showAd ();
	}

	public void ShareOnFB()
	{
		GameObject.Find ("FBHandler").GetComponent<FBHandler> ().ShareToFB ();
	}

	public void TweetToTwitter()
	{
		GameObject.Find ("FBHandler").GetComponent<FBHandler> ().Tweet ();
	}

	public void TrackInfoButtonClicked()
	{
		Dictionary<string,string> parameterList = new Dictionary<string, string>();
		// Joining with string.Empty turns a null device identifier into an empty string.
		parameterList.Add ("DeviceID", string.Empty + SystemInfo.deviceUniqueIdentifier);
		FlurryAgent.Instance.logEvent ("Info_Button_Tap", parameterList);

	}
}
