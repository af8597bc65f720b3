/*
 * Drives one row of a prop list. ToBuild reads the prop's price, buy flag and text from mb lookups
 * and the owned count from PropData.s_ItemMap, then lays out the discount and price widgets and
 * picks the button label. After that, M3SP_SetPriceDeal chooses the currency icon and
 * M3SP_onDealTe starts a countdown for a matching active buff. Callers set AutoPropID and
 * AutoTeFunc, call BindAtlas and Init once, then call ToBuild whenever the row must refresh. The
 * op button either uses an owned prop or prompts to buy and use it, with server acks coming back
 * through callback slots on PropData; M3UI_DOCheckUseDeal switches the button to a selection
 * toggle instead. AutoPropNum, AutoFiniPrice and AutoPropGiveData are filled by ToBuild and later
 * read by the click handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;





/// <summary>
/// 道具的类，用于显示最佳装备会战的道具，物品技能改变的道具
/// </summary>
public class M3StatusProp : MonoBehaviour
{
    /// <summary>
    /// Two slots for the price widgets. A discounted prop puts the original-price widget
    /// (propDiscount) at slot 0 and the reduced price (priceGE) at slot 1; every other buyable case
    /// swaps them, so priceGE sits at slot 0.
    /// </summary>
    static Vector3[] PropPricePos = new Vector3[2]{
        new Vector3(-10f,-20f,0f),
        new Vector3(50f,-20f,0f),
    };


    public UISprite propIcon;                   // 道具图标
    public UILabel gemCountLabel;               // 需要宝石数量
    public GameObject priceGE;              // 需要宝石按钮

    public UILabel propName;                // 道具名称
    public UILabel propDesc;                // 道具描述

    public UILabel propNum;                         // 拥有数量
    public UILabel propUseLabel;                    // 使用的标签 0.cancel 1.use 2.buyAndUse
    public UILabel propCountdown;               // 道具倒计时显示
    public GameObject opButton;             // 操作按钮

    public GameObject StickerGE;
    public GameObject propDiscount;         // discount-物品折扣
    public UILabel propCostLabel;               //物品原价
    public GameObject discountIcon;

    // Data:
    public int AutoPropID;                      // 道具ID
    /// <summary>
    /// The countdown code handles codes 11 to 16 in the same cases as 1 to 6, and handles 7 and 8
    /// separately; for 8 the countdown text shows only the remaining time, without a percentage.
    /// </summary>
    public int AutoTeFunc;                  // 道具提示标签:1.精确 2.躲闪 3.暴击 4.抵抗 5.伤害 6.防御 


    // 物品发动后增加的数值
    int propAddition;
    /// <summary>
    /// Filled by ToBuild and BaseToPropsCount from PropData.s_ItemMap, and 0 when the prop is
    /// absent there; a count of 0 sends clicks to the buy path.
    /// </summary>
    int AutoPropNum;            // 道具数量
    /// <summary>
    /// Price after any discount, later passed to the buy prompt as the amount needed; it keeps its
    /// previous value when AutoPropID is missing from mb.item_map.
    /// </summary>
    int AutoFiniPrice;          // 终端价格


    // 存储物品发动后增加的数值
    int AutoPropGiveData;

    /// <summary>
    /// Must be set through BindAtlas before ToBuild reaches a prop found in mb.item_app_map,
    /// because SetSprite is called on it with no null check.
    /// </summary>
    IconAtlasList mAtlas;

    /// <summary>
    /// Call once before the row is shown: it scales the labels and assigns opButton's click to the
    /// use/buy handler, an assignment that M3UI_DOCheckUseDeal later replaces.
    /// </summary>
    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(propName,      M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelScale(propNum,       M3CC_LABEL.FONT_COUNT_002);
        M3CC_LABEL.SetTeLabelScale(propUseLabel,  M3CC_LABEL.FONT_BUTTON);
        M3CC_LABEL.SetTeLabelScale(gemCountLabel, M3CC_LABEL.FONT_COUNT_002);
        M3CC_LABEL.SetTeLabelScale(propCostLabel, M3CC_LABEL.FONT_COUNT_002);
        M3CC_LABEL.SetTeLabelScale(propCountdown, M3CC_LABEL.FONT_BUFFTIME_001);
        M3CC_LABEL.SetTeLabelScale(propDesc,      M3CC_LABEL.FONT_PROP_LOC);

        UIEventListener.Get(opButton).onClick = M3UI_onUseButtonHandler;
    }

    public void BindAtlas(IconAtlasList s)
    {
        this.mAtlas = s;
    }




    /// <summary>
    /// 给界面赋各种值
    /// </summary>
    public void ToBuild()
    {
        // discont变量
        M3CC_LABEL.SetButtonIcon(this.propDiscount, false);
        M3CC_LABEL.SetButtonIcon(this.discountIcon, false);
        // Read once per build; a discount also needs the prop to be listed in
        // PropData.s_DiscountMap and a non-zero canBeBuy.
        bool isDiscountON = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);


        // Stays 0 when the prop is missing from mb.item_map, so with no stock the button is passed
        // false further down.
        int canBeBuy = 0;
        // Reset so that a prop without an mb.item_map entry compares the buff values in
        // M3SP_onDealTe against 0, not against a previous prop's value.
        this.AutoPropGiveData = 0;


        // 道具价格
        if (mb.item_map.ContainsKey(this.AutoPropID))
        {
            mb_item itm = mb.item_map[this.AutoPropID];

            canBeBuy = itm.canBeBuy;        // 当前道具是否可以购买
            string colorPriceDesc = "{0}";
            int finiPrice = itm.priceDiamond;
            // canBeBuy 4 prices the prop in priceCup instead of priceDiamond;
            // M3UI_CheckPayAndUseDelegateRst sends tidType 1 for the same flag.
            if (canBeBuy == 4)
            {
                finiPrice = itm.priceCup;
            }
            int originalPrice = finiPrice;


            // With canBeBuy 0 the price widget is passed false, but gemCountLabel is still written
            // with finiPrice below.
            if (canBeBuy == 0)
            {
                // 不能购买的物品
                M3CC_LABEL.SetButtonIcon(this.priceGE, false);
            }
            else if (isDiscountON)
            {
                // 打折功能开启
                // 读取花费
                int discountType = 0;
                int activityIdOfDiscountEntry = M3CC_ACTId.k_sale_discount;
                // discountType stays 0 when the activity entry is missing, which gives a factor of
                // 1.0 and leaves the price unchanged.
                if (mb.activity_map.ContainsKey(activityIdOfDiscountEntry))
                {
                    var activity = mb.activity_map[activityIdOfDiscountEntry];
                    discountType = activity.byData;
                }

                M3CC_LABEL.SetButtonIcon(this.priceGE, true);

                if (PropData.s_DiscountMap.ContainsKey(this.AutoPropID))     // 道具是折扣道具
                {
                    // 加上折扣
                    float disCountFloat = (100-discountType) * 0.01f;
                    // Rounds up. For example, discountType 20 and originalPrice 99 give a factor
                    // of 0.8, and 79.2 becomes 80.
                    finiPrice = (int)Math.Ceiling(originalPrice * disCountFloat);
                    // NGUI colour markup, so the reduced price shows in green; the other branches
                    // keep the plain "{0}".
                    colorPriceDesc = "[00DD00]{0}[-]";

                    if(this.propCostLabel != null)
                    {
                        this.propCostLabel.text = string.Format ("{0}",originalPrice);
                    }

                    Transform  tfDis = this.propDiscount.transform;
                    tfDis.localPosition = PropPricePos[0];
                    Transform  tfPrice = this.priceGE.transform;
                    tfPrice.localPosition = PropPricePos[1];

                    M3CC_LABEL.SetButtonIcon(this.propDiscount, true);
                    M3CC_LABEL.SetButtonIcon(this.discountIcon, true);
                }
                else
                {
                    Transform  tfDis = this.propDiscount.transform;
                    tfDis.localPosition = PropPricePos[1];
                    Transform  tfPrice = this.priceGE.transform;
                    tfPrice.localPosition = PropPricePos[0];
                }
            }
            else
            {
                M3CC_LABEL.SetButtonIcon(this.priceGE, true);
                Transform  tfDis = this.propDiscount.transform;
                tfDis.localPosition = PropPricePos[1];
                Transform  tfPrice = this.priceGE.transform;
                tfPrice.localPosition = PropPricePos[0];

            }

            // Stored for the click handlers, which pass it to DOPromptToUseAndBuy as the required
            // amount.
            this.AutoFiniPrice = finiPrice;

            // 道具功能变量
            this.AutoPropGiveData = itm.giveData1;

            // 道具价格显示
            if(this.gemCountLabel != null)
            {
                this.gemCountLabel.text = string.Format (colorPriceDesc, finiPrice);
            }
        }

        // 1. 道具icon
        // 2. 道具名称
        // 3. 道具描述
        if (mb.item_app_map.ContainsKey(this.AutoPropID))
        {
            mb_item_app itm = mb.item_app_map[this.AutoPropID];

            this.mAtlas.SetSprite(this.propIcon, itm.szIconAddr);

            string langTag = mb.GetLangByTag(itm.szName);       // 名称
            this.propName.text = string.Format("[77D966]{0}[-]", langTag);

            this.propDesc.text = mb.GetLangByTag(itm.szDesc);   // 描述
        }
        else
        {
            SetGE(this, false);
        }







        // ownedPropNum is a format string whose {0} receives the coloured count; for example, 3
        // becomes "[00DD00]3[-]".
        string ownned = mb.GetLangByTag("ownedPropNum");
        AutoPropNum = 0;
        if (PropData.s_ItemMap.ContainsKey(this.AutoPropID))
        {
            Item item = PropData.s_ItemMap[this.AutoPropID];
            AutoPropNum = item.wNum2;
        }
        string nn = string.Format("[00DD00]{0}[-]", AutoPropNum); 
        this.propNum.text = string.Format(ownned, nn);              // 拥有数量

        // Owned stock wins: a prop with a count of 2 shows "use" even when canBeBuy is 0. Only
        // zero stock combined with canBeBuy 0 passes false for opButton.
        if (AutoPropNum > 0)
        {
            // 装备按钮刷新
            M3CC_LABEL.SetButtonIcon(this.opButton, true);
            this.propUseLabel.text = mb.GetLangByTag("use");
        }
        else if (canBeBuy == 0)
        {
            M3CC_LABEL.SetButtonIcon(this.opButton, false);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(this.opButton, true);
            this.propUseLabel.text = mb.GetLangByTag("buyAndUse");
        }


        // Runs last because both calls read fields set above: AutoPropID for the currency icon,
        // and AutoTeFunc with AutoPropGiveData for the countdown.
        M3SP_SetPriceDeal(this);
        M3SP_onDealTe(this);
    }


    /// <summary>
    /// 价格图标：联盟商店道具用奖杯，其余用宝石
    /// </summary>
    static void M3SP_SetPriceDeal(M3StatusProp s)
    {
        bool isHordeItem = M3CC_UID.IsHordeShopItem(s.AutoPropID);
        int canBeBuy = CheckPropCanBeBuyAndUse(s.AutoPropID);
        // Horde shop props are priced in cups, except those with canBeBuy 6, which get the gem
        // icon; DOPromptToUseAndBuy applies the same test when it picks which balance to check.
        if (canBeBuy == 6)
        {
            isHordeItem = false;
        }

        // Both price widgets get the same sprite name, and a missing Icon child is simply skipped.
        UISprite priceIcon = M3CC_LABEL.FindCall_img(s.priceGE.transform, "Icon");
        UISprite discountPriceIcon = M3CC_LABEL.FindCall_img(s.propDiscount.transform, "Icon");

        string spriteName = isHordeItem ? "player_cup" : "resourse_normal_gem";
        if (priceIcon != null)
        {
            priceIcon.spriteName = spriteName;
        }
        if (discountPriceIcon != null)
        {
            discountPriceIcon.spriteName = spriteName;
        }
    }



    /// <summary>
    /// 给显示的界面赋物品发动后产生的数值
    /// </summary>
    static void M3SP_onDealTe(M3StatusProp s)
    {
        // Stays 0 when AutoTeFunc has no case here or when the player's value differs from
        // AutoPropGiveData; the countdown is then not started and propAddition keeps its earlier
        // value.
        int timer = 0;
        switch (s.AutoTeFunc)
        {
            // Each stat case applies only when ChaID.sData holds exactly this prop's
            // AutoPropGiveData; cases 7 and 8 apply without that test.
            case 6:
            case 16:
                //防御提示
                if (ChaID.sData.wAntiDmg31 == s.AutoPropGiveData)
                {
                    s.propAddition = ChaID.sData.wAntiDmg31;
                    timer = M3CC_BUFF.BUFF_AntiDmgEndTimeSecs;
                }
                break;
            case 5:
            case 15:
                //伤害
                if (ChaID.sData.wDmg29 == s.AutoPropGiveData)
                {
                    s.propAddition = ChaID.sData.wDmg29;
                    timer = M3CC_BUFF.BUFF_DmgEndTimeSecs;
                }
                break;
            case 3:
            case 13:
                //暴击
                if (ChaID.sData.wCrit69 == s.AutoPropGiveData)
                {
                    s.propAddition = ChaID.sData.wCrit69;
                    timer = M3CC_BUFF.BUFF_CritTeEndTimeSecs;
                }
                break;
            case 2:
            case 12:
                //躲闪
                if (ChaID.sData.wDodge67 == s.AutoPropGiveData)
                {
                    s.propAddition = ChaID.sData.wDodge67;
                    timer = M3CC_BUFF.BUFF_DodgeTeEndTimeSecs;
                }
                break;
            case 1:
            case 11:
                //精确
                if (ChaID.sData.wHit65 == s.AutoPropGiveData)
                {
                    s.propAddition = ChaID.sData.wHit65;
                    timer = M3CC_BUFF.BUFF_HitTeEndTimeSecs;
                }
                break;
            case 4:
            case 14:
                //抵抗
                if (ChaID.sData.wResist71 == s.AutoPropGiveData)
                {
                    s.propAddition = ChaID.sData.wResist71;
                    timer = M3CC_BUFF.BUFF_ResistTeEndTimeSecs;
                }
                break;
            case 7:
                //行军加速
                s.propAddition = ChaID.sData.wMarch73;
                timer = M3CC_BUFF.BUFF_MarchTeEndTimeSecs;
                break;
            case 8:
                //罩子
                s.propAddition = 0;
                timer = M3CC_BUFF.BUFF_ProtectTeEndTimeSecs;
                break;
        }





        int currentTimer = xd_gameware.GetCurTime();

        // timer is an end time on the xd_gameware.GetCurTime clock. With an end of 1000 and now
        // 940, sec is 60 and the countdown runs; with timer 0, sec is negative and the label flag
        // is passed false.
        int sec = timer - currentTimer;
        M3CC_LABEL.SetTeLabelInst(s.propCountdown, (timer>currentTimer));
        // Begin always stops a running countdown first, so rebuilding a row never leaves two
        // coroutines writing to the same label.
        s.Begin(timer, sec > 0);
    }

    /// <summary>
    /// Stops the countdown, writes a final "+N% time" text for secs, then passes false to
    /// SetTeLabelInst, as Countdown does when time runs out.
    /// </summary>
    void UpdateTeCancel(int secs)
    {
        StopCoroutine("Countdown");

        string hmsSec = StringTime.HMS_getStringFromSecs(secs);
        string sFormat = "+{0}% {1}";
        if(this.propCountdown != null)
        {
            this.propCountdown.text = string.Format(sFormat, propAddition, hmsSec);
            M3CC_LABEL.SetTeLabelInst(this.propCountdown, false);
        }
    }

    /// <summary>
    /// Name-based StartCoroutine and StopCoroutine are used as a pair, since Unity's
    /// StopCoroutine(string) stops only coroutines that were started by name.
    /// </summary>
    void Begin(int EndTimesSecs, bool startUp)
    {
        StopCoroutine("Countdown");

        if (startUp)
        {
            StartCoroutine("Countdown", EndTimesSecs);
        }
    }


    /// <summary>
    /// Recomputes the remaining time from the clock on every pass instead of counting down, so a
    /// late frame cannot make it drift. The loop ends after the first refresh whose remaining time
    /// is 0 or less, then passes false for the label after one more wait.
    /// </summary>
    IEnumerator Countdown(int EndTimeSecs)
    {
        int sec = EndTimeSecs - xd_gameware.GetCurTime();
        // Clamped so that an end time already in the past skips the loop entirely.
        if (sec < 0)
        {
            sec = 0;
        }

        string sFormat = "+{0}% {1}";
        while (sec > 0)
        {
            sec = EndTimeSecs - xd_gameware.GetCurTime();
            string str = StringTime.HMS_getStringFromSecs(sec);

            if(AutoTeFunc == 8)
            {
                this.propCountdown.text = string.Format("{0}", str);
            }else{
                this.propCountdown.text = string.Format(sFormat, propAddition, str);
            }

            yield return CoroutineTool.waitForSeconds_1;
        }

        M3CC_LABEL.SetTeLabelInst(this.propCountdown, false);
    }

    private static void SetGE(M3StatusProp s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s.StickerGE, inst);
    }

    /// <summary>
    /// 界面使用道具点击响应
    /// </summary>
    public void M3UI_onUseButtonHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();
        // With stock, the overlap prompt decides whether to go ahead with using the prop. Without
        // stock, checkOverlap chooses between a plain buy prompt and CheckOverlapPrompt_X2, and
        // both paths end in M3UI_CheckPayAndUseDelegateRst.
        if(AutoPropNum>0)
        {
            M3CC_STATUS_overlap.CheckOverlapPrompt(this.AutoPropID, this.AutoTeFunc, this.AutoPropGiveData, checkOverlap_UseProp_Action1);
        }else{

            bool isOwnedProp = M3CC_STATUS_overlap.checkOverlap(this.AutoTeFunc, this.AutoPropGiveData);
            if (!isOwnedProp)
            {
                DOPromptToUseAndBuy(this.AutoPropID, this.AutoFiniPrice, M3UI_CheckPayAndUseDelegateRst);      // 选着花钱购买道具和使用道具
            }
            else
            {
                M3CC_STATUS_overlap.CheckOverlapPrompt_X2(this.AutoPropID, this.AutoTeFunc, this.AutoPropGiveData, this.AutoFiniPrice, checkOverlap_UseAndBuy_Action2);
            }
        }
    }
    void checkOverlap_UseProp_Action1()
    {
        // The ack handler goes into PropData's single callback slot just before the request; a
        // later request from another row replaces it, so the ack reaches whichever row asked last.
        PropData.onAckUsePropRst  = M3SP_onAckUsePropRst;
        PropData.ReqUseProp (this.AutoPropID);
    }
    void checkOverlap_UseAndBuy_Action2()
    {
        M3UI_CheckPayAndUseDelegateRst();
    }


    /// <summary>
    /// Returns 0 for an unknown prop, the same value that marks a prop as not buyable.
    /// </summary>
    static int CheckPropCanBeBuyAndUse(int propID)
    {
        if (mb.item_map.ContainsKey(propID))
        {
            mb_item itm = mb.item_map[propID];
            return itm.canBeBuy;

        }
        return 0;
    }

    // 提示购买并使用道具
    public static void DOPromptToUseAndBuy(int propID, int needFiniPrice, System.Action GotoBuyCallback)
    {
        // Gem balance by default; horde shop props switch to nHordeHonor105 below, so
        // needFiniPrice is compared against the prop's own currency.
        int gems = (int)ChaID.sData.nGem13;         //宝石数量
        int canBeBuy = CheckPropCanBeBuyAndUse (propID);


        // A prop without an mb.item_app_map entry gets no prompt or message, and GotoBuyCallback
        // is not invoked here.
        if (mb.item_app_map.ContainsKey(propID))
        {
            mb_item_app priceGE = mb.item_app_map[propID];
            string langTag = mb.GetLangByTag(priceGE.szName);
            string langCol = string.Format("[77D966]{0}[-]", langTag);

            // 海盗道具(canBeBuy == 6)按宝石购买
            if (canBeBuy != 6 && M3CC_UID.IsHordeShopItem (propID))
            {
                // A player whose qwHordeID91 is 0 gets the no-alliance message here, before any
                // level or balance check.
                if (ChaID.sData.qwHordeID91 == 0UL)
                {
                    // 没有加入联盟的玩家
                    string msg1 = mb.GetLangByTag ("you have no alliance");
                    M3UIAck.GO_ack (msg1, null);
                    return ;
                }

                var limitHordeLevel = mb_horde_shop_sp.horde_item_map;

                if (limitHordeLevel.ContainsKey (propID))
                {
                    var item_limit = limitHordeLevel [propID];

                    // An item missing from horde_item_map has no level limit. For example,
                    // nLimitLevel 5 with HordeAnnounce.byLevel 4 shows the limit message with 5
                    // filled in.
                    if (HordeAnnounce.byLevel < item_limit.nLimitLevel)
                    {
                        // 联盟等级不够
                        string level = mb.GetLangByTag ("alliance_shop_limit");
                        string msg = string.Format (level, item_limit.nLimitLevel);
                        M3UIAck.GO_ack (msg, null);
                        return ;
                    }
                }                    
                // 使用联盟积分
                gems = (int)ChaID.sData.nHordeHonor105;
            }

            // Equality is enough: a price of 80 with a balance of 80 opens the confirmation.
            if (needFiniPrice <= gems)        // 自己带的宝石足够购买道具
            {
                string s =  mb.GetLangByTag("island_sureBuyAndUse");
                if (canBeBuy != 6 && M3CC_UID.IsHordeShopItem (propID))
                {
                    s = mb.GetLangByTag ("alliance_prop_buy_tip");
                }
                string sMsg = string.Format(s, needFiniPrice, langCol);

                M3UIConfirm c = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
                // Returns before TouchProtect is switched on, so a failed frame lookup never
                // leaves touch protection set.
                if (c == null)
                {
                    return;
                }

                // Touch protection is switched on before the popup, and Set1stOnFinished registers
                // TouchProtect_dis on the frame to release it.
                M3GameTe.TouchProtect(true);
                c.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);

                c.AddOnFinished(c.M3UI_DOUpdateFader, true);
                c.AddOnFinished(c.M3UI_DOUpdateScaler, true);
                c.Build(sMsg, GotoBuyCallback);
                c.Popup(M3UI2DParent.DEPTH_TOP4);
            }
            else
            {
                // 没有足够状态来购买道具
                string s = mb.GetLangByTag("pleaseBuyGem");
                if (canBeBuy != 6 && M3CC_UID.IsHordeShopItem (propID))
                {
                    s = mb.GetLangByTag ("you need more alliance cups");
                }
                M3UIAck.GO_ack(s, null);
            }
        }
    }



    /// <summary>
    /// tidType mirrors the price choice in ToBuild: 1 when canBeBuy is 4 (priced in priceCup),
    /// otherwise 0. The third ReqBuyProp argument is 1 here and 0 in
    /// M3UI_Elite_onPayAndNoUseDelegateRst.
    /// </summary>
    void M3UI_CheckPayAndUseDelegateRst()
    {
        //宝石消耗
        int canBeBuy = CheckPropCanBeBuyAndUse(AutoPropID);
        int tidType = 0;
        if (canBeBuy == 4)
        {
            tidType = 1;
        }

        // Set just before the request, as with the use request, because PropData holds one
        // callback for all rows.
        PropData.onAckBuyPropRst = M3UI_onAckUseAndBuyPropRst;
        PropData.ReqBuyProp(AutoPropID, 1, 1, tidType);
    }

    void M3UI_onAckUseAndBuyPropRst()
    {

        if(M3IslandCenter.TeBuffList != null)
        {
        }

        if (M3IslandCenter.TeMineList != null)
        {
            StatsToUsePropRst();
        }
    }


    static void StatsToUsePropRst()
    {
        M3TabUpgrade.UpgradeSetBiaoTi(true);
    }



    /// <summary>
    /// Repeats ToBuild's owned-count and button-label logic without touching price, icon or
    /// countdown, then passes true for propNum's label flag. It reads PropData.s_ItemMap afresh, so
    /// calling it several times gives the same result. It never changes the button sprite or the
    /// click handler.
    /// </summary>
    void BaseToPropsCount()
    {
        AutoPropNum = 0;
        if (PropData.s_ItemMap.ContainsKey(this.AutoPropID))
        {
            Item item = PropData.s_ItemMap[this.AutoPropID];
            AutoPropNum = item.wNum2;
        }

        int canBeBuy = CheckPropCanBeBuyAndUse (AutoPropID);
        string ownned = mb.GetLangByTag("ownedPropNum");
        string nn = string.Format("[00DD00]{0}[-]", AutoPropNum); 
        this.propNum.text = string.Format(ownned, nn);              // 拥有数量
        if (AutoPropNum > 0)
        {
            // 装备按钮刷新
            M3CC_LABEL.SetButtonIcon(this.opButton, true);
            this.propUseLabel.text = mb.GetLangByTag("use");
        }
        else if (canBeBuy == 0)
        {
            M3CC_LABEL.SetButtonIcon(this.opButton, false);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(this.opButton, true);
            this.propUseLabel.text = mb.GetLangByTag("buyAndUse");
        }

        M3CC_LABEL.SetTeLabelInst(this.propNum, true);
    }



    /// <summary>
    /// Refreshes the count for each place that is shown: the buff list, the mine list and an elite
    /// screen that is not in the background. For the mine list, StatsToUsePropRst and the guide ack
    /// run whether or not the list is active.
    /// </summary>
    void M3SP_onAckUsePropRst()
    {
        if (M3IslandCenter.TeBuffList != null)
        {
            GameObject o = M3IslandCenter.TeBuffList.gameObject;
            if (NGUITools.GetActive(o))
            {
                BaseToPropsCount();
            }
        }

        if (M3IslandCenter.TeMineList != null)
        {
            GameObject o = M3IslandCenter.TeMineList.gameObject;
            if (NGUITools.GetActive(o))
            {
                BaseToPropsCount();
            }

            StatsToUsePropRst();
            M3UIGuide.AckOnGuideWaitingRstEvent();
        }

        M3UIScoutElite elite = M3UI2DParent.Find<M3UIScoutElite>();
        if (elite != null && !elite.DepthInBackground)
        {
            // 当前界面不在背景
            BaseToPropsCount();
        }
    }




    #region [当你选着参战时候需要的函数]


    /// <summary>
    /// Selection flag read through UseToFight; the selection click handler toggles it, and a
    /// completed purchase in selection mode sets it to true.
    /// </summary>
    bool BeUseToFight; // 是否参战

    /// <summary>
    /// 是否选中装备时候用
    /// </summary>
    public bool UseToFight
    {
        get{
            return BeUseToFight;
        }
    }

    /// <summary>
    /// 道具用于会战选着装备
    /// </summary>
    public void M3UI_DOCheckUseDeal(bool b)
    {
        // Replaces Init's use/buy click handler with the selection toggle. The BaseToPropsCount
        // call leaves the label at "use" or "buyAndUse", not "cancel", even when b is true.
        BeUseToFight = b;

        M3CC_LABEL.SetImageButtonSprite (opButton, "BtnGreenSmall");

        BaseToPropsCount();
        UIEventListener.Get(opButton).onClick = M3UI_onCheckUseHandler;
    }


    void M3UI_DOCheckUseDeal_setok()
    {                                               // 选着道具结束
        // BaseToPropsCount runs before the label is set because it rewrites propUseLabel; in the
        // reverse order the row would show "use" instead of "cancel".
        BeUseToFight = true;
        BaseToPropsCount();
        M3CC_LABEL.SetImageButtonSprite (opButton, "BtnOrangeSmall");
        propUseLabel.text = mb.GetLangByTag("cancel");
    }


    void M3UI_Elite_onPayAndNoUseDelegateRst()
    {                // 选着付款购买道具
        PropData.onAckBuyPropRst = M3UI_DOCheckUseDeal_setok;
        // The third argument is 0 here where the buy-and-use path sends 1; tidType follows the
        // same canBeBuy 4 rule.
        PropData.ReqBuyProp(AutoPropID, 1, 0, CheckPropCanBeBuyAndUse(AutoPropID) == 4 ? 1 : 0);
    }

    void M3UI_onCheckUseHandler(GameObject go)
    {
        // 道具只能用一次
        BeUseToFight = !BeUseToFight;
        if (!BeUseToFight)
        {                                               // 选着道具结束
            M3CC_LABEL.SetImageButtonSprite (opButton, "BtnGreenSmall");
            BaseToPropsCount();
        }
        else
        {
            if (AutoPropNum < 1)
            {
                BeUseToFight = false;
                DOPromptToUseAndBuy(this.AutoPropID, this.AutoFiniPrice, M3UI_Elite_onPayAndNoUseDelegateRst);
            }
            else
            {
                // With stock, selecting needs no request; the orange sprite and the "cancel" label
                // mark the row as selected.
                M3CC_LABEL.SetImageButtonSprite (opButton, "BtnOrangeSmall");
                propUseLabel.text = mb.GetLangByTag("cancel");
            }
        }
    }
    #endregion
}
