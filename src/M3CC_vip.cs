using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the player's VIP level (ChaID.sData.byVIP12) grants, read from the vip table row of that
/// level; a level with no row grants nothing (0). IDs is the list of VIP levels for the VIP pages.
/// </summary>
public static class M3CC_vip
{
	/// <summary>
	/// The VIP levels of the vip table in ascending order, filled by CopyVipToList.
	/// </summary>
	public static List<int> IDs = new List<int>();

	static mb_vip CurVip()
	{
		mb_vip row;
		if (mb.vip_map.TryGetValue((int)ChaID.sData.byVIP12, out row))
		{
			return row;
		}
		return null;
	}

	//! Number of building upgrades that may run at once.
	public static int vip_BuildTE			{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nBuildTE; } }
	//! Number of marches that may be out at once.
	public static int vip_MarchTE			{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nMarchTE; } }
	//! Energy purchases allowed a day.
	public static int vip_PayEnergyTimes	{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nPayEnergyTimes; } }
	//! Arena fights allowed a day.
	public static int vip_EveryDayArenaTimes	{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nEveryDayArenaTimes; } }
	//! Seconds left on a timer under which it may be finished for free.
	public static int vip_SpeedUpFree		{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nSpeedUpFree; } }
	//! Percent added to resource growth.
	public static int vip_ResGrowUp			{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nResGrowUp; } }
	//! Percent added to march speed.
	public static int vip_MarchSpeedUp		{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nMarchSpeedUp; } }
	//! Percent added to the speed of building upgrades.
	public static int vip_BuildSpeedUp		{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nBuildSpeedUp; } }
	//! Percent added to the speed of ship building.
	public static int vip_ShipMadeUp		{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nShipMadeUp; } }
	//! Percent added to the speed of research.
	public static int vip_TechDevUp			{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nTechDevUp; } }
	//! Number of item productions that may run at once.
	public static int vip_PropMadeUp		{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nPropMadeUp; } }
	//! Percent added to ship attack.
	public static int vip_nAP				{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nAP; } }
	//! Percent added to ship health.
	public static int vip_nHP				{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nHP; } }
	//! Percent added to march speed against NPCs.
	public static int vip_nMarchNPCSpeedUp	{ get { mb_vip v = CurVip(); return v == null ? 0 : v.nMarchNPCSpeedUp; } }

	/// <summary>
	/// Refills IDs from the vip table, lowest level first.
	/// </summary>
	public static void CopyVipToList()
	{
		IDs.Clear();
		foreach (int id in mb.vip_map.Keys)
		{
			IDs.Add(id);
		}
		IDs.Sort();
	}

	/// <summary>
	/// The VIP level at position idx of IDs, or 0 outside the list.
	/// </summary>
	public static int GetVipID(int idx)
	{
		if (idx < 0 || idx >= IDs.Count)
		{
			return 0;
		}
		return IDs[idx];
	}

	/// <summary>
	/// The position of VIP level vip in IDs, or -1 when it is not there.
	/// </summary>
	public static int IndexOf(int vip)
	{
		return IDs.IndexOf(vip);
	}
}
