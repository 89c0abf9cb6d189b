/*
 * Keeps the singleton user profile in step between local storage and the server. Start loads the
 * profile from file, and when that read fails it seeds the power-up counts from ConfigData and
 * saves them at once. The profile is written back when the app pauses or quits. A server fetch
 * replaces the whole profile with the deserialized JSON, saves it, logs an analytics event, shows
 * a toast and raises OnUserProfileSavedEvent; the no-data and error events only show a toast.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using Pathfinding.Serialization.JsonFx;

public class UserProfileManager : MonoBehaviour {


	private FileManager fileManager;

	private ServerSideManager serverSideManager;

	public static event Action OnUserProfileSavedEvent;

	/// <summary>
	/// The handlers are attached to static events, so OnDisable must detach them, or a disabled or
	/// destroyed component would still be called.
	/// </summary>
	void OnEnable(){
		ServerSideManager.onUserProfileDataFetchedEvent += OnUserProfileFetchedEvent;
		ServerSideManager.onNoUserProfileDataFetchedEvent += OnNoUserProfileFetchedEvent;
		ServerSideManager.onErroMsgFetchedEvent += OnErroMsgFetchedEvent;
	}

	void OnDisable(){
		ServerSideManager.onUserProfileDataFetchedEvent -= OnUserProfileFetchedEvent;
		ServerSideManager.onNoUserProfileDataFetchedEvent -= OnNoUserProfileFetchedEvent;
		ServerSideManager.onErroMsgFetchedEvent -= OnErroMsgFetchedEvent;
	}

	// Use this for initialization
	void Start () 
	{
		fileManager = GameObject.Find ("FileManager").GetComponent<FileManager> ();
		serverSideManager = GameObject.Find ("ServerSideManager").GetComponent<ServerSideManager> ();

		if (!fileManager.readUserProfileDataFromSDCard ()) 
		{
			UserProfileData.Instance.rajnikanthPowerUpCount = ConfigData.Instance.defaultRajniPowerUpCount;
			UserProfileData.Instance.sachinPowerUpCount = ConfigData.Instance.defaultSachinPowerUpCount;
			UserProfileData.Instance.salmanKhanPowerUpCount = ConfigData.Instance.defaultSalmanPowerUpCount;
			Debug.LogError("UserProfile Default : "+ConfigData.Instance.defaultRajniPowerUpCount);
			fileManager.saveUserProfileDataToSDCard();
		}
	}

	void OnApplicationPause(bool paused){
		// Saves only on going to the background, not on resume.
		if(paused)
		   fileManager.saveUserProfileDataToSDCard();
	}

	void OnApplicationQuit(){
		fileManager.saveUserProfileDataToSDCard();
	}

	void OnUserProfileFetchedEvent (string userProfile) 
	{
		// Assigns a new instance instead of merging fields into the current one.
		UserProfileData.Instance = JsonReader.Deserialize<UserProfileData> (userProfile);
		fileManager.saveUserProfileDataToSDCard();

		// Analytics failures are caught and logged so the toast and the saved event still run.
		try
		{
			Dictionary<string, string> flurryDict = new Dictionary<string,string>();
			flurryDict.Add("DeviceID",SystemInfo.deviceUniqueIdentifier);
			flurryDict.Add("EmailID",UserProfileData.Instance.emailID);
			FlurryAgent.Instance.logEvent("Download_Button_Successful_Taps",flurryDict);
		}catch(Exception e)
		{
			Debug.LogError(e.StackTrace.ToString());
		}
		GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.DataDownLoadedSucc");

		// Checked for null because raising an event with no subscribers would throw.
		if (OnUserProfileSavedEvent != null) {
			OnUserProfileSavedEvent();
		}

	}

	void OnNoUserProfileFetchedEvent () {

		GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.NoDataFound");
	}

	void OnErroMsgFetchedEvent () {
		
		
			GameObject.Find ("ToastMessageHandler").GetComponent<ToastMessageHandler> ().SetToastMessage ("Toast.ServerDown");
	}



	
}
