using UnityEngine;
using System;
using System.Collections;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Talks to the game server at serverURL: fetches the level data and config, and saves and fetches
/// the user profile by e-mail. Every answer comes back through the static events.
/// </summary>
public class ServerSideManager : MonoBehaviour
{
	public static event Action<string> onLevelDataConfigFetchedEvent;
	public static event Action onNoLevelDataConfigFetchedEvent;
	public static event Action<string> onUserProfileDataFetchedEvent;
	public static event Action onNoUserProfileDataFetchedEvent;
	public static event Action onErroMsgFetchedEvent;

	public string serverURL = "http://127.0.0.1:8080/";

	public void getLevelDataFromServer()
	{
		StartCoroutine(FetchLevelData());
	}

	IEnumerator FetchLevelData()
	{
		WWW www = new WWW(serverURL + "leveldata");
		yield return www;

		// With no answer the caller falls back to the copy saved on the device.
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.LogError("Level data not fetched : " + www.error);
			if (onNoLevelDataConfigFetchedEvent != null)
			{
				onNoLevelDataConfigFetchedEvent();
			}
		}
		else
		{
			if (onLevelDataConfigFetchedEvent != null)
			{
				onLevelDataConfigFetchedEvent(www.text);
			}
		}
	}

	/// <summary>
	/// Saves the current profile on the server under its e-mail.
	/// </summary>
	public void sendUserProfileDataToServer()
	{
		StartCoroutine(SendUserProfileData());
	}

	IEnumerator SendUserProfileData()
	{
		WWWForm form = new WWWForm();
		form.AddField("email", UserProfileData.Instance.emailID);
		form.AddField("profile", JsonWriter.Serialize(UserProfileData.Instance));
		WWW www = new WWW(serverURL + "profile/save", form.data, form.headers);
		yield return www;

		if (www.error != null)
		{
			Debug.LogError("Profile not saved : " + www.error);
			if (onErroMsgFetchedEvent != null)
			{
				onErroMsgFetchedEvent();
			}
		}
		else
		{
			Debug.Log("Profile saved on server : " + www.text);
		}
	}

	public void getUserProfileDataFromServer(string email)
	{
		StartCoroutine(GetUserProfileData(email));
	}

	IEnumerator GetUserProfileData(string email)
	{
		WWWForm form = new WWWForm();
		form.AddField("email", email);
		WWW www = new WWW(serverURL + "profile/get", form.data, form.headers);
		yield return www;

		if (www.error != null)
		{
			Debug.LogError("Profile not fetched : " + www.error);
			if (onErroMsgFetchedEvent != null)
			{
				onErroMsgFetchedEvent();
			}
		}
		else if (string.IsNullOrEmpty(www.text) || www.text.Trim().Equals("no data"))
		{
			// The server knows no profile for this e-mail.
			if (onNoUserProfileDataFetchedEvent != null)
			{
				onNoUserProfileDataFetchedEvent();
			}
		}
		else
		{
			if (onUserProfileDataFetchedEvent != null)
			{
				onUserProfileDataFetchedEvent(www.text);
			}
		}
	}
}
