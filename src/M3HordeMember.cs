/*
 * Shows one page of horde members in a roll list with paging. Init sets up the fader, the header
 * labels, the scroll view, the row items (each with a button that opens a job panel) and the
 * paging callback. A page change requests HordeData.ReqGetHordeMan with the page index from Pag.
 * The ack moves GotmanMap_per_page into s_HordeManMap, then Build copies the current page into the
 * static M3CC_HORDE.IDs_man and sizes the roll to at most 10 rows.
 */
using System;
using UnityEngine;

public class M3HordeMember : MonoBehaviour
{
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll;
    public TabPaging Pag;
    private TabFader SFader = new TabFader();
    public UILabel jobLabel;
    public UILabel nameLabel;
    public UILabel gradeLabel;
    public UILabel powerLabel;
    public UILabel onlineLabel;

    public void Init()
    {
        SFader.InitTk2dSprite(gameObject);
        InitTabBiaoTi();
        TeSV.Init(28);
        TeRoll.Init();
        InitTabItem();
        Pag.SetOnPaging(M3UI_onGetPaging_callback);
        Pag.Init();
    }

    void OnDestroy()
    {
        // IDs_man is a static list, so it is emptied when this tab is destroyed.
        M3CC_HORDE.IDs_man.Clear();
    }

    void InitTabItem()
    {
        ScrollSurface[] tabs = TeRoll.GetTab();
        int ie = tabs.Length;

        for (int i = 0; i < ie; ++i)
        {
            // Every roll tab is cast to M3MemberItem. Its button opens the job panel for that row.
            M3MemberItem ti = tabs[i] as M3MemberItem;
            ti.Bind(1);
            ti.Init();
            UIEventListener.Get(ti.Button).onClick = M3UI_onOperateHandler;
        }
    }

    void M3UI_onGetPaging_callback()
    {
        // The page index currently held by Pag becomes the first request argument, with 10 entries
        // per page.
        int idx = Pag.ID_set();
        HordeData.SetOnGetHordeRst(M3UI_onAckGetPagingRst);
        HordeData.ReqGetHordeMan(idx, 10);
    }

    void M3UI_onAckGetPagingRst()
    {
        HordeData.HordeManPageMaxNum = HordeData.GotmanMapPageMaxNum;
        // Only a non-empty page replaces the cache. An empty result keeps the previous page in
        // s_HordeManMap, while the page count is still updated before Build.
        int cap = HordeData.GotmanMap_per_page.Count;
        if (cap > 0)
        {
            HordeData.s_HordeManMap = HordeData.GotmanMap_per_page;
            HordeData.GotmanMap_per_page = null;
        }

        Build();
    }

    public void UpdateFader(float d1)
    {
        SFader.alpha = d1;
        Pag.pagingLabel.text = string.Empty;
    }

    void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(jobLabel, M3CC_LABEL.FONT_HEAD_007);
        jobLabel.text = mb.GetLangByTag("alliance_scene_member_duty");

        M3CC_LABEL.SetTeLabelScale(nameLabel, M3CC_LABEL.FONT_HEAD_007);
        nameLabel.text = mb.GetLangByTag("alliance_scene_member_list");

        M3CC_LABEL.SetTeLabelScale(gradeLabel, M3CC_LABEL.FONT_HEAD_007);
        gradeLabel.text = mb.GetLangByTag("alliance_scene_member_level");

        M3CC_LABEL.SetTeLabelScale(powerLabel, M3CC_LABEL.FONT_HEAD_007);
        powerLabel.text = mb.GetLangByTag("alliance_scene_member_power");

        M3CC_LABEL.SetTeLabelScale(onlineLabel, M3CC_LABEL.FONT_HEAD_007);
        onlineLabel.text = mb.GetLangByTag("alliance_scene_member_login");
    }

    //////////////////////////////////////////////////////////////

    public void Build()
    {
        Pag.Bind(HordeData.HordeManPageMaxNum);

        M3CC_HORDE.CopyHordeManToList(Pag.ID_set());

        // The row count is clamped to 0 through 10. For example, 14 IDs give 10 rows and 3 IDs
        // give 3 rows.
        int cap = Mathf.Max(0, M3CC_HORDE.IDs_man.Count);
        cap = Mathf.Min(10, cap);

        // When the row count is unchanged, the existing rows are refreshed in place, but only
        // while this tab is active.
        if (cap != TeRoll.Capa)
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(cap);
        }
        else
        {
            if (NGUITools.GetActive(gameObject))
                ToBuild_hordeman();
        }
    }

    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }

    public void Set1stPage()
    {
        Pag.SET_1st();
    }

    public void SetMaxNumPage()
    {
        // Acts only when the current page is the last one or beyond. For example, with 3 pages,
        // pMax1 is 2. On page 2 with 15 entries, f1 = 14/10 = 1, so Bind(4). With 10 entries, f1 =
        // 0, so Bind(3). With 0 entries, -1/10 truncates to 0.
        int pMax1 = Mathf.Max(0, (HordeData.HordeManPageMaxNum - 1));

        int d1 = Pag.ID_set();
        if (d1 < pMax1)
        {
            return;
        }

        int Lk2 = HordeData.s_HordeManMap.Count;
        int Lk3 = 10;
        int f1 = Mathf.Max(0, (Lk2 - 1) / Lk3);
        int pMax2 = HordeData.HordeManPageMaxNum + f1;
        Pag.Bind(pMax2);
    }

    void ToBuild_hordeman()
    {
        ScrollSurface[] tabs = TeRoll.GetTab();
        int ie = tabs.Length;

        for (int i = 0; i < ie; ++i)
        {
            M3MemberItem ti = tabs[i] as M3MemberItem;
            ti.ToBuild_now();
        }
    }

    static void M3UI_onOperateHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        // The row is found by walking up from the clicked button. Its gid is what the job panel is
        // built for.
        M3MemberItem tt = go.GetComponentInParent<M3MemberItem>();
        if (tt == null)
        {
            return;
        }

        M3HordeJob jobPanel = M3UI2DParent.GetOrCreateFrame<M3HordeJob>();
        if (jobPanel == null)
        {
            return;
        }

        // Touches stay blocked while the panel pops up. The first finished callback releases them,
        // before the fader and scaler callbacks run.
        M3GameTe.TouchProtect(true);
        jobPanel.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        jobPanel.AddOnFinished(jobPanel.M3UI_DOUpdateFader, true);
        jobPanel.AddOnFinished(jobPanel.M3UI_DOUpdateScaler, true);

        jobPanel.Build(1, tt.gid);
        jobPanel.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    public void M3UI_DOGotPag_ID_set()
    {
        int pMax1 = Mathf.Max(0, (HordeData.HordeManPageMaxNum - 1));

        int d1 = Pag.ID_set();
        // An empty map pages back. A page before the last re-fetches the current page. The last
        // page rebuilds from cache. For example, with 3 pages and page 1 showing, a fetch is sent.
        if (HordeData.s_HordeManMap.Count < 1)
        {
            Pag.M3UI_DOPrevPaging();
        }
        else if (d1 < pMax1)
        {
            Pag.M3UI_DOGetPaging();
        }
        else
        {
            Build();
        }
    }

    public void M3UI_DOGot1stPage()
    {
        Pag.M3UI_DOGetPaging();
    }
}
