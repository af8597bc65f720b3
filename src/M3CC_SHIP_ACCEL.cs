/*
 * Derives the time multipliers for building, refitting and boosting ships, and counts how many of
 * a ship the player can afford. Refresh reads the two dock levels and the refit and boost levels,
 * looks up the per-level coefficient and sums the tech, VIP and buff bonuses. It then stores one
 * multiplier per activity, and the ACCEL_ methods divide base time by those multipliers and round
 * up. Refresh must run before the time methods, because the build multipliers start at zero.
 * REFITCOUNT_ship and MADECOUNT_ship compare current resources and items against table prices and
 * cap the answer at 100.
 */
using UnityEngine;
/*
策划需求：
    战舰建造时间城堡加速只作用于建造时长上，不能作用于花费的金币上。
	战舰、装备改造、强化、分解花费的金币不变。
	战舰，强化花费的铜、石油，硅，铀，黄金，轴承无影响，只有强化时间时城堡加速生效。
*/
public static class M3CC_SHIP_ACCEL
{
    /// <summary>
    /// Index 0 is dock 1 and index 1 is dock 2; ACCEL_ShipMadeTime reads them by sID - 1.
    /// </summary>
    private static float[] shipMadeAccel = new float[2];//战舰建造加速
    /// <summary>
    /// Refresh writes only indexes 1 and 2, and getMaxLevel reads only those.
    /// </summary>
    public static int[] shipyardLevel = new int[3] { 0, 0, 0 };//战舰船坞等级
    private static float shipRefitAccel = 1.0f;//战舰装备改装加速
    public static int shipRefitLevel = 1;//战舰装备改装等级
    private static float shipBoostAccel = 1.0f;//战舰装备强化加速
    public static int shipBoostLevel = 1;//战舰装备强化等级
    /// <summary>
    /// Number of docks whose level was 1 or more at the last Refresh.
    /// </summary>
    public static int BUFF_n = 0;
	/// <summary>
	/// 刷新战舰建造、改装、强化的加速倍数。
	/// </summary>
	public static void Refresh()
    {
        System.Array.Clear(shipMadeAccel, 0, 2);
        shipBoostLevel = ShipData.getBoostLevel();//（强化阶great.excel）2017.1.9科技改
        shipRefitLevel = ShipData.getRefitLevel();//（升阶改造）
        int[] list = new int[2];
        list[0] = ShipData.getLevel(1);//船坞1战舰等级
        list[1] = ShipData.getLevel(2);//船坞2战舰等级
        shipyardLevel[1] = list[0];    //船坞1战舰等级
        shipyardLevel[2] = list[1];    //船坞2战舰等级
        // Docks with a level below 1 keep this neutral 1.0, because the loop below skips them.
        shipMadeAccel[0] = 1.0f;       //船坞1加速倍数
        shipMadeAccel[1] = 1.0f;       //船坞2加速倍数
        shipRefitAccel = 1.0f;
        shipBoostAccel = 1.0f;
        BUFF_n = 0;

        // This default applies when cmndef_map has no entry 12.
        float fVal = 5;     //科技干预系数
        if (mb.cmndef_map.ContainsKey(12))
        {
            mb_cmndef pTable = mb.cmndef_map[12];
            fVal = pTable.fVal;//2017.1.9 great表接管
        }
        //2017.7.22：目前都统一改为net表科技
        M3CC_TECH.CopyToShipMadeSpeed();
        int nTech = M3CC_TECH.TECH_ShipMadeSpeed_UpVal; //科技干预值
        //科技干预值+VIP干预值+BUFF干预值=联合干预值。
        nTech = nTech + M3CC_vip.vip_ShipMadeUp + M3CC_BUFF_post.BUFF_wShipMadePct;
        for (int j = 0; j < 2; j++)
        {
            if (list[j] < 1)
            {
                continue;
            }
            // Example: a combined bonus of 10, dock level 3 and coefficient 5 give 1 + (10 + 2 *
            // 5) * 0.01 = 1.2.
            shipMadeAccel[j] = 1f + (nTech + (list[j] - 1) * fVal) * 0.01f;//建造正常加速倍数（科技干预值+（战舰等级差-1）* 干预系数），最后总加速倍数
            BUFF_n++;
        }
        // A level of 0 or less leaves the multiplier at 1.0, so refit times stay unchanged.
        if (shipRefitLevel > 0)
        {
            shipRefitAccel = 1f + (nTech + (shipRefitLevel - 1) * fVal) * 0.01f;//装备改装或升阶加速倍数（科技干预值+（战舰等级差-1）* 干预系数)，最后总加速倍数
        }
        if (shipBoostLevel > 0)
        {
            shipBoostAccel = 1f + (nTech + (shipBoostLevel - 1) * fVal) * 0.01f;//装备强化加速倍数（科技干预值+（战舰等级差-1）* 干预系数)，最后总加速倍数
        }
    }//end Refresh
    //规划基地打开时使用CreateShipSubUI
    public static int getMaxLevel()
    {
        return UnityEngine.Mathf.Max(shipyardLevel[1], shipyardLevel[2]);
    }
    /// <summary>
    /// 加速所用
    /// </summary>
    /// <returns></returns>
    public static int getBoostLevel()
    {
        return shipBoostLevel;
    }
	/// <summary>
	/// 战舰的建造时间 = 战舰原本建造时间 * 战舰数量 / 船坞加速倍数。
	/// </summary>
	/// <param name="sID"></param>
	/// <param name="num"></param>
	/// <param name="ms"></param>
	/// <returns></returns>
	public static int ACCEL_ShipMadeTime(int sID, int num, int ms)
    {
        if (sID < 1)//mb.shipyardData表中战舰等级最小是1级，所以战舰等级小于1级的时候，返回的时间为0
        {
            return 0;
        }
        // Only sID 1 or 2 fits the two-element array. Example: ms 1000, num 3 and multiplier 1.2
        // give 3000 / 1.2 = 2500, and any fraction rounds up.
        float fInvAccel = 1.0f / shipMadeAccel[sID - 1];//sID等于1和2为船坞1和船坞2
        float fMS = (float)ms * (float)num * fInvAccel;
        return Mathf.CeilToInt(fMS);
    }
	/// <summary>
	/// 改造战舰的时间 = 战舰原本改造时间 * 数量 / 改装加速倍数。在newfigureParmas中使用到
	/// </summary>
	/// <param name="num"></param>
	/// <param name="ms"></param>
	/// <returns></returns>
	public static int ACCEL_ShipRefitTime(int num, int ms)
    {
        // The multiplier is 1.0 when the refit level was not positive, so the result is then just
        // ms * num.
        float fInvAccel = 1.0f / shipRefitAccel;
        float fMS = (float)ms * (float)num * fInvAccel;
        return Mathf.CeilToInt(fMS);
    }
	/// <summary>
	/// 强化战舰的时间 = 战舰原本的强化时间 * 数量 / 强化加速倍数。
	/// </summary>
	/// <param name="num"></param>
	/// <param name="ms"></param>
	/// <returns></returns>
	public static int ACCEL_ShipBoostTime(int num, int ms)
    {
        float fInvAccel = 1.0f / shipBoostAccel;
        float fMS = (float)ms * (float)num * fInvAccel;
        return Mathf.CeilToInt(fMS);
    }
	/// <summary>
	/// 战舰改造的时候，AND改造材料够不够,最大不会改超过100
	/// </summary>
	/// <param name="gID">战舰ID</param>
	/// <returns></returns>
	public static int REFITCOUNT_ship(int gID)
    {
        // 100 is both the cap and the result when gID has no refit entry.
        int val = 100;
        //第0个是超出数量最大值，不会遍历到下面。
        int[] arry = new int[] { 0, (int)ChaID.sData.nMetal15, (int)ChaID.sData.nOil16, (int)ChaID.sData.nSilicon17, (int)ChaID.sData.nUranium18, (int)ChaID.sData.nGold14 };
        if (mb.ship_lvlup_map.ContainsKey(gID))
        {
            mb_ship_lvlup refit = mb.ship_lvlup_map[gID];
            int[] array2 = new int[] { 0, refit.priceMetal, refit.priceOil, refit.priceSilicon, refit.priceUranium, refit.priceGold };
            // Starting at 1 skips placeholder slot 0, and a price below 1 means the resource is
            // not needed. Example: 1000 metal at price 300 allows 3 and 500 oil at price 100
            // allows 5, so val becomes 3.
            for (int i = 1; i < 6; i++)
            {//金5个资源类型
                if (array2[i] < 1)
                {
                    continue;
                }
                val = Mathf.Min(val, arry[i] / array2[i]);
            }
            // priceItem holds pairs of item ID and count; integer halving ignores an odd trailing
            // element.
            int num = refit.priceItem.Length / 2;
            for (int j = 0; j < num; j++)
            {//物品
                int nPropID = refit.priceItem[j * 2];
                int priceNum = refit.priceItem[j * 2 + 1];
                if (priceNum < 1) continue;
                int havePropNum = 0;
                // An ID found in neither table counts as none owned, which makes val 0.
                if (mb.ship_app_map.ContainsKey(nPropID))
                {//战船也可以强制转型物品花费
                    havePropNum = ShipData.GetShipCount(nPropID);
                }
                else if (mb.item_app_map.ContainsKey(nPropID))
                {
                    havePropNum = PropData.GetPropCount(nPropID);
                }
                val = Mathf.Min(val, havePropNum / priceNum);
            }
        }
        return val;
    }
	/// <summary>
	/// 建造战舰的时候，AND战舰材料够不够，最大数量不会超过100
	/// </summary>
	/// <param name="gID">战舰ID</param>
	/// <returns></returns>
	public static int MADECOUNT_ship(int gID)
    {
        int val = 100;
        //第0个是超出数量最大值，不会遍历到下面。
        int[] arry = new int[] { 0, (int)ChaID.sData.nMetal15, (int)ChaID.sData.nOil16, (int)ChaID.sData.nSilicon17, (int)ChaID.sData.nUranium18, (int)ChaID.sData.nGold14 };
        // Same resource check as REFITCOUNT_ship, without an item cost; an unknown gID returns
        // 100.
        if (mb.ship_made_map.ContainsKey(gID))
        {
            mb_ship_made made = mb.ship_made_map[gID];
            int[] array2 = new int[] { 0, made.priceMetal, made.priceOil, made.priceSilicon, made.priceUnrauim, made.priceGold };
            for (int i = 1; i < 6; i++)
            {//金5个资源类型
                if (array2[i] < 1)
                {
                    continue;
                }
                val = Mathf.Min(val, arry[i] / array2[i]);
            }
        }
        return val;
    }
}
