/*
 * Places this object at an edge, corner or center of widgetContainer's rectangle in local
 * coordinates, offset by borderPadding and rounded to whole units. Awake registers DoSticker as a
 * stretch listener on the container's UIStretch, so it runs after the container is resized. It can
 * also be run from the context menu.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TabSticker : MonoBehaviour
{
	public enum Side
	{
		None,
		Top,
		Bottom,
		Left,
		Right,
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}

	public UIWidget widgetContainer;

	public Side side;

	private Transform mTrans;

	private Rect mRect;

	private UIStretch mSticker;

	public Vector2 borderPadding = Vector2.zero;

	private void Awake()
	{
		mTrans = base.transform;
		mRect = default(Rect);
		if (widgetContainer != null)
		{
			mSticker = widgetContainer.GetComponent<UIStretch>();
			if (mSticker != null)
			{
				bool oneShot = mSticker.runOnlyOnce;
				// The listener is one-shot exactly when the UIStretch itself runs only once.
				mSticker.AddOnStretched(DoSticker, oneShot);
			}
		}
	}

	private void Start()
	{
		if (widgetContainer == null || side == Side.None)
		{
			base.enabled = false;
		}
	}

	[ContextMenu("Force Sticker")]
	public void DoSticker()
	{
		if (widgetContainer != null)
		{
			Transform cachedTransform = widgetContainer.cachedTransform;
			Vector3 localScale = cachedTransform.localScale;
			Vector3 localPosition = cachedTransform.localPosition;
			Vector3 size = widgetContainer.relativeSize;
			Vector3 offset = widgetContainer.pivotOffset;
			// Example: pivotOffset (0, 0), size (100, 40), scale 1 and position (10, 20) give an
			// offset y of -40 and a rect spanning x 10 to 110 and y -20 to 20, so TopRight lands
			// at (110, 20).
			offset.y -= 1f;
			offset.x *= widgetContainer.relativeSize.x * localScale.x;
			offset.y *= widgetContainer.relativeSize.y * localScale.y;
			mRect.x = localPosition.x + offset.x;
			mRect.y = localPosition.y + offset.y;
			mRect.width = size.x * localScale.x;
			mRect.height = size.y * localScale.y;
		}
		else
		{
			return;
		}
		float centerX = (mRect.xMin + mRect.xMax) * 0.5f;
		float centerY = (mRect.yMin + mRect.yMax) * 0.5f;
		Vector3 result = new Vector3(centerX, centerY, 0f);
		// Horizontally, the right-hand sides take xMax, Top and Bottom take the center, and all
		// others take xMin; vertically, the top sides take yMax, the middle row takes the center
		// and the rest take yMin. Side.None falls to the last branch both times and lands on the
		// bottom-left corner.
		if (side != Side.Center)
		{
			if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight)
			{
				result.x = mRect.xMax;
			}
			else if (side == Side.Top || side == Side.Center || side == Side.Bottom)
			{
				result.x = centerX;
			}
			else
			{
				result.x = mRect.xMin;
			}
			if (side == Side.Top || side == Side.TopRight || side == Side.TopLeft)
			{
				result.y = mRect.yMax;
			}
			else if (side == Side.Left || side == Side.Center || side == Side.Right)
			{
				result.y = centerY;
			}
			else
			{
				result.y = mRect.yMin;
			}
		}
		result.x += borderPadding.x;
		result.y += borderPadding.y;
		result.x = Mathf.Round(result.x);
		result.y = Mathf.Round(result.y);
		if (mTrans == null)
		{
			mTrans = base.transform;
		}
		// z keeps its current value, only rounded.
		result.z = Mathf.Round(mTrans.localPosition.z);
		// Writing only on change avoids touching the transform on every stretch.
		if (mTrans.localPosition != result)
		{
			mTrans.localPosition = result;
		}
	}
}
