/*
 * Fills one list cell with a prop's name, description, icon, owned count and price, and wires its
 * buy, use, view and device buttons. Setting gid or calling ResetItem marks the cell dirty. The
 * next LateUpdate hides the optional widgets through ForceNoMatch, resolves AutoPropID from
 * mAutoItemID with M3CC_SHOP_LIST.GetPropID, and calls the Funcs entry picked by
 * M3CC_SHOP_LIST.IDs_side. Each builder joins BaseToInfo with BaseToPropsCount or BaseToShopLog,
 * and the shop and shop-log builders add a price step that stores the charged price in
 * mAutoFiniPrice. Buying checks that price against the player's gems, asks for confirmation, sends
 * ReqBuyProp, and on reply refreshes this cell and several other panels.
 */
using UnityEngine;
using System.Collections.Generic;
///////////////////////////////////////////////////////////////////////////////

public class M3PropInfo : ScrollSurface
{
    public GameObject propctrl;
    UILabel namedLabel,propCountLabel;
    public UILabel descLabel;
    public UISprite propIcon;
    public UILabel diamondLabel;//足够的情况下。 数字白色
    public GameObject gradesign;
    UILabel gradeLabel;
    public GameObject devicesign;
    UILabel deviceCount;
    public UISlider boostStatus;
    public UILabel propCostLabel;
    public GameObject discountctrl, pricectrl;
    public GameObject opViewBtn;
    public GameObject discountIcon;
    public UILabel opUseLabel,payLabel;
    public GameObject opButton,payButton;
    /// <summary>
    /// Prop id resolved from mAutoItemID on each rebuild. A value of 0 leaves the cell blank, and
    /// the button handlers and table lookups read this value when they run.
    /// </summary>
    public int AutoPropID = 0;

    /// <summary>
    /// Owned quantity from PropData.s_ItemMap, reset to 0 when the prop has no entry there; it
    /// feeds the count label and the device progress bar.
    /// </summary>
    int mItemCount = 0;
    /// <summary>
    /// List item id written through gid; it is turned into AutoPropID only when the cell is
    /// rebuilt, not when it is set.
    /// </summary>
    int mAutoItemID = 0;
    /// <summary>
    /// Dirty flag set by gid and ResetItem and cleared by LateUpdate, so several changes within one
    /// frame cause a single rebuild.
    /// </summary>
    bool hasChanged = false;
    /// <summary>
    /// Price actually charged after any discount. M3UI_onPayHandler compares it with nGem13 and
    /// puts it in the confirm text, so SetPriceDiscount or SetPrice must have run first.
    /// </summary>
    int mAutoFiniPrice = 0;
    /// <summary>
    /// Handle of the delayed workshop open scheduled by the device-sign handler, kept so that a
    /// later tap can cancel it.
    /// </summary>
    te_t mPropTe = null;
    //////
    IconAtlasList mAtlas;
    delegate void OnSideBuild(M3PropInfo s);
    /// <summary>
    /// Builders indexed by M3CC_SHOP_LIST.IDs_side: 1 builds the discounted shop layout, 2 the
    /// bundle layout with a use button, and 3 the purchase-limited shop layout; slot 0 holds no
    /// builder.
    /// </summary>
    OnSideBuild[] Funcs = new OnSideBuild[]
    {
        null,
        ToBuild_shop,
        ToBuild_bundle,
        ToBuild_shoplog,
    };
    //////////////////////////////////////////////////////////////////////////////
    //! MonoBehaviour
    void Awake()
    {
        Init();
    }
    void Init()
    {
        InitTabBiaoTi();
        InitGUIButtons();
    }
    void InitGUIButtons()
    {
        // Handlers are attached once here and read AutoPropID when clicked, so they act on
        // whichever prop the cell last built.
        UIEventListener.Get(payButton).onClick = this.M3UI_onPayHandler;
        UIEventListener.Get(opButton).onClick = this.M3UI_onUseButtonHandler;
        UIEventListener.Get(opViewBtn).onClick = this.M3UI_onClickViewHandler;
        UIEventListener.Get(devicesign).onClick = this.M3UI_onDeviceSignHandler;
    }
    //! UI device handler
    void M3UI_onDeviceSignHandler(GameObject go)
    {
        // Cancels a delayed open still pending from an earlier tap, so that only one workshop
        // slide is queued.
        if (mPropTe != null)
        {
            M3GameTe.DelTe(mPropTe);
            mPropTe = null;
        }
        // Works on the id one above the shown prop; for example, AutoPropID 3001 makes every
        // lookup below use 3002.
        int PropID_Boost = this.AutoPropID + 1;
        int type = 0;
        if( mb.item_app_map.ContainsKey( PropID_Boost ) )
        {
            mb_item_app ia = mb.item_app_map[PropID_Boost];
            type = ia.nType;
        }
        // The handler goes on only when mb.item_app_map has the id with a non-zero nType. nType 4
        // or 5 adds a tab handler to the slide, and any other non-zero type opens the workshop
        // without one.
        if(type == 0)
        {
            return;
        }
        // Falls back to 1 when mb.item_map has no entry; it is passed as the second argument of
        // M3UI_DOInfeedTo_x1.
        int BuildTimePer = 1;
        if( mb.item_map.ContainsKey( PropID_Boost ) )
        {
            mb_item item = mb.item_map[PropID_Boost];
            BuildTimePer = item.nMadeTime;
        }
        /////
        M3UIWorkshop M3UI = M3UI2DParent.GetOrCreateFrame<M3UIWorkshop>();
        if (M3UI == null) { return; }
        ///////////////////////
        M3GameTe.TouchProtect(true);
        M3UI.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        if (type == 4)
        {
            M3UI.AddOnSlideTo(M3UI.M3UI_onTabMainDeviceHandler, true);
        }
        else if (type == 5)
        {
            M3UI.AddOnSlideTo(M3UI.M3UI_onTabSubDeviceHandler, true);
        }
        M3UI.ToBuild_prop();
        // The infeed and the slide are scheduled through M3GameTe.AddTe with 0.18, after
        // ToBuild_prop has run. The handle goes into mPropTe so that a later tap can cancel it.
        M3GameTe.AddTe((int e) => {
            M3UI.M3UI_DOInfeedTo_x1(PropID_Boost, BuildTimePer);
            float NewPopDepth2 = M3UI2DParent.GetNearDEPTH<M3UIProps>(M3UI2DParent.DEPTH_TOP3);
            M3UI.ToSlide(NewPopDepth2);
        }, 0.18f, ref mPropTe, 0);
    }
    /// <summary>
    /// Must be called before any build, because BaseToInfo sets propIcon's sprite through mAtlas.
    /// </summary>
    public void BindAtlas(IconAtlasList s)
    {
        this.mAtlas = s;
    }
    /// <summary>
    /// Finds the private labels by child name under propctrl, gradesign and devicesign, clears
    /// their text and sets font scales. The public labels receive only a scale.
    /// </summary>
    void InitTabBiaoTi()
    {
        namedLabel = M3CC_LABEL.FindCall_labelX(this.propctrl, "namedLabel");
        namedLabel.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
        /////
        propCountLabel = M3CC_LABEL.FindCall_labelX(this.propctrl, "itemCount");
        propCountLabel.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_COUNT_003);

        /////
        gradeLabel = M3CC_LABEL.FindCall_labelX(this.gradesign, "Label");
        gradeLabel.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(gradeLabel, M3CC_LABEL.FONT_COUNT_004);

        deviceCount = M3CC_LABEL.FindCall_labelX(this.devicesign, "deviceCount");
        deviceCount.text = string.Empty;
        M3CC_LABEL.SetTeLabelScale(deviceCount, M3CC_LABEL.FONT_COUNT_003);

        /////
        M3CC_LABEL.SetTeLabelScale(diamondLabel, M3CC_LABEL.FONT_COUNT_001);
        M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_PROP_LOC);
        M3CC_LABEL.SetTeLabelScale(propCostLabel, M3CC_LABEL.FONT_COUNT_001);
    }
    /// <summary>
    /// The setter only records the id and marks the cell dirty; the visible rebuild waits for
    /// LateUpdate.
    /// </summary>
    public override int gid
    {
        set
        {
            this.mAutoItemID = value;
            this.hasChanged = true;
        }
        get
        {
            return this.mAutoItemID;
        }
    }
    /// <summary>
    /// Forces a rebuild on the next LateUpdate while keeping the same id.
    /// </summary>
    public override void ResetItem() { this.hasChanged = true; }
    /// <summary>
    /// Shows the diamond price and returns whether mb.item_map had the prop; when it did not, the
    /// price block is hidden. The price is cut only when the sale-discount activity is open and the
    /// prop is in PropData.s_DiscountMap.
    /// </summary>
    bool SetPriceDiscount()
    {
        // Discount widgets start hidden and are shown again only on the discounted path.
        M3CC_LABEL.SetButtonIcon(this.discountctrl,false);
        M3CC_LABEL.SetButtonIcon(this.discountIcon, false);
        bool priceOk = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
        bool keepok = false;
        if( mb.item_map.ContainsKey( AutoPropID ) )
        {
            mb_item item = mb.item_map[AutoPropID];
            /////
            string strfmt = "{0}";
            int finait = item.priceDiamond;
            this.mAutoFiniPrice = finait;
            // Used when activity_map has no entry for the sale activity; otherwise byData replaces
            // it.
            int percent = 20;
            if (priceOk)
            {
                int k_sale_discount = M3CC_ACTId.k_sale_discount;
                if (mb.activity_map.ContainsKey(k_sale_discount))
                {
                    mb_activity act = mb.activity_map[k_sale_discount];
                    percent = act.byData;//转换
                }
                if (PropData.s_DiscountMap.ContainsKey(AutoPropID))
                {
                    float ratio = (100 - percent) * 0.01f;
                    // The reduced price is rounded up: priceDiamond 99 at percent 20 gives a ratio
                    // of 0.8, 99 × 0.8 = 79.2, and the result is 80.
                    finait = Mathf.CeilToInt(item.priceDiamond * ratio);
                    strfmt = "[00DD00]{0}[-]";
                    // propCostLabel keeps the full price while diamondLabel shows the reduced one.
                    this.propCostLabel.text = string.Format("{0}", item.priceDiamond);
                    /////
                    M3CC_LABEL.SetButtonIcon(this.discountctrl, true);
                    M3CC_LABEL.SetButtonIcon(this.discountIcon, true);
                }
            }
            this.mAutoFiniPrice = finait;
            this.diamondLabel.text = string.Format(strfmt, finait);
            keepok = true;
        }
        SetPriceCtrl(this, keepok);
        return keepok;
    }
    /// <summary>
    /// Shop layout: info, owned count, then price. The pay button appears only when a price was
    /// found, and BaseToInfo's use result is not used here.
    /// </summary>
    public static void ToBuild_shop(M3PropInfo s)
    {
        s.BaseToInfo();
        s.BaseToPropsCount();
        bool ok = s.SetPriceDiscount();
        M3CC_LABEL.SetButtonIcon(s.payButton, ok);
    }
    /// <summary>
    /// Bundle layout has no price step, so the pay button and price block stay hidden from
    /// ForceNoMatch; the use button follows BaseToInfo's result.
    /// </summary>
    static void ToBuild_bundle(M3PropInfo s)
    {
        bool useOK = s.BaseToInfo();
        s.BaseToPropsCount();
        M3CC_LABEL.SetButtonIcon(s.discountIcon, false);
        M3CC_LABEL.SetButtonIcon(s.opButton, useOK);
    }

    /// <summary>
    /// Full-price variant for the limited shop; it returns false and hides the price block when
    /// mb.item_map lacks the prop. While the shop-limit activity is open, it passes whether
    /// wMaxNum2 exceeds wBuyNum3 to SetImageButtonInst for payButton, so 3 bought of 5 passes true
    /// and 5 of 5 passes false.
    /// </summary>
    bool SetPrice()
    {
        bool ok = false;
        if( mb.item_map.ContainsKey( AutoPropID ) )
        {
            mb_item item = mb.item_map[AutoPropID];
            this.mAutoFiniPrice = item.priceDiamond;
            this.diamondLabel.text = GCBetter.X_IntToString(item.priceDiamond);
            ok = true;
        }
        bool priceOk = ArenaData.IsOpen(M3CC_ACTId.k_shop_limit);
        if (priceOk)
        {
            if (PropData.s_ShopLogMap.ContainsKey(AutoPropID))
            {
                ShopLog log = PropData.s_ShopLogMap[AutoPropID];
                M3CC_LABEL.SetImageButtonInst(this.payButton, log.wMaxNum2 > log.wBuyNum3);
            }
        }
        SetPriceCtrl(this, ok);
        return ok;
    }
    /// <summary>
    /// Limited-shop layout: info, bought/max counter, then full price; the pay button appears only
    /// when a price was found.
    /// </summary>
    public static void ToBuild_shoplog(M3PropInfo s)
    {
        s.BaseToInfo();
        s.BaseToShopLog();
        bool ok = s.SetPrice();
        M3CC_LABEL.SetButtonIcon(s.discountIcon, false);
        M3CC_LABEL.SetButtonIcon(s.payButton, ok);
    }
    //! UI ui_handler
    void M3UI_onPayHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        bool isopen = ArenaData.IsOpen(M3CC_ACTId.k_shop_limit);
        if (isopen)
        {
            if (PropData.s_ShopLogMap.ContainsKey(this.AutoPropID))
            {
                ShopLog log = PropData.s_ShopLogMap[AutoPropID];
                if (log.wMaxNum2 <= log.wBuyNum3)
                {
                    string key = "limit sale max";
                    string strAck = mb.GetLangByTag(key);
                    M3UIAck.GO_ack(strAck, null);
                    return;
                }
            }
        }
        //item
        if( mb.item_map.ContainsKey( AutoPropID ) )
        {
            mb_item item = mb.item_map[AutoPropID];
            if (this.mAutoFiniPrice <= (int)ChaID.sData.nGem13)
            {
                M3UIConfirm s = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
                if (s == null) { return; }
                string tmp = mb.GetLangByTag("prop_buy_tip");
                // The confirm text uses the final price and the name already on namedLabel, so
                // BaseToInfo must have filled it.
                string str = string.Format(tmp, mAutoFiniPrice, namedLabel.text);
                //P1
                M3GameTe.TouchProtect(true);
                s.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
                s.AddOnFinished(s.M3UI_DOUpdateFader, true);
                s.AddOnFinished(s.M3UI_DOUpdateScaler, true);
                s.Build(str, M3UI_okPayDelegateRst);
                float NewPopDepth = M3UI2DParent.GetNearDEPTH<M3UIProps>(M3UI2DParent.DEPTH_TOP4);
                s.Popup(NewPopDepth);
            }
            else
            {
                string esc = mb.GetLangByTag("pleaseBuyGem");
                M3UIAck.GO_ack(esc, null);
            }
        }
    }
    //
    void M3UI_okPayDelegateRst()
    {
        // The reply handler is registered before the request is sent, so the reply refreshes this
        // cell; the quantity requested is 1.
        PropData.onAckBuyPropRst = this.M3UI_onAckPayPropRst;
        PropData.ReqBuyProp(this.AutoPropID, 1, 0, 0);
    }
    //
    void M3UI_onAckPayPropRst()
    {
        // Refreshes only the counter the current tab shows, then asks several other panels to
        // update their own displays.
        if (M3UIProps.IsTabShop())
        {
            this.BaseToPropsCount();
        }
        else if (M3UIProps.IsTabTimeShop())
        {
            this.BaseToShopLog();
        }
        M3UIWorkshop.StatsUpdateBuiltinIcon();
        M3UIBoostFactory.StatsUpdateBuiltinIcon();
        M3UIMechFactory.StatsUpdateBuiltinIcon();
        M3UIStarlab.StatsUpdateStarStone();
        M3UIPlayer.StatsMedalUpdateSkill();
    }
    void M3UI_onClickViewHandler(GameObject go)
    {
        // Opens the gift intro for this prop at a depth taken near DEPTH_TOP3 of M3UIProps.
        float NewPopDepth = M3UI2DParent.GetNearDEPTH<M3UIProps>(M3UI2DParent.DEPTH_TOP3);
        M3IAPGiftIntro.M3UI_D3X_Intro(this.AutoPropID, NewPopDepth);
    }
    void M3UI_onUseButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        // Rename and ids 1005 and 1006 open their own panels instead of sending a use request. The
        // peace flag is refused while CombatData.GetPvpTE_num() is above zero. Every other prop
        // sends ReqUseProp and uses M3UIProps.ForceUpdateBundleRst as its reply handler.
        if (AutoPropID == M3CC_UID.ITEM_RENAME_601)
        {
            M3XRename.ToBuild_char_rename();
        }
        else if (AutoPropID == M3CC_UID.ITEM_PEACEFLAG)
        {
            int pvp_num = CombatData.GetPvpTE_num();
            if (pvp_num > 0)
            {
                string tmp = mb.GetLangByTag("prop can not be use");
                M3UIAck.GO_ack(tmp, null);
            }
            else
            {
                PropData.onAckUsePropRst = M3UIProps.ForceUpdateBundleRst;
                PropData.ReqUseProp(this.AutoPropID);
            }
        }
        else if (AutoPropID == 1005)
        {
            M3UIMigrate.ToBuild_random_moveIsland(this.AutoPropID);
        }
        else if (AutoPropID == 1006)
        {
            M3UIMigrate.ToBuild_moveIsland();
        }
        else
        {
            PropData.onAckUsePropRst = M3UIProps.ForceUpdateBundleRst;
            PropData.ReqUseProp(this.AutoPropID);
        }
    }
    /// <summary>
    /// Writes the owned count and, for nType 4 or 5 with a positive cost from GetCostNum(nID, nID +
    /// 1), a device progress line. For example, 3 owned against a cost of 10 shows "3/10" with a
    /// slider of 0.3. Props missing from mb.item_app_map hide both the count label and the device
    /// sign.
    /// </summary>
    void BaseToPropsCount()
    {
        mItemCount = 0;
        if (PropData.s_ItemMap.ContainsKey(this.AutoPropID))
        {
            Item item = PropData.s_ItemMap[this.AutoPropID];
            mItemCount = item.wNum2;
        }
        if (mb.item_app_map.ContainsKey(AutoPropID))
        {
            mb_item_app map = mb.item_app_map[this.AutoPropID];
            int CostNum = 0;
            if (map.nType == 4 || map.nType == 5)
            {
                CostNum = M3CC_HERO_DEVICE.GetCostNum(map.nID, map.nID + 1);
            }
            if (CostNum > 0)
            {
                M3CC_LABEL.SetButtonIcon(this.devicesign, true);
                deviceCount.text = string.Format("{0}/{1}", mItemCount, CostNum);
                // Both values are cast to float so the ratio is not truncated to 0; CostNum is
                // above 0 on this path.
                boostStatus.sliderValue = (float)mItemCount / (float)CostNum;
                boostStatus.ForceUpdate();
            }
            else
            {
                M3CC_LABEL.SetButtonIcon(this.devicesign, false);
            }
            M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
            string format = mb.GetLangByTag("ownedPropNum");
            string str = string.Format("[00DD00]{0}[-]", mItemCount);
            propCountLabel.text = string.Format(format, str);
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
            M3CC_LABEL.SetButtonIcon(this.devicesign, false);
        }
    }
    /// <summary>
    /// Shows bought/max from PropData.s_ShopLogMap, or 0/0 when the prop has no log. The pay button
    /// state changes only while the shop-limit activity is open.
    /// </summary>
    void BaseToShopLog()
    {
        int maxNum = 0;
        int buyNum = 0;
        Dictionary<int, ShopLog> map = PropData.s_ShopLogMap;
        if (map.ContainsKey(AutoPropID))
        {
            ShopLog log = map[AutoPropID];
            buyNum = log.wBuyNum3;
            maxNum = log.wMaxNum2;
        }
        bool dis = ArenaData.IsOpen(M3CC_ACTId.k_shop_limit);
        if (dis && PropData.s_ShopLogMap.ContainsKey(AutoPropID))
        {
            ShopLog log = PropData.s_ShopLogMap[AutoPropID];
            M3CC_LABEL.SetImageButtonInst(this.payButton, log.wMaxNum2 > log.wBuyNum3);
        }
        string fmt = "[00DD00]{0}/{1}[-]";
        propCountLabel.text = string.Format(fmt, buyNum, maxNum);
        M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
    }
    /// <summary>
    /// Returns whether Use should be offered: canBeUse must equal 1, and the two energy items are
    /// refused once byEnergyRT63 reaches 200. Unknown props return false but still get their button
    /// captions set.
    /// </summary>
    bool BaseToInfo()
    {
        bool useOK = false;
        int giveData1 = 0;
        if( mb.item_map.ContainsKey( AutoPropID ) )
        {
            mb_item item = mb.item_map[this.AutoPropID];
            giveData1 = item.giveData1;
        }
        //
        if( mb.item_app_map.ContainsKey( AutoPropID ) )
        {
            mb_item_app map = mb.item_app_map[AutoPropID];
            ///
            string str = mb.GetLangByTag(map.szName);
            namedLabel.text = string.Format("[77D966]{0}[-]", str);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            M3CC_LABEL.SetTeLabelInst(descLabel, true);
            // For nType 2, the description is cut to an estimated character budget, a "clickview"
            // line is appended, and the view button is shown.
            if (map.nType == 2)
            {
                /////
                string _global_limit = mb.GetLangByTag(map.szDesc);
                Vector3 iSize = M3CC_LABEL.FONT_PROP_LOC;
                int x = 3;
                if (string.Compare(mb.k_gamelocal, "en") == 0)
                {
                    x = x + 2;
                }
                // Budget is ceil(lineWidth / iSize.x) × 3, or × 5 when mb.k_gamelocal is "en". For
                // example, lineWidth 400 and iSize.x 20 give 20 × 3 = 60 characters before " ..."
                // is added.
                int num = ((int)Mathf.Ceil((this.descLabel.lineWidth / iSize.x)) * x);
                if (num < _global_limit.Length)
                {
                    _global_limit = _global_limit.Substring(0, num) + " ...";
                }
                M3CC_LABEL.SetButtonIcon(opViewBtn, true);
                str = mb.GetLangByTag("clickview");
                str = string.Format("\n[FF7D0A]{0}[-]", str);
                // Encoding is turned on only here, where the appended line carries color markup;
                // every other type turns it off.
                descLabel.supportEncoding = true;
                descLabel.text = _global_limit + str;
            }
            else
            {
                M3CC_LABEL.SetButtonIcon(this.opViewBtn, false);
                descLabel.supportEncoding = false;
                // Types 4 and 5 format giveData1 into the description and show the grade badge
                // with propGrade.
                if (map.nType == 4 || map.nType == 5)
                {
                    string tmp = mb.GetLangByTag(map.szDesc);
                    descLabel.text = string.Format(tmp, giveData1);
                    M3CC_LABEL.SetButtonIcon(this.gradesign, true);
                    str = mb.GetLangByTag("gradeDesc1");
                    gradeLabel.text = string.Format(str, map.propGrade);
                }
                else
                {
                    descLabel.text = mb.GetLangByTag(map.szDesc);
                    M3CC_LABEL.SetButtonIcon(this.gradesign, false);
                    M3CC_LABEL.SetButtonIcon(this.devicesign, false);
                }
            }
            /////
            this.mAtlas.SetSprite(this.propIcon, map.szIconAddr);
            M3CC_LABEL.SetTeIconInst(this.propIcon, true);
            useOK = (map.canBeUse == 1);
            //
            if (AutoPropID == M3CC_UID.ITEM_ENERGY_1 || AutoPropID == M3CC_UID.ITEM_ENERGY_2)
            {
                int energy = ChaID.sData.byEnergyRT63;
                if (energy >= 200)
                {
                    useOK = false;
                }
            }
        }
        /////
        this.opUseLabel.text = mb.GetLangByTag("use");
        this.payLabel.text = mb.GetLangByTag("buy");
        return useOK;
    }
    /// <summary>
    /// Hides the buttons, badges, price block, labels and icon, so a rebuild starts blank and each
    /// builder turns on only what applies. A cell whose AutoPropID is 0 stays in this state.
    /// </summary>
    void ForceNoMatch()
    {
        M3CC_LABEL.SetButtonIcon(this.opButton, false);
        M3CC_LABEL.SetButtonIcon(this.payButton, false);
        M3CC_LABEL.SetButtonIcon(this.discountIcon, false);
        M3CC_LABEL.SetButtonIcon(this.discountctrl, false);
        M3CC_LABEL.SetButtonIcon(this.gradesign, false);
        M3CC_LABEL.SetButtonIcon(this.devicesign, false);
        SetPriceCtrl(this, false);
        M3CC_LABEL.SetButtonIcon(this.opViewBtn, false);
        M3CC_LABEL.SetTeLabelInst(this.propCountLabel, false);
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, false);
        M3CC_LABEL.SetTeLabelInst(this.descLabel, false);
        M3CC_LABEL.SetTeIconInst(this.propIcon, false);
    }
    /// <summary>
    /// Shows or hides the whole price block under pricectrl.
    /// </summary>
    static void SetPriceCtrl(M3PropInfo s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s.pricectrl, inst);
    }
    //////////////////////////////////////////////////////////////////////////////
    //****Update
    void LateUpdate()
    {
        // Performs the deferred rebuild at most once per frame, after gid or ResetItem marked the
        // cell.
        if (this.hasChanged)
        {
            this.hasChanged = false;
            ////强制销毁一次按钮
            ForceNoMatch();
            /////
            this.AutoPropID = M3CC_SHOP_LIST.GetPropID(this.mAutoItemID);
            if (this.AutoPropID == 0) { return; }
            {
                // The builder is chosen by the list's current side rather than by the cell, so one
                // cell changes layout when IDs_side changes.
                OnSideBuild func = this.Funcs[M3CC_SHOP_LIST.IDs_side];
                func(this);
            }
        }
    }
    //****MANUAL
    /// <summary>
    /// 只能赋id不能赋物品情况下的刷新窗口
    /// </summary>
    public void ToBuild()
    {
        // Same steps as LateUpdate, run at once and without needing the dirty flag.
        ForceNoMatch();
        this.AutoPropID = M3CC_SHOP_LIST.GetPropID(this.mAutoItemID);
        if (this.AutoPropID == 0) { return; }
        {
            OnSideBuild func = this.Funcs[M3CC_SHOP_LIST.IDs_side];
            func(this);
        }
    }
    /// <summary>
    /// Rebuilds straight into the shop layout, whatever IDs_side holds.
    /// </summary>
    public void ToBuild_shop_safe()
    {
        ForceNoMatch();
        this.AutoPropID = M3CC_SHOP_LIST.GetPropID(this.mAutoItemID);
        if (this.AutoPropID == 0) { return; }
        ToBuild_shop(this);
    }
    /// <summary>
    /// Rebuilds straight into the limited-shop layout, whatever IDs_side holds.
    /// </summary>
    public void ToBuild_shoplog_safe()
    {
        ForceNoMatch();
        this.AutoPropID = M3CC_SHOP_LIST.GetPropID(this.mAutoItemID);
        if (this.AutoPropID == 0) { return; }
        ToBuild_shoplog(this);
    }
    //////////////////////////////////////////////////////////////////////////////
}//
