using System.Collections.Generic;

/// <summary>
/// The help requests the open help tab lists: the loaded requests of one kind
/// (ghordehelp.k_hordehelp_build or _tech), in the order the server sent them.
/// </summary>
public static class M3CC_HORDE_HELP
{
	public static List<HordeHelpSCard> IDs_helpgot = new List<HordeHelpSCard>();

	public static void CopyHelpGotToList(int byType)
	{
		IDs_helpgot.Clear();
		Dictionary<ulong, HordeHelpSCard> map = HordeHelpData.GetHelpMap(byType);
		if (map == null)
		{
			return;
		}
		IDs_helpgot.AddRange(map.Values);
	}

	public static int GetMAX()
	{
		return IDs_helpgot.Count;
	}

	/// <summary>
	/// The request at item, or null when item is outside the list.
	/// </summary>
	public static HordeHelpSCard GetHelp(int item)
	{
		if (item < 0 || item >= IDs_helpgot.Count)
		{
			return null;
		}
		return IDs_helpgot[item];
	}
}
