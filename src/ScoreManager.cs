/*
 * Exposes a UI Text field for the move count; it has no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	public Text MovesText;
}
