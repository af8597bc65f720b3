/*
 * Drives one building slot's create, upgrade and timed-job controls. The owner sets gID and
 * SiteID, calls Init once to hook up the buttons, then calls BuildTe to read the slot's level and
 * any running job from BuildData and choose which buttons show. Each button handler registers a
 * static acknowledgement callback and then sends its request through BuildData, UpgradeData or
 * HordeData. The acknowledgements update the local maps, this widget's state and other views.
 * MSUF_SetState maps a state number to the visible buttons, and the Countdown coroutine updates
 * the label, the progress bar and the speed-up buttons once a second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class M3UpgradeTe : MonoBehaviour
{
    public GameObject opUpgrade;
    public GameObject opFinite;
    public GameObject opCancel;
    public GameObject opCreate;
    public GameObject opBreakout;
    public GameObject opInfo;
    public GameObject opHordeHelp;
    public GameObject opFree;

    public GameObject timeicon;
    public UISlider timectrl;
    public UILabel teCountdown;

    UILabel FreeBtnLabel;

    /// <summary>
    /// MSUF_SetState numbers: 0 hides every button and 1 shows only Create. States 2 and 4 are idle
    /// upgrade states, with 4 adding Breakout. State 3 is a running job, and 5 is a running job
    /// whose Free, Finish and Cancel buttons are disabled.
    /// </summary>
    public const int k_upgrade_0 = 0;    
    public const int k_upgrade_icon = 1;

    [HideInInspector]
    public ulong BuildTEID = 0;
    [HideInInspector]
    public int gID = 0;
    [HideInInspector]
    public int SiteID = 0;
    [HideInInspector]
    public int BuildNowLevel = 0;
    /// <summary>
    /// Full job duration, used as the progress-bar denominator; it is reset to 1 before each table
    /// lookup.
    /// </summary>
    [HideInInspector]
    public int BuildTimeout = 1;
    /// <summary>
    /// Absolute end time on the same clock as xd_gameware.GetCurTime.
    /// </summary>
    int BuildEndTimeSec = 0;

    /// <summary>
    /// Set by Bind. Value 1 makes an acknowledged upgrade hide this widget's buttons instead of
    /// starting its countdown, and it places the gem prompt relative to M3IslandCenter.
    /// </summary>
    int opTEMode = 0;

    public void Init()
    {
        UIEventListener.Get(opUpgrade).onClick = M3UI_onUpgradeHandler;
        UIEventListener.Get(opFinite).onClick  = M3UI_onFiniteHandler;
        UIEventListener.Get(opCancel).onClick  = M3UI_onCancelHandler;
        UIEventListener.Get(opCreate).onClick  = M3UI_onCreateHandler;
        UIEventListener.Get(opBreakout).onClick = M3UI_onBreakoutHandler;
        UIEventListener.Get(opHordeHelp).onClick = M3UI_onHordeHelpHandler;
        UIEventListener.Get(opFree).onClick = M3UI_onAccesFreeHandler;

        FreeBtnLabel = M3CC_LABEL.FindCall_labelX(opFree, "Label");
        FreeBtnLabel.text = mb.GetLangByTag("accelerateFree");
        M3CC_LABEL.SetTeLabelScale(FreeBtnLabel, M3CC_LABEL.FONT_BUTTON);

        // Init ends in state 0 with every button hidden until BuildTe or UpdateTE picks a state.
        MSUF_SetState(k_upgrade_0);
    }

    public void Bind(int op)
    {
        opTEMode = op;
    }

    void M3UI_onAccesFreeHandler(GameObject go)
    {
        // set play tap
        M3CC_LABEL.PlayButtonSound();
        // The callback is assigned before the request so that the reply reaches this widget.
        // Because the assignment replaces any handler set by another widget, the last sender gets
        // the reply.
        UpgradeData.onAckTEBuildFiniteRst = new UpgradeData.F_AckTEBuildFiniteRst(M3UI_onAckTEBuildFiniteRst);
        UpgradeData.ReqTEBuildFinite(BuildTEID);
    }

    void M3UI_onBreakoutHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIConfirm pchoice = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (pchoice == null)
            return;
        string test = mb.GetLangByTag("BuildBoard_remove_prompt");
        // Touch input is blocked while the confirm box is open, and the first finished handler
        // lifts the block again.
        M3GameTe.TouchProtect(true);
        pchoice.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateFader, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateScaler, true);
        pchoice.Build(test, M3UI_onBreakout_callback);
        pchoice.Popup(M3UI2DParent.DEPTH_TOP2);
    }

    void M3UI_onBreakout_callback()
    {
        BuildData.onAckDelBuildRst = new BuildData.F_AckDelBuildRst(M3UI_onAckDelBuildRst);
        BuildData.ReqDelBuild(gID, SiteID);

        // Upgrade and Breakout are disabled at once so the removal cannot be requested again while
        // the reply is pending.
        M3CC_LABEL.SetImageButtonInst(opUpgrade, false);
        M3CC_LABEL.SetImageButtonInst(opBreakout, false);
    }

    void M3UI_onAckDelBuildRst()
    {
        M3CC_LABEL.PlayCloseSound();
        // When the removal is acknowledged, the building is marked removed locally and an open
        // mine-factory frame slides out.
        BuildData.SetBuildBreakout(gID, SiteID);
        M3UIMineFactory p = M3UI2DParent.Find<M3UIMineFactory>();
        if (p == null)
            return;
        p.M3UI_DOUpdateSlideOut();
    }

    void M3UI_onCreateHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();
        // The key packs gID and SiteID; a slot that already holds a building is not created again.
        int key = mb.PosAndIDToU16(gID, SiteID);
        Dictionary<int, Build> bmap = BuildData.s_BuildingMap;
        if (bmap.ContainsKey(key))
            return;

        // Below the VIP limit on parallel jobs, the request is sent without gems. At the limit,
        // the gem prompt is offered only when qwBuildTEID122 is 0; otherwise the
        // build_deque_prompt message appears.
        int TENum = BuildData.GetBuildTE_num();
        if (TENum < M3CC_vip.vip_BuildTE)
        {
            BuildData.onAckBuildUpgradeRst = new BuildData.F_AckBuildUpgradeRst(M3UI_onAckBuildUpgradeRst);
            BuildData.ReqBuildUpgrade(gID, SiteID, 1);
        }
        else
        {
            if (ChaID.sData.qwBuildTEID122 == 0)
            {
                M3UI_CostGem_BuildUpgrade();
            }
            else
            {
                string test = mb.GetLangByTag("build_deque_prompt");
                M3UIAck.GO_ack(test);
            }
        }
    }

    void M3UI_onUpgradeHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();
        int key = mb.PosAndIDToU16(gID, SiteID);
        Dictionary<int, Build> bmap = BuildData.s_BuildingMap;
        if (!bmap.ContainsKey(key))
            return;

        int num = BuildData.GetBuildTE_num();
        if (num < M3CC_vip.vip_BuildTE)
        {
            Build v = bmap[key];
            // BuildNowLevel is stored because the acknowledgement records the job at BuildNowLevel
            // + 1; for example, level 3 requests and records level 4.
            BuildNowLevel = v.byLevel3;
            BuildData.onAckBuildUpgradeRst = new BuildData.F_AckBuildUpgradeRst(M3UI_onAckBuildUpgradeRst);
            BuildData.ReqBuildUpgrade(gID, SiteID, BuildNowLevel + 1);
        }
        else
        {
            if (ChaID.sData.qwBuildTEID122 == 0)
            {
                M3UI_CostGem_BuildUpgrade();
            }
            else
            {
                string test = mb.GetLangByTag("build_deque_prompt");
                M3UIAck.GO_ack(test);
            }
        }
    }

    void M3UI_CostGem_BuildUpgrade()
    {
        M3UIConfirm pchoice = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (pchoice == null)
            return;
        // The callback reads the same GetCmndef value again for its balance check, so the prompt
        // and the check agree.
        int gem = (int)xd_gameware.GetCmndef(118, 50f);
        string test = mb.GetLangByTag("build_event_costgem_tip1");
        string twst = string.Format(test, gem);

        M3GameTe.TouchProtect(true);
        pchoice.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateFader, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateScaler, true);
        pchoice.M3UC_SetChoice(1);
        pchoice.Build(twst, M3UI_PayGemUpgradeCallback);
        float layer = M3UI2DParent.DEPTH_TOP3;
        // In mode 1 the prompt depth is taken near M3IslandCenter's frame instead of the fixed top
        // layer.
        if (opTEMode == 1)
            layer = M3UI2DParent.GetNearDEPTH<M3IslandCenter>(M3UI2DParent.DEPTH_TOP3);
        pchoice.Popup(layer);
    }

    void M3UI_PayGemUpgradeCallback()
    {
        int nGem13Now = (int)ChaID.sData.nGem13;
        int minus = (int)xd_gameware.GetCmndef(118, 50f);
        // The balance is checked locally before anything is sent; for example, 30 gems against a
        // cost of 40 shows the message and sends nothing.
        if (nGem13Now < minus)
        {
            string test = mb.GetLangByTag("no enough gems");
            M3UIAck.GO_ack(test);
            return;
        }

        int key = mb.PosAndIDToU16(gID, SiteID);
        Dictionary<int, Build> bmap = BuildData.s_BuildingMap;
        // An empty slot is requested at level 1 with BuildNowLevel 0; a built slot asks for its
        // next level, as the free path does.
        if (!bmap.ContainsKey(key))
        {
            BuildNowLevel = 0;
            BuildData.onAckBuildUpgradeRst = new BuildData.F_AckBuildUpgradeRst(M3UI_onAckBuildUpgradeRst);
            BuildData.ReqBuildUpgradeCostGem(gID, SiteID, 1);
        }
        else
        {
            Build v = bmap[key];
            BuildNowLevel = v.byLevel3;
            BuildData.onAckBuildUpgradeRst = new BuildData.F_AckBuildUpgradeRst(M3UI_onAckBuildUpgradeRst);
            BuildData.ReqBuildUpgradeCostGem(gID, SiteID, BuildNowLevel + 1);
        }
    }

    void M3UI_onHordeHelpHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        // Only one help request may be outstanding per HordeHelpData, and none is sent when
        // BuildTEID has no entry in s_BuildTeMap.
        if (HordeHelpData.IsSendHordeHelp())
        {
            string test = mb.GetLangByTag("you already send one alliance help");
            M3UIAck.GO_ack(test);
            return;
        }

        Dictionary<UInt64, TEBuild> hmap = BuildData.s_BuildTeMap;
        if (!hmap.ContainsKey(BuildTEID))
            return;

        HordeData.SetOnHordeOperateRst(M3UI_onAckSendHordeHelpRst);
        HordeData.ReqOpHordeHelp(BuildTEID);
    }

    void M3UI_onAckSendHordeHelpRst()
    {
        // Recording the job id lets BuildTe later disable the help button for this job.
        ChaID.sData.qwHordeHelpID106 = BuildTEID;
        M3IslandCenter.ForceBuildUpgradeTe_now();
        M3TabUpgrade.UpgradeSetBiaoTi(false);
    }

    static void SetTimectrl(UISlider s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
    }
    static void SetTimeicon(GameObject s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s, inst);
    }

    public void MSUF_SetState(int val)
    {
        // b2 covers the running-job states 3 and 5, and b1 covers the idle upgrade states 2 and 4.
        bool b2 = (val == 3 || val == 5);
        SetTimectrl(timectrl, b2);       
        // opFree starts hidden in every state; only Countdown shows it, when GetGemsForFinite
        // returns -1.
        M3CC_LABEL.SetButtonIcon(opFree, false);

        M3CC_LABEL.SetButtonIcon(opFinite, b2);
        M3CC_LABEL.SetButtonIcon(opCancel, b2);
           
        M3CC_LABEL.SetButtonIcon(opCreate, val == 1);

        bool b1 = (val == 2 || val == 4);       
        SetTimeicon(timeicon, b1);
        M3CC_LABEL.SetButtonIcon(opUpgrade, b1);
        M3CC_LABEL.SetButtonIcon(opInfo, b1);
        M3CC_LABEL.SetButtonIcon(opBreakout, val==4);

        bool bs = (val == 5);
        // 0 == (bs ? 1 : 0) equals !bs, so state 5 disables Free, Finish and Cancel. Breakout is
        // enabled only outside states 3 and 5.
        M3CC_LABEL.SetImageButtonInst(opFree, 0 == (bs ? 1 : 0));
        M3CC_LABEL.SetImageButtonInst(opFinite, 0 == (bs?1:0));
        M3CC_LABEL.SetImageButtonInst(opCancel, 0 == (bs ? 1 : 0));
        M3CC_LABEL.SetImageButtonInst(opBreakout, 0 == (b2 ? 1 : 0));
    }

    void M3UI_onAckBuildUpgradeRst(ulong qwTEID, int ms)
    {                
        // Mode 1 stops the countdown and hides all buttons; the other mode shows state 3 and
        // starts the countdown below.
        if (opTEMode == 1)
        {
            UpdateTECancel(0);
        }
        else
            MSUF_SetState(3);

        // The job is stored at BuildNowLevel + 1 with duration ms, and a slot that was at level 0
        // also gets a building entry.
        BuildData.SetTEBuild(gID, SiteID, qwTEID, BuildNowLevel + 1, ms);
        
        if(BuildNowLevel == 0)
            BuildData.SetBuild(gID, SiteID, 0);

        // A gID above 4 refreshes M3Cityland; any other gID refreshes M3Mineland.
        if (gID > 4)
        {
            M3Cityland.UpdateTime_now(gID, SiteID);
        }
        else
        {
            M3Mineland.UpdateTime_now(gID, SiteID);
        }
        if (opTEMode == 1)
        {
            BuildTEID = 0;
            BuildTimeout = 1;
            BuildEndTimeSec = 0;
        }
        else
        {
            BuildTimeout = 1;
            // The progress denominator is the next level's table time passed through
            // ACCEL_UpgradeTime; when no table row exists, ms is used.
            int key = mb.PosAndIDToU16(gID, BuildNowLevel + 1);
            if (mb.build_map.ContainsKey(key))
            {
                mb_build build = mb.build_map[key];
                BuildTimeout = M3CC_UNLOCKED.ACCEL_UpgradeTime(build.nTime);
            }
            else
            {
                BuildTimeout = ms;
            }
            BuildTEID = qwTEID;
            // For example, GetCurTime 1000 plus ms 300 gives an end of 1300, which Countdown then
            // counts toward.
            BuildEndTimeSec = xd_gameware.GetCurTime() + ms;
            Begin(BuildEndTimeSec);        
        }

        // Other views are refreshed next, and gID 6 or 7 also signals the guide that is waiting on
        // this result.
        M3GameTe.Deduct(gID, BuildNowLevel + 1);
        M3IslandCenter.ForceBuildUpgradeTe_now();
        M3TabUpgrade.UpgradeSetBiaoTi(false);
        M3UIMicro.StatsUpdateMicro_now(6);

        if (gID == 6)
            M3UIGuide.AckOnGuideWaitingRstEvent();
        else if (gID == 7)
            M3UIGuide.AckOnGuideWaitingRstEvent();
    }

    void Begin(int EndTimeSec)
    {
        // Stopping by name first keeps a single Countdown running. Unity's StopCoroutine(string)
        // only stops coroutines started with the string overload, so both calls use the name.
        this.StopCoroutine("Countdown");
        this.StartCoroutine("Countdown", EndTimeSec);
    }
    IEnumerator Countdown(int EndTimeSec)
    {
        int secs = EndTimeSec - xd_gameware.GetCurTime();
        if (secs < 0)
            secs = 0;
        // Progress is elapsed time over BuildTimeout. With BuildTimeout 600 and 150 seconds left,
        // elapsed is 450 and the slider reads 0.75; elapsed never drops below 0.
        int nLastSecs = Mathf.Max(0, BuildTimeout - secs);
        while (secs > 0)
        {
            // A result of -1 shows Free and a positive count shows Finish, while 0 hides both.
            int numGems = xd_gameware.GetGemsForFinite(EndTimeSec);
            M3CC_LABEL.SetButtonIcon(opFree, numGems == -1);
            M3CC_LABEL.SetButtonIcon(opFinite, numGems > 0);
            // The remaining time is recomputed from the clock on each tick rather than counted
            // down, so late ticks do not drift.
            secs = EndTimeSec - xd_gameware.GetCurTime();
            teCountdown.text = StringTime.getStringFromSecs(secs);
            nLastSecs = Mathf.Max(0, BuildTimeout - secs);
            timectrl.sliderValue = (float)nLastSecs / (float)BuildTimeout;
            yield return CoroutineTool.waitForSeconds_1;
        }
        // When time runs out, the bar is full and Finish, Free and Cancel are disabled; the state
        // number itself is not changed.
        teCountdown.text = StringTime.getStringFromSecs(0);
        timectrl.sliderValue = 1;
        M3CC_LABEL.SetImageButtonInst(opFinite, false);
        M3CC_LABEL.SetImageButtonInst(opFree, false);
        M3CC_LABEL.SetImageButtonInst(opCancel, false);
    }

    public void CheckCanBeUpgrade()
    {
        // Only an upgrade button that is currently shown is re-evaluated.
        if (!NGUITools.GetActiveSelf(opUpgrade))
            return;

        // The key packs gID with the next level to find its table row; without a row, the button
        // is disabled.
        int key = mb.PosAndIDToU16(gID, BuildNowLevel + 1);
        if (mb.build_map.ContainsKey(key))
        {
            mb_build build = mb.build_map[key];
            bool bIsUnlocked = M3CC_UNLOCKED.RetryToUpgrade(gID, SiteID, BuildNowLevel + 1);
            M3CC_LABEL.SetImageButtonInst(opUpgrade, bIsUnlocked);
        }
        else
        {
            M3CC_LABEL.SetImageButtonInst(opUpgrade, false);
        }
    }

    public void BuildTe()
    {
        // The slot starts at level 0 and takes its level and SiteID from a stored building if
        // there is one.
        BuildNowLevel = 0;
        int key = mb.PosAndIDToU16(gID, SiteID);
        Dictionary<int, Build> bmap = BuildData.s_BuildingMap;
        if (bmap.ContainsKey(key))
        {
            Build p;
            p = bmap[key];
            BuildNowLevel = p.byLevel3;
            SiteID = p.byPos2;
        }

        BuildTimeout = 1;
        int key2 = mb.PosAndIDToU16(gID, BuildNowLevel + 1);
        if (mb.build_map.ContainsKey(key2))
        {
            mb_build build = mb.build_map[key2];
            BuildTimeout = M3CC_UNLOCKED.ACCEL_UpgradeTime(build.nTime);
            bool bIsUnlocked = M3CC_UNLOCKED.RetryToUpgrade(gID, SiteID, BuildNowLevel + 1);
            M3CC_LABEL.SetImageButtonInst(opUpgrade, bIsUnlocked);
            M3CC_LABEL.SetImageButtonInst(opCreate, bIsUnlocked);
        }
        else
        {
            M3CC_LABEL.SetImageButtonInst(opUpgrade, false);
            M3CC_LABEL.SetImageButtonInst(opCreate, false);
        }


        // UpdateTeState sets the idle state from the level, and a running job found below
        // overrides it with state 3 through UpdateTE.
        UpdateTeState();
        BuildTEID = 0;
        BuildEndTimeSec = 0;

        Dictionary<int, TEBuild> tmap = BuildData.s_BuildingTeMap;
        if (tmap.ContainsKey(key))
        {
            TEBuild v;
            v = tmap[key];
            BuildTEID = v.qwID1;
            BuildEndTimeSec = v.nTimeout5;

            // The help button appears only when qwHordeID91 is nonzero.
            bool bHordeReady = ChaID.sData.qwHordeID91 != 0;
            M3CC_LABEL.SetButtonIcon(opHordeHelp, bHordeReady);

            UpdateTE();
        }
        else
        {
            CheckUpgradeTECancel();
            M3CC_LABEL.SetButtonIcon(opHordeHelp, false);
        }

        bool bSent = HordeHelpData.IsSendHordeHelp();
        // When no job exists, both ids can be 0, which also lands in this branch and disables the
        // button. If help was sent for another job, the button is hidden; otherwise it is enabled.
        if (ChaID.sData.qwHordeHelpID106 == BuildTEID)
        {
            M3CC_LABEL.SetImageButtonInst(opHordeHelp, false);
        }
        else if (bSent)
        {
            M3CC_LABEL.SetButtonIcon(opHordeHelp, false);
        }
        else
        {
            M3CC_LABEL.SetImageButtonInst(opHordeHelp, !bSent);
        }
    }

    public void UpdateTeState()
    {
        // Level 0 shows Create (state 1). A built slot shows state 4, with Breakout, when gID is
        // below 4, and state 2 otherwise.
        if (BuildNowLevel == 0)
            MSUF_SetState(k_upgrade_icon);
        else
        {
            if (gID < 4)
                MSUF_SetState(4);
            else
                MSUF_SetState(2);
        }

    }

    public void UpdateTECancel(int state)
    {
        this.StopCoroutine("Countdown");
        MSUF_SetState(state);
    }

    void CheckUpgradeTECancel()
    {
        this.StopCoroutine("Countdown");
    }

    public void UpdateTE()
    {
        MSUF_SetState(3);
        Begin(BuildEndTimeSec);
    }

    void M3UI_onFiniteHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();
        // A result of -1 means the speed-up is free, and the prompt then shows the VIP free time
        // in minutes; for example, 300 seconds prints 5.
        int needgems = xd_gameware.GetGemsForFinite(BuildEndTimeSec);
        int gemMoney = (int)ChaID.sData.nGem13;
        string test = mb.GetLangByTag("speedUp");
        string twst = string.Format(test, needgems);
        if (needgems == -1)
        {
            test = mb.GetLangByTag("speedUpFree");
            int sec = M3CC_vip.vip_SpeedUpFree;
            twst = string.Format(test, sec / 60);
        }
        else
        {
            // When speed-up items are available, the item frame opens with this job's id and
            // duration, and no gem prompt appears.
            if (M3CC_ACCEL_PROP.NoEmpty())
            {
                M3AccelProps.AutoBuildTEID = BuildTEID;
                M3AccelProps.BuildTimeout = BuildTimeout;
                M3AccelProps.ACCEL_PROP_Frame_X1(M3UI2DParent.DEPTH_TOP3);
                return;
            }
            else if(gemMoney<needgems)
            {
                test = mb.GetLangByTag("pleaseBuyGem");
                M3UIAck.GO_ack(test);
                return;
            }
        }
        M3UIConfirm pchoice = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (pchoice == null)
            return;
        M3GameTe.TouchProtect(true);
        pchoice.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateFader, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateScaler, true);
        pchoice.M3UC_SetChoice(1);
        pchoice.Build(twst, M3UI_onFinite_OkDeleage);
        pchoice.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    void M3UI_onFinite_OkDeleage()
    {
        UpgradeData.onAckTEBuildFiniteRst = new UpgradeData.F_AckTEBuildFiniteRst(M3UI_onAckTEBuildFiniteRst);
        UpgradeData.ReqTEBuildFinite(BuildTEID);
    }

    void M3UI_onAckTEBuildFiniteRst()
    {
        // After a finish is acknowledged, state 5 keeps the timer visible with its buttons
        // disabled.
        MSUF_SetState(5);
    }

    void M3UI_onCancelHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIConfirm pchoice = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (pchoice == null)
            return;
        string test = mb.GetLangByTag("BuildBoard_cancel_prompt");
        M3GameTe.TouchProtect(true);
        pchoice.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateFader, true);
        pchoice.AddOnFinished(pchoice.M3UI_DOUpdateScaler, true);
        pchoice.Build(test, M3UI_TECancel_okDelegate);
        pchoice.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    void M3UI_TECancel_okDelegate()
    {
        UpgradeData.onAckTEBuildCancelRst = new UpgradeData.F_AckTEBuildCancelRst(M3UI_onAckTEBuildCancelRst);
        UpgradeData.ReqTEBuildCancel(BuildTEID, 0);
    }

    void M3UI_onAckTEBuildCancelRst()
    {
        int key = mb.PosAndIDToU16(gID, SiteID);
        Dictionary<UInt64, TEBuild> hmap = BuildData.s_BuildTeMap;
        Dictionary<int, TEBuild> tmap = BuildData.s_BuildingTeMap;
        // The job is removed from both maps, by slot key and by job id, the map view is refreshed,
        // and a data request updates the stats when it returns.
        if (tmap.ContainsKey(key))
        {
            TEBuild v = tmap[key];
            tmap.Remove(key);
            if(hmap.ContainsKey(v.qwID1))
                hmap.Remove(v.qwID1);

            if (gID > 4)
                M3Cityland.UpdateTECancel(gID, SiteID);
            else
                M3Mineland.UpdateTECancel(gID, SiteID);

            // ---cha data --
            UpgradeData.SetOnChaLoadRst(M3UI_onAckGetSmpDataRst, true);
            UpgradeData.ReqGetSmpData_now();
        }

        // The widget returns to idle state 2 even when no job was found for the slot.
        UpdateTECancel(2);
    }

    static void M3UI_onAckGetSmpDataRst()
    {
        M3UIMicro.StatsUpdateMicro_now(6);
        M3TabUpgrade.UpgradeSetBiaoTi(true);
        M3IslandCenter.ForceBuildUpgradeTe_now();
    }


    public void GUIDE_DOBuildCreate()
    {
        // Guide entry points run the same handlers as a tap, passing the button as the sender.
        M3UI_onCreateHandler(opCreate);
    }
    public void GUIDE_DOBuildUpgrade()
    {
        M3UI_onUpgradeHandler(opUpgrade);
    }
}
