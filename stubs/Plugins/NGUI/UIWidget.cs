// Stand-in for NGUI's UIWidget: the base of everything NGUI draws (sprites, labels). It keeps the
// colour, alpha, depth and pivot; its size is its transform's scale, as in NGUI 2.
using UnityEngine;

/// <summary>
/// A drawn UI element. Nothing is drawn here; the widget keeps its state and the "changed" mark
/// that the panel would redraw it for.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	/// <summary>
	/// Which point of the widget sits on its transform's position.
	/// </summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	protected Transform mTrans;
	protected bool mChanged = true;

	/// <summary>
	/// Whether the widget changed since it was last drawn.
	/// </summary>
	public bool isChanged { get { return mChanged; } }

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	/// <summary>
	/// Drawing order within the panel: higher is drawn on top.
	/// </summary>
	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Changing the pivot moves the transform so that the widget stays where it is on screen.
	/// </summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				Vector2 before = pivotOffset;
				mPivot = value;
				mChanged = true;
				Vector2 after = pivotOffset;

				Transform t = cachedTransform;
				Vector2 size = relativeSize;
				Vector3 scale = t.localScale;
				Vector3 pos = t.localPosition;
				pos.x = Mathf.Round(pos.x + (before.x - after.x) * size.x * scale.x);
				pos.y = Mathf.Round(pos.y + (before.y - after.y) * size.y * scale.y);
				t.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// The widget's offset from its pivot, in widget units (x 0 to -1, y 0 to 1).
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom)
				v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight)
				v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right)
				v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight)
				v.y = 1f;
			return v;
		}
	}

	/// <summary>
	/// The size of the widget in units of its transform's scale.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
				mTrans = transform;
			return mTrans;
		}
	}

	/// <summary>
	/// Marks the widget to be redrawn.
	/// </summary>
	public virtual void MarkAsChanged()
	{
		mChanged = true;
	}

	/// <summary>
	/// Clears the changed mark once the panel has drawn the widget.
	/// </summary>
	internal void MarkAsDrawn()
	{
		mChanged = false;
	}

	/// <summary>
	/// Rounds the scale to whole pixels and the position so that the widget lands on pixels.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		int width = Mathf.RoundToInt(scale.x);
		int height = Mathf.RoundToInt(scale.y);
		scale.x = width;
		scale.y = height;
		scale.z = 1f;

		Vector3 pos = t.localPosition;
		pos.z = Mathf.RoundToInt(pos.z);
		if (width % 2 == 1 && (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom))
			pos.x = Mathf.Floor(pos.x) + 0.5f;
		else
			pos.x = Mathf.Round(pos.x);
		if (height % 2 == 1 && (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right))
			pos.y = Mathf.Ceil(pos.y) - 0.5f;
		else
			pos.y = Mathf.Round(pos.y);

		t.localPosition = pos;
		t.localScale = scale;
		mChanged = true;
	}
}
