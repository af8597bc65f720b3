/*
 * Turns the player's tech levels into cached bonus numbers. ToStatsTechData must run first,
 * because it rebuilds TechData.s_TechMap from the levels held in ChaID.sData. The CopyTo methods
 * then look up each tech's row in mb.tech_map by a key built from tech id and level, and store
 * that row's nUpVal in static fields. RetryToUpgrade checks building level and resources before an
 * upgrade, while GetTechUpVal and GetTechDevTime add activity bonuses from ArenaData on top of
 * table values.
 */
using System;
using UnityEngine;

public class M3CC_TECH
{
    /// <summary>
    /// IndexOf gives -1 when gID is absent, and the test rejects it. For example, gID 1
    /// has index 0 and returns true, as do gIDs 2 to 8.
    /// </summary>
    public static bool TECH_StatsShip(int gID)
    {
        int[] array = new int[]
        {
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8
        };
        int num2 = Array.IndexOf<int>(array, gID);
        return num2 >= 0 && num2 < array.Length;
    }

    /// <summary>
    /// Tech ids 9 to 14, 21 and 24 get no card, so lookups for them in s_TechMap fail. The map is
    /// cleared before it is filled, and Dictionary.Add throws on a repeated key, so every id here
    /// must stay unique.
    /// </summary>
    public static void ToStatsTechData()
    {
        TechSCard[] array = new TechSCard[]
        {
            new TechSCard(1, ChaID.sData.byTechZLAttack45),
            new TechSCard(2, ChaID.sData.byTechZLLife46),
            new TechSCard(3, ChaID.sData.byTechQTAttack47),
            new TechSCard(4, ChaID.sData.byTechQTLife48),
            new TechSCard(5, ChaID.sData.byTechXYAttack49),
            new TechSCard(6, ChaID.sData.byTechXYLife50),
            new TechSCard(7, ChaID.sData.byTechHMAttack51),
            new TechSCard(8, ChaID.sData.byTechHMLife52),
            new TechSCard(15, ChaID.sData.byTechMetalGrow53),
            new TechSCard(16, ChaID.sData.byTechOilGrow54),
            new TechSCard(17, ChaID.sData.byTechSiliconGrow55),
            new TechSCard(18, ChaID.sData.byTechUraniumGrow56),
            new TechSCard(19, ChaID.sData.byTechGoldGrow57),
            new TechSCard(20, ChaID.sData.byTechCombatExp58),
            new TechSCard(22, ChaID.sData.byTechMoveSpeed59),
            new TechSCard(23, ChaID.sData.byTechBuildSpeed60),
            new TechSCard(25, ChaID.sData.byTechResGrow61),
            new TechSCard(26, ChaID.sData.byTechMadeSpeed98),
            new TechSCard(27, ChaID.sData.byTechJJAttack126),
            new TechSCard(28, ChaID.sData.byTechJJLife127)
        };
        TechData.s_TechMap.Clear();
        int num = array.Length;
        for (int i = 0; i < num; i++)
        {
            TechData.s_TechMap.Add(array[i].nID, array[i]);
        }
    }

    /// <summary>
    /// CopyToMineGrow fills indexes 1 to 5 from techs 15 to 19; index 0 stays 0.
    /// </summary>
    public static int[] TECH_GrowPoint = new int[6];

    public static int TECH_StoragePoint_UpVal = 0;

    public static int TECH_MoveSpeed_UpVal = 0;

    public static int TECH_ShipMadeSpeed_UpVal = 0;

    public static int TECH_ZL_nAP = 0;

    public static int TECH_ZL_nHP = 0;

    public static int TECH_QT_nAP = 0;

    public static int TECH_QT_nHP = 0;

    public static int TECH_XY_nAP = 0;

    public static int TECH_XY_nHP = 0;

    public static int TECH_HM_nAP = 0;

    public static int TECH_HM_nHP = 0;

    public static int TECH_JJ_nAP = 0;

    public static int TECH_JJ_nHP = 0;

    /// <summary>
    /// Clears every slot before the empty-map check, so with no cards every grow bonus reads 0. A
    /// tech whose level has no table row also leaves its slot at 0.
    /// </summary>
    public static void CopyToMineGrow()
    {
        Array.Clear(TECH_GrowPoint, 0, 6);
        if (TechData.s_TechMap.Count < 1)
        {
            return;
        }
        int num = 1;
        int num2 = 0;
        // Tech i lands in slot i minus 14: tech 15 goes to slot 1 and tech 19 goes to slot 5.
        for (int i = 15; i < 20; i++)
        {
            TechSCard techSCard = TechData.s_TechMap[i];
            num2 = mb.PosAndIDToU16(i, (int)techSCard.nLevel);
            if (mb.tech_map.ContainsKey(num2))
            {
                mb_tech mb_tech = mb.tech_map[num2];
                TECH_GrowPoint[num] = mb_tech.nUpVal;
            }
            num++;
        }
    }

    public static void CopyToStoragePoint()
    {
        // Unlike CopyToMineGrow, this returns before resetting when the map is empty, so the old
        // value stays. The level is read from ChaID.sData, not from s_TechMap.
        if (TechData.s_TechMap.Count < 1)
        {
            return;
        }
        TECH_StoragePoint_UpVal = 0;
        int byTechResGrow = (int)ChaID.sData.byTechResGrow61;
        int key = mb.PosAndIDToU16(25, byTechResGrow);
        if (mb.tech_map.ContainsKey(key))
        {
            mb_tech mb_tech = mb.tech_map[key];
            TECH_StoragePoint_UpVal = mb_tech.nUpVal;
        }
    }

    public static void CopyToMoveSpeed()
    {
        if (TechData.s_TechMap.Count < 1)
        {
            return;
        }
        TECH_MoveSpeed_UpVal = 0;
        int byTechMoveSpeed = (int)ChaID.sData.byTechMoveSpeed59;
        int key = mb.PosAndIDToU16(22, byTechMoveSpeed);
        if (mb.tech_map.ContainsKey(key))
        {
            mb_tech mb_tech = mb.tech_map[key];
            TECH_MoveSpeed_UpVal = mb_tech.nUpVal;
        }
    }

    public static void CopyToShipMadeSpeed()
    {
        if (TechData.s_TechMap.Count < 1)
        {
            return;
        }
        TECH_ShipMadeSpeed_UpVal = 0;
        int byTechMadeSpeed = (int)ChaID.sData.byTechMadeSpeed98;
        int key = mb.PosAndIDToU16(26, byTechMadeSpeed);
        if (mb.tech_map.ContainsKey(key))
        {
            mb_tech mb_tech = mb.tech_map[key];
            TECH_ShipMadeSpeed_UpVal = mb_tech.nUpVal;
        }
        int actVal = 0;
        // The activity value is added only when GetActStatus returns true. For example, 10 from
        // the table plus an activity value of 5 gives 15.
        if (ArenaData.GetActStatus(M3CC_ACTId.k_ship_innovation, ref actVal))
        {
            TECH_ShipMadeSpeed_UpVal += actVal;
        }
    }

    /// <summary>
    /// This method has no empty-map check and reads s_TechMap with the indexer. It throws
    /// KeyNotFoundException unless ToStatsTechData has filled ids 1 to 8, 27 and 28.
    /// </summary>
    public static void CopyToShipPro()
    {
        int[] array = new int[10];
        int key = 0;
        // Odd ids give attack and even ids give life, and the assignments below follow that: ids 1
        // and 2 are ZL, up to ids 7 and 8 for HM.
        for (int i = 1; i < 9; i++)
        {
            TechSCard techSCard = TechData.s_TechMap[i];
            key = mb.PosAndIDToU16(i, (int)techSCard.nLevel);
            if (mb.tech_map.ContainsKey(key))
            {
                mb_tech mb_tech = mb.tech_map[key];
                array[i] = mb_tech.nUpVal;
            }
        }
        int[] array2 = new int[3];
        int j = 0;
        while (j < 2)
        {
            // j values 0 and 1 map to techs 27 and 28, which are stored at array2 indexes 1 and 2
            // as JJ attack and life.
            int num = j + 27;
            TechSCard techSCard2 = TechData.s_TechMap[num];
            key = mb.PosAndIDToU16(num, (int)techSCard2.nLevel);
            if (mb.tech_map.ContainsKey(key))
            {
                mb_tech mb_tech2 = mb.tech_map[key];
                array2[j + 1] = mb_tech2.nUpVal;
            }
            j++;
        }
        TECH_ZL_nAP = array[1];
        TECH_ZL_nHP = array[2];
        TECH_QT_nAP = array[3];
        TECH_QT_nHP = array[4];
        TECH_XY_nAP = array[5];
        TECH_XY_nHP = array[6];
        TECH_HM_nAP = array[7];
        TECH_HM_nHP = array[8];
        TECH_JJ_nAP = array2[1];
        TECH_JJ_nHP = array2[2];
    }

    /// <summary>
    /// Returns false in three cases: building 8 is below the requested level, no table row exists
    /// for the tech at that level, or any resource with a price of 1 or more is short.
    /// </summary>
    public static bool RetryToUpgrade(int gID, int level)
    {
        int nID = 8;
        int buildLevel = BuildData.GetBuildLevel(nID, 1);
        if (buildLevel < level)
        {
            return false;
        }
        // Slots 1 to 5 hold metal, oil, silicon, uranium and gold, in the same order as the price
        // array below. The loop never reads slot 0.
        int[] array = new int[]
        {
            0,
            (int)ChaID.sData.nMetal15,
            (int)ChaID.sData.nOil16,
            (int)ChaID.sData.nSilicon17,
            (int)ChaID.sData.nUranium18,
            (int)ChaID.sData.nGold14
        };
        int key = mb.PosAndIDToU16(gID, level);
        if (mb.tech_map.ContainsKey(key))
        {
            mb_tech mb_tech = mb.tech_map[key];
            int[] array2 = new int[]
            {
                0,
                mb_tech.priceMetal,
                mb_tech.priceOil,
                mb_tech.priceSilicon,
                mb_tech.priceUnranium,
                mb_tech.priceGold
            };
            for (int i = 1; i < 6; i++)
            {
                // Prices of 0 are skipped. For example, a priceOil of 500 with only 300 oil
                // returns false.
                if (array2[i] >= 1)
                {
                    if (array[i] < array2[i])
                    {
                        return false;
                    }
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The build activity bonus is added even when no table row exists, so a missing row with an
    /// active bonus of 5 returns 5.
    /// </summary>
    public static int GetTechUpVal(int nTechID, int nLevel)
    {
        int num = 0;
        int key = mb.PosAndIDToU16(nTechID, nLevel);
        if (mb.tech_map.ContainsKey(key))
        {
            mb_tech mb_tech = mb.tech_map[key];
            num = mb_tech.nUpVal;
        }
        int actVal = 0;
        if (ArenaData.GetActStatus(M3CC_ACTId.k_build_innovation, ref actVal))
        {
            num += actVal;
        }
        return num;
    }

    /// <summary>
    /// id is used directly as the tech_map key, so callers must pass the combined key; a missing
    /// key throws KeyNotFoundException.
    /// </summary>
    public static int GetTechDevTime(int id)
    {
        mb_tech mb_tech = mb.tech_map[id];
        int num = mb_tech.nTimeCount;
        int num2 = M3CC_vip.vip_TechDevUp + (int)M3CC_BUFF_post.BUFF_wTechPct;
        int actVal = 0;
        // The bool result is ignored, so whatever value GetActStatus leaves in actVal counts.
        ArenaData.GetActStatus(M3CC_ACTId.k_tech_innovation, ref actVal);
        // The percentages shorten the time: 3600 with a total of 20 gives 3600 / 1.2 = 3000. The
        // int cast drops any fraction.
        num = (int)((double)num / (1.0 + (double)(actVal + num2) * 0.01));
        return num;
    }
}
