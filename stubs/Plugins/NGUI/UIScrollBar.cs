// Stand-in for NGUI's UIScrollBar: a scroll bar's position (scrollValue) and bar size, reporting
// changes through onChange. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll bar: where the view is (0-1) and how much of the content it shows (0-1).
/// </summary>
public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	/// <summary>
	/// Run on each change of scrollValue or barSize.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll != val)
			{
				mScroll = val;
				EventDelegate.Execute(onChange);
			}
		}
	}

	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
