// Stand-in for the HOTween tweening plug-in's Tweener (not available here): one running tween. On its first tick it
// reads the start values of its properties (public properties or fields of the target), then each tick sets them
// by linear interpolation (Vector3, Vector2, float); the runner then calls OnComplete.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		object[] startValues;
		float elapsed;
		internal bool Completed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		// Advances the tween by deltaTime; returns true when it has ended (Completed tells whether it reached its end).
		internal bool Tick(float deltaTime)
		{
			UnityEngine.Object engineObject = target as UnityEngine.Object;
			if (target == null || (engineObject is object && engineObject == null))
				return true; // the target was destroyed: the tween ends silently

			if (startValues == null)
			{
				startValues = new object[parms.Props.Count];
				for (int i = 0; i < startValues.Length; i++)
					startValues[i] = GetValue(parms.Props[i].Key);
			}

			// A small tolerance, so that summed frame steps (10 x 0.02f) end a 0.2 s tween on its tenth frame.
			elapsed += deltaTime;
			float t = elapsed >= duration - 0.0001f ? 1f : elapsed / duration;
			for (int i = 0; i < startValues.Length; i++)
				SetValue(parms.Props[i].Key, Lerp(startValues[i], parms.Props[i].Value, t));

			Completed = t >= 1f;
			return Completed;
		}

		internal void CallOnComplete()
		{
			if (parms.OnCompleteCallback != null)
				parms.OnCompleteCallback();
		}

		object GetValue(string name)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null)
				return property.GetValue(target, null);
			return Field(name).GetValue(target);
		}

		void SetValue(string name, object value)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null)
				property.SetValue(target, value, null);
			else
				Field(name).SetValue(target, value);
		}

		FieldInfo Field(string name)
		{
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
				throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field " + name);
			return field;
		}

		static object Lerp(object from, object to, float t)
		{
			if (from is Vector3)
			{
				Vector3 a = (Vector3)from, b = (Vector3)to;
				return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
			}
			if (from is Vector2)
			{
				Vector2 a = (Vector2)from, b = (Vector2)to;
				return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
			}
			if (from is float)
			{
				float a = (float)from, b = Convert.ToSingle(to);
				return a + (b - a) * t;
			}
			throw new ArgumentException("HOTween: can't tween a " + from.GetType().Name);
		}
	}
}
