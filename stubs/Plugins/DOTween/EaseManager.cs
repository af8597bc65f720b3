// Stand-in for DOTween's EaseManager (DG.Tweening.Core.Easing): the easing equations (Robert Penner's)
// that turn a tween's elapsed time into the share of its change.
using System;

namespace DG.Tweening.Core.Easing
{
	/// <summary>
	/// Evaluates an ease: 0 at the start, 1 at the end (Back and Elastic go past both).
	/// </summary>
	public static class EaseManager
	{
		/// <summary>
		/// Any ease without a case below, such as DOTween's Flash eases or a custom ease function,
		/// comes out as OutQuad in this stub, because this Evaluate takes no custom function and
		/// falls through to the default; DOTween evaluates those eases by their own functions.
		/// </summary>
		const float PiOver2 = (float)(Math.PI * 0.5);
		const float TwoPi = (float)(Math.PI * 2);

		/// <summary>
		/// The eased share of the change at time (0..duration). overshootOrAmplitude is Back's
		/// overshoot and Elastic's amplitude; period is Elastic's period (0: a default one).
		/// </summary>
		public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
		{
			if (duration <= 0f)
				return 1f;
			switch (easeType)
			{
				case Ease.Linear:
					return time / duration;
				case Ease.InSine:
					return -(float)Math.Cos(time / duration * PiOver2) + 1;
				case Ease.OutSine:
					return (float)Math.Sin(time / duration * PiOver2);
				case Ease.InOutSine:
					return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1);
				case Ease.InQuad:
					return (time /= duration) * time;
				case Ease.Unset:
				case Ease.OutQuad:
					return -(time /= duration) * (time - 2);
				case Ease.InOutQuad:
					if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
					return -0.5f * ((--time) * (time - 2) - 1);
				case Ease.InCubic:
					return (time /= duration) * time * time;
				case Ease.OutCubic:
					return ((time = time / duration - 1) * time * time + 1);
				case Ease.InOutCubic:
					if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time;
					return 0.5f * ((time -= 2) * time * time + 2);
				case Ease.InQuart:
					return (time /= duration) * time * time * time;
				case Ease.OutQuart:
					return -((time = time / duration - 1) * time * time * time - 1);
				case Ease.InOutQuart:
					if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time;
					return -0.5f * ((time -= 2) * time * time * time - 2);
				case Ease.InQuint:
					return (time /= duration) * time * time * time * time;
				case Ease.OutQuint:
					return ((time = time / duration - 1) * time * time * time * time + 1);
				case Ease.InOutQuint:
					if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time * time;
					return 0.5f * ((time -= 2) * time * time * time * time + 2);
				case Ease.InExpo:
					return (time == 0) ? 0 : (float)Math.Pow(2, 10 * (time / duration - 1));
				case Ease.OutExpo:
					if (time == duration) return 1;
					return (-(float)Math.Pow(2, -10 * time / duration) + 1);
				case Ease.InOutExpo:
					if (time == 0) return 0;
					if (time == duration) return 1;
					if ((time /= duration * 0.5f) < 1) return 0.5f * (float)Math.Pow(2, 10 * (time - 1));
					return 0.5f * (-(float)Math.Pow(2, -10 * --time) + 2);
				case Ease.InCirc:
					return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
				case Ease.OutCirc:
					return (float)Math.Sqrt(1 - (time = time / duration - 1) * time);
				case Ease.InOutCirc:
					if ((time /= duration * 0.5f) < 1) return -0.5f * ((float)Math.Sqrt(1 - time * time) - 1);
					return 0.5f * ((float)Math.Sqrt(1 - (time -= 2) * time) + 1);
				case Ease.InElastic:
				{
					float s0;
					if (time == 0) return 0;
					if ((time /= duration) == 1) return 1;
					if (period == 0) period = duration * 0.3f;
					if (overshootOrAmplitude < 1)
					{
						overshootOrAmplitude = 1;
						s0 = period / 4;
					}
					else
					{
						s0 = period / TwoPi * (float)Math.Asin(1 / overshootOrAmplitude);
					}
					return -(overshootOrAmplitude * (float)Math.Pow(2, 10 * (time -= 1)) * (float)Math.Sin((time * duration - s0) * TwoPi / period));
				}
				case Ease.OutElastic:
				{
					float s1;
					if (time == 0) return 0;
					if ((time /= duration) == 1) return 1;
					if (period == 0) period = duration * 0.3f;
					if (overshootOrAmplitude < 1)
					{
						overshootOrAmplitude = 1;
						s1 = period / 4;
					}
					else
					{
						s1 = period / TwoPi * (float)Math.Asin(1 / overshootOrAmplitude);
					}
					return (overshootOrAmplitude * (float)Math.Pow(2, -10 * time) * (float)Math.Sin((time * duration - s1) * TwoPi / period) + 1);
				}
				case Ease.InOutElastic:
				{
					float s;
					if (time == 0) return 0;
					if ((time /= duration * 0.5f) == 2) return 1;
					if (period == 0) period = duration * (0.3f * 1.5f);
					if (overshootOrAmplitude < 1)
					{
						overshootOrAmplitude = 1;
						s = period / 4;
					}
					else
					{
						s = period / TwoPi * (float)Math.Asin(1 / overshootOrAmplitude);
					}
					if (time < 1) return -0.5f * (overshootOrAmplitude * (float)Math.Pow(2, 10 * (time -= 1)) * (float)Math.Sin((time * duration - s) * TwoPi / period));
					return overshootOrAmplitude * (float)Math.Pow(2, -10 * (time -= 1)) * (float)Math.Sin((time * duration - s) * TwoPi / period) * 0.5f + 1;
				}
				case Ease.InBack:
					return (time /= duration) * time * ((overshootOrAmplitude + 1) * time - overshootOrAmplitude);
				case Ease.OutBack:
					return ((time = time / duration - 1) * time * ((overshootOrAmplitude + 1) * time + overshootOrAmplitude) + 1);
				case Ease.InOutBack:
					if ((time /= duration * 0.5f) < 1) return 0.5f * (time * time * (((overshootOrAmplitude *= (1.525f)) + 1) * time - overshootOrAmplitude));
					return 0.5f * ((time -= 2) * time * (((overshootOrAmplitude *= (1.525f)) + 1) * time + overshootOrAmplitude) + 2);
				case Ease.InBounce:
					return BounceEaseIn(time, duration);
				case Ease.OutBounce:
					return BounceEaseOut(time, duration);
				case Ease.InOutBounce:
					if (time < duration * 0.5f) return BounceEaseIn(time * 2, duration) * 0.5f;
					return BounceEaseOut(time * 2 - duration, duration) * 0.5f + 0.5f;
				default:
					return -(time /= duration) * (time - 2);
			}
		}

		static float BounceEaseIn(float time, float duration)
		{
			return 1 - BounceEaseOut(duration - time, duration);
		}

		static float BounceEaseOut(float time, float duration)
		{
			if ((time /= duration) < (1 / 2.75f))
				return (7.5625f * time * time);
			if (time < (2 / 2.75f))
				return (7.5625f * (time -= (1.5f / 2.75f)) * time + 0.75f);
			if (time < (2.5f / 2.75f))
				return (7.5625f * (time -= (2.25f / 2.75f)) * time + 0.9375f);
			return (7.5625f * (time -= (2.625f / 2.75f)) * time + 0.984375f);
		}
	}
}
