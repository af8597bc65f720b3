// Stands in for the phone's clipboard plug-in. No phone here: the text is kept in the process.

/// <summary>
/// Copies text (names, coordinates) for the player to paste elsewhere.
/// </summary>
public static class ClipboardManager
{
	static string s_text = string.Empty;

	public static void CopyToClipboard(string text)
	{
		s_text = text;
	}
}
