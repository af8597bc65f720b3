/*
 * Runs the daily-task panel: Awake loads a shared icon atlas, creates five reusable M3DailyItem
 * rows under tabDailiesRoot and labels three action buttons. Build shows one row per ID in
 * MissionData.s_DailyMissionList, hides the rest, and sets the get, drop and reset buttons by
 * comparing the done and reset counters with limits from mb.cmndef_map, defaulting to 5. The get
 * and reset buttons compare the gem count with a configured cost, then open a confirm dialog whose
 * OK delegate sends the request. LightFader fades the panel in and saves a guide step when the
 * fade finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class M3TabDailies : MonoBehaviour
{
    public M3SV_cr TeSV;

    public GameObject tabDailyPrefab;
    public GameObject tabDailiesRoot;
    public Transform TP;

    public UILabel dailyDoneLabel;
    public UILabel dailyResetLabel;

    public GameObject taskGetButton;
    public GameObject taskDropButton;
    public GameObject taskResetButton;
    UILabel getButtonLabel;
    UILabel dropButtonLabel;
    UILabel resetButtonLabel;

    IconAtlasList STabAtlas;
    M3UIScrollObjects TeScroll;

    /// <summary>
    /// Replaced by the five rows made in InitTabDailies; Build indexes it by position in the daily
    /// list.
    /// </summary>
    M3DailyItem[] TabDaylies = new M3DailyItem[0];

    TabFader SFader = new TabFader();

    void Awake()
    {
        Init();
    }

    void Init()
    {
        // InitTabAtlas runs before InitTabDailies so each row is bound to the loaded atlas.
        this.SFader.Init(gameObject);
        this.TeSV.Init(4);

        this.TeScroll = this.TeSV.root.GetComponent<M3UIScrollObjects>();
        this.TeScroll.Init();

        this.InitTabAtlas();
        this.InitTabDailies();
        this.InitTabBiaoTi();

        UIEventListener.Get(this.taskDropButton.gameObject).onClick = M3UI_onTaskDropHandler;
        this.taskDropButton.SetTeColDepth(-2.75f);

        UIEventListener.Get(this.taskGetButton.gameObject).onClick = M3UI_onTaskGetHandler;
        this.taskGetButton.SetTeColDepth(-2.75f);

        UIEventListener.Get(this.taskResetButton.gameObject).onClick = M3UI_onTaskResetHandler;
        this.taskResetButton.SetTeColDepth(-2.75f);
    }

    void InitTabDailies()
    {
        this.TabDaylies = new M3DailyItem[5];

        GameObject go = null;
        for (int i = 0; i < 5; ++i)
        {
            go = NGUITools.AddChild(this.tabDailiesRoot, this.tabDailyPrefab);
            // Example names run from M3Daily-000 to M3Daily-004.
            go.name = "M3Daily-" + i.ToString("D3");

            M3DailyItem s = go.GetComponent<M3DailyItem>();
            s.BindAtlas(this.STabAtlas);
            s.Init();

            this.TabDaylies[i] = s;
        }
    }

    void InitTabAtlas()
    {
        GameObject pfb = M3CC_LABEL.LoadUI("Icon/TaskIconAtlas");
        if (pfb == null)
        {
            // STabAtlas stays null, and every row is then bound to a null atlas.
            return;
        }

        GameObject c = NGUITools.AddChild(gameObject, pfb);
        this.STabAtlas = c.GetComponent<IconAtlasList>();
    }

    void InitTabBiaoTi()
    {
        this.getButtonLabel = this.taskGetButton.FindCall_labelX("Label");
        this.getButtonLabel.text = mb.GetLangByTag("dailyTaskFlush");
        this.getButtonLabel.SetTeLabelScale(M3CC_LABEL.FONT_BUTTON);

        this.dropButtonLabel = this.taskDropButton.FindCall_labelX("Label");
        this.dropButtonLabel.text = mb.GetLangByTag("dailyTaskCancel");
        this.dropButtonLabel.SetTeLabelScale(M3CC_LABEL.FONT_BUTTON);

        this.resetButtonLabel = this.taskResetButton.FindCall_labelX("Label");
        this.resetButtonLabel.text = mb.GetLangByTag("dailyTaskReset");
        this.resetButtonLabel.SetTeLabelScale(M3CC_LABEL.FONT_BUTTON);
    }

    public void ToSetTop()
    {
        if (this.TeScroll == null) { return; }
        this.TeScroll.ResetPosition(false);
    }

    void M3UI_onTaskGetHandler(GameObject go)
    {
        // Cost is entry 49's fVal truncated to int, e.g. 20.9 becomes 20; with fewer gems than
        // that, only a notice is shown and no dialog opens.
        mb_cmndef cost = mb.cmndef_map[49];
        int nCost = (int)cost.fVal;
        int nGem = (int)ChaID.sData.nGem13;
        if (nGem < nCost)
        {
            string szError = mb.GetLangByTag("pleaseBuyGem");
            M3UIAck.GO_ack(szError);
            return;
        }

        M3UIConfirm f = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (f == null) { return; }

        string rem = mb.GetLangByTag("dailyTaskFlushRemind");
        // The localized template receives the cost as {0}, e.g. a cost of 20 is written into the
        // reminder text.
        string out_str = string.Format(rem, nCost);

        // Touch protection is switched on before the dialog and cleared by a finish callback
        // registered before Popup, along with the fader and scaler.
        M3GameTe.TouchProtect(true);
        f.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        f.AddOnFinished(f.M3UI_DOUpdateFader, true);
        f.AddOnFinished(f.M3UI_DOUpdateScaler, true);

        f.M3UC_SetChoice(1);
        // Nothing is requested until the dialog calls this OK delegate.
        f.Build(out_str, M3UI_onTaskFlush_okDelegate);
        f.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    void M3UI_onTaskFlush_okDelegate()
    {
        MissionData.ReqGetDailies(5, 1);
    }

    void M3UI_onTaskDropHandler(GameObject go)
    {
        int nTaskID = M3CC_MISSION.DAILIES_TaskID;
        // With DAILIES_TaskID 0 the handler returns without a request; Build hides the drop button
        // in that same case.
        if (nTaskID == 0) { return; }

        MissionData.ReqMissionStart(nTaskID, 2);
    }

    void M3UI_onTaskResetHandler(GameObject go)
    {
        // Same gem check and confirm flow as the get handler, using cost entry 50 and the reset
        // reminder text.
        mb_cmndef cost = mb.cmndef_map[50];
        int nCost = (int)cost.fVal;
        int nGem = (int)ChaID.sData.nGem13;
        if (nGem < nCost)
        {
            string szError = mb.GetLangByTag("pleaseBuyGem");
            M3UIAck.GO_ack(szError);
            return;
        }

        M3UIConfirm f = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (f == null) { return; }

        string rem = mb.GetLangByTag("dailyTaskResetRemind");
        string out_str = string.Format(rem, nCost);

        M3GameTe.TouchProtect(true);
        f.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        f.AddOnFinished(f.M3UI_DOUpdateFader, true);
        f.AddOnFinished(f.M3UI_DOUpdateScaler, true);

        f.M3UC_SetChoice(1);
        f.Build(out_str, M3UI_onTaskReset_cb);
        f.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    void M3UI_onTaskReset_cb()
    {
        MissionData.ReqMissionReset();
    }

    public void Build()
    {
        const float TabOffsetH = -27.0f;
        const float TabOffsetV = -77.0f;

        // Row i gets SList[i] and is placed at y = i * -77, e.g. three IDs sit at 0, -77 and -154
        // while rows 3 and 4 are hidden. The list must hold at most five IDs, one per created row.
        List<int> SList = MissionData.s_DailyMissionList;
        int nLen = SList.Count;

        // TP is switched on only when the list has at least one ID.
        this.TP.gameObject.SetButtonIcon(nLen > 0);

        int i = 0;
        int nRealNow = 0;
        int nBase = 0;
        for (i = 0; i < nLen; ++i)
        {
            M3DailyItem s = this.TabDaylies[nBase + i];
            SetDailyTeCtrl(s, true);

            Vector3 pos = new Vector3(0, i * TabOffsetV, 0);
            Transform o = s.transform;
            o.localPosition = pos;

            s.AutoTaskID = SList[i];
            s.ToBuild();

            ++nRealNow;
        }

        for (; i < 5; ++i)
        {
            M3DailyItem s = this.TabDaylies[i];
            SetDailyTeCtrl(s, false);
        }

        #region // 日常任务的刷新
        // The done limit comes from entry 30 if present, else 5; reaching it hides the get button,
        // shows the reset button and shows the reset label. Example: limit 5 and DAILIES_DoneTimes
        // 5 gives bDone true.
        int nMax = 5;
        if (mb.cmndef_map.ContainsKey(30))
        {
            mb_cmndef conf = mb.cmndef_map[30];
            nMax = (int)conf.fVal;
        }
        bool bDone = (M3CC_MISSION.DAILIES_DoneTimes) >= nMax;

        int nTaskID = M3CC_MISSION.DAILIES_TaskID;
        // The drop button shows only while a daily task ID above 0 is held.
        this.taskDropButton.SetButtonIcon(nTaskID > 0);
        this.taskGetButton.SetButtonIcon(!bDone);
        this.taskResetButton.SetButtonIcon(bDone);
        this.dailyResetLabel.SetTeLabelInst(bDone);

        // The same variable is reused for the reset limit, taken from entry 51 or 5.
        nMax = 5;
        if (mb.cmndef_map.ContainsKey(51))
        {
            mb_cmndef conf = mb.cmndef_map[51];
            nMax = (int)conf.fVal;
        }

        // At the reset limit, only the reset button is changed; below it, the get button is also
        // set, getting true only when no task is held, e.g. DAILIES_TaskID 12 passes false.
        if (M3CC_MISSION.DAILIES_ResetTimes >= nMax)
        {
            this.taskResetButton.SetImageButtonInst(false);
        }
        else
        {
            this.taskResetButton.SetImageButtonInst(true);

            this.taskGetButton.SetImageButtonInst(nTaskID == 0);
        }
        #endregion
    }

    public void LightFader()
    {
        // The callback is set before the fade starts, so SaveGuideOnFadeTo runs when this fade
        // finishes.
        this.SFader.SetOnFinished(SaveGuideOnFadeTo, true);
        M3CC_LABEL.FadeTo(ref this.SFader);
    }

    static void SaveGuideOnFadeTo()
    {
        int nPageID = 1041;
        M3TaskGoto.SaveNewbieGuide(nPageID);
        // Saves a fixed guide page ID, then updates the task-goto stats.
        M3GiftShake.StatsUpdateTaskGoto();
    }

    public void UpdateDoneTimes_now()
    {
        int nTimesMax = 5;
        if (mb.cmndef_map.ContainsKey(30))
        {
            mb_cmndef conf = mb.cmndef_map[30];
            nTimesMax = (int)conf.fVal;
        }

        string rem = mb.GetLangByTag("dailyTask");
        // Fills the template with the done count and the limit, e.g. 2 and 5; the limit uses entry
        // 30 with the same default as Build.
        this.dailyDoneLabel.text = string.Format(rem, M3CC_MISSION.DAILIES_DoneTimes, nTimesMax);
    }

    public void UpdateResetTimes_now()
    {
        int nTimesMax = 5;
        if (mb.cmndef_map.ContainsKey(51))
        {
            mb_cmndef conf = mb.cmndef_map[51];
            nTimesMax = (int)conf.fVal;
        }

        string rem = mb.GetLangByTag("dailyTaskResetCount");
        // Same pattern, using the reset count and entry 51.
        this.dailyResetLabel.text = string.Format(rem, M3CC_MISSION.DAILIES_ResetTimes, nTimesMax);
    }

    /// <summary>
    /// Rows are only activated or deactivated, never destroyed, so the same five rows are reused on
    /// every Build.
    /// </summary>
    static void SetDailyTeCtrl(M3DailyItem s, bool b)
    {
        NGUITools.SetActive(s.gameObject, b);
    }
} // class M3TabDailies

// EOF
