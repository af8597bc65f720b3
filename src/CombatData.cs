/*
 * Keeps the client-side A and D combat lists, sends combat-start requests, handles their replies,
 * and defines types for combat steps, fleet state and a dodge/crit/hit roll table. To start a
 * combat, a screen fills M3CC_COMBAT, may set onAckStartCombatRst, and calls ReqStartCombat or
 * ReqStartCombatCostGem. Each request records CombatCostGem, which AckStartCombatRst later reads
 * before it consumes items, charges gems, fires the callback and clears it. The two static maps
 * are rebuilt from a character-load reply by the two AckChaLoadRst_ parsers, and each returns the
 * offset after its slice so the calls can be chained. SetTECombatA adds or replaces one A entry
 * locally, and timeouts in both maps are stored as absolute times.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CombatData : MonoBehaviour
{
    /// <summary>
    /// M3CC_COMBAT.CombatType values, as the screens that start a combat set them: a player's base,
    /// a story stage, a resource tile, the alliance challenge, reinforcing an ally, the world boss,
    /// a kingdom-war building, a wild mech, an alliance building, gathering at an alliance resource
    /// building. The number in a name is not always its value.
    /// </summary>
    public enum EM_COMBAT_TYPE
    {
        EM_COMBAT_DEMAND1 = 1,
        EM_COMBAT_GAMELVL2 = 2,
        EM_COMBAT_WARBUILD3 = 3,
        EM_ENDLESSGROUPS_6 = 6,
        EM_MEMBER_ASLIMIT = 7,
        EM_FORMULACLEAN_8 = 8,
        EM_COMBAT_NGODCAMP2 = 9,
        EM_COMBAT_WARGODCAMP10 = 10,
        /// <summary>
        /// Values 4, 5 and 11 have no member, so casting those values from CombatType gives an
        /// unnamed enum value rather than failing.
        /// </summary>
        EM_COMBAT_WARHORDE7 = 12,
        EM_COMBAT_WARBUILDYIELD9 = 13,
    }

    /// <summary>
    /// Called with the TE id, the server's combat id and the reply's timeout, in that order, from a
    /// successful AckStartCombatRst.
    /// </summary>
    public delegate void F_onAckStartCombatRst(ulong qwTEID, ulong qwCombatID, int ms);

    /// <summary>
    /// Both maps are keyed by the entry's qwID1, so an id appears at most once. They are cleared
    /// and rebuilt by the AckChaLoadRst_ parsers, while SetTECombatA updates the A map in place.
    /// </summary>
    public static Dictionary<ulong, TECombatASCard> s_TeCombatAMap = new Dictionary<ulong, TECombatASCard>();
    public static Dictionary<ulong, TECombatDSCard> s_TeCombatDMap = new Dictionary<ulong, TECombatDSCard>();

    /// <summary>
    /// A one-shot hook: AckStartCombatRst clears it after every reply, success or error, so a
    /// screen must set it again before each start request.
    /// </summary>
    public static F_onAckStartCombatRst onAckStartCombatRst = null;
    /// <summary>
    /// Written by both start requests and read by the reply, so the gem charge in AckStartCombatRst
    /// follows whichever request was sent last.
    /// </summary>
    public static bool CombatCostGem = false;

    /// <summary>
    /// The command code in byCmd1 is also registered with M3UIWaiting, so the waiting state for
    /// command 1 stays open until that reply is handled.
    /// </summary>
    public static void ReqTECombatList()
    {
        cts_char_load_t cmd;
        cmd.byCmd1 = 1;
        cmd.qwCharID2 = ChaID.qwCharID;
        cmd.byMode3 = 5;
        M3UIWaiting.AddWaitingCmd(1);
        net.Send<cts_char_load_t>(cmd);
    }

    /// <summary>
    /// Sums only the assist and kingdom-war maps; the own combat map and the horde-building map are
    /// not counted here.
    /// </summary>
    public static int GetPvpTE_num()
    {
        int num;
        int num2 = AssistData.s_TEAssistAMap.Count;
        int num3 = KingsData.s_TEKingWarMap.Count;

        num = (num2 + num3);
        return num;
    }

    /// <summary>
    /// Counts entries in four maps but leaves out at most one march, the first whose combat id
    /// equals ChaID.sData.qwCombatID123. The search stops as soon as one map yields a match.
    /// Example: two combat entries, one matching assist entry and nothing else gives 2 + (1 - 1) =
    /// 2.
    /// </summary>
    public static int GetMarchTE_num()
    {
        int num;
        int num2 = s_TeCombatAMap.Count;
        int num3 = AssistData.s_TEAssistAMap.Count;
        int num4 = KingsData.s_TEKingWarMap.Count;
        int num5 = FortressData.s_TEHordeBuildMap.Count;
        bool flag = false;
        foreach (KeyValuePair<ulong, TECombatASCard> current in s_TeCombatAMap)
        {
            TECombatASCard value = current.Value;
            if (value.qwCombatID10 == ChaID.sData.qwCombatID123)
            {
                flag = true;
                // A match means the map holds at least one entry, so Max only keeps the count from
                // dropping below zero.
                num2 = Mathf.Max(0, num2 - 1);
                break;
            }
        }
        if (!flag)
        {
            foreach (KeyValuePair<ulong, TEAssistSCard> current2 in AssistData.s_TEAssistAMap)
            {
                TEAssistSCard value2 = current2.Value;
                if (value2.qwCombatID == ChaID.sData.qwCombatID123)
                {
                    flag = true;
                    num3 = Mathf.Max(0, num3 - 1);
                    break;
                }
            }
        }
        if (!flag)
        {
            foreach (KeyValuePair<ulong, TEKingWarSCard> current3 in KingsData.s_TEKingWarMap)
            {
                TEKingWarSCard value3 = current3.Value;
                if (value3.qwCombatID3 == ChaID.sData.qwCombatID123)
                {
                    flag = true;
                    num4 = Mathf.Max(0, num4 - 1);
                    break;
                }
            }
        }
        if (!flag)
        {
            foreach (KeyValuePair<ulong, TEHordeBuildSCard> current4 in FortressData.s_TEHordeBuildMap)
            {
                TEHordeBuildSCard value4 = current4.Value;
                if (value4.qwCombatID3 == ChaID.sData.qwCombatID123)
                {
                    flag = true;
                    num5 = Mathf.Max(0, num5 - 1);
                    break;
                }
            }
        }
        num = num2 + num3 + num4 + num5;
        return num;
    }

    /// <summary>
    /// The packet is the start struct followed by the first ssize bytes of warshipdata. ssize must
    /// not exceed warshipdata.Length, or Array.Copy throws before anything is sent.
    /// </summary>
    public static void ReqStartCombat(int captiveHero, int deckDestroy, int nHeroID, byte[] warshipdata, int ssize)
    {
        cts_combat_start_t cmd;
        cmd.byCmd1 = 101;
        // Position and item ids are truncated to ushort and the type to byte, so values outside
        // those ranges wrap when sent.
        cmd.byCombatType2 = (byte)M3CC_COMBAT.CombatType;
        cmd.qwObjID3 = M3CC_COMBAT.qwObjID;
        cmd.wPosX4 = (ushort)M3CC_COMBAT.PosX;
        cmd.wPosY5 = (ushort)M3CC_COMBAT.PosY;
        cmd.byFarm6 = M3CC_COMBAT.byFarm;
        cmd.w1UseItem7 = (ushort)M3CC_COMBAT.wUseItem1;
        cmd.w2UseItem8 = (ushort)M3CC_COMBAT.wUseItem2;
        cmd.nHeroID9 = nHeroID;
        cmd.byDeck10 = (byte)deckDestroy;
        cmd.byGem11 = 0;
        cmd.byCaptive12 = (byte)captiveHero;

        // byGem11 is fixed at 0 here, so this always clears the flag; the gem variant below sets
        // it.
        CombatCostGem = (cmd.byGem11 == 1);

        byte[] head = xd_pack.StructToByte<cts_combat_start_t>(cmd);
        byte[] data = new byte[head.Length + ssize];
        Array.Copy(head, 0, data, 0, head.Length);
        Array.Copy(warshipdata, 0, data, head.Length, ssize);

        // Registers the same code as byCmd1 so the waiting state lasts until the start reply is
        // handled.
        M3UIWaiting.AddWaitingCmd(101);
        net.Send(ref data);
    }

    /// <summary>
    /// Builds the same packet as ReqStartCombat, except that byGem11 is 1, which makes
    /// AckStartCombatRst charge gems on success.
    /// </summary>
    public static void ReqStartCombatCostGem(int captiveHero, int deckDestroy, int nHeroID, byte[] warshipdata, int ssize)
    {
        cts_combat_start_t cmd;
        cmd.byCmd1 = 101;
        cmd.byCombatType2 = (byte)M3CC_COMBAT.CombatType;
        cmd.qwObjID3 = M3CC_COMBAT.qwObjID;
        cmd.wPosX4 = (ushort)M3CC_COMBAT.PosX;
        cmd.wPosY5 = (ushort)M3CC_COMBAT.PosY;
        cmd.byFarm6 = M3CC_COMBAT.byFarm;
        cmd.w1UseItem7 = (ushort)M3CC_COMBAT.wUseItem1;
        cmd.w2UseItem8 = (ushort)M3CC_COMBAT.wUseItem2;
        cmd.nHeroID9 = nHeroID;
        cmd.byDeck10 = (byte)deckDestroy;
        cmd.byGem11 = 1;
        cmd.byCaptive12 = (byte)captiveHero;

        CombatCostGem = (cmd.byGem11 == 1);

        byte[] head = xd_pack.StructToByte<cts_combat_start_t>(cmd);
        byte[] data = new byte[head.Length + ssize];
        Array.Copy(head, 0, data, 0, head.Length);
        Array.Copy(warshipdata, 0, data, head.Length, ssize);

        M3UIWaiting.AddWaitingCmd(101);
        net.Send(ref data);

    }

    /// <summary>
    /// Checks both item slots independently, so two equal item ids that are both found are each
    /// deducted once, giving two deductions. The bundle UI is forced to refresh only if at least
    /// one deduction happened.
    /// </summary>
    static void AckStartCombatRst_CheckProp()
    {
        int[] tmpArr = new int[] { M3CC_COMBAT.wUseItem1, M3CC_COMBAT.wUseItem2 };
        bool removed = false;
        for (int i = 0; i < 2; i++)
        {
            if (mb.item_map.ContainsKey(tmpArr[i]))
            {
                removed = true;
                // 这里有可能deduct后再ack回来, 类似于刷新了BackLogProps
                PropData.SetPropCount_deduct(tmpArr[i], 1, true);
            }
        }

        if (removed)
        {
            M3UIProps.ForceUpdateBundleRst();
        }
    }

    public static void AckStartCombatRst(byte[] data)
    {
        // Parsing starts at offset 1, skipping the first byte of the reply.
        stc_combat_start_rst_t ack = xd_pack.ByteToStruct<stc_combat_start_rst_t>(data, 1);

        // Only a zero result changes local state: energy for combat type 2, item counts, the gem
        // charge and the callback. Each non-zero result only shows a localized message.
        if (ack.byRst2 == 0)
        {
            if (M3CC_COMBAT.CombatType == 2)
            {
                M3GameTe.Deduct_energy(1);
            }
            AckStartCombatRst_CheckProp();

            if (CombatCostGem)
            {
                // Stores the new combat id as the character's current one only on the gem path;
                // GetMarchTE_num uses this id to leave one march out of its count.
                ChaID.sData.qwCombatID123 = ack.qwCombatID5;

                // The gem price is computed by xd_gameware.GetCmndef from 119 with 100f and
                // truncated to int before it is deducted.
                int gems_cost = (int)xd_gameware.GetCmndef(119, 100f);
                M3GameTe.Deduct_buyxx(gems_cost);
            }

            if (onAckStartCombatRst != null)
            {
                // The timeout passed here becomes the ms argument, which SetTECombatA turns into
                // an absolute timeout.
                onAckStartCombatRst(ack.qwTEID3, ack.qwCombatID5, ack.nTimeout4);
            }
        }
        else if (ack.byRst2 == -2)
        {
            string tips = mb.GetLangByTag("player can not fight youself");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -24)
        {
            string tips = mb.GetLangByTag("arena_battle_time_too_short");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -3)
        {
            string tips = mb.GetLangByTag("needFleet");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -6)
        {
            string tips = mb.GetLangByTag("energy is 0");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -43)
        {
            string tips = mb.GetLangByTag("no enough gems");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -22)
        {
            string tips = mb.GetLangByTag("player is not in arena");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -21)
        {
            string tips = mb.GetLangByTag("you are not in arena");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -23)
        {
            string tips = mb.GetLangByTag("no_arena_battle_count");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -25)
        {
            string tips = mb.GetLangByTag("Not_have_Alliance");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -26)
        {
            string tips = mb.GetLangByTag("today boss fight max");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -27)
        {
            string tips = mb.GetLangByTag("sid fail");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -7)
        {
            string tips = mb.GetLangByTag("player have noFightBuff attack");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -8)
        {
            string tips = mb.GetLangByTag("fight deque is full");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -10)
        {
            string tips = mb.GetLangByTag("not enough ship");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -11)
        {
            string tips = mb.GetLangByTag("you can not fight the sid");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -9)
        {
            string tips = mb.GetLangByTag("heroIsBusy");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -29)
        {
            string tips = mb.GetLangByTag("not same alliance");
            M3UIAck.GO_ack(tips);
        }
        else if(ack.byRst2 == -32)
        {
            string tips = mb.GetLangByTag("assist_obj_limit");
            M3UIAck.GO_ack(tips);
        }
        else if(ack.byRst2 == -31)
        {
            string tips = mb.GetLangByTag("assist_self_limit");
            M3UIAck.GO_ack(tips);
        }
        else if(ack.byRst2 == -30)
        {
            string tips = mb.GetLangByTag("obj_already_assist");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -42)
        {
            string tips = mb.GetLangByTag("world_boss_cd");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -41)
        {
            string tips = mb.GetLangByTag("world_boss_invalid");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -52)
        {
            string tips = mb.GetLangByTag("capital_had_been_protect");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -5)
        {
            string tips = mb.GetLangByTag("defense_no_exists");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -44)
        {
            string tips = mb.GetLangByTag("hordebuild_invalid");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -45)
        {
            string tips = mb.GetLangByTag("hordebuild_can_not_destroy");
            M3UIAck.GO_ack(tips);
        }
        else if (ack.byRst2 == -49)
        {
            string pstr = mb.GetLangByTag("oneminetroop");

            M3UIAck.GO_ack(pstr);
        }
        else
        {
            // Any code not listed above shows the generic text followed by the raw code, for
            // example "text, -99", so unmapped results can still be told apart.
            string tips = mb.GetLangByTag("unknown_error");
            string str = string.Format("{0}, {1}", tips, ack.byRst2);
            M3UIAck.GO_ack(str);
        }
        // Runs after every branch, so the callback can fire at most once for each registration.
        onAckStartCombatRst = null;
        M3Debuger.Log("stc_combat_start_rst_t:{0}", GCBetter.X_SByteToString(ack.byRst2));
    }

    /// <summary>
    /// Copies the target position and level from M3CC_COMBAT and the first six ships of
    /// M3CC_SHIP_DEFIND.s_STShipList, so those must still describe this combat when the call is
    /// made. Example: ms 30000 at current time 1000 gives nCostTime8 30000 and nTimeout7 31000.
    /// </summary>
    public static void SetTECombatA(ulong qwTEID, ulong qwCombatID, string name, int state, int ms)
    {
        TECombatASCard card = new TECombatASCard();
        card.qwID1 = qwTEID;
        card.qwCombatID10 = qwCombatID;
        card.szCharName3 = name;
        card.nCostTime8 = ms;
        card.byLevel9 = M3CC_COMBAT.byLevel;
        card.nTimeout7 = ms + xd_gameware.GetCurTime();
        card.wPosX4 = M3CC_COMBAT.PosX;
        card.wPosY5 = M3CC_COMBAT.PosY;
        card.byStatus6 = state;
        // Stays empty unless the combat hero is found in HeroSData.s_HeroDevSMap.
        card.heroData = new int[] { };

        // Exactly six ship slots are read, so s_STShipList must hold at least six entries or the
        // indexer throws.
        card.TEShip = new TECombatAShip[6];
        for (int i = 0; i < 6; i++)
        {
            STShip s = M3CC_SHIP_DEFIND.s_STShipList[i];
            card.TEShip[i].wShipID1 = s.wShipID1;
            card.TEShip[i].wNum2 = s.wNum2;
        }

        card.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref card.TEShip);

        int ses_heroid = M3CC_SHIP_DEFIND.s_CombatHeroID;
        if (HeroSData.s_HeroDevSMap.ContainsKey(ses_heroid))
        {
            HeroDevSCard hero = HeroSData.s_HeroDevSMap[ses_heroid];
            // Layout: index 0 is the hero id and indexes 1 to 6 are the item ids from pro[1] to
            // pro[6]; pro[0] is not read.
            card.heroData = new int[7];
            card.heroData[0] = hero.nHeroID;

            for (int i = 1; i < 7; i++)
            {
                card.heroData[i] = hero.pro[i].nItemID3;
            }
        }

        // An existing entry with the same TE id is replaced, not duplicated.
        if (s_TeCombatAMap.ContainsKey(qwTEID))
        {
            s_TeCombatAMap[qwTEID] = card;
        }
        else
        {
            s_TeCombatAMap.Add(qwTEID, card);
        }
    }

    /// <summary>
    /// Returns the id of the entry with the smallest timeout, that is the one that ends first. An
    /// empty map gives 0, ties keep the first entry found, and an entry whose timeout equals
    /// int.MaxValue is never picked.
    /// </summary>
    public static void GetCombatTeA(out ulong qwTEID)
    {
        qwTEID = 0uL;
        int num = 2147483647;
        foreach (KeyValuePair<ulong, TECombatASCard> current in s_TeCombatAMap)
        {
            TECombatASCard value = current.Value;
            if (value.nTimeout7 < num)
            {
                num = value.nTimeout7;
                qwTEID = value.qwID1;
            }
        }
    }

    /// <summary>
    /// Same earliest-timeout search as GetCombatTeA, applied to the D map.
    /// </summary>
    public static void GetCombatTeD(out ulong qwTEID)
    {
        qwTEID = 0uL;
        int num = 2147483647;
        foreach (KeyValuePair<ulong, TECombatDSCard> current in s_TeCombatDMap)
        {
            TECombatDSCard value = current.Value;
            if (value.nTimeout5 < num)
            {
                num = value.nTimeout5;
                qwTEID = value.qwID1;
            }
        }
    }
    //交战A
    public static int GetCombatTeA_num()
    {
        return s_TeCombatAMap.Count;
    }

    /// <summary>
    /// Per record the buffer holds a TECombatA struct, six TECombatAShip structs, five 4-byte ints,
    /// one result byte, then byHeroDataSize11 bytes of hero text. The returned value is the offset
    /// just past the last record. Because the map is cleared first and filled with Add, a repeated
    /// qwID1 in one reply throws.
    /// </summary>
    public static int AckChaLoadRst_TECombatA_get(byte[] data, int byTECombatANum9, int n_offset, int now)
    {
        s_TeCombatAMap.Clear();
        int num = xd_gameware.getsize<TECombatAShip>();
        int num2 = xd_gameware.getsize<TECombatA>();
        for (int i = 0; i < byTECombatANum9; i++)
        {
            TECombatA tECombatA = xd_pack.ByteToStruct<TECombatA>(data, n_offset);
            TECombatASCard tECombatASCard = new TECombatASCard();
            tECombatASCard.qwID1 = tECombatA.qwID1;
            tECombatASCard.qwCombatID10 = tECombatA.qwCombatID10;
            tECombatASCard.szCharName3 = xd_gameware.BytesToStr(tECombatA.szCharName3);
            tECombatASCard.wPosX4 = tECombatA.wPosX4;
            tECombatASCard.wPosY5 = tECombatA.wPosY5;
            tECombatASCard.byStatus6 = tECombatA.byStatus6;
            tECombatASCard.nCostTime8 = (int)tECombatA.nTotalTime8;
            tECombatASCard.byLevel9 = tECombatA.byLevel9;
            // The wire value is a remaining time; adding now makes it comparable with the timeouts
            // written by SetTECombatA.
            tECombatASCard.nTimeout7 = (int)tECombatA.nTimeout7 + now;
            tECombatASCard.nTruckNum = 0;
            tECombatASCard.qwCombatID10 = tECombatA.qwCombatID10;
            tECombatASCard.heroData = new int[0];
            n_offset += num2;
            tECombatASCard.TEShip = xd_pack.ByteToStructArray<TECombatAShip>(data, n_offset, 6);
            n_offset += num * 6;
            // Fills RobsGold[1] to RobsGold[5] only; index 0 is not read from the buffer. A
            // record's fixed tail is therefore 5 * 4 + 1 = 21 bytes after the ships.
            for (int j = 1; j < 6; j++)
            {
                int num3 = BitConverter.ToInt32(data, n_offset);
                tECombatASCard.RobsGold[j] = num3;
                n_offset += 4;
            }
            tECombatASCard.byCombatRst = data[n_offset];
            n_offset++;
            if (tECombatA.byHeroDataSize11 > 0)
            {
                int num4 = (int)tECombatA.byHeroDataSize11;
                byte[] array = new byte[num4];
                Array.Copy(data, n_offset, array, 0, num4);
                string info = xd_gameware.BytesToStr(array);
                tECombatASCard.heroData = xd_gameware.load_int_dot(info);
            }
            // The offset advances by the declared size even when it is zero, keeping the next
            // record aligned.
            n_offset += (int)tECombatA.byHeroDataSize11;
            
            
            // A result of 0 discards the amounts just read, so only other results keep RobsGold
            // values.
            if (tECombatASCard.byCombatRst == 0)
            {
                Array.Clear(tECombatASCard.RobsGold, 0, tECombatASCard.RobsGold.Length);
            }
            // All three status branches compute the truck count from the parsed ships.
            if (tECombatASCard.byStatus6 == 1)
            {
                tECombatASCard.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref tECombatASCard.TEShip);
            }
            else
            {
                if (tECombatASCard.byStatus6 == 3)
                {
                    tECombatASCard.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref tECombatASCard.TEShip);

                }
                else
                {
                    tECombatASCard.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref tECombatASCard.TEShip);
                }
            }
            s_TeCombatAMap.Add(tECombatA.qwID1, tECombatASCard);
        }
        return n_offset;
    }

    /// <summary>
    /// Same record scheme as the A parser without the ship array: a TECombatD struct, five 4-byte
    /// ints and one result byte. It returns the offset after the last record and throws on a
    /// repeated qwID1.
    /// </summary>
    public static int AckChaLoadRst_TECombatD_get(byte[] data, int byTECombatDNum10, int n_offset, int now)
    {
        s_TeCombatDMap.Clear();
        int num = xd_gameware.getsize<TECombatD>();
        for (int i = 0; i < byTECombatDNum10; i++)
        {
            TECombatD tECombatD = xd_pack.ByteToStruct<TECombatD>(data, n_offset);
            TECombatDSCard tECombatDSCard = new TECombatDSCard();
            tECombatDSCard.qwID1 = tECombatD.qwID1;
            tECombatDSCard.qwCombatID10 = tECombatD.qwCombatID10;
            tECombatDSCard.szCharName3 = xd_gameware.BytesToStr(tECombatD.szCharName3);
            tECombatDSCard.byStatus4 = tECombatD.byStatus4;
            tECombatDSCard.nTimeout5 = (int)tECombatD.nTimeout5 + now;
            tECombatDSCard.nTotalTime6 = (int)tECombatD.nTotalTime6;
            tECombatDSCard.byLevel7 = tECombatD.byLevel7;
            tECombatDSCard.wPosX8 = tECombatD.wPosX8;
            tECombatDSCard.wPosY9 = tECombatD.wPosY9;
            n_offset += num;
            for (int j = 1; j < 6; j++)
            {
                int num2 = BitConverter.ToInt32(data, n_offset);
                tECombatDSCard.RobsCount10[j] = num2;
                n_offset += 4;
            }
            tECombatDSCard.byFightRst = data[n_offset];
            n_offset++;
            // A defence that held (a result other than 0) lost nothing, so its counts are cleared;
            // a lost one keeps them, and on the way back they are shown as losses.
            int num3 = tECombatDSCard.RobsCount10.Length;
            if (tECombatDSCard.byFightRst != 0)
            {
                Array.Clear(tECombatDSCard.RobsCount10, 0, num3);
            }
            // Status 3 with a lost fight negates slots 1 to 5, for example 100 becomes -100, while
            // slot 0 keeps its sign.
            if (tECombatDSCard.byStatus4 == 3 && tECombatDSCard.byFightRst == 0)
            {
                for (int k = 1; k < 6; k++)
                {
                    int num4 = tECombatDSCard.RobsCount10[k];
                    tECombatDSCard.RobsCount10[k] = -1 * num4;
                }
            }
            s_TeCombatDMap.Add(tECombatD.qwID1, tECombatDSCard);
        }
        return n_offset;
    }

}

/// <summary>
/// One step of a combat playback: the step kind in byBt, positions and counts for both sides, side
/// HP totals and the buff commands attached to that step.
/// </summary>
public class CombatCmd
{
    public enum bt
    {
        bt_a = 1,
        bt_d,
        bt_wait,
        bt_keng,
        bt_double,
        bt_HP,
        bt_prop_dmg,
        bt_ganrao,
        bt_prop_double,
        bt_buff_add,
        bt_buff_del,
        /// <summary>
        /// Value 12 has no member; the next member continues from 13.
        /// </summary>
        bt_buff_dmg = 13,     // 发炮
        bt_buff_status,  // buff状态切换(-1:关闭,第几个buff)
        bt_horde_cannon_dmg,
        bt_horde_cannon,
        bt_extra_dmg,
    }

    /// <summary>
    /// Holds a CombatCmd.bt value cast to byte, defaulting to bt_a (1).
    /// </summary>
    public byte byBt = (byte)CombatCmd.bt.bt_a;
    public byte byHand = (byte)0;
    public byte byHP = (byte)0;

    public byte byType = 0;
    public byte byPosA = (byte)0;
    public byte byPosD = (byte)0;   // destroy	

    public byte at = 0;
    public byte act = 0;
    public byte newround = 0;

    public int fini_val = 0;
    public int emit_num = 0;   // D方防守的数量
    public int wait_ms = 0;
    public int wPropID = 0;

    public int wNumA = 0;
    public int wNumD = 0;

    public int A_side_HP = 0;
    public int D_side_HP = 0;

    public List<BUFFCmd> uBuffs = new List<BUFFCmd>();
}


/// <summary>
/// Pairs a buff id with a step kind; byBt defaults to 1, the value of bt_a.
/// </summary>
public class BUFFCmd
{
    public int byBuffID = 0;
    public int byBt = 1;
}


public class CombatFleet
{
    public Combat d1 = new Combat();	// an empty slot (ship 0, no life) until a fleet stands in it
    public int nStatus = 0;
    public int nLifeInit = 0;
    public uint nAttackInit = 0;
    public sbyte byDmgPct = 0;	// 至少-50%，所以需要加到100
    public sbyte byAntiDmgPct = 0;	// 至少-50%，所以需要加到100
    public byte byBtHand = 0;
    public sbyte byExtra = 0;
    public List<CombatBuff> uBuffs = new List<CombatBuff>();
    public List<CombatBuff> uBuffs_Del = new List<CombatBuff>();
}


/// <summary>
/// Turns two chances into cumulative thresholds for dodge, crit and hit, then maps a roll onto
/// them. Call Clear, then Push the dodge chance and then the crit chance before calling Roll.
/// </summary>
public class AttackTable
{
    public const int k_at_dodge = 0;
    public const int k_at_crit = 1;
    public const int k_at_hit = 2;
    public const int k_at_maxnum = 3;

    int turn = 0;
    public float[] table = new float[k_at_maxnum];

    public void Clear()
    {
        Array.Clear(table, 0, k_at_maxnum);
        turn = 0;
    }

    /// <summary>
    /// Each push stores the running total, and after the second push the last slot is set to 1 so
    /// hit covers the rest. Example: Push(0.1) then Push(0.2) gives table = {0.1, 0.3, 1}.
    /// </summary>
    public void Push(float fval)
    {
        if (turn == 0)
        {
            table[turn] = fval;
        }
        else
        {
            table[turn] = table[turn - 1] + fval;
        }

        turn++;

        if (turn == (k_at_maxnum - 1))
        {
            table[turn] = 1;
        }
    }

    /// <summary>
    /// Returns the first slot whose threshold is at least fval. With {0.1, 0.3, 1}, a roll of 0.05
    /// gives 0 (dodge), 0.25 gives 1 (crit) and 0.9 gives 2 (hit). Any value above the last
    /// threshold, or above 0 after Clear, gives -1.
    /// </summary>
    public int Roll(float fval)
    {
        const int from = 0;
        for (int i = from, j = 3; i < j; i++)
        {
            if (table[i] >= fval)
            {
                return i;
            }
        }

        return -1;
    }
}
