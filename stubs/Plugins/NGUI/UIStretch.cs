// Stand-in for NGUI's UIStretch: scales its object to a share of a container's size (a widget, a
// panel's clipping or the camera's view).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stretches its object relative to a container, every frame or only once (runOnlyOnce).
/// </summary>
public class UIStretch : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight,
		FillKeepingRatio,
		FitInternalKeepingRatio,
	}

	public Camera uiCamera = null;
	public UIWidget widgetContainer = null;
	public UIPanel panelContainer = null;
	public Style style = Style.None;

	/// <summary>
	/// After the first stretch the component switches itself off.
	/// </summary>
	public bool runOnlyOnce = true;

	/// <summary>
	/// Share of the container's size.
	/// </summary>
	public Vector2 relativeSize = Vector2.one;

	/// <summary>
	/// The object's own size, for the keeping-ratio styles.
	/// </summary>
	public Vector2 initialSize = Vector2.one;

	/// <summary>
	/// Run after each stretch.
	/// </summary>
	public List<EventDelegate> onStretched = new List<EventDelegate>();

	Transform mTrans;
	UIRoot mRoot;
	Rect mRect;

	void Awake()
	{
		mTrans = transform;
		mRect = new Rect();
	}

	void Start()
	{
		if (uiCamera == null)
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	void Update()
	{
		if (style == Style.None)
			return;

		float adjustment = 1f;
		if (panelContainer != null)
		{
			if (panelContainer.clipping == UIDrawCall.Clipping.None)
			{
				mRect.xMin = -Screen.width * 0.5f;
				mRect.yMin = -Screen.height * 0.5f;
				mRect.xMax = -mRect.xMin;
				mRect.yMax = -mRect.yMin;
			}
			else
			{
				Vector4 pos = panelContainer.clipRange;
				mRect.x = pos.x - (pos.z * 0.5f);
				mRect.y = pos.y - (pos.w * 0.5f);
				mRect.width = pos.z;
				mRect.height = pos.w;
			}
		}
		else if (widgetContainer != null)
		{
			Transform t = widgetContainer.cachedTransform;
			Vector3 ls = t.localScale;
			Vector3 lp = t.localPosition;
			Vector2 size = widgetContainer.relativeSize;
			Vector2 offset = widgetContainer.pivotOffset;
			offset.y -= 1f;
			offset.x *= size.x * ls.x;
			offset.y *= size.y * ls.y;
			mRect.x = lp.x + offset.x;
			mRect.y = lp.y + offset.y;
			mRect.width = size.x * ls.x;
			mRect.height = size.y * ls.y;
		}
		else if (uiCamera != null)
		{
			mRect = uiCamera.pixelRect;
			if (mRoot != null)
				adjustment = mRoot.pixelSizeAdjustment;
		}
		else
		{
			return;
		}

		float rectWidth = mRect.width;
		float rectHeight = mRect.height;

		if (adjustment != 1f && rectHeight > 1f)
		{
			float scale = mRoot.activeHeight / rectHeight;
			rectWidth *= scale;
			rectHeight *= scale;
		}

		Vector3 localScale = mTrans.localScale;

		if (style == Style.BasedOnHeight)
		{
			localScale.x = relativeSize.x * rectHeight;
			localScale.y = relativeSize.y * rectHeight;
		}
		else if (style == Style.FillKeepingRatio || style == Style.FitInternalKeepingRatio)
		{
			float screenRatio = rectWidth / rectHeight;
			float imageRatio = initialSize.x / initialSize.y;
			bool byWidth = (style == Style.FillKeepingRatio) ? imageRatio < screenRatio : imageRatio > screenRatio;
			if (byWidth)
			{
				float scale = rectWidth / initialSize.x;
				localScale.x = rectWidth;
				localScale.y = initialSize.y * scale;
			}
			else
			{
				float scale = rectHeight / initialSize.y;
				localScale.x = initialSize.x * scale;
				localScale.y = rectHeight;
			}
		}
		else
		{
			if (style == Style.Both || style == Style.Horizontal)
				localScale.x = relativeSize.x * rectWidth;
			if (style == Style.Both || style == Style.Vertical)
				localScale.y = relativeSize.y * rectHeight;
		}

		if (mTrans.localScale != localScale)
			mTrans.localScale = localScale;

		EventDelegate.Execute(onStretched);

		if (runOnlyOnce && Application.isPlaying)
			enabled = false;
	}
}
