/*
 * Builds an ordered list of item IDs from mb.item_limit_map and computes the craft time and the
 * largest craftable count for an item. CopyMadeToList rebuilds IDs: it optionally filters by
 * IDs_item_cate and splits entries by comparing each unlock grade with the build level. Items
 * already unlocked come first, sorted by ID, followed by locked items sorted by unlock grade and
 * then nSortVal. GetProp reads that list by index, so CopyMadeToList must run first.
 * MADECOUNT_prop takes the smallest ratio of owned resources and props to the item's costs, capped
 * at 100.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Linq;

public static class M3CC_PROP
{
    /// <summary>
    /// Category filter for CopyMadeToList: any value of 0 or below keeps every category, and a
    /// positive value keeps only entries whose nType matches.
    /// </summary>
    public static int IDs_item_cate = 0;
    /// <summary>
    /// Staging list of locked entries, refilled on every CopyMadeToList call.
    /// </summary>
    private static List<mb_item_limit> IDs_slock = new List<mb_item_limit>(5); //unlock list
    /// <summary>
    /// Staging list of unlocked IDs, refilled on every CopyMadeToList call.
    /// </summary>
    private static List<int> IDs_free = new List<int>(5); //free list
    /////////////////
    public static List<int> IDs = new List<int>(5+5);//共10个

    //=================================================/////////////////
    //=================================================/////////////////
    public static void CopyMadeToList()
    {
        // All three lists are cleared so that repeated calls rebuild the result instead of
        // appending to the previous one.
        IDs.Clear();
        IDs_slock.Clear();
        IDs_free.Clear();

        const int MAXCOUNT = 9;
        // The level returned here is the threshold that every entry's nUnlockGrade is compared
        // against below.
        int main_level = BuildData.GetBuildLevel(MAXCOUNT, 1);

        foreach (var item in mb.item_limit_map)
        {
            var val = item.Value;

            if (IDs_item_cate > 0 && val.nType != IDs_item_cate)
                continue;

            // Only a strictly higher grade counts as locked, so an entry whose grade equals
            // main_level lands in the free list.
            if (val.nUnlockGrade > main_level)
            {
                IDs_slock.Add(val);
            }
            else
            {
                IDs_free.Add(val.nID);
            }
        }

        // Orders locked entries by unlock grade, then by nSortVal, before their IDs are copied
        // out.
        IDs_slock.Sort(new UnlockLowToHighComparer());

        foreach (var item in IDs_slock)
        {
            IDs.Add(item.nID);
        }

        //////
        IDs_free.Sort();//以它为基准再排序
        // Unlocked IDs go in front of the locked ones; for example, free {7, 3} and locked [12, 5]
        // give IDs = [3, 7, 12, 5].
        IDs.InsertRange(0, IDs_free);
    }

    //=================================================/////////////////
    //=================================================/////////////////
    public static int GetProp(int item)
    {
        int Count = IDs.Count;
        // Any index outside 0..Count-1, including any index when the list is empty, yields 0
        // instead of throwing.
        if (item < 0 || item > Count - 1)
        {
            return 0;
        }

        return IDs[item];
    }

    //=================================================/////////////////
    //=================================================/////////////////
    static float ACCEL_UpVal()
    {
        int vipLevel = 0;
        // With vipLevel fixed at 0 this always returns 1.0; each level would add 1 percent.
        return 1.0f + vipLevel * 0.01f;
    }

    //=================================================/////////////////
    //=================================================/////////////////
    public static int ACCEL_PropMadeTime(int num, int ms)
    {
        float Coeff = 1.0f / ACCEL_UpVal();

        float tmpTime = ms * num * Coeff;
        // Rounds up, so for example num=3 and ms=1000 with a coefficient of 1/1.01 give 2970.3,
        // which becomes 2971.
        int neededTime = Mathf.CeilToInt(tmpTime);

        return neededTime;
    }

    //=================================================/////////////////
    //=================================================/////////////////
    public static int MADECOUNT_prop(int gID)
    {
        // Upper bound on the result, which is also what is returned when gID is not in item_map or
        // no cost is 1 or more.
        const int infinit_count = 100;
        int MIN_count = infinit_count;

        // Index 0 is a padding 0 so that positions 1..5 line up with the price slots in
        // ResMadeForItem: metal, oil, silicon, uranium, gold.
        int[] NGE_Ressources = new int[]
        {
            0, (int)ChaID.sData.nMetal15, (int)ChaID.sData.nOil16, (int)ChaID.sData.nSilicon17, (int)ChaID.sData.nUranium18, (int)ChaID.sData.nGold14
        };

        if (mb.item_map.ContainsKey(gID))
        {
            mb_item itemData = mb.item_map[gID];

            int[] ResMadeForItem = new int[]
                {
                    0,
                    itemData.priceMetal,
                    itemData.priceOil,
                    itemData.priceSilicon,
                    itemData.priceUnranium,
                    itemData.priceGold
                };
            //////////////////////
            //////////////////////
            //front 5 res
            for (int i = 1; i < ResMadeForItem.Length; i++)
            {
                // Costs below 1 are skipped, which also keeps the division below from dividing by
                // zero.
                if (ResMadeForItem[i] < 1)
                {
                    continue;
                }

                // Integer division floors: 250 metal at a price of 100 allows 2, and the running
                // minimum keeps the scarcest resource.
                MIN_count = Mathf.Min(MIN_count, NGE_Ressources[i] /
                                                 ResMadeForItem[i]);
            }
            /////////////
            /////////////
            //last n props
            int len = itemData.priceProps.Length;
            // priceProps is a flat array of (key, cost) pairs; len/2 drops any unpaired trailing
            // element.
            for (int i = 0; i < len/2; i++)
            {
                int propKey = itemData.priceProps[i * 2 + 0];
                int propCost = itemData.priceProps[i * 2 + 1];

                if (propCost < 1) continue;

                int propNum = PropData.GetPropCount(propKey);
                // Owned count divided by cost, floored, so 5 owned at a cost of 2 allows 2 crafts.
                MIN_count = Mathf.Min(MIN_count, propNum / propCost);
            }
        }

        return MIN_count;
    }

    //===========================================================
    //===========================================================
    class UnlockLowToHighComparer : IComparer<mb_item_limit>
    {
        /// <summary>
        /// Orders by ascending nUnlockGrade and breaks ties by ascending nSortVal, returning the
        /// difference as the comparison result.
        /// </summary>
        public int Compare(mb_item_limit x1, mb_item_limit y1)
        {
            if (x1.nUnlockGrade == y1.nUnlockGrade)
            {
                int val = x1.nSortVal - y1.nSortVal; //nSortVal由低到高
                return val;
            }

            return x1.nUnlockGrade - y1.nUnlockGrade;
        }
    }   
}
