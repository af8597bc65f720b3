/*
 * Measures the screen in UIRoot units, less borderPadding, and publishes the floored size through
 * StretchedWidth and StretchedHeight. It then runs the onStretched listeners so other components
 * can lay out from that size. This repeats on every Update, or stops after one pass in play mode
 * when runOnlyOnce is set.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class StretchedSticker : MonoBehaviour
{
	public Camera uiCamera;

	private Rect mRect;

	private UIRoot mRoot;

	public Vector2 borderPadding = Vector2.zero;

	private List<EventDelegate> onStretched = new List<EventDelegate>();

	public bool runOnlyOnce = true;

	/// <summary>
	/// Both sizes read 2 until the first pass with a camera.
	/// </summary>
	private int mStretchedWidth = 2;

	private int mStretchedHeight = 2;

	private void Start()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	public void Clear()
	{
		onStretched.Clear();
	}

	public int StretchedWidth
	{
		get
		{
			return mStretchedWidth;
		}
	}

	public int StretchedHeight
	{
		get
		{
			return mStretchedHeight;
		}
	}

	public void SetOnStretched(EventDelegate.Callback del, bool oneShot = false)
	{
		// Set replaces every listener with this one and Add appends; a one-shot listener is
		// dropped after it runs.
		EventDelegate.Set(onStretched, del, oneShot);
	}

	public void AddOnStretched(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Add(onStretched, del, oneShot);
	}

	private void Update()
	{
		DoStretched();
	}

	private void DoStretched()
	{
		float activeHeight = 1f;
		if (uiCamera != null)
		{
			mRect = uiCamera.pixelRect;
			if (mRoot != null)
			{
				activeHeight = mRoot.pixelSizeAdjustment;
			}
		}
		else
		{
			return;
		}
		float width = mRect.width;
		float height = mRect.height;
		if (activeHeight != 1f && height > 1f)
		{
			float ratio = (float)mRoot.activeHeight / height;
			width *= ratio;
			height *= ratio;
		}
		width -= borderPadding.x;
		height -= borderPadding.y;
		// Example: 1137.8 by 640 with padding (40, 20) floors to 1097 by 620.
		mStretchedWidth = Mathf.FloorToInt(width);
		mStretchedHeight = Mathf.FloorToInt(height);
		if (EventDelegate.IsValid(onStretched))
		{
			EventDelegate.Execute(onStretched);
		}
		if (runOnlyOnce && Application.isPlaying)
		{
			base.enabled = false;
		}
	}
}
