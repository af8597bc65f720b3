// Stand-in for DOTween's Tween (DG.Tweening): the base of tweeners and sequences. It keeps a tween's
// settings and its place on its timeline (delay, loops, completion) and fires its callbacks.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	/// <summary>
	/// A tween: plays over duration seconds per loop, after delay, advanced by DOTween's update
	/// (or by the sequence it is nested in).
	/// </summary>
	public abstract class Tween
	{
		/// <summary>
		/// Speed of this tween (1 = normal).
		/// </summary>
		public float timeScale = 1f;

		public object id;

		/// <summary>
		/// The object the tween animates, if any (a shortcut's Transform). A destroyed target kills
		/// its tween.
		/// </summary>
		public object target;

		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal TweenCallback onKill;

		internal UpdateType updateType = DOTween.defaultUpdateType;
		internal bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
		internal bool autoKill = DOTween.defaultAutoKill;
		internal bool isRecyclable = DOTween.defaultRecyclable;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal float delay;
		internal bool isRelative;
		internal Ease easeType = DOTween.defaultEaseType;
		internal float easeOvershootOrAmplitude = 1.70158f;
		internal float easePeriod;
		internal bool isSpeedBased;

		internal Sequence sequenceParent;
		internal bool creationLocked;

		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool startupDone;
		internal bool playedOnce;
		internal bool delayComplete = true;
		internal float elapsedDelay;

		//! Length of one loop.
		internal float duration;
		//! Time played since the delay, over all loops.
		internal float fullPosition;
		//! Loops finished, and the place in the current loop.
		internal int completedLoops;
		internal float position;

		internal bool isSequenced { get { return sequenceParent != null; } }

		/// <summary>
		/// Length of all loops (infinite for infinite loops).
		/// </summary>
		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		/// <summary>
		/// Readies the tween when it first plays (a tweener reads its start value). False on failure.
		/// </summary>
		internal abstract bool Startup();

		/// <summary>
		/// Shows the tween at fullPosition, coming from fromFull.
		/// </summary>
		internal abstract void Render(float fromFull, bool withCallbacks);

		/// <summary>
		/// The loop shown at the current place and the place within it, as played: Yoyo loops of odd
		/// index run backwards.
		/// </summary>
		internal float LoopTime(out int loopIndex)
		{
			loopIndex = isComplete ? Math.Max(0, loops - 1) : completedLoops;
			float t = isComplete ? duration : position;
			if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
				t = duration - t;
			return t;
		}

		/// <summary>
		/// Whether the target is an engine object that has been destroyed.
		/// </summary>
		internal bool TargetDestroyed()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		/// <summary>
		/// Runs Startup once; from then on the settings are locked. False when it failed.
		/// </summary>
		internal bool EnsureStartup()
		{
			if (!startupDone)
			{
				if (!Safely(() => Startup()))
					return false;
				startupDone = true;
				creationLocked = true;
			}
			return true;
		}

		/// <summary>
		/// Moves the tween to toFull on its timeline (delay excluded), rendering it and firing onStart
		/// (first time), onUpdate and onComplete. False when the tween failed (and must be killed).
		/// </summary>
		internal bool Goto(float toFull, bool withCallbacks)
		{
			if (!EnsureStartup())
				return false;
			if (!playedOnce && withCallbacks)
			{
				playedOnce = true;
				Callback(onStart);
				if (!active)
					return true;
			}

			if (toFull < 0f)
				toFull = 0f;
			if (loops >= 0 && toFull > fullDuration)
				toFull = fullDuration;

			float fromFull = fullPosition;
			bool wasComplete = isComplete;
			fullPosition = toFull;
			if (loops >= 0 && fullPosition >= fullDuration)
			{
				isComplete = true;
				completedLoops = loops;
				position = duration;
			}
			else
			{
				isComplete = false;
				if (duration > 0f)
				{
					completedLoops = (int)Math.Floor(fullPosition / duration);
					position = fullPosition - completedLoops * duration;
				}
				else
				{
					completedLoops = 0;
					position = 0f;
				}
			}
			if (isComplete)
				isPlaying = false;

			if (TargetDestroyed() || !Safely(() => { Render(fromFull, withCallbacks); return true; }))
				return false;
			if (!active)
				return true;

			if (withCallbacks)
			{
				Callback(onUpdate);
				if (isComplete && !wasComplete && active)
					Callback(onComplete);
			}
			return true;
		}

		/// <summary>
		/// Advances a playing tween by deltaTime (already scaled): first its delay, then its timeline.
		/// False when it failed.
		/// </summary>
		internal bool Advance(float deltaTime)
		{
			if (!delayComplete)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay)
					return true;
				deltaTime = elapsedDelay - delay;
				elapsedDelay = delay;
				delayComplete = true;
			}
			if (!EnsureStartup())
				return false;
			return Goto(fullPosition + deltaTime, true);
		}

		/// <summary>
		/// Reads or sets the tween's value (its getter at the start, its setter as it plays); in safe
		/// mode a getter or setter that fails (its object destroyed) kills the tween: false.
		/// </summary>
		bool Safely(Func<bool> step)
		{
			try
			{
				return step();
			}
			catch (Exception e)
			{
				if (!DOTween.useSafeMode)
					throw;
				if (DOTween.logBehaviour == LogBehaviour.Verbose)
					Debug.LogWarning("DOTween: a tween's getter or setter failed and the tween was killed > " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Calls a callback; in safe mode an exception in it is logged and play goes on.
		/// </summary>
		internal static void Callback(TweenCallback callback)
		{
			if (callback == null)
				return;
			if (!DOTween.useSafeMode)
			{
				callback();
				return;
			}
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("DOTween: an error inside a tween callback was silently taken care of > " + e.Message + "\n\n" + e.StackTrace + "\n\n");
			}
		}
	}
}
