using System;
using System.IO;

/// <summary>
/// The settings that point the game at this machine. Every default stays on this machine: the
/// device's data folder under the temp folder, the server stand-in on 127.0.0.1.
/// </summary>
public sealed class StartOptions
{
	/// <summary>The device's data folder (Application.persistentDataPath), kept with a trailing separator.</summary>
	public string DataPath = Path.Combine(Path.GetTempPath(), "game-data") + Path.DirectorySeparatorChar;
	public int ScreenWidth = 1080;
	public int ScreenHeight = 1920;
	public string DeviceId = "device-0001";
	public int RandomSeed = 1;
	/// <summary>Whether the server stand-in runs. When down, the game's server address answers nothing.</summary>
	public bool ServerUp = true;
	/// <summary>Whether the device has a network: when off, posters.example and 8.8.8.8 are not mapped.</summary>
	public bool NetworkUp = true;
	/// <summary>The scene built at launch: "Main", "LevelEditor", "TabbedMenu", "GUITest", "CoroutineTest".</summary>
	public string Scene = SceneBuilder.MainScene;
	/// <summary>Print every new log line after a command (otherwise only exceptions, Flurry, URLs and toasts).</summary>
	public bool LogAll;

	/// <summary>The server stand-in's own folder for the profiles it keeps, shared by every device.</summary>
	public string ProfilesFolder = Path.Combine(Path.GetTempPath(), "game-server-profiles");

	/// <summary>Reads "--data DIR --server-data DIR --screen WxH --device ID --seed N --server off --net off --scene NAME --log all".</summary>
	public static StartOptions Parse(string[] args, out string scriptFile)
	{
		StartOptions o = new StartOptions();
		scriptFile = null;
		for (int i = 0; i < args.Length; i++)
		{
			string a = args[i];
			string v = i + 1 < args.Length ? args[i + 1] : "";
			switch (a)
			{
				case "--data": o.DataPath = Path.GetFullPath(v).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; i++; break;
				case "--server-data": o.ProfilesFolder = Path.GetFullPath(v); i++; break;
				case "--screen":
					string[] wh = v.Split('x');
					o.ScreenWidth = int.Parse(wh[0]);
					o.ScreenHeight = int.Parse(wh[1]);
					i++;
					break;
				case "--device": o.DeviceId = v; i++; break;
				case "--seed": o.RandomSeed = int.Parse(v); i++; break;
				case "--server": o.ServerUp = v != "off"; i++; break;
				case "--net": o.NetworkUp = v != "off"; i++; break;
				case "--scene": o.Scene = v; i++; break;
				case "--log": o.LogAll = v == "all"; i++; break;
				default:
					if (a.StartsWith("--"))
						throw new ArgumentException("unknown option " + a);
					scriptFile = a;
					break;
			}
		}
		return o;
	}
}
