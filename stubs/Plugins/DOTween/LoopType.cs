// Stand-in for DOTween's LoopType (DG.Tweening): how a looping tween starts its next loop.
namespace DG.Tweening
{
	public enum LoopType
	{
		/// <summary>Each loop starts again from the start.</summary>
		Restart,
		/// <summary>Every other loop plays backwards.</summary>
		Yoyo,
		/// <summary>Each loop goes on from where the last ended, by the same change.</summary>
		Incremental,
	}
}
