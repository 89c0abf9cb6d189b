using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Keeps the level data file and the user profile on the device, under persistentDataPath, and
/// builds the level lists and the config from the level data file.
/// </summary>
public class FileManager : MonoBehaviour
{
	const string levelDataFileName = "levelDataConfig.json";
	const string userProfileFileName = "userProfileData.json";

	/// <summary>
	/// The level data file as a whole: the config and every level in level order.
	/// </summary>
	public class LevelDataConfig
	{
		public ConfigData config;
		public LevelData[] levels;
	}

	string LevelDataPath
	{
		get { return Path.Combine(Application.persistentDataPath, levelDataFileName); }
	}

	string UserProfilePath
	{
		get { return Path.Combine(Application.persistentDataPath, userProfileFileName); }
	}

	public void saveLevelDataToSDCard(string levelData)
	{
		File.WriteAllText(LevelDataPath, levelData);
	}

	/// <summary>
	/// Fills ConfigData.Instance and LevelManager's level lists from the saved level data file. A
	/// missing file leaves them as they are.
	/// </summary>
	public void readLevelDataFromSDCard()
	{
		if (!File.Exists(LevelDataPath))
		{
			Debug.LogError("No level data file at " + LevelDataPath);
			return;
		}
		string levelData = File.ReadAllText(LevelDataPath);
		LevelDataConfig levelDataConfig = parseLevelDataConfig(levelData);

		ConfigData.Instance = levelDataConfig.config;

		LevelManager levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
		levelManager.levelDataJson = levelData;
		levelManager.levelDataList = new List<LevelData>(levelDataConfig.levels);
		levelManager.PittsBurghLevelDataList = levelDataListForCity(levelDataConfig.levels, "PittsburghPA");
		levelManager.RomaLevelDataList = levelDataListForCity(levelDataConfig.levels, "BenvenutiARoma");
		levelManager.KentuckyLevelDataList = levelDataListForCity(levelDataConfig.levels, "LouisvilleKentucky");
		levelManager.LondonLevelDataList = levelDataListForCity(levelDataConfig.levels, "London");
		levelManager.NewYorkLevelDataList = levelDataListForCity(levelDataConfig.levels, "NewYork");
		Debug.Log("Levels read : " + levelManager.levelDataList.Count);
	}

	/// <summary>
	/// Parses the level data text.
	/// </summary>
	public static LevelDataConfig parseLevelDataConfig(string levelData)
	{
		return JsonReader.Deserialize<LevelDataConfig>(levelData);
	}

	public static List<LevelData> levelDataListForCity(LevelData[] levels, string city)
	{
		return new List<LevelData>(Array.FindAll(levels, level => level.city == city));
	}

	/// <summary>
	/// Reads the saved profile into UserProfileData.Instance; false when none has been saved.
	/// </summary>
	public bool readUserProfileDataFromSDCard()
	{
		if (!File.Exists(UserProfilePath))
		{
			return false;
		}
		UserProfileData.Instance = JsonReader.Deserialize<UserProfileData>(File.ReadAllText(UserProfilePath));
		return true;
	}

	public void saveUserProfileDataToSDCard()
	{
		File.WriteAllText(UserProfilePath, JsonWriter.Serialize(UserProfileData.Instance));
	}
}
