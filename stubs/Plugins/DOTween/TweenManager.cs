// Stand-in for DOTween's TweenManager (DG.Tweening.Core): the list of playing tweens, advanced each
// step of the player loop by the DOTween component, and the killing of tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	/// <summary>
	/// Keeps the active tweens (nested ones are kept by their sequence) and advances them.
	/// </summary>
	internal static class TweenManager
	{
		static List<Tween> s_active = new List<Tween>(200);

		internal static int tweenersCapacity = 200;
		internal static int sequencesCapacity = 50;

		internal static void AddActiveTween(Tween t)
		{
			DOTween.InitCheck();
			s_active.Add(t);
		}

		internal static void RemoveActiveTween(Tween t)
		{
			s_active.Remove(t);
		}

		internal static void SetCapacities(int tweeners, int sequences)
		{
			tweenersCapacity = tweeners;
			sequencesCapacity = sequences;
			if (s_active.Capacity < tweeners + sequences)
				s_active.Capacity = tweeners + sequences;
		}

		/// <summary>
		/// Advances the playing tweens of the update type: by deltaTime, or by independentTime for
		/// tweens that ignore Unity's time scale. Completed auto-kill tweens and tweens whose target
		/// was destroyed are killed.
		/// </summary>
		internal static void Update(UpdateType updateType, float deltaTime, float independentTime)
		{
			Tween[] tweens = s_active.ToArray();
			for (int i = 0; i < tweens.Length; ++i)
			{
				Tween t = tweens[i];
				if (!t.active || t.updateType != updateType || !t.isPlaying)
					continue;
				if (DOTween.useSafeMode && t.TargetDestroyed())
				{
					Despawn(t);
					continue;
				}
				float dt = (t.isIndependentUpdate ? independentTime : deltaTime) * t.timeScale;
				if (!t.Advance(dt))
				{
					Despawn(t);
					continue;
				}
				if (t.active && t.isComplete && t.autoKill)
					Despawn(t);
			}
		}

		/// <summary>
		/// Kills the tween: it stops for good, its nested tweens with it, and onKill is called.
		/// </summary>
		internal static void Despawn(Tween t)
		{
			if (!t.active)
				return;
			t.active = false;
			t.isPlaying = false;
			s_active.Remove(t);
			Sequence s = t as Sequence;
			if (s != null)
			{
				for (int i = 0; i < s.items.Count; ++i)
				{
					Tween nested = s.items[i].tween;
					if (nested != null)
						Despawn(nested);
				}
			}
			Tween.Callback(t.onKill);
		}

		/// <summary>
		/// Kills every tween (calling onKill when withCallbacks).
		/// </summary>
		internal static void PurgeAll(bool withCallbacks)
		{
			Tween[] tweens = s_active.ToArray();
			s_active.Clear();
			for (int i = 0; i < tweens.Length; ++i)
			{
				Tween t = tweens[i];
				if (!t.active)
					continue;
				if (withCallbacks)
				{
					Despawn(t);
				}
				else
				{
					t.active = false;
					t.isPlaying = false;
				}
			}
		}
	}
}
