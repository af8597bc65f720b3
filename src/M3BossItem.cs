/*
 * One row of a scrolling boss list: setting gid or calling ResetItem marks it dirty, and the next
 * LateUpdate maps the gid to a boss id, hides everything, then shows name, icon and HP from
 * mb_boss_sp.boss_app_map and BossData.s_BossGotMap. A card with byStatus2 2 runs a per-row
 * countdown; when it ends, the card is set locally to full HP and status 1. Clicking the row
 * requests that boss's data and, on the reply, opens M3BossChannel after setting its static id and
 * name. Init must run before building, and BindAtlas must run before a known boss is shown.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using System.Collections.Generic;

public class M3BossItem : ScrollSurface
{
    private UILabel namedLabel;
    private UISprite BossIcon;
    private UISprite Fillbar;
    private UILabel PctLabel;
    private UILabel ResCDLabel;
    private UISlider Pct;

    private GameObject DojoinBtn;

    private IconAtlasList mAtlas;

    private Transform mTrans;
    private GameObject arrowIcon;

    /// <summary>
    /// Boss id resolved from gid; 0 leaves the row fully hidden.
    /// </summary>
    [HideInInspector]
    public int AutoBossID;
    private int mAutoItemID;
    /// <summary>
    /// Dirty flag read and cleared in LateUpdate, so several gid changes in one frame cause a
    /// single rebuild.
    /// </summary>
    bool hasChanged;

    public override int gid
    {
        set
        {
            mAutoItemID = value;
            hasChanged = true;
        }

        get
        {
            return mAutoItemID;
        }
    }

    public override void ResetItem()
    {
        hasChanged = true;
    }

    public void BindAtlas(IconAtlasList s)
    {
        mAtlas = s;
    }

    /// <summary>
    /// Must run before any build, since every child lookup in _init goes through mTrans.
    /// </summary>
    public void Init()
    {
        mTrans = this.transform;
        _init();
    }

    private void _init()
    {
        DojoinBtn = M3CC_LABEL.FindCall_obj(mTrans, "TeCol");
        UIEventListener.Get(DojoinBtn).onClick = M3UI_onDojoinHandler;
        namedLabel = M3CC_LABEL.FindCall_label(mTrans, "GE/namedLabel");
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_001);
        BossIcon = M3CC_LABEL.FindCall_img(mTrans, "GE/BossIcon");

        GameObject slider = M3CC_LABEL.FindCall_obj(mTrans, "GE/Pct");
        Pct = slider.GetComponent<UISlider>();
        Fillbar = M3CC_LABEL.FindCall_img(mTrans, "GE/Pct/Foreground");
        PctLabel = M3CC_LABEL.FindCall_label(mTrans, "GE/Pct/Label");
        M3CC_LABEL.SetTeLabelScale(PctLabel, M3CC_LABEL.FONT_COUNT_003);
        ResCDLabel = M3CC_LABEL.FindCall_label(mTrans, "GE/ResCDLabel");
        M3CC_LABEL.SetTeLabelScale(ResCDLabel, M3CC_LABEL.FONT_DESC_002);
        arrowIcon = M3CC_LABEL.FindCall_obj(mTrans, "GotoButton");

        M3CC_LABEL.SetButtonIcon(arrowIcon, false);
    }

    /// <summary>
    /// Hides every part and stops the countdown, so a reused row shows nothing left over from its
    /// previous boss.
    /// </summary>
    private void ForceNoMatch()
    {
        M3CC_LABEL.SetButtonIcon(DojoinBtn, false);
        M3CC_LABEL.SetTeLabelInst(namedLabel, false);
        M3CC_LABEL.SetTeIconInst(BossIcon, false);
        M3CC_LABEL.SetButtonIcon(Pct.gameObject, false);
        M3CC_LABEL.SetTeLabelInst(ResCDLabel, false);
        M3CC_LABEL.SetButtonIcon(arrowIcon, false);

        UpdateTECancel();
    }

    private void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;
            ForceNoMatch();

            AutoBossID = M3CC_BOSS_LIST.GetBossID(mAutoItemID);
            if (AutoBossID == 0)
            {
                return;
            }
            ToBuild();
            ToBuild_setcd();
        }
    }

    /// <summary>
    /// The divisor is at least 1, so TotalHP 0 cannot divide by zero. With PctHP 500 and TotalHP
    /// 2000, the slider is 0.25.
    /// </summary>
    private void ToBuild()
    {
        if (mb_boss_sp.boss_app_map.ContainsKey(this.AutoBossID))
        {
            mb_boss_app binded = mb_boss_sp.boss_app_map[this.AutoBossID];
            namedLabel.text = mb.GetLangByTag(binded.szName);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            mAtlas.SetSprite(BossIcon, binded.szIconAddr);
            M3CC_LABEL.SetTeIconInst(BossIcon, true);
            M3CC_LABEL.SetButtonIcon(DojoinBtn, true);
        }

        if (BossData.s_BossGotMap.ContainsKey(this.AutoBossID))
        {
            BossSCard _KID = BossData.s_BossGotMap[this.AutoBossID];
            string vCurHP = Currency.get_dot_1(_KID.PctHP);
            string vMaxHP = Currency.get_dot_1(_KID.TotalHP);
            PctLabel.text = string.Format("{0}/{1}", vCurHP, vMaxHP);
            float nNemn = Mathf.Max(1, _KID.TotalHP);
            Pct.sliderValue = _KID.PctHP / nNemn;
            Fillbar.color = BossKillColor.colors[1];
            M3CC_LABEL.SetButtonIcon(Pct.gameObject, true);
            M3CC_LABEL.SetButtonIcon(arrowIcon, true);
        }
    }

    /// <summary>
    /// Status 2 hides the bar and starts the countdown, with the label shown only for an end time
    /// above 0. Status 0 hides the bar and shows the "boss_status" text. Status 1 keeps the bar.
    /// </summary>
    private void ToBuild_setcd()
    {
        if (BossData.s_BossGotMap.ContainsKey(this.AutoBossID))
        {
            BossSCard _KID = BossData.s_BossGotMap[this.AutoBossID];
            if (_KID.byStatus2 == 2)
            {
                int res_CD_timeout = _KID.EndResCDSecs;
                M3CC_LABEL.SetButtonIcon(Pct.gameObject, false);
                M3CC_LABEL.SetTeLabelInst(ResCDLabel, res_CD_timeout > 0);
                Begin(res_CD_timeout);
            }
            else if (_KID.byStatus2 == 0)
            {
                M3CC_LABEL.SetButtonIcon(Pct.gameObject, false);
                ResCDLabel.text = mb.GetLangByTag("boss_status");
                M3CC_LABEL.SetTeLabelInst(ResCDLabel, true);
            }
        }
    }

    #region Cooldown Logic

    private void UpdateTECancel()
    {
        StopCoroutine("Cooldown");
    }

    /// <summary>
    /// Stops any earlier countdown first so only one updates ResCDLabel.
    /// </summary>
    void Begin(int EndTimeSecs)
    {
        StopCoroutine("Cooldown");
        StartCoroutine("Cooldown", EndTimeSecs);
    }

    #endregion

    #region 重绘表格
    /// <summary>
    /// Runs the same build as LateUpdate right away, without waiting for or clearing the dirty
    /// flag.
    /// </summary>
    public void ToBuild_pub()
    {
        ForceNoMatch();

        AutoBossID = M3CC_BOSS_LIST.GetBossID(mAutoItemID);
        if (AutoBossID == 0)
        {
            return;
        }
        ToBuild();
        ToBuild_setcd();
    }
    #endregion

    /// <summary>
    /// Only bosses found in boss_app_map send a request, and the reply callback is set before the
    /// mode 1 request.
    /// </summary>
    void M3UI_onDojoinHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        if (!mb_boss_sp.boss_app_map.ContainsKey(AutoBossID))
        {
            return;
        }
        BossData.onAckBossGotRst = M3UI_onAckBossGotRst_sid;
        BossData.ReqBossGot(1, AutoBossID);
    }

    void M3UI_onAckBossGotRst_sid()
    {
        M3BossChannel kWin = M3UI2DParent.GetOrCreateFrame<M3BossChannel>();
        if (kWin == null)
        {
            return;
        }

        // The static id and name are set before Build, because the panel's build reads them.
        M3BossChannel.kID_WorldBoss = AutoBossID;
        M3BossChannel.kSC_WorldBoss = string.Empty;

        Dictionary<int, mb_boss_app> _DIC = mb_boss_sp.boss_app_map;
        if (_DIC.ContainsKey(AutoBossID))
        {
            mb_boss_app _KID = _DIC[AutoBossID];
            M3BossChannel.kSC_WorldBoss = mb.GetLangByTag(_KID.szName);
        }

        M3GameTe.TouchProtect(true);
        kWin.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateFader, true);
        kWin.Build();
        float tDEPTH = M3UI2DParent.GetNearDEPTH<M3UIBoss>(M3UI2DParent.DEPTH_TOP3);
        kWin.Popup(tDEPTH);
    }

    #region Cooldown Logic

    /// <summary>
    /// After the end time passes, the label is hidden, the card is set to full HP and status 1 with
    /// zero timeouts, and the row rebuilds without restarting the countdown.
    /// </summary>
    IEnumerator Cooldown(int EndTimeSecs) // 以秒为单位
    {
        string sFrom = mb.GetLangByTag("boss_status_timeout");
        int now = xd_gameware.GetCurTime();
        int secs = EndTimeSecs - now;
        while (secs > 0)
        {
            secs = EndTimeSecs - xd_gameware.GetCurTime();
            string ps = StringTime.getStringFromSecs(secs);
            ResCDLabel.text = string.Format(sFrom, ps);
            yield return CoroutineTool.waitForSeconds_1;
        }
        M3CC_LABEL.SetTeLabelInst(ResCDLabel, false);

        M3CC_LABEL.SetButtonIcon(Pct.gameObject, true);
        if (BossData.s_BossGotMap.ContainsKey(AutoBossID))
        {
            BossSCard _KID = BossData.s_BossGotMap[AutoBossID];
            _KID.PctHP = _KID.TotalHP;
            _KID.EndResCDSecs = 0;
            _KID.byStatus2 = 1;
            _KID.nTimeout3 = 0;
            BossData.s_BossGotMap[AutoBossID] = _KID;
        }

        ToBuild();
    }
    #endregion
}
