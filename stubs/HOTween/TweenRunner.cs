// Stand-in for the HOTween tweening plug-in's hidden updater object (not available here): a MonoBehaviour on a
// GameObject kept through scene loads, created when the first tween starts (again if it has been destroyed, e.g. by
// the host's reset), that advances every running tween by Time.deltaTime each Update.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	internal class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance;
		readonly List<Tweener> tweens = new List<Tweener>();

		internal static void Add(Tweener tweener)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TweenRunner>();
			}
			instance.tweens.Add(tweener);
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;
			foreach (Tweener tweener in tweens.ToArray())
			{
				if (!tweener.Tick(deltaTime))
					continue;
				// Removed before its end is reported, so an OnComplete that fails or starts new tweens leaves the list right.
				tweens.Remove(tweener);
				if (tweener.Completed)
					tweener.CallOnComplete();
			}
		}
	}
}
