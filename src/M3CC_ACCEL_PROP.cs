/*
 * Holds the speed-up queue type codes and the shared list of speed-up prop IDs, and maps a timed
 * event to its queue type, its end time and a new end time. IDs is filled by one of the two Copy
 * methods, and GetPropID reads it by slot index for the prop info slots. GetAccelTeType picks the
 * type by which data map holds the event ID, or a stored ID from M3AccelProps; GetEndTimeSecs and
 * SetEndTimeSecs switch on that type over the same maps and stored IDs, the setter storing the
 * changed card back and asking the matching screens to refresh.
 */
using System.Collections;

public static class M3CC_ACCEL_PROP {
	public const int k_accel_0				= 0;	// unused
	public const int k_accel_build			= 1;	// 建筑队
	public const int k_accel_march			= 2;	// 行军队
	public const int k_accel_tech			= 3;	// 科技队
	public const int k_accel_madeship		= 4;	// 排队队
	public const int k_accel_madeitem		= 5;	// 系统队
	public const int k_accel_assist			= 6;	// 援助队
	public const int k_accel_kingwar		= 7;	// 王座准备队
	public const int k_accel_mech			= 8;	// 机甲工厂
	public const int k_accel_allieswar		= 9;	// 野蛮人围城
	public const int k_accel_hero_reborn	= 10;	// 英雄复活
	
	
	/// <summary>
	/// Boxed int prop IDs in list order; a slot index into this list is what M3AccelPropInfo stores
	/// as gid.
	/// </summary>
	public static ArrayList IDs = new ArrayList();
	/// <summary>
	/// Keeps only owned items whose nItemID1 is one of the four speed-up IDs, in the order the item
	/// map yields them. Values go into a pooled list first, and that list goes back to the pool at
	/// the end, so no reference to it may outlive PutList.
	/// </summary>
	public static void CopyAccelPropToList() {
		IDs.Clear();
		
		// 从 资源表 拷贝
		SharedList<Item> temps = SharedList<Item>.GetList();
		foreach (Item i in PropData.s_ItemMap.Values) {
			temps.Add(i);
		}
		
		for (int i=0, s=temps.Count; i<s; ++i) {
			Item item = temps[i];
			if (item.nItemID1==M3CC_UID.ITEM_ACCEL_X30 ||
				item.nItemID1==M3CC_UID.ITEM_ACCEL_X60 ||
				item.nItemID1==M3CC_UID.ITEM_ACCEL_X120 ||
				item.nItemID1==M3CC_UID.ITEM_ACCEL_X300) {
				IDs.Add(item.nItemID1);
			}
		}
		SharedList<Item>.PutList(temps);
	}
	
	/// <summary>
	/// Lists all four speed-up props in fixed order whether owned or not, so slot 0 is
	/// ITEM_ACCEL_X30 and slot 3 is ITEM_ACCEL_X300.
	/// </summary>
	public static void CopyAccelPropToStats() {
		IDs.Clear();
		IDs.Add(M3CC_UID.ITEM_ACCEL_X30);
		IDs.Add(M3CC_UID.ITEM_ACCEL_X60);
		IDs.Add(M3CC_UID.ITEM_ACCEL_X120);
		IDs.Add(M3CC_UID.ITEM_ACCEL_X300);
	}
	
	/// <summary>
	/// True as soon as any of the four IDs is a key of the owned item map; the loop bound 4 matches
	/// the array length.
	/// </summary>
	public static bool NoEmptyProp() {
		int[] PropIdx = {
			M3CC_UID.ITEM_ACCEL_X30,
			M3CC_UID.ITEM_ACCEL_X60,
			M3CC_UID.ITEM_ACCEL_X120,
			M3CC_UID.ITEM_ACCEL_X300,
		};
		for (int i=0; i<4; ++i) {
			if (PropData.s_ItemMap.ContainsKey(PropIdx[i])) {
				return true;
			}
		}
		return false;
	}
	
	public static bool NoEmpty() {
		return true;
	}
	
	/// <summary>
	/// Maps a slot index to a prop ID; an index outside 0 to Count-1 gives 0, which callers treat
	/// as no prop. Example: after CopyAccelPropToStats, index 2 gives ITEM_ACCEL_X120 and index 4
	/// gives 0.
	/// </summary>
	public static int GetPropID(int item) {
		int m = IDs.Count;
		if(item < 0 || item > m - 1) {
			return 0;
		}
		
		return (int)IDs[item];
	}
	
	/// <summary>
	/// Order matters: assist, king war and horde lookups use stored IDs and must also match qwTEID;
	/// the hero lookup uses a stored ID only, so it is tried last.
	/// </summary>
	public static int GetAccelTeType(ulong qwTEID) {
		// Assist, king war and horde cards are keyed by IDs stored in M3AccelProps, so the event
		// ID has to equal the card's qwID1 to match.
		ulong qwAssistId = M3AccelProps.AutoAssistCharID;
		if(AssistData.s_TEAssistAMap.ContainsKey(qwAssistId) && AssistData.s_TEAssistAMap[qwAssistId].qwID1 == qwTEID) {
			return k_accel_assist;
		}
		
		ulong kingQEID = M3AccelProps.AutoKingWarTEID;
		if(KingsData.s_TEKingWarMap.ContainsKey(kingQEID) && KingsData.s_TEKingWarMap[kingQEID].qwID1 == qwTEID) {
			return k_accel_kingwar;
		}
		
		ulong alliesQEID = M3AccelProps.AutoAlliesWarTEID;
		if(FortressData.s_TEHordeBuildMap.ContainsKey(alliesQEID) && FortressData.s_TEHordeBuildMap[alliesQEID].qwID1 == qwTEID) {
			return k_accel_allieswar;
		}
		
		// The remaining maps are keyed by the event ID itself; the first map holding it decides
		// the type, so this order settles an ID found in two maps.
		if(BuildData.s_BuildTeMap.ContainsKey(qwTEID)) {
			return k_accel_build;
		}
		
		if(CombatData.s_TeCombatAMap.ContainsKey(qwTEID)) {
			return k_accel_march;
		}
		
		// Ship, boost and refit events all report k_accel_madeship; the end-time methods tell them
		// apart by trying the ship, boost and refit maps in this same order.
		if(ShipData.s_ShipTeMap.ContainsKey(qwTEID)) {
			return k_accel_madeship;
		}
		
		if(BoostData.s_TEBoostMap.ContainsKey(qwTEID)) {
			return k_accel_madeship;
		}
		
		if(RefitData.s_RefitTeMap.ContainsKey(qwTEID)) {
			return k_accel_madeship;
		}
		
		if(MechSData.s_TEMechSMap.ContainsKey(qwTEID)) {
			return k_accel_mech;
		}
		
		if(TechData.s_TechTeMap.ContainsKey(qwTEID)) {
			return k_accel_tech;
		}
		
		if(PropData.s_ItemTeMap.ContainsKey(qwTEID)) {
			return k_accel_madeitem;
		}
		
		if(HeroSData.s_HeroDevSMap.ContainsKey(M3AccelProps.AutoRebornHeroID)) {
			return k_accel_hero_reborn;
		}
		
		// Nothing matched; k_accel_0 has no case in either end-time method, so it reads as 0 and
		// writes nothing.
		return k_accel_0;
	}

	// 获取事件结束时间
	public static int GetEndTimeSecs(int byType, ulong qwTEID) {
		// Each type keeps its end time in a differently named field of its card; 0 comes back for
		// k_accel_0, an unknown type or a missing entry.
		switch(byType) {
		case k_accel_build:
			if(BuildData.s_BuildTeMap.ContainsKey(qwTEID)) {
				TEBuild teBuild = BuildData.s_BuildTeMap[qwTEID];
				return teBuild.nTimeout5;
			}
			break;
		case k_accel_march:
			if(CombatData.s_TeCombatAMap.ContainsKey(qwTEID)) {
				TECombatASCard teCombatA = CombatData.s_TeCombatAMap[qwTEID];
				return teCombatA.nTimeout7;
			}
			break;
		// The assist, king war and horde cases read the card under the stored ID and do not use
		// qwTEID.
		case k_accel_assist:
			ulong qwAssistId = M3AccelProps.AutoAssistCharID;
			if(AssistData.s_TEAssistAMap.ContainsKey(qwAssistId)) {
				TEAssistSCard teAssistS = AssistData.s_TEAssistAMap[qwAssistId];
				return teAssistS.nTimeout8;
			}
			break;
		case k_accel_kingwar:
			ulong kingQEID = M3AccelProps.AutoKingWarTEID;
			if(KingsData.s_TEKingWarMap.ContainsKey(kingQEID)) {
				TEKingWarSCard teKingWarS = KingsData.s_TEKingWarMap[kingQEID];
				return teKingWarS.nTimeout7;
			}
			break;
		case k_accel_allieswar:
			ulong alliesQEID = M3AccelProps.AutoAlliesWarTEID;
			if(FortressData.s_TEHordeBuildMap.ContainsKey(alliesQEID)) {
				TEHordeBuildSCard teHordeBuildS = FortressData.s_TEHordeBuildMap[alliesQEID];
				return teHordeBuildS.nTimeout7;
			}
			break;
		case k_accel_tech:
			if(TechData.s_TechTeMap.ContainsKey(qwTEID)) {
				TETech teTech = TechData.s_TechTeMap[qwTEID];
				return teTech.nTimeout4;
			}
			break;
		case k_accel_madeitem:
			if(PropData.s_ItemTeMap.ContainsKey(qwTEID)) {
				TEMadeItem teMadeItem = PropData.s_ItemTeMap[qwTEID];
				return teMadeItem.nTimeout4;
			}
			break;
		case k_accel_madeship:
			if(ShipData.s_ShipTeMap.ContainsKey(qwTEID)) {
				TEMadeShip teMadeShip = ShipData.s_ShipTeMap[qwTEID];
				return teMadeShip.nTimeout5;
			} else if(BoostData.s_TEBoostMap.ContainsKey(qwTEID)) {
				TEBoost soaryShip = BoostData.s_TEBoostMap[qwTEID];
				return soaryShip.nTimeout4;
			} else if(RefitData.s_RefitTeMap.ContainsKey(qwTEID)) {
				TERefit refitShip = RefitData.s_RefitTeMap[qwTEID];
				return refitShip.nTimeout4;
			}
			break;
		case k_accel_mech:
			if(MechSData.s_TEMechSMap.ContainsKey(qwTEID)) {
				TEMech teMech = MechSData.s_TEMechSMap[qwTEID];
				return teMech.nTimeout4;
			}
			break;
		case k_accel_hero_reborn:
			int culterID = M3AccelProps.AutoRebornHeroID;
			if(HeroSData.s_HeroDevSMap.ContainsKey(culterID)) {
				HeroDevSCard userCulter = HeroSData.s_HeroDevSMap[culterID];
				return userCulter.nRebornTimeout6;
			}
			break;
		}
		
		return 0;
	}
	
	// ms 倒计时
	public static void SetEndTimeSecs(int byType, ulong qwTEID, int ms) {
		// Every rewritten timeout is curTime plus ms, e.g. a current time of 1000 and ms of 300
		// store 1300.
		int curTime = xd_gameware.GetCurTime();
		// An unknown type, including k_accel_0, changes nothing and refreshes nothing.
		switch(byType) {
		case k_accel_build:
			// The build case hands qwTEID and ms to BuildData, then refreshes the island, the
			// upgrade micro view and the upgrade tab; curTime is not used here.
			BuildData.SetTEBuild_accel(qwTEID, ms);
			M3IslandCenter.ForceBuildUpgradeTe_now();
			M3UIMicro.StatsUpdateMicro_now((int)M3MicroID.Upgrade);
			M3TabUpgrade.ForceUpgradeTe_now();
			break;
		case k_accel_march:
			if(CombatData.s_TeCombatAMap.ContainsKey(qwTEID)) {
				// The card is read, changed and stored back under the same key, which keeps the
				// map entry current whether the card is a class or a struct; the other cases
				// follow this pattern.
				TECombatASCard teCombatA = CombatData.s_TeCombatAMap[qwTEID];
				teCombatA.nTimeout7 = curTime + ms;
				CombatData.s_TeCombatAMap[qwTEID] = teCombatA;
				
				M3UIDefended.UpdateTECombat_now();
				M3GameTe.ToStatsMicro_Tips();
			}
			break;
		case k_accel_assist:
			ulong qwAssistId = M3AccelProps.AutoAssistCharID;
			if(AssistData.s_TEAssistAMap.ContainsKey(qwAssistId)) {
				TEAssistSCard teAssistS = AssistData.s_TEAssistAMap[qwAssistId];
				// Only the card whose qwID1 equals qwTEID is changed; otherwise nothing is written
				// or refreshed. The king war and horde cases keep the same rule.
				if(teAssistS.qwID1 == qwTEID)
				{
					teAssistS.nTimeout8 = curTime + ms;
					AssistData.s_TEAssistAMap[qwAssistId] = teAssistS;
					
					M3UIDefended.UpdateTECombat_now();
					M3GameTe.ToStatsMicro_Tips();
				}
			}
			break;
		case k_accel_kingwar:
			ulong kingQEID = M3AccelProps.AutoKingWarTEID;
			if(KingsData.s_TEKingWarMap.ContainsKey(kingQEID)) {
				TEKingWarSCard teKingWarS = KingsData.s_TEKingWarMap[kingQEID];
				if(teKingWarS.qwID1 == qwTEID)
				{
					teKingWarS.nTimeout7 = curTime + ms;
					KingsData.s_TEKingWarMap[kingQEID] = teKingWarS;
					
					M3UIDefended.UpdateTECombat_now();
					M3GameTe.ToStatsMicro_Tips();
				}
			}
			break;
		case k_accel_allieswar:
			ulong alliesQEID = M3AccelProps.AutoAlliesWarTEID;
			if(FortressData.s_TEHordeBuildMap.ContainsKey(alliesQEID)) {
				TEHordeBuildSCard teHordeBuildS = FortressData.s_TEHordeBuildMap[alliesQEID];
				if(teHordeBuildS.qwID1 == qwTEID)
				{
					teHordeBuildS.nTimeout7 = curTime + ms;
					FortressData.s_TEHordeBuildMap[alliesQEID] = teHordeBuildS;
					
					M3UIDefended.UpdateTECombat_now();
					M3GameTe.ToStatsMicro_Tips();
				}
			}
			break;
		case k_accel_tech:
			if(TechData.s_TechTeMap.ContainsKey(qwTEID)) {
				TETech teTech = TechData.s_TechTeMap[qwTEID];
				teTech.nTimeout4 = curTime + ms;
				TechData.s_TechTeMap[qwTEID] = teTech;
				
				M3UITechCenter.UpdateTechTe_now();
				M3UIMicro.StatsUpdateMicro_now((int)M3MicroID.Tech);
			}
			break;
		case k_accel_madeitem:
			if(PropData.s_ItemTeMap.ContainsKey(qwTEID)) {
				TEMadeItem teMadeItem = PropData.s_ItemTeMap[qwTEID];
				teMadeItem.nTimeout4 = curTime + ms;
				PropData.s_ItemTeMap[qwTEID] = teMadeItem;
				
				M3UIWorkshop.UpdatePropTe_now();
				M3UIMicro.StatsUpdateMicro_now((int)M3MicroID.Workshop);
			}
			break;
		case k_accel_madeship:
			// Same map order as GetAccelTeType, so the event found there is the one changed here;
			// only the ship path also refreshes the micro view.
			if(ShipData.s_ShipTeMap.ContainsKey(qwTEID)) {
				TEMadeShip teMadeShip = ShipData.s_ShipTeMap[qwTEID];
				teMadeShip.nTimeout5 = curTime + ms;
				ShipData.s_ShipTeMap[qwTEID] = teMadeShip;
				
				M3UIShipFactory.UpdateShipTe_now();
				M3UIMicro.StatsUpdateMicro_now((int)M3MicroID.ShipFactory);
			} else if(BoostData.s_TEBoostMap.ContainsKey(qwTEID)) {
				TEBoost teSoaryShip = BoostData.s_TEBoostMap[qwTEID];
				teSoaryShip.nTimeout4 = curTime + ms;
				BoostData.s_TEBoostMap[qwTEID] = teSoaryShip;
				
				M3UIBoostFactory.UpdateBoostTe_now();
			} else if(RefitData.s_RefitTeMap.ContainsKey(qwTEID)) {
				TERefit teRefitShip = RefitData.s_RefitTeMap[qwTEID];
				teRefitShip.nTimeout4 = curTime + ms;
				RefitData.s_RefitTeMap[qwTEID] = teRefitShip;
				
				M3UIRefitFactory.UpdateRefitTe_now();
			}
			break;
		case k_accel_mech:
			if(MechSData.s_TEMechSMap.ContainsKey(qwTEID)) {
				TEMech teMech = MechSData.s_TEMechSMap[qwTEID];
				teMech.nTimeout4 = curTime + ms;
				MechSData.s_TEMechSMap[qwTEID] = teMech;
				
				M3UIMechFactory.UpdateMechTe_now();
			}
			break;
		case k_accel_hero_reborn:
			int culterID = M3AccelProps.AutoRebornHeroID;
			if(HeroSData.s_HeroDevSMap.ContainsKey(culterID)) {
				HeroDevSCard userCulter = HeroSData.s_HeroDevSMap[culterID];
				userCulter.nRebornTimeout6 = curTime + ms;
				HeroSData.s_HeroDevSMap[culterID] = userCulter;
				
				M3UICaptain.ForceCheckUpdateSLOT();
			}
			break;
		}
	}
}
