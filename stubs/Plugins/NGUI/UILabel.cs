// Stand-in for NGUI's UILabel: a widget that prints text with a UIFont. The text and its settings
// are kept; its size is measured with the font's fixed advances.
using UnityEngine;

/// <summary>
/// A text widget. Its transform's scale is the font size in pixels, as in NGUI 2.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] bool mEncoding = true;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
	[SerializeField] int mLineWidth = 0;
	[SerializeField] int mMaxLineCount = 0;

	public UIFont font
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				mFont = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The text printed. Null reads back as an empty text.
	/// </summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (value == null)
				value = "";
			if (mText != value)
			{
				mText = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// Whether [rrggbb] colour codes and other markup in the text are read as markup.
	/// </summary>
	public bool supportEncoding
	{
		get { return mEncoding; }
		set
		{
			if (mEncoding != value)
			{
				mEncoding = value;
				mChanged = true;
			}
		}
	}

	public UIFont.SymbolStyle symbolStyle
	{
		get { return mSymbols; }
		set
		{
			if (mSymbols != value)
			{
				mSymbols = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The width in pixels at which lines wrap; 0 for no wrapping.
	/// </summary>
	public int lineWidth
	{
		get { return mLineWidth; }
		set
		{
			if (mLineWidth != value)
			{
				mLineWidth = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The most lines printed; 0 for any number.
	/// </summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set
		{
			if (mMaxLineCount != value)
			{
				mMaxLineCount = value;
				mChanged = true;
			}
		}
	}

	/// <summary>
	/// The text as printed: markup taken out and lines wrapped at lineWidth.
	/// </summary>
	public string processedText
	{
		get
		{
			if (mFont == null)
				return mText;
			float scale = cachedTransform.localScale.x;
			if (mLineWidth > 0 && scale > 0f)
				return mFont.WrapText(mText, mLineWidth / scale, mMaxLineCount, mEncoding);
			return mEncoding ? UIFont.StripSymbols(mText) : mText;
		}
	}

	/// <summary>
	/// The size of the printed text in units of the font size.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (mFont == null)
				return Vector2.one;
			Vector2 size = mFont.CalculatePrintedSize(processedText, false, mSymbols);
			size.x = Mathf.Max(size.x, 1f);
			size.y = Mathf.Max(size.y, 1f);
			return size;
		}
	}

	/// <summary>
	/// Sets the scale to the font size, then rounds onto pixels.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if (mFont != null)
		{
			Transform t = cachedTransform;
			Vector3 scale = t.localScale;
			scale.x = mFont.size;
			scale.y = scale.x;
			scale.z = 1f;
			t.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
