/*
 * Shows the horde gift list in a rolling scroll view. Init loads the gift icon atlas and the title
 * board with its close button, then starts the scroll view and roll and hands the atlas to each
 * gift row. Build copies the gift data and resizes the roll when the count changes; otherwise it
 * rebuilds every row at once. Indexes maps gift IDs to rows, so StatsHordeGiftUpdateOnSCard can
 * refresh a single row. The static hadFirstUpdateGiftGot flag is only set and reset from outside.
 */
using System.Collections.Generic;
using UnityEngine;


public class M3HordeGift : M3UI2DFrame
{
    #region - Main data -
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll;
    private M3UIBoard boardUI;
    private IconAtlasList STabAtlas;
    public UILabel helpDesc;
    /// <summary>
    /// Created at the end of Init and filled only by ToBuild_hordegift.
    /// </summary>
    private Dictionary<int, M3HordeGiftItem> Indexes;
    #endregion

    #region - Misc -
    private static bool hadFirstUpdateGiftGot = false;
    public static bool CheckFirstGiftGot()
    {
        return hadFirstUpdateGiftGot;
    }
    #endregion

    #region - Init -
    void Awake()
    {
        Init();
    }
    private void Init()
    {
        // The atlas is loaded before InitTabItem passes it to each row; if the resource is
        // missing, the rows get null.
        InitTabAtlas();
        InitTabBoard();
        TeSV.Init(56);
        TeRoll.Init();
        InitTabItem();

        SFader_s.Init(this.gameObject);
        Indexes = new Dictionary<int, M3HordeGiftItem>();
    }
    private void InitTabBoard()
    {
        GameObject pRes = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (pRes == null)
        {
            return;
        }

        GameObject goPanel = NGUITools.AddChild(this.gameObject, pRes);
        goPanel.name = "M3BoardTab";

        boardUI = GCBetter.X_GetComponent<M3UIBoard>(goPanel);

        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        boardUI.biaoTi.text = mb.GetLangByTag("alliance_scene_gift");

        helpDesc.text = mb.GetLangByTag("alliance_scene_gift_tip1");
        M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_DESC_LOC);
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }
    private void InitTabItem()
    {
        var tabs = TeRoll.GetTab();
        int iL = tabs.Length;
        for (int i = 0; i < iL; ++i)
        {
            M3HordeGiftItem item = tabs[i] as M3HordeGiftItem;
            item.SetSAtlas(STabAtlas);
            item.Init();
        }
    }

    private void InitTabAtlas()
    {
        GameObject pRes = M3CC_LABEL.LoadUI("Icon/AlliesGiftAtlas");
        if (pRes == null)
        {
            return;
        }

        GameObject goPanel = NGUITools.AddChild(this.gameObject, pRes);
        STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(goPanel);
    }
    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        // FrameOnDismissed runs at once; releasing touch protection and then DismissPanel wait for
        // the fade-out.
        FrameOnDismissed();
        M3GameTe.TouchProtect(true);
        SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SFader_s.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    #endregion

    #region - To build -
    public void Build()
    {
        HordeGiftData.CopyHordeGiftToList();
        // Max clamps a negative count to 0.
        int iL = Mathf.Max(0, HordeGiftData.GetMAX());
        // Only the unchanged-capacity branch rebuilds the rows and Indexes here.
        if (iL != TeRoll.Capa)
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(iL);
        }
        else
        {
            ToBuild_hordegift();
        }
    }
    private void ToBuild_hordegift()
    {
        Indexes.Clear();
        var tabs = TeRoll.GetTab();
        int iL = tabs.Length;
        for (int i = 0; i < iL; ++i)
        {
            M3HordeGiftItem item = tabs[i] as M3HordeGiftItem;
            // ToBuild_now returns 0 for a row with no gift. The first row seen for an ID keeps the
            // entry, so duplicates and extra zeros are skipped.
            int nGiftID = item.ToBuild_now();
            if (!Indexes.ContainsKey(nGiftID))
            {
                Indexes.Add(nGiftID, item);
            }
        }
    }
    public static void StatsHordeGiftUpdateOnSCard(int nGiftID)
    {
        M3HordeGift panel = M3UI2DParent.Find<M3HordeGift>();
        // A missing panel or one in the background ignores the update.
        if (panel == null || panel.DepthInBackground)
        {
            return;
        }
        
        // An unknown ID triggers a full rebuild of rows and Indexes; a known one refreshes only
        // its row.
        if (!panel.Indexes.ContainsKey(nGiftID))
        {
            panel.ToBuild_hordegift();
        }
        else
        {
            M3HordeGiftItem item = panel.Indexes[nGiftID];
            item.ToBuild_now();
        }
    }
    public static void SetOnFirstUpdateFalse()
    {
        hadFirstUpdateGiftGot = false;
    }
    public static void SetOnHordeGiftGotTrue()
    {
        hadFirstUpdateGiftGot = true;
    }
    #endregion
}
