using UnityEngine;

/// <summary>
/// Holds the gameplay settings panel and its button that UIGoalLayoutScript hands over for the
/// layout in use. The device back key that would close them is not part of this engine.
/// </summary>
public class GamePlayBackButtonHandler : MonoBehaviour
{
	public GameObject settingsPanel;
	public GameObject settingsButton;
}
