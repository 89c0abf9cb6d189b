using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The level editor scene's camera script. Staging levels come from LevelManager; production
/// levels are fetched here from the production server into the prod lists.
/// </summary>
public class LevelEditor : MonoBehaviour
{
	public static string citySelected;

	public bool isStaginServer;

	public string productionServerURL = "http://127.0.0.1:8080/";

	public List<LevelData> prodPittsBurghLevelDataList = new List<LevelData>();
	public List<LevelData> prodRomaLevelDataList = new List<LevelData>();
	public List<LevelData> prodKentuckyLevelDataList = new List<LevelData>();
	public List<LevelData> prodLondonLevelDataList = new List<LevelData>();
	public List<LevelData> prodNewYorkLevelDataList = new List<LevelData>();

	void Awake()
	{
		// The server chosen last time (UIManager.fnSetServerType); production when none was chosen.
		isStaginServer = PlayerPrefs.GetString("Server").Equals("Staging");
	}

	void Start()
	{
		StartCoroutine(FetchProductionLevelData());
	}

	IEnumerator FetchProductionLevelData()
	{
		WWW www = new WWW(productionServerURL + "leveldata");
		yield return www;

		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.LogError("Production level data not fetched : " + www.error);
			yield break;
		}

		LevelData[] levels = FileManager.parseLevelDataConfig(www.text).levels;
		prodPittsBurghLevelDataList = FileManager.levelDataListForCity(levels, "PittsburghPA");
		prodRomaLevelDataList = FileManager.levelDataListForCity(levels, "BenvenutiARoma");
		prodKentuckyLevelDataList = FileManager.levelDataListForCity(levels, "LouisvilleKentucky");
		prodLondonLevelDataList = FileManager.levelDataListForCity(levels, "London");
		prodNewYorkLevelDataList = FileManager.levelDataListForCity(levels, "NewYork");
		Debug.Log("Production levels read : " + levels.Length);
	}
}
