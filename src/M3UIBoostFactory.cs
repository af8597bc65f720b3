/*
 * Boost factory frame. Awake builds a board with three tabs (upgrade, boost list, boost queue)
 * plus a builtin panel, and points each board toggle at its tab. Toggle handlers rebuild their tab
 * only when its object is active, resetting the infeed state first. Static entry points find the
 * open frame and refresh the active sub-panel, doing nothing when the frame is missing or in the
 * background. The static gID and sSiteID are reset by Refresh and ToBuild_Boost, and the upgrade
 * tab is built with them. The infeed methods move the display between the boost list and the
 * builtin panel.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class M3UIBoostFactory : M3UI2DFrame
{
    private M3TabShipList  mTabBoostList;
    private M3TabBoostTe   mTabBoostTe;
    private M3TabUpgrade   mTabUpgrade;
    private M3ShipBuiltin  Builtin;
    private M3UIBoard      boardUI;

    /// <summary>
    /// Static, so the value is shared by every instance; Refresh and ToBuild_Boost set it to 1 and
    /// gID to kID_BOOST.
    /// </summary>
    private static int     sSiteID  = 1;
    private static int     kID_BOOST = 12;
    private static int     gID;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Drops the sub-panel references when the frame is destroyed.
    /// </summary>
    void OnDestroy()
    {
        mTabBoostTe = null;
        mTabBoostList = null;
        mTabUpgrade = null;
        Builtin = null;
        boardUI = null;
    }

    private void Init()
    {
        // The board must be created first, because the tab initializers assign boardUI toggle
        // targets, and InitTabUpgrade and InitTabBiaoTi return when boardUI is null.
        InitTabBoard();
        InitTabUpgrade();
        InitTabBoostList();
        InitTabBoostTe();
        InitTabBuiltin();
        InitTabBiaoTi();

        SSlide_s.Init(gameObject);
    }

    private void InitTabBoard()
    {
        GameObject M3BoardRes = M3CC_LABEL.LoadUI("board/M3BoardTab3");
        if (M3BoardRes == null) { return; }
        GameObject M3Board = NGUITools.AddChild(this.gameObject, M3BoardRes);
        M3Board.name = "M3BoardTab3";
        boardUI = M3Board.GetComponent<M3UIBoard>();
        // Each toggle gets its tab handler and also the shared toggle sound.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);

        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    private void InitTabBuiltin()
    {
        GameObject res = M3CC_LABEL.LoadUI("Builtin/M3ShipBuiltin");
        if (res == null) { return; }
        GameObject go = NGUITools.AddChild(this.gameObject, res);
        go.name = "M3ShipBuiltin";
        Builtin = go.GetComponent<M3ShipBuiltin>();
        Builtin.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        // Turns on touch protection before the slide-out; the finished callbacks then dismiss the
        // panel and lift the protection, so input stays blocked during the animation.
        M3TabUpgrade.CheckBuildUpgradeTECancel();
        M3TabUpgrade.current = null;
        FrameOnDismissed();
        M3GameTe.TouchProtect(true);
        SSlide_s.SetOnFinished(DismissPanel, true);
        SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        FrameSlideOut(SSlide_s);
    }

    private void InitTabUpgrade()
    {
        if (boardUI == null) { return; }
        GameObject resGUI = M3CC_LABEL.LoadUI("M3TabUpgrade");
        GameObject goTuGui = NGUITools.AddChild(this.gameObject, resGUI);
        goTuGui.name = "M3TabUpgrade";
        // Linking the toggle target makes the board show this tab when tabCheck1 is chosen.
        boardUI.tabCheck1.target = goTuGui;
        mTabUpgrade = goTuGui.GetComponent<M3TabUpgrade>();
        mTabUpgrade.biaoTi  = boardUI.biaoTi;
        mTabUpgrade.tabCheck2 = boardUI.tabCheck2;
        mTabUpgrade.tabCheck3 = boardUI.tabCheck3;
        mTabUpgrade.Init();
        M3CC_LABEL.SetButtonIcon(goTuGui, false);
    }

    private void InitTabBoostList()
    {
        GameObject BoostResGUI = M3CC_LABEL.LoadUI("M3TabBoostList");
        GameObject goBoostGui = NGUITools.AddChild(this.gameObject, BoostResGUI);
        goBoostGui.name = "M3TabBoostList";
        boardUI.tabCheck2.target = goBoostGui;
        mTabBoostList = goBoostGui.GetComponent<M3TabShipList>();
        mTabBoostList.BindMade(ShipRefitType.SLT_boost);
        mTabBoostList.Init();
        M3CC_LABEL.SetButtonIcon(goBoostGui, false);
    }

    private void InitTabBoostTe()
    {
        GameObject BoostResGUI = M3CC_LABEL.LoadUI("M3TabBoostTe");
        GameObject goBoostGui = NGUITools.AddChild(this.gameObject, BoostResGUI);
        goBoostGui.name = "M3TabBoostTe";
        boardUI.tabCheck3.target = goBoostGui;
        mTabBoostTe = goBoostGui.GetComponent<M3TabBoostTe>();
        mTabBoostTe.Init();
        M3CC_LABEL.SetButtonIcon(goBoostGui, false);
    }

    private void InitTabBiaoTi()
    {
        if (boardUI == null) { return; }

        boardUI.biaoTiTab1.text     = mb.GetLangByTag("buildingTab");
        boardUI.biaoTiTab2.text     = mb.GetLangByTag("advancedShip");
        boardUI.biaoTiTab3.text     = mb.GetLangByTag("chuanwu_scene_process");
        
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
    }

    public void Refresh()
    {
        gID         = kID_BOOST;
        sSiteID     = 1;
        if (boardUI == null) { return; }
        // Resets the list and builtin panels before the upgrade tab is shown.
        DOInfeedRecovery();

        // If the upgrade tab is already active it is built directly; otherwise the toggle is
        // activated instead.
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
            mTabUpgrade.Build(gID, sSiteID);
        else
            boardUI.tabCheck1.Activate();
        // Set in both branches, so M3TabUpgrade.current points at this tab after a refresh.
        M3TabUpgrade.current = mTabUpgrade;
    }
    
    public void ToBuild_Boost()
    {
        gID         = kID_BOOST;
        sSiteID     = 1;
        if (boardUI == null) { return; }
        DOInfeedRecovery();

        if (mTabUpgrade != null)
            mTabUpgrade.UpdateBiaoTi_set(kID_BOOST, 1);
        if (NGUITools.GetActive(boardUI.tabCheck2.target))
            mTabBoostList.ToBuild_BoostTe();
        else
            boardUI.tabCheck2.Activate();
    }

    /// <summary>
    /// Rebuilds the queue tab only when a frame exists, is not in the background, and its queue tab
    /// is active.
    /// </summary>
    public static void UpdateBoostTe_now()
    {
        M3UIBoostFactory ui = M3UI2DParent.Find<M3UIBoostFactory>();
        if (ui == null || ui.DepthInBackground) { return; }
        if (ui.mTabBoostTe == null) { return; }
        if (NGUITools.GetActive(ui.mTabBoostTe.gameObject))
        {
            ui.mTabBoostTe.Build();
        }
    }

    public static void StatsUpdateBuiltinIcon()
    {
        M3UIBoostFactory ui = M3UI2DParent.Find<M3UIBoostFactory>();
        if (ui == null || ui.DepthInBackground) { return; }
        if (ui.Builtin == null) { return; }
        if (NGUITools.GetActive(ui.Builtin.gameObject))
        {
            ui.Builtin.ToBuild();
        }
    }

    public static void UpdateWorkingIcon()
    {
        UInt64 qwTEID;
        // A result of 0 means no type-0 entry, and the city view is told ship 0; otherwise the
        // entry's ship ID is sent.
        BoostData.GetWorking(out qwTEID);
        if (qwTEID == 0)
            M3Cityland.UpdateProduce_now(kID_BOOST, 1, 0);
        else
            if (BoostData.s_TEBoostMap.ContainsKey(qwTEID))
            {
                TEBoost tbt = BoostData.s_TEBoostMap[qwTEID];
                M3Cityland.UpdateProduce_now(kID_BOOST, 1, tbt.wShipID2);
            }
    }

    // 舰船升级
    public void M3UI_onTabCheck1Handler()
    {
        if (NGUITools.GetActive(mTabUpgrade.gameObject))
        {
            DOInfeedRecovery();
            mTabUpgrade.LightFader();
            // Builds with the static gID and sSiteID, then records this tab as
            // M3TabUpgrade.current.
            mTabUpgrade.Build(gID, sSiteID);
            M3TabUpgrade.current = mTabUpgrade;
        }
    }

    // 舰船列表
    public void M3UI_onTabCheck2Handler()
    {
        if (NGUITools.GetActive(mTabBoostList.gameObject))
        {
            DOInfeedRecovery();
            mTabBoostList.LightFader();
            // Rebuilds the boost list only while its tab object is active.
            mTabBoostList.ToBuild_BoostTe();
        }
    }

    // 升级队列
    public void M3UI_onTabCheck3Handler()
    {
        if (NGUITools.GetActive(mTabBoostTe.gameObject))
        {
            DOInfeedRecovery();
            mTabBoostTe.LightFader();
            // Rebuilds the queue from BoostData.s_TEBoostMap only while the queue tab is active.
            mTabBoostTe.Build();
        }
    }

    /// <summary>
    /// Resets the infeed state, then switches the open frame to the queue tab.
    /// </summary>
    public static void BoostTeList_Activate()
    {
        M3UIBoostFactory ui = M3UI2DParent.Find<M3UIBoostFactory>();
        if (ui == null || ui.DepthInBackground) { return; }
        if (ui.boardUI == null) { return; }
        ui.DOInfeedRecovery();
        if (ui.boardUI.tabCheck3 != null) { ui.boardUI.tabCheck3.Activate(); }
    }

    public static void DOGotoBoostShip(float DEPTH)
    {
        // Reuses the open frame or creates one; touch protection is lifted by the first slide
        // callback, and idle hooks run on slide-in and on dismissal.
        M3UIBoostFactory ui = M3UI2DParent.GetOrCreateFrame<M3UIBoostFactory>();
        if (ui == null) { return; }
        M3GameTe.TouchProtect(true);
        ui.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        ui.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        ui.AddOnDismissed(M3GameTe.DOIdleDone, true);
        ui.ToSlide(DEPTH);
        // Runs after ToSlide, so the boost list tab is shown in the sliding frame.
        ui.ToBuild_Boost();
    }

    // 工厂动作[舰船->内建面板]
    public void UpdateInfeedTo(int shipID, int ms)
    {
        // Moves the list out and the builtin panel in, then fills the builtin panel with the ship,
        // time and the boost refit type before building it.
        if (Builtin == null) { return; }
        int iptType = ShipRefitType.SLT_boost;
        mTabBoostList.M3UI_DOInfeedOut();
        Builtin.M3UI_DOInfeedTo();
        Builtin.SetBuiltArgs(shipID, ms, iptType);
        Builtin.ToBuild();
    }

    public void UpdateInfeedOut()
    {
        if (mTabBoostList == null) { return; }
        // Reverses UpdateInfeedTo: the builtin panel goes out and the list comes back in.
        Builtin.M3UI_DOInfeedOut();
        mTabBoostList.M3UI_DOInfeedTo();
    }

    // 从[内建->舰船]复位
    private void DOInfeedRecovery()
    {
        if (Builtin != null)
            Builtin.M3UI_DOInfeedOut_now();
        if (mTabBoostList != null)
            mTabBoostList.M3UI_DOInfeedTo_now();
    }
}
