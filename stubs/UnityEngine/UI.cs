// Stand-in for Unity's UI components in UnityEngine.UI (Unity can't be had here): Graphic, Image, Text,
// Selectable, Button, Toggle, Scrollbar and ScrollRect hold the values the game sets and reads; nothing
// is drawn.
using System;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		Color graphicColor = Color.white;

		public Color color { get => graphicColor; set => graphicColor = value; }
	}

	public class Image : Graphic
	{
		Sprite imageSprite;
		float fill = 1f;

		public Sprite sprite { get => imageSprite; set => imageSprite = value; }
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
	}

	public class Text : Graphic
	{
		string content = "";
		int size = 14;

		public string text { get => content; set => content = value ?? ""; }
		public int fontSize { get => size; set => size = value; }
	}

	public class Selectable : MonoBehaviour
	{
		bool isInteractable = true;

		public bool interactable { get => isInteractable; set => isInteractable = value; }
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		bool on = true;

		public bool isOn { get => on; set => on = value; }
	}

	public class Scrollbar : Selectable
	{
		float barValue;
		float barSize = 0.2f;

		public float value { get => barValue; set => barValue = Math.Clamp(value, 0f, 1f); }
		public float size { get => barSize; set => barSize = Math.Clamp(value, 0f, 1f); }
	}

	public class ScrollRect : MonoBehaviour { }
}
