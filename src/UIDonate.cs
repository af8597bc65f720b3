/*
 * Two NGUI frames for horde donations. M3UIDonate is the list frame: its first Build hides it and
 * requests the gather list, and StatsUpdateDonate later fills a roll of skill entries plus one
 * horde entry and fades the frame in. Clicking upgrade on the horde entry or on a skill entry sets
 * the static M3StageDonate.BySkillID, then builds and pops up M3StageDonate. That popup shows
 * progress toward the next level, the current stage, a cooldown countdown and the 1x, 5x and 10x
 * donation buttons, and it refreshes through the static Stats methods while it is in front. Each
 * animated transition calls M3GameTe.TouchProtect before it starts and TouchProtect_dis in a
 * finish callback.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Popup for one donation target: the horde itself when BySkillID is 0, otherwise the skill with
/// that key in HordeGatherSCard.s_HordeSkillMap.
/// </summary>
public class M3StageDonate: M3UI2DFrame {

    public GameObject CloseBtn;
    public GameObject StageIntro;
    UISprite SIcon;
    UILabel mDonateName;
    UILabel mStageDesc;
    UILabel mBiaoTi;
    UILabel mExpValue;
    UISlider mExpSlider;
    UILabel mDonateWaitMS;
    UILabel mStarStatus;

    public GameObject StageBottom;
    GameObject _1xDonate;
    M3StageBoon Boon_1x;
    GameObject _5xDonate;
    M3StageBoon Boon_5x;
    GameObject _10xDonate;
    M3StageBoon Boon_10x;
    IconAtlasList BoonAtlas;
    public GameObject MaskGE;
    public GameObject ScaleIntro;

    /// <summary>
    /// Scales ScaleIntro when the popup opens and closes; Build and the close handler attach their
    /// own finish callbacks to it.
    /// </summary>
    TabScaler SScaler = new TabScaler();

    /// <summary>
    /// Handle of the pending timed callback from CheckOnStageButton, kept so that a new timer
    /// replaces the old one instead of adding a second.
    /// </summary>
    te_t mCheckNoWaitsTe;

    /// <summary>
    /// Shared by every instance: callers set BySkillID before Build, and CheckStageDonateResID
    /// writes ByStageResID and ByStageIdx.
    /// </summary>
    public static int BySkillID = 0;
    public static int ByStageResID = 0;
    public static int ByStageIdx = 0;

    void Awake() {
        Init();
    }

    /// <summary>
    /// The atlas is loaded before InitGUIButton because each boon binds BoonAtlas; if loading
    /// fails, BoonAtlas stays null and is bound anyway.
    /// </summary>
    void Init() {
        InitSTabAtlas();
        InitTabBiaoTi();
        InitGUIButton();

        SScaler.Init(ScaleIntro);
        SFader_s.Init(MaskGE);
    }

    void InitTabBiaoTi() {
        mBiaoTi = StageIntro.FindCall_labelX("BiaoTi");
        mBiaoTi.text = mb.GetLangByTag("alliance_scene_donate");
        mBiaoTi.SetTeLabelScale(M3CC_LABEL.FONT_HEAD_002);

        SIcon = StageIntro.FindCall_imgX("SIcon");

        mDonateName = StageIntro.FindCall_labelX("alliesSkillName");
        mDonateName.SetTeLabelScale(M3CC_LABEL.FONT_DESC_LOC);

        mStageDesc = StageIntro.FindCall_labelX("alliesSkillDesc");
        mStageDesc.SetTeLabelScale(M3CC_LABEL.FONT_DESC_LOC);

        mExpValue = StageIntro.FindCall_labelX("keyExpValue");
        mExpValue.SetTeLabelScale(M3CC_LABEL.FONT_COUNT_002);

        var expstas = StageIntro.FindCall_objX("expStatus");
        mExpSlider = expstas.GetComponent<UISlider>();

        mDonateWaitMS = StageIntro.FindCall_labelX("keyDonateMS");
        mDonateWaitMS.SetTeLabelScale(M3CC_LABEL.FONT_COUNT_001);

        mStarStatus = StageIntro.FindCall_labelX("keyStatus");
        mStarStatus.SetTeLabelScale(M3CC_LABEL.FONT_DESC_LOC);
    }

    void InitSTabAtlas() {
        GameObject _s = M3CC_LABEL.LoadUI("Icon/DonateIconAtlas");
        if (null == _s) {
            return;
        }
        GameObject _i = NGUITools.AddChild(gameObject, _s);
        BoonAtlas = _i.GetComponent<IconAtlasList>();
    }

    void InitGUIButton() {
        // Each boon is found under StageBottom by name, bound to the atlas and given its
        // multiplier before its own Init runs.
        _1xDonate = StageBottom.FindCall_objX("StageBoon_1x");
        Boon_1x = _1xDonate.GetComponent<M3StageBoon>();
        Boon_1x.BindSAtlas(BoonAtlas);
        Boon_1x.SetMultiple(1);
        Boon_1x.Init();

        _5xDonate = StageBottom.FindCall_objX("StageBoon_5x");
        Boon_5x = _5xDonate.GetComponent<M3StageBoon>();
        Boon_5x.BindSAtlas(BoonAtlas);
        Boon_5x.SetMultiple(5);
        Boon_5x.Init();

        _10xDonate = StageBottom.FindCall_objX("StageBoon_10x");
        Boon_10x = _10xDonate.GetComponent<M3StageBoon>();
        Boon_10x.BindSAtlas(BoonAtlas);
        Boon_10x.SetMultiple(10);
        Boon_10x.Init();

        UIEventListener.Get(CloseBtn).onClick = M3UI_onCloseGUI;
    }

    /// <summary>
    /// Blocks touches, resets the buttons, then runs scale-out and fade-out together; when the
    /// scale finishes, touches are released and DismissPanel is called.
    /// </summary>
    void M3UI_onCloseGUI(GameObject go) {
        M3CC_LABEL.PlayCloseSound();

        M3GameTe.TouchProtect();

        CheckOnStageButtonFalse();

        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);

        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    void CheckOnStageButtonFalse() {
        Boon_1x.SetOnButton(true);
        Boon_5x.SetOnButton(false);
        Boon_10x.SetOnButton(false);
    }

    public void M3UI_DOUpdateFader() {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    public void M3UI_DOUpdateScaler() {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }

    /// <summary>
    /// Reads the row for the next level (byLevel2 + 1) and finds the current stage from nPoint3.
    /// MultiStage is read with a stride of two. Example: byLevel2 3 reads the level 4 row; if the
    /// stage index is 2, ByStageResID is MultiStage[4] and the status shows stage 3 of StageNum.
    /// With no row, ByStageResID becomes 0.
    /// </summary>
    void CheckStageDonateResID() {
        int id = BySkillID;
        HordeSkill skill = new HordeSkill();
        if (0 == id) {
            skill = HordeGatherSCard.hordeGather;
        } else {
            HordeGatherSCard.s_HordeSkillMap.TryGetValue(id, out skill);

            // Returns before the status label is cleared, so in this case it keeps its earlier
            // text.
            if (0 == skill.wSkillID1) {
                ByStageResID = 0;
                return;
            }
        }

        // Cleared first so the label stays empty when no next-level row is found.
        mStarStatus.text = string.Empty;

        int Level2Up = skill.byLevel2 + 1;

        if (0 == id) {
            mb_horde tmpMB = null;
            mb_horde_sp.horde_map.TryGetValue(Level2Up, out tmpMB);
            if (null != tmpMB) {
                ByStageIdx = mb_horde_sp.GetHordeStageIdx(tmpMB, skill.nPoint3);
                ByStageResID = tmpMB.MultiStage[ByStageIdx * 2];

                string getstxt = mb.GetLangByTag("donate_finish_status");
                int getnum = mb_horde_sp.GetNumToHordeStage(tmpMB, skill.nPoint3);
                mStarStatus.text = string.Format(getstxt, 1 + ByStageIdx, tmpMB.StageNum, getnum);
            }
            else {
                ByStageResID = 0;
            }
        } else {
            // Skill rows are keyed by the skill id combined with the next level through
            // LvAndIDToInt32.
            int realID = mb.LvAndIDToInt32(skill.wSkillID1, Level2Up);
            mb_horde_skill tmpMB = null;
            mb_horde_sp.horde_skill_map.TryGetValue(realID, out tmpMB);
            if (null != tmpMB) {
                ByStageIdx = mb_horde_sp.GetStageIdx(tmpMB, skill.nPoint3);
                ByStageResID = tmpMB.MultiStage[ByStageIdx * 2];

                string getstxt = mb.GetLangByTag("donate_finish_status");
                int getnum = mb_horde_sp.GetNumToStage(tmpMB, skill.nPoint3);
                mStarStatus.text = string.Format(getstxt, 1 + ByStageIdx, tmpMB.StageNum, getnum);
            }
            else {
                ByStageResID = 0;
            }
        }
    }

    /// <summary>
    /// Refreshes every part of the popup and enables buttons with SetOnButton1st. When the opening
    /// scale finishes, CheckOnStageButtonNoWaits rebuilds them with SetOnButton.
    /// </summary>
    public void Build() {
        CheckStageDonateResID();

        CheckSetOnSkillDesc();
        CheckSkillPointsDesc();
        CheckSetOnCDs();

        CheckOnStageButton1st();

        SScaler.SetOnFinished(CheckOnStageButtonNoWaits, true);
    }

    /// <summary>
    /// The 5x boon is switched on only when by5Use2 is nonzero, and the 10x boon only when by10Use3
    /// is nonzero. The 1x boon is only rebuilt.
    /// </summary>
    void CheckOnStageButton1st() {
        Boon_1x.Build();

        Boon_5x.Build();
        Boon_10x.Build();

        if (0 == HordeGatherSCard.by5Use2) {
            Boon_5x.SetOnButton1st(false);
        } else {
            Boon_5x.SetOnButton1st(true);
        }

        if (0 == HordeGatherSCard.by10Use3) {
            Boon_10x.SetOnButton1st(false);
        } else {
            Boon_10x.SetOnButton1st(true);
        }
    }

    /// <summary>
    /// Uses the same rule as CheckOnStageButton1st, but through SetOnButton and without the
    /// touch-blocking timer that CheckOnStageButton adds.
    /// </summary>
    void CheckOnStageButtonNoWaits() {
        Boon_1x.Build();

        Boon_5x.Build();
        Boon_10x.Build();

        if (0 == HordeGatherSCard.by5Use2) {
            Boon_5x.SetOnButton(false);
        } else {
            Boon_5x.SetOnButton(true);
        }

        if (0 == HordeGatherSCard.by10Use3) {
            Boon_10x.SetOnButton(false);
        } else {
            Boon_10x.SetOnButton(true);
        }
    }

    void CheckSetOnSkillDesc() {
        mDonateName.text = string.Empty;
        mStageDesc.text = string.Empty;

        string diamond = mb.GetLangByTag("allianceSkillName");
        // Wraps the localized pattern in an NGUI color tag; the pattern then gets a name as {0}
        // and byLevel2 as {1}.
        string frmt = string.Format("[77D966]{0}[-]", diamond);

        int id = BySkillID;
        if (0 == id) {
            HordeSkill skill = HordeGatherSCard.hordeGather;

            mStageDesc.text = mb.GetLangByTag("allianceTipDes1");

            // The horde target uses the fixed sprite alliance_point and the horde name from
            // HordeAnnounce.
            SIcon.SetTeIconInst(true);
            SIcon.spriteName = "alliance_point";
            mDonateName.text = string.Format(frmt, HordeAnnounce.szName, skill.byLevel2);
        } else if (HordeGatherSCard.s_HordeSkillMap.ContainsKey(id)) {
            HordeSkill skill = HordeGatherSCard.s_HordeSkillMap[id];
            if (mb_horde_sp.horde_skill_app_map.ContainsKey(id)) {
                SIcon.SetTeIconInst(true);

                mb_horde_skill_app skillApp = mb_horde_sp.horde_skill_app_map[id];

                mStageDesc.text = mb.GetLangByTag(skillApp.szDesc);
                SIcon.spriteName = skillApp.szIconAddr;

                string getSkillNameID = mb.GetLangByTag(skillApp.szName);
                mDonateName.text = string.Format(frmt, getSkillNameID, skill.byLevel2);

            } else {
                // A known skill with no appearance entry hides the icon, and its name and
                // description stay empty.
                SIcon.SetTeIconInst(false);
            }
        } else {
            SIcon.SetTeIconInst(false);
        }
    }
    /// <summary>
    /// Fills the bar with nPoint3 divided by the next level's requirement, where 1f forces float
    /// division. Example: 120 points against 300 gives 0.4 and "120/300". With no next-level row
    /// the bar is 0 and the max-level text is shown. The horde uses exp and skills use nPoints.
    /// </summary>
    void CheckSkillPointsDesc() {
        if (0 == BySkillID) {
            HordeSkill skill = HordeGatherSCard.hordeGather;
            int Level2Up = skill.byLevel2 + 1;
            mb_horde tmpMB = null;
            mb_horde_sp.horde_map.TryGetValue(Level2Up, out tmpMB);
            if (null != tmpMB) {
                mExpSlider.sliderValue = 1f * skill.nPoint3 / tmpMB.exp;
                mExpValue.text = string.Format("{0}/{1}", skill.nPoint3, tmpMB.exp);
            } else {
                mExpSlider.sliderValue = 0f;
                mExpValue.text = mb.GetLangByTag("allianceLevelMax");
            }
        }
        else if (HordeGatherSCard.s_HordeSkillMap.ContainsKey(BySkillID)) {
            HordeSkill skill = HordeGatherSCard.s_HordeSkillMap[BySkillID];
            int Level2Up = skill.byLevel2 + 1;
            int realID = mb.LvAndIDToInt32(skill.wSkillID1, Level2Up);
            mb_horde_skill tmpMB = null;
            mb_horde_sp.horde_skill_map.TryGetValue(realID, out tmpMB);
            if (null != tmpMB) {
                mExpSlider.sliderValue = 1f * skill.nPoint3 / tmpMB.nPoints;
                mExpValue.text = string.Format("{0}/{1}", skill.nPoint3, tmpMB.nPoints);
            } else {
                mExpSlider.sliderValue = 0f;
                mExpValue.text = mb.GetLangByTag("allianceSkillLevelMax");
            }
        } else {
            mExpSlider.sliderValue = 0f;
            mExpValue.text = mb.GetLangByTag("allianceSkillLevelMax");
        }
    }

    /// <summary>
    /// Stopping by name first keeps repeated calls from running two countdowns at once; a countdown
    /// starts only when nCD1 is still in the future.
    /// </summary>
    void CheckSetOnCDs() {
        base.StopCoroutine("Cooldown");
        int CurTime = xd_gameware.GetCurTime();
        int Remeders = HordeGatherSCard.nCD1 - CurTime;
        if (Remeders > 0) {
            base.StartCoroutine("Cooldown", HordeGatherSCard.nCD1);
        } else {
            mDonateWaitMS.text = string.Empty;
        }
    }

    /// <summary>
    /// One WaitForSeconds instance is reused for every tick of every countdown.
    /// </summary>
    static WaitForSeconds wait4sec = new WaitForSeconds(1f);
    /// <summary>
    /// Each tick recomputes the remaining seconds from the current time instead of subtracting one,
    /// so a stalled frame does not drift. The text is red while more than nMaxSecs remain.
    /// </summary>
    IEnumerator Cooldown(int EndTimeSecs) {
        int nMaxSecs = (int)xd_gameware.GetCmndef(133, 14400);
        string sFrom = mb.GetLangByTag("hordedonate_cd");
        int now = xd_gameware.GetCurTime();
        int secs = EndTimeSecs - now;
        while (secs > 0) {
            secs = EndTimeSecs - xd_gameware.GetCurTime();
            string ps = StringTime.getStringFromSecs(secs);
            if (secs > nMaxSecs) {
                mDonateWaitMS.text = string.Format("[FF0000]{0} {1}[-]", sFrom, ps);
            } else {
                mDonateWaitMS.text = string.Format("{0} {1}", sFrom, ps);
            }
            yield return wait4sec;
        }
    }

    /// <summary>
    /// Does the same refresh as Build but through CheckOnStageButton, and does not touch the scaler
    /// callbacks.
    /// </summary>
    void SetOnStageCheck() {
        CheckStageDonateResID();

        CheckSetOnSkillDesc();
        CheckSkillPointsDesc();
        CheckSetOnCDs();

        CheckOnStageButton();
    }

    /// <summary>
    /// True only when an M3GotxxIntro frame exists and is not in the background.
    /// </summary>
    static bool CheckOnGotxxShown() {
        M3GotxxIntro gotxx = M3UI2DParent.Find<M3GotxxIntro>();
        if (null == gotxx || gotxx.DepthInBackground) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// btsnowait stays true only when both the 5x and 10x boons are off. If either is on and no
    /// M3GotxxIntro is in front, touches are blocked and released one second later by
    /// CheckNoWaitCallback; any pending timer is deleted first so only one exists.
    /// </summary>
    void CheckOnStageButton() {
        Boon_1x.Build();

        Boon_5x.Build();
        Boon_10x.Build();

        bool btsnowait = true;

        if (0 == HordeGatherSCard.by5Use2) {
            Boon_5x.SetOnButton(false);
        } else {
            Boon_5x.SetOnButton(true);
            btsnowait = false;
        }

        if (0 == HordeGatherSCard.by10Use3) {
            Boon_10x.SetOnButton(false);
        } else {
            Boon_10x.SetOnButton(true);
            btsnowait = false;
        }

        bool isgotxx = CheckOnGotxxShown();
        if (isgotxx) {
            return;
        }

        if (!btsnowait) {
            M3GameTe.TouchProtect();
            if (null != mCheckNoWaitsTe) {
                M3GameTe.DelTe(mCheckNoWaitsTe);
                mCheckNoWaitsTe = null;
            }
            M3GameTe.AddTe(CheckNoWaitCallback, 1f, ref mCheckNoWaitsTe);
        }
    }

    /// <summary>
    /// Releases the touch block set in CheckOnStageButton when its one-second timer fires.
    /// </summary>
    static void CheckNoWaitCallback(int d) {
        M3GameTe.TouchProtect_dis();
    }

    /// <summary>
    /// Entry point for a stage change: does nothing when no popup exists or it is in the
    /// background.
    /// </summary>
    public static void StatsOnStageUpdate() {
        M3StageDonate frame = M3UI2DParent.Find<M3StageDonate>();
        if (null == frame || frame.DepthInBackground) {
            return;
        }

        frame.SetOnStageCheck();
    }

    /// <summary>
    /// Same as StatsOnStageUpdate except that the countdown is left running as it was.
    /// </summary>
    public static void StatsOnSkillPointUpdate() {
        M3StageDonate frame = M3UI2DParent.Find<M3StageDonate>();
        if (null == frame || frame.DepthInBackground) {
            return;
        }

        frame.CheckStageDonateResID();

        frame.CheckSetOnSkillDesc();
        frame.CheckSkillPointsDesc();

        frame.CheckOnStageButton();
    }

}

/// <summary>
/// List frame showing one entry per horde skill in TeRoll, plus a separate entry for the horde
/// itself.
/// </summary>
public class M3UIDonate : M3UI2DFrame {
    //slot list
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll;

    public UILabel donateLabel;

    M3UIBoard boardUI;
    
    public M3DonateItem hordeItem;
    /// <summary>
    /// Stays false until the first StatsUpdateDonate; it decides whether Build requests data and
    /// whether the fader may run.
    /// </summary>
    bool hadFirstUpdateDonate = false;

    IconAtlasList STabAtlas;

    void Awake() {
        Init();
    }

    /// <summary>
    /// The board must exist before InitTabBiaoTi, which returns early without it; the atlas must
    /// load before the entries bind it.
    /// </summary>
    void Init() {
        InitTabBoard();
        InitTabBiaoTi();
        InitTabAtlas();
        SFader_s.Init(gameObject);
        TeSV.Init(30);
        TeRoll.Init();

        InitTabItem();
        hordeItem.BindAtlas(STabAtlas);
        hordeItem.Init();

        InitDonateButton();
    }

    void InitDonateButton() {
        UIEventListener.Get(hordeItem.infoButton).onClick = M3UI_onInfoHordeHandler;
        UIEventListener.Get(hordeItem.UpButton).onClick = M3UI_onUpgradeHordeHandler;
    }

    /// <summary>
    /// CopyHordeSkillToList runs before the roll entries are set up; each entry's UpButton opens
    /// the stage popup for that entry's skill.
    /// </summary>
    void InitTabItem() {
        M3CC_HORDE.CopyHordeSkillToList();
        ScrollSurface[] Scrolls = TeRoll.GetTab();
        int ToByte = Scrolls.Length;
        for (int i = 0; i < ToByte; ++i) {
            M3DonateItem sur = Scrolls[i] as M3DonateItem;
            sur.BindAtlas(STabAtlas);
            sur.Init();
            UIEventListener.Get(sur.UpButton).onClick = M3UI_onStageUpdateHandler;
        }
    }

    void InitTabAtlas() {
        GameObject _s = M3CC_LABEL.LoadUI("Icon/DonateIconAtlas");
        if (null == _s) {
            return;
        }
        GameObject _i = NGUITools.AddChild(gameObject, _s);
        STabAtlas = _i.GetComponent<IconAtlasList>();
    }

    void InitTabBoard() {
        GameObject _b = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (null == _b) {
            return;
        }
        GameObject _i = NGUITools.AddChild(gameObject, _b);
        _i.name = "M3UIBoard";
        boardUI = _i.GetComponent<M3UIBoard>();

        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    void InitTabBiaoTi() {
        if (null == boardUI) {
            return;
        }
        boardUI.biaoTi.SetTeLabelScale(M3CC_LABEL.FONT_HEAD_002);
        boardUI.biaoTi.text = mb.GetLangByTag("allianceGrowTitle");

        donateLabel.SetTeLabelScale(M3CC_LABEL.FONT_DESC_LOC);
        donateLabel.text = mb.GetLangByTag("allianceGrowDes");
    }

    /// <summary>
    /// On the first call, alpha 0 hides the frame and the gather list is requested; the reply
    /// arrives through StatsUpdateDonate, which builds the frame and fades it in. Later calls
    /// rebuild at once.
    /// </summary>
    public void Build() {
        if (!hadFirstUpdateDonate) {
            SFader_s.alpha = 0f;
            HordeData.ReqOpGetGatherList();
        } else {
            ToBuild_here();
        }
    }

    /// <summary>
    /// Skipped until the first data arrives, so the frame stays hidden at alpha 0 until then.
    /// </summary>
    public void M3UI_DOUpdateFader() {
        if (!hadFirstUpdateDonate) {
            return;
        }
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    /// <summary>
    /// Sets BySkillID to 0 to select the horde. The first finish callback releases touches, then
    /// fade and scale run, after Build has filled the popup.
    /// </summary>
    void M3UI_onUpgradeHordeHandler(GameObject go) {
        M3CC_LABEL.PlayButtonSound();

        M3DonateItem item = go.GetComponentInParent<M3DonateItem>();
        if (null == item) {
            return;
        }

        M3StageDonate dframe = M3UI2DParent.GetOrCreateFrame<M3StageDonate>();
        if (null == dframe) {
            return;
        }

        M3StageDonate.BySkillID = 0;

        M3GameTe.TouchProtect();
        dframe.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        dframe.AddOnFinished(dframe.M3UI_DOUpdateFader, true);
        dframe.AddOnFinished(dframe.M3UI_DOUpdateScaler, true);

        dframe.Build();
        // The horde popup is placed near DEPTH_TOP3 relative to this frame, while skill popups use
        // DEPTH_TOP4.
        float uipaneldepth = M3UI2DParent.GetNearDEPTH<M3UIDonate>(M3UI2DParent.DEPTH_TOP3);
        dframe.Popup(uipaneldepth);
    }

    void M3UI_onInfoHordeHandler(GameObject go) {
        M3CC_LABEL.PlayButtonSound();

        M3HordeSkillIntro iframe = M3UI2DParent.GetOrCreateFrame<M3HordeSkillIntro>();
        if (null == iframe) {
            return;
        }

        M3GameTe.TouchProtect();
        iframe.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        iframe.AddOnFinished(iframe.M3UI_DOUpdateFader, true);
        iframe.AddOnFinished(iframe.M3UI_DOUpdateScaler, true);

        iframe.ToBuild_horde();
        float uipaneldepth = M3UI2DParent.GetNearDEPTH<M3UIDonate>(M3UI2DParent.DEPTH_TOP3);
        iframe.Popup(uipaneldepth);
    }

    void M3UI_onCloseGUI(GameObject go) {
        M3CC_LABEL.PlayButtonSound();

        M3GameTe.TouchProtect();
        SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SFader_s.AddOnFinished(DismissPanel, true);

        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    /// <summary>
    /// Looks up the clicked entry's skill. If the horde level is at or below the skill's level, it
    /// shows a notice instead. Example: horde level 5 with skill level 5 gives the notice, and
    /// skill level 4 opens the popup for wSkillID1. Ids missing from the map do nothing.
    /// </summary>
    void M3UI_onStageUpdateHandler(GameObject go) {
        M3CC_LABEL.PlayButtonSound();

        M3DonateItem item = go.GetComponentInParent<M3DonateItem>();
        if (null == item) {
            return;
        }

        int id = M3CC_HORDE.GetHordeSkillID(item.gid);
        if (HordeGatherSCard.s_HordeSkillMap.ContainsKey(id)) {
            HordeSkill skill = HordeGatherSCard.s_HordeSkillMap[id];

            if (HordeAnnounce.byLevel <= skill.byLevel2) {
                string announce = mb.GetLangByTag("allianceSkillDes");
                M3UIAck.GO_ack(announce);
            } else {
                M3StageDonate dframe = M3UI2DParent.GetOrCreateFrame<M3StageDonate>();
                if (null == dframe) {
                    return;
                }

                M3StageDonate.BySkillID = skill.wSkillID1;

                M3GameTe.TouchProtect();
                dframe.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
                dframe.AddOnFinished(dframe.M3UI_DOUpdateFader, true);
                dframe.AddOnFinished(dframe.M3UI_DOUpdateScaler, true);

                dframe.Build();
                float uipaneldepth = M3UI2DParent.GetNearDEPTH<M3UIDonate>(M3UI2DParent.DEPTH_TOP4);
                dframe.Popup(uipaneldepth);
            }
        }
    }

    void ToBuild_here() {
        // Clamps a negative count to 0. When the count changes, the roll is reset and resized and
        // the entries are not rebuilt on this pass. Otherwise they are rebuilt only while the
        // frame is active. The horde entry is always rebuilt.
        int skillCapa = Mathf.Max(0, HordeGatherSCard.byNum6);
        if (skillCapa != TeRoll.Capa) {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(skillCapa);
        } else if (NGUITools.GetActive(gameObject)) {
            ToBuild_donate();
        }
        ToBuild_horde();
    }

    void M3UI_onAckGetDonateRst() {
        ToBuild_here();
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    void ToBuild_donate() {
        // Each roll entry is cast to M3DonateItem and rebuilt from current data.
        ScrollSurface[] Scrolls = TeRoll.GetTab();
        int Upper = Scrolls.Length;
        for (var i = 0; i < Upper; ++i) {
            M3DonateItem item = Scrolls[i] as M3DonateItem;
            item.ToBuild_now();
        }
    }

    void ToBuild_horde() {
        M3DonateItem item = hordeItem;
        item.ToBuild_horde();
    }

    /// <summary>
    /// The first call sets the flag, builds and fades in. Later calls rebuild the entries and the
    /// horde entry without checking for a changed count.
    /// </summary>
    public static void StatsUpdateDonate() {
        M3UIDonate frame = M3UI2DParent.Find<M3UIDonate>();
        if (null == frame || frame.DepthInBackground) {
            return;
        }

        if (!frame.hadFirstUpdateDonate) {
            frame.hadFirstUpdateDonate = true;
            frame.M3UI_onAckGetDonateRst();
        } else {
            frame.ToBuild_donate();
            frame.ToBuild_horde();
        }
    }

}
