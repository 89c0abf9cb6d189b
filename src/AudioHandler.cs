using UnityEngine;

/// <summary>
/// Plays the button's click sound unless sound is off.
/// </summary>
public class AudioHandler : MonoBehaviour
{
	public void PlaySound()
	{
		// An unset preference counts as sound on.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("isSoundOn")) || PlayerPrefs.GetString("isSoundOn").Equals("true"))
		{
			GetComponent<AudioSource>().Play();
		}
	}
}
