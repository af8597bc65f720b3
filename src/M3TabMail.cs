/*
 * Manages a scrolling list of mail items sized from M3CC_MAIL_LIST.IDs. Init or Init_arena sets up
 * the fader, the scroll view and the recycled item widgets, and hooks each item's click to the
 * mail or arena lookup handler. Build then resizes the recycled pool or rebuilds the visible items
 * in place. The static S_MailMap is cleared on each Build, and UpdateSetReaded_now uses it to
 * rebuild a single item by mail ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class M3TabMail : MonoBehaviour 
{
    //
    // Animation Fading
    //
    TabFader                SFader   = new TabFader();

    //
    // ScrollView
    //
    public M3SV_cr          TeSV;
    public M3UIRollObjects  TeRoll;

    /// <summary>
    /// Shared by all instances. Nothing in this class adds to it, so UpdateSetReaded_now only finds
    /// entries placed there elsewhere.
    /// </summary>
    public static Dictionary<ulong, M3MailItem> S_MailMap = new Dictionary<ulong, M3MailItem>(10);

    // Use this for initialization
    public void Init() 
    {
        //
        // AnimationFading Init
        //
        SFader.Init(gameObject);

        //
        // Scrollview Init
        //
        const int kf_clipRadius = 3;
        TeSV.Init(kf_clipRadius);

        TeRoll.Init();
        InitTabMailItem();

    }

    void InitTabMailItem()
    {
        var KArr = this.TeRoll.GetTab();
        int kMax = KArr.Length;
        // Every element from GetTab must be an M3MailItem; otherwise the as cast yields null and
        // the Init call fails.
        for (int k = 0; k < kMax; ++k)
        {
            GameObject go = KArr[k].gameObject;
            M3MailItem pItem = KArr[k] as M3MailItem;
            pItem.Init();

            UIEventListener.Get(go).onClick = M3UIMail.M3UI_onLookUpHandler;
        }
    }

    public void Init_arena()
    {
        //
        // AnimationFading Init
        //
        SFader.Init(gameObject);

        //
        // Scrollview Init
        //
        const int kf_clipRadius = 25;
        // Same setup as Init, but with a clip radius of 25 instead of 3, and clicks go to the
        // arena lookup handler.
        TeSV.Init(kf_clipRadius);

        TeRoll.Init();

        var KArr = this.TeRoll.GetTab();
        int kMax = KArr.Length;
        for (int k = 0; k < kMax; ++k)
        {
            GameObject go = KArr[k].gameObject;
            M3MailItem pItem = KArr[k] as M3MailItem;
            pItem.Init();

            UIEventListener.Get(go).onClick = M3ArenaWars.M3UI_onLookUpHandler;
        }
    }


    // Build That Tab Content First Time
    public void Build()
    {
        S_MailMap.Clear();

        // KVVPool count per page
        int cntView = (int)xd_gameware.GetCmndef(61, 100);
        int cntList = M3CC_MAIL_LIST.IDs.Count;
        // The pool is capped at the smaller of the per-page count and the list size; for example,
        // a per-page count of 20 with 7 mail IDs gives 7 widgets.
        int capa    = Mathf.Min(cntView, cntList);

        // So Remember Reset Container & WIDGET COUNT
        if (capa != this.TeRoll.Capa)
        {
            // When the capacity changes, the pool is resized instead of rebuilt, and pools of 10
            // or fewer also reset their position.
            if (capa <= 10)
                this.TeRoll.ResetPosition();

            this.TeRoll.SetCapacity(capa);
        }
        else 
        {
            // With an unchanged capacity the items are rebuilt in place, but only while this tab
            // is active.
            if (NGUITools.GetActive(base.gameObject))
            {
                this.ToBuild_mail();
            }
        }
    }

    public void WalkFader()
    {
        M3CC_LABEL.FadeTo ( ref this.SFader );
    }

    //
    // See M3UIMail.cs
    //
    public void UpdateFader(float alpha)
    {
        SFader.alpha = alpha;
    }

    void ToBuild_mail()
    {
        var KArr = this.TeRoll.GetTab();
        int kMax = KArr.Length;
        for (int k = 0; k < kMax; ++k)
        {
            M3MailItem pItem = KArr[k] as M3MailItem;
            pItem.ToBuild_now();
        }
    }

    public static void UpdateSetReaded_now(ulong qwID)
    {
        if (S_MailMap.ContainsKey(qwID))
        {
            M3MailItem pItem = S_MailMap[qwID];
            pItem.ToBuild_now();
        }
    }

    public void GUIDE_DOLookupMail_1st()
    {
        var KArr = this.TeRoll.GetTab();
        // Assumes the pool holds at least one item, since indexing an empty array throws.
        M3MailItem pItem = KArr[0] as M3MailItem;

        M3UIMail.M3UI_onLookUpHandler(pItem.gameObject);
    }
}
