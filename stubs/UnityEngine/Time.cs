// Stand-in for the Unity engine: Time, the player's clock (game time advances by a fixed step each frame).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		//! Kept in double so that many small steps add up exactly enough.
		internal static double s_time;
		internal static float s_deltaTime;
		internal static double s_unscaledTime;
		internal static float s_unscaledDeltaTime;
		internal static double s_fixedTime;
		internal static double s_levelLoadTime;
		static float s_fixedDeltaTime = 0.02f;
		static float s_timeScale = 1f;
		static int s_frameCount;
		static Stopwatch s_clock = Stopwatch.StartNew();

		/// <summary>Game time at the start of this frame.</summary>
		public static float time { get { return (float)(Player.s_inFixedUpdate ? s_fixedTime : s_time); } }

		/// <summary>Game time the frame took (the fixed step inside FixedUpdate).</summary>
		public static float deltaTime { get { return Player.s_inFixedUpdate ? s_fixedDeltaTime : s_deltaTime; } }

		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float smoothDeltaTime { get { return s_deltaTime; } }
		public static float fixedTime { get { return (float)s_fixedTime; } }
		public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		public static int frameCount { get { return s_frameCount; } }

		/// <summary>Real seconds since the start.</summary>
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

		internal static void BeginFrame(double step)
		{
			s_frameCount++;
			s_unscaledDeltaTime = (float)step;
			s_unscaledTime += step;
			s_deltaTime = (float)(step * s_timeScale);
			s_time += step * s_timeScale;
		}

		internal static void Reset()
		{
			s_time = s_unscaledTime = s_fixedTime = s_levelLoadTime = 0.0;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_fixedDeltaTime = 0.02f;
			s_timeScale = 1f;
			s_frameCount = 0;
			s_clock = Stopwatch.StartNew();
		}
	}
}
