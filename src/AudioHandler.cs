using UnityEngine;

/// <summary>
/// Plays the button's click sound unless sound is off; the settings' Volume element turns the
/// game's sound off and on.
/// </summary>
public class AudioHandler : MonoBehaviour
{
	public void ToggleSound()
	{
		bool soundOn = string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true");
		PlayerPrefs.SetString("isSoundOn", soundOn ? "false" : "true");
	}

	public void PlaySound()
	{
		// An unset preference counts as sound on.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
		{
			GetComponent<AudioSource>().Play();
		}
	}
}
