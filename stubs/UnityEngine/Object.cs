// Stand-in for Unity's Object (Unity can't be had here): name, the destroyed-equals-null comparison,
// Destroy at the end of the frame, DontDestroyOnLoad, and Instantiate, which copies a whole hierarchy
// the way Unity's serialisation does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public Object() { }

		public string name
		{
			get => this is Component c && c.go is not null ? c.go.name : objectName;
			set { if (this is Component c && c.go is not null) c.go.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) => o is null || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) EngineHost.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.go;
			if (go is not null) go.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Clone(original, go => { go.tf.lp = position; go.tf.lr = rotation; });

		public static Object Instantiate(Object original) => Clone(original, null);

		static Object Clone(Object original, Action<GameObject> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.go;
			// Unity can also instantiate other Objects such as ScriptableObjects, but this stub
			// throws for anything that is not a GameObject or a component.
			if (source is null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component>();
			var root = CloneTree(source, null, map, pairs);
			foreach (var c in pairs) CopyComponent(c, (Component)map[c], map);
			root.name = source.name + "(Clone)";
			place?.Invoke(root);
			EngineHost.Refresh(root);
			return map[original];
		}

		// New objects and components (through Activator, so field initialisers run), no messages yet.
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			var dst = new GameObject(src.name, src.tf is RectTransform);
			dst.tagName = src.tagName;
			dst.activeSelfField = src.activeSelfField;
			if (parent is not null) dst.tf.SetParentRaw(parent);
			map[src] = dst;
			map[src.tf] = dst.tf;
			pairs.Add(src.tf);
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				map[c] = n;
				pairs.Add(c);
			}
			foreach (var child in src.tf.children.ToArray()) CloneTree(child.go, dst.tf, map, pairs);
			return dst;
		}

		// Copies what Unity serialises: the engine components' own state, and a game script's public
		// fields that are not [NonSerialized] and of a type Unity serialises. References to objects inside
		// the copied hierarchy are pointed at the copies.
		static void CopyComponent(Component s, Component d, Dictionary<Object, Object> map)
		{
			if (s is Transform st)
			{
				var dt = (Transform)d;
				dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
			}
			if (s is Behaviour sb) ((Behaviour)d).enabledField = sb.enabledField;
			for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				CopyFields(t, s, d, map, t.Assembly == typeof(Object).Assembly);
		}

		/// <summary>
		/// For game scripts only public fields are copied here, while Unity also copies private
		/// fields marked with SerializeField.
		/// </summary>
		static void CopyFields(Type t, object s, object d, Dictionary<Object, Object> map, bool engineType)
		{
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engineType || f.IsPublic && Serialized(f.FieldType)))
					f.SetValue(d, CopyValue(f.GetValue(s), map));
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(ArrayList) || typeof(Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Assembly == typeof(Object).Assembly || IsUserSerializable(t);
		}

		static bool IsUserSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
			&& t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case ArrayList al:
					var nal = new ArrayList();
					foreach (var e in al) nal.Add(CopyValue(e, map));
					return nal;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(CopyValue(e, map));
					return nl;
			}
			var t = v.GetType();
			if (t.IsValueType || !IsUserSerializable(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null)
				return v;
			// A [Serializable] class is held by value, as Unity does.
			var n = Activator.CreateInstance(t, true);
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) CopyFields(bt, v, n, map, false);
			return n;
		}
	}
}
