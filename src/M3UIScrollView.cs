/*
 * Turns touch drags and wheel input on a UIPanel into scroll motion with momentum and spring-back.
 * Press sets a drag plane through the hit point, Drag projects each touch onto it and builds
 * momentum, and LateUpdate dampens that momentum every frame. No transform is moved here directly:
 * MoveRelative floors accumulated deltas to whole units and hands them to onDragScroll. The side
 * setting chooses which child helper Awake finds and MoveDrag refreshes after moves, and whether
 * RestrictWithinBounds springs the helper's transform or the panel through SpringScroll. Content
 * bounds are cached until a move, press or SetDirtyWithinBounds clears them.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class M3UIScrollView : IgnoreTimeScale
{
	public enum DragEffect
	{
		None = 0,
		Momentum = 1,
		MomentumAndSpring = 2,
	}

	/// <summary>
	/// Values 1 to 3 are passed as ints to SpringScroll.Begin, which picks its spring mode by these
	/// numbers.
	/// </summary>
	public enum SideEffect
	{
		None = 0,
		ScrollUpDown = 1,
		ScrollLoop = 2,
		ScrollTile = 3,
	}

	public enum ShowCondition
	{
		Always = 0,
		OnlyIfNeeded = 1,
		WhenDragging = 2,
	}

	public delegate void OnDragFinished();
	public delegate void OnDragScroll(Vector3 delta);
	public delegate void OnTouchUnpressed();

	public M3UIScrollView.SideEffect side = M3UIScrollView.SideEffect.ScrollUpDown;
	public bool restrictWithinPanel = true;
	public M3UIScrollView.DragEffect dragEffect = M3UIScrollView.DragEffect.MomentumAndSpring;
	public bool smoothDragStart = true;
	public bool disableDragIfFits;
	/// <summary>
	/// Per-axis multiplier on drag and wheel motion; a zero axis contributes no drag motion and is
	/// ignored by shouldMove.
	/// </summary>
	public Vector3 scale = Vector3.one;
	public float momentumAmount = 35f;
	/// <summary>
	/// At zero, Scroll returns early and the wheel has no effect.
	/// </summary>
	public float scrollWheelFactor;
	public bool iOSDragEmulation = true;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public M3UIScrollView.ShowCondition showScrollBars = M3UIScrollView.ShowCondition.OnlyIfNeeded;
	public M3UIScrollView.OnDragFinished onDragFinished;
	public M3UIScrollView.OnDragScroll onDragScroll;
	public M3UIScrollView.OnTouchUnpressed onTouchUnpressed;
	private Transform mTrans;
	private UIPanel mPanel;
	private Plane mPlane;
	/// <summary>
	/// Last drag point on mPlane in world space; the difference between successive hits drives the
	/// motion.
	/// </summary>
	private Vector3 mLastPos;
	private bool mPressed;
	private float mScroll;
	private Bounds mBounds;
	private bool mCalculatedBounds;
	/// <summary>
	/// Set when a press or wheel event finds content that can move, or when momentum is assigned;
	/// LateUpdate applies momentum only while it is set.
	/// </summary>
	private bool mShouldMove;
	private bool mDragStarted;
	/// <summary>
	/// Fractional remainder carried between MoveRelative calls, so sub-unit motion accumulates.
	/// </summary>
	private Vector3 mBasedOnDelta = Vector3.zero;
	private Vector3 mMomentum = Vector3.zero;
	/// <summary>
	/// -10 means no touch owns the drag; Drag claims the current touch ID, and releasing that touch
	/// clears it.
	/// </summary>
	private int mDragID = -10;
	/// <summary>
	/// Total touch delta when the drag began, subtracted from later touch positions so the drag
	/// threshold does not show up as a jump.
	/// </summary>
	private Vector2 mDragStartOffset = Vector2.zero;

	private M3UIScrollObjects mTarget;
	private M3UIRollObjects mPaging;
	private M3TileObjects mTilePage;

	public UIPanel panel
	{
		get
		{
			return this.mPanel;
		}
	}

	public Bounds bounds
	{
		get
		{
			// Child widget bounds relative to this transform, computed lazily and reused until
			// mCalculatedBounds is cleared.
			if (!this.mCalculatedBounds)
			{
				this.mCalculatedBounds = true;
				this.mBounds = NGUIMath.CalculateRelativeWidgetBounds(this.mTrans, this.mTrans);
			}
			return this.mBounds;
		}
	}

	public bool shouldMoveHorizontally
	{
		get
		{
			float num = this.bounds.size.x;
			if (this.mPanel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				// Softness counts on both sides: content 490 wide with softness 8 counts as 506,
				// which exceeds a 500-wide clip.
				num += this.mPanel.clipSoftness.x * 2f;
			}
			return num > this.mPanel.clipRange.z;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			float num = this.bounds.size.y;
			if (this.mPanel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				num += this.mPanel.clipSoftness.y * 2f;
			}
			return num > this.mPanel.clipRange.w;
		}
	}

	private bool shouldMove
	{
		get
		{
			// With disableDragIfFits off, every press may drag; otherwise the content must extend
			// past the clip area on an axis whose scale is non-zero.
			if (!this.disableDragIfFits)
			{
				return true;
			}
			if (this.mPanel == null)
			{
				this.mPanel = base.GetComponent<UIPanel>();
			}
			Vector4 clipRange = this.mPanel.clipRange;
			Bounds bounds = this.bounds;
			// Half-extents of the clip area, with the full screen size used when a clip size is
			// zero; clipRange (0, 0, 400, 300) gives 200 and 150, so bounds with min.x -250 allow
			// dragging.
			float num = (clipRange.z == 0f) ? ((float)Screen.width) : (clipRange.z * 0.5f);
			float num2 = (clipRange.w == 0f) ? ((float)Screen.height) : (clipRange.w * 0.5f);
			if (!Mathf.Approximately(this.scale.x, 0f))
			{
				if (bounds.min.x < clipRange.x - num)
				{
					return true;
				}
				if (bounds.max.x > clipRange.x + num)
				{
					return true;
				}
			}
			if (!Mathf.Approximately(this.scale.y, 0f))
			{
				if (bounds.min.y < clipRange.y - num2)
				{
					return true;
				}
				if (bounds.max.y > clipRange.y + num2)
				{
					return true;
				}
			}
			return false;
		}
	}

	public Vector3 currentMomentum
	{
		get
		{
			return this.mMomentum;
		}
		set
		{
			// Assigning momentum also arms LateUpdate, which otherwise skips it.
			this.mMomentum = value;
			this.mShouldMove = true;
		}
	}

	private void Awake()
	{
		this.mTrans = base.transform;
		this.mPanel = base.GetComponent<UIPanel>();
		// Only the helper that matches side is looked up; the other two stay null, and the rest of
		// the class checks them before use.
		if (this.side == M3UIScrollView.SideEffect.ScrollUpDown)
		{
			this.mTarget = base.GetComponentInChildren<M3UIScrollObjects>();
		}
		else if (this.side == M3UIScrollView.SideEffect.ScrollLoop)
		{
			this.mPaging = base.GetComponentInChildren<M3UIRollObjects>();
		}
		else if (this.side == M3UIScrollView.SideEffect.ScrollTile)
		{
			this.mTilePage = base.GetComponentInChildren<M3TileObjects>();
		}
	}

	/// <summary>
	/// Performs Awake's lookups on demand, so the panel and helper references exist even before
	/// Awake has run.
	/// </summary>
	public void ForcePreAwake()
	{
		this.mTrans = base.transform;
		this.mPanel = base.GetComponent<UIPanel>();
		if (this.side == M3UIScrollView.SideEffect.ScrollUpDown)
		{
			this.mTarget = base.GetComponentInChildren<M3UIScrollObjects>();
		}
		else if (this.side == M3UIScrollView.SideEffect.ScrollLoop)
		{
			this.mPaging = base.GetComponentInChildren<M3UIRollObjects>();
		}
		else if (this.side == M3UIScrollView.SideEffect.ScrollTile)
		{
			this.mTilePage = base.GetComponentInChildren<M3TileObjects>();
		}
	}

	public bool RestrictWithinBounds(bool instant)
	{
		// Offset that would bring the content bounds back inside the panel's clip area.
		Vector3 vector = this.mPanel.CalculateConstrainOffset(this.bounds.min, this.bounds.max);
		if (vector.magnitude > 0.001f)
		{
			if (!instant && this.dragEffect == M3UIScrollView.DragEffect.MomentumAndSpring)
			{
				// ScrollUpDown springs the target to its current position plus the offset, while
				// ScrollLoop and ScrollTile spring the panel with the bare offset, which
				// SpringScroll consumes as a relative distance through MoveRelative.
				if (this.side == M3UIScrollView.SideEffect.ScrollUpDown && this.mTarget != null)
				{
					vector.Scale(this.scale);
					Transform transform = this.mTarget.transform;
					SpringScroll.Begin(this.mTarget.gameObject, transform.localPosition + vector, 13f, (int)this.side);
				}
				else if (this.side == M3UIScrollView.SideEffect.ScrollLoop && this.mPaging != null)
				{
					vector.Scale(this.scale);
					SpringScroll.Begin(this.mPanel.gameObject, vector, 13f, (int)this.side);
				}
				else if (this.side == M3UIScrollView.SideEffect.ScrollTile && this.mTilePage != null)
				{
					vector.Scale(this.scale);
					SpringScroll.Begin(this.mPanel.gameObject, vector, 13f, (int)this.side);
				}
			}
			else
			{
				// In the instant or non-spring case the offset is applied at once, and any
				// remaining momentum and wheel input are dropped.
				this.MoveRelative(vector);
				this.mMomentum = Vector3.zero;
				this.mScroll = 0f;
			}
			// Returns true whenever a correction was needed, even when no matching helper was
			// present to spring.
			return true;
		}
		return false;
	}

	public void SetDirtyWithinBounds()
	{
		// Forces a fresh bounds calculation before the limit check, so content moved elsewhere is
		// measured again.
		this.mCalculatedBounds = false;
		this.RestrictWithinBounds(false);
	}

	public void DisableSpring()
	{
		// Without a ScrollUpDown target, the spring lives on the panel object, so that spring is
		// stopped instead.
		if (this.mTarget == null)
		{
			SpringScroll panelSpring = this.mPanel.GetComponent<SpringScroll>();
			if (panelSpring != null)
			{
				panelSpring.enabled = false;
			}
			return;
		}
		SpringScroll component = this.mTarget.GetComponent<SpringScroll>();
		if (component != null)
		{
			component.enabled = false;
		}
	}

	private void RetrySpring()
	{
		// Re-enables only the target's spring; in the panel-based modes this does nothing.
		if (this.mTarget == null)
		{
			return;
		}
		SpringScroll component = this.mTarget.GetComponent<SpringScroll>();
		if (component != null)
		{
			component.enabled = true;
		}
	}

	public bool MoveRelative(Vector3 relative)
	{
		// Whole units are emitted and the rest is kept: an accumulated (0.4, 1.7) sends (0, 1) and
		// keeps (0.4, 0.7), while -0.3 floors to -1, so -1 is sent and 0.7 kept.
		this.mBasedOnDelta += relative;
		float x = Mathf.Floor(this.mBasedOnDelta.x);
		float y = Mathf.Floor(this.mBasedOnDelta.y);
		Vector3 vector = new Vector3(x, y, 0f);
		if (vector.magnitude > 0.005f)
		{
			if (this.onDragScroll != null)
			{
				this.onDragScroll(vector);
			}
			this.mCalculatedBounds = false;
		}
		this.mBasedOnDelta -= vector;
		// True when this step invalidated the bounds or they were already stale; SpringScroll uses
		// this to decide whether to refresh the helper.
		return !this.mCalculatedBounds;
	}

	public void SpringDrag()
	{
		// Called by SpringScroll during a panel spring, so the loop or tile helper can reposition
		// for the current clip range.
		if (!base.enabled)
		{
			return;
		}
		if (!NGUITools.GetActive(base.gameObject))
		{
			return;
		}
		if (this.mPaging != null)
		{
			this.mPaging.MoveDrag(this.mPanel.clipRange);
		}
		else if (this.mTilePage != null)
		{
			this.mTilePage.MoveDrag(this.mPanel.clipRange);
		}
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		// Converts a world displacement to local space by transforming both the point and the
		// origin and taking the difference.
		Vector3 vector = this.mTrans.InverseTransformPoint(absolute);
		Vector3 vector2 = this.mTrans.InverseTransformPoint(Vector3.zero);
		this.MoveRelative(vector - vector2);
	}

	public void Press(bool pressed)
	{
		if (this.smoothDragStart && pressed)
		{
			this.mDragStarted = false;
			this.mDragStartOffset = Vector2.zero;
		}
		if (base.enabled && NGUITools.GetActive(base.gameObject))
		{
			if (!pressed && this.mDragID == UICamera.currentTouchID)
			{
				this.mDragID = -10;
			}
			this.mCalculatedBounds = false;
			// Bounds are recomputed on every press or release; when nothing can move the event is
			// ignored, and mPressed keeps its old value.
			this.mShouldMove = this.shouldMove;
			if (!this.mShouldMove)
			{
				return;
			}
			this.mPressed = pressed;
			if (pressed)
			{
				this.mMomentum = Vector3.zero;
				this.mScroll = 0f;
				this.DisableSpring();
				this.mLastPos = UICamera.lastHit.point;
				// The drag plane passes through the hit point and faces along the transform's back
				// axis; Drag raycasts onto it.
				this.mPlane = new Plane(this.mTrans.rotation * Vector3.back, this.mLastPos);
			}
			else if (this.mDragStarted)
			{
				// After a real drag, content outside the clip springs back when the spring effect
				// is active, and then onDragFinished fires; a release without a drag fires
				// onTouchUnpressed instead.
				if (this.restrictWithinPanel && this.mPanel.clipping != UIDrawCall.Clipping.None && this.dragEffect == M3UIScrollView.DragEffect.MomentumAndSpring)
				{
					this.RestrictWithinBounds(false);
				}
				if (this.onDragFinished != null)
				{
					this.onDragFinished();
				}
			}
			else if (this.onTouchUnpressed != null)
			{
				this.onTouchUnpressed();
			}
		}
	}

	public void Drag()
	{
		if (base.enabled && NGUITools.GetActive(base.gameObject) && this.mShouldMove)
		{
			if (this.mDragID == -10)
			{
				this.mDragID = UICamera.currentTouchID;
			}
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			if (this.smoothDragStart && !this.mDragStarted)
			{
				this.mDragStarted = true;
				this.mDragStartOffset = UICamera.currentTouch.totalDelta;
			}
			// With smoothDragStart the ray is cast from the touch position minus the start offset,
			// so motion counts from where dragging began.
			Ray ray = (!this.smoothDragStart) ? UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos) : UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - this.mDragStartOffset);
			float distance = 0f;
			if (this.mPlane.Raycast(ray, out distance))
			{
				Vector3 point = ray.GetPoint(distance);
				Vector3 vector = point - this.mLastPos;
				this.mLastPos = point;
				if (vector.x != 0f || vector.y != 0f)
				{
					// The delta is scaled per axis in local space and converted back, so an axis
					// with scale zero gives no motion.
					vector = this.mTrans.InverseTransformDirection(vector);
					vector.Scale(this.scale);
					vector = this.mTrans.TransformDirection(vector);
				}
				// Lerp by 0.67 adds 0.67 * 0.02 * momentumAmount of the delta; with the default of
				// 35 that is about 0.47 times the delta per drag event.
				this.mMomentum = Vector3.Lerp(this.mMomentum, this.mMomentum + vector * (0.02f * this.momentumAmount), 0.67f);
				if (!this.iOSDragEmulation)
				{
					this.MoveAbsolute(vector);
				}
				else
				{
					// While the content is already out of bounds, it follows the finger at half
					// speed and momentum is halved.
					Vector3 vector2 = this.mPanel.CalculateConstrainOffset(this.bounds.min, this.bounds.max);
					if (vector2.magnitude > 0.001f)
					{
						this.MoveAbsolute(vector * 0.5f);
						this.mMomentum *= 0.5f;
					}
					else
					{
						this.MoveAbsolute(vector);
					}
				}
				// Without the spring effect, content is clamped immediately during the drag.
				if (this.restrictWithinPanel && this.mPanel.clipping != UIDrawCall.Clipping.None && this.dragEffect != M3UIScrollView.DragEffect.MomentumAndSpring)
				{
					this.RestrictWithinBounds(true);
				}
				if (this.side == M3UIScrollView.SideEffect.ScrollLoop && this.mPaging != null)
				{
					this.mPaging.MoveDrag(this.mPanel.clipRange);
				}
				else if (this.side == M3UIScrollView.SideEffect.ScrollTile && this.mTilePage != null)
				{
					this.mTilePage.MoveDrag(this.mPanel.clipRange);
				}
			}
		}
	}

	public void Scroll(float delta)
	{
		if (base.enabled && NGUITools.GetActive(base.gameObject) && this.scrollWheelFactor != 0f)
		{
			this.DisableSpring();
			this.mShouldMove = this.shouldMove;
			// A change of wheel direction discards the accumulated scroll; Mathf.Sign treats 0 as
			// positive, so a first negative input only resets zero to zero.
			if (Mathf.Sign(this.mScroll) != Mathf.Sign(delta))
			{
				this.mScroll = 0f;
			}
			this.mScroll += delta * this.scrollWheelFactor;
		}
	}

	private void LateUpdate()
	{
		float realTimeDelta = base.UpdateRealTimeDelta();
		if (this.mShouldMove && !this.mPressed)
		{
			// Pending wheel input becomes momentum along the scale axes; a wheel total of 20
			// subtracts one full scale vector per frame.
			this.mMomentum -= this.scale * (this.mScroll * 0.05f);
			if (this.mMomentum.magnitude > 0.01f)
			{
				// While momentum lasts, the wheel total decays toward zero, and SpringDampen
				// returns this frame's share of momentum, which is applied as movement.
				this.mScroll = NGUIMath.SpringLerp(this.mScroll, 0f, 20f, realTimeDelta);
				Vector3 vector = NGUIMath.SpringDampen(ref this.mMomentum, 9f, realTimeDelta);
				this.MoveAbsolute(vector);
				if (this.side == M3UIScrollView.SideEffect.ScrollLoop && this.mPaging != null)
				{
					this.mPaging.MoveDrag(this.mPanel.clipRange);
				}
				else if (this.side == M3UIScrollView.SideEffect.ScrollTile && this.mTilePage != null)
				{
					this.mTilePage.MoveDrag(this.mPanel.clipRange);
				}
				if (this.restrictWithinPanel && this.mPanel.clipping != UIDrawCall.Clipping.None)
				{
					this.RestrictWithinBounds(false);
				}
				// Returning here skips the final dampen, so momentum is not dampened twice in one
				// frame.
				return;
			}
			// Momentum below 0.01 ends the motion and disarms updates until the next press, wheel
			// event or momentum assignment.
			this.mScroll = 0f;
			this.mMomentum = Vector3.zero;
			this.mShouldMove = false;
		}
		else
		{
			this.mScroll = 0f;
		}
		// Keeps momentum decaying while pressed or idle.
		NGUIMath.SpringDampen(ref this.mMomentum, 9f, realTimeDelta);
	}
}
