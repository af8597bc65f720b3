// Stand-in for NGUI's IgnoreTimeScale: the base of scripts that animate in real time, so that
// they keep moving while the game's time is scaled or paused. Real time is the player's unscaled
// clock (Time.unscaledTime), which the player loop advances frame by frame.
using UnityEngine;

/// <summary>
/// Keeps the real time that passed between two calls of UpdateRealTimeDelta.
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTime = 0f;
	float mRealDelta = 0f;
	float mActual = 0f;
	bool mTimeStarted = false;

	/// <summary>
	/// The real time delta of the last UpdateRealTimeDelta call, in seconds (at most 1).
	/// </summary>
	public float realTimeDelta { get { return mRealDelta; } }

	protected virtual void OnEnable()
	{
		mTimeStarted = true;
		mRealDelta = 0f;
		mRealTime = Time.unscaledTime;
	}

	/// <summary>
	/// Measures the real time since the last call, in whole milliseconds (the rest is carried
	/// over), at most one second.
	/// </summary>
	protected float UpdateRealTimeDelta()
	{
		float rt = Time.unscaledTime;
		if (mTimeStarted)
		{
			float delta = rt - mRealTime;
			mActual += Mathf.Max(0f, delta);
			mRealDelta = 0.001f * Mathf.Round(mActual * 1000f);
			mActual -= mRealDelta;
			if (mRealDelta > 1f)
				mRealDelta = 1f;
			mRealTime = rt;
		}
		else
		{
			mTimeStarted = true;
			mRealTime = rt;
			mRealDelta = 0f;
		}
		return mRealDelta;
	}
}
