// Stand-in for NGUI's UIRoot: the top of a UI, which scales itself so that the UI's virtual
// height (activeHeight) spans the screen.
using UnityEngine;

/// <summary>
/// The root of a UI: keeps the UI at a virtual height in pixels whatever the screen's height.
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// How the virtual height is chosen.
	/// </summary>
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	/// <summary>
	/// FixedSize (and FixedSizeOnMobiles, this being a mobile game) use manualHeight; PixelPerfect
	/// uses the screen's height, kept within minimumHeight..maximumHeight.
	/// </summary>
	public Scaling scalingStyle = Scaling.PixelPerfect;

	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	Transform mTrans;

	/// <summary>
	/// The height of the screen in UI pixels.
	/// </summary>
	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle != Scaling.PixelPerfect)
				return manualHeight;
			if (height < minimumHeight)
				return minimumHeight;
			if (height > maximumHeight)
				return maximumHeight;
			return height;
		}
	}

	/// <summary>
	/// UI pixels per screen pixel.
	/// </summary>
	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle != Scaling.PixelPerfect)
			return (float)manualHeight / height;
		if (height < minimumHeight)
			return (float)minimumHeight / height;
		if (height > maximumHeight)
			return (float)maximumHeight / height;
		return 1f;
	}

	void Awake()
	{
		mTrans = transform;
	}

	/// <summary>
	/// Scales the root so that activeHeight UI pixels span two world units (the camera's view).
	/// </summary>
	void Update()
	{
		if (mTrans != null)
		{
			float calcActiveHeight = activeHeight;
			if (calcActiveHeight > 0f)
			{
				float size = 2f / calcActiveHeight;
				Vector3 ls = mTrans.localScale;
				if (!(Mathf.Abs(ls.x - size) <= float.Epsilon) || !(Mathf.Abs(ls.y - size) <= float.Epsilon) || !(Mathf.Abs(ls.z - size) <= float.Epsilon))
					mTrans.localScale = new Vector3(size, size, size);
			}
		}
	}
}
