/*
 * Draws a test screen with four localized labels stacked above the screen centre, plus two texture
 * buttons that switch the shared LocalizationManager between the EN and HI tags.
 */
using UnityEngine;

public class GUITest : MonoBehaviour
{
	public Texture EN;
	public Texture HI;

	// Use this for initialization
	void Start ()
	{
		// This does nothing when EN is already the saved language, because SetLang only acts on a
		// change.
		LocalizationManager.instance.SetLang("EN");
	}

	void OnGUI ()
	{
		// Each label is 128 by 32, centred horizontally, and the rows step up by 32 pixels; on a
		// 1920x1080 screen this first one sits at (896, 524).
		GUI.Label (new Rect (Screen.width / 2 - 64, Screen.height / 2 - 16, 128, 32), LocalizationManager.instance.GetWord("Map.MovesText"));
		GUI.Label (new Rect (Screen.width / 2 - 64, Screen.height / 2 - 48, 128, 32), LocalizationManager.instance.GetWord("Map.TimeText"));
		GUI.Label (new Rect (Screen.width / 2 - 64, Screen.height / 2 - 80, 128, 32), LocalizationManager.instance.GetWord("Loading"));
		GUI.Label (new Rect (Screen.width / 2 - 64, Screen.height / 2 - 112, 128, 32), LocalizationManager.instance.GetWord("Map.HelpText"));	


		if ((GUI.Button (new Rect (8, 8, 96, 64), EN)))
			LocalizationManager.instance.SetLang("EN");

		if ((GUI.Button (new Rect (8, 80, 96, 64), HI)))
			LocalizationManager.instance.SetLang("HI");

	}
}
