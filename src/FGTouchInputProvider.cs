using UnityEngine;

// Stands in for FingerGestures' touch input provider on the phone (pinch zoom of the board). No
// touch screen here: it only holds the zoomed transform and can set its zoom back.

/// <summary>
/// Touch input for the board's gestures (Gestures); ScaleUi is the transform the pinch scales.
/// </summary>
public class FGTouchInputProvider : MonoBehaviour
{
	public Transform ScaleUi;

	/// <summary>
	/// Sets the zoom back to 1.
	/// </summary>
	public void ResetZoom()
	{
		if (ScaleUi != null)
		{
			ScaleUi.localScale = Vector3.one;
		}
	}
}
