/*
 * Opens one of two level-info popups and fills it with the current level's objectives from
 * LevelData and GameControll. When FSMState.currentScreenCode is 2, the popup shows the level's
 * required values. When it is 1, it shows the player's current score, the objective texts and a
 * failure message. Popup 1 is used when the level has both a target score and at least one collect
 * goal, and popup 2 is used otherwise. On enable, a stored return from the GamePlay scene reopens
 * the popup once after a second. On first launch, the tutorial event opens the language panel and
 * popup 2 shows a tutorial arrow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Level popup loader.
/// </summary>
public class LevelInfoLoader : MonoBehaviour
{
	/// <summary>
	/// levelPopup1 and levelPopup2 are never active together, and either one being active blocks a
	/// new selection.
	/// </summary>
	public GameObject levelPopup1;	
	public GameObject levelPopup2;
	
	/// <summary>
	/// Shown on first launch a little after popup 2 opens.
	/// </summary>
	public GameObject tutorialArrow;

	public Text popup1LevelNoText;
	public Text popup2LevelNoText;
	
	public Text popup1ClassValue;
	public Text popup1ClassType;
	public Text popup2ClassTypeNValue;
	
	//Pop up 1 Goals
	public GameObject popup1Goal1;	
	/// <summary>
	/// When there is a single goal, Goal1 is used for ItemID 24 and Goal2 for ItemID 37. With two
	/// goals, they follow list order.
	/// </summary>
	public GameObject popup1Goal2;
	public GameObject popup1TargetScore;
	public GameObject popup1TargetText;
	
	//Pop up 2 Goals
	public GameObject popup2Goal1;	
	public GameObject popup2Goal2;
	public GameObject popup2TargetScore;
	/// <summary>
	/// Receives the game-over or failure message when the screen code is 1.
	/// </summary>
	public GameObject popup2GoalsText;
	
	/// <summary>
	/// Disabled on first launch so popup 2 cannot be closed there.
	/// </summary>
	public GameObject popup2CloseButton;
	
	public GameObject tutorialPanel;
	public GameObject languageSelectionPanel;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable ()
	{
		Debug.LogError ("Player Prefs : " + PlayerPrefs.GetString ("PreviousScene"));
		if (!string.IsNullOrEmpty (PlayerPrefs.GetString ("PreviousScene")) && PlayerPrefs.GetString ("PreviousScene").Equals ("GamePlay")) {
			// The popup content is then filled from LevelData.Instance and GameControll.
			int levelNo = PlayerPrefs.GetInt ("LevelNo");
			
			StartCoroutine (OpenLevelInfoPopup (levelNo));
			// The stored scene and level are cleared after the coroutine has captured levelNo, so
			// a later enable does not reopen the popup.
			PlayerPrefs.SetString ("PreviousScene", string.Empty);
			PlayerPrefs.SetInt ("LevelNo", 0);
		}
		if (UserProfileData.Instance.isFirstLaunch) {
			// Only first launches subscribe. OnDisable removes the handler anyway, and removing a
			// delegate that was never added does nothing.
			FSMState.OpenTutorialModeEvent += HandleOnTutorialModeEvent;
		}
		UIManager.OnLevelPopupSelectionEvent += HandleOnLevelPopupSelectionEvent;
	}
	
	/// <summary>
	/// Opens the level info popup.
	/// </summary>
	/// <returns>The level info popup.</returns>
	/// <param name="levelNo">Level no.</param>
	private IEnumerator OpenLevelInfoPopup (int levelNo)
	{
		// This is scaled-time delay, like the other waits here.
		yield return new WaitForSeconds (1f);
		HandleOnLevelPopupSelectionEvent (levelNo);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable ()
	{
		FSMState.OpenTutorialModeEvent -= HandleOnTutorialModeEvent;
		UIManager.OnLevelPopupSelectionEvent -= HandleOnLevelPopupSelectionEvent;
	}
	
	/// <summary>
	/// Handles the on tutorial mode event.
	/// </summary>
	private void HandleOnTutorialModeEvent ()
	{
		// The tutorial event opens the language selection panel and plays its Show animation.
		languageSelectionPanel.SetActive (true);
		languageSelectionPanel.GetComponentInChildren<Animator> ().SetTrigger ("Show");
	}
	
	/// <summary>
	/// Handles the on level popup selection event.
	/// </summary>
	/// <param name="levelNo">Level no.</param>
	private void HandleOnLevelPopupSelectionEvent (int levelNo)
	{
		// A selection that arrives while either popup is open is ignored.
		if (levelPopup1.activeSelf || levelPopup2.activeSelf)
			return;
		// A target of 5000 with one goal opens popup 1. A target of 0 with goals, or a target with
		// no goals, opens popup 2.
		if (LevelData.Instance.objectives.targetScorePoints > 0 && LevelData.Instance.objectives.collectObstacles.Count > 0) {
			//Open popup1
			levelPopup2.SetActive (false);
			levelPopup1.SetActive (true);
			levelPopup1.GetComponentInChildren<Animator> ().SetTrigger ("Show");
			
			// The label is the localized prefix plus the second whitespace-separated word of
			// levelName, so a name like "Level 12" gives 12.
			popup1LevelNoText.text = LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "Map.LevelNoText") +LevelData.Instance.levelName.Split (new char[]{}) [1];
			
			// GameObject.Find searches the scene on each call, so an object with exactly this name
			// must exist.
			if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {

				// Any objectiveClass containing "Moves" uses the moves word, and every other class
				// uses the time word.
				if (LevelData.Instance.objectives.objectiveClass.Contains ("Moves")) {
						popup1ClassType.text =  LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "Map.MovesText");
				} else {
						popup1ClassType.text =  LocalizationManager.instance.GetWord (PlayerPrefs. GetString ("SLanguageL"), "Map.TimeText");
				}
				popup1ClassValue.text = "" + LevelData.Instance.objectives.objectiveClassValue;
			}
			if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
				popup1TargetScore.GetComponentInChildren<Text> ().text = "" + LevelData.Instance.objectives.targetScorePoints;
			}
			// If the score is below the target, the text is game over when rahulExploded is set,
			// or else the failed-to-reach message plus the target. For example, a target of 5000
			// and a score of 3200 shows that message with 5000, and the score label shows 3200. A
			// reached target clears the text.
			if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
				if (LevelData.Instance.objectives.targetScorePoints > GameControll.instance.currentScore) {
					if (GameControll.instance.rahulExploded) {
						popup1TargetText.GetComponent<Text> ().text = LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "GameOver");
					} else {
						popup1TargetText.GetComponent<Text> ().text = LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "Map.YouFailedToReach") + LevelData.Instance.objectives.targetScorePoints;
					}
				} else {
					popup1TargetText.GetComponent<Text> ().text = string.Empty;
				}
				popup1TargetScore.GetComponentInChildren<Text> ().text = "" + GameControll.instance.currentScore;
			}
			
			List<CollectObstacles> goals = LevelData.Instance.objectives.collectObstacles;
			if (goals.Count == 1) {
				// A single goal is placed by its ItemID. Any ID other than 24 or 37 leaves both
				// slots as they were.
				if (goals [0].ItemID == 24) {
					popup1Goal1.SetActive (true);
					popup1Goal2.SetActive (false);
					if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
						popup1Goal1.GetComponentInChildren<Text> ().text = "" + goals [0].Amount;
					} else if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
						// An empty objecivesArray shows the amount twice, so 10 shows as "10/10".
						// Otherwise the first entry's text is copied.
						if (GameControll.instance.objecivesArray.Count == 0) {
							popup1Goal1.GetComponentInChildren<Text> ().text = goals [0].Amount + "/" + goals [0].Amount;
						} else {
							Text goalText1 = (Text)GameControll.instance.objecivesArray [0];
							popup1Goal1.GetComponentInChildren<Text> ().text = goalText1.text;
						}
					}
				} else if (goals [0].ItemID == 37) {
					popup1Goal1.SetActive (false);
					popup1Goal2.SetActive (true);
					if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
						popup1Goal2.GetComponentInChildren<Text> ().text = "" + goals [0].Amount;
					} else if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
						if (GameControll.instance.objecivesArray.Count == 0) {
							popup1Goal2.GetComponentInChildren<Text> ().text = goals [0].Amount + "/" + goals [0].Amount;
						} else {
							Text goalText2 = (Text)GameControll.instance.objecivesArray [0];
							popup1Goal2.GetComponentInChildren<Text> ().text = goalText2.text;
						}
					}
				}
			} else {
				// This branch handles two or more goals, because the outer condition rules out
				// zero. Only the first two goals are shown, and screen code 1 needs two entries in
				// objecivesArray.
				popup1Goal1.SetActive (true);
				popup1Goal2.SetActive (true);
				if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
					popup1Goal1.GetComponentInChildren<Text> ().text = "" + goals [0].Amount;
					popup1Goal2.GetComponentInChildren<Text> ().text = "" + goals [1].Amount;
				} else if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
					Text goalText1 = (Text)GameControll.instance.objecivesArray [0];
					popup1Goal1.GetComponentInChildren<Text> ().text = goalText1.text;
					goalText1 = (Text)GameControll.instance.objecivesArray [1];
					popup1Goal2.GetComponentInChildren<Text> ().text = goalText1.text;
				}
			}
		} else {
			//Open popup2
			levelPopup1.SetActive (false);
			levelPopup2.SetActive (true);
			
			
			levelPopup2.GetComponentInChildren<Animator> ().SetTrigger ("Show");
			
			// On first launch, popup 2 shows the arrow and disables its close button, which leaves
			// play as the way forward.
			if (UserProfileData.Instance.isFirstLaunch) {
				StartCoroutine (ShowArrowPlay ());
			}
			popup2LevelNoText.text = LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "Map.LevelNoText") + LevelData.Instance.levelName.Split (new char[]{}) [1];
			if (UserProfileData.Instance.isFirstLaunch) {
				popup2CloseButton.GetComponent<Button> ().interactable = false;
			} else {
				popup2CloseButton.GetComponent<Button> ().interactable = true;
			}
			
			if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
				if (LevelData.Instance.objectives.objectiveClass.Contains ("Moves")) {
					// Value and localized word share one label, so 25 moves shows as 25 followed
					// by the moves word.
					popup2ClassTypeNValue.text = "" + LevelData.Instance.objectives.objectiveClassValue + LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "Map.MovesText");
				} else {
					popup2ClassTypeNValue.text = "" +  LevelData.Instance.objectives.objectiveClassValue + LocalizationManager.instance.GetWord (PlayerPrefs.GetString ("SLanguageL"), "Map.TimeText");
				}
			}

			// The target-score row shows only for a positive target. In that case popup 1 was
			// skipped because there are no goals, so the goal blocks below hide both slots.
			if (LevelData.Instance.objectives.targetScorePoints > 0) {
				popup2TargetScore.SetActive(true);
				if (GameObject.Find("[ FSM State ]").GetComponent<FSMState>().currentScreenCode == 2) {
					popup2TargetScore.GetComponentInChildren<Text>().text = ""+LevelData.Instance.objectives.targetScorePoints;
				} else if (GameObject.Find("[ FSM State ]").GetComponent<FSMState>().currentScreenCode == 1) {
					if (GameControll.instance.rahulExploded) {
						popup2GoalsText.GetComponent<Text>().text =  LocalizationManager.instance.GetWord(PlayerPrefs.GetString ("SLanguageL"), "GameOver");
					} else {
						popup2GoalsText.GetComponent<Text>().text =  LocalizationManager.instance.GetWord(PlayerPrefs.GetString ("SLanguageL"), "Map.YouFailedToReach")+LevelData.Instance.objectives.targetScorePoints;
					}
					popup2TargetScore.GetComponentInChildren<Text>().text = ""+GameControll.instance.currentScore;
				}
			}
			else {
				Debug.LogError("Only Obsatacles");
				popup2TargetScore.SetActive(false);
			}
			
			// Goals exist in popup 2 only when targetScorePoints is 0 or less, so in these
			// branches popup2GoalsText is set by the goal code rather than by the score block. A
			// list of zero or more than two goals hides both slots.
			List<CollectObstacles> goals = LevelData.Instance.objectives.collectObstacles;
			if (goals.Count == 2) {
				popup2Goal1.SetActive (true);
				popup2Goal2.SetActive (true);
				Debug.LogError("Only Obsatacles 2");
				if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
					popup2Goal1.GetComponentInChildren<Text> ().text = "" + goals [0].Amount;
					popup2Goal2.GetComponentInChildren<Text> ().text = "" + goals [1].Amount;
				} else if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
					Text goalText1 = (Text)GameControll.instance.objecivesArray [0];
					popup2Goal1.GetComponentInChildren<Text> ().text = goalText1.text;
					goalText1 = (Text)GameControll.instance.objecivesArray [1];
					popup2Goal2.GetComponentInChildren<Text> ().text = goalText1.text;
					if (GameControll.instance.rahulExploded) {
						popup2GoalsText.GetComponent<Text>().text =  LocalizationManager.instance.GetWord(PlayerPrefs.GetString ("SLanguageL"), "GameOver");
					} else {
						popup2GoalsText.GetComponent<Text>().text =  LocalizationManager.instance.GetWord(PlayerPrefs.GetString ("SLanguageL"), "Map.YouFailed");
					}
				}
			} else if (goals.Count == 1) {
				Debug.LogError("Only Obsatacles 1");
				// With ItemID 24 on screen code 1, the failure message is written too. With ItemID
				// 37, only the goal text is copied and popup2GoalsText keeps its previous text.
				if (goals [0].ItemID == 24) {
					popup2Goal1.SetActive (true);
					popup2Goal2.SetActive (false);
					if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
						popup2Goal1.GetComponentInChildren<Text> ().text = "" + goals [0].Amount;
					} else if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
						Text goalText1 = (Text)GameControll.instance.objecivesArray [0];
						popup2Goal1.GetComponentInChildren<Text> ().text = goalText1.text;
						if (GameControll.instance.rahulExploded) {
							popup2GoalsText.GetComponent<Text>().text =  LocalizationManager.instance.GetWord(PlayerPrefs.GetString ("SLanguageL"), "GameOver");
						} else {
							popup2GoalsText.GetComponent<Text>().text =  LocalizationManager.instance.GetWord(PlayerPrefs.GetString ("SLanguageL"), "Map.YouFailed");
						}
					}
				} else if (goals [0].ItemID == 37) {
					popup2Goal1.SetActive (false);
					popup2Goal2.SetActive (true);
					if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 2) {
						popup2Goal2.GetComponentInChildren<Text> ().text = "" + goals [0].Amount;
					} else if (GameObject.Find ("[ FSM State ]").GetComponent<FSMState> ().currentScreenCode == 1) {
						Text goalText1 = (Text)GameControll.instance.objecivesArray [0];
						popup2Goal2.GetComponentInChildren<Text> ().text = goalText1.text;
					}
				}
			} else {
				// Normal Level Info for Classic Mode without any goals as NONE.
				popup2Goal1.SetActive (false);
				popup2Goal2.SetActive (false);
			}
		}
	}
	
	
	/// <summary>
	/// Shows the play arrow.
	/// </summary>
	private IEnumerator ShowArrowPlay ()
	{
		// The arrow appears 0.33 s after popup 2's Show trigger.
		yield return new WaitForSeconds (0.33f);
		tutorialArrow.SetActive (true);
	}
}
