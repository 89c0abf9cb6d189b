using UnityEngine;

/// <summary>
/// Holds the gameplay settings panel and its button that UIGoalLayoutScript hands over for the
/// layout in use.
/// </summary>
public class GamePlayBackButtonHandler : MonoBehaviour
{
	public GameObject settingsPanel;
	public GameObject settingsButton;
}
