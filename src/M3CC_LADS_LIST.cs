using System.Collections.Generic;

/// <summary>
/// The rows of the leaderboard being shown: a copy of one of ForbesData's boards, ordered by
/// place.
/// </summary>
public static class M3CC_LADS_LIST
{
	public static List<STLadSCard> IDs = new List<STLadSCard>();

	/// <summary>
	/// Copies board byType (1 power, 2 game level, 3 pvp, 4 arena) sorted by place, first place
	/// first.
	/// </summary>
	public static void CopyToList(int byType)
	{
		IDs.Clear();
		Dictionary<int, STLadSCard> map = ForbesData.GetLadsMap(byType);
		if (map == null)
		{
			return;
		}
		IDs.AddRange(map.Values);
		IDs.Sort(LadLowToHigh);
	}

	private static int LadLowToHigh(STLadSCard x, STLadSCard y)
	{
		return x.byLad1.CompareTo(y.byLad1);
	}

	/// <summary>
	/// The row at item, or null when item is outside the list.
	/// </summary>
	public static STLadSCard GetLad(int item)
	{
		if (item < 0 || item >= IDs.Count)
		{
			return null;
		}
		return IDs[item];
	}
}
