/*
 * Holds the per-wave boss record types, and builds sorted lists from BossData's maps for display.
 * CopyBossGotToList snapshots the got-map keys in ascending order. CopyBossKillToList reads
 * IDs_boss_cates to choose either the per-player map or the alliance map, sorts by PctNum from
 * high to low, and records the top PctNum in killed_maxnum. The index getters return 0 or null
 * instead of throwing when an index is out of range.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//----本次星临波------
public class BossSCard {
    public int nBossID1;
    public int byStatus2;
    public int byPct4;
    public int nTimeout3;
    public int EndResCDSecs;        //资源采集
    public int PctHP;               //[返回值]
    public int TotalHP;
    public int[] ResNum = new int[6];  //不好用了，也不更新了
}

// 本次星临波的击杀榜
public class BossKillSCard
{
    public string szName;
    public int PctNum; //人数；【Res1】
    public int byRankType;
    public string szNick5;
    public int byIconColor6;
    public int byIconShape7;
    public int byIconPat8;
}

public static class BossLastKiller
{
    public static int nBossID1;
    public static string szName;
    public static string szLootStr;
    public static int nBossDmgNum;
    public static int nGotBossCupNum;
    /// <summary>
    /// Resets only the ID and the two strings; nBossDmgNum and nGotBossCupNum keep their values.
    /// </summary>
    public static void Clear() { nBossID1 = 0; szName = string.Empty; szLootStr = string.Empty; }
}

//----历史------
public class Boss1Int { public int Res1; }  //单位类型

//最新出现并历史缴获的星临波
public class M3CC_BOSS_LIST
{
    /// <summary>
    /// Values for a boss status: dead, alive, or alive with treasure about to fly in.
    /// </summary>
    public const int k_boss_death = 0;   //本次星临波死亡
    public const int k_boss_alive = 1;   //本次星临波存在
    public const int k_boss_alive_in = 2;   //宝物即将飞入

    /// <summary>
    /// Values of IDs_boss_cates that choose the source map in CopyBossKillToList.
    /// </summary>
    public const int k_boss_killman = 1;
    public const int k_boss_killhorde = 2;

    //上一次星迹波cate
    public static int IDs_boss_cates = 1;       //bossCategories

    /// <summary>
    /// Written only when the kill list is non-empty, so an empty list leaves the previous value in
    /// place.
    /// </summary>
    public static int killed_maxnum;
    public static List<int> IDs_boss = new List<int>();
    public static List<BossKillSCard> IDs_kill = new List<BossKillSCard>();

    static public void CopyBossGotToList()
    {
        // Builds a new list on every call, sorted by ascending boss ID.
        IDs_boss = new List<int>(BossData.s_BossGotMap.Keys);
        IDs_boss.Sort();
    }

    static public void Clear() { IDs_kill.Clear(); }
    static public void CopyBossKillToList()
    {
        // Any value other than the two constants leaves IDs_kill empty.
        if (IDs_boss_cates == k_boss_killman)
        {
            IDs_kill.Clear();
            foreach (var t in BossData.s_BossKillMap_man)
            {
                IDs_kill.Add(t.Value);
            }
            IDs_kill.Sort(new BossKillPctHighToLowComparer());
        }
        else if (IDs_boss_cates == k_boss_killhorde)
        {
            IDs_kill.Clear();
            foreach (var t in BossData.s_BossKillMap_allis)
            {
                IDs_kill.Add(t.Value);
            }
            IDs_kill.Sort(new BossKillPctHighToLowComparer());
        }
        else
        {
            IDs_kill.Clear();
        }

        // After the descending sort, index 0 holds the highest PctNum.
        if (IDs_kill.Count > 0)
        {
            BossKillSCard ta = IDs_kill[0];
            killed_maxnum   = ta.PctNum; //人数；
        }
    }

    static public int GetBossID(int item)
    {
        int cc = IDs_boss.Count;
        // Valid indices run from 0 to Count-1; with 3 bosses, item 3 or -1 returns 0.
        if (item < 0 || item > cc - 1) { return 0; }
        return IDs_boss[item];
    }

    static public BossKillSCard GetBossKill(int item)
    {
        int cc = IDs_kill.Count;
        if (item < 0 || item > cc - 1) { return null; }
        return IDs_kill[item];
    }

    public class BossKillPctHighToLowComparer : IComparer<BossKillSCard>
    {
        public int Compare(BossKillSCard x1, BossKillSCard y1)
        {
            // Gives descending order: x=5 and y=9 returns 4, so x sorts after y.
            return y1.PctNum - x1.PctNum;
        }
    }
}
