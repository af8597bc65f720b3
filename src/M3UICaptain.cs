/*
 * Runs the captain frame, which hosts three tab pages (heroes, got-hero and jail), a built-in
 * device panel, and a bouncing marker on the prison tab. Awake builds everything through Init. The
 * board loads first, because the tab and marker setup returns early without it and assigns each
 * page as its toggle's target. The toggle handlers rebuild whichever page becomes active. The
 * static Force and GUIDE methods reach the open frame through M3UI2DParent.Find. The infeed
 * methods swap the hero tab and the built-in panel with slides, and DOInfeedRecovery snaps both
 * back at once before a tab rebuilds.
 */
using UnityEngine;

[AddComponentMenu("gameui_score/M3UI@M3UICaptain")]
public class M3UICaptain : M3UI2DFrame {
    private M3TabHero mTabHero;
    private M3TabGotHero mGotHero;
    private M3TabJail mTabJail;
    private GameObject MarkPrison;
    private M3DeviceBuiltin Builtin;

    private M3UIBoard boardUI;
    private TabSlider PrisonUpdown = new TabSlider(); 

    void Awake()
    {
        Init();
    }
    
    void OnDestroy()
    {
        boardUI = null;
        mTabHero = null;
        Builtin = null;
        mGotHero = null;
        mTabJail = null;
    }

    private void Init()
    {
        // If the board prefab fails to load, boardUI stays null. The title, tab and marker setup
        // and both Build methods then return early, but the built-in panel is still created.
        InitTabBoard();
        InitTabBiaoTi();
        InitTabHero();
        InitTabDevBuiltin();
        InitTabGotHero();
        InitTabJail();
        InitTabMarker();
        SSlide_s.Init(gameObject);
    }

    private void InitTabBiaoTi()
    {
        if (boardUI == null) {
            return;
        }

        boardUI.biaoTi.text = mb.GetLangByTag("mainHero2");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi,    M3CC_LABEL.FONT_HEAD_002);
        boardUI.biaoTiTab1.text = mb.GetLangByTag("configure");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1,M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTiTab2.text = mb.GetLangByTag("exploreHalfstyle");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2,M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTiTab3.text = mb.GetLangByTag("hero_prison");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
    }

    private void InitTabBoard()
    {
        GameObject obj0 = M3CC_LABEL.LoadUI( "board/M3BoardTab3" );
        if (obj0 == null) {
            return;
        }
        GameObject go0 = NGUITools.AddChild( gameObject, obj0 );
        go0.name = "M3BoardTab3";
        
        boardUI = go0.GetComponent<M3UIBoard>();
        
        // Each toggle gets both its page handler and the toggle sound. A handler runs on every
        // change of its toggle, so it acts only when its target page has become active.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);

        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);

        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    private void InitTabHero()
    {
        if (boardUI == null) {
            return;
        }

        GameObject obj0 = M3CC_LABEL.LoadUI( "M3TabHero" );
        GameObject go0 = NGUITools.AddChild( gameObject, obj0 );
        go0.name = "M3TabHero";
        boardUI.tabCheck1.target = go0;

        mTabHero = go0.GetComponent<M3TabHero>();
        mTabHero.Init();
        M3CC_LABEL.SetButtonIcon(go0, false);
    }
    
    private void InitTabMarker()
    {
        if (boardUI == null) {
            return;
        }

        GameObject obj0 = M3CC_LABEL.LoadUI("board/SpriteMarker");
        if (obj0 == null) {
            return;
        }
        MarkPrison = NGUITools.AddChild( boardUI.tabCheck3.gameObject, obj0 );
        MarkPrison.name = "MarkPrison";
        
        Transform aT0 = MarkPrison.transform;
        // Places the marker at (40, 5) on the prison tab checkbox and starts it with the bounce
        // turned off.
        aT0.localPosition = new Vector3(40, 5, 0);
        PrisonUpdown.Init(MarkPrison);
        M3UIPrefs.UpdownTweener (MarkPrison, ref PrisonUpdown, false);
    }

    private void InitTabJail()
    {
        if (boardUI == null) {
            return;
        }

        GameObject obj0 = M3CC_LABEL.LoadUI("M3TabJail");
        GameObject go0 = NGUITools.AddChild( gameObject, obj0 );
        go0.name = "M3TabJail";
        boardUI.tabCheck3.target = go0;

        mTabJail = go0.GetComponent<M3TabJail>();
        mTabJail.Init();
        M3CC_LABEL.SetButtonIcon(go0, false);
    }

    private void InitTabGotHero()
    {
        if (boardUI == null) {
            return;
        }

        GameObject obj0 = M3CC_LABEL.LoadUI( "M3TabGotHero" );
        GameObject go0 = NGUITools.AddChild( gameObject, obj0 );
        go0.name = "M3TabGotHero";
        boardUI.tabCheck2.target = go0;

        mGotHero = go0.GetComponent<M3TabGotHero>();
        mGotHero.Init();
        M3CC_LABEL.SetButtonIcon(go0, false);
    }

    private void InitTabDevBuiltin()
    {
        GameObject obj0 = M3CC_LABEL.LoadUI( "Builtin/M3DeviceBuiltin" );
        if (obj0 == null) {
            return;
        }
        GameObject go0 = NGUITools.AddChild( gameObject, obj0 );
        go0.name = "M3DeviceBuiltin";
        Builtin = go0.GetComponent<M3DeviceBuiltin>();
        Builtin.BindStyle( 2 );
        Builtin.Init();
        M3CC_LABEL.SetButtonIcon(go0, false);
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        
        // Closing sets touch protection and slides the frame out. The queued callbacks then run in
        // order: touch protection is released, the guide step is saved and the panel is dismissed.
        FrameOnDismissed();
        M3GameTe.TouchProtect(true);
        
        SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SSlide_s.AddOnFinished(SaveGuideOnSlideOut, true);
        SSlide_s.AddOnFinished(DismissPanel, true);

        M3UI2DFrame.FrameSlideOut(SSlide_s);
    }
    
    private static void SaveGuideOnSlideOut()
    {
        int step = 1031;
        M3TaskGoto.SaveNewbieGuide(step); // 存储當前 GUI.CODE //

        M3GiftShake.StatsUpdateTaskGoto();
    }

    public void M3UI_DOUpdateMarker()
    {
        // The marker bounces only while at least one hero is jailed.
        bool doStat = (HeroSData.GetJailHero_num() > 0);
        M3UIPrefs.UpdownTweener (MarkPrison, ref PrisonUpdown, doStat);
    }

    public void Build()
    {
        if (boardUI == null) {
            return;
        }
        
        DOInfeedRecovery();
        // If the hero page is already showing, it is rebuilt directly; otherwise the first tab is
        // activated.
        if (NGUITools.GetActive(boardUI.tabCheck1.target)) {    
            mTabHero.Build();
        } else {
            boardUI.tabCheck1.Activate();
        }
    }

    public void ToBuild_heroicon()
    {
        if (boardUI == null) {
            return;
        }
        
        DOInfeedRecovery();
        if (NGUITools.GetActive(boardUI.tabCheck2.target)) {
            mGotHero.Build();
        } else {
            boardUI.tabCheck2.Activate();
        }
    }

    private void M3UI_onTabCheck1Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck1.target)) {
            DOInfeedRecovery();
            mTabHero.Build();
            mTabHero.FadeGo();
        }
    }
    
    private void M3UI_onTabCheck2Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck2.target)) {
            DOInfeedRecovery();
            mGotHero.Build();
            mGotHero.LightFader();
        }
    }

    private void M3UI_onTabCheck3Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck3.target)) {
            DOInfeedRecovery();
            mTabJail.Build();
            mTabJail.LightFader();
        }
    }

    public static void ForceCheckUpdateSLOT()
    {
        M3UICaptain frame = M3UI2DParent.Find<M3UICaptain>();
        // Does nothing when the frame is missing or sits in the background.
        if (frame == null || frame.DepthInBackground) {
            return;
        }
        if (frame.Builtin == null) {
            return;
        }

        // Rebuilds the built-in panel if it is active. Then either the hero tab's slots refresh or
        // the jail tab rebuilds; the got-hero tab is not refreshed here.
        if (NGUITools.GetActive(frame.Builtin.gameObject)) {
            frame.Builtin.ToBuild();
        }

        if (NGUITools.GetActive(frame.mTabHero.gameObject)) {
            frame.mTabHero.ToBuild_RefreshSLOT();
        } else if (NGUITools.GetActive(frame.mTabJail.gameObject)) {
            frame.mTabJail.Build();
        }
    }

    public static void ForceCheckHeroStatus()
    {
        M3UICaptain frame = M3UI2DParent.Find<M3UICaptain>();
        if (frame == null || frame.DepthInBackground) {
            return;
        }

        if (NGUITools.GetActive(frame.mTabHero.gameObject)) {
            frame.mTabHero.ToBuild_RefreshSTATUS();
        } else if (NGUITools.GetActive(frame.mTabJail.gameObject)) {
            // Only the jail branch updates the prison marker before rebuilding.
            frame.M3UI_DOUpdateMarker();
            frame.mTabJail.Build();
        }
    }

    public void UpdateInfeedTo(int heroID)
    {
        if (Builtin == null) {
            return;
        }

        // Slides the hero tab out, whose items become disabled when it finishes, and slides the
        // built-in panel in. It then sets the hero id before building the panel.
        mTabHero.M3UI_DOInfeedOut();
        Builtin.M3UI_DOInfeedTo();
        Builtin.HeroID = heroID;
        Builtin.ToBuild();
    }

    public void UpdateInfeedOut()
    {
        if (mTabHero == null) {
            return;
        }

        // Reverses UpdateInfeedTo: the built-in panel slides out and the hero tab slides back in.
        Builtin.M3UI_DOInfeedOut();
        mTabHero.M3UI_DOInfeedTo();
    }

    private void DOInfeedRecovery()
    {
        if (Builtin != null) {
            // Snaps both panels to their default state without animation, so a tab switch never
            // leaves the hero tab slid out.
            Builtin.M3UI_DOInfeedOut_now();
        }
        if (mTabHero != null) {
            mTabHero.M3UI_DOInfeedTo_now();
        }
    }
    
    public void M3UI_DOInfeedRecovery()
    {
    }

    public static void GUIDE_DOTraining_Select_1st()
    {
        M3UICaptain frame = CheckGoto1st();
        if (frame == null ||
            frame.mTabHero == null) {
            return;
        }
        frame.mTabHero.GUIDE_DOSelect_1stHero();
    }
    
    private static M3UICaptain CheckGoto1st()
    {
        return M3UI2DParent.Find<M3UICaptain>();
    }

    public static int[] GUIDE_GotoHero_Select_1st()
    {
        M3UICaptain frame = CheckGoto1st();
        if (frame == null) {
            // With no open frame, the guide gets the shared zero position.
            return GuideSeries.PixelGotoZero;
        }

        Vector3 V3 = frame.mTabHero.GUIDE_GotoSelect_1stHero();
        int[] pix = new int[2];
        // CeilToInt rounds up, so 12.3 becomes 13 and -12.7 becomes -12.
        pix[0] = Mathf.CeilToInt(V3.x);
        pix[1] = Mathf.CeilToInt(V3.y);
        return pix;
    }

    public static int[] GUIDE_ScaleHero_Select_1st()
    {
        M3UICaptain frame = CheckGoto1st();
        if (frame == null) {
            return GuideSeries.PixelGotoZero;
        }

        Vector3 V3 = frame.mTabHero.GUIDE_ScaleSelect_1stHero();
        int[] pix = new int[2];
        // Adds fixed offsets to the rounded scale; for example, a scale of (1, 1) returns {17,
        // 15}.
        pix[0] = 16 + Mathf.CeilToInt(V3.x);
        pix[1] = 14 + Mathf.CeilToInt(V3.y);
        return pix;
    }
}    
