/*
 * Provides two NGUI frames and one data holder. M3UIActivity shows a rolling list of activity
 * items. M3UIArena shows three toggle tabs built from prefabs: match, rank and the arena defense
 * tab. Both frames load a board prefab, set its titles and wire the close button. Static entry
 * points find the live frame through M3UI2DParent.Find and return early when it is absent, and
 * most of them also return early when it is in the background. Arena state kept across calls lives
 * in statics (hadFirstUpdateRank, M3CC_ARENA.s_MirrorHeroID), which are reset on close, destroy
 * and reconnect.
 */
using UnityEngine;

public class M3UIActivity : M3UI2DFrame
{
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll;

    M3UIBoard boardUI;
    IconAtlasList STabAtlas;

	void Awake() { Init(); }

    /// <summary>
    /// Clearing the shared ID list means the next frame fills it again through CopyActivityToList
    /// in Build.
    /// </summary>
    void OnDestroy() { M3CC_ACTId.IDs.Clear(); }

    void Init()
    {
        // The board must load before the title, because InitTabBiaoTi returns early while boardUI
        // is null. The atlas must load before InitTabItem, which binds STabAtlas into every item.
        InitTabBoard();
        InitTabBiaoTi();
        InitTabAtlas();

        SFader_s.Init(gameObject);
        TeSV.Init(23);
        TeRoll.Init();
        InitTabItem();
    }

    void InitTabItem()
    {
        ScrollSurface[] tab = TeRoll.GetTab(); int len = tab.Length;
        // If an entry is not an ActivityItem, the as-cast yields null and the next call throws.
        for (int i = 0; i < len; i++) { ActivityItem iter = tab[i] as ActivityItem; iter.BindAtlas(STabAtlas); iter.Init(); }
    }

    void InitTabAtlas()
    {
        GameObject go = M3CC_LABEL.LoadUI("Icon/MicroIconAtlas");
        // With no atlas prefab, STabAtlas stays null and the items are bound to null.
        if (go == null) return;
        GameObject i = NGUITools.AddChild(gameObject, go);
        i.name = "IconAtlas";
        STabAtlas = i.GetComponent<IconAtlasList>();
    }

    void InitTabBiaoTi()
    {
        if (boardUI == null) return;
        boardUI.biaoTi.text = mb.GetLangByTag("activity_scene_title");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
    }

    void InitTabBoard()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (prefab == null) return;
        GameObject n = NGUITools.AddChild(gameObject, prefab);
        n.name = "M3UIBoard";
        boardUI = n.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = delegate
        {
            M3CC_LABEL.PlayButtonSound();

            // Closing runs in this order: dismiss notification, then touch protection on, then a
            // forced fade-out. The panel is dismissed after the fade, and only then is touch
            // protection turned off.
            FrameOnDismissed();
            M3GameTe.TouchProtect(true);
            SFader_s.SetOnFinished(this.DismissPanel, true);
            SFader_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
            M3CC_LABEL.ForceFadeOut(ref SFader_s);
        };
    }

    public void Build()
    {
        M3CC_ACTId.CopyActivityToList();
        int count = M3CC_ACTId.IDs.Count;
        // A changed count resets the roll and resizes it instead of rebuilding each item here.
        // With an unchanged count, items are rebuilt only while the frame is active.
        if (count != TeRoll.Capa)
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(count);
        }
        else if (NGUITools.GetActive(gameObject)) ToBuild_act();
        // The tips call runs on every Build, whichever branch ran above.
        if (M3MicroItem.ActOpenThisUI > 2)
        {
            M3GameTe.ToStatsMicro_Tips();
        }
    }
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    public void SetOnFadeTo(EventDelegate.Callback del)
    {
        // SetOnFinished replaces the earlier callbacks with del. The guide event is appended so it
        // runs after del.
        SFader_s.SetOnFinished(del, true);
        SFader_s.AddOnFinished(M3UIGuide.AckOnGuideSlideToRstEvent, true);
    }

    // Refresh Each Item
    void ToBuild_act()
    {
        ScrollSurface[] tab = TeRoll.GetTab(); int len = tab.Length;
        for (int i = 0; i < len; i++) { ActivityItem iter = tab[i] as ActivityItem; iter.ToBuild_now(); }
    }

    public static void ForceSetUpdate_now()
    {
        M3UIActivity me = M3UI2DParent.Find<M3UIActivity>();
        if (me == null) return;
        me.Build();
    }
    public static void ForceFrameOnDismissed()
    {
        M3UIActivity me = M3UI2DParent.Find<M3UIActivity>();
        if (me == null) return;
        me.FrameOnDismissed();
        me.DismissPanel();
    }

    static M3UIActivity CheckGoto1st()
    {
        M3UIActivity f1 = M3UI2DParent.Find<M3UIActivity>();
        if (f1 == null || f1.DepthInBackground) return null;
        return f1;
    }
    /// <summary>
    /// Returns the item's position in its parents, rounded up to whole pixels. The result is
    /// PixelGotoZero when the frame is missing or in the background. idx is not range-checked.
    /// </summary>
    public static int[] GUIDE_GotoButton_act(int idx)
    {
        M3UIActivity f1 = CheckGoto1st();
        if (f1 == null) return GuideSeries.PixelGotoZero;

        ScrollSurface[] tab = f1.TeRoll.GetTab();
        ActivityItem item = tab[idx] as ActivityItem;
        Vector3 origin = GuideData.LocalInParents(item.gameObject);
        int[] pixel = { Mathf.CeilToInt(origin.x), Mathf.CeilToInt(origin.y) };
        return pixel;
    }
    public static int[] GUIDE_ScalarButton_act(int idx)
    {
        M3UIActivity f1 = CheckGoto1st();
        if (f1 == null) return GuideSeries.PixelGotoZero;
        ScrollSurface[] tab = f1.TeRoll.GetTab();
        ActivityItem item = tab[idx] as ActivityItem;
        Transform ttop = M3CC_LABEL.FindCall(item.transform, "frameTop");
        // A missing frameTop gives an empty array, unlike the PixelGotoZero returned for a missing
        // frame.
        if (ttop == null) return new int[0];
        Vector3 scale = ttop.localScale;
        // Size is the frameTop scale plus padding. Example: scale 200 × 80 gives {216, 94}.
        int[] pixel = { 16 + Mathf.CeilToInt(scale.x), 14 + Mathf.CeilToInt(scale.y) };
        return pixel;
    }
    public static void GUIDE_GotoSelect_act(int idx)
    {
        M3UIActivity f1 = M3UI2DParent.Find<M3UIActivity>();
        // Same check as CheckGoto1st, done inline.
        if (f1 == null || f1.DepthInBackground) return;

        ScrollSurface[] tab = f1.TeRoll.GetTab();
        ActivityItem item = tab[idx] as ActivityItem;
        ActivityItem.GUIDE_GotoSelectOn(item);
    }
}
public class M3UIArena : M3UI2DFrame
{
	M3ArenaMatch mTabMatch;
	M3ArenaRank mTabRank;
	M3TabArena mTabArena;
	M3UIBoard boardUI;

    void Awake() { Init(); }

    /// <summary>
    /// Resetting the static flag and the hero ID lets the next arena frame start with a fresh rank
    /// request and no hero.
    /// </summary>
    void OnDestroy()
    {
        mTabArena.TeDefendRoot.Drop();

		mTabMatch = null;
		mTabRank = null;
		mTabArena = null;
		boardUI = null;

        hadFirstUpdateRank = false;
        M3CC_ARENA.s_MirrorHeroID = 0;
    }

    void Init()
    {
        // The board goes first: each tab init returns early without boardUI, and each one sets its
        // toggle's target.
        InitTabBoard();
        InitTabBiaoTi();

        InitTabMatch();
        InitTabRank();
        InitTabArena();

        SSlide_s.Init(gameObject);
    }

    void InitTabBoard()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("board/M3BoardTab3");
        if (prefab == null) return;
        GameObject n = NGUITools.AddChild(gameObject, prefab);
        n.name = "M3BoardTab3";
        boardUI = n.GetComponent<M3UIBoard>();
        // Each toggle gets two callbacks: its tab handler and the shared toggle sound.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3ASF_onTabCheck1Handler);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3ASF_onTabCheck2Handler);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3ASF_onTabCheck3Handler);
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        UIEventListener.Get(boardUI.closeButton).onClick = M3ASF_onCloseGUI;
    }
    void InitTabBiaoTi()
    {
        if (boardUI == null) return;
        boardUI.biaoTi.text = mb.GetLangByTag("challenge_scene_title");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

        boardUI.biaoTiTab1.text = mb.GetLangByTag("challenge_scene_opponent");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);

        boardUI.biaoTiTab2.text = mb.GetLangByTag("challenge_scene_rank_sort");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);

        boardUI.biaoTiTab3.text = mb.GetLangByTag("challenge_scene_formation");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
    }

    void InitTabMatch()
    {
        if (boardUI == null) return;
        GameObject prefab = M3CC_LABEL.LoadUI("M3ArenaMatch");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "M3TabMatch";
        boardUI.tabCheck1.target = go;
        mTabMatch = GCBetter.X_GetComponent<M3ArenaMatch>(go);
        mTabMatch.Init();

        // Tabs start hidden; turning a toggle on shows its target.
        NGUITools.SetActive(go, false);
    }

    void InitTabRank()
    {
        if (boardUI == null) return;
        GameObject prefab = M3CC_LABEL.LoadUI("M3ArenaRank");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "M3TabRank";
        boardUI.tabCheck2.target = go;
        mTabRank = go.GetComponent<M3ArenaRank>();
        mTabRank.Init();

        NGUITools.SetActive(go, false);
    }

    void InitTabArena()
    {
        if (boardUI == null) return;
        GameObject prefab = M3CC_LABEL.LoadUI("M3TabArena");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "M3TabArena";
        boardUI.tabCheck3.target = go;
        mTabArena = go.GetComponent<M3TabArena>();
        mTabArena.Init();

        NGUITools.SetActive(go, false);
    }

    void M3ASF_onTabCheck1Handler()
    {
        // Toggle callbacks fire on both on and off changes. Checking that the target is active
        // makes only the newly shown tab build.
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            mTabMatch.LightFader();
			mTabMatch.Build();
        }
    }

    /// <summary>
    /// Static. The first showing of the rank tab requests ladder data, and later showings just
    /// rebuild. It is cleared on close, destroy, reconnect and by SetFirstGotRankFalse.
    /// </summary>
    static bool hadFirstUpdateRank = false;
    void M3ASF_onTabCheck2Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
			if (!hadFirstUpdateRank)
			{
				mTabRank.UpdateFader(0.0f);
				// Here the rank tab is built only in the request's reply, not at once.
				M3UI_UpdateRank_Init();
			}
			else
			{
                mTabRank.LightFader();
                mTabRank.Build();
			}
        }
    }

    void M3UI_UpdateRank_Init()
    {
		// The arena ladder map is emptied before the request, so the reply fills it from scratch.
		ForbesData.s_LadsMap_arena.Clear();
        ForbesData.onAckGetLadRst = M3UI_onAckGetLadPowerRst;
        ForbesData.ReqGetLad(4, 0, 20);
    }

    void M3UI_onAckGetLadPowerRst(int flags)
    {
        // If the user has left the rank tab before the reply arrives, the flag stays false and the
        // next showing requests again.
        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
			hadFirstUpdateRank = true;
            mTabRank.LightFader();
            mTabRank.Build();
        }
    }

    void M3ASF_onTabCheck3Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck3.target))
        {
			// Each time this tab is shown it starts in view state, discarding any earlier edit
			// state.
			M3TabArena.SArenaState = 0;
            mTabArena.LightFader();
            mTabArena.Build();
        }
    }

    void M3ASF_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
		hadFirstUpdateRank = false;
        M3CC_ARENA.s_MirrorHeroID = 0;

        M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(this.DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        // The callbacks run after the slide-out in order: dismiss, touch protection off, guide
        // save.
        SSlide_s.AddOnFinished(SaveGuideOnSlideOut, true);
		FrameSlideOut(SSlide_s);
    }

    static void SaveGuideOnSlideOut()
    {
        int taskID = 1131;
        M3TaskGoto.SaveNewbieGuide(taskID);
        M3GiftShake.StatsUpdateTaskGoto();
    }

    public void Build() {
        if (boardUI == null) return;
        // If tab 1 is already shown, it is rebuilt directly. Otherwise activating the toggle fires
        // its handler, which builds it.
        if (NGUITools.GetActive(boardUI.tabCheck1.target)) { M3ASF_onTabCheck1Handler(); } else { boardUI.tabCheck1.Activate(); }
    }

    void ToBuild_arena()
    {
        if (boardUI == null) return;
        if (NGUITools.GetActive(boardUI.tabCheck3.target)) { M3ASF_onTabCheck3Handler(); } else { boardUI.tabCheck3.Activate(); }
    }

    public static void SetArenaUpdate_now(int byPos) 
	{
		M3UIArena f = M3UI2DParent.Find<M3UIArena>();
		if (f == null) return;
		M3TabArena tab = f.mTabArena;
		if (tab == null) return;

		M3DefendItem[] arr = tab.TeDefendRoot.GetTab();
		// byPos is 1-based and is not range-checked here.
		M3DefendItem dic = arr[byPos - 1];
		if (dic != null) { dic.ToBuild(); }
	}

	//交换防守舰队位置
    public static void SwapArenaUpdate(int byPos1, int byPos2)
	{
		// Positions outside 1 to 6 are ignored. Example: 2 and 5 swap arr[1] and arr[4] of the
		// array GetTab returns. Nothing is rebuilt or moved here.
		if (byPos1 < 1 || byPos1 > 6) return;
		if (byPos2 < 1 || byPos2 > 6) return;
        M3UIArena f = M3UI2DParent.Find<M3UIArena>();
        if (f == null) return;
        M3TabArena tab = f.mTabArena;
        if (tab == null) return;
        M3DefendItem[] arr = tab.TeDefendRoot.GetTab();
		M3DefendItem dic1 = arr[byPos1 - 1];
		M3DefendItem dic2 = arr[byPos2 - 1];

		arr[byPos1 - 1] = dic2;
		arr[byPos2 - 1] = dic1;
	}

    public static void SetArenaHero_now(int heroID)
    {
        M3UIArena f = M3UI2DParent.Find<M3UIArena>();
        if (f == null) return;
        if (f.mTabArena == null) return;
        // The shared hero ID is set before the hero slot is checked, so it changes even when the
        // slot is null.
        M3CC_ARENA.s_MirrorHeroID = heroID;
        M3DefendHero hero = f.mTabArena.heroDefend;
        if (hero != null)
        {
            hero.HeroID = heroID;
            hero.ToBuild();
        }
        f.mTabArena.M3ASF_SetCmdDesc(heroID);
    }

    public static void UpdateArenaMatch_now()
    {
        M3UIArena f = M3UI2DParent.Find<M3UIArena>();
        if (f == null) return;
        if (f.mTabMatch == null) return;
        f.mTabMatch.Build();
    }

    public static void BeSetLadUpdate_now(int flags)
    {
        M3UIArena f = M3UI2DParent.Find<M3UIArena>();
		if (f == null || f.DepthInBackground) return;
        f.mTabRank.Build();
    }

    public static void StatsArenaMatchStatus_now()
    {
        // Requests arena data; the reply rebuilds the match tab if the frame still exists.
        ArenaData.onAckGetArenaRst = UpdateArenaMatch_now;
        ArenaData.ReqGetArena();
    }

	public static void ReConnUpdateState() { 
		hadFirstUpdateRank = false;
		// Clearing the flag means the rank data is requested again after reconnecting.
		M3UI2DParent.DismissFrame<M3UIArena>();
	}

    public static void SetFirstGotRankFalse() { hadFirstUpdateRank = false; }

	public static void StatsUpdateFormForces()
	{
		M3UIArena f = M3UI2DParent.Find<M3UIArena>();
		if (f == null || f.DepthInBackground) return;

		int hero = M3CC_ARENA.s_MirrorHeroID;
		// Refreshes the command text for the current mirror hero, then the defend items, then the
		// hero slot.
		f.mTabArena.M3ASF_SetCmdDesc(hero);
		f.mTabArena.SetReformForces();
		f.mTabArena.SetReformHero();
	}

    public static void CheckArenaHeroClear()
    {
        M3UIArena f = M3UI2DParent.Find<M3UIArena>();
        if (f == null || f.DepthInBackground) return;
        if (f.mTabArena == null) return;
        // Shows the command text for hero 0, then refreshes the mirror and rebuilds the items.
        f.mTabArena.M3ASF_SetCmdDesc(0);
		f.mTabArena.M3UI_StatsReformClear();
    }

    static M3UIArena CheckGoto1st()
    {
        M3UIArena f1 = M3UI2DParent.Find<M3UIArena>();
        if (f1 == null || f1.DepthInBackground) return null;
        return f1;
    }
    public static int[] GUIDE_GotoTab3_arena()
    {
        M3UIArena f1 = CheckGoto1st();
        // Returns an empty array when there is no usable frame or board.
        if (f1 == null || f1.boardUI == null) return new int[0];
        GameObject button = f1.boardUI.tabCheck3.gameObject;

        Vector3 origin = GuideData.LocalInParents(button);
        int[] pixel = { Mathf.CeilToInt(origin.x), Mathf.CeilToInt(origin.y) };
        return pixel;
    }
	public static int[] GUIDE_SizeTab3_arena()
	{
		M3UIArena f1 = CheckGoto1st();
		if (f1 == null || f1.boardUI == null) return new int[0];
		GameObject button = f1.boardUI.tabCheck3.gameObject;

		Transform back = M3CC_LABEL.FindCall(button.transform, "Background");
		if (back == null) return new int[0];

		Vector3 scale = back.localScale;
		// Size is the tab's background scale plus padding. Example: scale 120 × 40 gives {135,
		// 54}.
		int[] pixel = { 15 + Mathf.CeilToInt(scale.x), 14 + Mathf.CeilToInt(scale.y) };
		return pixel;
	}
    public static void GUIDE_ToBuild_arena()
    {
        M3UIArena f1 = CheckGoto1st();
        if (f1 == null || f1.boardUI == null) return;
        // Shows tab 3 and builds the arena tab in the same way Build does for tab 1.
        f1.ToBuild_arena();
    }
}
public class TEAssistSCard  
{
	/// <summary>
	/// Plain data holder: heroData starts as an empty array, while TEShip and szCharName start
	/// null.
	/// </summary>
	public int[] heroData = new int[0];
	public ulong qwID1;
	public ulong qwCombatID;
	public ulong qwChaID2;
	public string szCharName;
	public int byLevel10;
	public int PosX5;
	public int PosY6;
	public int byStatus7;
	public int nTimeout8;
	public int nTotalTime9;
	public int nTruckNum;
	public TECombatAShip[] TEShip;
};
