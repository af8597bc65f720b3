// Stand-in for NGUI's TweenRotation: turns its object's local rotation from one set of Euler
// angles to another.
using UnityEngine;

/// <summary>
/// Tweens the local rotation from "from" to "to" (Euler angles, each angle lerped, so a turn
/// of 360 degrees spins once).
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
				mTrans = transform;
			return mTrans;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localRotation = Quaternion.Euler(new Vector3(
			Mathf.Lerp(from.x, to.x, factor),
			Mathf.Lerp(from.y, to.y, factor),
			Mathf.Lerp(from.z, to.z, factor)));
	}
}
