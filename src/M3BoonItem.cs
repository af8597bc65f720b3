/*
 * Builds one day entry of a daily sign-in reward list. Init must run after BoonAutoID and
 * BindAtlas are set: it formats the day labels with the id, creates four gift slots bound to the
 * atlas, then fills them from the daily table row for that id. ToBuild is called separately to
 * refresh the claim button and the next-day label from the sign-in state held in SLottoSCard.
 * Entries 7, 15 and 26 take a cumulative-count path instead. Pressing the claim button registers a
 * reply callback on LottoData and sends a claim request. Tapping a gift slot opens a prop intro
 * popup chosen by that slot's reward type.
 */
using DG.Tweening;
using UnityEngine;

public class M3BoonItem : MonoBehaviour
{
    /// <summary>
    /// Fixed number of gift slots. InitBoonIcon creates this many, and InitTabPropList never writes
    /// past this many.
    /// </summary>
    private const int TbBoonNum = 4;
    public int BoonAutoID;
    private static string[] TbNamedBoon = new[] { "player_shengwang", "resourse_normal_gem" };
    public GameObject Top;
    public GameObject GotButton;
    public UILabel nextDayLabel;
    private UILabel signinLabel;
    /// <summary>
    /// Slot components in display order. InitBoonIcon fills them and InitTabPropList uses them from
    /// index 0 upward.
    /// </summary>
    RewardAni[] STab = new RewardAni[TbBoonNum];
    private UILabel dayLabel;
    private UILabel gotButtonLabel;
    private UILabel vipNumLabel;
    private IconAtlasList mAtlas;
    public GameObject BoonGifts;

    public void Init()
    {
        // Order matters: the labels need BoonAutoID, and the slots must exist and be bound to
        // mAtlas before InitTabPropList writes rewards into STab.
        InitTabBiaoTi();
        InitBoonIcon();
        InitTabPropList();
    }

    private void InitBoonIcon()
    {
        GameObject EquipIconBox = M3CC_LABEL.LoadUI("preload/M3BoonGift");
        if (EquipIconBox == null) return;
        const float xLenth = 50.0f;
        // Slots are laid out left to right 50 units apart and named Gift-00 to Gift-03; for
        // example, slot 3 sits at x = 150.
        for (int i = 0; i < TbBoonNum; ++i)
        {
            GameObject box = NGUITools.AddChild(BoonGifts, EquipIconBox);
            box.name = "Gift-" + i.ToString("D2");
            Transform boxTrans = box.transform;
            boxTrans.localPosition = new Vector3(i * xLenth, 0f, 0);

            UIEventListener.Get(box).onClick = M3UI_onBoonGiftHandler;
            M3CC_LABEL.SetTeColDepth(box, -3.25f);
            RewardAni s = box.GetComponent<RewardAni>();
            // The atlas from BindAtlas is handed to the slot before the slot's own Init runs, so
            // BindAtlas has to come before this entry's Init.
            s.BindAtlas(mAtlas);
            s.Init();
            STab[i] = s;
        }
    }

    private void InitTabBiaoTi()
    {
        dayLabel = M3CC_LABEL.FindCall_labelX(BoonGifts, "Label");
        string val = mb.GetLangByTag("Daily_Scene_Date");
        dayLabel.text = string.Format(val, BoonAutoID);
        M3CC_LABEL.SetTeLabelScale(dayLabel, M3CC_LABEL.FONT_STATUS);

        nextDayLabel.text = mb.GetLangByTag("next Day");
        M3CC_LABEL.SetTeLabelScale(nextDayLabel, M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelInst(nextDayLabel, false);

        gotButtonLabel = M3CC_LABEL.FindCall_labelX(GotButton, "Label");
        gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
        M3CC_LABEL.SetTeLabelScale(gotButtonLabel, M3CC_LABEL.FONT_BUTTON);

        UIEventListener.Get(GotButton).onClick = BoonTe_onGotAwardHandler;

        signinLabel = M3CC_LABEL.FindCall_labelX(Top, "signinLabel");
        // Only entry 7 shows the Top element with the running sign-in total; every other entry
        // hides it.
        if (7 == BoonAutoID)
        {
            M3CC_LABEL.SetButtonIcon(Top, true);
            string val2 = mb.GetLangByTag("signin_total");
            signinLabel.text = string.Format(val2, (int)SLottoSCard.wSignin7);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(Top, false);
        }
    }

    public void BindAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }

    public void InitTabPropList()
    {
        // When the id has no row in the daily table, the slots keep whatever Init gave them and
        // none are hidden.
        if (mb.daily_map.ContainsKey(BoonAutoID))
        {
            mb_daily xRow = mb.daily_map[BoonAutoID];
            int iData = 0;

            // Slots are filled in a fixed order: VIP points first, then diamonds, then props, each
            // taking the next free index.
            if (xRow.nVipPoint > 0)
            {
                RewardAni xObj = STab[iData];
                xObj.ToBuild_VIP_point(xRow.nVipPoint, RewardAni.k_format_gift);
                iData += 1;
            }

            if (xRow.nDiamond > 0)
            {
                RewardAni xObj2 = STab[iData];
                xObj2.ToBuild_gem(xRow.nDiamond, RewardAni.k_format_gift);
                iData += 1;
            }

            // propList holds id and count pairs, so an odd trailing int is ignored. Only as many
            // pairs as there are free slots are examined. For example, with VIP points and
            // diamonds set and six ints (three pairs), this gives min(2, 3) = 2, so the third pair
            // is never looked at.
            int iDataNum = Mathf.Min(TbBoonNum - iData, xRow.propList.Length / 2);
            for (int i = 0; i < iDataNum; i += 1)
            {
                int PropID = xRow.propList[i * 2];
                int PropNum = xRow.propList[i * 2 + 1];
                // A pair whose count is zero or negative, or whose id is in neither the item table
                // nor the ship table, takes no slot. Fewer slots may therefore be filled than
                // pairs examined.
                if (PropNum <= 0) continue;

                if (mb.item_app_map.ContainsKey(PropID))
                {
                    RewardAni xObj = STab[iData];
                    xObj.ToBuild_prop_x1(PropID, PropNum, RewardAni.k_format_gift);
                    iData += 1;
                }
                else if (mb.ship_app_map.ContainsKey(PropID))
                {
                    RewardAni xObj = STab[iData];
                    xObj.ToBuild_ship_x1(PropID, PropNum, RewardAni.k_format_gift);
                    iData += 1;
                }
            }

            // Every slot left unfilled is hidden so that no reward from before is shown.
            for (; iData < TbBoonNum; iData += 1)
            {
                RewardAni.SetRewardAni(STab[iData], false);
            }
        }

    }

    public void ToBuild()
    {
        // Days 7, 15 and 26 are cumulative rewards, judged by the total sign-in count rather than
        // by the current day id.
        if (7 == BoonAutoID || 15 == BoonAutoID || 26 == BoonAutoID)
        {
            ToBuild_Signin7();
        }
        else
        {
            int iId = (int)SLottoSCard.byBoonCurID;
            // The claim button appears only on the entry matching the current day. It is clickable
            // while byGot is 0 and otherwise shows the claimed text.
            bool bIs = iId == BoonAutoID;
            M3CC_LABEL.SetButtonIcon(GotButton, bIs);
            if (bIs)
            {
                M3CC_LABEL.SetImageButtonInst(GotButton, (SLottoSCard.byGot == 0));
                if (SLottoSCard.byGot == 0)
                {
                    gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
                }
                else
                {
                    gotButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
                }
            }

            int Data2 = (int)SLottoSCard.byBoonNextID;
            bool bIs2 = Data2 == BoonAutoID;
            // The next-day label shows only after today's reward is taken, and only on the entry
            // whose id matches byBoonNextID.
            if (SLottoSCard.byGot == 1)
            {
                M3CC_LABEL.SetTeLabelInst(nextDayLabel, bIs2);
            }
            else
            {
                M3CC_LABEL.SetTeLabelInst(nextDayLabel, false);
            }
        }
    }

    private void ToBuild_Signin7()
    {
        M3CC_LABEL.SetTeLabelInst(nextDayLabel, false);
        // Cumulative entries switch the day label to the sum-style text and never show the
        // next-day label.
        string val = mb.GetLangByTag("Daily_Scene_Date_Sum");
        dayLabel.text = string.Format(val, BoonAutoID);

        if (7 == BoonAutoID)
        {
            M3CC_LABEL.SetButtonIcon(Top, true);
            string val2 = mb.GetLangByTag("signin_total");
            signinLabel.text = string.Format(val2, (int)SLottoSCard.wSignin7);

            // wSignin7 > 6 means at least 7 sign-ins. With wSignin7 = 7 and bySignin7d = 0, the
            // button is active and shows the get text; a nonzero bySignin7d disables it and shows
            // the claimed text. The 15 and 26 branches follow the same rule with thresholds 14 and
            // 25 and their own flags.
            bool isWin = SLottoSCard.wSignin7 > 6 && SLottoSCard.bySignin7d == 0;
            M3CC_LABEL.SetButtonIcon(GotButton, true);
            M3CC_LABEL.SetImageButtonInst(GotButton, isWin);
            bool bIsDone = (SLottoSCard.bySignin7d == 0);
            if (!bIsDone)
            {
                gotButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
            }
            else
            {
                gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
            }
        }
        else if (15 == BoonAutoID)
        {
            bool isWin = SLottoSCard.wSignin7 > 14 && SLottoSCard.bySignin15d == 0;
            M3CC_LABEL.SetButtonIcon(GotButton, true);
            M3CC_LABEL.SetImageButtonInst(GotButton, isWin);
            bool bIsDone = (SLottoSCard.bySignin15d == 0);
            if (!bIsDone)
            {
                gotButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
            }
            else
            {
                gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
            }
        }
        else if (26 == BoonAutoID)
        {
            bool isWin = SLottoSCard.wSignin7 > 25 && SLottoSCard.bySignin26d == 0;
            M3CC_LABEL.SetButtonIcon(GotButton, true);
            M3CC_LABEL.SetImageButtonInst(GotButton, isWin);
            bool bIsDone = (SLottoSCard.bySignin26d == 0);
            if (!bIsDone)
            {
                gotButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
            }
            else
            {
                gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
            }
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(GotButton, false);
        }
    }

    void BoonTe_onGotAwardHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        // Ordinary days all send 1, and only the cumulative entries send their own id. This lets
        // the request tell the daily claim apart from each cumulative claim.
        int bDateID = 1;
        if (7 == BoonAutoID)
        {
            bDateID = 7;
        }
        else if (15 == BoonAutoID)
        {
            bDateID = 15;
        }
        else if (26 == BoonAutoID)
        {
            bDateID = 26;
        }

        // The reply callback is assigned before the request is sent and replaces any earlier one,
        // so the entry pressed last receives the reply.
        LottoData.onAckBoonGotRst = BoonTe_onAckBoonGotRst;
        LottoData.ReqGetDayAward(bDateID);
    }

    /// <summary>
    /// Runs when the claim reply arrives and passes it on to the static M3UILotto and M3UIMicro
    /// calls, not to this entry.
    /// </summary>
    void BoonTe_onAckBoonGotRst()
    {
        M3UILotto.StatsGetDayAward_now();
        M3UIMicro.StatsProceedIcon_lotto();
    }

    void M3UI_onBoonGiftHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        RewardAni xAni = go.GetComponent<RewardAni>();
        if (xAni == null) return;
        M3PropIntro xIntro = M3UI2DParent.GetOrCreateFrame<M3PropIntro>();
        if (xIntro == null) return;

        // Touch is blocked while the popup animates. The first finish callback lifts the block,
        // and the fader and scaler updates follow it.
        M3GameTe.TouchProtect(true);
        xIntro.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        xIntro.AddOnFinished(xIntro.M3UI_DOUpdateFader, true);
        xIntro.AddOnFinished(xIntro.M3UI_DOUpdateScaler, true);

        // The slot's reward type picks the intro: 1 shows the prop by its id, 2 the gem intro, 9
        // the honor intro, 14 the VIP point intro, and any other value uses ToBuild_dis.
        if (1 == xAni.AutoRewardType)
        {
            xIntro.Build(xAni.AutoPropID);
        }
        else if (2 == xAni.AutoRewardType)
        {
            xIntro.ToBuild_daily_gem();
        }
        else if (9 == xAni.AutoRewardType)
        {
            xIntro.ToBuild_daily_honor();
        }
        else if (14 == xAni.AutoRewardType)
        {
            xIntro.ToBuild_VIP_point();
        }
        else
        {
            xIntro.ToBuild_dis();
        }
        xIntro.Popup(M3UI2DParent.DEPTH_TOP3);
    }
}
