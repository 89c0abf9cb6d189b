// Stand-in for the HOTween tweening plug-in's TweenDelegate (not available here): the OnComplete callback type.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
