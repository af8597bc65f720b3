using System;

/// <summary>
/// One chat line as the chat lists hold it. The lists are sorted with List.Sort(), which orders
/// lines by nTime2, oldest first, so index 0 is the first line trimmed and the last index the
/// newest. ChatData keeps spent lines for reuse: SetDefault clears one before it goes back.
/// </summary>
public class ChatSCard : IComparable<ChatSCard>
{
	public ulong qwChannel1;		// 0 world, alliance ID, or cast to int -1 whisper, -2 system
	public int nTime2;
	public string szName3;
	/// <summary>
	/// Payload of a "share:" line, null for plain text.
	/// </summary>
	public string szShare4;
	public string szSubstance;
	/// <summary>
	/// Whisper direction: 1 sent to szName3, 2 received from szName3, 3 the local offline notice.
	/// </summary>
	public int To;
	/// <summary>
	/// The line may be sent for translation when auto-translate is on.
	/// </summary>
	public bool autotrans;

	public void SetDefault()
	{
		qwChannel1 = 0;
		nTime2 = 0;
		szName3 = string.Empty;
		szShare4 = null;
		szSubstance = string.Empty;
		To = 0;
		autotrans = false;
	}

	public int CompareTo(ChatSCard other)
	{
		if (other == null)
		{
			return 1;
		}
		return nTime2.CompareTo(other.nTime2);
	}
}
