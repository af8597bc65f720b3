using System.Collections.Generic;
using UnityEngine;


public class M3HordeApply : MonoBehaviour
{
    #region - Main data -
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll;
    public UILabel nameLabel, powerLabel;
    public GameObject Button;
    public UILabel dissLabel;
    public TabPaging Pag;
    #endregion

    #region - API -
    public void Init()
    {
        SFader.InitTk2dSprite(this.gameObject);

        InitTabBiaoTi();
        // Both this and TeRoll.Init must run before InitTabItem, which reads the tabs TeRoll
        // creates.
        TeSV.Init(29);
        TeRoll.Init();
        InitTabItem();
        Pag.SetOnPaging(M3UI_onGetPaging_callback);
        Pag.Init();

        UIEventListener.Get(Button).onClick = M3UI_onRefusedAll;
    }
    private void InitTabItem()
    {
        var tabs = TeRoll.GetTab();
        int iL = tabs.Length;
        for (int i = 0; i < iL; ++i)
        {
            M3InviteItem item = tabs[i] as M3InviteItem;
            // The value 2 is passed unchanged to each invite item.
            item.SetInviteType(2);
            item.Init();
            UIEventListener.Get(item.okButton).onClick = M3UI_onAgreeHandler;
            UIEventListener.Get(item.dissButton).onClick = M3UI_onRefusedHandler;
        }
    }
    void M3UI_onGetPaging_callback()
    {
        int setID = Pag.ID_set();
        HordeData.SetOnGetHordeRst(M3UI_onAckGetHordeApplyRst);
        // Requests up to 10 entries for the current page; 10 matches the cap used in Build and
        // SetMaxNumPage.
        HordeData.ReqGetHordeApply(setID, 10);
    }
    void M3UI_onAckGetHordeApplyRst()
    {
        Build();
    }
    #endregion

    #region - Imple the TeSV -
    private void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(nameLabel, M3CC_LABEL.FONT_HEAD_007);
        nameLabel.text = mb.GetLangByTag("alliance_application_list");

        M3CC_LABEL.SetTeLabelScale(powerLabel, M3CC_LABEL.FONT_HEAD_007);
        powerLabel.text = mb.GetLangByTag("alliance_scene_member_power");

        M3CC_LABEL.SetTeLabelScale(dissLabel, M3CC_LABEL.FONT_BUTTON);
        dissLabel.text = mb.GetLangByTag("alliance_refuse_all");
    }
    #endregion

    #region - Get should to build -
    public void UpdateToFader()
    {
        SFader.alpha = 0.0f;
        Pag.pagingLabel.text = string.Empty;
    }
    public void Set1stPage()
    {
        Pag.SET_1st();
    }
    public void Build()
    {
        Pag.Bind(HordeData.HordeReqPageMaxNum);

        M3CC_HORDE.CopyHordeReqToList();
        // Rows shown are clamped to 0..10, and the refuse-all button is enabled only when there is
        // at least one row.
        int iL = Mathf.Max(0, M3CC_HORDE.IDs_hordereq.Count);
        iL = Mathf.Min(10, iL);
        M3CC_LABEL.SetImageButtonInst(Button, iL > 0);

        // Changing capacity rebuilds the rows itself; only when the count is unchanged are
        // existing rows refreshed, and only while this object is active.
        if (iL != TeRoll.Capa)
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(iL);
        }
        else if (NGUITools.GetActive(this.gameObject))
        {
            ToBuild_apply();
        }

        // The button icon state follows whether the local player is the alliance leader.
        bool bRefused = ChaID.isSelf(HordeAnnounce.szLeaderName);
        M3CC_LABEL.SetButtonIcon(Button, bRefused);
    }
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }
    public void SetMaxNumPage()
    {
        // Only on the last page (or beyond) may the page count grow.
        int nLastPageIdxX = Mathf.Max(0, HordeData.HordeReqPageMaxNum - 1);
        int nCurPageIndex = Pag.ID_set();
        if (nCurPageIndex < nLastPageIdxX)
        {
            return;
        }

        int nEachCount = HordeData.s_HordeReqMap.Count;
        int nEachPage = 10;
        // Extra pages beyond the known maximum, e.g. 25 requests gives (25 - 1) / 10 = 2, 10 gives
        // 0.
        int iL = Mathf.Max(0, (nEachCount - 1) / nEachPage);

        int MAX_PAGE = HordeData.HordeReqPageMaxNum + iL;
        Pag.Bind(MAX_PAGE);
    }

    private void ToBuild_apply()
    {
        var tabs = TeRoll.GetTab();
        int iL = tabs.Length;
        for (int i = 0; i < iL; ++i)
        {
            M3InviteItem item = tabs[i] as M3InviteItem;
            item.ToBuild_now();
        }
    }
    #endregion

    #region - Reaction from UI -
    void M3UI_onAgreeHandler(UnityEngine.GameObject go)
    {
        var item = go.GetComponentInParent<M3InviteItem>();
        if (item == null) return;
        // Kept because the server reply callback has no item argument; it is static, so a second
        // click before the reply overwrites it.
        sSavedApplyItem = item.gid;

        HordeReqSCard hCard = M3CC_HORDE.GetHordeReq(item.gid);
        if (hCard == null) return;

        // Operation code 6 accepts the request; 16, used by the refuse paths, refuses it.
        int byOpBtn = 6;
        HordeData.SetOnHordeOperateRst(M3UI_onAckHordeOperateRst);
        HordeData.ReqOpHordeApply(byOpBtn, hCard.qwID1);
    }
    static int sSavedApplyItem = 0;
    void M3UI_onAckHordeOperateRst()
    {
        HordeReqSCard hCard = M3CC_HORDE.GetHordeReq(sSavedApplyItem);
        if (hCard == null) return;

        if (HordeData.s_HordeReqMap.ContainsKey(hCard.qwID1))
        {
            HordeData.s_HordeReqMap.Remove(hCard.qwID1);

            // When the last entry on this page is gone, steps back one page instead of reloading
            // an empty one.
            if (HordeData.s_HordeReqMap.Count == 0)
            {
                Pag.M3UI_DOPrevPaging();
            }
            else
            {
                Pag.M3UI_DOGetPaging();
            }
        }
    }
    public void DOHordeApplyOperateRst(ulong qwID1)
    {
        if (HordeData.s_HordeReqMap.ContainsKey(qwID1))
        {
            HordeData.s_HordeReqMap.Remove(qwID1);

            if (HordeData.s_HordeReqMap.Count == 0)
            {
                Pag.M3UI_DOPrevPaging();
            }
            else
            {
                Pag.M3UI_DOGetPaging();
            }
        }
    }
    void M3UI_onRefusedHandler(UnityEngine.GameObject go)
    {
        var item = go.GetComponentInParent<M3InviteItem>();
        if (item == null) return;
        sSavedApplyItem = item.gid;

        HordeReqSCard hCard = M3CC_HORDE.GetHordeReq(item.gid);
        if (hCard == null) return;

        int byOpBtn = 16;
        HordeData.SetOnHordeOperateRst(M3UI_onAckHordeOperateRst);
        HordeData.ReqOpHordeApply(byOpBtn, hCard.qwID1);
    }
    void M3UI_onRefusedAll(UnityEngine.GameObject go)
    {
        int byOpBoss = 16;
        HordeData.SetOnHordeOperateRst(M3UI_onAckRefusedAllRst);
        // An id of 0 with code 16 targets every pending request.
        HordeData.ReqOpHordeApply(byOpBoss, 0ul);
    }
    void M3UI_onAckRefusedAllRst()
    {
        HordeData.s_HordeReqMap.Clear();
        // Resets HordePageMaxNum, while Build binds paging from HordeReqPageMaxNum.
        HordeData.HordePageMaxNum = 1;
        Build();
    }

    public void M3UI_DOGotPag_ID_set()
    {
        int nLastPageIdx = Mathf.Max(0, HordeData.HordeReqPageMaxNum - 1);

        int nCurPageIndex = Pag.ID_set();
        // An empty page steps back, an earlier page reloads from the server, and only the last
        // page rebuilds from local data.
        if (HordeData.s_HordeReqMap.Count < 1)
        {
            Pag.M3UI_DOPrevPaging();
        }
        else if (nCurPageIndex < nLastPageIdx)
        {
            Pag.M3UI_DOGetPaging();
        }
        else
        {
            Build();
        }
    }
    #endregion

    #region - Misc -
    private TabFader SFader = new TabFader();
    #endregion
}
