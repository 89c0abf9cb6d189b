// Stand-in for Unity's MonoBehaviour (Unity can't be had here): the base of the game's scripts, with
// coroutines, Invoke, CancelInvoke and print. The engine (EngineHost) sends it its messages by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awake;    // Awake sent
		internal bool live;     // OnEnable sent and OnDisable not since
		internal bool started;  // Start sent

		public MonoBehaviour() { }

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, EngineHost.now + time));

		public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go is null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var method = EngineHost.FindMethod(GetType(), methodName, 0);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}
}
