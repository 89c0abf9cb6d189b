// Stand-in for Unity's Transform and RectTransform (Unity can't be had here): parent and ordered
// children, local and world position with full translate-rotate-scale through the parents, and the few
// RectTransform values the game sets (no layout is computed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }

		public Vector3 position
		{
			get => parentTf is null ? lp : parentTf.TransformPoint(lp);
			set => lp = parentTf is null ? value : parentTf.InverseTransformPoint(value);
		}

		public Transform parent { get => parentTf; set => SetParent(value); }

		public Transform GetChild(int index) => children[index];

		// As Unity: the world position, rotation and scale stay where they were.
		public void SetParent(Transform parent)
		{
			if (ReferenceEquals(parent, parentTf)) return;
			Vector3 wp = position, wl = lossyScale;
			Quaternion wr = rotation;
			SetParentRaw(parent);
			if (parent is null) { lp = wp; lr = wr; ls = wl; }
			else
			{
				lp = parent.InverseTransformPoint(wp);
				lr = Quaternion.Multiply(Quaternion.Inverse(parent.rotation), wr);
				ls = Vector3.Divide(wl, parent.lossyScale);
			}
			EngineHost.Refresh(go);
		}

		internal void SetParentRaw(Transform parent)
		{
			parentTf?.children.Remove(this);
			parentTf = parent;
			parent?.children.Add(this);
		}

		internal Quaternion rotation => parentTf is null ? lr : Quaternion.Multiply(parentTf.rotation, lr);
		internal Vector3 lossyScale => parentTf is null ? ls : Vector3.Scale(parentTf.lossyScale, ls);

		internal Vector3 TransformPoint(Vector3 v)
		{
			var p = Vector3.Add(lp, Quaternion.Rotate(lr, Vector3.Scale(ls, v)));
			return parentTf is null ? p : parentTf.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			var p = parentTf is null ? w : parentTf.InverseTransformPoint(w);
			return Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(lr), p - lp), ls);
		}

		// Unity's child enumerator walks by index over the live list.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}

	public class RectTransform : Transform
	{
		Vector2 min = new Vector2(0.5f, 0.5f);
		Vector2 max = new Vector2(0.5f, 0.5f);
		Vector2 delta = new Vector2(100, 100);

		// With no layout, the anchored position is the local x and y.
		public Vector2 anchoredPosition
		{
			get => new Vector2(lp.x, lp.y);
			set => lp = new Vector3(value.x, value.y, lp.z);
		}

		public Vector2 anchorMin { get => min; set => min = value; }
		public Vector2 anchorMax { get => max; set => max = value; }
		public Vector2 sizeDelta { get => delta; set => delta = value; }
	}
}
