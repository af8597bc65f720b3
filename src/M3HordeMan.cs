/*
 * Builds a three-tab horde window: it loads a board prefab, sets its titles, and instantiates a
 * member tab, a gather tab and an apply tab, each set as the target of one board toggle,
 * initialised, then hidden. Showing a tab for the first time clears its view and sends a page-0
 * request through HordeData, registering an ack that fills the tab's HordeData map and builds the
 * tab. Later showings rebuild from the cached map. The tab references and the hadFirstUpdate flags
 * are static, so the static Stats*_now entry points can refresh whichever tab is visible, or clear
 * a flag so the next toggle fetches again. Closing or destroying the window clears the flags and
 * all three HordeData maps.
 */
using UnityEngine;

public class M3HordeMan : M3UI2DFrame
{
    static M3HordeApply mTabApply;
    static M3HordeMember mTabMember = null;
    static M3TabGather mTabGather;
    static M3UIBoard boardUI;
    /// <summary>
    /// One flag per tab. Each is set to true only when that tab's ack arrives while the tab is
    /// showing. While it is false, the next toggle-on sends a fresh page-0 request instead of
    /// rebuilding from cache.
    /// </summary>
    static bool hadFirstUpdateMember;
    static bool hadFirstUpdateApply;
    static bool hadFirstUpdateGather;
    //////////////////////////////////////////////////////////////

    private void Awake()
    {
        // Init runs in Awake, so the tabs exist before Build or any static Stats call can find
        // this frame through M3UI2DParent.
        Init();
    }

    //////////////////////////////////////////////////////////////
    void Init()
    {
        // InitTabBoard must run first, because each later Init step returns early when boardUI is
        // null. A failed board load therefore leaves the frame without any tabs.
        InitTabBoard();
        InitTabBiaoTi();
        InitTabMember();
        InitTabApply();
        InitTabGather();

        SSlide_s.Init(gameObject);
    }

    void InitTabBoard()
    {
        GameObject boardUIres = M3CC_LABEL.LoadUI("board/M3BoardTab3");
        if (boardUIres == null)
        {
            return;
        }

        GameObject board = NGUITools.AddChild(gameObject, boardUIres);
        board.name = "M3BoardTab3";
        boardUI = board.GetComponent<M3UIBoard>();
        // Each of the three toggles plays a sound on change. The tab handlers are appended later
        // by the InitTab* methods.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();

        // The flags and maps are cleared before the slide-out starts, so reopening the window
        // always requests fresh data. Touch protection stays on during the slide and is released
        // by the first finished callback, before DismissPanel runs.
        FrameOnDismissed();

        SetOnFirstUpdateFalse();
        M3GameTe.TouchProtect(true);
        SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SSlide_s.AddOnFinished(DismissPanel, true);
        M3UI2DFrame.FrameSlideOut(SSlide_s);
    }

    private void OnDestroy()
    {
        mTabApply = null;
        mTabMember = null;
        mTabGather = null;
        boardUI = null;
        SetOnFirstUpdateFalse();
    }

    /// <summary>
    /// The maps are cleared through whatever object each HordeData field currently references. The
    /// acks replace these fields by assignment, so this empties the most recently received pages.
    /// </summary>
    public static void SetOnFirstUpdateFalse()
    {
        hadFirstUpdateApply = false;
        hadFirstUpdateMember = false;
        hadFirstUpdateGather = false;
        HordeData.s_GongXianMap.Clear();
        HordeData.s_HordeManMap.Clear();
        HordeData.s_HordeReqMap.Clear();
    }

    /// <summary>
    /// Resets only the member tab, leaving the apply and gather caches and flags intact.
    /// </summary>
    public static void SetOnFirstMemberUpdateFalse()
    {
        hadFirstUpdateMember = false;
        HordeData.s_HordeManMap.Clear();
    }

    public void BindIsLeader()
    {
        if (boardUI == null)
        {
            return;
        }

        // The apply toggle gets true when the player's name matches the leader name or when myJob
        // equals 2. For example, a non-leader with job 2 still gets true.
        bool isLeader = ChaID.isSelf(HordeAnnounce.szLeaderName);
        var isElder = (HordeAnnounce.myJob == 2);
        M3CC_LABEL.SetCheckBoxInst(boardUI.tabCheck3, isLeader || isElder);
    }

    public void Build()
    {
        // When the member tab is already showing, its handler is called directly to rebuild it.
        // Otherwise, activating tabCheck1 goes through its onToggle delegates, which include
        // M3UI_onTabCheck1Handler.
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            M3UI_onTabCheck1Handler();
        }
        else
        {
            boardUI.tabCheck1.Activate();
        }
    }


    void InitTabBiaoTi()
    {
        if (boardUI == null)
        {
            return;
        }

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        boardUI.biaoTi.text = mb.GetLangByTag("alliance_scene_member_list");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTiTab1.text = mb.GetLangByTag("alliance_scene_alliance_member_title");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTiTab2.text = mb.GetLangByTag("donateBorderTitle");

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTiTab3.text = mb.GetLangByTag("alliance_scene_alliance_request_title");
    }

    //////////////////////////////////////////////////////////////

    void InitTabMember()
    {
        if (boardUI == null)
        {
            return;
        }

        GameObject obj = M3CC_LABEL.LoadUI("M3HordeMember");
        GameObject tabMember = NGUITools.AddChild(gameObject, obj);
        tabMember.name = "M3HordeMember";
        // The toggle's target is the tab object. The handlers test whether this target is active
        // to tell a toggle-on from a toggle-off.
        boardUI.tabCheck1.target = tabMember;
        mTabMember = tabMember.GetComponent<M3HordeMember>();

        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
        mTabMember.Init();
        // The tab is initialised while active, then hidden, so that only the selected tab's target
        // is shown.
        NGUITools.SetActive(tabMember, false);
    }

    //////////////////////////////////////////////////////////////

    void InitTabApply()
    {
        if (boardUI == null)
        {
            return;
        }

        GameObject applyRes = M3CC_LABEL.LoadUI("M3HordeApply");
        GameObject tabApply = NGUITools.AddChild(gameObject, applyRes);
        tabApply.name = "M3HordeApply";
        // The apply tab is driven by tabCheck3, and the gather tab by tabCheck2 further down.
        boardUI.tabCheck3.target = tabApply;
        mTabApply = tabApply.GetComponent<M3HordeApply>();

        EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);
        mTabApply.Init();
        NGUITools.SetActive(tabApply, false);
    }

    void M3UI_onTabCheck1Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            if (!hadFirstUpdateMember)
            {
                // On first show, the fader alpha is set to 0 and the paging label is blanked until
                // the ack arrives and LightFader fades the tab in.
                mTabMember.UpdateFader(0.0f);
                M3UI_GetHordeMember_Init();
            }
            else
            {
                // On later shows, the tab is rebuilt from the page already stored in
                // HordeData.s_HordeManMap, with no request sent.
                mTabMember.Build();
                mTabMember.LightFader();
            }
        }
    }

    void M3UI_onTabCheck3Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck3.target))
        {
            if (!hadFirstUpdateApply)
            {
                mTabApply.UpdateToFader();
                M3UI_GetHordeApply_Init();
            }
            else
            {
                mTabApply.Build();
                mTabApply.LightFader();
            }
        }
    }

    void M3UI_GetHordeMember_Init()
    {
        // The gather tab and member paging also register their own ack through SetOnGetHordeRst
        // just before requesting. The arguments ask for page index 0, with 10 matching the row cap
        // in M3HordeMember.Build.
        HordeData.SetOnGetHordeRst(M3UI_onAckGetHordeMemberRst);
        HordeData.ReqGetHordeMan(0, 10);
    }

    void M3UI_onAckGetHordeMemberRst()
    {
        if (boardUI == null)
        {
            return;
        }
        // The fetched page is moved rather than copied. Nulling GotmanMap_per_page leaves the page
        // held only by s_HordeManMap.
        HordeData.s_HordeManMap = HordeData.GotmanMap_per_page;
        HordeData.HordeManPageMaxNum = HordeData.GotmanMapPageMaxNum;
        HordeData.GotmanMap_per_page = null;

        // If the user has left the tab before the ack arrives, the data is still stored. However,
        // the flag stays false, so the next toggle requests the page again.
        if (NGUITools.GetActive(boardUI.tabCheck1.target))
        {
            hadFirstUpdateMember = true;
            mTabMember.Set1stPage();
            mTabMember.Build();
            mTabMember.LightFader();
        }
    }

    void M3UI_GetHordeApply_Init()
    {
        HordeData.SetOnGetHordeRst(M3UI_onAckGetHordeApplyRst);
        HordeData.ReqGetHordeApply(0, 10);
    }

    void M3UI_onAckGetHordeApplyRst()
    {
        // Unlike the member and gather acks, no page is moved between HordeData fields here. The
        // tab is only marked loaded and rebuilt.
        if (NGUITools.GetActive(boardUI.tabCheck3.target))
        {
            hadFirstUpdateApply = true;
            mTabApply.Set1stPage();
            mTabApply.Build();
            mTabApply.LightFader();
        }
    }

    //////////////////////////////////////////////////////////////////////
    public static bool GotChecked_apply()
    {
        // Returns true only when the frame exists, is not behind another frame, and the apply tab
        // object is active.
        M3HordeMan man = M3UI2DParent.Find<M3HordeMan>();
        if (man == null || man.DepthInBackground)
        {
            return false;
        }

        if (mTabApply == null)
        {
            return false;
        }

        return NGUITools.GetActive(mTabApply.gameObject);
    }

    public static bool GotChecked_man()
    {
        M3HordeMan man = M3UI2DParent.Find<M3HordeMan>();
        if (man == null || man.DepthInBackground)
        {
            return false;
        }

        if (mTabMember == null)
        {
            return false;
        }

        return NGUITools.GetActive(mTabMember.gameObject);
    }

    public static void StatsUpdateApplyList_now()
    {
        // New apply data is shown at once if the tab is visible. Otherwise, the cleared flag makes
        // the next toggle fetch it.
        if (GotChecked_apply())
        {
            mTabApply.Build();
        }
        else
        {
            hadFirstUpdateApply = false;
        }
    }

    public static void StatsApplyMaxPageNum_now()
    {
        if (GotChecked_apply())
        {
            // The flag is cleared even while the tab is visible, so the next toggle re-fetches
            // page 0. Meanwhile, the visible tab only adjusts its page count.
            hadFirstUpdateApply = false;
            mTabApply.SetMaxNumPage();
        }
        else
        {
            hadFirstUpdateApply = false;
        }
    }

    public static void StatsApplyList_DOGotPag_now()
    {
        if (GotChecked_apply())
        {
            // With fewer than 2 pages (0 or 1), a rebuild is enough. Otherwise, the tab chooses
            // between paging back, re-fetching, or rebuilding, as in
            // M3HordeMember.M3UI_DOGotPag_ID_set.
            if (HordeData.HordeReqPageMaxNum < 2)
            {
                mTabApply.Build();
            }
            else
            {
                mTabApply.M3UI_DOGotPag_ID_set();
            }
        }
        else
        {
            hadFirstUpdateApply = false;
        }
    }

    /// <summary>
    /// Returns -1 when the member tab is not showing, after marking it for reload, and 0 after
    /// rebuilding it.
    /// </summary>
    public static int StatsUpdateMemberList_now()
    {
        if (!GotChecked_man())
        {
            hadFirstUpdateMember = false;
            return -1;
        }

        mTabMember.Build();

        return 0;
    }

    public static int StatsMemberMaxPageNum_now()
    {
        if (!GotChecked_man())
        {
            hadFirstUpdateMember = false;
            return -1;
        }

        hadFirstUpdateMember = false;
        mTabMember.SetMaxNumPage();

        return 0;
    }

    public static int StatsMemberList_Pag1st_now()
    {
        if (!GotChecked_man())
        {
            hadFirstUpdateMember = false;
            return -1;
        }

        // Moves paging to the first page, then requests that page through the tab's paging
        // callback.
        mTabMember.Set1stPage();
        mTabMember.M3UI_DOGot1stPage();
        return 0;
    }

    public static int StatsMemberList_DOGotPag_now()
    {
        if (!GotChecked_man())
        {
            hadFirstUpdateMember = false;
            return -1;
        }

        if (HordeData.HordeManPageMaxNum < 2)
        {
            mTabMember.Build();
        }
        else
        {
            mTabMember.M3UI_DOGotPag_ID_set();
        }

        return 0;
    }

    public static void StatsHordeApplyOperateRst(ulong qwID1)
    {
        if (!GotChecked_apply())
        {
            hadFirstUpdateApply = false;
            return;
        }

        // The ID is handed to the apply tab unchanged.
        mTabApply.DOHordeApplyOperateRst(qwID1);
    }

    public static void StatsUpdateHordeMan_now()
    {
        M3HordeMan man = M3UI2DParent.Find<M3HordeMan>();
        if (man == null || man.DepthInBackground)
        {
            return;
        }

        // The apply toggle's state is re-evaluated before Build shows or refreshes the member tab.
        man.BindIsLeader();
        man.Build();
    }

    //////////////////////////////////////////////////////////////////////
    public static void SetOnFirstDondatedUpdateFalse()
    {
        // Resets only the gather tab and its map, leaving the member and apply caches untouched.
        hadFirstUpdateGather = false;
        HordeData.s_GongXianMap.Clear();
    }

    void InitTabGather()
    {
        if (boardUI == null)
        {
            return;
        }

        var tabGatherRes = M3CC_LABEL.LoadUI("M3TabGather");
        var tabGatherGo = NGUITools.AddChild(gameObject, tabGatherRes);
        tabGatherGo.name = "M3TabGather";
        boardUI.tabCheck2.target = tabGatherGo;
        mTabGather = GCBetter.X_GetComponent<M3TabGather>(tabGatherGo);

        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
        mTabGather.Init();
        NGUITools.SetActive(tabGatherGo, false);
    }

    void M3UI_onTabCheck2Handler()
    {
        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
            if (!hadFirstUpdateGather)
            {
                mTabGather.UpdateFader(0.0f);
                GetHordeGather_Init();
            }
            else
            {
                mTabGather.Build();
                mTabGather.LightFader();
            }
        }
    }

    void GetHordeGather_Init()
    {
        HordeData.SetOnGetHordeRst(M3UI_onAckGetHordeGatherRst);
        // The gather tab uses the same request and the same GotmanMap_per_page result fields as
        // the member tab. Its ack stores the page in s_GongXianMap instead.
        HordeData.ReqGetHordeMan(0, 10);
    }

    void M3UI_onAckGetHordeGatherRst()
    {
        // Moves the received page and page count into the gather fields, and nulls the shared
        // result field as the member ack does.
        HordeData.s_GongXianMap = HordeData.GotmanMap_per_page;
        HordeData.GongXianPageMaxNum = HordeData.GotmanMapPageMaxNum;
        HordeData.GotmanMap_per_page = null;

        if (NGUITools.GetActive(boardUI.tabCheck2.target))
        {
            hadFirstUpdateGather = true;
            mTabGather.Set1stPage();
            mTabGather.Build();
            mTabGather.LightFader();
        }
    }

    public static void StatsUpdateDonated_now()
    {
        if (!GotChecked_gongxian())
        {
            hadFirstUpdateGather = false;
            return;
        }

        mTabGather.Build();
    }

    public static void StatsDondatedMaxPageNum_now()
    {
        if (!GotChecked_gongxian())
        {
            hadFirstUpdateGather = false;
            return;
        }

        // As with the member tab, the flag is cleared even when visible, so the next toggle
        // re-fetches from page 0.
        hadFirstUpdateGather = false;
        mTabGather.SetMaxNumPage();
    }

    public static void StatsDonated_Pag1st_now()
    {
        if (!GotChecked_gongxian())
        {
            hadFirstUpdateGather = false;
            return;
        }

        mTabGather.Set1stPage();
        mTabGather.M3UI_DOGot1stPage();
    }

    public static bool GotChecked_gongxian()
    {
        M3HordeMan man = M3UI2DParent.Find<M3HordeMan>();
        if (man == null || man.DepthInBackground)
        {
            return false;
        }

        if (mTabGather == null)
        {
            return false;
        }

        return NGUITools.GetActive(mTabGather.gameObject);
    }

    public static void StatsDonated_DOGotPag_now()
    {
        if (!GotChecked_gongxian())
        {
            hadFirstUpdateGather = false;
            return;
        }

        // A count below 2 means at most one page exists, so the tab is rebuilt instead of being
        // paged.
        if (HordeData.GongXianPageMaxNum < 2)
        {
            mTabGather.Build();
        }
        else
        {
            mTabGather.M3UI_DOGotPag_ID_set();
        }
    }
}
