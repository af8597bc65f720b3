/*
 * Reacts to a server acknowledgement: AckTeDealRst reads a stc_char_dealte_t header starting at
 * byte 1 and branches on its nType3, with mail, under-attack, assist, chat, mech and hero handled
 * by explicit branches and the remaining types looked up in TeDealFuncs by index. Handlers for
 * build, ship, tech, item, refit, boost and mech results find the record by qwID2 in a static
 * pending map, remove it, update local counts and show a localized prompt. They then register a
 * callback with UpgradeData.SetOnChaLoadRst before issuing a list request, so that reply refreshes
 * the matching UI. Every acknowledgement ends by passing qwID2 to M3AccelProps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Decoded mail result: the four header bytes copied from a MailLoot struct plus the two byte runs
/// that follow it in the packet; each run's length is its size byte, so at most 255 bytes.
/// </summary>
public class MailLootSCard
{
    public Byte byMailType1;
    public Byte byCombatRst2;
    public Byte byLootSize3;
    public Byte byRobSize4;
    public Byte[] LootBytes;
    public Byte[] RobBytes;
}

/// <summary>
/// All members are static; the class holds no per-instance state.
/// </summary>
public class TeDealData : MonoBehaviour
{
	/// <summary>
	/// Values of the acknowledgement's nType3. Types 5, 8, 10, 15, 19 and 22 are caught by explicit
	/// branches in AckTeDealRst; 1, 2, 3, 4, 6, 7 and 9 go through TeDealFuncs; 0, 16, 17 and 18
	/// reach no handler.
	/// </summary>
	public const int k_dealte_0            =0;
	public const int k_dealte_build        =1;
	public const int k_dealte_madeship     =2;
	public const int k_dealte_combat       =3;
	public const int k_dealte_tech         =4;
	public const int k_dealte_mail         =5;
	public const int k_dealte_madeitem     =6;
	public const int k_dealte_refit        =7;
	public const int k_dealte_chat         =8;
 	public const int k_dealte_boost        =9;
	public const int k_dealte_underattack  =10;
	public const int k_dealte_assist       =15;
	public const int k_dealte_boss         =16;
	public const int k_dealte_kingwar      =17;
	public const int k_dealte_kingwar_sync =18;
    public const int k_dealte_mech         =19;
    public const int k_dealte_hero         =22;
	/// <summary>
	/// Handler signature: the record ID and the combat-type byte; among the handlers here only the
	/// combat one reads the second argument.
	/// </summary>
	public delegate void F_TeDealFunc(ulong qwTEID,int byCombatType);
	/// <summary>
	/// Indexed directly by nType3, so each entry's position must equal its type value; null slots
	/// call nothing, and indices 11 and up lie outside the array.
	/// </summary>
	static F_TeDealFunc[] TeDealFuncs=new F_TeDealFunc[]
	{
        null,
		TeDeal_onBuild,//1
		TeDeal_onMakeship,//2
		TeDeal_onTECombatA,//3c
		TeDeal_onTETech,//4
		null,//5
		TeDeal_onTEMadeItem,//6
        TeDeal_onTERefit,//7
		null,//8
		TeDeal_onTEBoost,//9
		null,//10
	};
    /// <summary>
    /// Delegates queued while applying a tech result and executed once the refreshed tech list
    /// arrives; they are added as one-shot, so each runs once.
    /// </summary>
    static List<EventDelegate> TECH_onAckTETechRst = new List<EventDelegate>();

	/// <summary>
	/// Reads the mail payload after the header. n is the header size, and every offset adds 1 for
	/// the leading byte. Layout: MailLoot at 1+n, loot bytes right after it, rob bytes after those.
	/// Example with n=16, a 4-byte MailLoot, LootSize 6 and RobSize 3: struct at 17, loot bytes
	/// 21–26, rob bytes 27–29. A packet shorter than that makes Array.Copy throw.
	/// </summary>
	static MailLootSCard AckTeDealRst_loot(byte[] data,int n)
	{
		int off=xd_gameware.getsize<MailLoot>();
		MailLoot oObj=xd_pack.ByteToStruct<MailLoot>(data,1+n);
		MailLootSCard newLoot=new MailLootSCard();
		newLoot.byCombatRst2=oObj.byCombatRst2;
		newLoot.byMailType1 =oObj.byMailType1;
		newLoot.byLootSize3 =oObj.byLootSize3;
		newLoot.byRobSize4 =oObj.byRobSize4;
		
		newLoot.LootBytes=new byte[oObj.byLootSize3];
		Array.Copy(data,1+n+off,newLoot.LootBytes,0,oObj.byLootSize3);
		
		newLoot.RobBytes=new byte[oObj.byRobSize4];
		Array.Copy(data,1+n+off+oObj.byLootSize3,newLoot.RobBytes,0,oObj.byRobSize4);
		return newLoot;
	}
	public static void AckTeDealRst(byte[] data)
	{
        stc_char_dealte_t ackObj = xd_pack.ByteToStruct<stc_char_dealte_t>(data,1);
		// Mail, under-attack, assist, chat, mech and hero are tested before the table, so these
		// types skip TryUpdateDailies_now and the guide hooks.
		if(ackObj.nType3==k_dealte_mail)
		{
			// The mail payload starts right after the header, so the header size is the offset
			// handed on.
			int o=xd_gameware.getsize<stc_char_dealte_t>();
			MailLootSCard newLoot=AckTeDealRst_loot(data,o);
			TeDeal_onTEMail(newLoot);
		}
		else if(ackObj.nType3==k_dealte_underattack)
		{
			TeDeal_onTEUnderAttack();
		}
		else if(ackObj.nType3==k_dealte_assist)
		{
			TeDeal_onTEAssist();
		}
		else if(ackObj.nType3==k_dealte_chat)
		{
			TeDeal_onTEChat();
		}
        else if (ackObj.nType3 == k_dealte_mech)
        {
            TeDeal_onTEMech(ackObj.qwID2, ackObj.byCombatType4);
        }
        else if (ackObj.nType3 == k_dealte_hero)
        {
            TeDeal_onTEHero();
        }
		else//cso.nType3!=k_dealte_mail
		{
			// The bounds check keeps types such as 16–18 from indexing past the table; they reach
			// only the final M3AccelProps call.
			F_TeDealFunc onTeDealFunc=(ackObj.nType3>=0 && ackObj.nType3<TeDealFuncs.Length) ? TeDealFuncs[ackObj.nType3] : null;
			if(onTeDealFunc!=null)
			{
                // Dailies are checked before the handler runs and only for types that have one,
                // including combat types the combat handler then returns from.
                TryUpdateDailies_now(ackObj.nType3, ackObj.byCombatType4);
				onTeDealFunc(ackObj.qwID2,ackObj.byCombatType4);
			}
			
			// Guide hooks for types 1 and 2 fire whether or not the handler found a matching
			// record.
			if(ackObj.nType3==k_dealte_madeship)
			{
				//》指引
				M3UIGuide.AckOnGuideDealteRstEvent();
				//《指引
			}
			else if(ackObj.nType3==k_dealte_build)
			{
				//》指引
				M3UIGuide.AckOnGuideDealteRstEvent();
				//《指引
			}
		}
        // -------------------
        M3AccelProps.M3UI_DOAccelProps_shutdown(ackObj.qwID2);
	}
	/// <summary>
	/// Looks only at the first done-condition of the dailies task and, if it covers this type and
	/// combat type, requests dailies with arguments 5 and 0. Nothing happens when task_map lacks
	/// the task; index 0 of doneConditions is read without a length check.
	/// </summary>
	static void TryUpdateDailies_now(int te,int combatType)
	{
		int DAILIES_TaskID=M3CC_MISSION.DAILIES_TaskID;
        if (mb.task_map.ContainsKey(DAILIES_TaskID))
		{
            mb_task pData = mb.task_map[DAILIES_TaskID];
			int idx=0x0;
			int conditid=pData.doneConditions[idx];
			if(M3CC_MISSION.IsDealteInCondits(conditid,te,combatType)==true)
			{
				//c2s_0010_char_m
				MissionData.ReqGetDailies(5,0);
			}
		}
	}
    /// <summary>
    /// Applies a finished build: drops the record, clears the slot entry keyed by
    /// PosAndIDToU16(build ID, position), resets qwBuildTEID122 if it held this ID, and raises the
    /// stored building level. An ID absent from s_BuildTeMap is ignored.
    /// </summary>
    static void TeDeal_onBuild(ulong qwTEID, int d)
    {
        var pBuildTeMap = BuildData.s_BuildTeMap;
        if (pBuildTeMap.ContainsKey(qwTEID))
        {
            TEBuild pData = pBuildTeMap[qwTEID];
            BuildData.s_BuildTeMap.Remove(qwTEID);
            int byBuildID = pData.byBuildID2;
            int u16 = mb.PosAndIDToU16(byBuildID, pData.byPos3);
            var pBuildingTeMap = BuildData.s_BuildingTeMap;
            if (pBuildingTeMap.ContainsKey(u16))
            {
                pBuildingTeMap.Remove(u16);
            }
            if (ChaID.sData.qwBuildTEID122 == qwTEID)
            {
                ChaID.sData.qwBuildTEID122 = 0;
            }
            var pBuildingMap = BuildData.s_BuildingMap;
            if (pBuildingMap.ContainsKey(u16))
            {
                Build pD = pBuildingMap[u16];
                // The level comes from the building map, so the stored level goes up by one, e.g.
                // 4 becomes 5, independent of the record's byLevel4.
                BuildData.SetBuild(byBuildID, pD.byPos2, pD.byLevel3 + 1);
            }
            // Build ID 14 also sets both deck values from deck_map, keyed by the record's level; a
            // missing key leaves them unchanged.
            if (byBuildID == 14)
            {
                int deck = pData.byLevel4;
                var pMapDeck = mb_deck_sp.deck_map;
                if (pMapDeck.ContainsKey(deck))
                {
                    mb_deck pCData = pMapDeck[deck];
                    ChaID.sData.wDeck119 = (ushort)pCData.deckVal;
                    ChaID.sData.wDeckRT120 = (ushort)pCData.deckVal;
                    M3GameTe.StatsDeckRT_now();
                }
            }

            // ID 7 unlocks through M3Cityland and shows no finish prompt; other IDs prompt only
            // with an entry in build_app_map.
            if (byBuildID == 7)
            {
                M3Cityland.M3CC_UnlockPopo_now(byBuildID, pData.byLevel4);
            }
            else if (mb.build_app_map.ContainsKey(byBuildID))
            {
                string n0 = mb.GetLangByTag("promptBuildFinish");
                var pAppData = mb.build_app_map[byBuildID];
                string bName = mb.GetLangByTag(pAppData.szName);
                // Format argument 0 is the localized name, argument 1 the record's level.
                string n = string.Format(n0, bName, pData.byLevel4);
                M3UIAck.GO_ack(n);
            }
            // IDs above 4 refresh the city view, and 5, 7 and 10 also recount capacity; IDs 4 and
            // below refresh the mine view and always recount.
            if (byBuildID > 4)
            {
                M3Cityland.UpdateBuild_now(byBuildID, pData.byPos3);
                if (byBuildID == 7 || byBuildID == 5 || byBuildID == 10)
                {
                    M3GameTe.Game_StatsCapacity_now();
                }
            }
            else
            {
                M3Mineland.UpdateBuild_now(byBuildID, pData.byPos3);
                M3GameTe.Game_StatsCapacity_now();
            }
            M3IslandCenter.ForceBuildUpgradeTe_now();
            M3TabUpgrade.ForceUpgradeTe_now();

            // >>> 任务功能[1]
            M3UIMicro.StatsMicroOnBuildFirstOpen(byBuildID);
            M3UIMicro.StatsUpdateMicro_now(6);
            // <<< 任务功能[1]
            MissionData.StatsMissionHadDone_now();
        }
    }
    /// <summary>
    /// Removes the record, adds wNum4 ships of wShipID3, refreshes the city and prompts, then
    /// registers TeDeal_onTEMakeshipListRst before ReqShipList so its reply runs it.
    /// </summary>
    static void TeDeal_onMakeship(ulong qwTEID, int d)
    {
        var pShipTeMap = ShipData.s_ShipTeMap;
        if (pShipTeMap.ContainsKey(qwTEID))
        {
            TEMadeShip pData = pShipTeMap[qwTEID];
            pShipTeMap.Remove(qwTEID);
            ShipData.SetMadeShipCount(pData.wShipID3, pData.wNum4, true);
            // create new ship to idle bases
            M3Cityland.UpdateShipCount_now(pData.wShipID3);

            int idx = pData.wShipID3;
            var appMap = mb.ship_app_map;
            if (appMap.ContainsKey(idx))
            {
                string n0 = mb.GetLangByTag("promptProduceFinish");
                var pAppData = appMap[idx];
                string sName = WrapColor(mb.GetLangByTag(pAppData.szName));
                string n = string.Format(n0, sName);
                M3UIAck.GO_ack(n);
            }

            UpgradeData.SetOnChaLoadRst(TeDeal_onTEMakeshipListRst, true);
            ShipData.ReqShipList();
        }
    }
    static void TeDeal_onTEMakeshipListRst()
    {
        M3UIShipFactory.UpdateShipTe_now();
        M3UIShipFactory.UpdateWorkingIcon();

        // >>> 任务功能[1]
        M3UIMicro.StatsUpdateMicro_now(5);
        // <<< 任务功能[1]
        MissionData.StatsMissionHadDone_now();
    }
    /// <summary>
    /// A missing record is ignored.
    /// </summary>
    static void TeDeal_onTETech(ulong qwTEID, int d)
    {
        if (TechData.s_TechTeMap.ContainsKey(qwTEID))
        {
            TETech pData = TechData.s_TechTeMap[qwTEID];
            TechData.s_TechTeMap.Remove(qwTEID);
            // A tech researched for the first time is not in s_TechMap yet, and is added.
            if (!TechData.s_TechMap.ContainsKey(pData.nTechID2))
            {
                TechData.s_TechMap[pData.nTechID2] = new TechSCard(pData.nTechID2, 0);
            }
            // The card is written back after the level is set; were TechSCard a value type,
            // editing only the local copy would leave the map unchanged.
            TechSCard pDataEx = TechData.s_TechMap[pData.nTechID2];
            pDataEx.nLevel = pData.byLevel3;
            TechData.s_TechMap[pData.nTechID2] = pDataEx;
            int idx = pData.nTechID2;

            // When TECH_StatsShip holds for this tech, the ship-list request is queued and fires
            // only after the tech list reply, in TeDeal_onTETechListRst.
            if (M3CC_TECH.TECH_StatsShip(idx))
            {
                EventDelegate.Add(TECH_onAckTETechRst, ShipData.ReqShipList, true);
            }

            var appMap = mb.tech_app_map;
            if (appMap.ContainsKey(idx))
            {
                string n0 = mb.GetLangByTag("promptResearchFinish");
                var pAppData = appMap[idx];
                string sName = WrapColor(mb.GetLangByTag(pAppData.szName));
                string n = string.Format(n0, sName);
                M3UIAck.GO_ack(n);
            }

            UpgradeData.SetOnChaLoadRst(TeDeal_onTETechListRst, true);
            TechData.ReqTETechList();
        }
    }
    static void TeDeal_onTETechListRst()
    {
        M3UITechCenter.UpdateTechTe_now();
        M3UITechCenter.UpdateWorkingIcon();

        // >>> 任务功能[1]
        const int k_micro_ResearchStatus = 4;
        M3UIMicro.StatsUpdateMicro_now(k_micro_ResearchStatus);
        // <<< 任务功能[1]
        MissionData.StatsMissionHadDone_now();
        // Queued delegates run last, after the tech UI and mission refresh.
        if (EventDelegate.IsValid(TECH_onAckTETechRst)) EventDelegate.Execute(TECH_onAckTETechRst);
    }
    /// <summary>
    /// Picks the mail list to request from byMailType1: 10 and 11 request their own type, 8 and 9
    /// request 5, and 1, 2, 4, 6, 7, 12, 13, 14 and 30 request 99. Any other type requests nothing.
    /// The third argument is always k_dealte_underattack.
    /// </summary>
    static void TeDeal_onTEMail(MailLootSCard newLoot)
    {
        if (newLoot.byMailType1 == k_dealte_underattack)
        {
            MailData.ReqGetMailList(newLoot.byMailType1, 0, k_dealte_underattack);
        }
        else if (newLoot.byMailType1 == 11)
        {
            MailData.ReqGetMailList(newLoot.byMailType1, 0, k_dealte_underattack);
        }
        else if (newLoot.byMailType1 == 8 || newLoot.byMailType1 == 9)
        {
            MailData.ReqGetMailList(5, 0, k_dealte_underattack);
        }
        else if (newLoot.byMailType1 == 1 || newLoot.byMailType1 == 30
            || newLoot.byMailType1 == 4)
        {
            // Loot is applied only when byCombatRst2 is 1; other results still refresh the list.
            if (newLoot.byCombatRst2 == 1)
            {
                MailData.SetLootToBundle(newLoot.LootBytes);
            }
            // this msg only receive when u are online
            MailData.ReqGetMailList(99, 0, k_dealte_underattack);
        }
        else if (newLoot.byMailType1 == 2)
        {
            // For type 2 the rob bytes are processed only when byCombatRst2 is 0.
            if (newLoot.byCombatRst2 == 0)
            {
                MailData.Print_SafeDeduct_onRob(newLoot.RobBytes);
            }
            // this msg only receive when u are online
            MailData.ReqGetMailList(99, 0, k_dealte_underattack);
        }
        else if (newLoot.byMailType1 == 6 || newLoot.byMailType1 == 7)
        {
            MailData.ReqGetMailList(99, 0, k_dealte_underattack);
        }
        else if (newLoot.byMailType1 == 13 || newLoot.byMailType1 == 14 || newLoot.byMailType1 == 12)
        {
            MailData.ReqGetMailList(99, 0, k_dealte_underattack);
        }
    }
    static void TeDeal_onTEChat()
    {
        // Both cached chat lists are emptied before the chat is requested again.
        ChatData.s_ChatList.Clear();
        ChatData.s_ChatTeam.Clear();
        ChatData.ReqGetChat();
    }
    /// <summary>
    /// Wraps text in an NGUI color tag; [-] closes it and restores the previous color.
    /// </summary>
    static string WrapColor(string n)
    {
        return string.Format("[77D966]{0}[-]", n);
    }
    static void TeDeal_onTERefit(ulong qwTEID, int d)
    {
        if (RefitData.s_RefitTeMap.ContainsKey(qwTEID))
        {
            TERefit pData = RefitData.s_RefitTeMap[qwTEID];
            RefitData.s_RefitTeMap.Remove(qwTEID);

            int idx = pData.wShipID2;
            // nz is sampled before SetMadeShipCount changes the count, so it reflects the state
            // before these ships are added; when true, the ship list is requested besides the
            // refit list.
            bool nz = ShipData.CheckShipPower_zero(idx);
            ShipData.SetMadeShipCount(idx, pData.wNum3, true);

            var appMap = mb.ship_app_map;
            if (appMap.ContainsKey(idx))
            {
                var pAppData = appMap[idx];
                string n0 = mb.GetLangByTag("promptProduceFinish");
                string sName = WrapColor(mb.GetLangByTag(pAppData.szName));
                string n = string.Format(n0, sName);
                M3UIAck.GO_ack(n);
            }

            // create new ship to idle bases
            M3Cityland.UpdateShipCount_now(idx);

            M3CC_SHIP_DEFIND.SafetyRefreshReal();
            // Registered before ReqRefitList so that request's reply runs it.
            UpgradeData.SetOnChaLoadRst(TeDeal_onTERefitListRst, true);
            RefitData.ReqRefitList();
            if (nz) ShipData.ReqShipList();
        }
    }
    static void TeDeal_onTERefitListRst()
    {
        M3UIRefitFactory.UpdateRefitTe_now();
        M3UIRefitFactory.UpdateWorkingIcon();
        MissionData.StatsMissionHadDone_now();
    }
    /// <summary>
    /// Same sequence as the refit handler, against BoostData and its own list callback.
    /// </summary>
    static void TeDeal_onTEBoost(ulong qwTEID, int d)
    {
        if (BoostData.s_TEBoostMap.ContainsKey(qwTEID))
        {
            TEBoost pData = BoostData.s_TEBoostMap[qwTEID];
            BoostData.s_TEBoostMap.Remove(qwTEID);

            int idx = pData.wShipID2;
            bool nz = ShipData.CheckShipPower_zero(idx);
            ShipData.SetMadeShipCount(idx, pData.wNum3, true);

            var appMap = mb.ship_app_map;
            if (appMap.ContainsKey(idx))
            {
                var pAppData = appMap[idx];
                string n0 = mb.GetLangByTag("promptProduceFinish");
                string sName = WrapColor(mb.GetLangByTag(pAppData.szName));
                string n = string.Format(n0, sName);
                M3UIAck.GO_ack(n);
            }

            // create new ship to idle bases
            M3Cityland.UpdateShipCount_now(idx);

            M3CC_SHIP_DEFIND.SafetyRefreshReal();
            UpgradeData.SetOnChaLoadRst(TeDeal_onTEBoostListRst, true);
            BoostData.ReqTEBoostList();
            if (nz) ShipData.ReqShipList();
        }
    }
    static void TeDeal_onTEBoostListRst()
    {
        M3UIBoostFactory.UpdateBoostTe_now();
        M3UIBoostFactory.UpdateWorkingIcon();
        MissionData.StatsMissionHadDone_now();
    }
    /// <summary>
    /// Same sequence for MechSData; it arrives through its own branch in AckTeDealRst, so
    /// TryUpdateDailies_now is not run, and its list callback does not recount missions.
    /// </summary>
    static void TeDeal_onTEMech(ulong qwTEID, int d)
    {
        if (MechSData.s_TEMechSMap.ContainsKey(qwTEID))
        {
            TEMech pData = MechSData.s_TEMechSMap[qwTEID];
            MechSData.s_TEMechSMap.Remove(qwTEID);

            int idx = pData.wShipID2;
            bool nz = ShipData.CheckShipPower_zero(idx);
            ShipData.SetMadeShipCount(idx, pData.wNum3, true);

            var appMap = mb.ship_app_map;
            if (appMap.ContainsKey(idx))
            {
                var pAppData = appMap[idx];
                string n0 = mb.GetLangByTag("promptProduceFinish");
                string sName = WrapColor(mb.GetLangByTag(pAppData.szName));
                string n = string.Format(n0, sName);
                M3UIAck.GO_ack(n);
            }

            // create new ship to idle bases
            M3Cityland.UpdateShipCount_now(idx);

            M3CC_SHIP_DEFIND.SafetyRefreshReal();
            UpgradeData.SetOnChaLoadRst(TeDeal_onTEMechListRst, true);
            MechSData.ReqTEMechList();
            if (nz) ShipData.ReqShipList();
        }
    }
    static void TeDeal_onTEMechListRst()
    {
        M3UIMechFactory.UpdateMechTe_now();
        M3UIMechFactory.UpdateWorkingIcon();
    }
    /// <summary>
    /// Applies byNum3 of nItemID2 through SetPropCount_deduct, prompts, and requests the item list
    /// with TeDeal_onTEMadeItemListRst registered first.
    /// </summary>
    static void TeDeal_onTEMadeItem(ulong qwTEID, int d)
    {
        if (PropData.s_ItemTeMap.ContainsKey(qwTEID))
        {
            TEMadeItem pData = PropData.s_ItemTeMap[qwTEID];
            PropData.s_ItemTeMap.Remove(qwTEID);

            int idx = pData.nItemID2;
            PropData.SetPropCount_deduct(idx, pData.byNum3, false);

            var appMap = mb.item_app_map;
            if (appMap.ContainsKey(idx))
            {
                var pAppData = appMap[idx];
                string n0 = mb.GetLangByTag("promptProduceFinish");
                string sName = WrapColor(mb.GetLangByTag(pAppData.szName));
                string n = string.Format(n0, sName);
                M3UIAck.GO_ack(n);
            }

            UpgradeData.SetOnChaLoadRst(TeDeal_onTEMadeItemListRst, true);
            PropData.ReqItemList();
        }
    }
    static void TeDeal_onTEMadeItemListRst()
    {
        M3UIWorkshop.UpdatePropTe_now();
        M3UIWorkshop.UpdateWorkingIcon();
        M3UIProps.StatsUpdatePropCount();
        
        // >>> 任务功能[1]
        const int k_micro_Workshop = 3;
        M3UIMicro.StatsUpdateMicro_now(k_micro_Workshop);
        // >>> 任务功能[1]
    }
    //--------------------英雄系统------------------------
    static void TeDeal_onTEHero()
    {
        // The callback is set before the request so the hero reply makes M3UICaptain recheck hero
        // status.
        HeroSData.SetOnAckHeroGotRst(COMBAT_onAckGetHeroRst);
        HeroSData.ReqGetHero();
    }
    static void COMBAT_onAckGetHeroRst()
    {
        M3UICaptain.ForceCheckHeroStatus();
    }
    //-------------------------------------------------------
    static void CheckGotCombatShipDelayCall()
    {
        if (M3GameTe.isTimerNull())
        {
            UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
            ShipData.ReqCombatShipList();
        }
        else
        {
            te_t delayTe=null;
            float t = xd_gameware.GetCmndef(122, 300f)*0.001f;
            M3GameTe.AddTe(DELAYCALL_ReqCombatShipList,t,ref delayTe,0);
        }

    }
    /// <summary>
    /// Chosen by combat type and by which pending map holds qwTEID. Types 2, 5 and 6 return at once
    /// and type 11 skips the maps. Otherwise the maps are tried in order: s_TeCombatAMap, assist,
    /// horde build, s_TeCombatDMap, king war. A status of 3 (6 for assist) removes the record and
    /// reloads ships and heroes; other statuses reload combat ships or the combat list. Without a
    /// record, types 4, 7, 9, 12 and 13 still reload combat ships and heroes; other types do
    /// nothing.
    /// </summary>
    static void TeDeal_onTECombatA(ulong qwTEID,int byCombatType)
    {
        if (byCombatType == 5 ||
            byCombatType == 2 ||
            byCombatType == 6)
        {
            return;
        }
        var pTECombatAMap = CombatData.s_TeCombatAMap;
        if (byCombatType == 11)
        {
			//关于空袭国战遗留的部分代码
            UpgradeData.SetOnChaLoadRst(AIRSTRIKE_onAckShipLoadRst, true);
            ShipData.ReqCombatShipList();
        }
        else if (pTECombatAMap.ContainsKey(qwTEID))
        {
            TECombatASCard pData = pTECombatAMap[qwTEID];
            if (pData.byStatus6 == 3)
            {
                pTECombatAMap.Remove(qwTEID);
                string n = mb.GetLangByTag("promptFleetBackHome");
                M3UIAck.GO_ack(n, null);
                M3UIDefended.UpdateTECombat_now();
                UpgradeData.SetOnChaLoadRst(COMBAT_onAckShipLoadRst, true);
                ShipData.ReqShipList();
                HeroSData.ReqGetHero();
            }
            else if (pData.byStatus6 == 1)
            {
                // Status 1 with types 1, 3, 4 or 10 goes through the timer check and may be
                // delayed; other types request right away.
                if (byCombatType == 4 ||
                    byCombatType == 3 ||
                    byCombatType == 1 ||
                    byCombatType == 10)
                {
                    CheckGotCombatShipDelayCall();
                }
                else
                {
                    UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
                    ShipData.ReqCombatShipList();
                }
            }
            else
            {
                UpgradeData.SetOnChaLoadRst(COMBAT_onAckTECombatLoadRst, true);
                CombatData.ReqTECombatList();
            }
        }
        else if (AssistData.CheckTEAssistAExists(byCombatType, qwTEID))
        {
            // The assist record is read and removed under the key GetTEAssistA_obj returns for
            // qwTEID.
            ulong k = AssistData.GetTEAssistA_obj(qwTEID);
            TEAssistSCard pData = AssistData.s_TEAssistAMap[k];
            if (pData.byStatus7 == 6)
            {
                AssistData.s_TEAssistAMap.Remove(k);
                M3UIDefended.UpdateTECombat_now();
                UpgradeData.SetOnChaLoadRst(COMBAT_onAckShipLoadRst, true);
                ShipData.ReqShipList();
                HeroSData.ReqGetHero();
            }
            else
            {
                UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
                ShipData.ReqCombatShipList();
            }
        }
        else if (FortressData.CheckTEHordeBuildExists(byCombatType, qwTEID))
        {
            var pTEHordeBuildMap = FortressData.s_TEHordeBuildMap;
            TEHordeBuildSCard pData = pTEHordeBuildMap[qwTEID];
            if (pData.byStatus6 == 3)
            {
                pTEHordeBuildMap.Remove(qwTEID);
                M3UIDefended.UpdateTECombat_now();
                UpgradeData.SetOnChaLoadRst(COMBAT_onAckShipLoadRst, true);
                ShipData.ReqShipList();
                HeroSData.ReqGetHero();
            }
            else
            {
                UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
                ShipData.ReqCombatShipList();
            }
        }
        else
        {
            var pTEKingWarSMap = KingsData.s_TEKingWarMap;
            var pTECombatD24Map = CombatData.s_TeCombatDMap;
            if (pTECombatD24Map.ContainsKey(qwTEID))
            {
                TECombatDSCard pData = pTECombatD24Map[qwTEID];
                // Status 1 reloads combat ships; any other status reloads the combat list with the
                // under-attack callback, and the record stays in the map here.
                if (pData.byStatus4 == 1)
                {
                    UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
                    ShipData.ReqCombatShipList();
                }
                else
                {
                    UpgradeData.SetOnChaLoadRst(COMBAT_onTEUnderAttackLoadRst, true);
                    CombatData.ReqTECombatList();
                }
            }
            else if (pTEKingWarSMap.ContainsKey(qwTEID))
            {
                TEKingWarSCard pData = pTEKingWarSMap[qwTEID];
                if (pData.byStatus6 == 3)
                {
                    pTEKingWarSMap.Remove(qwTEID);
                    M3UIDefended.UpdateTECombat_now();
                    UpgradeData.SetOnChaLoadRst(COMBAT_onAckShipLoadRst, true);
                    ShipData.ReqShipList();
                    HeroSData.ReqGetHero();
                }
                else if (pData.byStatus6 == 1)//要塞
                {
                    CheckGotCombatShipDelayCall();
                }
                else
                {
                    UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
                    ShipData.ReqCombatShipList();
                }
            }
            else
            {
                bool k = byCombatType == 4 ||
                    byCombatType == 7 ||
                    byCombatType == 9 ||
                    byCombatType == 12 ||
                    byCombatType == 13;

                if (k)
                {
                    UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
                    ShipData.ReqCombatShipList();
                    HeroSData.ReqGetHero();
                }
            }
        }
    }
    /// <summary>
    /// The int argument is not read; it matches the callback shape AddTe takes.
    /// </summary>
    static void DELAYCALL_ReqCombatShipList(int d)
    {
        UpgradeData.SetOnChaLoadRst(COMBAT_onAckCombatShipLoadRst, true);
        ShipData.ReqCombatShipList();
    }
    static void COMBAT_onAckTECombatLoadRst()
    {
        M3UIDefended.UpdateTECombat_now();
        M3UIEnemys.UpdateTECombat_now();
        M3UIAssist.UpdateTEAssist_now();
        M3GameTe.ToStatsMicro_Tips();
        M3UIWorld.StatsMarchUnpack_now();
        MissionData.StatsMissionHadDone_now();
    }
    /// <summary>
    /// Runs only for combat type 11: refreshes tips and the defended view and updates the broken
    /// mark.
    /// </summary>
    static void AIRSTRIKE_onAckShipLoadRst()
    {
        M3GameTe.ToStatsMicro_Tips();
        M3UIDefended.UpdateTECombat_now();
        int i = M3CC_SHIP_AP.GetBrokenNum();
        M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_broken, i > 0);
        M3UIDefended.StatsUpdateBroken_now();
    }
    /// <summary>
    /// The broken mark gets true when GetBrokenNum is above 0 and false at 0.
    /// </summary>
    static void COMBAT_onAckShipLoadRst()
    {
        M3Cityland.StatsShipCount_now();
        M3GameTe.ToStatsMicro_Tips();
        MissionData.StatsMissionHadDone_now();
        M3UIWorld.StatsMarchUnpack_now();
        int i = M3CC_SHIP_AP.GetBrokenNum();
        M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_broken, i > 0);
        M3UIDefended.StatsUpdateBroken_now();
    }
    /// <summary>
    /// Combat views refresh first, then COMBAT_onAckShipLoadRst updates ship counts and the broken
    /// mark.
    /// </summary>
    static void COMBAT_onAckCombatShipLoadRst()
    {
        M3UIEnemys.UpdateTECombat_now();
        M3UIScoutAssist.DestroyFrameCall();
        M3UIAssist.UpdateTEAssist_now();
        M3UIDefended.UpdateTECombat_now();
        COMBAT_onAckShipLoadRst();
    }
    /// <summary>
    /// No record ID is looked up here; the whole combat list is reloaded.
    /// </summary>
    static void TeDeal_onTEUnderAttack()
    {
        UpgradeData.SetOnChaLoadRst(COMBAT_onTEUnderAttackLoadRst, true);
        CombatData.ReqTECombatList();
    }
    static void COMBAT_onTEUnderAttackLoadRst()
    {
        M3UIDefended.UpdateTECombat_now();
        M3UIEnemys.UpdateTECombat_now();
        MissionData.StatsMissionHadDone_now();
        M3UIWorld.StatsMarchUnpack_now();
        M3GameTe.ToStatsMicro_Tips();
    }
    static void TeDeal_onTEAssist()
    {
        UpgradeData.SetOnChaLoadRst(COMBAT_onTEAssistLoadRst, true);
        // Reloads combat ships; the reply refreshes assist views and the broken mark.
        ShipData.ReqCombatShipList();
    }
    static void COMBAT_onTEAssistLoadRst()
    {
        M3UIDefended.UpdateTECombat_now();
        M3UIScoutAssist.DestroyFrameCall();
        M3UIAssist.UpdateTEAssist_now();
        M3UIWorld.StatsMarchUnpack_now();
        M3GameTe.ToStatsMicro_Tips();
        int i = M3CC_SHIP_AP.GetBrokenNum();
        M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_broken, i > 0);
        M3UIDefended.StatsUpdateBroken_now();
    }
}
