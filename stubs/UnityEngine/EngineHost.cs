// Stand-in for Unity's player (Unity can't be had here): the host side that the start and the tests
// drive. Settings, scene loading, the frame loop (input, Start, Update, coroutines, Invoke, OnGUI,
// end-of-frame Destroy and level loading), and the messages sent to scripts by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Settings, set by the start or the tests before Reset().
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-data") + "/";
		public static int ScreenWidth = 1080, ScreenHeight = 1920;
		public static string DeviceId = "device-0001";
		public static int RandomSeed = 1;
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>();
		public static Action<string> SceneBuilder;

		// What the run did.
		public static List<string> LogLines = new List<string>();
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static List<string> GuiLabels = new List<string>();

		internal const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<(MonoBehaviour target, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<(EventType? type, Vector3 position)> input = new List<(EventType?, Vector3)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int frame = -1;   // the current frame, or the last one between frames
		internal static double now;       // game time of that frame
		internal static bool loading;
		internal static Vector3 mousePosition;
		internal static string levelToLoad;
		static GameObject assetRoot;

		// ---- Scene loading, prefabs, lookups ----

		// Between BeginLoad and EndLoad nothing gets messages, as while Unity deserialises a scene.
		public static void BeginLoad() => loading = true;

		public static void EndLoad()
		{
			loading = false;
			foreach (var g in objects.ToArray())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour b) Reconcile(b);
		}

		public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;

		// A GameObject under a hidden, inactive asset root: never found, never gets messages.
		public static GameObject NewPrefab(string name)
		{
			if (assetRoot is null)
			{
				assetRoot = new GameObject("[Assets]") { activeSelfField = false, dontDestroy = true };
			}
			var g = new GameObject(name);
			g.tf.SetParentRaw(assetRoot.tf);
			return g;
		}

		public static IEnumerable<GameObject> SceneRoots => objects.Where(g => g.tf.parentTf is null && !ReferenceEquals(g, assetRoot)).ToList();

		// Like GameObject.Find, but inactive objects too (never prefabs).
		public static GameObject FindAnywhere(string path) => FindPath(path, true);

		internal static GameObject FindPath(string path, bool includeInactive)
		{
			bool rooted = path.StartsWith("/");
			var parts = path.TrimStart('/').Split('/');
			foreach (var g in objects)
			{
				if (includeInactive ? IsAsset(g) : !g.activeInHierarchy) continue;
				var t = g.tf;
				int i = parts.Length - 1;
				for (; i >= 0 && t is not null && t.go.name == parts[i]; i--) t = t.parentTf;
				if (i < 0 && !(rooted && t is not null)) return g;
			}
			return null;
		}

		static bool IsAsset(GameObject g)
		{
			var t = g.tf;
			while (t.parentTf is not null) t = t.parentTf;
			return ReferenceEquals(t.go, assetRoot);
		}

		// ---- The loop ----

		public static void Reset()
		{
			foreach (var g in objects.Where(g => g.tf.parentTf is null).ToList()) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); toDestroy.Clear(); invokes.Clear(); prefabs.Clear(); input.Clear();
			Coroutine.running.Clear();
			Net.pending.Clear();
			Resources.cache.Clear();
			PlayerPrefs.Forget();
			LogLines.Clear(); OpenedUrls.Clear(); GuiLabels.Clear();
			QuitRequested = false;
			loading = false;
			levelToLoad = null;
			assetRoot = null;
			frame = -1;
			now = 0;
			mousePosition = Vector3.zero;
			Event.current = null;
			Random.generator = new System.Random(RandomSeed);
		}

		// One frame of 1/50 s game time.
		public static void Frame()
		{
			frame++;
			now = frame / 50.0;
			Net.WaitAndPublish();
			var events = input.ToArray();
			input.Clear();
			foreach (var e in events)
			{
				mousePosition = e.position;
				if (e.type == EventType.MouseDown) MouseDownOnCollider();
			}
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in behaviours.ToArray())
					if (b.live && !b.started && !b.destroyed) { b.started = true; any = true; Send(b, "Start"); }
			}
			foreach (var b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed) Send(b, "Update");
			Coroutine.ResumeAll();
			foreach (var inv in invokes.ToArray())
			{
				if (inv.target.destroyed) invokes.Remove(inv);
				else if (now >= inv.at - 1e-6)
				{
					invokes.Remove(inv);
					if (!Send(inv.target, inv.method))
						Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				}
			}
			foreach (var e in events)
			{
				mousePosition = e.position;
				if (e.type != null) Gui(e.type.Value);
			}
			GuiLabels.Clear();
			Gui(EventType.Repaint);
			while (toDestroy.Count > 0)
			{
				var list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			if (levelToLoad != null) LoadLevelNow();
		}

		static void Gui(EventType type)
		{
			Event.current = new Event(type);
			foreach (var b in behaviours.ToArray())
				if (b.live && !b.destroyed) Send(b, "OnGUI");
			Event.current = null;
		}

		// Screen pixels, origin bottom-left; handled in the next Frame().
		public static void MouseDown(float x, float y) => input.Add((EventType.MouseDown, new Vector3(x, y, 0)));
		public static void MouseMove(float x, float y) => input.Add((null, new Vector3(x, y, 0)));
		public static void MouseUp(float x, float y) => input.Add((EventType.MouseUp, new Vector3(x, y, 0)));

		// OnMouseDown goes to the object whose active BoxCollider is under the pointer; nearest to the camera wins.
		static void MouseDownOnCollider()
		{
			var cam = Camera.main;
			if (cam == null) return;
			var p = cam.ScreenToWorldPoint(mousePosition);
			BoxCollider hit = null;
			foreach (var g in objects)
			{
				if (!g.activeInHierarchy) continue;
				var box = g.GetComponent<BoxCollider>();
				if (box != null && box.Contains(p) && (hit is null || g.tf.position.z < hit.transform.position.z)) hit = box;
			}
			if (hit is null) return;
			foreach (var c in hit.go.components.ToArray())
				if (c is MonoBehaviour b && b.live) Send(b, "OnMouseDown");
		}

		public static void ApplicationQuit()
		{
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.go.activeInHierarchy) Send(b, "OnApplicationQuit");
			QuitRequested = true;
		}

		// ---- Life cycle ----

		internal static void Refresh(GameObject g)
		{
			if (loading) return;
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour b) Reconcile(b);
			foreach (var child in g.tf.children.ToArray()) Refresh(child.go);
		}

		// Brings one script in line with its object's state: Awake the first time the object is active,
		// OnEnable/OnDisable as it goes live or not; an inactive object's coroutines stop.
		internal static void Reconcile(MonoBehaviour b)
		{
			if (loading || b.destroyed) return;
			if (!b.awake && b.go.activeInHierarchy)
			{
				b.awake = true;
				Send(b, "Awake");
			}
			bool shouldLive = b.awake && !b.destroyed && b.enabledField && b.go.activeInHierarchy;
			if (shouldLive && !b.live)
			{
				b.live = true;
				Send(b, "OnEnable");
			}
			else if (!shouldLive && b.live)
			{
				b.live = false;
				Send(b, "OnDisable");
			}
			if (!b.go.activeInHierarchy) Coroutine.StopAll(b);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var tree = new List<GameObject>();
				Collect(g, tree);
				var scripts = tree.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
				foreach (var b in scripts)
					if (b.live && !b.destroyed) { b.live = false; Send(b, "OnDisable"); }
				foreach (var b in scripts)
					if (b.awake && !b.destroyed) Send(b, "OnDestroy");
				foreach (var x in tree)
				{
					foreach (var c in x.components) Kill(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				g.tf.SetParentRaw(null);
			}
			else if (o is Transform) { }
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.live) { b.live = false; Send(b, "OnDisable"); }
					if (b.awake) Send(b, "OnDestroy");
				}
				Kill(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Collect(GameObject g, List<GameObject> tree)
		{
			tree.Add(g);
			foreach (var child in g.tf.children) Collect(child.go, tree);
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b)
			{
				behaviours.Remove(b);
				Coroutine.StopAll(b);
				invokes.RemoveAll(i => ReferenceEquals(i.target, b));
			}
		}

		// Application.LoadLevel, at the end of the frame: every root not kept by DontDestroyOnLoad goes,
		// then the start's scene builder builds the named scene.
		static void LoadLevelNow()
		{
			var name = levelToLoad;
			levelToLoad = null;
			foreach (var g in objects.Where(g => g.tf.parentTf is null && !g.dontDestroy).ToList()) DestroyNow(g);
			SceneBuilder?.Invoke(name);
		}

		// ---- Messages ----

		// Calls a message by name (private methods too; one argument, or none); a returned IEnumerator runs
		// as a coroutine. Exceptions are logged and the loop goes on. False when there is no such method.
		internal static bool Send(MonoBehaviour b, string name, params object[] args)
		{
			var m = FindMethod(b.GetType(), name, args.Length);
			if (m == null && args.Length > 0) { m = FindMethod(b.GetType(), name, 0); args = null; }
			if (m == null) return false;
			try
			{
				if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			if (methods.TryGetValue(key, out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[key] = found;
		}

		// ---- Log ----

		internal static void Log(string line)
		{
			LogLines.Add(line);
		}

		// "Exception: <type>: <message> at <first stack frame>"
		internal static void LogException(Exception e)
		{
			var where = (e.StackTrace ?? "").Split('\n')[0].Trim();
			if (where.StartsWith("at ")) where = where.Substring(3);
			int i = where.IndexOf(" in ", StringComparison.Ordinal);
			if (i >= 0) where = where.Substring(0, i + 4) + Path.GetFileName(where.Substring(i + 4));
			Log("Exception: " + e.GetType().Name + ": " + e.Message + " at " + where);
		}
	}
}
