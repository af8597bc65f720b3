using System.Text;

/// <summary>
/// string.Format for hot paths such as the world map tiles: the text is built in one reused
/// StringBuilder, so a call allocates only the result string.
/// </summary>
public static class SpeedString
{
	[System.ThreadStatic]
	static StringBuilder s_Builder;

	/// <summary>
	/// Same format syntax and result as string.Format, e.g. ("zombie-tiled-{0:D2}", 5) gives
	/// "zombie-tiled-05".
	/// </summary>
	public static string Format(string format, params object[] args)
	{
		StringBuilder sb = s_Builder;
		if (sb == null)
		{
			sb = new StringBuilder(64);
			s_Builder = sb;
		}
		sb.Length = 0;
		sb.AppendFormat(format, args);
		return sb.ToString();
	}
}
