using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Requests that act on any running timer (finish now, finish with an item, cancel), the reload of
/// the character data, and the daily claims (month card and the like). Reply callbacks of
/// finish and cancel are one-shot: the Ack clears them after every reply, success or not.
/// </summary>
public class UpgradeData : MonoBehaviour
{
	public delegate void F_AckTEBuildFiniteRst();
	public delegate void F_AckTEBuildCancelRst();
	public static F_AckTEBuildFiniteRst onAckTEBuildFiniteRst;
	public static F_AckTEBuildCancelRst onAckTEBuildCancelRst;

	/// <summary>
	/// Run when the character data reply (stc_char_load_rst) has been taken in.
	/// </summary>
	static List<EventDelegate> onChaLoadRst = new List<EventDelegate>();

	/// <summary>
	/// Set replaces the listeners of the load reply by this one.
	/// </summary>
	public static void SetOnChaLoadRst(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Set(onChaLoadRst, del, oneShot);
	}

	/// <summary>
	/// Add chains this listener after those already set.
	/// </summary>
	public static void AddOnChaLoadRst(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Add(onChaLoadRst, del, oneShot);
	}

	/// <summary>
	/// Runs the load-reply listeners; called once the reply's data is in place.
	/// </summary>
	public static void AckOnChaLoadRstEvent()
	{
		if (EventDelegate.IsValid(onChaLoadRst))
		{
			EventDelegate.Execute(onChaLoadRst);
		}
	}

	/// <summary>
	/// Asks the server again for the character's data (the lite load).
	/// </summary>
	public static void ReqGetSmpData_now()
	{
		cts_char_load_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_load;
		pkt.qwCharID2 = ChaID.qwCharID;
		pkt.byMode3 = (byte)cts_char_load_t.mode.lite;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_load);
		net.Send(pkt);
	}

	#region 角色，载入消息 (the character load reply)
	/// <summary>
	/// The reply to cts_char_load_t (stc_char_load_rst), read from offset 1: the header, the
	/// character's CharData (every mode carries it: the lite load is that alone), then the records
	/// the header's counts announce, kind after kind in the order of the counts. A kind that the
	/// mode asks for (Carries) replaces all the client holds of it, so a count of 0 empties it;
	/// the kinds it does not ask for keep theirs, unless records of them came all the same. The
	/// skill and tech maps and the boosts' end times are made again from the new CharData. A full
	/// load ends the login (login.setstatus working). The listeners run last.
	/// </summary>
	public static void AckChaLoadRst(byte[] data)
	{
		stc_char_load_rst_t rst = xd_pack.ByteToStruct<stc_char_load_rst_t>(data, 1);
		if (rst.byRst2 == (sbyte)stc_char_load_rst_t.rst.rst_ok)
		{
			int now = xd_gameware.GetCurTime();
			int mode = rst.byMode3;
			int n_offset = 1 + xd_gameware.getsize<stc_char_load_rst_t>();

			ChaID.sData = xd_pack.ByteToStruct<CharData>(data, n_offset);
			n_offset += xd_gameware.getsize<CharData>();
			M3CC_SKILL.ToStatsSkillData();
			M3CC_TECH.ToStatsTechData();
			AckChaLoadRst_Boosts_get(now);

			if (Carries(mode, rst.byBuildNum5, cts_char_load_t.mode.build))
				n_offset = AckChaLoadRst_Build_get(data, rst.byBuildNum5, n_offset);
			if (Carries(mode, rst.byTEBuildNum6, cts_char_load_t.mode.build))
				n_offset = AckChaLoadRst_TEBuild_get(data, rst.byTEBuildNum6, n_offset);
			if (Carries(mode, rst.byShipNum7, cts_char_load_t.mode.ship, cts_char_load_t.mode.combat_ship))
				n_offset = AckChaLoadRst_Ship_get(data, rst.byShipNum7, n_offset);
			if (Carries(mode, rst.byTEMadeShipNum8, cts_char_load_t.mode.ship))
				n_offset = AckChaLoadRst_TEMadeShip_get(data, rst.byTEMadeShipNum8, n_offset);
			if (Carries(mode, 0, cts_char_load_t.mode.defense))
				n_offset = AckChaLoadRst_Defense_get(data, n_offset);
			if (Carries(mode, rst.byTECombatANum9, cts_char_load_t.mode.combat, cts_char_load_t.mode.combat_ship))
				n_offset = CombatData.AckChaLoadRst_TECombatA_get(data, rst.byTECombatANum9, n_offset, now);
			if (Carries(mode, rst.byTECombatDNum10, cts_char_load_t.mode.combat, cts_char_load_t.mode.combat_ship))
				n_offset = CombatData.AckChaLoadRst_TECombatD_get(data, rst.byTECombatDNum10, n_offset, now);
			if (Carries(mode, rst.byTETechNum11, cts_char_load_t.mode.tech))
				n_offset = AckChaLoadRst_TETech_get(data, rst.byTETechNum11, n_offset);
			if (Carries(mode, rst.byItemNum12, cts_char_load_t.mode.item))
				n_offset = AckChaLoadRst_Item_get(data, rst.byItemNum12, n_offset);
			if (Carries(mode, rst.byTEMadeItemNum13, cts_char_load_t.mode.item))
				n_offset = AckChaLoadRst_TEMadeItem_get(data, rst.byTEMadeItemNum13, n_offset);
			if (Carries(mode, rst.byShopLogNum14, cts_char_load_t.mode.shop))
				n_offset = AckChaLoadRst_ShopLog_get(data, rst.byShopLogNum14, n_offset);
			if (Carries(mode, rst.byTERefitNum15, cts_char_load_t.mode.refit))
				n_offset = AckChaLoadRst_TERefit_get(data, rst.byTERefitNum15, n_offset);
			if (Carries(mode, rst.byStoneNum16, cts_char_load_t.mode.stone))
				n_offset = AckChaLoadRst_Stone_get(data, rst.byStoneNum16, n_offset);
			if (Carries(mode, rst.byTEBoostNum17, cts_char_load_t.mode.boost))
				n_offset = AckChaLoadRst_TEBoost_get(data, rst.byTEBoostNum17, n_offset);
			if (Carries(mode, rst.byTEAssistANum18, cts_char_load_t.mode.combat, cts_char_load_t.mode.combat_ship))
				n_offset = AssistData.AckChaLoadRst_TEAssistA_get(data, rst.byTEAssistANum18, n_offset, now);
			if (Carries(mode, rst.byTEAssistDNum19, cts_char_load_t.mode.combat, cts_char_load_t.mode.combat_ship))
				n_offset = AssistData.AckChaLoadRst_TEAssistD_get(data, rst.byTEAssistDNum19, n_offset, now);
			if (Carries(mode, rst.byTEKingWarNum20, cts_char_load_t.mode.combat, cts_char_load_t.mode.combat_ship))
				n_offset = KingsData.AckChaLoadRst_TEKingWar_get(data, rst.byTEKingWarNum20, n_offset, now);
			if (Carries(mode, rst.byTEMechNum21, cts_char_load_t.mode.mech))
				n_offset = AckChaLoadRst_TEMech_get(data, rst.byTEMechNum21, n_offset);
			if (Carries(mode, rst.byTEHordeBuildNum22, cts_char_load_t.mode.combat, cts_char_load_t.mode.combat_ship))
				n_offset = FortressData.AckChaLoadRst_TEHordeBuild_get(data, rst.byTEHordeBuildNum22, n_offset, now);

			// The full load is the last step of a login (M3CC_RC.Init): with the character's data in
			// place the client is working, and the first time the game scene loads.
			if (mode == (int)cts_char_load_t.mode.full)
			{
				login.setstatus(login.status.working);
			}
			AckOnChaLoadRstEvent();
		}
		M3Debuger.Log("stc_char_load_rst_t:{0},{1}", GCBetter.X_SByteToString(rst.byRst2), GCBetter.X_ByteToString(rst.byMode3));
	}

	/// <summary>
	/// Whether the reply holds this kind: the full load holds every kind, the others the kinds
	/// of their own part (modes); records that came count as held whatever the mode.
	/// </summary>
	static bool Carries(int mode, int num, params cts_char_load_t.mode[] modes)
	{
		if (num > 0 || mode == (int)cts_char_load_t.mode.full)
		{
			return true;
		}
		return Array.IndexOf(modes, (cts_char_load_t.mode)mode) >= 0;
	}

	//数据化 增益 (the boosts: their seconds left in CharData become the end times the client keeps; the island's
	//boost tab, if open, shows them)
	static void AckChaLoadRst_Boosts_get(int now)
	{
		CharData d = ChaID.sData;
		RESOURCE_GrowTe.BUFF_GoldEndTimeSecs = now + d.nGoldGrowTe20;
		RESOURCE_GrowTe.BUFF_MetalEndTimeSecs = now + d.nMetalGrowTe22;
		RESOURCE_GrowTe.BUFF_OilEndTimeSecs = now + d.nOilGrowTe24;
		RESOURCE_GrowTe.BUFF_SiliconEndTimeSecs = now + d.nSiliconGrowTe26;
		RESOURCE_GrowTe.BUFF_UraniumEndTimeSecs = now + d.nUraniumGrowTe28;
		M3CC_BUFF.BUFF_DmgEndTimeSecs = now + d.nDmgTe30;
		M3CC_BUFF.BUFF_AntiDmgEndTimeSecs = now + d.nAntiDmgTe32;
		M3CC_BUFF.BUFF_HitTeEndTimeSecs = now + d.nHitTe66;
		M3CC_BUFF.BUFF_DodgeTeEndTimeSecs = now + d.nDodgeTe68;
		M3CC_BUFF.BUFF_CritTeEndTimeSecs = now + d.nCritTe70;
		M3CC_BUFF.BUFF_ResistTeEndTimeSecs = now + d.nResistTe72;
		M3CC_BUFF.BUFF_MarchTeEndTimeSecs = now + d.nMarchTe74;
		M3CC_BUFF.BUFF_ProtectTeEndTimeSecs = now + d.nProtectTe75;
		M3IslandCenter.StatsUpgradeBuff_now();
	}

	//数据化 建筑 (the buildings, by building and site; what they make and hold is counted from them)
	static int AckChaLoadRst_Build_get(byte[] data, int byBuildNum5, int n_offset)
	{
		BuildData.s_BuildingMap.Clear();
		Array.Clear(BuildData.s_BuildRes, 0, BuildData.s_BuildRes.Length);
		Array.Clear(BuildData.s_BuildUranium, 0, BuildData.s_BuildUranium.Length);
		Build[] builds = xd_pack.ByteToStructArray<Build>(data, n_offset, byBuildNum5);
		for (int i = 0; i < byBuildNum5; i++)
		{
			BuildData.SetBuild(builds[i].byBuildID1, builds[i].byPos2, builds[i].byLevel3);
		}
		RESOURCE_GrowTe.RESOURCE_StatsGrow();
		return n_offset + xd_gameware.getsize<Build>() * byBuildNum5;
	}

	//数据化 建筑升级 (the building timers; the timeout is the seconds left)
	static int AckChaLoadRst_TEBuild_get(byte[] data, int byTEBuildNum6, int n_offset)
	{
		BuildData.s_BuildingTeMap.Clear();
		BuildData.s_BuildTeMap.Clear();
		TEBuild[] tes = xd_pack.ByteToStructArray<TEBuild>(data, n_offset, byTEBuildNum6);
		for (int i = 0; i < byTEBuildNum6; i++)
		{
			BuildData.SetTEBuild(tes[i].byBuildID2, tes[i].byPos3, tes[i].qwID1, tes[i].byLevel4, tes[i].nTimeout5);
		}
		return n_offset + xd_gameware.getsize<TEBuild>() * byTEBuildNum6;
	}

	//数据化 舰船 (the ships, by ship ID)
	static int AckChaLoadRst_Ship_get(byte[] data, int byShipNum7, int n_offset)
	{
		ShipData.s_ShipMap.Clear();
		Ship[] ships = xd_pack.ByteToStructArray<Ship>(data, n_offset, byShipNum7);
		for (int i = 0; i < byShipNum7; i++)
		{
			ShipData.s_ShipMap[ships[i].wShipID1] = ships[i];
		}
		return n_offset + xd_gameware.getsize<Ship>() * byShipNum7;
	}

	//数据化 造船 (the shipyard timers: a running one ends its seconds from now, a queued one keeps its time)
	static int AckChaLoadRst_TEMadeShip_get(byte[] data, int byTEMadeShipNum8, int n_offset)
	{
		ShipData.s_ShipTeMap.Clear();
		TEMadeShip[] tes = xd_pack.ByteToStructArray<TEMadeShip>(data, n_offset, byTEMadeShipNum8);
		for (int i = 0; i < byTEMadeShipNum8; i++)
		{
			ShipData.SetTEMadeShip(tes[i].wShipID3, tes[i].byPos2, tes[i].wNum4, tes[i].qwID1, tes[i].byTEType6, tes[i].nTimeout5);
		}
		return n_offset + xd_gameware.getsize<TEMadeShip>() * byTEMadeShipNum8;
	}

	//数据化 防守舰队 (the defence fleet: its slots 1 to 6, as many as cts_char_setdefense sets; the header counts none)
	static int AckChaLoadRst_Defense_get(byte[] data, int n_offset)
	{
		ShipData.s_ShipDefenseMap.Clear();
		Defense[] slots = xd_pack.ByteToStructArray<Defense>(data, n_offset, DefendList.IDs.Length);
		for (int i = 0; i < slots.Length; i++)
		{
			ShipData.s_ShipDefenseMap[DefendList.IDs[i]] = slots[i];
		}
		M3CC_SHIP_DEFIND.SaveDefend();
		return n_offset + xd_gameware.getsize<Defense>() * slots.Length;
	}

	//数据化 科技研究 (the research timers)
	static int AckChaLoadRst_TETech_get(byte[] data, int byTETechNum11, int n_offset)
	{
		TechData.s_TechTeMap.Clear();
		TETech[] tes = xd_pack.ByteToStructArray<TETech>(data, n_offset, byTETechNum11);
		for (int i = 0; i < byTETechNum11; i++)
		{
			TechData.SetTETech(tes[i].nTechID2, tes[i].qwID1, tes[i].byLevel3, tes[i].byTEType5, tes[i].nTimeout4);
		}
		return n_offset + xd_gameware.getsize<TETech>() * byTETechNum11;
	}

	//数据化 道具 (the items, by item ID)
	static int AckChaLoadRst_Item_get(byte[] data, int byItemNum12, int n_offset)
	{
		PropData.s_ItemMap.Clear();
		Item[] items = xd_pack.ByteToStructArray<Item>(data, n_offset, byItemNum12);
		for (int i = 0; i < byItemNum12; i++)
		{
			PropData.s_ItemMap[items[i].nItemID1] = items[i];
		}
		return n_offset + xd_gameware.getsize<Item>() * byItemNum12;
	}

	//数据化 道具制造 (the workshop timers)
	static int AckChaLoadRst_TEMadeItem_get(byte[] data, int byTEMadeItemNum13, int n_offset)
	{
		PropData.s_ItemTeMap.Clear();
		TEMadeItem[] tes = xd_pack.ByteToStructArray<TEMadeItem>(data, n_offset, byTEMadeItemNum13);
		for (int i = 0; i < byTEMadeItemNum13; i++)
		{
			PropData.SetTEMadeProp(tes[i].nItemID2, tes[i].byNum3, tes[i].qwID1, tes[i].byTEType5, tes[i].nTimeout4);
		}
		return n_offset + xd_gameware.getsize<TEMadeItem>() * byTEMadeItemNum13;
	}

	//数据化 商店购买记录 (the shop's bought counts, by item ID)
	static int AckChaLoadRst_ShopLog_get(byte[] data, int byShopLogNum14, int n_offset)
	{
		ShopData.s_ShopMap.Clear();
		ShopLog[] logs = xd_pack.ByteToStructArray<ShopLog>(data, n_offset, byShopLogNum14);
		for (int i = 0; i < byShopLogNum14; i++)
		{
			ShopData.s_ShopMap[logs[i].nItemID1] = logs[i];
		}
		return n_offset + xd_gameware.getsize<ShopLog>() * byShopLogNum14;
	}

	//数据化 改造 (the refit timers)
	static int AckChaLoadRst_TERefit_get(byte[] data, int byTERefitNum15, int n_offset)
	{
		RefitData.s_RefitTeMap.Clear();
		TERefit[] tes = xd_pack.ByteToStructArray<TERefit>(data, n_offset, byTERefitNum15);
		for (int i = 0; i < byTERefitNum15; i++)
		{
			RefitData.SetTERefitShip(tes[i].wShipID2, tes[i].wNum3, tes[i].qwID1, tes[i].byTEType5, tes[i].nTimeout4);
		}
		return n_offset + xd_gameware.getsize<TERefit>() * byTERefitNum15;
	}

	//数据化 星石 (the stones: every stone at level 0, then the levels sent)
	static int AckChaLoadRst_Stone_get(byte[] data, int byStoneNum16, int n_offset)
	{
		M3CC_STONE.SetStoneMap();
		Stone[] stones = xd_pack.ByteToStructArray<Stone>(data, n_offset, byStoneNum16);
		for (int i = 0; i < byStoneNum16; i++)
		{
			StarlabData.s_StoneMap[stones[i].nStoneID1] = stones[i];
		}
		return n_offset + xd_gameware.getsize<Stone>() * byStoneNum16;
	}

	//数据化 强化 (the boost timers)
	static int AckChaLoadRst_TEBoost_get(byte[] data, int byTEBoostNum17, int n_offset)
	{
		BoostData.s_TEBoostMap.Clear();
		TEBoost[] tes = xd_pack.ByteToStructArray<TEBoost>(data, n_offset, byTEBoostNum17);
		for (int i = 0; i < byTEBoostNum17; i++)
		{
			BoostData.SetTEBoostShip(tes[i].wShipID2, tes[i].wNum3, tes[i].qwID1, tes[i].byTEType5, tes[i].nTimeout4);
		}
		return n_offset + xd_gameware.getsize<TEBoost>() * byTEBoostNum17;
	}

	//数据化 机甲 (the mech timers)
	static int AckChaLoadRst_TEMech_get(byte[] data, int byTEMechNum21, int n_offset)
	{
		MechSData.s_TEMechSMap.Clear();
		TEMech[] tes = xd_pack.ByteToStructArray<TEMech>(data, n_offset, byTEMechNum21);
		for (int i = 0; i < byTEMechNum21; i++)
		{
			MechSData.SetTEMech(tes[i].wShipID2, tes[i].wNum3, tes[i].qwID1, tes[i].byTEType5, tes[i].nTimeout4);
		}
		return n_offset + xd_gameware.getsize<TEMech>() * byTEMechNum21;
	}
	#endregion

	#region 完成 (finish a timer now)
	/// <summary>
	/// Finishes the timer at once, paid in gems (or free under the VIP free time).
	/// </summary>
	public static void ReqTEBuildFinite(ulong qwTEID)
	{
		ReqTEBuildFiniteByProp(qwTEID, 0);
	}

	/// <summary>
	/// Finishes the timer with a speed-up item; nItemID 0 pays with gems instead.
	/// </summary>
	public static void ReqTEBuildFiniteByProp(ulong qwTEID, int nItemID)
	{
		cts_char_finte_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_finte;
		pkt.qwTEID2 = qwTEID;
		pkt.nItemID3 = nItemID;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_finte);
		net.Send(pkt);
	}

	/// <summary>
	/// rst_ok (1) and rst_te (0, the timer had ended already) both leave the timer finished: the
	/// gems wGem3 are taken off and the callback runs; rst_gem (-2): not enough gems.
	/// </summary>
	public static void AckTEBuildFiniteRst(byte[] data)
	{
		stc_char_finte_rst_t rst = xd_pack.ByteToStruct<stc_char_finte_rst_t>(data, 1);
		if (rst.byRst2 >= (sbyte)stc_char_finte_rst_t.rst.rst_te)
		{
			if (rst.wGem3 > 0)
			{
				M3GameTe.Deduct_buyxx(rst.wGem3);
			}
			if (onAckTEBuildFiniteRst != null)
			{
				onAckTEBuildFiniteRst();
			}
		}
		else if (rst.byRst2 == (sbyte)stc_char_finte_rst_t.rst.rst_gem)
		{
			string title = mb.GetLangByTag("no enough gems");
			M3UIAck.GO_ack(title, null);
		}
		onAckTEBuildFiniteRst = null;
		M3Debuger.Log("stc_char_finte_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion

	#region 取消 (cancel a timer)
	/// <summary>
	/// byTEType: 0 a running timer, 1 one waiting in the queue (cts_char_cancelte_t.type).
	/// </summary>
	public static void ReqTEBuildCancel(ulong qwTEID, int byTEType)
	{
		cts_char_cancelte_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_cancelte;
		pkt.qwTEID2 = qwTEID;
		pkt.byTEType3 = (byte)byTEType;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_cancelte);
		net.Send(pkt);
	}

	/// <summary>
	/// rst_ok (1) and rst_te (0, the timer was gone already) both leave the timer gone, so the
	/// callback runs; rst_lock (-2): it can not be cancelled any more.
	/// </summary>
	public static void AckTEBuildCancelRst(byte[] data)
	{
		stc_char_cancelte_rst_t rst = xd_pack.ByteToStruct<stc_char_cancelte_rst_t>(data, 1);
		if (rst.byRst2 >= (sbyte)stc_char_cancelte_rst_t.rst.rst_te)
		{
			if (onAckTEBuildCancelRst != null)
			{
				onAckTEBuildCancelRst();
			}
		}
		else if (rst.byRst2 == (sbyte)stc_char_cancelte_rst_t.rst.rst_lock)
		{
			string title = mb.GetLangByTag("unknown_error");
			M3UIAck.GO_ack(title, null);
		}
		onAckTEBuildCancelRst = null;
		M3Debuger.Log("stc_char_cancelte_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion

	#region 领取 (daily claims)
	/// <summary>
	/// Claims what mode byMode (cts_char_gotxx_t.mode) gives: 1 the month card's daily gems, 3 the
	/// timed gift, 101.. the gift tiers.
	/// </summary>
	public static void ReqGotxx(int byMode)
	{
		cts_char_gotxx_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_gotxx;
		pkt.byMode2 = (byte)byMode;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_gotxx);
		net.Send(pkt);
	}

	/// <summary>
	/// The loot (bySize4 bytes of loot text) follows the result struct. The timed gift goes to
	/// OnlineData; any other mode is added to the player and shown; the month card is marked as
	/// taken for today.
	/// </summary>
	public static void AckGotxxRst(byte[] data)
	{
		stc_char_gotxx_rst_t rst = xd_pack.ByteToStruct<stc_char_gotxx_rst_t>(data, 1);
		if (rst.byRst2 == 0)
		{
			int baseSize = xd_gameware.getsize<stc_char_gotxx_rst_t>();
			byte[] lootBytes = new byte[rst.bySize4];
			Array.Copy(data, baseSize + 1, lootBytes, 0, rst.bySize4);

			if (rst.byMode3 == (byte)cts_char_gotxx_t.mode.timegot)
			{
				OnlineData.AckGiftTimeRst_gotxx(lootBytes);
			}
			else
			{
				if (rst.byMode3 == (byte)cts_char_gotxx_t.mode.monthcard)
				{
					ChaID.sData.byMonthCardGot90 = 1;
				}
				string lootR = M3CC_LOOTS.StatsLootToBundle_x1(lootBytes);
				if (!string.IsNullOrEmpty(lootR))
				{
					string notes = mb.GetLangByTag("daily_lotto_tip_10");
					M3GotxxIntro.g_rept(notes, lootR);
				}
				M3UIGem.ForceUpdateMonth_now();
			}
		}
		else if (rst.byRst2 == (sbyte)stc_char_gotxx_rst_t.rst.rst_null)
		{
			string title = mb.GetLangByTag("unknown_error");
			M3UIAck.GO_ack(title, null);
		}
		M3Debuger.Log("stc_char_gotxx_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion
}
