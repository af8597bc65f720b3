/*
 * Runs the mech factory frame: a three-tab board holding the upgrade tab, the buildable mech list
 * and the build queue, plus a builtin panel that slides in over the list. Init builds the board
 * first, because each tab init returns early without it and binds its content to one of the
 * board's tab toggles. Static gID and sSiteID, set by Refresh and ToBuild_Mech, feed the first
 * tab's toggle handler. Static helpers find the open frame and refresh one tab or the city's
 * produce icon after queue changes, skipping frames in the background.
 */
using UnityEngine;
using System;

public class M3UIMechFactory : M3UI2DFrame
{
	private M3TabMechList		mTabMechList;
	private M3TabMechTe	        mTabMechTe;
	private M3TabUpgrade		mTabUpgrade;
	private M3MechBuiltin		Builtin;

	private M3UIBoard	boardUI;

	private static int gID;

    public M3UIMechFactory() { }

	private static int sSiteID	    = 1;
	
	static int kID_MECH  = 15;
	
	void Awake() { this.Init(); }

	void OnDestroy()
	{
		this.mTabMechTe		= null;
		this.mTabMechList	= null;
		this.mTabUpgrade	= null;
        this.Builtin        = null;

		this.boardUI		= null;
	}

    private void Init()
    {
        this.InitTabBoard();

        // Tab inits run in this order after the board; InitTabBuiltin does not need the board.
        this.InitTabUpgrade();
        this.InitTabMech();
        this.InitTabBuiltin();
        this.InitTabMechTe();

        this.InitTabBiaoTi();

        this.SSlide_s.Init(gameObject);
    }

    void InitTabUpgrade()
    {
        if ( this.boardUI == null ) { return; }

        GameObject areaUI = M3CC_LABEL.LoadUI("M3TabUpgrade");
        GameObject go = NGUITools.AddChild(gameObject, areaUI);
        go.name = "M3TabUpgrade";

        // Tab one receives the board's title label and the other two toggles.
        boardUI.tabCheck1.target = go;
        this.mTabUpgrade = GCBetter.X_GetComponent<M3TabUpgrade>(go);
        this.mTabUpgrade.biaoTi = this.boardUI.biaoTi;
        this.mTabUpgrade.tabCheck2 = boardUI.tabCheck2;
        this.mTabUpgrade.tabCheck3 = boardUI.tabCheck3;
        this.mTabUpgrade.Init();

        M3CC_LABEL.SetButtonIcon(go, false);
    }

    private void InitTabMech()
    {
        if (this.boardUI == null) { return; }

        GameObject areaUI = M3CC_LABEL.LoadUI("M3TabMechList");
        // A missing prefab leaves mTabMechList null, which UpdateInfeedOut checks.
        if (areaUI == null) { return; }
        
        GameObject go = NGUITools.AddChild(gameObject, areaUI);
        go.name = "M3TabMechList";

        boardUI.tabCheck2.target = go;
        this.mTabMechList = GCBetter.X_GetComponent<M3TabMechList>(go);
        this.mTabMechList.Init();

        M3CC_LABEL.SetButtonIcon(go, false);
    }


    private void InitTabMechTe()
    {
        if (this.boardUI == null) { return; }

        GameObject areaUI = M3CC_LABEL.LoadUI("M3TabMechTe");
        GameObject go = NGUITools.AddChild(gameObject, areaUI);
        go.name = "M3TabMechTe";

        this.boardUI.tabCheck3.target = go;
        this.mTabMechTe = GCBetter.X_GetComponent<M3TabMechTe>(go);
        this.mTabMechTe.Init();

        M3CC_LABEL.SetButtonIcon(go, false);
    }

	private void InitTabBoard()
	{
		GameObject boardUIPrefab = M3CC_LABEL.LoadUI("board/M3BoardTab3");
		if ( null == boardUIPrefab ) { return; }
		
		GameObject boardUIInst = NGUITools.AddChild(gameObject, boardUIPrefab);
		boardUIInst.name = "M3BoardTab3";
		
		boardUI = GCBetter.X_GetComponent<M3UIBoard>( boardUIInst);

		// Each toggle gets a content handler and a sound handler; the close button slides the
		// frame out.
		EventDelegate.Add( boardUI.tabCheck1.onToggle, new EventDelegate.Callback( this.M3UI_onTabCheck1Handler ) );
		EventDelegate.Add( boardUI.tabCheck2.onToggle, new EventDelegate.Callback( this.M3UI_onTabCheck2Handler ) );
		EventDelegate.Add( boardUI.tabCheck3.onToggle, new EventDelegate.Callback( this.M3UI_onTabCheck3Handler ) );
		EventDelegate.Add( boardUI.tabCheck1.onToggle, new EventDelegate.Callback( M3CC_LABEL.CheckBox_onToggle_Sound ) );
		EventDelegate.Add( boardUI.tabCheck2.onToggle, new EventDelegate.Callback( M3CC_LABEL.CheckBox_onToggle_Sound ) );
		EventDelegate.Add( boardUI.tabCheck3.onToggle, new EventDelegate.Callback( M3CC_LABEL.CheckBox_onToggle_Sound ) );

		UIEventListener.Get( boardUI.closeButton ).onClick = this.M3UI_onCloseGUI;
	}
	
	private void InitTabBuiltin()
	{
		GameObject areaUIPrefab = M3CC_LABEL.LoadUI("Builtin/M3MechBuiltin");
		if ( null == areaUIPrefab ) { return; }
		
		GameObject areaUIInst = NGUITools.AddChild(this.gameObject, areaUIPrefab);
		areaUIInst.name = "M3MechBuiltin";
    
		this.Builtin = areaUIInst.GetComponent<M3MechBuiltin>();
		this.Builtin.Init();

		M3CC_LABEL.SetButtonIcon( areaUIInst, false);
	}
	
    private void InitTabBiaoTi()
    {
        if (boardUI == null) { return; }

		this.boardUI.biaoTiTab1.text = mb.GetLangByTag("buildingTab");
		this.boardUI.biaoTiTab2.text = mb.GetLangByTag("startBuild");
		this.boardUI.biaoTiTab3.text = mb.GetLangByTag("chuanwu_scene_process");

		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
    }
	
	/// <summary>
	/// If tab one is already active it builds directly; otherwise Activate is called on tabCheck1,
	/// whose onToggle handler builds the tab when its content is active.
	/// </summary>
	public void Refresh()
	{
		gID = kID_MECH;
		sSiteID  = 1;

		if ( null == boardUI ) { return; }

		this.DOInfeedRecovery();

		if ( NGUITools.GetActive(boardUI.tabCheck1.target) ) 
		{ 
			this.mTabUpgrade.Build( gID, 1); 	
		}
		else
		{
			this.boardUI.tabCheck1.Activate();
		}
		M3TabUpgrade.current = this.mTabUpgrade;
	}
	
	public void ToBuild_Mech()
	{
		gID = kID_MECH;
		sSiteID  = 1;

		if ( null == boardUI ) { return; }

		this.DOInfeedRecovery();

		if ( this.mTabUpgrade != null )
        {
		    // Tab one's title is updated even though tab two is the one shown.
		    this.mTabUpgrade.UpdateBiaoTi_set( gID, 1);
        }

		// Builds the list now if tab two is active, otherwise through its toggle handler after
		// Activate.
		if ( NGUITools.GetActive(boardUI.tabCheck2.target) ) 
		{ 
			this.mTabMechList.Build();
		}
		else
		{
			boardUI.tabCheck2.Activate();
		}
	}

    //第3页，造船单独界面
	static public void UpdateMechTe_now()
	{
		M3UIMechFactory shipUI = M3UI2DParent.Find<M3UIMechFactory>();
		// Skips when the frame is missing, in the background or lacks the queue tab, and rebuilds
		// only a visible queue.
		if ( shipUI == null || shipUI.DepthInBackground ) { return; }
		if ( shipUI.mTabMechTe == null ) { return; }
		
		if ( NGUITools.GetActive( shipUI.mTabMechTe.gameObject )) 
		{ 
			shipUI.mTabMechTe.Build(); 
		}
	}

	static public void StatsUpdateBuiltinIcon()
	{
		M3UIMechFactory shipUI = M3UI2DParent.Find<M3UIMechFactory>();
		if ( shipUI == null || shipUI.DepthInBackground ) { return; }
		if ( shipUI.Builtin == null ) { return; }
		
		if( NGUITools.GetActive( shipUI.Builtin.gameObject ) )
		{
			shipUI.Builtin.ToBuild();
		}
	}
	
	static public void UpdateWorkingIcon()
	{
        UInt64 WorkingID = 0;
        // An ID of 0 means nothing is building and passes ship 0 to M3Cityland.UpdateProduce_now;
        // a non-zero ID missing from the map leaves the icon unchanged.
        MechSData.GetWorking(out WorkingID);

        if ( WorkingID == 0 )
        {
		    M3Cityland.UpdateProduce_now( kID_MECH, 1, 0);
        }
        else
        {
	        if ( MechSData.s_TEMechSMap.ContainsKey(WorkingID) ) 
	        {
		        TEMech te = MechSData.s_TEMechSMap[WorkingID];
		        M3Cityland.UpdateProduce_now( kID_MECH, 1, te.wShipID2);
	        }
        }
	}

	/// <summary>
	/// Builds only when the upgrade content is active, using the static gID and sSiteID, and marks
	/// it as M3TabUpgrade.current.
	/// </summary>
	private void M3UI_onTabCheck1Handler()
	{
        if (NGUITools.GetActive(mTabUpgrade.gameObject))
        {
		    this.DOInfeedRecovery();
		
		    mTabUpgrade.Build(gID, sSiteID);
	        mTabUpgrade.LightFader();
	        M3TabUpgrade.current = mTabUpgrade;
        }
	}

	private void M3UI_onTabCheck2Handler()
	{
        if (NGUITools.GetActive(mTabMechList.gameObject))
        {
		    this.DOInfeedRecovery();
		
		    mTabMechList.Build();
	        mTabMechList.LightFader();
        }
	}
	
	/// <summary>
	/// Unlike the other handlers, a missing queue tab is tolerated.
	/// </summary>
	private void M3UI_onTabCheck3Handler()
	{
        if (mTabMechTe == null) { return; }

        if (NGUITools.GetActive(mTabMechTe.gameObject))
        {
		    this.DOInfeedRecovery();
		
		    mTabMechTe.Build();
	        mTabMechTe.LightFader();
        }
	}
	
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();

		// Pending upgrade work is checked and the current upgrade tab is cleared before the
		// slide-out; touch stays blocked until DismissPanel runs and protection is lifted.
		M3TabUpgrade.CheckBuildUpgradeTECancel();
		M3TabUpgrade.current = null;

		this.FrameOnDismissed();


		M3GameTe.TouchProtect(true);

		this.SSlide_s.SetOnFinished(new EventDelegate.Callback(this.DismissPanel), true);
		this.SSlide_s.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);

		M3UI2DFrame.FrameSlideOut(this.SSlide_s);
	}


	static public void MechTeList_Activate()
	{
		M3UIMechFactory shipUI = M3UI2DParent.Find<M3UIMechFactory>();
		if ( shipUI == null || shipUI.DepthInBackground ) { return; }
		if ( null == shipUI.boardUI ) { return; }

		// Switches to the queue tab, first putting the list back in place.
		shipUI.DOInfeedRecovery();

		if ( shipUI.boardUI.tabCheck3 != null )
		{
			shipUI.boardUI.tabCheck3.Activate();
		}
	}

	public void UpdateInfeedTo( int shipID, int ms)
	{
		if ( null == this.Builtin ) { return; }

        int SLT_type = ShipRefitType.SLT_boost;

		// The list slides out while the builtin panel slides in, then the panel is given the ship
		// ID and ms and built.
		this.mTabMechList.M3UI_DOInfeedOut();		
		this.Builtin.M3UI_DOInfeedTo();
		this.Builtin.SetBuiltArgs( shipID, ms);

		this.Builtin.ToBuild();
	}

	public void UpdateInfeedOut()
	{
		if ( null == this.mTabMechList ) { return; }

		// Reverse of UpdateInfeedTo, without rebuilding either panel.
		this.Builtin.M3UI_DOInfeedOut();
		this.mTabMechList.M3UI_DOInfeedTo();
	}


    /// <summary>
    /// Snaps the builtin panel out and the list back with no animation, so any tab opens with the
    /// list in place; called before each tab build.
    /// </summary>
    private void DOInfeedRecovery()
    {
        if (null != Builtin) { Builtin.M3UI_DOInfeedOut_now(); }
        if (null != mTabMechList) { mTabMechList.M3UI_DOInfeedTo_now(); }
    }

	static public void DOGotoMechFactory(float DEPTH)
	{
        M3UIMechFactory ShipFactoryUI = M3UI2DParent.GetOrCreateFrame<M3UIMechFactory>();
        if (ShipFactoryUI == null) { return; }

        M3GameTe.TouchProtect(true);


		// Touch is blocked until the frame has slid in; DOIdleOn then runs, and DOIdleDone runs
		// when the frame is dismissed. ToBuild_Mech then opens the mech list tab.
		ShipFactoryUI.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		ShipFactoryUI.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
		ShipFactoryUI.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);

		ShipFactoryUI.ToSlide(DEPTH);

        ShipFactoryUI.ToBuild_Mech();
    }

}
