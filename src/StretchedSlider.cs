/*
 * Stretches a slider across the screen width in UIRoot units, less borderPadding.x. It scales the
 * foreground and background along x, keeps the UISlider's full size in step and centers the label.
 * This repeats on every Update until runOnlyOnce disables it in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchedSlider : MonoBehaviour
{
	public Transform Foreground;

	public Transform Background;

	public Transform TeLabel;

	/// <summary>
	/// Private, so it is always found from the object's layer in Start.
	/// </summary>
	private Camera uiCamera;

	private UIRoot mRoot;

	private Rect mRect;

	public Vector2 borderPadding = Vector2.zero;

	public float innerLength = 2f;

	public bool runOnlyOnce = true;

	private void Start()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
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
		// The size is rescaled to UIRoot units only when a UIRoot was found; without a camera the
		// method returns early and retries on the next frame.
		int length = Mathf.CeilToInt(width - borderPadding.x);
		if (Foreground != null)
		{
			Vector3 localScale = Foreground.localScale;
			// The foreground is innerLength shorter than the background: length 1098 with
			// innerLength 2 gives 1096, with the label at x 549. fullSize is updated so the
			// slider's fill uses the new width.
			localScale.x = (float)length - innerLength;
			Foreground.localScale = localScale;
			UISlider component = GCBetter.X_GetComponent<UISlider>(this);
			component.fullSize = localScale;
			component.ForceUpdate();
		}
		if (Background != null)
		{
			Vector3 localScale2 = Background.localScale;
			localScale2.x = length;
			Background.localScale = localScale2;
		}
		if (TeLabel != null)
		{
			Vector3 localPosition = TeLabel.localPosition;
			localPosition.x = (float)length * 0.5f;
			TeLabel.localPosition = localPosition;
		}
		if (runOnlyOnce && Application.isPlaying)
		{
			base.enabled = false;
		}
	}
}
