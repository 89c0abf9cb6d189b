// Stand-in for the HOTween tweening plug-in (not available here): HOTween.To starts a tween that moves the named
// properties of its target from their values at the tween's first tick to the given ones, linearly over the
// duration in game time, in the engine's player loop, then calls OnComplete.
namespace Holoville.HOTween
{
	public class HOTween
	{
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			TweenRunner.Add(tweener);
			return tweener;
		}
	}
}
