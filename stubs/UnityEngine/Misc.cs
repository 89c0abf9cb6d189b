// Stand-in for Unity's small static services: Application, Debug, Time, Screen, Input, Event, GUI,
// PlayerPrefs, SystemInfo, Handheld and HideInInspector (Unity can't be had here). Values come from
// EngineHost's settings; device-only calls are plain.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		// As given in the settings (the start passes it with a trailing separator); the folder exists, as on a device.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		// Loads at the end of the current frame, as Unity does.
		public static void LoadLevel(string name) => EngineHost.levelToLoad = name;

		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
			EngineHost.Log("Application.OpenURL: " + url);
		}

		public static void Quit() => EngineHost.ApplicationQuit();
	}

	public static class Debug
	{
		public static void Log(object message) => EngineHost.Log(message?.ToString() ?? "Null");
		public static void LogError(object message) => EngineHost.Log(message?.ToString() ?? "Null");
	}

	public static class Time
	{
		public static float time => (float)EngineHost.now;
		public static float deltaTime => EngineHost.FrameTime;
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
	}

	public static class Input
	{
		public static Vector3 mousePosition => EngineHost.mousePosition;
		public static bool multiTouchEnabled { get; set; } = true;
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7 }

	public class Event
	{
		internal Event(EventType type) { this.type = type; }

		public static Event current { get; internal set; }
		public EventType type { get; }
	}

	public static class GUI
	{
		// Drawn labels are what EngineHost.GuiLabels holds after the frame's Repaint.
		public static void Label(Rect position, string text)
		{
			if (Event.current?.type == EventType.Repaint) EngineHost.GuiLabels.Add(text);
		}

		// True on the mouse-up that lands in the rectangle (GUI coordinates: origin top-left).
		public static bool Button(Rect position, Texture image) =>
			Event.current?.type == EventType.MouseUp
			&& position.Contains(EngineHost.mousePosition.x, EngineHost.ScreenHeight - EngineHost.mousePosition.y);
	}

	// Kept in "PlayerPrefs.json" under the persistent data path: read lazily, written on every Set.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath),
							new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
						: new Dictionary<string, object>();
				return prefs;
			}
		}

		internal static void Forget() => prefs = null;

		static void Save()
		{
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}

		public static int GetInt(string key) => Prefs.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : 0;
		public static string GetString(string key) => Prefs.TryGetValue(key, out var v) && v is string s ? s : "";
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; Save(); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => EngineHost.DeviceId;
	}

	public enum AndroidActivityIndicatorStyle { Small = 2 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
