// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of nested tweens, intervals and
// callbacks, played as one tween.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
	/// <summary>
	/// A timeline of tweens and callbacks. Nested tweens are played by the sequence only (their own
	/// delay is dropped and infinite loops count as one); a nested tweener reads its start value when
	/// the sequence first reaches it. The default ease of a sequence is Linear.
	/// </summary>
	public sealed class Sequence : Tween
	{
		/// <summary>
		/// One entry of the timeline: a tween or a callback at a position.
		/// </summary>
		internal sealed class Item
		{
			public float position;
			public float endPosition;
			public Tween tween;
			public TweenCallback callback;
		}

		internal readonly List<Item> items = new List<Item>();
		internal float lastTweenInsertTime;

		internal Sequence()
		{
			easeType = Ease.Linear;
		}

		internal override bool Startup()
		{
			// Stable order by position, insertion order among equals.
			List<Item> sorted = new List<Item>(items);
			for (int i = 1; i < sorted.Count; ++i)
			{
				Item it = sorted[i];
				int j = i - 1;
				while (j >= 0 && sorted[j].position > it.position)
				{
					sorted[j + 1] = sorted[j];
					--j;
				}
				sorted[j + 1] = it;
			}
			items.Clear();
			items.AddRange(sorted);
			return true;
		}

		/// <summary>
		/// Adds a tween at the position; the sequence grows to hold it.
		/// </summary>
		internal void Insert(float atPosition, Tween t)
		{
			TweenManager.RemoveActiveTween(t);
			t.sequenceParent = this;
			t.creationLocked = true;
			t.isPlaying = false;
			if (t.loops < 0)
				t.loops = 1;
			t.autoKill = false;
			t.delay = t.elapsedDelay = 0f;
			t.delayComplete = true;
			t.isSpeedBased = false;
			float full = t.duration * t.loops;
			Item item = new Item { position = atPosition, endPosition = atPosition + full, tween = t };
			items.Add(item);
			lastTweenInsertTime = atPosition;
			if (item.endPosition > duration)
				duration = item.endPosition;
		}

		internal void InsertCallback(float atPosition, TweenCallback callback)
		{
			items.Add(new Item { position = atPosition, endPosition = atPosition, callback = callback });
			lastTweenInsertTime = atPosition;
			if (atPosition > duration)
				duration = atPosition;
		}

		/// <summary>
		/// Moves everything already in the sequence later by time.
		/// </summary>
		internal void ShiftAll(float time)
		{
			for (int i = 0; i < items.Count; ++i)
			{
				items[i].position += time;
				items[i].endPosition += time;
			}
		}

		internal override void Render(float fromFull, bool withCallbacks)
		{
			if (duration <= 0f)
			{
				Cycle(-1f, 0f, withCallbacks);
				return;
			}
			int fromLoop = FullToLoop(fromFull, out float fromPos);
			int toLoop;
			float toPos;
			if (isComplete)
			{
				toLoop = loops - 1;
				toPos = duration;
			}
			else
			{
				toLoop = completedLoops;
				toPos = position;
			}
			if (fromFull <= 0f && !playedRender)
				fromPos = -1f;
			playedRender = true;

			if (toLoop < fromLoop || (toLoop == fromLoop && toPos < fromPos))
			{
				// Going back (a rewind): show the target place directly.
				CycleInLoop(toLoop, duration, toPos, false);
				if (fullPosition <= 0f)
					playedRender = false;
				return;
			}
			for (int loop = fromLoop; loop <= toLoop; ++loop)
			{
				float a = loop == fromLoop ? fromPos : -1f;
				float b = loop == toLoop ? toPos : duration;
				if (loop != fromLoop && loopType != LoopType.Yoyo)
					CycleInLoop(loop, duration, 0f, false);
				CycleInLoop(loop, a, b, withCallbacks);
			}
		}

		//! Whether the timeline has been shown since it was last at its start.
		internal bool playedRender;

		int FullToLoop(float full, out float pos)
		{
			if (loops >= 0 && full >= fullDuration)
			{
				pos = duration;
				return loops - 1;
			}
			int loop = (int)System.Math.Floor(full / duration);
			pos = full - loop * duration;
			return loop;
		}

		/// <summary>
		/// Plays loop from a to b (-1: from the loop's start, so that what sits at 0 runs), eased, and
		/// backwards in the odd loops of a Yoyo.
		/// </summary>
		void CycleInLoop(int loop, float a, float b, bool withCallbacks)
		{
			bool inverse = loopType == LoopType.Yoyo && loop % 2 == 1;
			float ea = a < 0f ? -1f : EasePos(a);
			float eb = EasePos(b);
			if (inverse)
			{
				ea = a < 0f ? duration + 1f : duration - ea;
				eb = duration - eb;
			}
			Cycle(ea, eb, withCallbacks);
		}

		float EasePos(float pos)
		{
			if (easeType == Ease.Linear)
				return pos;
			return duration * EaseManager.Evaluate(easeType, pos, duration, easeOvershootOrAmplitude, easePeriod);
		}

		/// <summary>
		/// Moves the timeline from one place to another: each tween it crosses is set to its own place,
		/// each callback it passes is called.
		/// </summary>
		void Cycle(float from, float to, bool withCallbacks)
		{
			if (to >= from)
			{
				for (int i = 0; i < items.Count && active; ++i)
				{
					Item it = items[i];
					if (it.position > to || it.endPosition < from)
						continue;
					if (it.tween == null)
					{
						if (withCallbacks && it.position > from)
							Callback(it.callback);
						continue;
					}
					float local = to - it.position;
					if (local > it.endPosition - it.position)
						local = it.endPosition - it.position;
					it.tween.Goto(local, withCallbacks);
				}
			}
			else
			{
				for (int i = items.Count - 1; i >= 0 && active; --i)
				{
					Item it = items[i];
					if (it.endPosition < to || it.position > from)
						continue;
					if (it.tween == null)
					{
						if (withCallbacks && it.position < from)
							Callback(it.callback);
						continue;
					}
					float local = to - it.position;
					if (local < 0f)
						local = 0f;
					it.tween.Goto(local, withCallbacks);
				}
			}
		}
	}
}
