using System;
using System.IO;
using System.Text;
using Xunit;

// The engine's state is process-wide, so games run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A device: its own data folder, removed when the test ends.</summary>
sealed class Device : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

	/// <summary>The server stand-in's profile folder, when this device's run starts the server.</summary>
	public string ServerPath
	{
		get { return DataPath.TrimEnd(Path.DirectorySeparatorChar) + "-server-profiles"; }
	}

	public string File(string name)
	{
		return Path.Combine(DataPath, name);
	}

	public void Dispose()
	{
		string folder = DataPath.TrimEnd(Path.DirectorySeparatorChar);
		foreach (string dir in new[] { folder, ServerPath })
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
	}
}

/// <summary>One launch of the game through the start's session, on a device's data folder.</summary>
sealed class TestGame : IDisposable
{
	public const string MapCanvas = "LevelMap/Canvas";
	public readonly GameSession Session;

	/// <summary>The server keeps its profiles in the device's folder, or in another device's when given.</summary>
	public TestGame(Device device, bool serverUp = true, bool networkUp = true, string scene = "Main", int seed = 1, Device server = null)
	{
		Session = GameSession.Start(new StartOptions { DataPath = device.DataPath, ProfilesFolder = (server ?? device).ServerPath, ServerUp = serverUp, NetworkUp = networkUp, Scene = scene, RandomSeed = seed });
	}

	/// <summary>Runs the commands in order and returns all they printed.</summary>
	public string Do(params string[] commands)
	{
		StringBuilder all = new StringBuilder();
		foreach (string command in commands)
			all.Append(Session.Execute(command));
		return all.ToString();
	}

	/// <summary>From launch to the level map, with the first-launch language popup closed.</summary>
	public string ToMap()
	{
		return Do("wait 3", "call LobbyCanvas/TapHere UIManager.StartLevelMapScene", "wait 1",
			"call " + MapCanvas + " UIManager.ClosePopup " + MapCanvas + "/LanguageSelectionPopup", "wait 1");
	}

	public static string LevelButton(int level)
	{
		return MapCanvas + "/ScrollView/Content/" + (level - 1) / 6 + "/Level" + level;
	}

	/// <summary>Picks a level on the map: its info popup opens.</summary>
	public string PickLevel(int level)
	{
		return Do("call " + LevelButton(level) + " UIManager.SetLevelDataInstance " + LevelButton(level) + "/Text", "wait 1");
	}

	/// <summary>Picks a level and presses play in its info popup: the board is ready after the wait.</summary>
	public string Play(int level)
	{
		PickLevel(level);
		string popup = MapCanvas + (GameObjectActive(MapCanvas + "/LevelInfo_PopUp1") ? "/LevelInfo_PopUp1" : "/LevelInfo_PopUp2");
		return Do("call " + MapCanvas + " UIManager.HidePopUp " + popup + "/Panel", "call " + popup + "/Panel/Play UIManager.StartGameplay", "wait 3");
	}

	public static bool GameObjectActive(string path)
	{
		UnityEngine.GameObject go = UnityEngine.GameObject.Find(path);
		return go != null;
	}

	public void Dispose()
	{
		Session.Dispose();
	}
}
