/*
 * Sets a UILabel's line width to the screen width in UIRoot units, less borderPadding.x. It
 * recomputes on every Update and, when runOnlyOnce is set, disables itself after the first pass in
 * play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchedLabel : MonoBehaviour
{
	private UILabel TeLabel;

	public Camera uiCamera;

	private UIRoot mRoot;

	private Rect mRect;

	public Vector2 borderPadding = Vector2.zero;

	public bool runOnlyOnce = true;

	private void Awake()
	{
		TeLabel = GetComponent<UILabel>();
	}

	private void Start()
	{
		ForceStartIt();
	}

	public void ForceStartIt()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	private void Update()
	{
		DOStretch();
	}

	public void DOStretch()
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
			// With no camera the component stays enabled and tries again on the next frame.
			return;
		}
		float width = mRect.width;
		float height = mRect.height;
		// Rescaling happens only when a UIRoot was found, since otherwise the adjustment stays 1.
		// Example: a 1920 by 1080 camera with activeHeight 640 gives a width of 1137.8, and
		// padding 40 gives lineWidth 1098.
		if (activeHeight != 1f && height > 1f)
		{
			float ratio = (float)mRoot.activeHeight / height;
			width *= ratio;
			height *= ratio;
		}
		TeLabel.lineWidth = Mathf.CeilToInt(width - borderPadding.x);
		if (runOnlyOnce && Application.isPlaying)
		{
			base.enabled = false;
		}
	}
}
