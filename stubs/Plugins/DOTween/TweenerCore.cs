// Stand-in for DOTween's TweenerCore (DG.Tweening.Core): the tweener of one value type, with the
// arithmetic of that type (float, Vector2, Vector3, Color).
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
	/// <summary>
	/// The arithmetic a tweener needs for one value type.
	/// </summary>
	internal sealed class TweenPlugin<T>
	{
		public Func<T, T, T> add;
		public Func<T, T, T> subtract;
		public Func<T, float, T> scale;
		public Func<T, float> length;
		public Func<T, T> snap;
	}

	/// <summary>
	/// The plug-ins of the value types DOTween.To takes.
	/// </summary>
	internal static class TweenPlugins
	{
		public static readonly TweenPlugin<float> Float = new TweenPlugin<float>
		{
			add = (a, b) => a + b,
			subtract = (a, b) => a - b,
			scale = (a, f) => a * f,
			length = a => Math.Abs(a),
			snap = a => (float)Math.Round(a),
		};

		public static readonly TweenPlugin<Vector2> Vector2 = new TweenPlugin<Vector2>
		{
			add = (a, b) => a + b,
			subtract = (a, b) => a - b,
			scale = (a, f) => a * f,
			length = a => a.magnitude,
			snap = a => new UnityEngine.Vector2((float)Math.Round(a.x), (float)Math.Round(a.y)),
		};

		public static readonly TweenPlugin<Vector3> Vector3 = new TweenPlugin<Vector3>
		{
			add = (a, b) => a + b,
			subtract = (a, b) => a - b,
			scale = (a, f) => a * f,
			length = a => a.magnitude,
			snap = a => new UnityEngine.Vector3((float)Math.Round(a.x), (float)Math.Round(a.y), (float)Math.Round(a.z)),
		};

		public static readonly TweenPlugin<Color> Color = new TweenPlugin<Color>
		{
			add = (a, b) => a + b,
			subtract = (a, b) => a - b,
			scale = (a, f) => a * f,
			length = a => (float)Math.Sqrt(a.r * a.r + a.g * a.g + a.b * a.b + a.a * a.a),
			snap = a => a,
		};
	}

	/// <summary>
	/// Tweens a value of type T from its start (read by the getter) to endValue.
	/// </summary>
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly TweenPlugin<T> plugin;
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;

		internal T startValue;
		internal T endValue;
		internal T changeValue;
		internal bool snapping;

		internal TweenerCore(TweenPlugin<T> plugin, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
		{
			this.plugin = plugin;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.speed = duration;
		}

		internal override bool Startup()
		{
			startValue = getter();
			if (isRelative)
				endValue = plugin.add(startValue, endValue);
			changeValue = plugin.subtract(endValue, startValue);
			if (isSpeedBased)
			{
				float distance = plugin.length(changeValue);
				duration = speed > 0f ? distance / speed : 0f;
			}
			return true;
		}

		internal override void Apply(float eased, int incrementalLoops)
		{
			T value = plugin.add(startValue, plugin.scale(changeValue, eased + incrementalLoops));
			if (snapping)
				value = plugin.snap(value);
			setter(value);
		}
	}
}
