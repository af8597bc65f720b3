// Stand-in for ArabicSupport (the Arabic text shaper for Unity): ArabicFixer. Shaping only serves a renderer, and
// nothing is rendered here, so the text is given back as it is.
namespace ArabicSupport
{
	public class ArabicFixer
	{
		/// <summary>
		/// Gives the text back unchanged: no glyph shaping or reordering is done here.
		/// </summary>
		public static string Fix(string str)
		{
			return str;
		}
	}
}
