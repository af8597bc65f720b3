using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the command center level unlocks: the level itself as last read (RefreshGrade), how many
/// command center levels open one more resource site, whether a building may go up a level, and
/// the list of built buildings for the upgrade panel (RefreshBuild).
/// </summary>
public static class M3CC_UNLOCKED
{
	/// <summary>
	/// The command center level read by the last RefreshGrade.
	/// </summary>
	public static int commandCenterLevel = 0;

	/// <summary>
	/// Command center levels per extra resource site, e.g. 5: sites 1 to 5 are open from the start
	/// and one more opens every 5 levels. Never below 1, since callers divide by it.
	/// </summary>
	public static int ccUnlockedLevel = 5;

	/// <summary>
	/// The built buildings for the upgrade panel, each as mb.PosAndIDToU16(building id, site), in
	/// ascending order (by building id, then site); filled by RefreshBuild.
	/// </summary>
	public static List<int> IDs = new List<int>();

	/// <summary>
	/// Reads the command center level again from BuildData.
	/// </summary>
	public static void RefreshGrade()
	{
		commandCenterLevel = BuildData.commandCenterLevel;
	}

	/// <summary>
	/// Refills IDs with every building in BuildData.s_BuildingMap.
	/// </summary>
	public static void RefreshBuild()
	{
		RefreshGrade();
		IDs.Clear();
		foreach (int key in BuildData.s_BuildingMap.Keys)
		{
			IDs.Add(key);
		}
		IDs.Sort();
	}

	/// <summary>
	/// The building id at row idx of IDs, its site in pos; 0 (pos untouched) outside the list.
	/// </summary>
	public static int GetUpgradeTe(int idx, ref int pos)
	{
		if (idx < 0 || idx >= IDs.Count)
		{
			return 0;
		}
		int key = IDs[idx];
		pos = key & 0xFF;
		return key >> 8;
	}

	/// <summary>
	/// The upgrade time of the build table (secs) shortened by the VIP and buff build speed: divided
	/// by 1 + percent/100, e.g. 600 with 20 and 30 percent gives 400; truncated.
	/// </summary>
	public static int ACCEL_UpgradeTime(int secs)
	{
		int pct = M3CC_vip.vip_BuildSpeedUp + M3CC_BUFF_post.BUFF_wBuildPct;
		return (int)((double)secs / (1.0 + (double)pct * 0.01));
	}

	/// <summary>
	/// Whether building gID on site sID may be taken to nLevel: the level must be in the build
	/// table, and its prerequisite met. The command center needs the building its core table row
	/// names (none when the row names none); any other building needs the command center at nLevel.
	/// </summary>
	public static bool RetryToUpgrade(int gID, int sID, int nLevel)
	{
		int key = mb.PosAndIDToU16(gID, nLevel);
		if (!mb.build_map.ContainsKey(key))
		{
			return false;
		}

		if (gID == (int)BUILD_ID.eCommandCenter)
		{
			mb_build_core core;
			if (!mb_build_sp.build_core_map.TryGetValue(nLevel, out core))
			{
				return true;
			}
			if (core.nBuildID < 1)
			{
				return true;
			}
			return M3CC_MISSION.GetBuildLevel(core.nBuildID) >= core.nBuildLv;
		}

		return BuildData.commandCenterLevel >= nLevel;
	}
}
