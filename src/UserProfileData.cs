using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's profile, saved on the device and on the server as JSON. Instance makes a new
/// profile for this device the first time it is asked for when none has been read.
/// </summary>
[System.Serializable]
public class UserProfileData
{
	private static UserProfileData instance;

	public static UserProfileData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UserProfileData();
				instance.deviceID = SystemInfo.deviceUniqueIdentifier;
				instance.OS = System.Environment.OSVersion.ToString();
			}
			return instance;
		}
		set
		{
			instance = value;
		}
	}

	public string deviceID;
	public string OS;
	public string emailID;

	public bool isFirstLaunch = true;

	public int rajnikanthPowerUpCount;
	public int sachinPowerUpCount;
	public int salmanKhanPowerUpCount;

	public int maxLevelPlayed;
	public int lastPlayedLevel;

	// Best score and stars of each completed level.
	public List<LevelCompletionData> userLevelData = new List<LevelCompletionData>();
	// Level number to how many times it was started, both as text.
	public Dictionary<string, string> numOfTimesLvlPlayedDict = new Dictionary<string, string>();

	public UserProfileData()
	{
	}
}
