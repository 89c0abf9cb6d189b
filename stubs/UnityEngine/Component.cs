// Stand-in for Unity's Component and the engine components the game uses: Behaviour, Renderer,
// SpriteRenderer, BoxCollider, Camera, AudioSource and Animator (Unity can't be had here). Device-only
// parts are plain: AudioSource and Animator record what they were asked to do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.tf;
		public string tag { get => go.tag; set => go.tag = value; }

		public bool CompareTag(string tag) => go.tagName == tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get => enabledField;
			set
			{
				enabledField = value;
				if (this is MonoBehaviour b && go is not null) EngineHost.Reconcile(b);
			}
		}
	}

	public class Renderer : Component
	{
		bool rendererEnabled = true;

		public bool enabled { get => rendererEnabled; set => rendererEnabled = value; }

		public Bounds bounds => GetBounds();

		internal virtual Bounds GetBounds() => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		Sprite currentSprite;
		Color currentColor = Color.white;

		public Sprite sprite { get => currentSprite; set => currentSprite = value; }
		public Color color { get => currentColor; set => currentColor = value; }

		// Centre at the transform; size = sprite pixels / 100 (pixels per unit) * lossy scale.
		internal override Bounds GetBounds()
		{
			if (currentSprite == null) return base.GetBounds();
			var pixels = new Vector3(currentSprite.rect.width / 100f, currentSprite.rect.height / 100f, 0);
			return new Bounds(transform.position, Vector3.Scale(pixels, Vector3.Abs(transform.lossyScale)));
		}
	}

	public class BoxCollider : Component
	{
		Vector3 boxSize = Vector3.one;

		public Vector3 size { get => boxSize; set => boxSize = value; }

		// The world box around the transform's position (lossy scale * size; a 90° z turn swaps x and y).
		internal bool Contains(Vector3 p)
		{
			var half = Vector3.Scale(Vector3.Abs(transform.lossyScale), boxSize) * 0.5f;
			var xAxis = Quaternion.Rotate(transform.rotation, new Vector3(1, 0, 0));
			if (Math.Abs(xAxis.y) > Math.Abs(xAxis.x)) half = new Vector3(half.y, half.x, half.z);
			var c = transform.position;
			return Math.Abs(p.x - c.x) <= half.x && Math.Abs(p.y - c.y) <= half.y;
		}
	}

	public class Camera : Behaviour
	{
		bool isOrthographic;
		float size = 5f;

		// The active, enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (var g in EngineHost.objects)
				{
					if (g.tagName != "MainCamera" || !g.activeInHierarchy) continue;
					var cam = g.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		public bool orthographic { get => isOrthographic; set => isOrthographic = value; }
		public float orthographicSize { get => size; set => size = value; }

		// Orthographic projection looking down +z: screen origin bottom-left, screen height = 2 * size units.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2f * size / EngineHost.ScreenHeight;
			var c = transform.position;
			return new Vector3(c.x + (position.x - EngineHost.ScreenWidth / 2f) * unit,
				c.y + (position.y - EngineHost.ScreenHeight / 2f) * unit, c.z + position.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		AudioClip currentClip;
		bool playsOnAwake = true;
		[NonSerialized] readonly List<string> played = new List<string>();

		public AudioClip clip { get => currentClip; set => currentClip = value; }
		public bool playOnAwake { get => playsOnAwake; set => playsOnAwake = value; }

		// Host side: names of the clips played, in order.
		public List<string> Played => played;

		public void Play() => played.Add(currentClip == null ? "" : currentClip.name);
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly List<string> triggers = new List<string>();

		// Host side: the triggers set, in order. There are no clips, so no state is ever entered.
		public List<string> Triggers => triggers;

		public void SetTrigger(string name) => triggers.Add(name);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
	}

	public struct AnimatorStateInfo
	{
		public bool IsName(string name) => false;
	}
}
