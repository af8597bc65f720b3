using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alliance help: the other members' requests the player can help with, by kind (building or
/// research), and the player's own request. A request is keyed by the timer it speeds up, which is
/// also the id HordeData.ReqOpHordeHelpDo sends. Handlers get the raw packet and the size of the
/// reply header, so records start at 1 + offset (byte 0 is the command).
/// </summary>
public class HordeHelpData : MonoBehaviour
{
	public static Dictionary<ulong, HordeHelpSCard> s_HordeHelpMap_Build = new Dictionary<ulong, HordeHelpSCard>();
	public static Dictionary<ulong, HordeHelpSCard> s_HordeHelpMap_Tech = new Dictionary<ulong, HordeHelpSCard>();

	/// <summary>
	/// How many requests of each kind the server holds, loaded or not; the lists page through
	/// them 10 at a time.
	/// </summary>
	public static int HordeHelpBuild_Count = 0;
	public static int HordeHelpTech_Count = 0;

	/// <summary>
	/// The map of a kind of request, or null for an unknown kind.
	/// </summary>
	public static Dictionary<ulong, HordeHelpSCard> GetHelpMap(int byType)
	{
		if (byType == ghordehelp.k_hordehelp_build)
		{
			return s_HordeHelpMap_Build;
		}
		if (byType == ghordehelp.k_hordehelp_tech)
		{
			return s_HordeHelpMap_Tech;
		}
		return null;
	}

	/// <summary>
	/// Requests waiting for the player's help, of both kinds; the game screen's help button shows
	/// while there are any.
	/// </summary>
	public static int HordeHelp_num()
	{
		return HordeHelpBuild_Count + HordeHelpTech_Count;
	}

	/// <summary>
	/// True when item is the last request of its kind the server holds, so no more can be loaded.
	/// </summary>
	public static bool IsReachTail(int byType, int item)
	{
		int count = 0;
		if (byType == ghordehelp.k_hordehelp_build)
		{
			count = HordeHelpBuild_Count;
		}
		else if (byType == ghordehelp.k_hordehelp_tech)
		{
			count = HordeHelpTech_Count;
		}
		return item >= count - 1;
	}

	/// <summary>
	/// True while the player's own help request is open: it names a building or research timer
	/// that is still running. A member may have one request at a time.
	/// </summary>
	public static bool IsSendHordeHelp()
	{
		ulong qwTEID = ChaID.sData.qwHordeHelpID106;
		if (qwTEID == 0)
		{
			return false;
		}
		return BuildData.s_BuildTeMap.ContainsKey(qwTEID) || TechData.s_TechTeMap.ContainsKey(qwTEID);
	}

	/// <summary>
	/// A request as the lists hold it. The server sends the time left; it is kept as the time the
	/// timer ends, on the clock of xd_gameware.GetCurTime.
	/// </summary>
	private static HordeHelpSCard ToSCard(ref HordeHelp o, int now)
	{
		HordeHelpSCard card = new HordeHelpSCard();
		card.qwID1 = o.qwID1;
		card.byType2 = o.byType2;
		card.nTime3 = o.nTime3 + now;
		card.nID4 = o.nID4;
		card.nData5 = o.nData5;
		card.szFrom = xd_gameware.BytesToStr(o.szCharName7);
		return card;
	}

	private static void SetCount(int byType, int count)
	{
		if (byType == ghordehelp.k_hordehelp_build)
		{
			HordeHelpBuild_Count = Mathf.Max(0, count);
		}
		else if (byType == ghordehelp.k_hordehelp_tech)
		{
			HordeHelpTech_Count = Mathf.Max(0, count);
		}
	}

	private static int GetCount(int byType)
	{
		if (byType == ghordehelp.k_hordehelp_build)
		{
			return HordeHelpBuild_Count;
		}
		if (byType == ghordehelp.k_hordehelp_tech)
		{
			return HordeHelpTech_Count;
		}
		return 0;
	}

	private static void StatsHelpMark()
	{
		M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_handon, HordeHelp_num() > 0);
	}

	/// <summary>
	/// A page of requests (HordeGetHelp: kind, count in this page, count the server holds, then
	/// the HordeHelp records). Pages are added to what is loaded; M3HordeHelp clears the maps
	/// before it asks for the first page again.
	/// </summary>
	public static void AckGetHordeOperateRst_help_got(byte[] data, int offset)
	{
		HordeGetHelp st = xd_pack.ByteToStruct<HordeGetHelp>(data, 1 + offset);
		int size = xd_gameware.getsize<HordeGetHelp>();
		Dictionary<ulong, HordeHelpSCard> map = GetHelpMap(st.byType1);
		if (map == null)
		{
			return;
		}
		int now = xd_gameware.GetCurTime();
		HordeHelp[] sts = xd_pack.ByteToStructArray<HordeHelp>(data, 1 + offset + size, st.byNum2);
		for (int i = 0; i < st.byNum2; ++i)
		{
			HordeHelpSCard card = ToSCard(ref sts[i], now);
			map[card.qwID1] = card;
		}
		SetCount(st.byType1, st.byMaxNum3);
		if (st.byType1 == ghordehelp.k_hordehelp_build)
		{
			M3HordeHelp.SetOnBuildHelpGotTrue();
		}
		else
		{
			M3HordeHelp.SetOnTechHelpGotTrue();
		}
		StatsHelpMark();
	}

	/// <summary>
	/// The player helped with a request (HordeDoHelp: its id). A request is helped once per
	/// member, so it leaves the player's lists.
	/// </summary>
	public static void AckHordeOperateRst_help_do(byte[] data, int offset)
	{
		HordeDoHelp st = xd_pack.ByteToStruct<HordeDoHelp>(data, 1 + offset);
		RemoveHelp(st.qwID1);
		StatsHelpMark();
		M3HordeHelp.StatsHordeHelpFromPush_now();
	}

	/// <summary>
	/// Removes a request from whichever map holds it and counts it off that kind.
	/// </summary>
	private static void RemoveHelp(ulong qwID)
	{
		if (s_HordeHelpMap_Build.Remove(qwID))
		{
			SetCount(ghordehelp.k_hordehelp_build, HordeHelpBuild_Count - 1);
		}
		else if (s_HordeHelpMap_Tech.Remove(qwID))
		{
			SetCount(ghordehelp.k_hordehelp_tech, HordeHelpTech_Count - 1);
		}
	}

	/// <summary>
	/// A member asked for help (a HordeHelp record). The player's own request is not one to help
	/// with; any other is added to its kind.
	/// </summary>
	public static void AckHordeDataRst_help_new(byte[] data, int offset)
	{
		HordeHelp o = xd_pack.ByteToStruct<HordeHelp>(data, 1 + offset);
		if (o.qwID1 == ChaID.sData.qwHordeHelpID106)
		{
			return;
		}
		Dictionary<ulong, HordeHelpSCard> map = GetHelpMap(o.byType2);
		if (map == null)
		{
			return;
		}
		HordeHelpSCard card = ToSCard(ref o, xd_gameware.GetCurTime());
		if (!map.ContainsKey(card.qwID1))
		{
			SetCount(o.byType2, GetCount(o.byType2) + 1);
		}
		map[card.qwID1] = card;
		StatsHelpMark();
		M3HordeHelp.StatsHordeHelpFromPush_now();
	}

	/// <summary>
	/// A request changed, because members helped (a HordeHelp record with the time now left). The
	/// lists take the new end time; when it is the player's own request, the timer it speeds up
	/// takes it too and the timer views are redrawn.
	/// </summary>
	public static void AckHordeDataRst_help_chg(byte[] data, int offset)
	{
		HordeHelp o = xd_pack.ByteToStruct<HordeHelp>(data, 1 + offset);
		int now = xd_gameware.GetCurTime();
		Dictionary<ulong, HordeHelpSCard> map = GetHelpMap(o.byType2);
		if (map != null && map.ContainsKey(o.qwID1))
		{
			map[o.qwID1] = ToSCard(ref o, now);
		}
		if (o.qwID1 == ChaID.sData.qwHordeHelpID106)
		{
			if (BuildData.s_BuildTeMap.ContainsKey(o.qwID1))
			{
				BuildData.SetTEBuild_accel(o.qwID1, o.nTime3);
				M3IslandCenter.ForceBuildUpgradeTe_now();
			}
			else if (TechData.s_TechTeMap.ContainsKey(o.qwID1))
			{
				TETech te = TechData.s_TechTeMap[o.qwID1];
				te.nTimeout4 = o.nTime3 + now;
				TechData.s_TechTeMap[o.qwID1] = te;
				M3UITechCenter.UpdateTechTe_now();
			}
		}
		M3HordeHelp.StatsHordeHelpFromPush_now();
	}

	/// <summary>
	/// A request is over (its id first in the record): its timer ended or it got all its help.
	/// When it is the player's own, the player may ask again.
	/// </summary>
	public static void AckHordeDataRst_help_del(byte[] data, int offset)
	{
		ulong qwID = BitConverter.ToUInt64(data, 1 + offset);
		RemoveHelp(qwID);
		if (qwID == ChaID.sData.qwHordeHelpID106)
		{
			ChaID.sData.qwHordeHelpID106 = 0;
			M3IslandCenter.ForceBuildUpgradeTe_now();
			M3UITechCenter.UpdateTechTe_now();
		}
		StatsHelpMark();
		M3HordeHelp.StatsHordeHelpFromPush_now();
	}
}
