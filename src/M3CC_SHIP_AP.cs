/*
 * Computes troop limits and attack-power estimates for ship types. RefreshCmd sets the base troop
 * value from the rank and command tables. RefreshCmd_hero, RefreshCmd_march and
 * RefreshCmd_overload total the bonuses from the items in a commander's six light slots, and the
 * capping, display and power methods read these statics later. Attack power is troops sent times
 * the ship's wPower4, where troops are limited both by what the player owns minus what is in use
 * and by the troop cap. GetMaxAP picks the best ship type, GetMAX_power finds the power row of the
 * strongest owned listed ship, and the aura, buff and skill getters are direct table lookups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 计算战舰的战力。
/// 计算有很多函式。M3CC_等
/// 当前计算战力的公式是：兵力（总士兵数量）乘以战舰的战斗力。
/// </summary>
public static class M3CC_SHIP_AP
{
    static int SArmy_Val = 0; //兵力等于领导力和军衔之和，总士兵数量
    static int SLevel_Val = 0; //军衔（等级）表下的兵力
    static int SLeader_Val = 0; //指挥官领导力所提供的士兵数量
    static int SHeroArmy_Val = 0; //当一个指挥员的武器与航母参战时，航母武器上的一个数值提供给指挥员的士兵数量
    static int SHeroOverload_Val = 0; //当一个指挥员的武器与航母参战时，航母武器上的一个数值提供给指挥员的机动力
    public static int SHeroMarch_UpVal = 0; //当一个指挥员的武器与航母参战时，航母武器上的一个数值提供给指挥员的士兵移动速度
    /// <summary>
    /// 当前兵力大于武器容量时，使兵力等于武器容量
    /// </summary>
    /// <param name="nVal">当前兵力</param>
    /// <returns></returns>
    public static int GetMAX_army(int nVal)
    {
        // The weapon bonus is present only after RefreshCmd_hero. Example: base 100, weapon 20 and
        // nVal 150 return 120.
        int lv = SArmy_Val + SHeroArmy_Val;
        return Mathf.Min(nVal, lv);
    }
    /// <summary>
    /// 返回解析后的领导力字符串，如10+20， 第一个为当前的士兵人数，第二个为领导力加成士兵数。
    /// </summary>
    /// <returns></returns>
    public static string GetLeaderShip()
    {
        string sTip = mb.GetLangByTag("leadership");
        // The [00FF00]...[-] pair is a color tag that paints the command share green.
        string sFormat = sTip + "{0}+[00FF00]{1}[-]";
        string sMsg = string.Format(sFormat, SLevel_Val, SLeader_Val);
        return sMsg;
    }
    /// <summary>
    /// 返回解析后的包含武器提供的领导力字符串 ，如10+20+30，第一个为当前的士兵人数，第二个为领导力加成士兵数, 第三个为和武器相关的士兵数。
    /// </summary>
    /// <returns></returns>
    public static string GetHeroLeaderShip()
    {
        string sTip = mb.GetLangByTag("leadership");
        // With no weapon bonus the third term is dropped, giving the same text as GetLeaderShip.
        if (SHeroArmy_Val == 0)
        {//不表示绿色
            string sFormat = sTip + "{0}+[00FF00]{1}[-]";
            string sMsg = string.Format(sFormat, SLevel_Val, SLeader_Val);
            return sMsg;
        }

        string sFormat1 = sTip + "{0}+[00FF00]{1}[-]+[00DD00]{2}[-]";
        string sMsg1 = string.Format(sFormat1, SLevel_Val, SLeader_Val, SHeroArmy_Val);
        return sMsg1;
    }
    /// <summary>
    /// 刷新当前的行军速度加成。
    /// </summary>
    /// <param name="nHeroID">指挥官ID</param>
    public static void RefreshCmd_march(int nHeroID)
    {
        SHeroMarch_UpVal = 0;//重刷之前，清零

        HeroDevSCard pSCard = null;
        HeroSData.s_HeroDevSMap.TryGetValue(nHeroID, out pSCard);
        // A missing card or a card not in use returns early, leaving the value at the 0 set above.
        if (pSCard == null)
            return;
        if (pSCard.byStatus2 != 0)
            return;//不在使用的栏位上。
        Dictionary<int, mb_item_dev> pActivityMap = mb_explore_sp.explore_item_dev_map;

        int nV = 0;
        // Both bounds are inclusive, so the slots from e_propLight1 through e_propLight6 are read.
        for (int i = (int)FLD_ITEMDEV.e_propLight1; i <= (int)FLD_ITEMDEV.e_propLight6; i++)
        {
            int nItemID = pSCard.pro[i].nItemID3;
            if (nItemID == 0)
            {
                continue;
            }
            if (pActivityMap.ContainsKey(nItemID))
            {
                mb_item_dev pItemDev = pActivityMap[nItemID];
                nV += pItemDev.nMarchSpeed;
            }
        }
        // Integer halving of the summed march speed; example: 25 becomes 12.
        SHeroMarch_UpVal = nV/2;
    }
    /// <summary>
    /// 刷新当前的机动效果。
    /// </summary>
    /// <param name="nHeroID">指挥官ID</param>
    public static void RefreshCmd_overload(int nHeroID)
    {
        SHeroOverload_Val = 0;//重刷之前，清零

        HeroDevSCard pSCard = null;
        HeroSData.s_HeroDevSMap.TryGetValue(nHeroID, out pSCard);
        if (pSCard == null)
            return;
        if (pSCard.byStatus2 != 0)
            return;//不在使用的栏位上。
        Dictionary<int, mb_item_dev> pActivityMap = mb_explore_sp.explore_item_dev_map;

        int nV = 0;
        for (int i = (int)FLD_ITEMDEV.e_propLight1; i <= (int)FLD_ITEMDEV.e_propLight6; i++)
        {
            int nItemID = pSCard.pro[i].nItemID3;
            if (nItemID == 0)
            {
                continue;
            }
            if (pActivityMap.ContainsKey(nItemID))
            {
                mb_item_dev pItemDev = pActivityMap[nItemID];
                nV += pItemDev.nOverload;
            }
        }
        SHeroOverload_Val = nV;
    }
    /// <summary>
    /// 直接将HeroOverload返回浮点值。
    /// </summary>
    /// <returns></returns>
    public static float GetOverload_Val()
    {
        // Example: an overload total of 35 gives 0.35.
        return 0.01f * SHeroOverload_Val;
    }
    /// <summary>
    /// 刷新当前武器提供的士兵数。
    /// </summary>
    /// <param name="nHeroID">指挥官ID</param>
    public static void RefreshCmd_hero(int nHeroID)
    {
        SHeroArmy_Val = 0;//重刷之前，清零
        HeroDevSCard pSCard = null;
        HeroSData.s_HeroDevSMap.TryGetValue(nHeroID, out pSCard);
        if (pSCard == null)
            return;
        if (pSCard.byStatus2 != 0)
            return;//不在使用的栏位上。
        Dictionary<int, mb_item_dev> pActivityMap = mb_explore_sp.explore_item_dev_map;

        int nV = 0;
        for (int i = (int)FLD_ITEMDEV.e_propLight1; i <= (int)FLD_ITEMDEV.e_propLight6; i++)
        {
            int nItemID = pSCard.pro[i].nItemID3;
            if (nItemID == 0)
            {
                continue;
            }
            if (pActivityMap.ContainsKey(nItemID))
            {
                mb_item_dev pItemDev = pActivityMap[nItemID];
                // Only items with nDevType 10 add troops; other device types in the slots are
                // ignored here.
                if (pItemDev.nDevType == 10)
                {//武器
                    nV += pItemDev.nTroopNum;
                }
            }
        }
        SHeroArmy_Val = nV;
    }
    /// <summary>
    /// 模块刷新，应该放在帐号登陆时用。
    /// </summary>
    public static void RefreshCmd()
    {
        //直接用当前的军衔作为ID查表
        SLevel_Val = 0;
        // Each part stays 0 when the rank or command level has no table row.
        int nLv = ChaID.sData.byLevel3;
        if (mb.level_map.ContainsKey(nLv))
        {
            mb_lvl pLevelTable = mb.level_map[nLv];
            SLevel_Val = pLevelTable.nArmy;
        }
        //领导力指挥官等级
        SLeader_Val = 0;
        int nCmd = ChaID.sData.byCmd9;
        if (mb.cmd_map.ContainsKey(nCmd))
        {
            mb_cmd pCmdTable = mb.cmd_map[nCmd];
            SLeader_Val = pCmdTable.nArmy;
        }
        // This sum excludes the weapon bonus; CastToAP and GetMAX_army add SHeroArmy_Val
        // separately.
        SArmy_Val = SLevel_Val + SLeader_Val;
    }
    /// <summary>
    /// 兵力，不包含指挥官带来的额外兵力。
    /// </summary>
    /// <returns></returns>
    public static int GetSArmyVal()
    {
        return SArmy_Val;
    }
    /// <summary>
    /// 当nHeroID=0时返回nVal与SArmy_Val中的较小值，否则返回nVal。在出航母任务中用到。
    /// </summary>
    /// <param name="nHeroID"></param>
    /// <returns></returns>
    public static int GetSArmySafe(int nHeroID, int nVal)
    {
        // With a commander, nVal passes through uncapped.
        if (nHeroID == 0)
            return Mathf.Min(nVal, SArmy_Val);
        return nVal;
    }
    /// <summary>
    /// 返回领导力。
    /// </summary>
    /// <returns></returns>
    public static int GetLeaderVal()
    {
        return SLeader_Val;
    }
    /// <summary>
    /// 找当前实际的极限实力值，怎么找到呢？需要用到mb.MAX_IDs_power
    /// </summary>
    static int MAX_power = 1;
    /// <summary>
    /// Scans mb.MAX_IDs_power from the end. After SortPowerAP has ordered it ascending, the first
    /// owned ship with a power row for the current rank is the strongest. That value is cached in
    /// MAX_power, so when nothing matches, the previous result is returned, starting from 1.
    /// </summary>
    public static int GetMAX_power()
    {//若没有找到已拥有的船，返回上一次找到的值。
        int nN = mb.MAX_IDs_power.Length;
        for (int i = nN - 1; i >= 0; i--)
        {
            int nID = mb.MAX_IDs_power[i];
            int nLevel = ChaID.sData.byLevel3;
            int nIndex = mb.LvAndIDToInt32(nLevel, nID);
            if (ShipData.s_ShipMap.ContainsKey(nID) && mb.power_map.ContainsKey(nIndex))
            {
                mb_power pTable = mb.power_map[nIndex];
                MAX_power = pTable.nPower;
                return pTable.nPower;
            }
        }
        return MAX_power;
    }//end GetMAX_power

    /// <summary>
    /// 用最佳阵型预测实力值。
    /// </summary>
    /// <param name="nShipID"></param>
    /// <returns></returns>
    public static MaxAPSCard GetFormAP(int nShipID, int armyNum)
    {
        MaxAPSCard pMaxAPSCard = new MaxAPSCard();

        // An unowned ship ID returns a fresh card with its default fields.
        if (ShipData.s_ShipMap.ContainsKey(nShipID))
        {
            Ship pShip = ShipData.s_ShipMap[nShipID];
            int num = 0;
            // armyNum replaces the global troop cap that CastToAP uses.
            pMaxAPSCard.nAP = CastToFormAP(nShipID, pShip.wNum2, armyNum, out num);
            pMaxAPSCard.num = num;
            pMaxAPSCard.nReal = pShip.wNum2;
            pMaxAPSCard.nShipID = nShipID;
        }
        return pMaxAPSCard;
    }
    /// <summary>
    /// 按实力升序排序。装备武器2用到。
    /// </summary>
    public static void SortPowerAP()
    {
        // Sorts the shared table array in place, which changes the order that GetMAX_power scans.
        System.Array.Sort(mb.MAX_IDs_power, new PowerComparer());
    }
    /// <summary>
    /// 按船的编号降序排序。
    /// </summary>
    /// <param name="x1"></param>
    /// <param name="y1"></param>
    /// <returns></returns>
    public static int MaxAPShipHighToLowComparerFunc(Ship x1, Ship y1)
    {
        // Subtracting x from y orders descending. Example: x 10 and y 20 give 10, so 20 sorts
        // first.
        int shipID_L = y1.wShipID1;
        int shipID_R = x1.wShipID1;
        return shipID_L - shipID_R;//以船ID降序排序，2013.3.30修改
    }//MaxAPShipHighToLowComparerFunc
    /// <summary>
    /// 实力计算公式，返回实力最大的船的信息
    /// </summary>
    /// <returns></returns>
    public static MaxAPSCard GetMaxAP()
    {
        //战力公式(配表) X 兵力
        //兵力1个以上。

        SharedList<Ship> tmpList = SharedList<Ship>.GetList();
        // Unlike M3CC_MAX_AP.COMBAT_GetMaxAP, this reads the live ship map and deducts
        // M3CC_SHIP_DEFIND.s_ShipUsedMap.
        Dictionary<int, Ship>.Enumerator it = ShipData.s_ShipMap.GetEnumerator();
        while (it.MoveNext())
        {
            tmpList.Add(it.Current.Value);
        }

        tmpList.Sort(new SharedList<Ship>.CompareFunc(MaxAPShipHighToLowComparerFunc));//船按船ID排序

        MaxAPSCard pMaxAPSCard = new MaxAPSCard();
        int nTmpNum = 0;
        int nL = tmpList.Count;
        for (nTmpNum = 0; nTmpNum < nL; nTmpNum++)
        {
            Ship tmpShip = tmpList[nTmpNum];
            int tmpN = 0;       //所选兵力值

            int num = CastToAP(tmpShip.wShipID1, tmpShip.wNum2, out tmpN);//战力
            // Strictly greater keeps the higher ID on ties, since the list is in descending ID
            // order.
            if (pMaxAPSCard.nAP < num)
            {
                pMaxAPSCard.nShipID = tmpShip.wShipID1;
                pMaxAPSCard.nReal = tmpShip.wNum2;
                pMaxAPSCard.num = tmpN;
                pMaxAPSCard.nAP = num;
            }
        }
        SharedList<Ship>.PutList(tmpList);
        return pMaxAPSCard;
    }
    /// <summary>
    /// 得到实力值，输出实际参战的兵力数，不用扣除出战数。用于出战兵力当前最大信息。
    /// </summary>
    /// <param name="nShipID">主角点开界面暂定的兵力类型ID</param>
    /// <param name="num">兵力</param>
    /// <param name="n">输出实际出战数</param>
    /// <returns>实力数</returns>
    public static int CastToAP(int nShipID, int num, out int n)
    {
        int k = 0;
        int p = 0;
        var pMapUsed = M3CC_SHIP_DEFIND.s_ShipUsedMap;
        if (pMapUsed.ContainsKey(nShipID))
        {
            k = pMapUsed[nShipID];
        }
        // Example: base 100, weapon 20, 200 owned and 50 in use give n = min(150, 120) = 120, and
        // wPower4 6 then yields 720. More used than owned makes n negative.
        int nLV = SHeroArmy_Val + SArmy_Val;
        n = Mathf.Min(num - k, nLV);//减掉远征战场已经打的兵数。
        // Unowned IDs give power 0 and so a result of 0.
        if (ShipData.s_ShipMap.ContainsKey(nShipID))
        {
            p = ShipData.s_ShipMap[nShipID].wPower4;
        }
        return n * p;
    }
    /// <summary>
    /// 得到阵位实力
    /// </summary>
    /// <param name="nShipID"></param>
    /// <param name="num"></param>
    /// <param name="n"></param>
    /// <returns></returns>
    public static int CastToFormAP(int nShipID, int num, int armyNum, out int n)
    {
        int k = 0;
        int p = 0;
        var pMapUsed = M3CC_SHIP_DEFIND.s_ShipUsedMap;
        if (pMapUsed.ContainsKey(nShipID))
        {
            k = pMapUsed[nShipID];
        }
        // Example: 40 owned, 10 used and armyNum 50 give n = 30.
        n = Mathf.Min(num - k, armyNum);//减掉远征战场已经打的兵数。
        if (ShipData.s_ShipMap.ContainsKey(nShipID))
        {
            p = ShipData.s_ShipMap[nShipID].wPower4;
        }
        return n * p;
    }
    /// <summary>
    /// Aura增幅伤害
    /// </summary>
    /// <param name="nShipID"></param>
    /// <returns></returns>
    public static int AP_aura_dmg(int nShipID)
    {
        // Each aura getter returns 0 when the ship has no aura row.
        int r = 0;
        if (mb.ship_aura_map.ContainsKey(nShipID))
        {
            mb_ship_aura pTable = mb.ship_aura_map[nShipID];
            r = pTable.dmg;
        }
        return r;
    }
    /// <summary>
    /// Aura增幅防御
    /// </summary>
    /// <param name="nShipID"></param>
    /// <returns></returns>
    public static int AP_aura_antidmg(int nShipID)
    {
        int r = 0;
        if (mb.ship_aura_map.ContainsKey(nShipID))
        {
            mb_ship_aura pTable = mb.ship_aura_map[nShipID];
            r = pTable.anti_dmg;
        }
        return r;
    }
    /// <summary>
    /// Aura增幅暴击
    /// </summary>
    /// <param name="nShipID"></param>
    /// <returns></returns>
    public static int AP_aura_crit(int nShipID)
    {
        int r = 0;
        if (mb.ship_aura_map.ContainsKey(nShipID))
        {
            mb_ship_aura pTable = mb.ship_aura_map[nShipID];
            r = pTable.crit;
        }
        return r;
    }

    /// <summary>
    /// Aura增幅生命
    /// </summary>
    /// <param name="nShipID"></param>
    /// <returns></returns>
    public static int AP_aura_antidmg_hm(int nShipID)
    {
        int r = 0;
        if (mb.ship_aura_map.ContainsKey(nShipID))
        {
            mb_ship_aura pTable = mb.ship_aura_map[nShipID];
            r = pTable.anti_dmgHM;
        }
        return r;
    }
    /// <summary>
    /// 查战舰的Buff结构
    /// </summary>
    /// <param name="nBuffID"></param>
    /// <returns></returns>
    public static mb_ship_buff get_ship_buff(int nBuffID)
    {
        return mb.ship_buff_map.X_TryGetValue(nBuffID);
    }
    /// <summary>
    /// 查战舰的技能结构
    /// </summary>
    /// <param name="nShipID"></param>
    /// <returns></returns>
    public static mb_ship_skill get_ship_skill(int nShipID)
    {
        return mb.ship_skill_map.X_TryGetValue(nShipID);
    }
    public static int GetBrokenNum()
    {
        int nBroken = 0;
        // Sums wNumBroken3 over every owned ship; an empty ship map gives 0.
        SharedList<Ship> tmpList = SharedList<Ship>.GetList();
        Dictionary<int, Ship>.Enumerator it = ShipData.s_ShipMap.GetEnumerator();
        while (it.MoveNext())
        {
            tmpList.Add(it.Current.Value);
        }
        int nL = tmpList.Count;
        for (int i = 0; i < nL; i++)
        {
            Ship tmpShip = tmpList[i];
            nBroken += tmpShip.wNumBroken3;
        }
        SharedList<Ship>.PutList(tmpList);
        return nBroken;
    }
    #region 比较器类
    /// <summary>
    /// 按实力升序排序。装备武器2用到。
    /// </summary>
    private class PowerComparer : IComparer<int>
    {
        public PowerComparer()
        {
        }
        /// <summary>
        /// 实力小的排前面。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(int x, int y)
        {
            // Keys combine the current rank with the ship ID, so the order depends on rank at sort
            // time. IDs without a power row count as 0 and sort first.
            int level = ChaID.sData.byLevel3;
            int index_x = x;
            int index_y = y;
            index_x = mb.LvAndIDToInt32(level, index_x);
            index_y = mb.LvAndIDToInt32(level, index_y);
            return GetPower(index_x) - GetPower(index_y);
        }
        private static int GetPower(int id)
        {
            if (mb.power_map.ContainsKey(id))
            {
                mb_power pTable = mb.power_map[id];
                return pTable.nPower;
            }
            return 0;
        }
    }//end class PowerComparer
    #endregion
}//end class M3CC_SHIP_AP
