using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using GameServer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One run of the game: points the engine at this machine, starts the server stand-in, builds the
/// scene and plays typed commands through the engine's input path. Execute returns what the
/// command printed.
/// </summary>
public sealed class GameSession : IDisposable
{
	public StartOptions Options { get; private set; }
	/// <summary>The server stand-in, or null when the options say it is down. Tests may stop it.</summary>
	public GameServerStandIn Server { get; private set; }
	public SceneBuilder Builder { get; private set; }
	public bool QuitRequested { get { return EngineHost.QuitRequested; } }

	int logSeen, urlSeen;
	string lastToast = "";
	StringBuilder output = new StringBuilder();

	public static GameSession Start(StartOptions options)
	{
		GameSession session = new GameSession();
		session.Options = options;
		Directory.CreateDirectory(options.DataPath);

		int port;
		if (options.ServerUp)
		{
			session.Server = new GameServerStandIn(Path.Combine(AppContext.BaseDirectory, "Data", "levelDataConfig.json"), options.ProfilesFolder);
			session.Server.Start();
			port = session.Server.Port;
		}
		else
		{
			// A port nothing listens on: the game's requests fail as with its server down.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}

		EngineHost.PersistentDataPath = options.DataPath;
		EngineHost.ScreenWidth = options.ScreenWidth;
		EngineHost.ScreenHeight = options.ScreenHeight;
		EngineHost.DeviceId = options.DeviceId;
		EngineHost.RandomSeed = options.RandomSeed;
		EngineHost.Reset();
		ForgetStatics();
		EngineHost.HostMap.Clear();
		if (options.NetworkUp)
		{
			// The posters come from the server stand-in; the ping target is the machine itself.
			EngineHost.HostMap["posters.example"] = "127.0.0.1:" + port;
			EngineHost.HostMap["8.8.8.8"] = "127.0.0.1";
		}

		session.Builder = new SceneBuilder("http://127.0.0.1:" + port + "/");
		session.Builder.Install();
		session.Builder.Build(options.Scene);
		return session;
	}

	/// <summary>
	/// A launch starts a fresh process on a device, so runs one after another in one process (the
	/// tests) must not see the last run: the game's singletons are forgotten, and handlers of the
	/// last run's (now destroyed) scripts are dropped from static events, the store plug-in's too.
	/// </summary>
	static void ForgetStatics()
	{
		foreach (Type t in typeof(GameControll).Assembly.GetTypes().Concat(typeof(Soomla.Store.StoreEvents).Assembly.GetTypes()))
		{
			bool game = t.Assembly == typeof(GameControll).Assembly;
			if (!game && (t.Namespace == null || !t.Namespace.StartsWith("Soomla")))
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsInitOnly || f.IsLiteral)
					continue;
				if (game && f.FieldType == t)
					f.SetValue(null, null);
				else if (typeof(Delegate).IsAssignableFrom(f.FieldType) && f.GetValue(null) is Delegate handlers)
					f.SetValue(null, Delegate.Combine(handlers.GetInvocationList().Where(d => !(d.Target is UnityEngine.Object o) || o != null).ToArray()));
			}
		}
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Server != null)
			Server.Stop();
	}

	/// <summary>Runs one command line and returns what it printed.</summary>
	public string Execute(string commandLine)
	{
		output.Clear();
		List<string> words = Split(commandLine);
		if (words.Count == 0)
			return "";
		try
		{
			Run(words);
		}
		catch (Exception e)
		{
			Print("error: " + e.Message);
		}
		NoteToast();
		PrintNews();
		return output.ToString();
	}

	void Run(List<string> w)
	{
		switch (w[0])
		{
			case "wait":
				Frames(Number(w, 1) / 0.02f);
				break;
			case "show":
				Show();
				break;
			case "tap":
				Tap(Number(w, 1), Number(w, 2));
				break;
			case "swipe":
				Swipe(Number(w, 1), Number(w, 2), Number(w, 3), Number(w, 4));
				break;
			case "tapcell":
				{
					Vector2 a = CellOnScreen((int)Number(w, 1), (int)Number(w, 2));
					Tap(a.x, a.y);
				}
				break;
			case "swipecell":
				{
					Vector2 a = CellOnScreen((int)Number(w, 1), (int)Number(w, 2));
					Vector2 b = CellOnScreen((int)Number(w, 3), (int)Number(w, 4));
					Swipe(a.x, a.y, b.x, b.y);
				}
				break;
			case "call":
				if (w.Count < 3)
					throw new ArgumentException("usage: call PATH Component.Method [ARG]");
				Call(w[1], w[2], w.Count > 3 ? string.Join(" ", w.Skip(3)) : null);
				break;
			case "type":
				if (w.Count < 2)
					throw new ArgumentException("usage: type PATH TEXT");
				Text text = TextAt(Object(w[1]));
				if (text == null)
					throw new ArgumentException("no Text at " + w[1]);
				text.text = string.Join(" ", w.Skip(2));
				break;
			case "quit":
				EngineHost.ApplicationQuit();
				break;
			default:
				throw new ArgumentException("unknown command " + w[0] + " (wait, show, tap, swipe, tapcell, swipecell, call, type, quit)");
		}
	}

	#region Input

	void Frames(float count)
	{
		for (int i = 0; i < (int)Math.Round(count); i++)
		{
			EngineHost.Frame();
			NoteToast();
		}
	}

	void Tap(float x, float y)
	{
		EngineHost.MouseDown(x, y);
		Frames(1);
		EngineHost.MouseUp(x, y);
		Frames(1);
	}

	void Swipe(float x1, float y1, float x2, float y2)
	{
		EngineHost.MouseDown(x1, y1);
		Frames(1);
		EngineHost.MouseMove((x1 + x2) / 2, (y1 + y2) / 2);
		Frames(1);
		EngineHost.MouseMove(x2, y2);
		Frames(1);
		EngineHost.MouseUp(x2, y2);
		Frames(1);
	}

	/// <summary>The screen point (origin bottom-left) of the tile at grid point (col, row), through Camera.main.</summary>
	Vector2 CellOnScreen(int col, int row)
	{
		ConnectorItem[,] tiles = Tiles();
		if (tiles == null || tiles[col, row] == null)
			throw new ArgumentException("no board tile at " + col + " " + row);
		Vector3 world = tiles[col, row].transform.position;
		Camera cam = UnityEngine.Camera.main;
		Vector3 eye = cam.transform.position;
		float pixelsPerUnit = Screen.height / (2f * cam.orthographicSize);
		return new Vector2(Screen.width / 2f + (world.x - eye.x) * pixelsPerUnit, Screen.height / 2f + (world.y - eye.y) * pixelsPerUnit);
	}

	static ConnectorItem[,] Tiles()
	{
		GameControll gc = GameControll.instance;
		if (gc == null)
			return null;
		return (ConnectorItem[,])typeof(GameControll).GetField("tilesArr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gc);
	}

	#endregion

	#region call and type

	/// <summary>
	/// Calls a public method as a button's persistent listener does: on the named component of the
	/// object at PATH (or of its nearest parent carrying one), with no argument or one: a number, a
	/// word, or the path of an object (passed as the GameObject, or as the component the parameter
	/// asks for).
	/// </summary>
	void Call(string path, string componentMethod, string arg)
	{
		GameObject go = Object(path);
		int dot = componentMethod.LastIndexOf('.');
		if (dot < 0)
			throw new ArgumentException("expected Component.Method, got " + componentMethod);
		Type type = FindType(componentMethod.Substring(0, dot));
		string name = componentMethod.Substring(dot + 1);
		Component target = null;
		for (Transform t = go.transform; t != null && target == null; t = t.parent)
			target = ComponentOf(t.gameObject, type);
		// A button's listener may sit on another object, such as the camera's UIManager.
		foreach (GameObject root in EngineHost.SceneRoots)
			if (target == null && root.activeInHierarchy)
				target = ComponentOf(root, type) ?? (Component)typeof(GameObject).GetMethod("GetComponentInChildren", Type.EmptyTypes).MakeGenericMethod(type).Invoke(root, null);
		if (target == null)
			throw new ArgumentException("no " + type.Name + " on " + path + ", its parents or the scene");
		// The pressed control: a click on one that isn't interactable does nothing, and a toggle flips first.
		Selectable control = go.GetComponent<Selectable>();
		if (control != null && !control.interactable)
		{
			Print("(" + path + " is not interactable)");
			return;
		}
		Toggle toggle = control as Toggle;
		if (toggle != null)
			toggle.isOn = !toggle.isOn;

		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == name && Fits(m, arg));
		if (method == null)
			throw new ArgumentException("no public " + type.Name + "." + name + " taking " + (arg == null ? "no argument" : "one argument"));
		ParameterInfo[] ps = method.GetParameters();
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			args[i] = i == 0 && arg != null ? Argument(arg, ps[0].ParameterType) : Type.Missing;
		try
		{
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Exception inner = e.InnerException;
			Print("Exception: " + inner.GetType().Name + ": " + inner.Message + " " + FirstFrame(inner));
		}
	}

	static bool Fits(MethodInfo m, string arg)
	{
		ParameterInfo[] ps = m.GetParameters();
		int needed = ps.Count(p => !p.IsOptional);
		int given = arg == null ? 0 : 1;
		return needed <= given && given <= ps.Length;
	}

	object Argument(string arg, Type type)
	{
		if (type == typeof(GameObject))
			return Object(arg);
		if (typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = Object(arg);
			Component c = ComponentOf(go, type);
			if (c == null)
				throw new ArgumentException("no " + type.Name + " on " + arg);
			return c;
		}
		if (type == typeof(string))
			return arg;
		return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The object at a path: an active one first, as GameObject.Find; else an inactive one.</summary>
	static GameObject Object(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
			go = EngineHost.FindAnywhere(path);
		if (go == null)
			throw new ArgumentException("no object " + path);
		return go;
	}

	static Text TextAt(GameObject go)
	{
		Text t = go.GetComponent<Text>();
		return t != null ? t : go.GetComponentInChildren<Text>();
	}

	static readonly MethodInfo getComponent = typeof(GameObject).GetMethods()
		.First(m => m.Name == "GetComponent" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);

	static Component ComponentOf(GameObject go, Type type)
	{
		Component c = (Component)getComponent.MakeGenericMethod(type).Invoke(go, null);
		return c == null ? null : c;
	}

	static Type FindType(string name)
	{
		foreach (Assembly a in new Assembly[] { typeof(GameControll).Assembly, typeof(GameObject).Assembly })
			foreach (Type t in a.GetTypes())
				if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					return t;
		throw new ArgumentException("no component type " + name);
	}

	static string FirstFrame(Exception e)
	{
		string trace = e.StackTrace ?? "";
		string first = trace.Split('\n').FirstOrDefault() ?? "";
		return first.Trim();
	}

	#endregion

	#region show

	void Show()
	{
		List<string> popups = new List<string>();
		foreach (GameObject root in EngineHost.SceneRoots)
			ShowTexts(root, root.name, popups);
		if (popups.Count > 0)
			Print("popups: " + string.Join(", ", popups));
		foreach (string label in EngineHost.GuiLabels)
			Print("GUI: " + label);
		ShowBoard();
	}

	void ShowTexts(GameObject go, string path, List<string> popups)
	{
		if (!go.activeInHierarchy)
			return;
		Text text = go.GetComponent<Text>();
		if (text != null && !string.IsNullOrEmpty(text.text))
			Print(path + ": " + text.text.Replace("\n", "\\n"));
		if (go.name == "SettingsPanel")
		{
			List<string> open = new List<string>();
			foreach (Transform element in go.transform)
				if (element.gameObject.activeSelf && element.GetComponent<Animator>() != null)
					open.Add(element.gameObject.name);
			if (open.Count > 0)
				Print(path + ": open " + string.Join(", ", open));
		}
		Scrollbar bar = go.GetComponent<Scrollbar>();
		if (bar != null)
			Print(path + ": scrollbar " + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
		if (go.name.IndexOf("popup", StringComparison.OrdinalIgnoreCase) >= 0)
			popups.Add(path);
		foreach (Transform child in go.transform)
			ShowTexts(child.gameObject, path + "/" + child.gameObject.name, popups);
	}

	/// <summary>The board, a row a line from the top: each tile's cell type, with a letter for a special tile.</summary>
	void ShowBoard()
	{
		ConnectorItem[,] tiles = Tiles();
		if (tiles == null || tiles[0, 0] == null)
			return;
		GameControll gc = GameControll.instance;
		Print("board: level " + gc.levelNo + ", " + LevelData.Instance.objectives.objectiveClass.ToLowerInvariant() + " " + gc.totalMoves + ", score " + gc.currentScore + ", mode " + gc.CURRENTMODE);
		const string specials = " hvcfx";
		Print("     0   1   2   3   4   5   6");
		for (int row = 0; row < 7; row++)
		{
			StringBuilder line = new StringBuilder(row + " ");
			for (int col = 0; col < 7; col++)
			{
				ConnectorItem tile = tiles[col, row];
				if (tile == null || tile.cell == null)
				{
					line.Append("   .");
					continue;
				}
				int special = tile.specialType;
				string cell = ((int)tile.cell.cellType).ToString() + (special > 0 && special < specials.Length ? specials[special].ToString() : "") + (tile.isLocked ? "L" : "");
				line.Append(cell.PadLeft(4));
			}
			Print(line.ToString());
		}
	}

	#endregion

	#region Output

	void Print(string line)
	{
		output.Append(line).Append('\n');
	}

	/// <summary>Prints a toast once when it appears.</summary>
	void NoteToast()
	{
		GameObject handler = GameObject.Find("ToastMessageHandler");
		ToastMessageHandler toast = handler != null ? handler.GetComponent<ToastMessageHandler>() : null;
		string shown = toast != null && toast.toastPanel != null && toast.toastPanel.activeInHierarchy ? toast.toastMessage.text : "";
		if (!string.IsNullOrEmpty(shown) && shown != lastToast)
			Print("Toast: " + shown.Replace("\n", "\\n"));
		lastToast = shown;
	}

	/// <summary>The log lines and opened URLs new since the last command: all of them, or only exceptions and analytics.</summary>
	void PrintNews()
	{
		List<string> log = EngineHost.LogLines;
		if (logSeen > log.Count)
			logSeen = 0;
		for (; logSeen < log.Count; logSeen++)
		{
			string line = log[logSeen];
			if (Options.LogAll || line.Contains("Exception:") || line.StartsWith("Flurry:") || line.Contains("(stand-in)"))
				Print(line);
		}
		List<string> urls = EngineHost.OpenedUrls;
		if (urlSeen > urls.Count)
			urlSeen = 0;
		for (; urlSeen < urls.Count; urlSeen++)
			Print("OpenURL: " + urls[urlSeen].Replace("\n", "\\n"));
	}

	static float Number(List<string> words, int index)
	{
		if (index >= words.Count)
			throw new ArgumentException(words[0] + ": missing number");
		return float.Parse(words[index], CultureInfo.InvariantCulture);
	}

	/// <summary>Splits a command line at blanks; "double quotes" keep a path or text with blanks together.</summary>
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		foreach (char c in line.Trim())
		{
			if (c == '"')
			{
				quoted = !quoted;
				if (word == null)
					word = new StringBuilder();
			}
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (word != null)
					words.Add(word.ToString());
				word = null;
			}
			else
			{
				if (word == null)
					word = new StringBuilder();
				word.Append(c);
			}
		}
		if (word != null)
			words.Add(word.ToString());
		return words;
	}

	#endregion
}
