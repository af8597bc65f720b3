/*
 * Bookmark frame with a private tab, a guild tab and four filter toggles. Each source's list is
 * loaded from the server once, as tracked by the FirstGetData flags. Later tab or filter clicks
 * rebuild from cached data with the mask in byBookSrcType. The board and tab references are static
 * so the static UpdateBookmark methods, called from the network reply, can reach the open frame.
 * OnDestroy clears those references, and ReConnUpdateState clears the loaded flags so the next
 * open asks the server again.
 */
using UnityEngine;

public class M3UIBookmark : M3UI2DFrame
{
    public UIToggledObjects tabCheckAll;
    public UIToggledObjects tabCheckStar;
    public UIToggledObjects tabCheckOppose;
    public UIToggledObjects tabCheckFriend;

    public GameObject TeCollectPrefab;

    static M3TabPrivate tabGuild;
    static M3UIBoard boardUI;

    /// <summary>
    /// Once true, private tab clicks rebuild from the cached dictionary instead of sending a
    /// request.
    /// </summary>
    public static bool FirstGetData_private = false;
    static bool FirstGetData_guild;
    /// <summary>
    /// Filter mask passed to the tabs: 7 keeps cards with any mark, while 1, 2 and 4 keep only
    /// mine, friend or oppose.
    /// </summary>
    int byBookSrcType = 7;
    static M3TabPrivate tabPrivate = null;

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        boardUI = null;
        tabGuild = null;
        tabPrivate = null;
    }

    /// <summary>
    /// InitTabBoard must run first, because the title and tab setup read boardUI.
    /// </summary>
    void Init()
    {
        InitTabBoard();
        InitTabBiaoTi();
        InitTabPrivate();

        SSlide_s.Init( gameObject );

        EventDelegate.Add( tabCheckAll.onToggle, MSFC_onTabCheckAll );
        EventDelegate.Add( tabCheckFriend.onToggle, MSFC_onTabCheckFriend );
        EventDelegate.Add( tabCheckStar.onToggle, MSFC_onTabCheckMine );
        EventDelegate.Add( tabCheckOppose.onToggle, MSFC_onTabCheckOppose );
    }

    void InitTabBoard()
    {        
        GameObject bgItem = M3CC_LABEL.LoadUI("board/M3BoardTab2");
        if ( bgItem == null )
        {
            return;
        }
        GameObject bgObj = NGUITools.AddChild( gameObject, bgItem );
        bgObj.name = "M3BoardTab2";
        boardUI = bgObj.GetComponent<M3UIBoard>();

        EventDelegate.Add( boardUI.tabCheck1.onToggle, MSFC_onTabCheck1Handler);
        EventDelegate.Add( boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);

        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;


        M3CC_LABEL.SetCheckBoxInst( boardUI.tabCheck2, false );
    }

    void InitTabPrivate() { 

		GameObject item = NGUITools.AddChild( gameObject, TeCollectPrefab );		
		item.name = "M3TabPrivate";
        // The other methods decide whether the private tab is shown by checking this object's
        // active state through tabCheck1.target.
        boardUI.tabCheck1.target = item;
        tabPrivate = item.GetComponent<M3TabPrivate>();
        tabPrivate.Init();		
        NGUITools.SetActive( item, false );
    }

    void InitTabGuild() {
        GameObject item = NGUITools.AddChild( gameObject, TeCollectPrefab );
        item.name = "M3TabAlliance";
        boardUI.tabCheck2.target = item;
        tabGuild = item.GetComponent<M3TabPrivate>();
        tabGuild.Init();
        NGUITools.SetActive( item, false );

    }



    void InitTabBiaoTi() {
        boardUI.biaoTi.text = mb.GetLangByTag( "collect_border_title" );
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

        boardUI.biaoTiTab1.text = mb.GetLangByTag( "singal" );
        M3CC_LABEL.SetTeLabelScale( boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);

        boardUI.biaoTiTab2.text = mb.GetLangByTag( "Allian" );
        M3CC_LABEL.SetTeLabelScale( boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);

    }

    /// <summary>
    /// If the private tab is visible it rebuilds directly. Otherwise it activates the tab toggle,
    /// whose onToggle list includes MSFC_onTabCheck1Handler.
    /// </summary>
    public void Build() {
        if(boardUI == null) return;
        if ( NGUITools.GetActive( boardUI.tabCheck1.target ) ) {
            MSFC_onTabCheck1Handler();
        }
        else {
            boardUI.tabCheck1.Activate();
        }
	}
    
    // querry 得到列表数据 private guild
	static void BookmarkData_Init(int bySrcType)
    {
		CollectData.ReqGetMapCollect( bySrcType );
    }


    
    // 更新私收藏数据
    public static void UpdateBookmark_private_now() {
        // Nothing happens if the frame is closed or in the background, or if the private tab is
        // hidden. The dictionary is still filled, so the next tab click rebuilds from it.
        M3UIBookmark uiFrame = M3UI2DParent.Find<M3UIBookmark>();
        if(uiFrame == null || uiFrame.DepthInBackground)
        {
            return;
        }
        if(boardUI==null)  return;
        if ( NGUITools.GetActive( boardUI.tabCheck1.target ) )// tabPrivate
        {
            FirstGetData_private = true;
            if(!FirstGetData_private)
            {
                tabPrivate.LightFader();
            }
            tabPrivate.ToBuild_private(uiFrame.byBookSrcType );
        }
    }

    // 跟新联盟收藏 UpdateBookmark_guild_now
    public static void UpdateBookmark_guild_now() {
        M3UIBookmark uiFrame = M3UI2DParent.Find<M3UIBookmark>();
        if ( uiFrame == null || uiFrame.DepthInBackground ) {
            return;
        }
        if(boardUI==null)  return;
        if ( NGUITools.GetActive( boardUI.tabCheck2.target ) )// tabGuild
        {
            // The fader lights only the first time guild data reaches a visible guild tab.
            bool forceCheckFader =  !FirstGetData_guild;
            FirstGetData_guild = true;

            if(forceCheckFader )
            {
                tabGuild.LightFader();
            }
            tabGuild.ToBuild_guild(uiFrame.byBookSrcType );
        }
    }

    /// <summary>
    /// Touch protection stays on during the slide-out. Both finish callbacks are registered before
    /// the slide starts, so the panel is dismissed and protection lifted when it ends.
    /// </summary>
    void M3UI_onCloseGUI(GameObject go)
    { 
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect( true );
        SSlide_s.SetOnFinished( DismissPanel, true );
        SSlide_s.AddOnFinished( M3GameTe.TouchProtect_dis, true );
        FrameOnDismissed();
        M3UI2DFrame.FrameSlideOut( SSlide_s );
    }

    
    void MSFC_onTabCheck1Handler()
    {

        // The first click requests source 1; the reply fills the private dictionary and rebuilds
        // through UpdateBookmark_private_now.
        if (!FirstGetData_private)
        {
            int bySrcType = 1;
            BookmarkData_Init(bySrcType);
        }
        else
        {
            tabPrivate.LightFader();
            tabPrivate.ToBuild_private(byBookSrcType);
        }
    }

    // 获取或刷新联盟收藏
    void MSFC_onTabCheck2Handler() {
        if ( !FirstGetData_guild ) {
            int bySrcType = 2;
            BookmarkData_Init( bySrcType );
        }
        else {
            tabGuild.LightFader();
            tabGuild.ToBuild_guild( byBookSrcType );
        }
    }

    /// <summary>
    /// Each filter handler stores its mask and rebuilds whichever tab is visible. If neither tab is
    /// visible, only the mask changes, and it applies on the next build.
    /// </summary>
    void MSFC_onTabCheckOppose() {
        byBookSrcType = 4;
        if ( NGUITools.GetActive( boardUI.tabCheck1.target ) ) {
            tabPrivate.LightFader();
            tabPrivate.ToBuild_private( byBookSrcType );
        }
        else if ( NGUITools.GetActive( boardUI.tabCheck2.target ) ) {
            tabGuild.LightFader();
            tabGuild.ToBuild_guild( byBookSrcType );
        }
	}
	void MSFC_onTabCheckAll(){
        byBookSrcType = 7;
        if ( NGUITools.GetActive( boardUI.tabCheck1.target ) ) {
            tabPrivate.LightFader();
            tabPrivate.ToBuild_private( byBookSrcType );
        }
        else if ( NGUITools.GetActive( boardUI.tabCheck2.target ) ) {
            tabGuild.LightFader();
            tabGuild.ToBuild_guild( byBookSrcType );
        }
	}
	void MSFC_onTabCheckFriend(){
        byBookSrcType = 2;
        if ( NGUITools.GetActive( boardUI.tabCheck1.target ) ) {
            tabPrivate.LightFader();
            tabPrivate.ToBuild_private( byBookSrcType );
        }
        else if ( NGUITools.GetActive( boardUI.tabCheck2.target ) ) {
            tabGuild.LightFader();
            tabGuild.ToBuild_guild( byBookSrcType );
        }
	}
    void MSFC_onTabCheckMine() {
        byBookSrcType = 1;
        if ( NGUITools.GetActive( boardUI.tabCheck1.target ) ) {
            tabPrivate.LightFader();
            tabPrivate.ToBuild_private( byBookSrcType );
        }
        else if ( NGUITools.GetActive( boardUI.tabCheck2.target ) ) {
            tabGuild.LightFader();
            tabGuild.ToBuild_guild( byBookSrcType );
        }
    }
   

	// 重连状态处理
	public static void ReConnUpdateState()
	{
        // With both flags cleared, the next tab click requests its list from the server again.
        FirstGetData_guild = false;
        FirstGetData_private = false;
	}
}
