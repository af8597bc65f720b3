/*
 * Builds the shipyard frame from loaded UI prefabs: a three-tab board (upgrade, ship list, ships
 * in progress) plus a hidden built-in build panel, and routes each tab toggle to a rebuild of that
 * tab. The board must load first, because each tab is attached to its toggle and is skipped when
 * the board is missing. The static building ID and site ID feed every tab Build call and are set
 * through Bind or ToBuild_ship. Static helpers let other screens and the guide refresh tabs, read
 * on-screen positions and press buttons by first finding the live frame. The ship list and the
 * built-in panel swap places: one slides in while the other slides out.
 */
using UnityEngine;

//--船厂--//

public class M3UIShipFactory : M3UI2DFrame
{
	/// <summary>
	/// Building ID that ToBuild_ship stores as gID and that UpdateWorkingIcon passes when it
	/// refreshes produce icons.
	/// </summary>
	public const int kID_SHIP = 6;
    /// <summary>
    /// Static so the static guide helpers reach the upgrade tab without looking up the frame;
    /// OnDestroy clears it.
    /// </summary>
    private static M3TabUpgrade mTabUpgrade;
    private M3TabShipList mTabShipList;
    private M3TabShipTe mTabShipTeList;
    private M3ShipBuiltin Builtin;
    private M3UIBoard boardUI;
    /// <summary>
    /// gID and sSiteID are static, so values set through Bind or ToBuild_ship carry across frame
    /// instances and are read by every tab Build call.
    /// </summary>
    private static int gID;
    private static int sSiteID;

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        boardUI = null;
        mTabShipList = null;
        mTabShipTeList = null;
        mTabUpgrade = null;
    }

    /// <summary>
    /// Order matters: InitTabBoard creates boardUI, and the upgrade, ship, in-progress and title
    /// steps all return early without it; InitTabUpgrade also hands the board's title label to the
    /// upgrade tab.
    /// </summary>
    private void Init()
    {
        InitTabBoard();
        InitTabUpgrade();
        InitTabShip();
        InitTabBuiltin();
        InitTabShipTe();
        InitTabBiaoTi();
        SSlide_s.Init(gameObject);
    }

    private void InitTabBuiltin()
    {
        // When this prefab fails to load, Builtin stays null, and the methods that use it check
        // for that.
        GameObject found = M3CC_LABEL.LoadUI("Builtin/M3ShipBuiltin");
        if (found == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, found);
        go.name = "M3ShipBuiltin";
        Builtin = go.GetComponent<M3ShipBuiltin>();
        Builtin.Init();
        // Starts hidden; UpdateInfeedTo brings it in and DOInfeedRecovery sends it back out.
        NGUITools.SetActive(go, false);
    }

    public static int SiteID
    {
        get { return sSiteID; }
    }

    private void InitTabBoard()
    {
        GameObject found = M3CC_LABEL.LoadUI("board/M3BoardTab3");
        if (found == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, found);
        go.name = "M3BoardTab3";
        boardUI = go.GetComponent<M3UIBoard>();
        // Each toggle gets its tab handler and the shared toggle sound; the close button's click
        // handler is replaced with M3UI_onCloseGUI.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    private void InitTabUpgrade()
    {
        if (boardUI == null)
        {
            return;
        }
        GameObject prefab = M3CC_LABEL.LoadUI("M3TabUpgrade");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "M3TabUpgrade";
        // Linking the toggle target lets the board show this tab; Refresh tests this target's
        // active state to choose between rebuilding and activating.
        boardUI.tabCheck1.target = go;
        mTabUpgrade = go.GetComponent<M3TabUpgrade>();
        mTabUpgrade.biaoTi = boardUI.biaoTi;
        mTabUpgrade.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    private void InitTabShip()
    {
        if (boardUI == null)
        {
            return;
        }
        GameObject found = M3CC_LABEL.LoadUI("M3TabShipList");
        if (found == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, found);
        go.name = "M3TabShipList";
        boardUI.tabCheck2.target = go;
        mTabShipList = go.GetComponent<M3TabShipList>();
        // Binds the list to the made-ship refit type, the same type UpdateInfeedTo passes to the
        // built-in panel.
        mTabShipList.BindMade(ShipRefitType.SLT_made);
        mTabShipList.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    private void InitTabShipTe()
    {
        if (boardUI == null)
        {
            return;
        }
        GameObject prefab = M3CC_LABEL.LoadUI("M3TabShipTe");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "M3TabShipTe";
        boardUI.tabCheck3.target = go;
        mTabShipTeList = go.GetComponent<M3TabShipTe>();
        mTabShipTeList.Init();
        M3CC_LABEL.SetButtonIcon(go, false);
    }

    /// <summary>
    /// Resets the panel swap first. If the upgrade tab is already visible it is rebuilt in place,
    /// otherwise its toggle is activated. Either way it is recorded as the current upgrade tab.
    /// </summary>
    public void Refresh()
    {
        if (boardUI == null)
        {
            return;
        }
        DOInfeedRecovery();
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            mTabUpgrade.Build(gID, sSiteID);
        }
        else
        {
            boardUI.tabCheck1.Activate();
        }
        M3TabUpgrade.current = mTabUpgrade;
    }

    /// <summary>
    /// Only stores the IDs; nothing is rebuilt until Refresh, a tab toggle or a static refresh
    /// helper runs.
    /// </summary>
    public static void Bind(int gID, int sID)
    {
        M3UIShipFactory.gID = gID;
        sSiteID = sID;
    }

    /// <summary>
    /// The IDs are stored before the board check, so they hold even when the board failed to load.
    /// Example: ToBuild_ship(4) sets gID to 6 and sSiteID to 4, updates the upgrade title for them,
    /// then rebuilds or activates the ship list tab.
    /// </summary>
    public void ToBuild_ship(int sID)
    {
        gID = kID_SHIP;
        sSiteID = sID;
        if (boardUI == null) 
        { 
            return; 
        }
        DOInfeedRecovery();
        if(mTabUpgrade != null)
        {
            mTabUpgrade.UpdateBiaoTi_set(gID, sID);
        }
        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
            mTabShipList.Build(gID, sID);
        }
        else
        {
            boardUI.tabCheck2.Activate();
        }
    }

    private void InitTabBiaoTi()
    {
        if (boardUI == null)
        {
            return;
        }

        boardUI.biaoTiTab1.text = mb.GetLangByTag("buildingTab");
        boardUI.biaoTiTab2.text = mb.GetLangByTag("startBuild");
        boardUI.biaoTiTab3.text = mb.GetLangByTag("chuanwu_scene_process");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
    }

    /// <summary>
    /// The static refresh paths share one pattern: find the live frame, skip it when it is absent
    /// or in the background, and rebuild the tab only when its object is active, so a hidden tab
    /// waits for its toggle handler.
    /// </summary>
    public static void UnlockShip_now()
    {
        M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
        if (frm == null || frm.DepthInBackground)
        {
            return;
        }

        if (frm.mTabShipList == null)
        {
            return;
        }

        if (NGUITools.GetActive(frm.mTabShipList.gameObject))
        {
            frm.mTabShipList.Build(gID, sSiteID);
        }
    }

    public static void UpdateShipTe_now()
    {
        M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
        if (frm == null || frm.DepthInBackground)
        {
            return;
        }

        if (frm.mTabShipTeList == null)
        {
            return;
        }

        if (NGUITools.GetActive(frm.mTabShipTeList.gameObject))
        {
            frm.mTabShipTeList.Build(gID, sSiteID);
        }
    }

    public static void StatsUpdateBuiltinIcon()
    {
        M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
        if (frm == null || frm.DepthInBackground)
        {
            return;
        }

        if (frm.Builtin == null)
        {
            return;
        }

        if (NGUITools.GetActive(frm.Builtin.gameObject))
        {
            frm.Builtin.ToBuild();
        }
    }

    /// <summary>
    /// Each tab handler first returns the ship list and hides the built-in panel, so a build panel
    /// opened on one tab does not stay over another.
    /// </summary>
    private void M3UI_onTabCheck2Handler()
    {
        DOInfeedRecovery();
        mTabShipList.Build(gID, sSiteID);
        mTabShipList.LightFader();
    }

    private void M3UI_onTabCheck3Handler()
    {
        DOInfeedRecovery();
        mTabShipTeList.Build(gID, sSiteID);
        mTabShipTeList.LightFader();
    }

    private void M3UI_onTabCheck1Handler()
    {
        DOInfeedRecovery();
        mTabUpgrade.Build(gID, sSiteID);
        mTabUpgrade.LightFader();
        M3TabUpgrade.current = mTabUpgrade;
    }

    /// <summary>
    /// Switches to the in-progress tab; as in Refresh, the swap reset runs before the toggle is
    /// activated.
    /// </summary>
    public static void ShipTeList_Activate()
    {
        M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
        if (frm == null || frm.DepthInBackground)
        {
            return;
        }

        if (frm.boardUI == null)
        {
            return;
        }

        frm.DOInfeedRecovery();
        if (frm.boardUI.tabCheck3 != null)
        {
            frm.boardUI.tabCheck3.Activate();
        }
    }

	/// <summary>
	/// Touch input is blocked before the slide and unblocked by the first slide-to callback. Idle
	/// callbacks are registered for arrival and dismissal, and only then does the frame slide in
	/// and open the ship list for the site.
	/// </summary>
	public static void DOGotoBuildShip(int SiteID, float DEPTH)
	{
		M3UIShipFactory frm = M3UI2DParent.GetOrCreateFrame<M3UIShipFactory>();
		if (frm == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
        frm.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		frm.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent, true);
		frm.AddOnSlideTo(M3GameTe.DOIdleOn, true);
		frm.AddOnDismissed(M3GameTe.DOIdleDone, true);
		frm.AddOnSlideTo(frm.M3UI_DOInfeedRecovery, true);
		frm.ToSlide(DEPTH);
		frm.ToBuild_ship(SiteID);
	}

	//-- cross cc begin
	public static void GUIDE_DOBuildship ()
	{
		if(mTabUpgrade == null)
		{
			return ;
		}
		mTabUpgrade.teUpgrade.GUIDE_DOBuildCreate();
	}
	
	/// <summary>
	/// Guide position helpers return an empty array when the frame or target is missing, otherwise
	/// the rounded-up local position, shifted by xRel and yRel where given. Example: position
	/// (12.3, -40.7) with xRel 5 and yRel 0 gives [18, -40].
	/// </summary>
	public static int[] GUIDE_GotoFactoryCreate ()
	{
		if(mTabUpgrade == null)
		{
			return new int[0];
		}
		Vector3 v3 = GuideData.LocalInParents(mTabUpgrade.teUpgrade.opCreate);
		return new int[2]
		{
			Mathf.CeilToInt(v3.x), Mathf.CeilToInt(v3.y)
		};
	}
	//-- cross cc end

	//-- cross cc begin
	private static M3UIShipFactory CheckGoto1st()
	{
		// Unlike the other static paths, this lookup does not check DepthInBackground; callers
		// that need that check do it themselves.
		M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
		return frm;
	}

	public static void GUIDE_ToBuild_ship (int sID)
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.DepthInBackground)
		{
			return ;
		}
		frm.ToBuild_ship(sID);
	}
	//-- cross cc end

	//-- cross cc begin
	public static int[] GUIDE_GotoTab2_ship (int xRel, int yRel)
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.boardUI == null)
		{
			return new int[0];
		}
		Vector3 v3 = GuideData.LocalInParents(frm.boardUI.tabCheck2.gameObject);
		return new int[2]
		{
			xRel + Mathf.CeilToInt(v3.x), yRel + Mathf.CeilToInt(v3.y)
		};
	}
	
	/// <summary>
	/// Returns [0, 0] rather than an empty array when the frame or collider is missing. Otherwise
	/// it pads the collider size by fixed offsets: a size of (100.2, 40) rounds up to 101 and 40,
	/// giving [117, 55].
	/// </summary>
	public static int[] Guide_ScaleTab2_ship ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.boardUI == null)
		{
			return new int[2];
		}
		GameObject go = frm.boardUI.tabCheck2.gameObject;
		BoxCollider c = (BoxCollider)go.collider;
		if(c != null)
		{
			int[] a = new int[2]
			{
				16 + Mathf.CeilToInt(c.size.x), 15 + Mathf.CeilToInt(c.size.y)
			};
			return a;
		}
		return new int[2];
	}

	public static void GUIDE_DOMakeship_Select_1st ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.mTabShipList == null)
		{
			return ;
		}
		frm.mTabShipList.GUIDE_DOSelect_1stShip();
	}
	
	public static void GUIDE_DOMakeship_Done ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null)
		{
			return ;
		}
		if(frm.Builtin == null)
		{
			return ;
		}
		frm.Builtin.GUIDE_DOMake_1stShip();
	}

    /// <summary>
    /// Returns false as soon as any entry exists in the made-ship map, so the built-in panel's
    /// check decides only when that map is empty.
    /// </summary>
    public static bool GUIDE_DOMakeship_Check_1st()
    {
        M3UIShipFactory frm = CheckGoto1st();
        if (frm == null || frm.Builtin == null)
        {
            return false;
        }
        int c = ShipData.s_ShipTeMap.Count;
        if (c > 0)
        {
            return false;
        }
        bool C = frm.Builtin.GUIDE_DOMake_1stShip_check();
        return C;
    }

	public static int[] GUIDE_GotoMakeship_Check ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.Builtin == null)
		{
			return new int[0];
		}
		Vector3 v3 = GuideData.LocalInParents(frm.Builtin.madeButton);
		return new int[2]
		{
			Mathf.CeilToInt(v3.x), Mathf.CeilToInt(v3.y)
		};
	}
	
	public static void GUIDE_DOMakeship_x100_1st ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null)
		{
			return ;
		}
		if(frm.Builtin == null)
		{
			return ;
		}
		frm.Builtin.GUIDE_DOMakeship_x100();
	}
	
	public static int[] GUIDE_GotoMakeship_accel (int xRel, int yRel)
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.mTabShipList == null)
		{
			return new int[0];
		}
		M3ShipTeItem item0 = frm.mTabShipTeList.GetShipTeItem(0);
        Vector3 v3 = GuideData.LocalInParents(item0.opFinite);
		return new int[2]
		{
			xRel + Mathf.CeilToInt(v3.x), yRel + Mathf.CeilToInt(v3.y)
		};
	}
	
	public static int[] GUIDE_GotoMakeship_1st ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.mTabShipList == null)
		{
			return new int[0];
		}
		M3ShipItem item0 = frm.mTabShipList.GetMakeshipItem(0);
		Vector3 v3 = GuideData.LocalInParents(item0.gameObject);
		return new int[2]
		{
			Mathf.CeilToInt(v3.x), Mathf.CeilToInt(v3.y)
		};
	}
	
	/// <summary>
	/// Uses the local scale of the item's frameTop child, padded by fixed offsets on each axis; a
	/// scale of (200, 80) gives [216, 94].
	/// </summary>
	public static int[] GUIDE_ScaleMakeship_1st ()
	{
		M3UIShipFactory frm = CheckGoto1st();
		if(frm == null || frm.mTabShipList == null)
		{
			return new int[0];
		}
		M3ShipItem item0 = frm.mTabShipList.GetMakeshipItem(0);
		Transform t = M3CC_LABEL.FindCall(item0.transform, "frameTop");
		if(t == null)
		{
			return new int[0];
		}
		Vector3 v3 = t.localScale;
		int[] a = new int[2]
		{
			16 + Mathf.CeilToInt(v3.x), 14 + Mathf.CeilToInt(v3.y)
		};
		return a;
	}
	//-- cross cc end
	
	//-- cross cc begin
	public static int[] GUIDE_GotoCloseButton (int xRel, int yRel)
	{
		M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
		if (frm == null)
		{
			return new int[0];
		}
		Vector3 v3 = GuideData.LocalInParents(frm.boardUI.closeButton);
		return new int[2]
		{
			xRel + Mathf.CeilToInt(v3.x), yRel + Mathf.CeilToInt(v3.y)
		};
	}
	
	public static void GUIDE_FrameOnCloseGUI ()
	{
		M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
		if(frm == null || frm.DepthInBackground)
		{
			return ;
		}
		// Passes the close button to match the click handler's signature; the handler does not
		// read its argument.
		frm.M3UI_onCloseGUI(frm.boardUI.closeButton);
	}
	
	public static void GUIDE_DOMakeship_1st_accel ()
	{
		M3UIShipFactory frm = M3UI2DParent.Find<M3UIShipFactory>();
		if(frm == null)
		{
			return ;
		}
		if(frm.mTabShipTeList == null)
		{
			return ;
		}
		frm.mTabShipTeList.GUIDE_DOShipTe_1st_accel();
	}
	//-- cross cc end

	public static void UpdateWorkingIcon()
	{
		// Checks working positions 1 and 2. An empty position (ID 0) clears its produce icon with
		// 0, and a known ID shows that entry's wShipID3. An ID missing from the map leaves the
		// icon as it was.
		ulong shipteid = 0;
		for(int i=1; i<3; i++)
		{
			ShipData.GetWorkingPos(out shipteid, i);
			if(shipteid == 0)
			{
				M3Cityland.UpdateProduce_now(kID_SHIP, i, 0);
				continue;
			}
			if(ShipData.s_ShipTeMap.ContainsKey(shipteid))
			{
				TEMadeShip te = ShipData.s_ShipTeMap[shipteid];
				M3Cityland.UpdateProduce_now(kID_SHIP, i, te.wShipID3);
			}
		}
	}

	/// <summary>
	/// The reverse of DOInfeedRecovery: the ship list slides out, and the built-in panel slides in
	/// and is given the ship, the ms value and the made-ship type before it builds.
	/// </summary>
	public void UpdateInfeedTo(int shipID, int ms)
	{
		if(Builtin == null)
		{
			return ;
		}
		int t = ShipRefitType.SLT_made;
		mTabShipList.M3UI_DOInfeedOut();
		Builtin.M3UI_DOInfeedTo();
		Builtin.SetBuiltArgs(shipID, ms, t);
		Builtin.ToBuild();
	}
	
	public void UpdateInfeedOut()
	{
		if(mTabShipList == null)
		{
			return ;
		}
		Builtin.M3UI_DOInfeedOut();
		mTabShipList.M3UI_DOInfeedTo();
	}

    private void M3UI_onCloseGUI(GameObject o)
    {
        // Cancels any pending upgrade and clears the current upgrade tab before dismissal. Touch
        // stays blocked until the slide-out finishes; then protection is lifted and the panel is
        // dismissed.
        M3CC_LABEL.PlayCloseSound();
        M3TabUpgrade.CheckBuildUpgradeTECancel();
        M3TabUpgrade.current = null;
        FrameOnDismissed();
        M3GameTe.TouchProtect(true);
        SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished(DismissPanel, true);
        M3UI2DFrame.FrameSlideOut(SSlide_s);
    }

    /// <summary>
    /// Calls the _now variants of the slide calls that UpdateInfeedTo and UpdateInfeedOut use,
    /// restoring the ship list and hiding the built-in panel before a tab rebuilds.
    /// </summary>
    private void DOInfeedRecovery()
    {
        if (Builtin != null)
        {
            Builtin.M3UI_DOInfeedOut_now();
        }
        if (mTabShipList != null)
        {
            mTabShipList.M3UI_DOInfeedTo_now();
        }
    }

    public void M3UI_DOInfeedRecovery()
    {

    }
}
