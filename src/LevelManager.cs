/*
 * Persistent singleton that gets the level definitions and sets the active level. Start asks
 * ServerSideManager for level data. On success the JSON is timestamped in PlayerPrefs, written
 * through FileManager and read back through it. On failure FileManager reads the copy it saved
 * earlier. Awake must find FileManager and ServerSideManager by object name before Start uses
 * them. When the UI reports a level number, the matching entry of levelDataList becomes
 * LevelData.Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
		
		private static volatile LevelManager _instance;
		private static object lockingObject = new UnityEngine.Object();
		
		/// <summary>
		/// Found lazily by the scene object name "LevelManager" under a double-checked lock. If no
		/// object has that name, Find returns null and the GetComponent call throws.
		/// </summary>
		public static LevelManager Instance
		{
			get 
			{
				if (_instance == null)
				{
					lock (lockingObject)
					{
						if (_instance == null)
						{
							
							_instance=GameObject.Find("LevelManager").GetComponent<LevelManager>();
						}
					}
				}
				return _instance;
				
			}
		}
		
		FileManager fileManager;
		ServerSideManager serverSideManager;
		
		
		[HideInInspector]
		public string levelDataJson;
		
		[HideInInspector]
		public List<LevelData> levelDataList=new List<LevelData>();
		[HideInInspector]
		public List<LevelData> PittsBurghLevelDataList=new List<LevelData>();
		[HideInInspector]
		public List<LevelData> RomaLevelDataList=new List<LevelData>();
		[HideInInspector]
		public List<LevelData> KentuckyLevelDataList=new List<LevelData>();
		[HideInInspector]
		public List<LevelData> LondonLevelDataList=new List<LevelData>();
		[HideInInspector]
		public List<LevelData> NewYorkLevelDataList=new List<LevelData>();
		
		
		void Awake()
		{
				// Kept across scene loads, so the level lists and the static event subscriptions
				// stay with this one object.
				DontDestroyOnLoad(gameObject);
				Application.targetFrameRate = 50;
				
				fileManager       =GameObject.Find("FileManager").GetComponent<FileManager>();
				serverSideManager =GameObject.Find("ServerSideManager").GetComponent<ServerSideManager>();
				Input.multiTouchEnabled=false;
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
				// Needs the subscriptions made in OnEnable, which Unity runs before Start, so a
				// fast reply still reaches the handlers.
				serverSideManager.getLevelDataFromServer();  
		}
		
		void OnEnable()
		{     
				// The events are static, so each subscription here is removed in OnDisable to stop
				// a disabled manager from being called.
				ServerSideManager.onLevelDataConfigFetchedEvent+=LevelDataConfigFetchedFromServer;
				ServerSideManager.onNoLevelDataConfigFetchedEvent+=HandleonNoLevelDataConfigFetchedEvent;
				UIManager.OnLevelNumSelectedEvent+=setLevelDataClassForLevelNum;				
		}
		
		
		void OnDisable()
		{
				ServerSideManager.onLevelDataConfigFetchedEvent-=LevelDataConfigFetchedFromServer;
				ServerSideManager.onNoLevelDataConfigFetchedEvent-=HandleonNoLevelDataConfigFetchedEvent;
				UIManager.OnLevelNumSelectedEvent-=setLevelDataClassForLevelNum;
		}
		
		void HandleonNoLevelDataConfigFetchedEvent ()
		{
				fileManager.readLevelDataFromSDCard();
		}	
		
		void LevelDataConfigFetchedFromServer(string levelData)
		{   
				// The local fetch time is stored as text in the "yyyy-MM-dd HH:mm:ss" format under
				// "timestamp_lvl_data".
				PlayerPrefs.SetString("timestamp_lvl_data" ,System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				fileManager.saveLevelDataToSDCard(levelData);	
				Debug.Log("Server Calling readLevelDataFromSDCard inside levelmanager");
				// Reading the file just saved means server data and offline data go through the
				// same load path.
				fileManager.readLevelDataFromSDCard();
		}
		
		
		/// <summary>
		/// Level numbers are 1-based, so level 1 maps to index 0. Level 0, a negative number or a
		/// number above the list count throws ArgumentOutOfRangeException.
		/// </summary>
		public void setLevelDataClassForLevelNum(int level)
		{		
				LevelData.Instance = levelDataList[(level-1)];
				// Split() with no arguments splits on whitespace, so [1] is the second word of
				// levelName, and a name with no space throws.
				Debug .LogError( LevelData .Instance .objectives.targetScorePoints+"   "+LevelData .Instance .objectives.collectObstacles.Capacity+"  "+LevelData .Instance .levelName.Split()[1]);			
		}
		
		void onLevelCompletedEvent(LevelCompletedEvent levelCompletedArgs)
		{
		}
}
