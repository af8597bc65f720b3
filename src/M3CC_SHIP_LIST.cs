/*
 * Builds the ordered ship-ID lists that the ship screens page through. CopyMadeToList sorts the
 * build-limit table by unlock grade into IDs and keeps the upgradeable subset in IDs_lvlup.
 * CopyBoostToList does the same for the boost table, and CopyBerthToList splits the repair table
 * by ship subtype. The Get methods read these lists by position and return 0 for an index outside
 * the list, so they need the matching Copy call first.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 船船管理统一处理具体数据的地方。UI控制刷新
/// </summary>
public static class M3CC_SHIP_LIST
{
    /// <summary>
    /// Holds repair-table ships whose subtype is neither 4 nor 128; CopyBerthToList fills it.
    /// </summary>
    public static ArrayList IDs_land = new ArrayList();
    /// <summary>
    /// 飞机。
    /// </summary>
    public static ArrayList IDs_aircraft = new ArrayList();
    /// <summary>
    /// 机械。
    /// </summary>
    public static ArrayList IDs_mech = new ArrayList();
    /// <summary>
    /// 可强化的战船。
    /// </summary>
    public static ArrayList IDs_lvlup = new ArrayList();
    /// <summary>
    /// Holds boost-table IDs ordered by unlock grade; CopyBoostToList fills it.
    /// </summary>
    public static ArrayList IDs_boost = new ArrayList();
    /// <summary>
    /// CopyMadeToList结果。
    /// </summary>
    public static ArrayList IDs = new ArrayList();

    public static void CopyMadeToList()
    {
        ArrayList pIDs = new ArrayList(mb.ship_limit_map.Values);
        // ArrayList.Sort is not stable, so rows with equal nUnlockGrade have no fixed order
        // between them.
        pIDs.Sort(new UnlockLowToHighComparer());
        IDs.Clear();
        IDs_lvlup.Clear();
        int nTmp = 0;
        int nL = pIDs.Count;
        for (nTmp = 0; nTmp < nL; nTmp++)
        {
            mb_ship_limit pTable = (mb_ship_limit)pIDs[nTmp];
            IDs.Add(pTable.nID);
            // IDs_lvlup keeps the unlock-grade order of IDs but holds only IDs that have a refit
            // row.
            if (mb.ship_lvlup_map.ContainsKey(pTable.nID))
            {
                IDs_lvlup.Add(pTable.nID);
            }
        }
    }
    public static int GetID(int item)
    {
        int nL = IDs.Count;
        // 0 is the result for any index outside the list, including before CopyMadeToList runs.
        if (item < 0 || item >= nL) return 0;
        return (int)IDs[item];
    }
    public static int GetLvlUp(int item)
    {
        int nL = IDs_lvlup.Count;
        if (item < 0 || item >= nL) return 0;
        return (int)IDs_lvlup[item];
    }
    public static void CopyBoostToList()
    {
        ArrayList pIDs = new ArrayList(mb.ship_boost_map.Values);
        pIDs.Sort(new UnlockBoostLowToHighComparer());
        IDs_boost.Clear();

        int nTmp = 0;
        int nL = pIDs.Count;
        for (nTmp = 0; nTmp < nL; nTmp++)
        {
            mb_ship_boost pTable = (mb_ship_boost)pIDs[nTmp];
            IDs_boost.Add(pTable.nID);
        }
    }
    public static int GetBoostID(int item)
    {
        int nL = IDs_boost.Count;
        if (item < 0 || item >= nL) return 0;
        return (int)IDs_boost[item];
    }
    private static int cast_id_n(int num)
    {
        // Returns the last decimal digit; example: 1234 gives 4. A negative ID gives a negative
        // digit under C#'s %.
        return num % 10;
    }
    public static void CopyBerthToList()
    {
        ArrayList pIDs = new ArrayList(mb.ship_repair_map.Values);
        //修订，同一个级别按照船ID升序排序
        pIDs.Sort(new IDsLowToHighComparer());

        IDs_aircraft.Clear();//战斗机:子类型编号为4
        IDs_land.Clear();//陆军、海军
        IDs_mech.Clear();//机械:子类型编号为128
        int nTmp = 0;
        int nL = pIDs.Count;
        for (nTmp = 0; nTmp < nL; nTmp++)
        {
            mb_ship_repair pTable = (mb_ship_repair)pIDs[nTmp];
            // Repair rows without a ship-table entry go into no list.
            if (mb.ship_map.ContainsKey(pTable.nID))
            {//可以载入UI层列表的船
                mb_ship pShip = mb.ship_map[pTable.nID];
                if (pShip.nSubtype == 4)
                {//飞机
                    IDs_aircraft.Add(pTable.nID);
                }
                else if (pShip.nSubtype == 128)
                {//机械
                    IDs_mech.Add(pTable.nID);
                }
                else
                {//陆军，海军，老的船坞统计结果
                    IDs_land.Add(pTable.nID);
                }
            }
        }
    }
    /// <summary>
    /// 按解锁等级升序排序。
    /// </summary>
    private class UnlockLowToHighComparer : IComparer
    {
        public UnlockLowToHighComparer()
        {
        }
        public int Compare(object x, object y)
        {
            mb_ship_limit pFX = (mb_ship_limit)x;
            mb_ship_limit pFY = (mb_ship_limit)y;
            return pFX.nUnlockGrade - pFY.nUnlockGrade;
        }
    }//end class UnlockLowToHighComparer
    private class UnlockBoostLowToHighComparer : IComparer
    {
        public UnlockBoostLowToHighComparer()
        {
        }
        public int Compare(object x, object y)
        {
            mb_ship_boost pFX = (mb_ship_boost)x;
            mb_ship_boost pFY = (mb_ship_boost)y;
            return pFX.nUnlockGrade - pFY.nUnlockGrade;
        }
    }//end class UnlockBoostLowToHighComparer
    /// <summary>
    /// 个位数小的先排，个位数相同，再按整数排。
    /// </summary>
    private class IDsLowToHighComparer : IComparer
    {
        public IDsLowToHighComparer()
        {
        }
        public int Compare(object x, object y)
        {
            mb_ship_repair pFX = (mb_ship_repair)x;
            mb_ship_repair pFY = (mb_ship_repair)y;

            // Example: 21 and 13 compare digits 1 and 3, so 21 comes first. 11 and 21 share digit
            // 1, so 11 comes first.
            int n1 = M3CC_SHIP_LIST.cast_id_n(pFX.nID);
            int n2 = M3CC_SHIP_LIST.cast_id_n(pFY.nID);
            if (n1 == n2)
            {
                return pFX.nID - pFY.nID;
            }
            return n1 - n2;
        }
    }//end class IDsLowToHighComparer
}
