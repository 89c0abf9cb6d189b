// Stand-in for the Flurry analytics plug-in (not available here): each event and its parameters go to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryAgent
{
	static FlurryAgent instance;

	public static FlurryAgent Instance
	{
		get
		{
			if (instance == null)
				instance = new FlurryAgent();
			return instance;
		}
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		string fields = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("Flurry: " + eventName + " {" + fields + "}");
	}
}
