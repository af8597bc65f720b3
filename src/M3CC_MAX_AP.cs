/*
 * Estimates the best single ship type for combat from a private snapshot of the player's fleet.
 * StatsShip rebuilds s_ShipStatsMap from ShipData.s_ShipMap and zeroes each entry's wNumBroken3.
 * It then adds back the counts listed in the attack, assist, king-war and horde-build records, so
 * a ship type's wNum2 there also covers ships out on those missions. MaxAP_SetUsedShipMore
 * accumulates per-ID counts already committed in s_StatsUsedMap, and COMBAT_CastToAP subtracts
 * them before capping by the base troop value from M3CC_SHIP_AP. COMBAT_GetMaxAP reads only the
 * snapshot, so StatsShip has to run before it, and MaxAP_clear empties both maps.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 专供刷新界面时使用的函式。如点花朵时。
/// </summary>
public class M3CC_MAX_AP
{
    /// <summary>
    /// Maps a ship ID to the count already committed. Only MaxAP_SetUsedShipMore fills it, and
    /// COMBAT_CastToAP reads it; an absent ID counts as zero.
    /// </summary>
    static Dictionary<int, int> s_StatsUsedMap = null;  //已经用的 AND 统计需要的船数，不会超过玩家已有的船。
    /// <summary>
    /// Maps a ship ID to a snapshot entry whose wNum2 is the owned count plus the counts found in
    /// mission records; StatsShip rebuilds it.
    /// </summary>
    static Dictionary<int, Ship> s_ShipStatsMap = null;//战船 AND 统计需要的船数，不会超过玩家已有的船。
    /// <summary>
    /// Both maps are created once here and are only cleared afterwards, so other methods never see
    /// them null.
    /// </summary>
    static M3CC_MAX_AP()
    {
        s_ShipStatsMap = new Dictionary<int, Ship>(20);
        s_StatsUsedMap = new Dictionary<int, int>(20);
    }
    /// <summary>
    /// 得到考虑船炸的实力值兵力MAX。COMBAT_projector中调用。
    /// </summary>
    /// <returns></returns>
    public static MaxAPSCard COMBAT_GetMaxAP()
    {
        SharedList<Ship> tmpList = SharedList<Ship>.GetList();
        Dictionary<int, Ship>.Enumerator it = s_ShipStatsMap.GetEnumerator();
        while (it.MoveNext())
        {
            tmpList.Add(it.Current.Value);
        }

        // Descending ID order decides ties: a later ship replaces the kept one only with a
        // strictly larger AP. So with ships 30 and 20 both at AP 500, the card keeps 30.
        tmpList.Sort(new SharedList<Ship>.CompareFunc(M3CC_SHIP_AP.MaxAPShipHighToLowComparerFunc));//船按船ID排序

        MaxAPSCard pMaxAPSCard = new MaxAPSCard();
        int nTmpNum = 0;
        int nL = tmpList.Count;
        for (nTmpNum = 0; nTmpNum < nL; nTmpNum++)
        {
            Ship tmpShip = tmpList[nTmpNum];
            int tmpN = 0;       //所选兵力值

            int num = COMBAT_CastToAP(tmpShip.wShipID1, tmpShip.wNum2, out tmpN);//战力
            // If no ship beats the card's starting nAP, the card comes back with its default
            // fields.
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
    /// 统计ShipID的数量。s_ShipStatsMap
    /// </summary>
    public static void StatsShip()
    {
        // Clearing both maps here discards any counts recorded through MaxAP_SetUsedShipMore
        // before this call.
        s_ShipStatsMap.Clear();
        s_StatsUsedMap.Clear();
        //拿家舰队的船暂存一份
        SharedList<Ship> tmpList = SharedList<Ship>.GetList();
        foreach (var it_ in ShipData.s_ShipMap)
        {
            tmpList.Add(it_.Value);
        }
        int nL = tmpList.Count;
        for (int i = 0; i < nL; i++)
        {
            Ship tmpS = tmpList[i];
            int nID = tmpS.wShipID1;
            tmpS.wNumBroken3 = 0;   //惨数归0
            // Dictionary.Add throws if two ships share a wShipID1.
            s_ShipStatsMap.Add(nID, tmpS);
        }
        SharedList<Ship>.PutList(tmpList);
        //分析自己进攻时用到的船
        foreach(var it in CombatData.s_TeCombatAMap)
        {
            TECombatASCard tmpTECombat = it.Value;
            int LEN_N = tmpTECombat.TEShip.Length;
            //单位编号
            for (int j = 0; j < 6; j++)
            {
                TECombatAShip tmpTEShipA = tmpTECombat.TEShip[j];
                int nID = tmpTEShipA.wShipID1;
                // Mission ships whose ID is not in the snapshot are skipped rather than added.
                if (s_ShipStatsMap.ContainsKey(nID))
                {
                    Ship tmpS = s_ShipStatsMap[nID];
                    // Example: 40 owned plus 15 in this record stores 55; the sum is stored back
                    // as a ushort.
                    int n = tmpTEShipA.wNum2 + tmpS.wNum2;
                    tmpS.wNum2 = (ushort)n;
                    s_ShipStatsMap[nID] = tmpS;
                }
            }
        }
        //分析支援船时用到的船
        foreach (KeyValuePair<ulong, TEAssistSCard> it_L in AssistData.s_TEAssistAMap)
        {
            TEAssistSCard tmpTEAssist = it_L.Value;
            int LEN_N = tmpTEAssist.TEShip.Length;
            //单位编号
            for (int j = 0; j < 6; j++)
            {
                TECombatAShip tmpTEShipA = tmpTEAssist.TEShip[j];
                int nID = tmpTEShipA.wShipID1;
                if (s_ShipStatsMap.ContainsKey(nID))
                {
                    Ship tmpS = s_ShipStatsMap[nID];
                    int n = tmpTEShipA.wNum2 + tmpS.wNum2;
                    tmpS.wNum2 = (ushort)n;
                    s_ShipStatsMap[nID] = tmpS;
                }
            }
        }
        //统计国王战舰
        foreach (KeyValuePair<ulong, TEKingWarSCard> it_T in KingsData.s_TEKingWarMap)
        {
            TEKingWarSCard tmpTEKing = it_T.Value;
            int LEN_N = tmpTEKing.TEShip.Length;
            for (int j = 0; j < 6; j++)
            {
                TECombatAShip tmpTEShipA = tmpTEKing.TEShip[j];
                int nID = tmpTEShipA.wShipID1;
                if (s_ShipStatsMap.ContainsKey(nID))
                {
                    Ship tmpS = s_ShipStatsMap[nID];
                    int n = tmpTEShipA.wNum2 + tmpS.wNum2;
                    tmpS.wNum2 = (ushort)n;
                    s_ShipStatsMap[nID] = tmpS;
                }
            }
        }
        //统计进击的远洋单位
        foreach (KeyValuePair<ulong, TEHordeBuildSCard> it_T in FortressData.s_TEHordeBuildMap)
        {
            TEHordeBuildSCard tmpTEKing = it_T.Value;
            int LEN_N = tmpTEKing.TEShip.Length;
            for (int j = 0; j < 6; j++)
            {
                TECombatAShip tmpTEShipA = tmpTEKing.TEShip[j];
                int nID = tmpTEShipA.wShipID1;
                if (s_ShipStatsMap.ContainsKey(nID))
                {
                    Ship tmpS = s_ShipStatsMap[nID];
                    int n = tmpTEShipA.wNum2 + tmpS.wNum2;
                    tmpS.wNum2 = (ushort)n;
                    s_ShipStatsMap[nID] = tmpS;
                }
            }
        }
    }//end Stats
    /// <summary>
    /// 得到实力值，输出实际参战的兵力数，不用扣除出战数 COMBAT_
    /// </summary>
    /// <param name="nShipID"></param>
    /// <param name="num"></param>
    /// <param name="n"></param>
    /// <returns></returns>
    public static int COMBAT_CastToAP(int nShipID, int num, out int n)
    {
        int k = 0;
        int p = 0;
        var pMapUsed = s_StatsUsedMap;
        if (pMapUsed.ContainsKey(nShipID))
        {
            k = pMapUsed[nShipID];
        }
        // The cap is the base troop value only, without the weapon bonus that
        // M3CC_SHIP_AP.CastToAP adds. Example: num 120 with 30 already used and a cap of 50 gives
        // n = min(90, 50) = 50, and wPower4 8 then returns 400. If the used count exceeds num, n
        // and the result go negative.
        int nLV = M3CC_SHIP_AP.GetSArmyVal();
        n = Mathf.Min(num - k, nLV);//减掉远征战场已经打的兵数。
        if (s_ShipStatsMap.ContainsKey(nShipID))
        {//直接考虑当前实力，我方只有一个版本。
            // An ID missing from the snapshot gives power 0 and so AP 0, though n is still set.
            p = s_ShipStatsMap[nShipID].wPower4;
        }
        return n * p;
    }
    /// <summary>
    /// 出航母任务时，COMBAT_MaxAP的更新栈帧
    /// </summary>
    /// <param name="ShipID"></param>
    /// <param name="num"></param>
    public static void MaxAP_SetUsedShipMore(int ShipID, int num)
    {
        // An existing entry takes num as given, including zero or negative values that lower it. A
        // new entry is created only for a positive num.
        if (s_StatsUsedMap.ContainsKey(ShipID))
        {
            int n = s_StatsUsedMap[ShipID];
            s_StatsUsedMap[ShipID] = n + num;
        }
        else if (num > 0)
        {
            s_StatsUsedMap.Add(ShipID, num);
        }
    }
    /// <summary>
    /// 模块清理
    /// </summary>
    public static void MaxAP_clear()
    {
        s_ShipStatsMap.Clear();
        s_StatsUsedMap.Clear();
    }
}
