/*
 * Lets the user drag the contents of a clipped panel and then keeps them sliding with decaying
 * momentum. Movement is not applied to this transform: every offset is turned into whole-unit
 * steps and passed to the required TiledStorge, which moves the tiles. Press opens and closes a
 * drag, Drag follows the pointer along a plane, and LateUpdate runs the leftover momentum. When
 * the momentum has faded, LateUpdate ends the storage drag. Content bounds are cached and marked
 * stale after each storage move.
 */
using UnityEngine;
using DG.Tweening;
[RequireComponent(typeof(TiledStorge))]
public class TiledDraggablePanel : IgnoreTimeScale
{
	public enum DragEffect
	{
		None,
		Momentum,
	}
	/// <summary>
	/// Looked up again before use in several methods when it is still null, because Awake may not
	/// have found it.
	/// </summary>
	UIPanel mPanel;
	Vector3 mLastPos;
	Transform mTrans;
	bool mPressed;
	/// <summary>
	/// Cached content bounds, valid only while mCalculatedBounds is true.
	/// </summary>
	Bounds mBounds;
	bool mCalculatedBounds;
	bool mShouldMove;
	bool mStartOnDragged = false;
	Plane mPlane;
	/// <summary>
	/// Running count of presses minus releases; nothing else in this code reads it.
	/// </summary>
	int mTouches;
	TiledStorge mStorage;
	public DragEffect dragEffect = DragEffect.Momentum;
	public float momentumStrength = 9f;
	public float momentumAmount = 35f;
	/// <summary>
	/// Per-axis multiplier for drag offsets; a zero axis also makes shouldMove ignore overflow on
	/// that axis.
	/// </summary>
	private Vector3 scale = Vector3.one;
	/// <summary>
	/// Holds the fractional part of movement that has not yet been sent to the storage.
	/// </summary>
	private Vector3 mBasedOnDelta = Vector3.zero;
	private Vector3 mMomentum = Vector3.zero;
	public bool restrictWithinPanel = true;
	/// <summary>
	/// Filled from the children on the first bounds calculation and reused after that while it is
	/// non-empty.
	/// </summary>
	private UIWidget[] restrictWidgets = new UIWidget[0];

	public Bounds bounds
	{
		get
		{
			// Recomputed only after a storage move, press or SetLocation has cleared the flag.
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				if(restrictWidgets.Length < 1){
					restrictWidgets = mTrans.GetComponentsInChildren<UIWidget>();
				}
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, ref restrictWidgets);
			}
			return mBounds;
		}
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	/// <summary>
	/// Because the clipped panels don't get moved, the content gets moved instead,
	/// it's necessary to check if any movement is actually necessary.
	/// </summary>

	private bool shouldMove
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			Vector4 clip = mPanel.clipRange;
			Bounds b = bounds;

			// The clip vector is centre x, centre y, width, height, so these are half extents;
			// with a width of 388, hx is 194 and content with min.x below -194 needs moving.
			float hx = clip.z * 0.5f;
			float hy = clip.w * 0.5f;

			if (!Mathf.Approximately(scale.x, 0f))
			{
				if (b.min.x < clip.x - hx) return true;
				if (b.max.x > clip.x + hx) return true;
			}

			if (!Mathf.Approximately(scale.y, 0f))
			{
				if (b.min.y < clip.y - hy) return true;
				if (b.max.y > clip.y + hy) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Ensure that we have a panel to work with.
	/// </summary>

	void Awake()
	{
		mTrans = GCBetter.X_GetComponent<Transform>(this);
		mStorage = GCBetter.X_GetComponent<TiledStorge>(this);
		mPanel = GCBetter.X_GetComponent<UIPanel>(this);
	

		if(mPanel != null)
		{
			// Forces a fixed clip rectangle centred on the origin and shares the same value with
			// TiledStorge through its static field.
			Vector4 clip = new Vector4(0, 0, 388, 516);
			mPanel.Init();
			mPanel.clipRange = clip;
			TiledStorge.spClipRange = clip;
		}
	}
	public bool IsOnDragged
	{
		get{
			return mStartOnDragged;
		}
	}
		
	/// <summary>
	/// Restrict the panel's contents to be within the panel's bounds.
	/// </summary>

	public void RestrictWithinBounds()
	{
		// The panel returns the offset that brings the content bounds back inside the clip area;
		// offsets of 0.001 or less are ignored.
		Vector3 constraint = mPanel.CalculateConstrainOffset(bounds.min, bounds.max);
		if (constraint.magnitude > 0.001f){
				MoveRelative(constraint);
			}
	}
	public TiledStorge Storage{
		get{
			return mStorage;
		}
	}
	void MoveRelative(Vector3 relative){
		if (enabled && NGUITools.GetActive(gameObject) && mStorage != null)
		{
			mBasedOnDelta += relative;
			// Floor keeps only whole units. An accumulated (2.7, -1.3) sends (2, -2) and keeps
			// (0.7, 0.7) for the next call.
			float x = Mathf.Floor(mBasedOnDelta.x);
			float y = Mathf.Floor(mBasedOnDelta.y);
			Vector3 rel = new Vector3(x, y, 0);
			// The components are whole numbers, so this passes for any non-zero step and
			// invalidates the bounds after the storage moves.
			if(rel.magnitude > 0.005f)
			{
				mStorage.Drag(rel);
				mCalculatedBounds = false;
			}
			mBasedOnDelta-=rel;
		}
	}
	/// <summary>
	/// Move the panel by the specified amount.
	/// </summary>
	void MoveAbsolute (Vector3 absolute)
	{
		// Transforms both the point and the origin into local space, so the difference is the
		// offset as a local direction.
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}
	/// <summary>
	/// Create a plane on which we will be performing the dragging.
	/// </summary>
	public void Press (bool pressed)
	{
		if (enabled && gameObject.activeSelf)
		{
			mTouches += pressed ? 1 : -1;
			mCalculatedBounds = false;
			mShouldMove = shouldMove;
			// If the content already fits, pressing does nothing more, and mPressed is not
			// updated.
			if (!mShouldMove) return;
			mPressed = pressed;

			if (pressed)
			{
				// Remove all momentum on press
				mMomentum = Vector3.zero;

				// Remember the hit position
				mLastPos = UICamera.lastHit.point;

				// Create the plane to drag along
				mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);
				if(mStorage != null)
				{
					mStartOnDragged = true;	
					mStorage.BeginDrag();
				}


			}else if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None){
				RestrictWithinBounds();
			}
		}
	}

	/// <summary>
	/// Drag the object along the plane.
	/// </summary>

	public void Drag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && mShouldMove)
		{
			// Tells the input system to decide click versus drag from movement, so a drag does not
			// also register as a click.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
			if(mPanel == null)
				mPanel = GCBetter.X_GetComponent<UIPanel>(this);
			if (mPlane.Raycast(ray, out dist))
			{
				Vector3 currentPos = ray.GetPoint(dist);
				Vector3 offset = currentPos - mLastPos;
				mLastPos = currentPos;

				if (offset.x != 0f || offset.y != 0f)
				{
					offset = mTrans.InverseTransformDirection(offset);
					offset.Scale(scale);
					offset = mTrans.TransformDirection(offset);
				}
				// Adjust the momentum
				mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.02f * momentumAmount), 0.67f);
				MoveAbsolute(offset);
				if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
					RestrictWithinBounds();

				if(mStorage != null)
				{
					mStartOnDragged = true;	
					mStorage.MoveDrag(mPanel.clipRange);		
					mStorage.DragOnMilePointer();
				}
			}
		}
	}
	public void SetLocation(int X, int Y)
	{
		if(mStorage != null)
		{
			// The storage supplies the offset for tile X, Y; a tiny offset skips the move and only
			// refreshes the pointer.
			Vector3 r = mStorage.RestrictVisibleLocation(X, Y);
			if(r.magnitude > 0.005f)
			{
				mStorage.Drag(r);
				mCalculatedBounds = false;
				RestrictWithinBounds();
				if(mPanel == null)
					mPanel = GCBetter.X_GetComponent<UIPanel>(this);
				mStorage.MoveDrag(mPanel.clipRange);
				mStorage.DragOnMilePointer();
				mPanel.Refresh();
			}else
				mStorage.DragOnMilePointer();
			
			mStorage.ToUnpack1();
		}
		
	}

	/// <summary>
	/// Apply the dragging momentum.
	/// </summary>

	public void LateUpdate ()
	{
		float delta = UpdateRealTimeDelta();

		// Coasting runs only after release and only while the content overflows the clip area.
		if (mShouldMove && !mPressed)
		{
			if (mMomentum.magnitude > 0.01f)
			{
				// Returns this frame's share of the momentum and decays mMomentum in place.
				Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, momentumStrength, delta);
				MoveAbsolute(offset);
				if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
					RestrictWithinBounds();
				if(mStorage != null)
				{
					if(mPanel == null)
						mPanel = GCBetter.X_GetComponent<UIPanel>(this);
					mStorage.MoveDrag(mPanel.clipRange);
				}
				return;
			}
			else if(mStartOnDragged && mStorage != null)
			{
				mStartOnDragged = false;
				mMomentum = Vector3.zero;
				mStorage.EndDrag();
				if(mPanel == null)
					mPanel = GCBetter.X_GetComponent<UIPanel>(this);
				mPanel.Refresh();
				return;
			}
		}
		// Keeps decaying the momentum while the panel is pressed or does not need to move.
		NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
	}
}
