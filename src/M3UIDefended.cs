/*
 * Runs a three-tab panel (defence, fleet tasks, repair) on a shared board. Awake loads the board
 * first; each tab loader then returns early if the board failed to load. Tabs are instantiated,
 * bound as toggle targets, initialised and hidden. Tab components are held in static fields so
 * static update entry points, called from elsewhere, can refresh whichever tab is visible. Most of
 * these entry points first confirm that the panel exists and is not in the background. OnDestroy
 * clears the statics.
 */
using UnityEngine;


using DG.Tweening;



public class M3UIDefended : M3UI2DFrame

{

    #region 静向成员变量

	/// <summary>
	/// Static so the static update and guide methods can reach the live panel's tabs; OnDestroy
	/// resets them to null.
	/// </summary>
	static M3TabDefend mTabDefend;

	static M3TabBroken mTabBroken;

	static M3TabWarTe mTabWarTe;

	static M3UIBoard boardUI;

	#endregion



	#region 实例成员变量

	/// <summary>
	/// Marker sprite attached to the third tab's checkbox. InitTabMarker creates it, and its
	/// up-down tween reflects whether any broken ships exist.
	/// </summary>
	GameObject MarkBroken;
    TabSlider BrokenUpdown = new TabSlider();
    #endregion



    void Awake()

    { Init(); }



	#region 外观控制

	void OnDestroy()

	{

		mTabDefend = null;

		mTabBroken = null;
        mTabWarTe = null;



		// 没关系的,Parent会自动destroy

		boardUI = null;

	}



	/// <summary>
	/// InitTabBoard must come first, because the tab, marker and title steps all read boardUI.
	/// </summary>
	void Init()

	{

		InitTabBoard();

        InitTabBiaoTi();

        InitTabDefend();

        InitTabFleet();

        InitTabBroken();

        InitTabMarker();
		SSlide_s.Init(gameObject);
	}



	void InitTabBoard()

	{

		GameObject goUIRoot = M3CC_LABEL.LoadUI("board/M3BoardTab3");

		if (goUIRoot == null)

		{ return; }



		GameObject goUI = NGUITools.AddChild(gameObject, goUIRoot);

		goUI.name = "M3BoardTab3";

		boardUI = goUI.GetComponent<M3UIBoard>();



		// Each tab toggle gets two delegates: a handler that builds the tab, and a click sound.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, MDSF_onTabCheck1Handler);

		EventDelegate.Add(boardUI.tabCheck2.onToggle, MDSF_onTabCheck2Handler);

		EventDelegate.Add(boardUI.tabCheck3.onToggle, MDSF_onTabCheck3Handler);



		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);

		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);

		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);



		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;

	}



	void InitTabDefend()

	{

		if (boardUI == null) { return; }



		GameObject goTabRoot = M3CC_LABEL.LoadUI("M3TabDefend");

		GameObject goTab = NGUITools.AddChild(gameObject, goTabRoot);

		goTab.name = "M3TabDefend";

		boardUI.tabCheck1.target = goTab;

		mTabDefend = goTab.GetComponent<M3TabDefend>();

		mTabDefend.Init();

		// Hidden after Init; it only becomes visible through the tabCheck1 toggle, which has it as
		// its target.
		NGUITools.SetActive(goTab, false);

	}



	void InitTabFleet()

	{

		if (boardUI == null) { return; }



		GameObject goTabRoot = M3CC_LABEL.LoadUI("M3TabWarTe");

		GameObject goTab = NGUITools.AddChild(gameObject, goTabRoot);

		goTab.name = "M3TabWarTe";

		boardUI.tabCheck2.target = goTab;

		mTabWarTe = goTab.GetComponent<M3TabWarTe>();

		mTabWarTe.Init();

		NGUITools.SetActive(goTab, false);

	}



	void InitTabBroken()

	{

		if (boardUI == null) { return; }



		GameObject goTabRoot = M3CC_LABEL.LoadUI("M3TabBroken");

		GameObject goTab = NGUITools.AddChild(gameObject, goTabRoot);

		goTab.name = "M3TabBroken";

		boardUI.tabCheck3.target = goTab;

		mTabBroken = goTab.GetComponent<M3TabBroken>();

		mTabBroken.Init();

		NGUITools.SetActive(goTab, false);

	}



	void InitTabMarker()

	{

		if (boardUI == null)

		{ return; }



		GameObject goItemRoot = M3CC_LABEL.LoadUI("board/SpriteMarker");

		if (goItemRoot == null)

		{ return; }



		MarkBroken = NGUITools.AddChild(boardUI.tabCheck3.gameObject, goItemRoot);

		MarkBroken.name = "Marker";



		Transform markx = MarkBroken.transform;

		// Offset from the repair checkbox so the marker sits beside its label.
		markx.localPosition = new Vector3(35f, 5f, 0f);

		BrokenUpdown.Init(MarkBroken);

        bool hasBroken = M3CC_SHIP_AP.GetBrokenNum() > 0;

        M3UIPrefs.UpdownTweener(MarkBroken, ref BrokenUpdown, hasBroken);

	}



    public void InitTabBiaoTi()

    {

        // 驻防配置

        boardUI.biaoTi.text = mb.GetLangByTag("defenceSetting");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);



        // 战备一览

        boardUI.biaoTiTab1.text = mb.GetLangByTag("fleetCard");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);



        // 远征一览

        boardUI.biaoTiTab2.text = mb.GetLangByTag("dispatchCard");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);



        boardUI.biaoTiTab3.text = mb.GetLangByTag("repair");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);

    }
	#endregion



	#region 面板逻辑

	/// <summary>
	/// If the defence tab is already visible it is rebuilt directly. Otherwise its toggle is
	/// activated, and MDSF_onTabCheck1Handler does the build and fader once the target is active.
	/// ToBuild_warte and ToBuild_repair follow the same pattern for tabs 2 and 3.
	/// </summary>
	public void Build()

	{

		if (boardUI == null)

		{ return; }



		if(NGUITools.GetActive(boardUI.tabCheck1.target))

		{ mTabDefend.Build(); }

		else

		{ boardUI.tabCheck1.Activate(); }

	}



	public void ToBuild_warte()

	{

		if (boardUI == null)

		{ return; }



		if(NGUITools.GetActive(boardUI.tabCheck2.target))

		{ mTabWarTe.Build(); }

		else

		{ boardUI.tabCheck2.Activate(); }

	}



	public void ToBuild_repair()

	{

		if (boardUI == null)

		{ return; }



		if(NGUITools.GetActive(boardUI.tabCheck3.target))

		{ mTabBroken.Build(); }

		else

		{ boardUI.tabCheck3.Activate(); }

	}



	/// <summary>
	/// Pushes the same state into three static fields so the tab, its items and its hero all read
	/// one value. State 2 picks the fighting title; any other value shows the defence title; state
	/// 1 also clears M3CC_COMBAT.
	/// </summary>
	public void SetSelectState(int s)

	{

		M3TabDefend.sSelectState = s;

		M3DefendItem.sSelectState = s;

		M3DefendHero.sSelectState = s;



		if (2 == s)

		{

            boardUI.biaoTi.text = mb.GetLangByTag("goFighting");

        }

		else

		{

			// 驻防配置

            boardUI.biaoTi.text = mb.GetLangByTag("defenceSetting");

		}



		if (1 == s)

		{

			// 每次变标题标签的时候清防守表

			M3CC_COMBAT.Clear();

		}

	}



	/// <summary>
	/// onToggle also fires when a tab is switched off, so the active-target check restricts the
	/// build and fader to the tab being shown.
	/// </summary>
	void MDSF_onTabCheck1Handler()

	{

		if(NGUITools.GetActive(boardUI.tabCheck1.target))

		{

			mTabDefend.Build();

			mTabDefend.LightFader();

		}

	}



	void MDSF_onTabCheck2Handler()

	{

		if(NGUITools.GetActive(boardUI.tabCheck2.target))

		{

			mTabWarTe.Build();

			mTabWarTe.LightFader();

		}

	}



	void MDSF_onTabCheck3Handler()

	{

		if(NGUITools.GetActive(boardUI.tabCheck3.target))

		{

			mTabBroken.Build();

			mTabBroken.LightFader();

		}

	}



	/// <summary>
	/// Stops the broken marker tween and reverts the defence data. It then blocks touches until the
	/// slide-out finishes, at which point touch protection is released and the panel is dismissed.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)

	{

		M3CC_LABEL.PlayCloseSound();

        M3UIPrefs.UpdownTweener(MarkBroken, ref BrokenUpdown, false);

        M3CC_SHIP_DEFIND.Revert();

		FrameOnDismissed();

		M3GameTe.TouchProtect(true);

		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);

		SSlide_s.AddOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
	#endregion



    #region UI Update

	/// <summary>
	/// byPos is 1-based, so byPos 1 rebuilds item 0. Truck stats are refreshed only in state 2.
	/// </summary>
	public static void SetDefendUpdate_now(int byPos)

	{

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot)

		{ return; }



		if (null == mTabDefend)

		{ return; }



		M3DefendItem[] arItems = mTabDefend.TeRoot.GetTab();

		M3DefendItem teMe = arItems[byPos - 1];

		if (null != teMe)

		{ teMe.ToBuild(); }



		if (2 == M3TabDefend.sSelectState)

		{ mTabDefend.M3UI_StatsUpdateTruck_now(); }

	}



	/// <summary>
	/// Both positions must lie in 1..6. The two entries swap places in the array that GetTab
	/// returns, e.g. positions 2 and 5 exchange indices 1 and 4.
	/// </summary>
	public static void SwapDefendUpdate(int byPos1, int byPos2)

	{

		if (byPos1 < 1 || byPos1 > 6)

		{ return; }



		if (byPos2 < 1 || byPos2 > 6)

		{ return; }



		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot)

		{ return; }



		if (null == mTabDefend)

		{ return; }



		M3DefendItem[] arItems = mTabDefend.TeRoot.GetTab();

		M3DefendItem item1 = arItems[byPos1 - 1];

		M3DefendItem item2 = arItems[byPos2 - 1];



		arItems[byPos1 - 1] = item2;

		arItems[byPos2 - 1] = item1;

	}



	/// <summary>
	/// The hero ID is stored as the defend hero in state 1 and as the combat hero in state 2; with
	/// any other state it is not stored. The hero view, description and truck stats are still
	/// refreshed in every case.
	/// </summary>
	public static void SetDefendHero_now(int heroID)

	{

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



		if (null == mTabDefend)

		{ return; }



		int iState = M3DefendHero.sSelectState;



		if(1 == iState)

		{ M3CC_SHIP_DEFIND.s_DefendHeroID = heroID; }

		else if(2 == iState)

		{ M3CC_SHIP_DEFIND.s_CombatHeroID = heroID; }



		M3DefendHero teHero = mTabDefend.heroDefend;

		if (null != teHero)

		{

			teHero.HeroID = heroID;

			teHero.ToBuild();

		}



		mTabDefend.M3UI_SetCheckHeroDesc(heroID);

		mTabDefend.M3UI_StatsUpdateTruck_now();

	}



	/// <summary>
	/// Zero is passed as the hero ID to clear the description. StatsUpdateDefendClear then
	/// refreshes the table that matches the current select state.
	/// </summary>
	public static void CheckDefendHeroClear()

	{

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



		if (null == mTabDefend)

		{ return; }



		mTabDefend.M3UI_SetCheckHeroDesc(0);

		mTabDefend.M3UI_StatsUpdateTruck_now();



		teRoot.StatsUpdateDefendClear();

	}



	public static void StatsCombatTruck_now()

	{

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



		if (null == mTabDefend)

		{ return; }



		if (2 == M3TabDefend.sSelectState)

		{ mTabDefend.M3UI_StatsUpdateTruck_now(); }

	}



	/// <summary>
	/// Rebuilds the fleet-task list only while that tab is visible; a hidden tab is rebuilt by its
	/// toggle handler when shown.
	/// </summary>
	public static void UpdateTECombat_now()

	{

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



		if (null == mTabWarTe)

		{ return; }



		if (NGUITools.GetActive(mTabWarTe.gameObject))

		{ mTabWarTe.Build(); }

	}



	public static void StatsUpdateBroken_now()

	{

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



		teRoot.M3UI_DOUpdateMarker();

		M3UI_StatsBroken_Safety();

	}



	/// <summary>
	/// Unlike most entry points, this checks only the defence tab and not the panel's background
	/// state, and it acts only while that tab is visible.
	/// </summary>
	public static void StatsUpdateFormForces()

	{

		if (null == mTabDefend)

		{ return; }



		if (NGUITools.GetActive(mTabDefend.gameObject))

		{

			int heroID = M3TabDefend.GetHeroID();

            mTabDefend.M3UI_SetCheckHeroDesc(heroID);

            mTabDefend.SetReformForces();

            mTabDefend.SetReformHero();

		}

	}



	/// <summary>
	/// Reads M3DefendItem.sSelectState, which SetSelectState keeps equal to the tab's state. State
	/// 2 refreshes the combat data and state 1 the defend data, each copied to share before the
	/// forces are re-formed; other states do nothing.
	/// </summary>
	void StatsUpdateDefendClear()

	{

		int iState = M3DefendItem.sSelectState;



		if (2 == iState)

		{

			M3CC_SHIP_DEFIND.COMBAT_SafeRefresh();

			M3CC_SHIP_DEFIND.COMBAT_CopyToShare();

			mTabDefend.SetReformForces();

			return;

		}



		if (1 == iState)

		{

			M3CC_SHIP_DEFIND.DEFEND_SafeRefresh();

			M3CC_SHIP_DEFIND.DEFEND_CopyToShare();

			mTabDefend.SetReformForces();

			return;

		}

	}



	public static void ReConnUpdateState()

	{

		CombatForm.FirstUpdateCFalse = false;

	}



	static void M3UI_StatsBroken_Safety()

	{

		if (null == mTabBroken)

		{ return; }



		if (NGUITools.GetActive(mTabBroken.gameObject))

		{ mTabBroken.Build(); }

	}



	/// <summary>
	/// Tweens the marker on when GetBrokenNum is above zero, and off otherwise.
	/// </summary>
	public void M3UI_DOUpdateMarker()

	{

        bool hasBroken = M3CC_SHIP_AP.GetBrokenNum() > 0;

        M3UIPrefs.UpdownTweener(MarkBroken, ref BrokenUpdown, hasBroken);

	}



    static public void StatsUpdateEnergyOnTimer()

    {

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot || teRoot.DepthInBackground)

		{ return; }



        if (null == mTabDefend)

        { return; }



        mTabDefend.SetToEnergyBiaoTi();

    }



    /// <summary>
    /// Triggers the max-forces button handler as if it were clicked. The overload with two int
    /// parameters returns that button's position instead.
    /// </summary>
    static public void GUIDE_GotoMaxPower_1st()

    {

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot)

		{ return; }



        if (null == mTabDefend)

        { return; }



        mTabDefend.M3UI_onMaxForcesHandler(mTabDefend.btnMaxForces);

    }



    static public void GUIDE_GotoStartCombat()

    {

		M3UIDefended teRoot = M3UI2DParent.Find<M3UIDefended>();

		if (null == teRoot)

		{ return; }



        if (null == mTabDefend)

        { return; }



        mTabDefend.M3UI_onAttackHandler(mTabDefend.btnAttack);

    }



    /// <summary>
    /// Returns an empty array when the defence tab is missing, so callers must check Length.
    /// Otherwise the offset is added to the button's position rounded up, e.g. xRel 10 and x 20.3
    /// give 31.
    /// </summary>
    static public int[] GUIDE_GotoMaxPower_1st(int xRel, int yRel)

    {

        if (null == mTabDefend)

        { return new int[0]; }



        Vector3 v3 = GuideData.LocalInParents(mTabDefend.btnMaxForces);

        int[] ret = new int[2];



        // 贴在角色容器左下角

        ret[0] = xRel + Mathf.CeilToInt(v3.x);

        ret[1] = yRel + Mathf.CeilToInt(v3.y);

        return ret;

    }



    static public int[] GUIDE_GotoStartBtn_1st(int xRel, int yRel)

    {

        if (null == mTabDefend)

        { return new int[0]; }



        Vector3 v3 = GuideData.LocalInParents(mTabDefend.btnAttack);

        int[] ret = new int[2];



        // 贴在角色容器左下角

        ret[0] = xRel + Mathf.CeilToInt(v3.x);

        ret[1] = yRel + Mathf.CeilToInt(v3.y);

        return ret;

    }



    /// <summary>
    /// Pads the attack button's collider size by 16 horizontally and 14 vertically, e.g. a width of
    /// 120.2 gives 137. The result is empty when there is no collider.
    /// </summary>
    static public int[] GUIDE_ScaleStartBtn_1st()

    {

        if (null == mTabDefend)

        { return new int[0]; }



        BoxCollider collider = (BoxCollider)mTabDefend.btnAttack.collider;

        if (null == collider)

        { return new int[0]; }



        int[] ret = new int[2];

        ret[0] = 16 + Mathf.CeilToInt(collider.size.x);

        ret[1] = 14 + Mathf.CeilToInt(collider.size.y);

        return ret;

    }



    // 引导是直接运行的,所以 heroDefend 一定有效;

    static public int[] GUIDE_GotoDefendHero_1st(int xRel, int yRel)

    {

        if (null == mTabDefend)

        { return new int[0]; }



        GameObject heroGo = mTabDefend.heroDefend.gameObject;

		Vector3 v3 = GuideData.LocalInParents(heroGo);

		int[] ret = new int[2];



		// 贴在角色容器左下角

		ret[0] = xRel + Mathf.CeilToInt(v3.x);

		ret[1] = yRel + Mathf.CeilToInt(v3.y);

        return ret;

    }



	// 引导是直接运行的,所以 heroDefend 一定有效;

	static public int[] GUIDE_ScaleDefendHero_1st()

	{

		if (null == mTabDefend)

		{ return new int[0]; }



        // Same padding as GUIDE_ScaleStartBtn_1st, applied to the size that the defence tab
        // reports for its hero.
        Vector3 v3 = mTabDefend.GUIDE_ScaleDefendHero_1st();

		int[] ret = new int[2];

		ret[0] = 16 + Mathf.CeilToInt(v3.x);

		ret[1] = 14 + Mathf.CeilToInt(v3.y);

		return ret;

	}



	static public void GUIDE_DOHeroPicking_1st()

	{

		if (null == mTabDefend)

		{ return; }



		mTabDefend.heroDefend.GUIDE_OpenPickGUI();

	}
	#endregion

}
