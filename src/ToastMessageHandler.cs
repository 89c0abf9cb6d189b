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
		// A newer message cancels the hide scheduled for the one before, so each shows for two seconds.
		CancelInvoke ("ResetToastMessage");
		Invoke ("ResetToastMessage", 2);
	}

	void ResetToastMessage()
	{
		toastMessage.text = string.Empty;
		toastPanel.SetActive (false);
	}
}
