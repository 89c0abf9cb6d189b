// Stand-in for Unity's Resources and its asset types Sprite, Texture, Texture2D and TextAsset (Unity
// can't be had here). Resources.Load reads EngineHost.ResourcesPath: <path>.png gives a Sprite named
// after the file (with a Texture2D sized from the PNG header), text files give a TextAsset; a prefab
// the start registered under the path wins; a missing path gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes" };

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineHost.prefabs.TryGetValue(path, out var prefab) && systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
			var asset = LoadFile(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		// The same path always gives the same instance.
		static Object LoadFile(string path)
		{
			if (cache.TryGetValue(path, out var asset)) return asset;
			string file = Path.Combine(EngineHost.ResourcesPath, path), name = Path.GetFileName(path);
			if (File.Exists(file + ".png"))
			{
				Texture2D.PngSize(File.ReadAllBytes(file + ".png"), out int w, out int h);
				var texture = new Texture2D(w, h, TextureFormat.ARGB32, false) { name = name };
				asset = new Sprite(texture, new Rect(0, 0, w, h)) { name = name };
			}
			else
				foreach (var ext in textExtensions)
					if (File.Exists(file + ext)) { asset = new TextAsset(File.ReadAllText(file + ext)) { name = name }; break; }
			if (asset != null) cache[path] = asset;
			return asset;
		}
	}

	public class Texture : Object
	{
		internal int w, h;

		public int width => w;
		public int height => h;
	}

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }

		// Takes the size from the PNG header.
		public bool LoadImage(byte[] data)
		{
			if (!PngSize(data, out int width, out int height)) return false;
			w = width; h = height;
			return true;
		}

		internal static bool PngSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null || d.Length < 24 || d[0] != 137 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
			width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
			height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		internal readonly Rect rect;

		internal Sprite(Texture2D texture, Rect rect) { this.texture = texture; this.rect = rect; }

		public Texture2D texture { get; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(texture, rect);
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }

		public string text { get; }
	}
}
