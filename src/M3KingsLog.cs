/*
 * Runs the panel listing past kingdom rulers in a recycled scroll view of KingsLogItem rows. Awake
 * builds the board, the title, the icon atlas and the scroll rows. ToBuild then either uses log
 * entries already held by KingsData or requests the first page of ten and builds when the result
 * arrives. ToBuildOnGetLog copies the log into the id list, shows a prompt when the list is empty,
 * and either resizes the scroll list or refreshes each row in place. Closing or destroying the
 * panel clears the cached log, so the next opening fetches it again.
 */
using UnityEngine;

public class M3KingsLog : M3UI2DFrame
{
    #region Inspector

    public GameObject TopSticker;
    public UILabel kingsPrompt;

    public M3SV_cr TeSV;

    #endregion

    #region Tpl-1 Main UI

    M3UIBoard boardUI;

    #endregion

    #region Tpl-2 Main Building Block

    private M3UIRollObjects TabRoll;

    private IconAtlasList STabAtlas;

    #endregion

    #region Main Body

    void Awake()
    {
        Init();
    }

    void Init()
    {
        InitTabBoard();
        InitTabBiaoTi();

        // Must run before InitTabItem, because each row passes the atlas to its signet during
        // Init.
        InitSTabAtlas();

        TeSV.Init(58);

        TabRoll = TeSV.root.GetComponent<M3UIRollObjects>();
        TabRoll.Init();

        InitTabItem();

        #region Slide 和氏璧

        SSlide_s.Init(gameObject);

        #endregion
    }

    void OnDestroy()
    {
        KingsData.s_KingsLogMap.Clear();
    }

    #region [Full-Body/NeedSame]

    private void InitTabBoard()
    {
        GameObject kPrefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (kPrefab == null) return;

        GameObject kInst = NGUITools.AddChild(gameObject, kPrefab);
        kInst.name = "M3UIBoard";
        boardUI = kInst.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    private void InitSTabAtlas()
    {
        GameObject kPrefab = M3CC_LABEL.LoadUI("Icon/KingsLogIconAtlas");
        if (kPrefab == null) return;

        GameObject kInst = NGUITools.AddChild(gameObject, kPrefab);
        kInst.name = "IconAtlas";
        STabAtlas = kInst.GetComponent<IconAtlasList>();
    }

    private void InitTabItem()
    {
        ScrollSurface[] stsInst = TabRoll.GetTab();
        #region struct1Loop
        // Every surface must be a KingsLogItem, or the cast in this foreach throws.
        foreach (KingsLogItem inst in stsInst)
        {
            inst.BindAtlas(STabAtlas);
            inst.Init();
        }
        #endregion
    }

    private void InitTabBiaoTi()
    {
        if (boardUI == null)
        {
            return;
        }
        boardUI.biaoTi.text = mb.GetLangByTag("kingdom_past_list");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

        kingsPrompt.text = mb.GetLangByTag("kings_nolog_tip_3");
        M3CC_LABEL.SetTeLabelScale(kingsPrompt, M3CC_LABEL.FONT_HEAD_002);
        M3CC_LABEL.SetTeLabelInst(kingsPrompt, false);
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        FrameOnDismissed();

        KingsData.IDs_kings_log.Clear();
        KingsData.s_KingsLogMap.Clear();

        M3GameTe.TouchProtect(true);
        SSlide_s.SetOnFinished(DismissPanel, true);
        SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3UI2DFrame.FrameSlideOut(SSlide_s);
    }
    #endregion

    #endregion

    public void ToBuild()
    {
        // An empty map means nothing has been fetched yet. The top bar stays hidden until
        // ToBuildOnGetLog decides what to show from the result.
        if (KingsData.s_KingsLogMap.Count < 1)
        {
            M3CC_LABEL.SetButtonIcon(TopSticker, false);
            KingsData.SetOnGetKingsLogRst(ToBuildOnGetLog);
            KingsData.ReqGetKingLog(10, 0);
        }
        else
        {
            ToBuildOnGetLog();
        }
    }

    private void ToBuildOnGetLog()
    {
        KingsData.CopyKingsLogToList();

        int sz = KingsData.IDs_kings_log.Count;
        bool bEmpty = sz<1;
        M3CC_LABEL.SetButtonIcon(TopSticker, !bEmpty);
        M3CC_LABEL.SetTeLabelInst(kingsPrompt, bEmpty);

        if(!bEmpty)
        {
            // When the count changed, the list is resized, and it is scrolled back to the start
            // when it holds at most ten rows. For example, a first page of 10 resets and resizes,
            // while a second result of 20 only resizes. When the count is unchanged, each row is
            // rebuilt through ToBuild_pub.
            if (sz != TabRoll.Capa)
            {
                if (sz <= 10)
                {
                    TabRoll.ResetPosition();
                }
                TabRoll.SetCapacity(sz);
            }
            else
            {
                ToBuild_Kings_log();
            }
        }
    }

    /// <summary>
    /// Callback for the show-more request in KingsLogItem; it is skipped when the panel is not open
    /// or sits behind another frame.
    /// </summary>
    public static void StatsUpdateKingsLog()
    {
        M3KingsLog inst = M3UI2DParent.Find<M3KingsLog>();
        if (inst == null || inst.DepthInBackground) return;

        inst.ToBuildOnGetLog();
    }

    private void ToBuild_Kings_log()
    {
        ScrollSurface[] stsInst = TabRoll.GetTab();
        #region struct1Loop
        foreach (KingsLogItem inst in stsInst)
        {
            inst.ToBuild_pub();
        }
        #endregion
    }

    #region Event Handler

    #endregion
}
