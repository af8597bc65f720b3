/*
 * Builds the island status window, a tab board with three pages: mines with resource protection,
 * building upgrades, and buffs. Init loads the board prefab first, because the page setups attach
 * their pages to its tab checkboxes. Each page starts inactive until its tab is toggled. Tab
 * handlers and the Build methods refresh the visible page. The static page and board references
 * let other code refresh pages or, through the GUIDE methods, read positions and sizes for
 * tutorial highlights and press buttons. Most static entry points do nothing when no window exists
 * or it sits behind another in depth.
 */
using UnityEngine;


public class M3IslandCenter : M3UI2DFrame
{
    /// <summary>
    /// These are static so the static refresh and guide methods can reach the open window's pages;
    /// OnDestroy clears them.
    /// </summary>
    public static M3TabMineList TeMineList;       		//2013/12/17
    public static M3TabSUpgrade TeUpgradeList;       		//2013/12/17
    public static M3TabBuff TeBuffList;        			//2013/12/18
    public static M3UIBoard boardUI;
    public UILabel ProtectLabel;

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        // Clearing these lets the static methods' null checks keep them away from the pages of a
        // destroyed window.
        TeMineList = null;
        TeUpgradeList = null;
        TeBuffList = null;
        boardUI = null;
    }

    void Init()
    {
        // This must run first: the page setups read boardUI, and the factory and mine setups
        // return early when it is null.
        InitTabBoard();

        InitTabFactoryList();		//2013/12/17

        InitTabMineList();			//2013/12/17

        InitTabBuffList();			//2013/12/18

        SSlide_s.Init(gameObject);

        InitTabBiaoTi();				//2014/09/05 Dispaly Tab biaoTi
    }

    void InitTabBoard()
    {
        GameObject go = M3CC_LABEL.LoadUI("board/M3BoardTab3");

        if (go == null)
        {
            return;
        }
        // The board prefab is added as a child of this window, and its M3UIBoard component is
        // cached in the static boardUI.
        GameObject board = NGUITools.AddChild(gameObject, go);
        board.name = "M3BoardTab3";
        boardUI = board.GetComponent<M3UIBoard>();

        // Each tab gets its own page handler plus a shared toggle sound handler.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);

        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);

        // Assigning with = instead of adding replaces any earlier click listener on the close
        // button.
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    } 

    void InitTabMineList()
    {
        if (boardUI == null)
        {
            return;
        }

        GameObject go = M3CC_LABEL.LoadUI("M3TabMineList");

        GameObject mineList = NGUITools.AddChild(gameObject, go);
        mineList.name = "M3TabMineList";
        // The page becomes tabCheck1's target, which Build tests for activity; the page is
        // initialised and then hidden.
        boardUI.tabCheck1.target = mineList;
        TeMineList = mineList.GetComponent<M3TabMineList>();		//2013/12/17
        TeMineList.Init();
        NGUITools.SetActive(mineList, false);				//2013/12/17 
    }//'End Sub Procedure

    void InitTabFactoryList()
    {
        if (boardUI == null)
        {
            return;
        }

        GameObject go = M3CC_LABEL.LoadUI("M3TabSUpgrade");

        GameObject factolist = NGUITools.AddChild(gameObject, go);
        factolist.name = "M3TabSUpgrade";
        // Same pattern for the upgrade page on the second tab.
        boardUI.tabCheck2.target = factolist;
        TeUpgradeList = factolist.GetComponent<M3TabSUpgrade>();		//2013/12/17
        TeUpgradeList.Init();
        NGUITools.SetActive(factolist, false);				//2013/12/17 
    }

    void InitTabBuffList()			//2013/12/18
    {
        GameObject go = M3CC_LABEL.LoadUI("M3TabBuffList");

        GameObject buffist = NGUITools.AddChild(gameObject, go);
        buffist.name = "M3TabBuff";
        // Same pattern for the buff page on the third tab.
        boardUI.tabCheck3.target = buffist;
        TeBuffList = buffist.GetComponent<M3TabBuff>();		//2013/12/17
        TeBuffList.Init();
        NGUITools.SetActive(buffist, false);				//2013/12/17 
    }

    void InitTabBiaoTi()				//2014/09/05 Dispaly Tab biaoTi
    {
        if (boardUI == null)
        {
            return;
        }

        // Titles come from the language table by tag; tab 2 carries the building label and tab 3
        // the state label.
        boardUI.biaoTi.text = mb.GetLangByTag("islandState");
        boardUI.biaoTiTab1.text = mb.GetLangByTag("resource");
        boardUI.biaoTiTab3.text = mb.GetLangByTag("state");
        boardUI.biaoTiTab2.text = mb.GetLangByTag("buildingTab");

        // Applies font scale presets: the head style for the window title, the tab style for the
        // three tab labels, and the memo style for the protection label.
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);

        M3CC_LABEL.SetTeLabelScale(ProtectLabel, M3CC_LABEL.FONT_MEMO_004);
    }


    // ////////////////////////////////////////////////////////////////////
    //  Methon Build
    // ////////////////////////////////////////////////////////////////////
    public void Build()				//2013/12/17
    {
        // The protection label is shown only with the mine tab; the other tab entry points and
        // handlers hide it.
        M3CC_LABEL.SetTeLabelInst(ProtectLabel, true);

        // If the mine page is already active it is refreshed directly; otherwise the first tab's
        // checkbox is activated instead.
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            // Collect runs before Build, both here and in the tab 1 handler.
            TeMineList.Collect();
            SetProtectMineData_now();
            TeMineList.Build();			//1st Tab 			//2013/12/17
        }
        else
        {
            boardUI.tabCheck1.Activate();		//2013/12/17
        }
    }

    public void ToBuild_build()				//2013/12/17
    {
        // Hides the mine tab's protection label, then refreshes the upgrade page or activates its
        // tab.
        M3CC_LABEL.SetTeLabelInst(ProtectLabel, false);

        if (boardUI == null)
            return;

        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
            TeUpgradeList.Build();
        }
        else
        {
            boardUI.tabCheck2.Activate();		//2013/12/17
        }
    }

    /// <summary>
    /// Computes the protected resource amount from the buildings in group 10 at positions 1 and 2.
    /// For each one present, it adds the nCapacity found in mb.build_map under the id built from
    /// group 10 and the building's byLevel3 value, then adds a percentage bonus.
    /// </summary>
    public void SetProtectMineData_now()				//2013/12/17
    {
        int group = 10;
        int mine = 0;

        for (int i = 1; i < 3; i++)					// i = 1  2
        {
            int uniqueid = mb.PosAndIDToU16(group, i);
            // A missing building or a missing build_map entry adds nothing, so with neither
            // present the amount is 0.
            if (BuildData.s_BuildingMap.ContainsKey(uniqueid))
            {
                Build amine = BuildData.s_BuildingMap[uniqueid];
                int idNav = mb.PosAndIDToU16(group, amine.byLevel3);
                if (mb.build_map.ContainsKey(idNav))
                {
                    mb_build bs = mb.build_map[idNav];
                    mine += bs.nCapacity;
                }
            }
        }

        // This runs before the bonus sum reads M3CC_TECH.TECH_StoragePoint_UpVal.
        M3CC_TECH.CopyToStoragePoint();					//2013/12/20 BUFF + TECH

        int protectPoint = M3CC_TECH.TECH_StoragePoint_UpVal + M3CC_BUFF_post.BUFF_wResProtect + M3CC_FORTRESS.BUFF_StoragePoint_UpVal;			//提高

        float protectPecent = protectPoint * 0.01f;
        // Bonus points count as percent. Example: mine 5000 and protectPoint 15 give 5000 +
        // floor(5000 × 0.15) = 5750.
        int protectStoa = mine + Mathf.FloorToInt(mine * protectPecent);

        string format = mb.GetLangByTag("resource_protected_tip");
        string formatStoa = Currency.getCurrencyFormat(protectStoa);
        // The localized format receives the currency-formatted amount as placeholder {0}.
        ProtectLabel.text = string.Format(format, formatStoa);
    }

    public void ToBuild_prop()				//2013/12/17
    {
        M3CC_LABEL.SetTeLabelInst(ProtectLabel, false);

        if (boardUI == null)
            return;

        if (NGUITools.GetActive(boardUI.tabCheck3.target))
        {
            TeBuffList.Build();
        }
        else
        {
            boardUI.tabCheck3.Activate();		//2013/12/17
        }
    }

    void M3UI_onTabCheck2Handler()
    {
        M3CC_LABEL.SetTeLabelInst(ProtectLabel, false);

        // The rebuild and highlight run only while the upgrade page's GameObject is active.
        if (NGUITools.GetActive(TeUpgradeList.gameObject))
        {
            TeUpgradeList.Build();
            TeUpgradeList.LightFader();
        }
    }

    //////////////////////////////////////////////////////////////////////
    void M3UI_onTabCheck1Handler()
    {
        M3CC_LABEL.SetTeLabelInst(ProtectLabel, true);

        // The protection figure is recomputed on every tab 1 toggle, before the active check.
        SetProtectMineData_now();

        if (NGUITools.GetActive(TeMineList.gameObject))					//2013/12/23
        {
            TeMineList.Collect();
            TeMineList.Build();
            TeMineList.LightFader();
        }
    }

    void M3UI_onTabCheck3Handler()
    {
        M3CC_LABEL.SetTeLabelInst(ProtectLabel, false);

        if (NGUITools.GetActive(TeBuffList.gameObject))							//2013/12/23
        {
            TeBuffList.Build();
            TeBuffList.LightFader();
        }
    }

    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();

        if (TeUpgradeList != null)
        {
            // A pending upgrade on the upgrade page is cancelled before the window is dismissed.
            TeUpgradeList.CheckSUpgradeTeCancel();		//2013/12/30
        }

        FrameOnDismissed();

        // Touch protection is switched on for the slide-out. DismissPanel is set as the finish
        // callback and the protection release is added after it, so input stays blocked until the
        // slide has finished.
        M3GameTe.TouchProtect(true);
        SSlide_s.SetOnFinished(DismissPanel, true);
        SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        FrameSlideOut(SSlide_s);
    }

    // ////////////////////////////////////////////////////////////////////
    // Outside Entierfy
    // ////////////////////////////////////////////////////////////////////
    public static void ForceBuildUpgradeTe_now()				//2013/12/17 Depth Determine
    {
        // Returns early when no window exists or when it sits in the background by depth.
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();			//2014/02/08
        if (pop == null || pop.DepthInBackground)
        {
            return;
        }

        if (TeUpgradeList == null)
        {
            return;
        }

        // Skips the refresh while M3UIWaiting holds command index 2.
        const int sIdx = 2;    //Processing Cmd

        if (M3UIWaiting.FindCmd(sIdx))
        {
            return;
        }

        if (NGUITools.GetActive(TeUpgradeList.gameObject))
        {
            TeUpgradeList.Build();
        }
    }

    public static void ActBuildUpgradeTe_now()				//2013/12/17 Depth Determine
    {
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();			//2014/02/08
        if (pop == null || pop.DepthInBackground)
        {
            return;
        }

        if (TeUpgradeList == null)
        {
            return;
        }

        // GetActiveSelf tests the page's own active flag, unlike the hierarchy-based GetActive
        // used in ForceBuildUpgradeTe_now.
        if (NGUITools.GetActiveSelf(TeUpgradeList.gameObject))
        {
            TeUpgradeList.Build();
        }
    }

    public static void StatsUpgradeMineGrowing()			//2013/12/17 
    {
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();			//2014/02/08
        if (pop == null || pop.DepthInBackground)
        {
            return;
        }

        if (TeMineList == null)
        {
            return;
        }

        // Recomputes the protection figure before rebuilding, so the label and the list agree.
        if (NGUITools.GetActive(TeMineList.gameObject))
        {
            pop.SetProtectMineData_now();
            TeMineList.Build();
        }
    }

    /// <summary>
    /// Refreshes whichever of the mine or buff pages is active, checking the mine page first; the
    /// upgrade page is left alone.
    /// </summary>
    public static void StatsUpgradeBuff_now()				//2014/01/03
    {
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();			//2014/02/08
        if (pop == null || pop.DepthInBackground)
        {
            return;
        }

        if (NGUITools.GetActive(TeMineList.gameObject))
        {
            pop.SetProtectMineData_now();
            TeMineList.Build();
        }
        else if (NGUITools.GetActive(TeBuffList.gameObject))
        {
            TeBuffList.Build();
        }
    }

    public static void M3UI_DOBuffPropDiscount()			//2013/12/30
    {
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();			//2014/02/08
        if (pop == null || pop.DepthInBackground)
        {
            return;
        }

        if (TeMineList == null || TeBuffList == null)
        {
            return;
        }

        if (NGUITools.GetActive(TeMineList.gameObject))
        {
            pop.SetProtectMineData_now();
            TeMineList.Build();
        }
        else if (NGUITools.GetActive(TeBuffList.gameObject))
        {
            TeBuffList.Build();
        }
    }


    // ////////////////////////////////////////////////////////////////////
    // 2014/09/09 Guide Methods
    // ////////////////////////////////////////////////////////////////////
    static M3IslandCenter CheckGoto1st()			//2014/09/09	ii_S1
    { 
        // Shared guard for the guide helpers: returns the open window, or null when it is absent
        // or in the background.
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();
        if (pop == null || pop.DepthInBackground)
        {
            return null;
        }

        return pop;
    }

    public static int[] GUIDE_GotoMine_Accelres(int idx)	//2014/09/09	ii_S1
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            // There are two failure results: GuideSeries.PixelGotoZero when the window is
            // unavailable, and an empty array when the mine page is missing.
            return GuideSeries.PixelGotoZero;
        }

        if (TeMineList == null)
        {
            return new int[0];
        }

        M3StatusMine sMine = TeMineList.GetStatusMine(idx);
        // The position from GuideData.LocalInParents is rounded up per axis, so (120.3, -45.7)
        // becomes (121, -45).
        Vector3 label = GuideData.LocalInParents(sMine.gameObject);

        int[] args = new int[2];
        args[0] = Mathf.CeilToInt(label.x);
        args[1] = Mathf.CeilToInt(label.y);

        return args;
    }

    public static int[] GUIDE_ScaleMine_Accelres(int idx)	//2014/09/09	ii_S1
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            return GuideSeries.PixelGotoZero;
        }

        if (TeMineList == null)
        {
            return new int[0];
        }

        M3StatusMine sMine = TeMineList.GetStatusMine(idx);
        // The size comes from the local scale of the mine entry's child named Bgs, padded by 16
        // and 14; a scale of (300, 80) gives (316, 94).
        Transform tran = M3CC_LABEL.FindCall(sMine.transform, "Bgs");
        if (tran == null)
        {
            return new int[0];
        }

        Vector3 scale = tran.localScale;

        int[] args = new int[2];
        args[0] = Mathf.CeilToInt(scale.x) + 16;
        args[1] = Mathf.CeilToInt(scale.y) + 14;

        return args;
    }

    public static void GUIDE_GotoIslandMine_Open(int idx)		//2014/09/09	ii_S1
    {
        M3IslandCenter pop = M3UI2DParent.Find<M3IslandCenter>();
        if (pop == null || pop.DepthInBackground)
        {
            return;
        }

        if (TeMineList == null)
        {
            return;
        }

        M3StatusMine sMine = TeMineList.GetStatusMine(idx);
        // Acts as if the mine entry were selected by calling its select handler with its own
        // TeCol.
        sMine.M3UI_onSelectHandler(sMine.TeCol);
    }

    public static void GUIDE_DOIslandMetal_Open()				//2014/09/09	ii_S1
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            return;
        }

        if (TeMineList == null)
        {
            return;
        }

        // Uses the fixed mine index 2.
        int idx = 2;
        M3StatusMine sMine = TeMineList.GetStatusMine(idx);
        sMine.M3UI_onSelectHandler(sMine.TeCol);
    }

    public static void GUIDE_DOUseProp_Metal_1st()				//2014/09/09	ii_S2
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            return;
        }

        if (TeMineList == null)
        {
            return;
        }

        int idx = 2;
        M3StatusMine sMine = TeMineList.GetStatusMine(idx);

        int idx2 = 1;
        M3StatusProp sProp = sMine.GetStatusProp(idx2);
        // Presses the use button of prop 1 inside mine entry 2 by calling its handler directly.
        sProp.M3UI_onUseButtonHandler(sProp.opButton);
    }

    public static void GUIDE_DOUseBuff_IonShield_1st()			//2014/09/09	
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            return;
        }

        if (TeBuffList == null)
        {
            return;
        }

        int idx = 0;            //离子护盾
        M3StatusProp label = TeBuffList.GetStatusBuffProp(idx);
        // Calls the use handler of buff entry 0 as if its button had been clicked.
        label.M3UI_onUseButtonHandler(label.opButton);
    }

    public static int[] GUIDE_GotoUseBuff_IonShield_1st()		//2014/09/09	
    {
        if (TeBuffList == null)
        {
            return new int[0];
        }

        int idx = 0;            //离子护盾
        // Returns the rounded-up position of buff entry 0's use button.
        M3StatusProp sProp = TeBuffList.GetStatusBuffProp(idx);

        Vector3 label = GuideData.LocalInParents(sProp.opButton);

        int[] args = new int[2];
        args[0] = Mathf.CeilToInt(label.x);
        args[1] = Mathf.CeilToInt(label.y);

        return args;
    }

    public static void GUIDE_DOIslandGUI_Close()			//2014/09/09
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            return;
        }

        if (boardUI == null)
        {
            return;
        }

        // Closes through the same handler as the close button, so the sound, upgrade cancel,
        // slide-out and touch protection all apply.
        pop.M3UI_onCloseGUI(boardUI.closeButton);
    }

    public static void GUIDE_DOGotoBuffPage_1st()			//2014/09/09		//sy_S2
    {
        M3IslandCenter pop = CheckGoto1st();
        if (pop == null)
        {
            return;
        }

        // Refreshes the buff page or activates its tab, hiding the protection label.
        pop.ToBuild_prop();
    }

    //2014/10/30 ii_S6
    public static int[] GUIDE_GotoMine_prop(int sIdx0, int idx)
    {
        if (TeMineList == null)
        {
            return new int[0];
        }

        // sIdx0 picks the mine entry and idx picks the prop within it.
        M3StatusMine sMine = TeMineList.GetStatusMine(sIdx0);
        M3StatusProp sProp = sMine.GetStatusProp(idx);
        Vector3 label = GuideData.LocalInParents(sProp.opButton);

        int[] args = new int[2];
        args[0] = Mathf.CeilToInt(label.x);
        args[1] = Mathf.CeilToInt(label.y);

        return args;
    }

    public static int[] GUIDE_GotoCloseBtn(int xRel, int yRel)
    {
        if (boardUI == null)
        {
            return new int[0];
        }

        Vector3 label = GuideData.LocalInParents(boardUI.closeButton);

        int[] args = new int[2];
        // Caller offsets are added after rounding: offset (10, -5) with the button at (200.2, 40)
        // gives (211, 35).
        args[0] = xRel + Mathf.CeilToInt(label.x);
        args[1] = yRel + Mathf.CeilToInt(label.y);

        return args;
    }

    public static int[] GUIDE_GotoTab3_buff()
    {
        if (boardUI == null)
        {
            return new int[0];
        }
        GameObject goTab3 = boardUI.tabCheck3.gameObject;

        Vector3 label = GuideData.LocalInParents(goTab3);
        int[] args = new int[2];
        args[0] = Mathf.CeilToInt(label.x);
        args[1] = Mathf.CeilToInt(label.y);

        return args;
    }

    public static int[] GUIDE_ScalarTab3_buff()
    {
        if (boardUI == null)
        {
            return new int[0];
        }
        GameObject goTab3 = boardUI.tabCheck3.gameObject;
        // The explicit cast throws if the tab's collider is not a BoxCollider; a missing collider
        // stays null and gives the empty result.
        BoxCollider sbox = (BoxCollider)goTab3.collider;
        if (sbox == null)
        {
            return new int[0];
        }

        // The collider size is padded by 15 and 14, so (120, 40) gives (135, 54).
        Vector3 scale = sbox.size;
        int[] args = new int[] { 
            15 + Mathf.CeilToInt(scale.x),      //X
            14 + Mathf.CeilToInt(scale.y)       //Y
        };

        return args;
    }

} //' End Class
