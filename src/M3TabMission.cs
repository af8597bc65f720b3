/*
 * Lays out the mission tab as three stacked sections, main, build and military, each with a header
 * transform and its own pool of M3MissionItem rows. Awake creates eleven rows in a twelve-slot
 * array: slots 0–4 under tabChaRoot, 5–9 under tabBaseRoot and 10 under tabMineRoot, leaving slot
 * 11 null. Build fills each section from its MissionData list, hides unused rows, and moves the
 * lower headers down by the height the rows above them take, measured from tabCha's starting
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class M3TabMission : MonoBehaviour 
{
    public M3SV_cr TeSV;

    public GameObject prefab;

    public Transform tabCha;
    public GameObject tabChaRoot;

    public Transform tabBase;
    public GameObject tabBaseRoot;

    public Transform tabMine;
    public GameObject tabMineRoot;

    public UILabel biaoTiMain;
    public UILabel biaoTiBuild;
    public UILabel biaoTiMine;
    //-------------------------
    Vector3 mBasedOnPos;

    IconAtlasList STabAtlas;
    M3UIScrollObjects TeScroll;

    TabFader SFader = new TabFader();
    /// <summary>
    /// Twelve slots, of which eleven are filled; code that loops over it must skip the null slot,
    /// as GrayGetButton_now does.
    /// </summary>
    M3MissionItem[] mTabMissions = new M3MissionItem[0];

    //==========================================================
    void Awake()
    {
        Init();
    }

    void Init()
    {
        this.SFader.Init(gameObject);
        this.TeSV.Init(5);

        this.TeScroll = this.TeSV.root.GetComponent<M3UIScrollObjects>();
        this.TeScroll.Init();

        // Captured once before any Build, so repeated Builds offset the lower headers from the
        // same origin.
        this.mBasedOnPos = this.tabCha.localPosition;

        this.InitTabAtlas();
        this.InitTabMission();
        this.InitTabBiaoTi();
    }

    void InitTabAtlas()
    {
        GameObject pfb = M3CC_LABEL.LoadUI("Icon/TaskIconAtlas");
        if (pfb == null)
        {
            return;
        }

        GameObject c = NGUITools.AddChild(gameObject, pfb);
        this.STabAtlas = c.GetComponent<IconAtlasList>();
    }

    void InitTabMission()
    {
        GameObject go = null;
        this.mTabMissions = new M3MissionItem[12];

        int nLRA = 0;
        for (int i = 0; i < 5; ++i)
        {
            go = NGUITools.AddChild(this.tabChaRoot, this.prefab);

            M3MissionItem s = go.GetComponent<M3MissionItem>();
            s.BindAtlas(this.STabAtlas);
            s.Init();

            // nLRA carries across the three loops, so slot order matches the base offsets 0, 5 and
            // 10 used by Build.
            this.mTabMissions[nLRA++] = s;
        }

        for (int i = 0; i < 5; ++i)
        {
            go = NGUITools.AddChild(this.tabBaseRoot, this.prefab);

            M3MissionItem s = go.GetComponent<M3MissionItem>();
            s.BindAtlas(this.STabAtlas);
            s.Init();

            this.mTabMissions[nLRA++] = s;
        }

        for (int i = 0; i < 1; ++i)
        {
            go = NGUITools.AddChild(this.tabMineRoot, this.prefab);

            M3MissionItem s = go.GetComponent<M3MissionItem>();
            s.BindAtlas(this.STabAtlas);
            s.Init();

            this.mTabMissions[nLRA++] = s;
        }
    }

    void InitTabBiaoTi()
    {
        this.biaoTiMain.text = mb.GetLangByTag("mainTask");
        this.biaoTiMain.SetTeLabelScale(M3CC_LABEL.FONT_HEAD_004);

        this.biaoTiBuild.text = mb.GetLangByTag("buildTask");
        this.biaoTiBuild.SetTeLabelScale(M3CC_LABEL.FONT_HEAD_004);

        this.biaoTiMine.text = mb.GetLangByTag("militaryTask");
        this.biaoTiMine.SetTeLabelScale(M3CC_LABEL.FONT_HEAD_004);
    }

    public void Build()
    {
        const float TabOffsetH = -27.0f;
        const float TabOffsetV = -77.0f;
        const float TabOffsetS = -10.0f;

        List<int> SList = null;

        SList = MissionData.s_ChaMissionList;
        int nLen = SList.Count;
        // Each header is active only when its list is non-empty; rows are placed relative to their
        // own section root at y = i * -77.
        NGUITools.SetActive(this.tabCha.gameObject, nLen > 0);

        int i = 0;
        int nRealNow = 0;
        int nBase = 0;
        for (i = 0; i < nLen; ++i)
        {
            M3MissionItem s = this.mTabMissions[nBase + i];
            M3UIMission.SetMissionTeCtrl(s, true);

            Vector3 pos = new Vector3(0, i * TabOffsetV, 0);
            Transform o = s.transform;
            o.localPosition = pos;

            s.AutoTaskID = SList[i];
            s.ToBuild();

            ++nRealNow;
        }

        // Unused main rows up to slot 4 are hidden; the main and build lists must each hold at
        // most five IDs.
        for (; i < 5; ++i)
        {
            M3MissionItem s = this.mTabMissions[i];
            M3UIMission.SetMissionTeCtrl(s, false);
        }

        // 设置后面的位置
        this.tabBase.localPosition = this.mBasedOnPos + new Vector3(0, nRealNow * TabOffsetV + TabOffsetH + TabOffsetS, 0);

        //--------------------------------------
        SList = MissionData.s_BaseMissionList;
        // The build header was just placed at nRealNow * -77 - 27 - 10 below the origin; e.g.
        // three main rows give -268, and an empty main list still leaves the -37 gap.
        nLen = SList.Count;
        NGUITools.SetActive(this.tabBase.gameObject, nLen > 0);

        nBase += 5;
        for (i = 0; i < nLen; ++i)
        {
            M3MissionItem s = this.mTabMissions[nBase + i];
            M3UIMission.SetMissionTeCtrl(s, true);

            Vector3 pos = new Vector3(0, i * TabOffsetV, 0);
            Transform o = s.transform;
            o.localPosition = pos;

            s.AutoTaskID = SList[i];
            s.ToBuild();

            ++nRealNow;
        }

        for (; i < 5; ++i)
        {
            M3MissionItem s = this.mTabMissions[nBase + i];
            M3UIMission.SetMissionTeCtrl(s, false);
        }

        // 设置后面的位置
        float off_v = nRealNow * TabOffsetV + TabOffsetH * 2.0f + TabOffsetS * 2.0f;
        // nRealNow now counts main plus build rows, and each of the two headers above adds -27 -
        // 10; e.g. 3 + 2 rows give 5 * -77 - 54 - 20 = -459.
        this.tabMine.localPosition = this.mBasedOnPos + new Vector3(0, off_v, 0);
        //--------------------------------------
        SList = MissionData.s_ResMissionList;
        // The military section shows at most one row, whatever the list length, matching the
        // single row created for slot 10.
        nLen = Mathf.Min(1, SList.Count);
        NGUITools.SetActive(this.tabMine.gameObject, nLen > 0);

        // nBase is 10 here, so the military row is the slot after the ten main and build rows.
        nBase += 5;
        for (i = 0; i < nLen; ++i)
        {
            M3MissionItem s = this.mTabMissions[nBase + i];
            M3UIMission.SetMissionTeCtrl(s, true);

            Vector3 pos = new Vector3(0, i * TabOffsetV, 0);
            Transform o = s.transform;
            o.localPosition = pos;

            s.AutoTaskID = SList[i];
            s.ToBuild();
        }

        for (; i < 1; ++i)
        {
            M3MissionItem s = this.mTabMissions[nBase + i];
            M3UIMission.SetMissionTeCtrl(s, false);
        }
    }

    public void LightFader()
    {
        // Unlike M3TabDailies, no finish callback is set before this fade.
        M3CC_LABEL.FadeTo(ref this.SFader);
    }

    //==========================================================
    public void ToSetTop()
    {
        if (this.TeScroll == null) { return; }
        this.TeScroll.ResetPosition(false);
    }

    public void ToSetScroll(int yRel)
    {
        if (this.TeScroll == null) { return; }
        // yRel is passed straight to ScrollPosition without being checked here.
        this.TeScroll.ScrollPosition(false, yRel);
    }

    //==========================================================
    public void GrayGetButton_now(bool b)
    {
        M3MissionItem[] missions = this.mTabMissions;
        // Covers all twelve slots, skipping null slot 11.
        for (int i = 0, imax = 12; i < imax; ++i)
        {
            M3MissionItem s = missions[i];
            if (s == null) { continue; }
            s.GetButton_dis(b);
        }
    }

    public M3MissionItem[] GetTab()
    {
        // Returns the array itself, so callers see and can change the same rows.
        return this.mTabMissions;
    }
} // class M3TabMission

// EOF
