// Stand-in for DOTween's IDOTweenInit (DG.Tweening): what DOTween.Init returns, to set the capacities.
namespace DG.Tweening
{
	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}
}
