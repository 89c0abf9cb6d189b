using UnityEngine;
using System;

/// <summary>
/// Switches between the level map and the gameplay screen on UIManager's state changes: 1 is
/// gameplay, 2 the level map. currentScreenCode is 0 while the lobby is shown, until the level data
/// is read and the lobby's ready objects ("Tap Here", the profile manager) come on.
/// </summary>
public class FSMState : MonoBehaviour
{
	public static event Action OpenTutorialModeEvent;

	public GameObject levelMapScreen;
	public GameObject gamePlayScreen;

	public GameObject[] lobbyReadyObjects;

	public int currentScreenCode = 0;

	private bool lobbyReady = false;

	void Update()
	{
		// The same wait as the posters: the list's Capacity is nonzero once the levels are read.
		if (currentScreenCode == 0 && !lobbyReady && GameObject.Find("LevelManager").GetComponent<LevelManager>().levelDataList.Capacity > 0)
		{
			lobbyReady = true;
			foreach (GameObject readyObject in lobbyReadyObjects)
			{
				readyObject.SetActive(true);
			}
		}
	}

	void OnEnable()
	{
		UIManager.OnStateChangeEvent += HandleOnStateChangeEvent;
	}

	void OnDisable()
	{
		UIManager.OnStateChangeEvent -= HandleOnStateChangeEvent;
	}

	void HandleOnStateChangeEvent(int state)
	{
		if (state == 1)
		{
			currentScreenCode = 1;
			levelMapScreen.SetActive(false);
			gamePlayScreen.SetActive(true);
		}
		else if (state == 2)
		{
			bool fromLobby = currentScreenCode == 0;
			currentScreenCode = 2;
			gamePlayScreen.SetActive(false);
			levelMapScreen.SetActive(true);
			// Raised once the map is on, so the map's listeners have subscribed in their OnEnable,
			// and only when the map follows the lobby.
			if (fromLobby && UserProfileData.Instance.isFirstLaunch)
			{
				if (OpenTutorialModeEvent != null)
				{
					OpenTutorialModeEvent();
				}
			}
		}
	}
}
