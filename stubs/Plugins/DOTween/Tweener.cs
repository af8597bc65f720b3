// Stand-in for DOTween's Tweener (DG.Tweening): a tween that animates one value from its start to an
// end value (read through a getter, written through a setter).
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
	/// <summary>
	/// Animates one value. The start value is read when the tween starts (after its delay).
	/// </summary>
	public abstract class Tweener : Tween
	{
		/// <summary>
		/// Speed-based: the duration given was a speed (units per second); the real duration is
		/// worked out from the distance when the tween starts.
		/// </summary>
		internal float speed;

		internal override void Render(float fromFull, bool withCallbacks)
		{
			int loopIndex;
			float t = LoopTime(out loopIndex);
			float eased = EaseManager.Evaluate(easeType, t, duration, easeOvershootOrAmplitude, easePeriod);
			Apply(eased, loopType == LoopType.Incremental ? loopIndex : 0);
		}

		/// <summary>
		/// Sets the value at the eased share of the change, with the change added again once for each
		/// loop in incrementalLoops.
		/// </summary>
		internal abstract void Apply(float eased, int incrementalLoops);
	}
}
