/*
 * Decides whether a mission condition is met, formats its progress text, and maps gameplay events
 * onto daily-task counters. Each condition arrives as an int array: the first entry is a Condition
 * code, and the later entries hold a target, or an id plus a required value. MISSION_Done and
 * GetCondits switch on that same code and read the same player data, static daily counters and
 * building, ship and hero maps through the Get helpers, so a new code needs a case in both.
 * GetGPResource refreshes several static buff tables before combining them into one resource
 * output figure.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class M3CC_MISSION
{
    /// <summary>
    /// Codes below 100 are checked against persistent player state. Codes 101 to 108 are daily
    /// counters compared against DAILIES_TaskVal. Code 0 has no case in MISSION_Done, so it always
    /// reports not met.
    /// </summary>
    public enum Condition
    {
        /// <summary>
        /// 无条件
        /// </summary>
        condit_0 = 0,
        /// <summary>
        /// pvp等级
        /// </summary>
        condit_pvp = 1,
        /// <summary>
        /// 建筑等级
        /// </summary>
        condit_build_lvl = 2,
        /// <summary>
        /// 建筑数量
        /// </summary>
        condit_build_count = 3,
        /// <summary>
        /// 战舰数
        /// </summary>
        condit_warship_count = 4,
        /// <summary>
        /// 通关关卡
        /// </summary>
        condit_gamelvl = 5,
        /// <summary>
        /// PVE等级
        /// </summary>
        condit_pve = 6,
        /// <summary>
        /// 信誉度等级
        /// </summary>
        condit_credit_lvl = 7,
        /// <summary>
        /// 玩家等级
        /// </summary>
        condit_player_rank = 8,
        /// <summary>
        /// 资源容量
        /// </summary>
        condit_mine_capacity = 9,
        /// <summary>
        /// 代表的最大技能等级
        /// </summary>
        condit_hero_skill_point = 10,

        #region 每日任务

        /// <summary>
        /// 制造战舰数
        /// </summary>
        condit_ship_made_count = 101,        //生产战舰数
        /// <summary>
        /// 建筑升级次数
        /// </summary>
        condit_build_upgrade_count = 102,    //建筑升级（完成）次数
        /// <summary>
        /// 科技升级次数
        /// </summary>
        condit_tech_upgrade_count = 103,     //科技升级（完成）次数
        /// <summary>
        /// PVE参与次数
        /// </summary>
        condit_pve_count = 104,              //PVE参与次数
        /// <summary>
        /// 关卡挑战次数
        /// </summary>
        condit_gamelvl_count = 105,          //关卡挑战次数
        /// <summary>
        /// PVP挑战次数
        /// </summary>
        condit_pvp_count = 106,        //PVP挑战次数
        /// <summary>
        /// 消耗钻石
        /// </summary>
        condit_gem_count = 107,        //消耗钻石
        /// <summary>
        /// 训练顾问
        /// </summary>
        condit_training_count = 108,           //训练顾问
        #endregion
    }
    /// <summary>
    /// Current daily task state. GetCondits shows progress only for the task whose id equals
    /// DAILIES_TaskID. MISSION_Done compares DAILIES_TaskVal with condits[1] for codes 101 to 108
    /// without checking the id.
    /// </summary>
    public static int DAILIES_TaskID = 0;
    public static int DAILIES_TaskVal;
    public static int DAILIES_DoneTimes;
    public static int DAILIES_ResetTimes;
    /// <summary>
    /// Returns true when the condition in condits is met, and an unknown code falls through to
    /// false. Every case tests required &lt;= current, so reaching the target exactly counts as
    /// met.
    /// </summary>
    public static bool MISSION_Done(ref int[] condits)
    {

        CharData pData = ChaID.sData;
        switch (condits[0])
        {
            // For every daily code the target is condits[1]. A target of 5 with DAILIES_TaskVal 5
            // returns true, and with DAILIES_TaskVal 4 it returns false.
            case 101: return condits[1] <= DAILIES_TaskVal;

            case 102: return condits[1] <= DAILIES_TaskVal;

            case 103: return condits[1] <= DAILIES_TaskVal;

            case 104: return condits[1] <= DAILIES_TaskVal;

            case 105: return condits[1] <= DAILIES_TaskVal;

            case 106: return condits[1] <= DAILIES_TaskVal;

            case 107: return condits[1] <= DAILIES_TaskVal;

            case 108: return condits[1] <= DAILIES_TaskVal;

            // condits[1] is the building id and condits[2] the required level. The level is
            // checked against the highest level of any building with that id, which is 0 when none
            // is built.
            case 2:  //需要建筑等级
                int byLV2 = GetBuildLevel(condits[1]);
                int lvl2 = condits[2];
                return lvl2 <= byLV2;
            case 3:  //需要建筑数量
                int byBCount = GetBuildCount(condits[1]);
                int val3 = condits[2];
                return val3 <= byBCount;
            // condits[1] is the ship id, and an id missing from the ship map counts as zero ships.
            case 4:  //需要战舰数量
                int byCount = GetWarshipCount(condits[1]);
                int val4 = condits[2];
                return val4 <= byCount;
            case 5:  //通过关卡
                // condits[1] and condits[2] are folded into one stage number. Above chapter index
                // 15 it is 14000 plus condits[2], checked against nGameLvlStone97. Otherwise each
                // chapter has 16 stages, so chapter 3, stage 5 gives 10000 + 2 * 16 + 5 = 10037,
                // checked against nGameLvl62.
                int Lid = 14000 + condits[2];
                if (condits[1] > 15)
                {
                    return Lid <= ChaID.sData.nGameLvlStone97;
                }
                Lid = 10000 + (condits[1] - 1) * 16 + condits[2];
                return Lid <= pData.nGameLvl62;
            case 6:   //需要PVE特定难度值
                int val6 = condits[1];
                return val6 <= pData.byPVELvl77;

            // Code 1 compares against nPVPTimes78, the same field GetCondits prints for it.
            case 1:  //需要PVP特定难度值
                int val1 = condits[1];
                return val1 <= pData.nPVPTimes78;
            // Met-check uses byHonorLevel10, the same value GetCondits displays for this code.
            case 7:  //信誉度
                int val7 = condits[1];
                return val7 <= pData.byHonorLevel10;

            case 8:  //玩家等级
                int val8 = condits[1];
                return val8 <= pData.byRank8;

            // condits[1] selects the resource (1 to 5 in GetGPResource's table). condits[2] is the
            // required output in the same scaled units that GetGPResource returns.
            case 9:  //资源产量达到
                int id_9 = condits[1];
                int outVal = GetGPResource(id_9);
                return condits[2] <= outVal;

            // condits[1] is compared with the largest wSkillVal2 found across the skills of all
            // heroes.
            case 10:  //需要最大技能值
                int nMax = GetMaxHeroSkillPoint();
                int val10 = condits[1];
                return val10 <= nMax;

        }
        return false;
    }
    /// <summary>
    /// 这里不会再进行条件匹配
    /// 除非多做类型判断
    /// </summary>
    /// <param name="condits"></param>
    /// <returns></returns>
    public static string GetCondits(int nTaskID, string sFormat, ref int[] condits)
    {

        string val = "...";

        switch (condits[0])
        {
            // Daily codes show progress capped at the target, and 0 for any task other than the
            // current daily one. A target of 10 with DAILIES_TaskVal 13 shows 10, and with
            // DAILIES_TaskVal 6 it shows 6.
            case 101:
                int iValmake = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iValmake = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iValmake);
                break;

            case 102:
                int iVal2 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal2 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal2);
                break;

            case 103:
                int iVal3 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal3 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal3);
                break;

            case 104:
                int iVal4 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal4 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal4);
                break;

            case 105:
                int iVal5 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal5 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal5);
                break;

            case 106:
                int iVal6 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal6 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal6);
                break;

            case 107:
                int iVal7 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal7 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal7);
                break;

            case 108:
                int iVal8 = 0;
                if (nTaskID == DAILIES_TaskID)
                {
                    iVal8 = Mathf.Min(condits[1], DAILIES_TaskVal);
                }
                val = string.Format(sFormat, iVal8);
                break;

            case 1:  //需要PVP特定难度值
                val = string.Format(sFormat, ChaID.sData.nPVPTimes78);
                break;

            case 6:   //需要PVE特定难度值
                val = string.Format(sFormat, ChaID.sData.byPVELvl77);
                break;

            case 2:  //需要建筑等级
                int byLV2 = GetBuildLevel(condits[1]);
                val = string.Format(sFormat, byLV2);
                break;

            case 7:  //信誉度
                val = string.Format(sFormat, ChaID.sData.byHonorLevel10);
                break;

            case 3:  //需要建筑数量
                int byBCount = GetBuildCount(condits[1]);
                val = string.Format(sFormat, byBCount);
                break;

            case 4:  //需要战舰数量
                int byCount = GetWarshipCount(condits[1]);
                val = string.Format(sFormat, byCount);
                break;


            // Unlike the other cases, which insert raw ints, this output figure goes through
            // Currency.getCurrencyFormat before it is inserted.
            case 9:  //资源产量达到
                int id_9 = condits[1];
                int outVal = GetGPResource(id_9);
                val = string.Format(sFormat, Currency.getCurrencyFormat(outVal));
                break;

            case 8:  //玩家等级
                int val8 = ChaID.sData.byRank8;
                val = string.Format(sFormat, val8);
                break;

            default:
                val = sFormat;
                break;
        }


        return val;
    }
    /// <summary>
    /// 获取建筑的等级
    /// </summary>
    /// <param name="byID"></param>
    /// <returns></returns>
    public static int GetBuildLevel(int byID)
    {

        // Buildings are copied out of s_BuildingMap into a pooled list. The list is handed back
        // with PutList before the method returns, so it must not be kept past this call.
        SharedList<Build> list = SharedList<Build>.GetList();
        Dictionary<int, Build>.Enumerator eno = BuildData.s_BuildingMap.GetEnumerator();
        while (eno.MoveNext())
        {
            list.Add(eno.Current.Value);
        }
        int cc = list.Count;
        byte maxLevel = 0;
        for (int X = 0; X < cc; X++)
        {
            Build p = list[X];
            // The id is compared after a byte cast, so only its low eight bits take part. The
            // maximum starts at 0, so no match yields level 0.
            if (p.byBuildID1 == (byte)byID)
            {
                if (p.byLevel3 > maxLevel)
                {
                    maxLevel = p.byLevel3;
                }
            }
        }
        SharedList<Build>.PutList(list);
        return (int)maxLevel;
    }

    /// <summary>
    /// 获取建筑的数量
    /// </summary>
    /// <param name="byID"></param>
    /// <returns></returns>
    public static int GetBuildCount(int byID)
    {
        // Counts every building whose id matches, using the same pooled-list pattern as
        // GetBuildLevel.
        SharedList<Build> list = SharedList<Build>.GetList();
        Dictionary<int, Build>.Enumerator eno = BuildData.s_BuildingMap.GetEnumerator();
        while (eno.MoveNext())
        {
            list.Add(eno.Current.Value);
        }
        int cc = list.Count;
        int outC = 0;
        for (int X = 0; X < cc; X++)
        {
            Build p = list[X];
            if (p.byBuildID1 == (byte)byID)
            {
                outC += 1;
            }
        }
        SharedList<Build>.PutList(list);
        return outC;
    }

    /// <summary>
    /// 战舰的数量
    /// </summary>
    /// <param name="byShipID"></param>
    /// <returns></returns>
    static int GetWarshipCount(int byShipID)
    {
        // The key is checked before the lookup, so an unknown ship id gives 0 instead of throwing.
        if (ShipData.s_ShipMap.ContainsKey(byShipID))
        {
            WarShip ship = ShipData.s_ShipMap[byShipID];
            return ship.wNum2;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 最大技能等级
    /// </summary>
    /// <returns></returns>
    static int GetMaxHeroSkillPoint()
    {
        // Scans every skill of every hero card. With no heroes or no skills the result stays 0,
        // and negative values never raise it.
        int max = 0;
        Dictionary<int, HeroSCard>.Enumerator eno = HeroSData.s_HeroSMap.GetEnumerator();
        while (eno.MoveNext())
        {
            HeroSCard data = eno.Current.Value;
            for (int i = 0, count = data.proSkill.Length; i < count; i++)
            {
                HeroSkill skill = data.proSkill[i];
                int val = skill.wSkillVal2;
                if (max < val)
                    max = val;
            }
        }
        return max;
    }

    static int GetGPResource(int id)
    {
        // These four calls run before any growth value is read below, so the static fields used in
        // the sum hold whatever these calls set.
        RESOURCE_GrowTe.RefreshBuffGrow();
        M3CC_TECH.CopyToMineGrow();
        M3CC_TECH.CopyToStoragePoint();
        M3CC_BUFF_gamelvl.CopyToBUFF();

        // Index 0 is a zero placeholder so that ids 1 to 5 line up with the five resource growth
        // buffs. Any id outside 0 to 5 throws from this array.
        int[] baseGrowPoints = {
            0,
            RESOURCE_GrowTe.BUFF_MetalGrow, 
            RESOURCE_GrowTe.BUFF_OilGrow, 
            RESOURCE_GrowTe.BUFF_SiliconGrow, 
            RESOURCE_GrowTe.BUFF_UraniumGrow, 
            RESOURCE_GrowTe.BUFF_GoldGrow
        };
        // Percentage bonuses from buffs, tech, VIP, post and fortress are summed here, then
        // applied to the base growth below.
        int iExp = baseGrowPoints[id] + 
                    M3CC_BUFF_gamelvl.BUFF_wMineGrow[id] + 
                    M3CC_TECH.TECH_GrowPoint[id] +
                    M3CC_vip.vip_ResGrowUp +
                    M3CC_BUFF_post.BUFF_wResGrow +
                    M3CC_FORTRESS.BUFF_ResGrow_UpVal;

        // Worked example: normal 100 and iExp 25 give fExp 0.25, so the result is 100 +
        // floor(25.0) = 125, and 125 * 60 = 7500. The bonus part is floored, so normal 3 with a 10
        // percent bonus adds floor(0.3) = 0.
        float fExp = iExp * 0.01f;
        int normal = RESOURCE_GrowTe.RESOURCE_GrowPoint[id] + RESOURCE_GrowTe.ccResAddition;//矿产国内生产力
        int normalRealResult = normal + Mathf.FloorToInt(normal * fExp);
        int normalPerHour = normalRealResult * 60;//每小时的产量
        return normalPerHour;
    }

    /// <summary>
    /// Tells whether an event of type te advances the daily counter for condit; combatType matters
    /// only for te 3. Code 101 accepts te 2, 7 or 9, 102 needs te 1 and 103 needs te 4. Codes 104,
    /// 106 and 105 all need te 3, with combatType 3, 1 and 2 respectively. Codes 107, 108 and all
    /// others return false.
    /// </summary>
    public static bool IsDealteInCondits(int condit, int te, int combatType)
    {
        switch (condit)
        {
            case 102: return te == 1;
            case 101: return te == 2 || te == 9 || te == 7;
            case 103: return te == 4;
            case 104: return te == 3 && combatType == 3;
            case 106: return te == 3 && combatType == 1;
            case 105: return te == 3 && combatType == 2;
            default:
                return false;
        }
    }

}
