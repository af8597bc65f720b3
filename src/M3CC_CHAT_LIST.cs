using System.Collections.Generic;

/// <summary>
/// The chat lines the open chat tab shows: a copy of one of ChatData's lists (world, whisper or
/// alliance), oldest first as ChatData keeps them, so the last index is the newest line.
/// </summary>
public static class M3CC_CHAT_LIST
{
	/// <summary>
	/// How many lines a chat list keeps and a chat tab has rows for: ChatData trims its lists to
	/// this count and ChatList creates this many rows.
	/// </summary>
	public static int CHAT_LIST_NUM = 20;

	/// <summary>
	/// The name the whisper tab sends to; empty when no one is picked.
	/// </summary>
	public static string ToWhisperName = string.Empty;

	public static List<ChatSCard> IDs = new List<ChatSCard>();

	/// <summary>
	/// Called as the chat window is created: it starts with no copied lines, so a tab shows
	/// nothing until it copies its own list.
	/// </summary>
	public static void InitConfig()
	{
		IDs.Clear();
	}

	public static void CopyChatToList_world()
	{
		CopyChatToList(ChatData.s_ChatList);
	}

	public static void CopyChatToList_whisper()
	{
		CopyChatToList(ChatData.s_ChatWhisper);
	}

	public static void CopyChatToList_guild()
	{
		CopyChatToList(ChatData.s_ChatTeam);
	}

	private static void CopyChatToList(List<ChatSCard> src)
	{
		IDs.Clear();
		IDs.AddRange(src);
	}

	public static int GetMAX()
	{
		return IDs.Count;
	}

	/// <summary>
	/// The line at item, or null when item is outside the list.
	/// </summary>
	public static ChatSCard GetChat(int item)
	{
		if (item < 0 || item >= IDs.Count)
		{
			return null;
		}
		return IDs[item];
	}
}
