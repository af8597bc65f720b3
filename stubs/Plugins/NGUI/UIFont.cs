// Stand-in for NGUI's UIFont: measures printed text. There is no glyph data here, so every
// character has a fixed advance: half the font size for narrow characters and the full size for
// wide ones (CJK, Hangul, full-width forms), on lines one font size high. Sizes are in units of the
// font size, as NGUI 2 returns them (a label's transform scale turns them into pixels).
using System.Text;
using UnityEngine;

/// <summary>
/// A font that labels print with.
/// </summary>
public class UIFont : MonoBehaviour
{
	/// <summary>
	/// How emoticon symbols are printed.
	/// </summary>
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	/// <summary>
	/// The font's size in pixels.
	/// </summary>
	public int size = 20;

	/// <summary>
	/// The advance of one character, in font-size units.
	/// </summary>
	public static float GetAdvance(char ch)
	{
		if (ch >= 0x1100 && (ch <= 0x115F || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
			|| (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60)
			|| (ch >= 0xFFE0 && ch <= 0xFFE6)))
			return 1f;
		return 0.5f;
	}

	/// <summary>
	/// The text without NGUI's markup: [rrggbb] colours, [-], and [b] [i] [u] [s] [url=...] tags.
	/// </summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0)
			return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int len = ParseSymbol(text, i);
			if (len > 0)
			{
				i += len;
				continue;
			}
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	/// <summary>
	/// The length of the markup tag starting at index, or 0.
	/// </summary>
	static int ParseSymbol(string text, int index)
	{
		if (text[index] != '[')
			return 0;
		int close = text.IndexOf(']', index);
		if (close < 0)
			return 0;
		string tag = text.Substring(index + 1, close - index - 1);
		if (tag == "-" || tag == "b" || tag == "/b" || tag == "i" || tag == "/i" || tag == "u" || tag == "/u"
			|| tag == "s" || tag == "/s" || tag == "/url" || tag.StartsWith("url="))
			return close - index + 1;
		if (tag.Length == 6)
		{
			for (int i = 0; i < 6; ++i)
			{
				if (System.Uri.IsHexDigit(tag[i]) == false)
					return 0;
			}
			return 8;
		}
		return 0;
	}

	/// <summary>
	/// The size of the printed text in font-size units: the widest line and the number of lines.
	/// </summary>
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text))
			return Vector2.zero;
		if (encoding)
			text = StripSymbols(text);
		float maxX = 0f, x = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (ch == '\n')
			{
				++lines;
				x = 0f;
				continue;
			}
			if (ch < ' ')
				continue;
			x += GetAdvance(ch);
			if (x > maxX)
				maxX = x;
		}
		return new Vector2(maxX, lines);
	}

	/// <summary>
	/// The text broken into lines no wider than maxWidth (font-size units), at spaces where it can,
	/// keeping at most maxLineCount lines (0: any number).
	/// </summary>
	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding)
	{
		if (string.IsNullOrEmpty(text) || maxWidth <= 0f)
			return text;
		if (encoding)
			text = StripSymbols(text);
		StringBuilder sb = new StringBuilder(text.Length + 8);
		int lines = 1;
		float x = 0f;
		int lineStart = 0;
		int lastSpace = -1;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (ch == '\n')
			{
				if (maxLineCount > 0 && lines >= maxLineCount)
					break;
				sb.Append(ch);
				++lines;
				x = 0f;
				lineStart = sb.Length;
				lastSpace = -1;
				continue;
			}
			float adv = GetAdvance(ch);
			if (x + adv > maxWidth && sb.Length > lineStart)
			{
				if (maxLineCount > 0 && lines >= maxLineCount)
					break;
				++lines;
				if (ch == ' ')
				{
					sb.Append('\n');
					x = 0f;
					lineStart = sb.Length;
					lastSpace = -1;
					continue;
				}
				if (lastSpace > lineStart)
				{
					sb[lastSpace] = '\n';
					lineStart = lastSpace + 1;
				}
				else
				{
					sb.Append('\n');
					lineStart = sb.Length;
				}
				x = 0f;
				for (int j = lineStart; j < sb.Length; ++j)
					x += GetAdvance(sb[j]);
				lastSpace = -1;
			}
			if (ch == ' ')
				lastSpace = sb.Length;
			sb.Append(ch);
			x += adv;
		}
		return sb.ToString();
	}
}
