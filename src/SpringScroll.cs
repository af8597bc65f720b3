/*
 * Springs a scroll toward a target in one of two ways. Side 1 moves this object's own local
 * position, while sides 2 and 3 spring a virtual offset from zero toward the target and feed each
 * step into the M3UIScrollView on the same object. Begin reuses or adds the component, resets it
 * and selects the mode; Update runs that mode until it disables itself.
 */
using UnityEngine;

public class SpringScroll : IgnoreTimeScale
{
	public delegate void OnFinished();
	public delegate void OnSpringDrag();

	public SpringScroll.OnFinished onFinished;
	private float mThreshold;
	private Transform mTrans;
	private M3UIScrollView mScroll;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	private float mThresholdInst = 0.005f;
	private Vector3 mLastPos = Vector3.zero;
	public SpringScroll.OnSpringDrag onSpringDrag;

	private void Start()
	{
		this.mTrans = base.transform;
		this.mScroll = base.GetComponent<M3UIScrollView>();
		// A component with no mode stays disabled until Begin sets one.
		if (this.onSpringDrag == null)
		{
			base.enabled = false;
		}
	}

	private void Update()
	{
		if (this.onSpringDrag == null)
		{
			return;
		}
		this.onSpringDrag();
	}

	private void SetSpringDrag(int side)
	{
		if (side == 2)
		{
			this.onSpringDrag = new SpringScroll.OnSpringDrag(this.SpringDrag_OnRoll);
		}
		else if (side == 1)
		{
			this.onSpringDrag = new SpringScroll.OnSpringDrag(this.SpringDrag_OnScroll);
		}
		else if (side == 3)
		{
			this.onSpringDrag = new SpringScroll.OnSpringDrag(this.SpringDrag_OnRoll);
		}
		else
		{
			this.onSpringDrag = null;
		}
	}

	public static SpringScroll Begin(GameObject go, Vector3 constrait, float strength, int side)
	{
		SpringScroll springScroll = go.GetComponent<SpringScroll>();
		if (springScroll == null)
		{
			springScroll = go.AddComponent<SpringScroll>();
		}
		springScroll.target = constrait;
		springScroll.strength = strength;
		// onFinished is cleared on every Begin, so callers attach it after calling Begin.
		springScroll.onFinished = null;
		springScroll.mLastPos = Vector3.zero;
		springScroll.SetSpringDrag(side);
		// The threshold is reset only when the spring was idle, so retargeting a running spring
		// keeps its earlier threshold.
		if (!springScroll.enabled)
		{
			springScroll.mThreshold = 0f;
			springScroll.enabled = true;
		}
		return springScroll;
	}

	private void SpringDrag_OnScroll()
	{
		float realTimeDelta = base.UpdateRealTimeDelta();
		if (this.mThreshold == 0f)
		{
			// The stop threshold is 0.5% of the starting distance: a 200-unit spring finishes
			// within 1 unit, then snaps to the floored target.
			this.mThreshold = (this.target - this.mTrans.localPosition).magnitude * 0.005f;
		}
		bool flag = false;
		Vector3 localPosition = this.mTrans.localPosition;
		Vector3 vector = NGUIMath.SpringLerp(localPosition, this.target, this.strength, realTimeDelta);
		if (this.mThreshold >= Vector3.Magnitude(vector - this.target))
		{
			vector = this.target;
			base.enabled = false;
			flag = true;
			vector.x = Mathf.Floor(vector.x);
			vector.y = Mathf.Floor(vector.y);
			vector.z = Mathf.Floor(vector.z);
		}
		this.mTrans.localPosition = vector;
		if (flag && this.onFinished != null)
		{
			this.onFinished();
		}
	}

	private void SpringDrag_OnRoll()
	{
		float realTimeDelta = base.UpdateRealTimeDelta();
		Vector3 prev = this.mLastPos;
		// mLastPos starts at zero on each Begin, so the target acts as a relative distance and
		// each frame's step goes to MoveRelative.
		Vector3 vector = NGUIMath.SpringLerp(this.mLastPos, this.target, this.strength, realTimeDelta);
		this.mLastPos = vector;
		Vector3 relative = this.mLastPos - prev;
		if (relative.magnitude > 0.005f && this.mScroll.MoveRelative(relative))
		{
			this.mScroll.SpringDrag();
		}
		// Within 0.005 of the target, the spring disables itself, passes the last step to
		// MoveRelative once more and refreshes the helper.
		if (this.mThresholdInst >= (this.target - this.mLastPos).magnitude)
		{
			base.enabled = false;
			this.mScroll.MoveRelative(relative);
			this.mScroll.SpringDrag();
		}
	}
}
