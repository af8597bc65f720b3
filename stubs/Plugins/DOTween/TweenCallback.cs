// Stand-in for DOTween's TweenCallback (DG.Tweening): the callback of a tween event (OnComplete...).
namespace DG.Tweening
{
	public delegate void TweenCallback();
}
