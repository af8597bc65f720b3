/*
 * Shows one hot gift offer inside a scrolling list and handles its buttons. Assigning gid or
 * calling ResetItem sets a dirty flag. LateUpdate then hides every panel and rebuilds through
 * ToBuildGift_iap, at most once per frame. For gifts whose item ID is 11001, the rebuild shows the
 * first-purchase panels (Gem1st and Gift1st) instead of the pay button and limit panel. Otherwise
 * it fills in price, discount, the purchase limit and a prop icon from the mb tables. Init finds
 * the child widgets the rebuild writes to, and STabAtlas should be set through SetSTabAtlas
 * beforehand, since the reward slots bind it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPGiftItem : ScrollSurface
{
    /// <summary>
    /// Consumed in LateUpdate, so several changes within one frame trigger a single rebuild.
    /// </summary>
    private bool hasChanged = false;

    int mAutoItemID = 0;
    /// <summary>
    /// Assigning any value, including the current one, schedules a rebuild.
    /// </summary>
    public override int gid { set { mAutoItemID = value; hasChanged = true; } get { return mAutoItemID; } }
    public override void ResetItem() { hasChanged = true; }

    public void SetSTabAtlas(IconAtlasList atlas) { STabAtlas = atlas; }

    GameObject IconDis = null;
    GameObject payButton = null;
    UILabel payBtnLabel = null;
    GameObject shopLimit = null;
    UILabel limitLabel = null;
    UILabel leftTimeLabel = null;
    UILabel discount = null;
    UISprite propIcon = null;
    UILabel priceOldLabel = null;
    UILabel clickview = null;

    private IconAtlasList STabAtlas = null;
    public void Init()
    {
        // Only an item whose ID is still 0 at Init builds the first-purchase gem slot and gift
        // slots. Otherwise STab_gift stays empty.
        if (mAutoItemID == 0)
        {
            InitTabGem1st();

            InitTabGiftItem();
        }


        // Clicking the "BoxColInst" child opens the info popup for the gift's purchase item.
        IconDis = M3CC_LABEL.FindCall_objX(this.gameObject, "BoxColInst");
        UIEventListener.Get(IconDis).onClick = M3UI_onMoreInfoHandler;


        payButton = M3CC_LABEL.FindCall_objX(this.gameObject, "payButton");
        payBtnLabel = M3CC_LABEL.FindCall_labelX(payButton, "Label");
        M3CC_LABEL.SetTeLabelScale(payBtnLabel, M3CC_LABEL.FONT_BUTTON);
        UIEventListener.Get(payButton).onClick = M3UI_onPayGiftBtnHandler;


        shopLimit = M3CC_LABEL.FindCall_objX(this.gameObject, "shopLimit");
        discount = M3CC_LABEL.FindCall_labelX(shopLimit, "discount");
        M3CC_LABEL.SetTeLabelScale(discount, M3CC_LABEL.FONT_HEAD_B001);
        limitLabel = M3CC_LABEL.FindCall_labelX(shopLimit, "limitLabel");
        M3CC_LABEL.SetTeLabelScale(limitLabel, M3CC_LABEL.FONT_BUTTON);
        leftTimeLabel = M3CC_LABEL.FindCall_labelX(shopLimit, "leftTime");
        M3CC_LABEL.SetTeLabelScale(leftTimeLabel, M3CC_LABEL.FONT_MEMO_004);
        propIcon = M3CC_LABEL.FindCall_imgX(shopLimit, "propIcon");
        priceOldLabel = M3CC_LABEL.FindCall_labelX(shopLimit, "priceOld");
        M3CC_LABEL.SetTeLabelScale(priceOldLabel, M3CC_LABEL.FONT_MEMO_005);
        clickview = M3CC_LABEL.FindCall_labelX(shopLimit, "clickview");
        clickview.text = mb.GetLangByTag("clickview");
        M3CC_LABEL.SetTeLabelScale(clickview, M3CC_LABEL.FONT_MEMO_005);
    }

    void M3UI_onMoreInfoHandler(GameObject go)
    {
        HotGiftSCard limit = M3CC_HOT.GetHotGift(mAutoItemID);
        if (limit == null)
        {
            return;
        }
        if (limit.nItemID1 == 11001)
        {
            return;
        }

        // The gift_map key is the item ID plus 10. The purchase item ID is the third '*' field of
        // the first comma-separated entry. For example, "1*5*300,2*9" gives "1*5*300", then "300",
        // then 300. An empty third field becomes 0, and non-numeric text makes int.Parse throw.
        int gid = limit.nItemID1 + 10;
        int purchase_iid = 0;
        if (mb.gift_map.ContainsKey(gid))
        {
            mb_gift m = mb.gift_map[gid];
            string[] values = m.szGift.Split(',');
            if (values.Length > 0)
            {
                string[] vv = (values[0]).Split('*');
                if (vv.Length > 2)
                {
                    purchase_iid = int.Parse(StringLoad_ggg(vv[2]));
                }
            }
        }

        // If the purchase item is missing from item_app_map, including the default 0, no popup is
        // shown.
        if (!mb.item_app_map.ContainsKey(purchase_iid))
        {
            return;
        }

        M3IAPGiftIntro win = M3UI2DParent.GetOrCreateFrame<M3IAPGiftIntro>();
        if (win == null)
        {
            return;
        }
        // Touch protection is switched on before the popup. The first finish callback switches it
        // off, and the fader and scaler run after that.
        M3GameTe.TouchProtect(true);
        win.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        win.AddOnFinished(win.M3UI_DOUpdateFader, true);
        win.AddOnFinished(win.M3UI_DOUpdateScaler, true);

        // The ID returned by GetID_iap must exist in iap_map, because the dictionary indexer
        // throws KeyNotFoundException otherwise.
        int id_iap = mb.GetID_iap(limit.nItemID1);
        mb_iap iapx = mb.iap_map[id_iap];
        win.ToBuild_addvip(iapx.vipPoint);
        win.ToBuild_hotgift(purchase_iid);

        float ren_z = M3UI2DParent.GetNearDEPTH<M3UIGem>(M3UI2DParent.DEPTH_TOP3);
        win.Popup(ren_z);
    }

    void M3UI_onPayGiftBtnHandler(GameObject go)
    {
        HotGiftSCard limit = M3CC_HOT.GetHotGift(mAutoItemID);
        if (limit == null)
        {
            return;
        }
        // For gifts with item ID 11001, the pay button does nothing.
        if (limit.nItemID1 == 11001)
        {
            return;
        }
        // Purchase goes through the gift's iapID4, not its item ID.
        M3TabMonth.ForceIAPStr(limit.iapID4);
    }

    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;

            // Hides everything first. ToBuildGift_iap re-enables only what applies, so if the gift
            // lookup returns null, every panel stays hidden.
            ForceNoMatch();
            ToBuildGift_iap();
        }
    }

    void ForceNoMatch()
    {
        M3CC_LABEL.SetButtonIcon(payButton, false);
        M3CC_LABEL.SetButtonIcon(Gift1st, false);
        M3CC_LABEL.SetButtonIcon(Gem1st, false);
        M3CC_LABEL.SetButtonIcon(shopLimit, false);
    }

    /// <summary>
    /// Turns null or empty into "0", so int.Parse returns 0 for a missing field instead of
    /// throwing.
    /// </summary>
    static string StringLoad_ggg(string s) { if (string.IsNullOrEmpty(s)) { return "0"; } return s; }

    /// <summary>
    /// Writes countdown text behind a fixed prefix. This needs leftTimeLabel, which Init looks up.
    /// </summary>
    public void Stats_cd(string szSecs)
    {
        leftTimeLabel.text = "[@u23F0] " + szSecs;
    }

    /// <summary>
    /// 购买礼包
    /// </summary>
    public void ToBuildGift_iap()
    {
        int _id = mAutoItemID;
        HotGiftSCard limit = M3CC_HOT.GetHotGift(_id);
        if (limit == null)
        {
            return;
        }

        // This flag selects between two mutually exclusive panel sets: pay button plus limit
        // panel, or the two first-purchase panels.
        bool hint_been_player = (limit.nItemID1 == 11001);

        M3CC_LABEL.SetButtonIcon(payButton, !hint_been_player);
        M3CC_LABEL.SetButtonIcon(Gift1st, hint_been_player);
        M3CC_LABEL.SetButtonIcon(Gem1st, hint_been_player);
        M3CC_LABEL.SetButtonIcon(shopLimit, !hint_been_player);

        if (hint_been_player)
        {
            return;
        }

        // build
        {
            // Uses the same derivation as M3UI_onMoreInfoHandler: key is item ID plus 10, then the
            // third '*' field of the first entry.
            int gid = limit.nItemID1 + 10;
            int purchase_iid = 0;
            if (mb.gift_map.ContainsKey(gid))
            {
                mb_gift m = mb.gift_map[gid];
                string[] values = m.szGift.Split(',');
                if (values.Length > 0)
                {
                    string[] vv = (values[0]).Split('*');
                    if (vv.Length > 2)
                    {
                        purchase_iid = int.Parse(StringLoad_ggg(vv[2]));
                    }
                }
            }
            {//Purchase PropICon

                // The prop icon is shown only when the purchase item is known. Otherwise it is
                // hidden.
                if (mb.item_app_map.ContainsKey(purchase_iid))
                {
                    M3CC_LABEL.SetTeIconInst(propIcon, true);
                    mb_item_app item = mb.item_app_map[purchase_iid];
                    STabAtlas.SetSprite(propIcon, item.szIconAddr);
                }
                else
                {
                    M3CC_LABEL.SetTeIconInst(propIcon, false);
                }
            }
        }



        int cur_time = xd_gameware.GetCurTime();
        if (mb.iap_map.ContainsKey(limit.iapID4))
        {
            mb_iap iapx = mb.iap_map[limit.iapID4];

            string big_format = mb.GetLangByTag("buyGemsPrice");
            // The current price and the old price share the "buyGemsPrice" template, and the
            // discount is shown as a plain percentage.
            payBtnLabel.text = string.Format(big_format, iapx.Price);
            discount.text = string.Format("{0}%", iapx.discount);
            priceOldLabel.text = string.Format(big_format, iapx.priceOld);

            {
                string lang_limit = mb.GetLangByTag("shop_limit");
                // The count turns red (NGUI colour markup) once purchases reach the maximum. For
                // example, 3/5 stays plain and 5/5 is red.
                if (limit.wNum3 < limit.wMax2)
                {
                    big_format = lang_limit + ": {0}/{1}";
                }
                else
                {
                    big_format = lang_limit + ": [FF0000]{0}/{1}[-]";
                }
                limitLabel.text = string.Format(big_format, limit.wNum3, limit.wMax2);
            }
        }
        else
        {
            // With no iap entry, the pay button and limit panel are hidden again even though they
            // were enabled above.
            payBtnLabel.text = string.Empty;
            M3CC_LABEL.SetButtonIcon(payButton, false);
            M3CC_LABEL.SetButtonIcon(shopLimit, false);
        }
    }

    // Use this for initialization
    void Start() { }
    // Update is called once per frame
    void Update() { }

    public GameObject                   Gem1st;
    public GameObject                   Gift1st;
    UILabel                             charge1st = null;
    RewardAni                           mGem1st = null;
    /// <summary>
    /// Starts empty, so the loops in ToSetGiftDesc do nothing when the gift slots were never built.
    /// </summary>
    RewardAni[]                         STab_gift = new RewardAni[0];
    void InitTabGem1st()
    {
        mGem1st = Gem1st.GetComponent<RewardAni>();
        mGem1st.BindAtlas(STabAtlas);
        UIEventListener.Get(Gem1st).onClick = M3UI_onGiftIntroHandler;
        RewardAni.SetRewardAni(mGem1st, false);

        charge1st = M3CC_LABEL.FindCall_labelX(Gem1st, "firstcharge");
        charge1st.text = mb.GetLangByTag("first_purchase_tips");
        M3CC_LABEL.SetTeLabelScale(charge1st, M3CC_LABEL.FONT_HEAD_002);
    }
    void InitTabGiftItem()
    {
        // If the slot prefab fails to load, no slots are created and the gift description is not
        // set.
        GameObject wndx = M3CC_LABEL.LoadUI("preload/ItemGift1st");
        if (wndx == null)
        {
            return;
        }

        float width = 60;
        // Four slots centred on the parent. Multiplied by width 60, the offsets give x = -90, -30,
        // 30 and 90.
        float[] offx = { -1.5f, -0.5f, +0.5f, +1.5f };
        int mSTabLength = offx.Length;
        STab_gift = new RewardAni[mSTabLength];
        for (int ix = 0; ix < mSTabLength; ix++)
        {
            GameObject wnd = NGUITools.AddChild(Gift1st, wndx);
            wnd.name = "Gift-" + ix.ToString("D1");
            Transform wff = wnd.transform;
            wff.localPosition = new Vector3(offx[ix] * width, 0);
            RewardAni com = wnd.GetComponent<RewardAni>();
            com.BindAtlas(STabAtlas);
            UIEventListener.Get(wnd).onClick = M3UI_onGiftIntroHandler;
            STab_gift[ix] = com;
        }

        // from db
        if (mb.gift_map.ContainsKey(1))
        {
            ToSetGiftDesc();
        }
    }

    /// <summary>
    /// Parses gift entry 1. Entries whose first number is 1 are items, added to tab_items as (third
    /// field, second field), read later as (id, count). Any other kind stores its second field in
    /// tab_lottery[kind], so a kind above 10 throws. Item slots are filled first, then lottery
    /// kinds, and the remaining slots are hidden.
    /// </summary>
    void ToSetGiftDesc()
    {
        mb_gift m = mb.gift_map[1];
        string gift_key = m.szGift;
        string[] array1 = xd_gameware.load_string_dot(gift_key);
        List<int> tab_items = new List<int>();
        int[] tab_lottery = new int[11];
        // Entries with fewer than three numbers are skipped.
        for (int ix = array1.Length, jx = 0; jx < ix; jx++)
        {
            int[] array2 = xd_gameware.load_int(array1[jx]);
            if (array2.Length < 3)
            {
                continue;
            }
            int k0 = array2[0];
            if (k0 == 1)
            {
                tab_items.Add(array2[2]);
                tab_items.Add(array2[1]);
            }
            else
            {
                tab_lottery[k0] = array2[1];
            }
        }
        
        int tab_len = STab_gift.Length;
        int tab_idx = 0;
        int[] tab_temp = tab_items.ToArray();

        // Limits the item pairs to the number of slots. For example, 3 pairs and 4 slots gives 3.
        int pack_len = Mathf.Min(tab_len, tab_temp.Length / 2);
        for (int ix = 0; ix < pack_len; ix++)
        {
            // tab_idx advances only when the ID is found in the item or ship table. A slot is
            // enabled even when its pair is skipped, and the next pair reuses that same slot.
            RewardAni com = STab_gift[tab_idx];
            RewardAni.SetRewardAni(com, true);
            int id = tab_temp[ix * 2];
            int num = tab_temp[ix * 2 + 1];
            if (num < 1) { continue; }
            if (mb.item_app_map.ContainsKey(id))
            {
                com.ToBuild_prop_x1(id, num, 1);
                tab_idx++;
            }
            else if (mb.ship_app_map.ContainsKey(id))
            {
                com.ToBuild_ship_x1(id, num, 1);
                tab_idx++;
            }
        }

        int firstKind = gloot.loot_gem;
        // When kind 2 has a value, the gem slot shows double gems and kind 2 is skipped in the
        // loop below.
        if (tab_lottery[firstKind] != 0)
        {
            RewardAni com = mGem1st;
            RewardAni.SetRewardAni(com, true);
            com.ToBuild_double_gems();
            firstKind++;
        }

        // Lottery kinds from firstKind through 9 fill the remaining slots until the slots run out.
        // Index 10 is never reached by this loop.
        for (int ix = firstKind; tab_idx < tab_len && ix < 10; ix++)
        {
            if (tab_lottery[ix] == 0)
            {
                continue;
            }
            RewardAni com = STab_gift[tab_idx];
            RewardAni.SetRewardAni(com, true);
            com.ToBuild_loot_x1(ix, ref tab_lottery, 1);
            tab_idx++;
        }


        // Any slots left over are hidden.
        for (; tab_idx < tab_len; tab_idx++)
        {
            RewardAni.SetRewardAni(STab_gift[tab_idx], false);

        }
    }

    void M3UI_onGiftIntroHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        RewardAni ani = GCBetter.X_GetComponent<RewardAni>(go);
        if (ani == null)
        {
            return;
        }
        float ren_z = M3UI2DParent.GetNearDEPTH<M3UIGem>(M3UI2DParent.DEPTH_TOP3);
        // Reward type 1 opens an item or ship intro, with item type 2 using the IAP gift intro.
        // Type 100 opens the gem intro, and other types open nothing.
        if (ani.AutoRewardType == 1)
        {
            if (mb.item_app_map.ContainsKey(ani.AutoPropID))
            {
                mb_item_app item_app = mb.item_app_map[ani.AutoPropID];
                if (item_app.nType == 2)
                {
                    M3IAPGiftIntro.M3UI_D3X_Intro(ani.AutoPropID, ren_z);
                }
                else
                {
                    M3PropIntro.M3UI_firstcharge_prop(ani.AutoPropID, ren_z);
                }
            }
            else if (mb.ship_app_map.ContainsKey(ani.AutoPropID))
            {
                M3ShipIntro.M3UI_D3X_Intro(ani.AutoPropID, ren_z);
            }
            else
            {
                M3PropIntro.M3UI_firstcharge_prop(ani.AutoPropID, ren_z);
            }
        }
        else if(ani.AutoRewardType == 100)
        {
            M3PropIntro.M3UI_firstcharge_gem(ren_z);
        }
    }
}
