// Stand-in for the HOTween tweening plug-in's TweenParms (not available here): the properties to tween with their
// end values, and the callback for the tween's end.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> Props = new List<KeyValuePair<string, object>>();
		internal TweenDelegate.TweenCallback OnCompleteCallback;

		public TweenParms Prop(string propertyName, object endValue)
		{
			Props.Add(new KeyValuePair<string, object>(propertyName, endValue));
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			OnCompleteCallback = callback;
			return this;
		}
	}
}
