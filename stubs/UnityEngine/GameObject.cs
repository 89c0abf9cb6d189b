// Stand-in for Unity's GameObject (Unity can't be had here): name, tag, active state, components,
// Find by name or "A/B/C" path among active objects, tag lookups and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only DontRequireReceiver exists in this stub, while Unity also has RequireReceiver, with
	/// value 0.
	/// </summary>
	public enum SendMessageOptions { DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool activeSelfField = true;
		internal string tagName = "Untagged";
		internal bool dontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			tf = rect ? new RectTransform() : new Transform();
			Attach(tf);
			EngineHost.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) EngineHost.behaviours.Add(b);
		}

		public Transform transform => tf;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in its tag list.
		/// </summary>
		public string tag { get => tagName; set => tagName = value; }

		public bool activeSelf => activeSelfField;

		public bool activeInHierarchy => activeSelfField && (tf.parentTf is null || tf.parentTf.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			// As in Unity, an object whose own SetActive is still sending its messages ignores another.
			if (changingActive)
			{
				Debug.LogError("GameObject is already being activated or deactivated.");
				return;
			}
			activeSelfField = value;
			changingActive = true;
			try { EngineHost.Refresh(this); }
			finally { changingActive = false; }
		}
		bool changingActive;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			if (componentType == typeof(RectTransform)) return tf as RectTransform ?? ReplaceTransform();
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour b) EngineHost.Reconcile(b);
			return c;
		}

		// A RectTransform takes the plain Transform's place, keeping parent, children and local values.
		RectTransform ReplaceTransform()
		{
			var rt = new RectTransform { lp = tf.lp, lr = tf.lr, ls = tf.ls, parentTf = tf.parentTf };
			rt.children.AddRange(tf.children);
			foreach (var child in rt.children) child.parentTf = rt;
			if (tf.parentTf is not null) tf.parentTf.children[tf.parentTf.children.IndexOf(tf)] = rt;
			rt.go = this;
			components[components.IndexOf(tf)] = rt;
			tf.destroyed = true;
			tf = rt;
			return rt;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t) return t;
			return default;
		}

		public T GetComponentInChildren<T>() => activeInHierarchy ? FirstInChildren<T>(this) : default;

		static T FirstInChildren<T>(GameObject g)
		{
			if (!g.activeSelfField) return default;
			var c = g.GetComponent<T>();
			if (c != null) return c;
			foreach (var child in g.tf.children)
			{
				c = FirstInChildren<T>(child.go);
				if (c != null) return c;
			}
			return default;
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			if (activeInHierarchy) AllInChildren(this, list);
			return list.ToArray();
		}

		static void AllInChildren<T>(GameObject g, List<T> list)
		{
			if (!g.activeSelfField) return;
			foreach (var c in g.components)
				if (c is T t) list.Add(t);
			foreach (var child in g.tf.children) AllInChildren(child.go, list);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = tf; t is not null; t = t.parentTf)
			{
				if (!t.go.activeInHierarchy) continue;
				var c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		// Calls the method on every script of this object (not on inactive objects), starting it as a
		// coroutine when it returns IEnumerator.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) received |= EngineHost.Send(b, methodName, value);
			if (!received && options != SendMessageOptions.DontRequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => EngineHost.FindPath(name, false);

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (var g in EngineHost.objects)
				if (g.tagName == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
	}
}
