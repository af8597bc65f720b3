/*
 * Runs the refit factory window: a board with three tabs (upgrade, refit ship list and refit task
 * list) plus a builtin panel. Awake loads the board, makes each tab the target of one toggle, and
 * wires the toggle handlers and sounds. The tabs are skipped if the board fails to load. Static
 * entry points find the open frame and rebuild a tab only when the frame is in front and that tab
 * is active. The static gID and sSiteID are set to kID_REFIT and 1 and passed to the upgrade tab.
 * The builtin panel and the refit list trade an infeed state, and DOInfeedRecovery resets both
 * before a tab is rebuilt.
 */
using UnityEngine;

public class M3UIRefitFactory : M3UI2DFrame
{
    M3TabShipList mTabRefitList;
    M3TabRefitTe mTabRefitTeList;
    M3TabUpgrade mTabUpgrade;
    M3ShipBuiltin Builtin;

    M3UIBoard boardUI;
    public GameObject tabRefitListPrefab;
    public GameObject tabUpgradePrefab;
    public GameObject tabRefitTePrefab;

    static int sSiteID = 1;
    static int kID_REFIT = 11;  // must same as building iconName

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        mTabRefitList = null;
        mTabRefitTeList = null;
        mTabUpgrade = null;
        boardUI = null;
    }
    
    void Init()
    {
        // The board comes first because InitTabUpgrade reads its title and toggles, and the other
        // tab and title inits return early when boardUI is null.
        InitTabBoard();
        InitTabUpgrade();
        InitTabRefitList(); // MAX is 3 tab
        InitTabTeList();
        InitTabBuiltin();
		InitTabBiaoTi();

		SSlide_s.Init(gameObject);
	}

	void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        // The cancel check runs while M3TabUpgrade.current is still set, before it is cleared.
        M3TabUpgrade.CheckBuildUpgradeTECancel();
        M3TabUpgrade.current = null;

        FrameOnDismissed();
        M3GameTe.TouchProtect(true);

        // SetOnFinished replaces earlier slide callbacks with DismissPanel, and the
        // touch-protection release is appended after it.
        SSlide_s.SetOnFinished(new EventDelegate.Callback(DismissPanel), true);
        SSlide_s.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        M3UI2DFrame.FrameSlideOut(SSlide_s);
    }

    void InitTabBoard()
    {
        GameObject pfb = M3CC_LABEL.LoadUI("board/M3BoardTab3");
        if (pfb == null)
            return;

        GameObject go = NGUITools.AddChild(gameObject, pfb);
        go.name = "M3BoardTab3";

        boardUI = go.GetComponent<M3UIBoard>();

        // Each toggle gets two callbacks in order: its tab handler, then the toggle sound added
        // below.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, new EventDelegate.Callback(M3UI_onTabCheck1Handler));
        EventDelegate.Add(boardUI.tabCheck2.onToggle, new EventDelegate.Callback(M3UI_onTabCheck2Handler));
        EventDelegate.Add(boardUI.tabCheck3.onToggle, new EventDelegate.Callback(M3UI_onTabCheck3Handler));

        EventDelegate.Add(boardUI.tabCheck1.onToggle, new EventDelegate.Callback(M3CC_LABEL.CheckBox_onToggle_Sound));
        EventDelegate.Add(boardUI.tabCheck2.onToggle, new EventDelegate.Callback(M3CC_LABEL.CheckBox_onToggle_Sound));
        EventDelegate.Add(boardUI.tabCheck3.onToggle, new EventDelegate.Callback(M3CC_LABEL.CheckBox_onToggle_Sound));

        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    void InitTabUpgrade()
    {
        if (boardUI == null)
            return;

        GameObject go = NGUITools.AddChild(gameObject, tabUpgradePrefab);
        go.name = "M3TabUpgrade";
        // Making the tab the toggle's target is what the handlers test: each builds only when its
        // target object is active.
        boardUI.tabCheck1.target = go;
        mTabUpgrade = go.GetComponent<M3TabUpgrade>();
        mTabUpgrade.biaoTi = boardUI.biaoTi;
        mTabUpgrade.tabCheck2 = boardUI.tabCheck2;
        mTabUpgrade.tabCheck3 = boardUI.tabCheck3;

        mTabUpgrade.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    void InitTabRefitList()
    {
        if (boardUI == null)
            return;

        GameObject go = NGUITools.AddChild(gameObject, tabRefitListPrefab);
        go.name = "M3TabRefitList";
        boardUI.tabCheck2.target = go;
        mTabRefitList = go.GetComponent<M3TabShipList>();
        mTabRefitList.BindMade(ShipRefitType.SLT_refit);

        mTabRefitList.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    void InitTabTeList()
    {
        if (boardUI == null)
            return;

        GameObject go = NGUITools.AddChild(gameObject, tabRefitTePrefab);
        go.name = "M3TabRefitTe";
        boardUI.tabCheck3.target = go;
        mTabRefitTeList = go.GetComponent<M3TabRefitTe>();
        
        mTabRefitTeList.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    void InitTabBuiltin()
    {
        GameObject pfb = M3CC_LABEL.LoadUI("Builtin/M3ShipBuiltin");
        if (pfb == null)
            return;

        GameObject go = NGUITools.AddChild(gameObject, pfb);
        go.name = "M3ShipBuiltin";

        Builtin = go.GetComponent<M3ShipBuiltin>();

        Builtin.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

	void InitTabBiaoTi()
	{
		if (boardUI == null)
			return;

		boardUI.biaoTiTab1.text = mb.GetLangByTag("buildingTab");
		boardUI.biaoTiTab2.text = mb.GetLangByTag("upgradeShip");
		boardUI.biaoTiTab3.text = mb.GetLangByTag("chuanwu_scene_process");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
    }

    /// <summary>
    /// Static, so every instance shares it. It is set before each build and then read by the tab
    /// handlers.
    /// </summary>
    private static int gID;
    public void Refresh()
    {
        gID = kID_REFIT;
        sSiteID = 1;

        if (boardUI == null)
            return;

        DOInfeedRecovery();
        // If the upgrade tab is already shown it is built here. Otherwise the toggle is activated,
        // and its onToggle list includes M3UI_onTabCheck1Handler, which does the build.
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            mTabUpgrade.Build(gID,sSiteID);
            
        }
        else
        {
            boardUI.tabCheck1.Activate();
        }
        // current is set on both paths.
        M3TabUpgrade.current = mTabUpgrade;
    }

    public void ToBuild_Refit()
    {
        gID = kID_REFIT;
        sSiteID = 1;
        if (boardUI == null)
            return;

        DOInfeedRecovery();
        if (mTabUpgrade != null)
        {
            // The upgrade tab's title is updated even though the refit list is the tab being
            // shown.
            mTabUpgrade.UpdateBiaoTi_set(gID, sSiteID);
        }

        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
            mTabRefitList.ToBuild_RefitTe();
        }
        else
        {
            boardUI.tabCheck2.Activate();
        }
    }

    #region call extern, in c_NpcRaceEvent
    public static void DOGotoRefitShip(float DEPTH)
    {
        M3UIRefitFactory ui = M3UI2DParent.GetOrCreateFrame<M3UIRefitFactory>();
        if (ui == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        ui.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        ui.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
        ui.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
        ui.ToSlide(DEPTH);

        // ToBuild_Refit runs after ToSlide has started and selects the refit list tab.
        ui.ToBuild_Refit();
    }

    public static void UpdateRefitTe_now() // call extern, in m3ecode
    {
        M3UIRefitFactory ui = M3UI2DParent.Find<M3UIRefitFactory>();
        // Nothing is rebuilt when no frame exists or when it sits behind another frame.
        if (ui == null || ui.DepthInBackground)
            return;

        if (ui.mTabRefitTeList == null)
            return;

        if (NGUITools.GetActive(ui.mTabRefitTeList.gameObject))
        {
            ui.mTabRefitTeList.Build();
        }
    }

    public static void StatsUpdateBuiltinIcon()
    {
        M3UIRefitFactory ui = M3UI2DParent.Find<M3UIRefitFactory>();
        if (ui == null || ui.DepthInBackground)
            return;

        if (ui.Builtin == null)
            return;
        if (NGUITools.GetActive(ui.Builtin.gameObject))
        {
            ui.Builtin.ToBuild();
        }
    }
    #endregion

    #region m3uiboard call

    public void M3UI_onTabCheck1Handler()
    {
        // The active check makes the handler build only when its tab object is active.
        if (NGUITools.GetActive(mTabUpgrade.gameObject))
        {
            DOInfeedRecovery();

            mTabUpgrade.Build(gID,sSiteID);
            mTabUpgrade.LightFader();
            M3TabUpgrade.current = mTabUpgrade;
        }
    }

    public void M3UI_onTabCheck2Handler()
    {
        if (NGUITools.GetActive(mTabRefitList.gameObject))
        {
            DOInfeedRecovery();
            mTabRefitList.ToBuild_RefitTe();
            mTabRefitList.LightFader();
        }
    }

    public void M3UI_onTabCheck3Handler()
    {
        if (NGUITools.GetActive(mTabRefitTeList.gameObject))
        {
            DOInfeedRecovery();
            mTabRefitTeList.Build();
            mTabRefitTeList.LightFader();
        }
    }

    /// call extern
    public static void RefitTeList_Activate()
    {
        M3UIRefitFactory ui = M3UI2DParent.Find<M3UIRefitFactory>();
        if (ui == null || ui.DepthInBackground)
            return;

        if (ui.boardUI == null)
            return;

        ui.DOInfeedRecovery();
        if (ui.boardUI.tabCheck3 != null)
            ui.boardUI.tabCheck3.Activate();
    }

    #endregion

    #region icon anim
    /* delay call, perhaps this ui didn't open */
    public static void UpdateWorkingIcon()
    {
        // An id of 0 means no working task, so building 11 at site 1 is given ship 0. A nonzero id
        // missing from the map leaves the building icon unchanged.
        ulong id = 0;
        RefitData.GetWorking(out id);
        if (id == 0)
        {
            M3Cityland.UpdateProduce_now(kID_REFIT, 1, 0);
        }
        else if (RefitData.s_RefitTeMap.ContainsKey(id))
        {
            TERefit teR = RefitData.s_RefitTeMap[id];
            M3Cityland.UpdateProduce_now(kID_REFIT, 1, teR.wShipID2);
        }
    }
    #endregion

    #region tab ctrl  for builtin btn box

    /// <summary>
    /// call by 
    /// M3ShipRefit.BtnUpgrade_onUI
    /// M3TabUpgrade.BtnUpgrade_onUI
    /// M3TabBuilding.BtnUpgrade_onUI
    /// M3TabShipList.M3UI_onSL_WorkingInfeed
    /// </summary>
    public void UpdateInfeedTo(int shipID,int ms)
    {
        if (Builtin == null) return;
        // The builtin panel is always told it is building a refit.
        int builtArg = ShipRefitType.SLT_refit;

        // The refit list is moved out before the builtin panel moves in and is filled with the
        // ship and time.
        mTabRefitList.M3UI_DOInfeedOut();

        Builtin.M3UI_DOInfeedTo();
        Builtin.SetBuiltArgs(shipID, ms, builtArg);
        Builtin.ToBuild();
    }

    /// call by 
    /// M3TabBuilding.M3UI_onShipCell_WorkingInfeedOut
    public void UpdateInfeedOut()
    {
        if (mTabRefitList == null) return;
        Builtin.M3UI_DOInfeedOut();
        mTabRefitList.M3UI_DOInfeedTo();
    }

    private void DOInfeedRecovery()
    {
        // Each side is null-checked because either may be missing if its prefab failed to load.
        if (Builtin != null) Builtin.M3UI_DOInfeedOut_now();
        if (mTabRefitList != null) mTabRefitList.M3UI_DOInfeedTo_now();
    }

    #endregion
}
