// Stand-in for DOTween's DOTween class (DG.Tweening): the entry point that sets DOTween up, makes
// tweens (To, Sequence) and holds the global settings.
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	/// <summary>
	/// Global settings and the creation of tweens. DOTween sets itself up on the first tween when
	/// Init was not called: a "[DOTween]" object, kept across level loads, runs the tweens.
	/// </summary>
	public static class DOTween
	{
		/// <summary>
		/// Global speed of all tweens.
		/// </summary>
		public static float timeScale = 1f;

		/// <summary>
		/// Errors inside tweens (a setter on a destroyed object, a failing callback) are caught and
		/// the tween goes on or is killed, instead of the error going up.
		/// </summary>
		public static bool useSafeMode = true;

		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

		public static bool defaultRecyclable = false;
		public static bool defaultAutoKill = true;
		public static Ease defaultEaseType = Ease.OutQuad;
		public static UpdateType defaultUpdateType = UpdateType.Normal;
		public static bool defaultTimeScaleIndependent = false;

		internal static DOTweenComponent instance;

		/// <summary>
		/// Sets DOTween up (the settings left null keep their value) and returns an object to set the
		/// capacities with.
		/// </summary>
		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (recycleAllByDefault != null)
				defaultRecyclable = (bool)recycleAllByDefault;
			if (useSafeMode != null)
				DOTween.useSafeMode = (bool)useSafeMode;
			if (logBehaviour != null)
				DOTween.logBehaviour = (LogBehaviour)logBehaviour;
			InitCheck();
			return instance;
		}

		/// <summary>
		/// Makes the "[DOTween]" object when there is none (also after it was destroyed).
		/// </summary>
		internal static void InitCheck()
		{
			if (instance != null)
				return;
			GameObject go = new GameObject("[DOTween]");
			Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<DOTweenComponent>();
		}

		/// <summary>
		/// How many tweeners and sequences to make room for (more still fit).
		/// </summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			TweenManager.SetCapacities(tweenersCapacity, sequencesCapacity);
		}

		/// <summary>
		/// Kills all tweens. destroy also removes the "[DOTween]" object and puts the settings back to
		/// their defaults.
		/// </summary>
		public static void Clear(bool destroy = false)
		{
			TweenManager.PurgeAll(true);
			if (!destroy)
				return;
			if (instance != null)
			{
				GameObject go = instance.gameObject;
				instance = null;
				Object.Destroy(go);
			}
			timeScale = 1f;
			useSafeMode = true;
			logBehaviour = LogBehaviour.ErrorsOnly;
			defaultRecyclable = false;
			defaultAutoKill = true;
			defaultEaseType = Ease.OutQuad;
			defaultUpdateType = UpdateType.Normal;
			defaultTimeScaleIndependent = false;
		}

		/// <summary>
		/// A new empty sequence, playing.
		/// </summary>
		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			TweenManager.AddActiveTween(s);
			return s;
		}

		//! To: a tween of any value read by getter and written by setter ---------------------------

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return ApplyTo(new TweenerCore<float>(TweenPlugins.Float, getter, setter, endValue, duration));
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return ApplyTo(new TweenerCore<Vector2>(TweenPlugins.Vector2, getter, setter, endValue, duration));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return ApplyTo(new TweenerCore<Vector3>(TweenPlugins.Vector3, getter, setter, endValue, duration));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return ApplyTo(new TweenerCore<Color>(TweenPlugins.Color, getter, setter, endValue, duration));
		}

		internal static T ApplyTo<T>(T t) where T : Tween
		{
			TweenManager.AddActiveTween(t);
			return t;
		}
	}
}
