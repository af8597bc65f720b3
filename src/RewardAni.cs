/*
 * Drives one reward slot in the UI: an icon sprite from a bound atlas, a name label and a count
 * label, filled from static tag tables, game data maps and the amount to show. Each ToBuild
 * variant records what the slot holds in AutoRewardType (and AutoPropID for items and ships) and
 * sets the icon. Most variants also take a style constant that chooses which label is visible and
 * how the text is laid out. PropIconGiftInit fills an array of these slots in a fixed order from
 * item or ship id pairs and a resource array, and hides the slots it does not use. BindAtlas must
 * run before any ToBuild call, because every one of them sets the icon through mAtlas.
 */
using System.Linq;
using UnityEngine;

public class RewardAni : MonoBehaviour
{
    #region 局部枚举
    /// <summary>
    /// Style values passed to the x1, gem, VIP and captive methods. k_format_0 and k_format_daily
    /// have no branch of their own in these methods, so they hide both labels.
    /// </summary>
    public const int k_format_0 = 0;
    public const int k_format_gift = 1;
    public const int k_format_gotxx = 2;
    public const int k_format_daily = 3;
    public const int k_format_robs = 4;
    #endregion

    public int kItemID;
    #region 静态私有数据
    /// <summary>
    /// Language tags indexed by the same id as IconNamed in ToBuild, ToBuild_exp and ToBuild_honor.
    /// </summary>
    static string[] RewardNamed = new string[]
    {
        string.Empty, //Reward_None = 0,
        "award_1",//Reward_Gold,
        "award_2",//Reward_Dioxide,
        "award_3",//Reward_Molybdenum,
        "award_4",//Reward_Plutonium,
        "award_5",//Reward_Blaze_Matter,
        "award_6",//Reward_Gem,
        "award_10",//Reward_Experience,
        string.Empty,//award_exploit,
        string.Empty,//award_honour,
        string.Empty,//award_alliance_exp,
        "award_11",//award_soldier,
    };

    static string[] IconNamed = new string[]
    {
        "resourse_normal_gem",
        "resourse_normal_metal",
        "resourse_normal_oil",
        "resourse_normal_silicon",
        "resourse_normal_uranium",
        "resourse_normal_gold",
        "player_exp",
        "player_shengwang",
        "player_vip_point",
    };

    /// <summary>
    /// IconNamed_loot and LootNamed both have 15 entries and are indexed by the same loot id. That
    /// id is also the index into the resource array in PropIconGiftInit (2 to 9, 12, 13 and 14).
    /// </summary>
    static string[] IconNamed_loot = new string[]
    {
        string.Empty,//Loot_None = 0,
        string.Empty,//award_item,
        "resourse_normal_gem",
        "resourse_normal_metal",
        "resourse_normal_oil",
        "resourse_normal_silicon",
        "resourse_normal_uranium",
        "resourse_normal_gold",
        "player_exp",
        "player_shengwang",
        "item_xunzhang_07",
        "alliance_point",
        "player_energy",
        "player_cup",
        "player_vip_point",
    };

    static string[] LootNamed = new string[]
    {
        string.Empty,//Loot_None = 0,
        string.Empty,//award_item,
        "award_7",//award_gem,
        "award_1",//Reward_Gold,
        "award_2",//Reward_Dioxide,
        "award_3",//Reward_Molybdenum,
        "award_4",//Reward_Plutonium,
        "award_5",//Reward_Blaze_Matter,
        "award_6",//Reward_Gem,
        "award_10",//Reward_Experience,
        "award_credit",//award_exploit,
        string.Empty,//award_honour,
        "energy",
        "RankBossCup",
        "vip_point",
    };

    /// <summary>
    /// Selected by bySite, so bySite must be 0 or 1. Each entry is a language tag whose text is
    /// used as a format string.
    /// </summary>
    static string[] Str_HeroJail = new string[]
    {
        "hero_jail",
        "hero_jail_defense"
    };

    static string[] Str_HeroRecuse = new string[]
    {
        "hero_recuse",
        "hero_recuse_defense"
    };
    #endregion

    #region 图集构件
    public UISprite propIcon;
    public UILabel namedLabel;
    public UILabel propCountLabel;
    #endregion

    #region 数据

    /// <summary>
    /// Set by BindAtlas and null until then.
    /// </summary>
    IconAtlasList mAtlas;

    /// <summary>
    /// Written by every ToBuild variant. It holds the loot or reward index for the resource
    /// methods, 1 for items and ships, and fixed codes such as 14 for VIP points or 100 for double
    /// gems.
    /// </summary>
    public int AutoRewardType = 0;
    public int AutoPropID = 0;

    #endregion

    /// <summary>
    /// The three Init methods differ only in the font scale constants applied to the two labels.
    /// </summary>
    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_REWARD_LOC);
        M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_REWARD_LOC);
    }
    public void InitGiftGotxx()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_001);
        M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_COUNT_003);
    }
    public void InitDonateGotxx()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_REWARD_LOC);
        M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_COUNT_004);
    }
    public void BindAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }

    /// <summary>
    /// id must be valid for both IconNamed (9 entries) and RewardNamed (12 entries), so it must be
    /// 0 to 8. The count comes from vals[id], formatted by Currency.get_dot_1.
    /// </summary>
    public void ToBuild(int id, ref int[] vals)
    {
        AutoRewardType = id;
        mAtlas.SetSprite(propIcon, IconNamed[id]);
        namedLabel.text = mb.GetLangByTag(RewardNamed[id]);
        propCountLabel.text = Currency.get_dot_1(vals[id]);
    }
    public void ToBuild_loot(int id, ref int[] vals)
    {
        AutoRewardType = id;
        mAtlas.SetSprite(propIcon, IconNamed_loot[id]);
        namedLabel.text = mb.GetLangByTag(LootNamed[id]);
        propCountLabel.text = Currency.get_dot_1(vals[id]);
    }
    /// <summary>
    /// Same lookup as ToBuild_loot, with style deciding the layout. Gift shows only the count
    /// label, as a raw number. Gotxx puts the name and the formatted amount together in the name
    /// label. Robs colours the name label, and any other style hides both labels.
    /// </summary>
    public void ToBuild_loot_x1(int id, ref int[] vals, int style)
    {
        AutoRewardType = id;
        mAtlas.SetSprite(propIcon, IconNamed_loot[id]);
        if (style == k_format_gift)
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
            propCountLabel.text = string.Format("*{0}", vals[id]);
        }
        else if (style == k_format_gotxx)
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            string arg1 = mb.GetLangByTag(LootNamed[id]);
            string arg2 = Currency.get_dot_1(vals[id]);
            namedLabel.text = string.Format("{0}*{1}", arg1, arg2);
        }
        else if (style == k_format_robs)
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            string arg1 = mb.GetLangByTag(LootNamed[id]);
            string arg2 = Currency.get_dot_1(vals[id]);

            // Uses NGUI colour tags: a negative cost is shown red with a minus sign, a positive
            // one green with a plus sign, and zero uncoloured. The magnitude is formatted from the
            // absolute value, so -500 is written as the currency-formatted 500 after a minus sign.
            int cost = vals[id];
            string cost_s = Currency.getCurrencyFormat(Mathf.Abs(cost));
            string outformat = "{0}  {1}";
            if (cost < 0)
            {
                outformat = "[FF0000]{0}  -{1}[-]";
            }
            else if (cost > 0)
            {
                outformat = "[00FF00]{0}  +{1}[-]";
            }
            namedLabel.text = string.Format(outformat, arg1, cost_s);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
    }

    /// <summary>
    /// Uses the entries at index 6 of IconNamed and RewardNamed and records AutoRewardType 8.
    /// ToBuild_honor likewise uses index 7 and records 9.
    /// </summary>
    public void ToBuild_exp(int num)
    {
        AutoRewardType = 8;
        mAtlas.SetSprite(propIcon, IconNamed[6]);
        namedLabel.text = mb.GetLangByTag(RewardNamed[6]);
        propCountLabel.text = Currency.get_dot_1(num);
    }
    public void ToBuild_honor(int num)
    {
        AutoRewardType = 9;
        mAtlas.SetSprite(propIcon, IconNamed[7]);
        namedLabel.text = mb.GetLangByTag(RewardNamed[7]);
        propCountLabel.text = Currency.get_dot_1(num);
    }

    /// <summary>
    /// The icon comes from the alliance skill table when n is listed there, otherwise from the
    /// fixed alliance_point sprite. The count is shown in gift layout as an asterisk followed by
    /// val.
    /// </summary>
    public void ToBuild_horde_point(int n, int val)
    {
        int style = k_format_gift;
        AutoRewardType = 11;
        if (mb_horde_sp.horde_skill_app_map.ContainsKey(n))
        {
            mb_horde_skill_app p = mb_horde_sp.horde_skill_app_map[n];
            mAtlas.SetSprite(propIcon, p.szIconAddr);
        }
        else
        {
            mAtlas.SetSprite(propIcon, "alliance_point");
        }

        if (style == k_format_gift)
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
            propCountLabel.text = string.Format("*{0}", val);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
    }
    /// <summary>
    /// An unknown hero id hides both labels and leaves the icon as it was, because the sprite is
    /// only set inside the found branch. The jail tag's text is a format string that receives the
    /// hero's localised name as {0}.
    /// </summary>
    public void ToBuild_captive(int bySite, int nHeroID, int style)
    {
        AutoRewardType = 16;
        if (mb_explore_sp.explore_hero_app_map.ContainsKey(nHeroID))
        {
            mb_explore_hero_app p = mb_explore_sp.explore_hero_app_map[nHeroID];
            mAtlas.SetSprite(propIcon, p.szIconAddr);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            string arg1 = mb.GetLangByTag(Str_HeroJail[bySite]);
            string arg2 = mb.GetLangByTag(p.szName);
            namedLabel.text = string.Format(arg1, arg2);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
        }
    }
    /// <summary>
    /// Like ToBuild_captive, but the rescue format receives n1 as {0} and the hero name as {1}.
    /// </summary>
    public void ToBuild_recuse(string n1,  int bySite, int nHeroID, int style)
    {
        AutoRewardType = 17;
        if (mb_explore_sp.explore_hero_app_map.ContainsKey(nHeroID))
        {
            mb_explore_hero_app p = mb_explore_sp.explore_hero_app_map[nHeroID];
            mAtlas.SetSprite(propIcon, p.szIconAddr);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            string arg1 = mb.GetLangByTag(Str_HeroRecuse[bySite]);
            string arg2 = mb.GetLangByTag(p.szName);
            namedLabel.text = string.Format(arg1, n1, arg2);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
        }
    }
    /// <summary>
    /// In gotxx layout the VIP tag from LootNamed (index 14, matching AutoRewardType) is itself the
    /// format string, with the amount from Currency.get_dot_2 as {0}.
    /// </summary>
    public void ToBuild_VIP_point(int val, int style)
    {
        AutoRewardType = 14;
        mAtlas.SetSprite(propIcon, IconNamed[8]);

        if (style == k_format_gift)
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
            propCountLabel.text = string.Format("*{0}", val);
        }
        else if (style == k_format_gotxx)
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            string arg1 = mb.GetLangByTag(LootNamed[AutoRewardType]);
            string arg2 = Currency.get_dot_2(val);
            namedLabel.text = string.Format(arg1, arg2);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
    }
    public void ToBuild_gem(int val, int style)
    {
        AutoRewardType = 2;
        mAtlas.SetSprite(propIcon, IconNamed_loot[2]);
        if (style == k_format_gift)
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
            propCountLabel.text = string.Format("*{0}", val);
        }
        else if (style == k_format_gotxx)
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            string arg1 = mb.GetLangByTag(LootNamed[2]);
            string arg2 = Currency.get_dot_2(val);
            namedLabel.text = string.Format("{0}*{1}", arg1, arg2);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
    }

    /// <summary>
    /// Indexes ship_app_map directly, so nShipID must be present. PropIconGiftInit checks the key
    /// before it calls the x1 variant; the prop methods follow the same rule with item_app_map.
    /// </summary>
    public void ToBuild_ship(int nShipID, int num)
    {
        AutoRewardType = 1;
        AutoPropID = nShipID;
        mb_ship_app p = mb.ship_app_map[nShipID];
        namedLabel.text = mb.GetLangByTag(p.szName);
        propCountLabel.text = Currency.get_dot_2(num);
        mAtlas.SetSprite(propIcon, p.szIconAddr);
    }
    /// <summary>
    /// Shows only the double_gems icon; both labels are hidden and AutoRewardType 100 marks the
    /// slot.
    /// </summary>
    public void ToBuild_double_gems()
    {
        AutoRewardType = 100;
        mAtlas.SetSprite(propIcon, "double_gems");
        M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        M3CC_LABEL.SetTeLabelInst(namedLabel, false);
    }
    public void ToBuild_ship_x1(int nShipID, int num, int style)
    {
        AutoRewardType = 1;
        AutoPropID = nShipID;
        mb_ship_app p = mb.ship_app_map[nShipID];
        mAtlas.SetSprite(propIcon, p.szIconAddr);
        if (style == k_format_gotxx)
        {
            string arg1 = mb.GetLangByTag(p.szName);
            string arg2 = Currency.get_dot_1(num);
            namedLabel.text = string.Format("{0}*{1}", arg1, arg2);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
        else if (style == k_format_gift)
        {
            propCountLabel.text = string.Format("*{0}", num);
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
    }
    public void ToBuild_prop(int nPropID, int num)
    {
        AutoRewardType = 1;
        AutoPropID = nPropID;
        mb_item_app p = mb.item_app_map[nPropID];
        namedLabel.text = mb.GetLangByTag(p.szName);
        propCountLabel.text = Currency.get_dot_1(num);
        mAtlas.SetSprite(propIcon, p.szIconAddr);
    }
    public void ToBuild_prop_x1(int propID, int num, int style)
    {
        AutoRewardType = 1;
        AutoPropID = propID;
        mb_item_app p = mb.item_app_map[propID];
        mAtlas.SetSprite(propIcon, p.szIconAddr);
        if (style == k_format_gotxx)
        {
            string arg1 = mb.GetLangByTag(p.szName);
            string arg2 = Currency.get_dot_1(num);
            namedLabel.text = string.Format("{0}*{1}", arg1, arg2);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
        else if (style == k_format_gift)
        {
            propCountLabel.text = string.Format("*{0}", num);
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(namedLabel, false);
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
        }
    }

    #region 复用
    public static void SetRewardAni(RewardAni s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
    }
    /// <summary>
    /// Fills STab from slot 0 upward and returns how many slots were used. Slots from that count up
    /// to TbBoonNum - 1 are hidden. The order is VIP points from IDs_mine[14], then item or ship
    /// pairs from IDs_prop_x2, then resources at indices 2 to 9, then indices 12 and 13. STab must
    /// hold at least TbBoonNum slots.
    /// </summary>
    public static int PropIconGiftInit(int TbBoonNum, ref RewardAni[] STab, ref int[] IDs_prop_x2, ref int[] IDs_mine, int style)
    {

        int X = 0;
        // The VIP slot is placed before any X < TbBoonNum check, so a positive IDs_mine[14] always
        // takes STab[0].
        if (IDs_mine.Length > 14)
        {
            int row14 = 14;
            int vip_point = IDs_mine[row14];
            if (IDs_mine[row14] > 0)
            {
                RewardAni s = STab[X];
                SetRewardAni(s, true);
                s.ToBuild_VIP_point(vip_point, style);
                X++;
            }
        }

        // Every pair is looked at while slots are free; skipped or unknown pairs leave X unchanged.
        for (int iP = IDs_prop_x2.Length / 2, J = 0; X < TbBoonNum && J < iP; J++)
        {
            // The slot is made visible before the amount and id are checked. When the pair is
            // skipped X does not move, so that slot is either refilled by the next pair or hidden
            // by the final loop.
            RewardAni s = STab[X];
            SetRewardAni(s, true);
            int iID = IDs_prop_x2[J * 2];
            int num = IDs_prop_x2[J * 2 + 1];
            if(num < 1)
            {
                continue;
            }
            // Item ids are tried before ship ids, so an id present in both maps is shown as an
            // item.
            if (mb.item_app_map.ContainsKey(iID))
            {
                s.ToBuild_prop_x1(iID, num, style);
                X++;
            }
            else if (mb.ship_app_map.ContainsKey(iID))
            {
                s.ToBuild_ship_x1(iID, num, style);
                X++;
            }
        }

        if (IDs_mine.Length > 0)
        {
            int row2 = 2;
            // A non-empty IDs_mine is read up to index 9, so it needs at least ten entries. Zero
            // amounts are skipped but negative ones are shown, and the robs style colours those
            // red.
            for (int i = row2; X < TbBoonNum && i < 10; i++)
            {
                if (IDs_mine[i] == 0)
                    continue;

                RewardAni s = STab[X];
                SetRewardAni(s, true);
                s.ToBuild_loot_x1(i, ref IDs_mine, style);
                X++;
            }
        }

        if (IDs_mine.Length > 12)
        {
            bool flag = X < TbBoonNum;
            int row12 = 12;
            if (flag && IDs_mine[row12] > 0)
            {
                RewardAni s = STab[X];
                SetRewardAni(s, true);
                s.ToBuild_loot_x1(row12, ref IDs_mine, style);
                X++;
            }
        }

        if (IDs_mine.Length > 13)
        {
            bool flag = X < TbBoonNum;
            int row13 = 13;
            if (flag && IDs_mine[row13] > 0)
            {
                RewardAni s = STab[X];
                SetRewardAni(s, true);
                s.ToBuild_loot_x1(row13, ref IDs_mine, style);
                X++;
            }
        }

        // Worked example: TbBoonNum 4, IDs_mine[14] 0, one valid pair, IDs_mine[3] 200,
        // IDs_mine[12] 5 and IDs_mine[13] 0. These fill slots 0 to 2, this loop hides slot 3, and
        // 3 is returned.
        for (int I = X; I < TbBoonNum; I++)
        {
            RewardAni s = STab[I];
            SetRewardAni(s, false);
        }
        return X;
    }
    #endregion
}
