// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the DO* tweens of a Transform (local
// position, scale, local path). The transform is the tween's target: destroying it kills the tween.
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// Moves the local position to endValue (rounded to whole units when snapping).
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			TweenerCore<Vector3> t = new TweenerCore<Vector3>(TweenPlugins.Vector3, () => target.localPosition, x => target.localPosition = x, endValue, duration);
			t.snapping = snapping;
			t.target = target;
			return DOTween.ApplyTo(t);
		}

		/// <summary>
		/// Scales the local scale to endValue.
		/// </summary>
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			TweenerCore<Vector3> t = new TweenerCore<Vector3>(TweenPlugins.Vector3, () => target.localScale, x => target.localScale = x, endValue, duration);
			t.target = target;
			return DOTween.ApplyTo(t);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>
		/// Moves the local position along the waypoints, from where the transform is when the tween
		/// starts.
		/// </summary>
		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			PathTweener t = new PathTweener(() => target.localPosition, x => target.localPosition = x, path, duration, pathType, pathMode, resolution);
			t.target = target;
			return DOTween.ApplyTo(t);
		}
	}
}
