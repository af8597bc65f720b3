// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): the chained settings of tweens
// (SetEase, SetDelay, SetLoops...), their callbacks (OnStart, OnUpdate, OnComplete, OnKill) and the
// building of sequences (Append, Join, Insert...). Settings are taken only before a tween starts.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		static bool Locked(Tween t)
		{
			return t == null || !t.active || t.creationLocked;
		}

		/// <summary>
		/// Kill the tween when it completes (true by default).
		/// </summary>
		public static T SetAutoKill<T>(this T t) where T : Tween
		{
			return SetAutoKill(t, true);
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			if (Locked(t))
				return t;
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.id = id;
			return t;
		}

		/// <summary>
		/// Number of loops (-1: forever), each starting over.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (Locked(t))
				return t;
			if (loops < -1)
				loops = -1;
			else if (loops == 0)
				loops = 1;
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.easeType = ease;
			t.easeOvershootOrAmplitude = 1.70158f;
			t.easePeriod = 0f;
			return t;
		}

		/// <summary>
		/// The ease, with Back's overshoot (or Elastic's amplitude).
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.easeType = ease;
			t.easeOvershootOrAmplitude = overshoot;
			t.easePeriod = 0f;
			return t;
		}

		/// <summary>
		/// Kept for reuse after it is killed. Tweens are not pooled here; the setting is kept.
		/// </summary>
		public static T SetRecyclable<T>(this T t) where T : Tween
		{
			return SetRecyclable(t, true);
		}

		public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween
		{
			if (t == null)
				return t;
			t.isRecyclable = recyclable;
			return t;
		}

		/// <summary>
		/// Advance in Update, ignoring Unity's time scale when isIndependentUpdate.
		/// </summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			return SetUpdate(t, UpdateType.Normal, isIndependentUpdate);
		}

		public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
		{
			return SetUpdate(t, updateType, t == null ? false : t.isIndependentUpdate);
		}

		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.updateType = updateType;
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		/// <summary>
		/// Wait delay seconds before starting (once, not at each loop).
		/// </summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (Locked(t))
				return t;
			t.delay = delay;
			t.delayComplete = delay <= 0f;
			return t;
		}

		/// <summary>
		/// The end value counts from the start value (end = start + end).
		/// </summary>
		public static T SetRelative<T>(this T t) where T : Tween
		{
			return SetRelative(t, true);
		}

		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
		{
			if (Locked(t))
				return t;
			t.isRelative = isRelative;
			return t;
		}

		/// <summary>
		/// The duration given is a speed in units per second (not in sequences).
		/// </summary>
		public static T SetSpeedBased<T>(this T t) where T : Tween
		{
			return SetSpeedBased(t, true);
		}

		public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
		{
			if (Locked(t))
				return t;
			t.isSpeedBased = isSpeedBased;
			return t;
		}

		//! callbacks ------------------------------------------------------------------------------------

		/// <summary>
		/// Called once, when the tween first starts (after its delay).
		/// </summary>
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.onStart = action;
			return t;
		}

		/// <summary>
		/// Called each time the tween has moved.
		/// </summary>
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.onUpdate = action;
			return t;
		}

		/// <summary>
		/// Called when the tween reaches its end (all loops).
		/// </summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.onComplete = action;
			return t;
		}

		/// <summary>
		/// Called when the tween is killed.
		/// </summary>
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t == null || !t.active)
				return t;
			t.onKill = action;
			return t;
		}

		//! sequences ------------------------------------------------------------------------------------

		static bool CantAdd(Sequence s, Tween t)
		{
			return Locked(s) || t == null || !t.active || t.isSequenced;
		}

		/// <summary>
		/// Adds the tween at the end of the sequence.
		/// </summary>
		public static Sequence Append(this Sequence s, Tween t)
		{
			if (CantAdd(s, t))
				return s;
			s.Insert(s.duration, t);
			return s;
		}

		/// <summary>
		/// Adds the tween at the start of the sequence, moving everything else later.
		/// </summary>
		public static Sequence Prepend(this Sequence s, Tween t)
		{
			if (CantAdd(s, t))
				return s;
			float full = (t.loops < 0 ? 1 : t.loops) * t.duration;
			s.ShiftAll(full);
			s.duration += full;
			s.Insert(0f, t);
			return s;
		}

		/// <summary>
		/// Adds the tween at the same place as the last one added.
		/// </summary>
		public static Sequence Join(this Sequence s, Tween t)
		{
			if (CantAdd(s, t))
				return s;
			s.Insert(s.lastTweenInsertTime, t);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			if (CantAdd(s, t))
				return s;
			s.Insert(atPosition, t);
			return s;
		}

		/// <summary>
		/// Adds a wait at the end of the sequence.
		/// </summary>
		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (Locked(s))
				return s;
			s.lastTweenInsertTime = s.duration;
			s.duration += interval;
			return s;
		}

		/// <summary>
		/// Adds a callback at the end of the sequence.
		/// </summary>
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			if (Locked(s) || callback == null)
				return s;
			s.InsertCallback(s.duration, callback);
			return s;
		}

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			if (Locked(s) || callback == null)
				return s;
			s.InsertCallback(atPosition, callback);
			return s;
		}
	}
}
