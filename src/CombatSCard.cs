/*
 * Keeps the global state for one combat and its target in static fields. CombatSCard holds
 * combat-wide values and collections, and its Clear resets only the per-run counters, report list
 * and instruction queue. M3CC_COMBAT holds the chosen target, copies it to and from a SavedScout,
 * classifies it as PVP, and computes travel time and cargo capacity from it. M3CC_ENEMY takes a
 * snapshot of CombatData.s_TeCombatDMap sorted by qwID1, largest first, and serves it by index.
 * TECombatASCard and TECombatDSCard are plain records whose arrays are preallocated, so reading
 * Length needs no null check.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CombatSCard
{
    public static string A_sideName;

    public static string D_sideName;

    public static string D_sideAssist;

    public static int A_sideLvl;

    public static int D_sideLvl;

    public static byte byXianShou;

    public static byte byCombatRst;

    public static int byWin;

    public static byte byNumA;

    public static byte byNumD;

    public static int nSeed;

    public static byte byRound;

    public static byte OpFromGUI;

    public static int SID_gamelvl;

    public static int byLootSize;

    public static string szLootsStr;

    public static int nLoad15;

    public static int nBuff16;

    public static int byCannon11;

    public static uint nCheckSum6;

    public static int[] wUseItem7;

    public static CombatHero HeroDataA;

    public static CombatHero HeroDataD;

    public static ArrayList sFleets;

    public static ArrayList sRepts;

    public static Queue instructs;

    public static bool combat_allover;

    public static int combat_nCheckSum;

    public static ushort combat_wTotalTurn;

    public static int combat_A_side_Health;

    public static int combat_D_side_Health;

    /// <summary>
    /// The queue starts with room for 10 items and grows by a factor of 5 when full; wUseItem7
    /// holds two slots.
    /// </summary>
    static CombatSCard()
    {
        CombatSCard.nCheckSum6 = (uint)0;
        CombatSCard.wUseItem7 = new int[2];
        CombatSCard.HeroDataA = null;
        CombatSCard.HeroDataD = null;
        CombatSCard.sFleets = new ArrayList();
        CombatSCard.sRepts = new ArrayList();
        CombatSCard.instructs = new Queue(10, 5f);
        CombatSCard.combat_allover = false;
        CombatSCard.combat_nCheckSum = 0;
        CombatSCard.combat_wTotalTurn = 0;
        CombatSCard.combat_A_side_Health = 0;
        CombatSCard.combat_D_side_Health = 0;
    }

    /// <summary>
    /// Names, levels, seed, sFleets and hero data survive Clear, so a new combat must overwrite
    /// them itself.
    /// </summary>
    public static void Clear()
    {
        CombatSCard.sRepts.Clear();
        CombatSCard.instructs.Clear();
        CombatSCard.byRound = 0;
        CombatSCard.combat_allover = false;
        CombatSCard.combat_nCheckSum = 0;
        CombatSCard.combat_wTotalTurn = 0;
        CombatSCard.combat_A_side_Health = 0;
        CombatSCard.combat_D_side_Health = 0;
    }

    public static void Dump()
    {
        CombatSim.Dump();
    }

    /// <summary>
    /// Max(1, ...) keeps a zero total from dividing by zero: n of 50 against a total of 200 gives
    /// 0.25, and with a total of 0 the result is n itself.
    /// </summary>
    public static float A_side_Percent(int n)
    {
        return (float)n / Mathf.Max(1, CombatSCard.combat_A_side_Health);
    }

    public static float D_side_Percent(int n)
    {
        return (float)n / Mathf.Max(1, CombatSCard.combat_D_side_Health);
    }
}

public class TECombatASCard
{
    public ulong qwID1;

    public ulong qwCombatID10;

    public int byLevel9;

    public string szCharName3;

    public int wPosX4;

    public int wPosY5;

    public int byStatus6;

    public int nTimeout7;

    public int nCostTime8;

    public int nTruckNum;

    public int byCombatRst;

    public TECombatAShip[] TEShip = new TECombatAShip[0];

    public int[] RobsGold = new int[6];

    public int[] heroData = new int[0];

    public TECombatASCard()
    {
    }
}
/// <summary>
/// 防守发起方数据
/// </summary>
public class TECombatDSCard
{
    public ulong qwID1;

    public ulong qwCombatID10;

    public string szCharName3;

    public byte byStatus4;

    public int nTimeout5;

    public int nTotalTime6;

    public byte byLevel7;

    public int wPosX8;

    public int wPosY9;

    public byte byFightRst;

    public int[] RobsCount10 = new int[6];

    public TECombatDSCard()
    {
    }
}
/// <summary>
/// 玩家战斗触发数据
/// </summary>
public class SavedScout
{
    public string szName;

    public ulong qwObjID;

    public int PosX;

    public int PosY;

    public int CombatType;

    public int ScoutType;

    public int BookObj;

    public int byFarm;

    public int byLevel;

    public int byResByAct;

    public int bySubtype;

    public int wUseItem1;

    public int wUseItem2;

    public SavedScout()
    {
    }
}
/// <summary>
/// 玩家战斗触发数据
/// </summary>
public static class M3CC_COMBAT
{
    public static string szName;

    public static ulong qwObjID;

    public static int PosX;

    public static int PosY;

    public static int CombatType;

    public static int ScoutType;

    public static int bySubtype;

    public static int byLevel;

    public static byte BookObj;

    public static byte byFarm;

    public static byte byResByAct;

    public static bool sameHorde;

    public static int wUseItem1;

    public static int wUseItem2;

    /// <summary>
    /// Returns 4 only when ScoutType is 2; any other value gives 1.
    /// </summary>
    public static int GetBookTag()
    {
        if (M3CC_COMBAT.ScoutType == 2)
        {
            return 4;
        }
        return 1;
    }

    /// <summary>
    /// X goes into the high 16 bits and Y into the low 16: X 3 and Y 5 give 0x00030005, which is
    /// 196613. An X of 0x8000 or more sets the sign bit, so the result is negative.
    /// </summary>
    public static int ToSID(ushort X, ushort Y)
    {
        return ((X << 0x10) | Y);
    }

    /// <summary>
    /// Casting to ushort keeps only the low 16 bits of each coordinate, so -1 becomes 65535.
    /// </summary>
    public static int GetSID()
    {
        return M3CC_COMBAT.ToSID((ushort)M3CC_COMBAT.PosX, (ushort)M3CC_COMBAT.PosY);
    }

    /// <summary>
    /// szName becomes an empty string, not null.
    /// </summary>
    public static void Clear()
    {
        M3CC_COMBAT.szName = string.Empty;
        M3CC_COMBAT.bySubtype = 0;
        M3CC_COMBAT.byResByAct = 0;
        M3CC_COMBAT.qwObjID = 0L;
        M3CC_COMBAT.PosX = 0;
        M3CC_COMBAT.PosY = 0;
        M3CC_COMBAT.CombatType = 0;
        M3CC_COMBAT.ScoutType = 0;
        M3CC_COMBAT.BookObj = 0;
        M3CC_COMBAT.byFarm = 0;
        M3CC_COMBAT.byLevel = 0;
        M3CC_COMBAT.wUseItem1 = 0;
        M3CC_COMBAT.wUseItem2 = 0;
        M3CC_COMBAT.sameHorde = false;
    }

    /// <summary>
    /// With byResByAct 2, only type 3 counts. Otherwise, when sameHorde is false, types 1, 9 and 12
    /// count; when it is true, only type 1 does.
    /// </summary>
    public static bool CheckIsPVP()
    {
        if (M3CC_COMBAT.byResByAct == 2)
        {
            return (M3CC_COMBAT.CombatType == 3);
        }
        if (!M3CC_COMBAT.sameHorde)
        {
            bool isType1 = M3CC_COMBAT.CombatType == 1;
            bool isType12 = M3CC_COMBAT.CombatType == 12;
            bool isType9 = M3CC_COMBAT.CombatType == 9;
            return ((isType12 || isType9) || isType1);
        }
        return (M3CC_COMBAT.CombatType == 1);
    }

    /// <summary>
    /// BookObj, byFarm and byResByAct are narrowed to bytes, so values above 255 wrap. sameHorde is
    /// always reset to false because SavedScout does not carry it.
    /// </summary>
    public static void Load(SavedScout so)
    {
        M3CC_COMBAT.szName = so.szName;
        M3CC_COMBAT.qwObjID = so.qwObjID;
        M3CC_COMBAT.PosX = so.PosX;
        M3CC_COMBAT.PosY = so.PosY;
        M3CC_COMBAT.CombatType = so.CombatType;
        M3CC_COMBAT.ScoutType = so.ScoutType;
        M3CC_COMBAT.BookObj = (byte)so.BookObj;
        M3CC_COMBAT.bySubtype = so.bySubtype;
        M3CC_COMBAT.byFarm = (byte)so.byFarm;
        M3CC_COMBAT.byLevel = so.byLevel;
        M3CC_COMBAT.byResByAct = (byte)so.byResByAct;
        M3CC_COMBAT.sameHorde = false;
        M3CC_COMBAT.wUseItem1 = so.wUseItem1;
        M3CC_COMBAT.wUseItem2 = so.wUseItem2;
    }

    /// <summary>
    /// ss must not be null; its fields are overwritten in place, and sameHorde is not saved.
    /// </summary>
    public static void Save(ref SavedScout ss)
    {
        ss.szName = M3CC_COMBAT.szName;
        ss.qwObjID = M3CC_COMBAT.qwObjID;
        ss.PosX = M3CC_COMBAT.PosX;
        ss.PosY = M3CC_COMBAT.PosY;
        ss.CombatType = M3CC_COMBAT.CombatType;
        ss.ScoutType = M3CC_COMBAT.ScoutType;
        ss.BookObj = M3CC_COMBAT.BookObj;
        ss.bySubtype = M3CC_COMBAT.bySubtype;
        ss.byFarm = M3CC_COMBAT.byFarm;
        ss.byLevel = M3CC_COMBAT.byLevel;
        ss.byResByAct = M3CC_COMBAT.byResByAct;
        ss.wUseItem1 = M3CC_COMBAT.wUseItem1;
        ss.wUseItem2 = M3CC_COMBAT.wUseItem2;
    }

    /// <summary>
    /// The result is built in three steps. First, the straight-line distance from the position in
    /// ChaID.sData to the target is multiplied by the fVal of cmndef_map entry 15, entry 14's fVal
    /// is added, and the sum is floored. Next, that is divided by 1 plus the summed speed
    /// percentage over 100 and rounded up. Last, if BUFF_wMarch73 is positive, the result is scaled
    /// by it as a percentage and rounded up. Example: distance 10, factor 6 and base 30 give 90; a
    /// 50 percent bonus gives 60; a buff of 80 gives 48.
    /// </summary>
    public static int COMBAT_SeawayTo()
    {
        int seconds = 120;
        mb_cmndef distDef = mb.cmndef_map[0xf];
        mb_cmndef baseDef = mb.cmndef_map[14];
        float dx = M3CC_COMBAT.PosX - ChaID.sData.wPosX1;
        float dy = M3CC_COMBAT.PosY - ChaID.sData.wPosY2;
        float dist = distDef.fVal * Mathf.Sqrt((dx * dx) + (dy * dy));
        seconds = Mathf.FloorToInt(dist + baseDef.fVal);
        int speedPct = ((M3CC_TECH.TECH_MoveSpeed_UpVal + M3CC_SHIP_AP.SHeroMarch_UpVal) + M3CC_vip.vip_MarchSpeedUp) + M3CC_BUFF_post.BUFF_wMarchPct;
        // For combat types 10 and 3 the NPC bonus is added, and SHeroMarch_UpVal counts a second
        // time.
        if ((M3CC_COMBAT.CombatType == 10) || (M3CC_COMBAT.CombatType == 3))
        {
            speedPct = (speedPct + M3CC_vip.vip_nMarchNPCSpeedUp) + M3CC_SHIP_AP.SHeroMarch_UpVal;
        }
        float speedFactor = ((float)speedPct) * 0.01f;
        seconds = Mathf.CeilToInt(((float)seconds) / (1f + speedFactor));
        if (M3CC_BUFF.BUFF_wMarch73 > 0)
        {
            float marchFactor = ((float)M3CC_BUFF.BUFF_wMarch73) * 0.01f;
            seconds = Mathf.CeilToInt((float)(((float)seconds) * marchFactor));
        }
        return seconds;
    }

    /// <summary>
    /// Sums wNum2 times nCapacity over the entries: 3 ships of capacity 100 and 2 of capacity 50
    /// give 400. Ship ids missing from mb.ship_map add nothing, and an empty array gives 0.
    /// </summary>
    public static int COMBAT_GetTruckNum(ref TECombatAShip[] TEShip)
    {
        int total = 0;
        int length = TEShip.Length;
        for (int i = 0; i < length; i++)
        {
            TECombatAShip ship = TEShip[i];
            int wShipID = ship.wShipID1;
            int count = ship.wNum2;
            if (mb.ship_map.ContainsKey(wShipID))
            {
                mb_ship shipDef = mb.ship_map[wShipID];
                total += count * shipDef.nCapacity;
            }
        }
        return total;
    }
}

public static class M3CC_ENEMY
{
    public static ArrayList IDs;

    static M3CC_ENEMY()
    {
        M3CC_ENEMY.IDs = new ArrayList();
    }

    /// <summary>
    /// Replaces the list with a fresh snapshot, so later changes to the map show up only after
    /// another call.
    /// </summary>
    public static void CopyEnemyToList()
    {
        M3CC_ENEMY.IDs = new ArrayList(CombatData.s_TeCombatDMap.Values);
        M3CC_ENEMY.IDs.Sort(new TECombatHighToLowComparer());
    }

    public static int GetMAX()
    {
        return M3CC_ENEMY.IDs.Count;
    }

    /// <summary>
    /// Any index outside 0 to Count-1 returns null, which includes every index on an empty list.
    /// </summary>
    public static TECombatDSCard GetTE(int item)
    {
        int count = M3CC_ENEMY.IDs.Count;
        if ((item < 0) || (item > (count - 1)))
        {
            return null;
        }
        return (TECombatDSCard)M3CC_ENEMY.IDs[item];
    }

    private class TECombatHighToLowComparer : IComparer
    {
        public TECombatHighToLowComparer()
        {
        }

        /// <summary>
        /// Returns -1 when x has the larger qwID1, which sorts larger ids first. Equal ids compare
        /// as 0, and ArrayList.Sort may leave them in any order.
        /// </summary>
        public int Compare(object x, object y)
        {
            TECombatDSCard card = (TECombatDSCard)x;
            TECombatDSCard other = (TECombatDSCard)y;
            if (other.qwID1 < card.qwID1)
            {
                return -1;
            }
            if (other.qwID1 > card.qwID1)
            {
                return 1;
            }
            return 0;
        }
    }
}
