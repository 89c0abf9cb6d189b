using UnityEngine;
using UnityEngine.UI;

public class ToastMessageHandler : MonoBehaviour 
{
	public GameObject toastPanel;
	public Text toastMessage;

	void Start () 
	{
	
	}

	void OnGUI()
	{
	}

	public void SetToastMessage(string message)
	{
		// The language comes from the "SLanguageL" preference and the message is used as a lookup
		// key.
		toastMessage.text = LocalizationManager.instance.GetWord(PlayerPrefs.GetString("SLanguageL"), message);
		toastPanel.SetActive (true);
		// Each call schedules another hide, so an earlier timer can hide a newer message early.
		Invoke ("ResetToastMessage", 2);
	}

	void ResetToastMessage()
	{
		toastMessage.text = string.Empty;
		toastPanel.SetActive (false);
	}
}
