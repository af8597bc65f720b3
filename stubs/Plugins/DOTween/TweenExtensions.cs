// Stand-in for DOTween's TweenExtensions (DG.Tweening): the control of a tween (Play, Pause, Kill,
// Complete, Restart) and its state (IsPlaying, IsActive, IsComplete). Nested tweens are controlled by
// their sequence only.
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public static class TweenExtensions
	{
		static bool Invalid(Tween t)
		{
			if (t == null || !t.active)
			{
				if (DOTween.logBehaviour == LogBehaviour.Verbose)
					Debug.LogWarning("DOTween: this tween is invalid or was killed");
				return true;
			}
			if (t.isSequenced)
			{
				Debug.LogError("DOTween: a tween nested in a sequence can't be controlled on its own");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Goes to the end (calling onComplete); an auto-kill tween is then killed. Nothing for
		/// infinite loops.
		/// </summary>
		public static void Complete(this Tween t)
		{
			if (Invalid(t) || t.loops < 0 || t.isComplete)
				return;
			t.delayComplete = true;
			if (!t.EnsureStartup() || !t.Goto(t.fullDuration, true))
			{
				TweenManager.Despawn(t);
				return;
			}
			t.isPlaying = false;
			if (t.autoKill)
				TweenManager.Despawn(t);
		}

		/// <summary>
		/// Kills the tween, first completing it when complete is true. Killing a tween that is already
		/// dead, or whose target was destroyed, does nothing more.
		/// </summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (Invalid(t))
				return;
			if (complete && !t.TargetDestroyed())
			{
				Complete(t);
				if (!t.active)
					return;
			}
			TweenManager.Despawn(t);
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (Invalid(t))
				return t;
			t.isPlaying = false;
			return t;
		}

		/// <summary>
		/// Plays the tween from where it is (new tweens play by themselves).
		/// </summary>
		public static T Play<T>(this T t) where T : Tween
		{
			if (Invalid(t))
				return t;
			if (!t.isComplete)
				t.isPlaying = true;
			return t;
		}

		/// <summary>
		/// Goes back to the start (and its delay when includeDelay) and plays again.
		/// </summary>
		public static void Restart(this Tween t, bool includeDelay = true)
		{
			if (Invalid(t))
				return;
			if (includeDelay && t.delay > 0f)
			{
				t.elapsedDelay = 0f;
				t.delayComplete = false;
			}
			if (t.fullPosition > 0f || !t.startupDone)
			{
				if (!t.Goto(0f, false))
				{
					TweenManager.Despawn(t);
					return;
				}
			}
			t.isPlaying = true;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.active && t.isPlaying;
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}

		public static bool IsComplete(this Tween t)
		{
			return t != null && t.active && t.isComplete;
		}
	}
}
