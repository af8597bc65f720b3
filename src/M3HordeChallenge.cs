/*
 * Lays out the horde challenge slots, fills them from server data, and handles taps on them. Init
 * builds the icon table and turns each configured challenge position into a scaled local position,
 * then creates one M3EliteItem per position under TeSects. Until the first server reply, tracked
 * by the static hadFirstUpdateChallenge, Build hides the frame, turns the slots off and requests
 * the challenge data. UpdateChallenge_now then fills the slots, turns them on and fades the frame
 * in. A tapped slot either requests a reward for a beaten challenge or flashes and opens the scout
 * frame. The static s_BossItemMap links each SID to its slot, so the reward reply can refresh just
 * that slot.
 */
using System.Collections.Generic;
using UnityEngine;


public class M3HordeChallenge : M3UI2DFrame
{
    #region - Inherit Holder1 -
    public GameObject closeButton;
    #endregion

    #region - Holder2 -
    public GameObject TeSects;
    #endregion

    #region - Misc -
    /// <summary>
    /// Sized from sDefinitions. ToBuild_here indexes it by position in IDs_horde_boss, so that list
    /// must not be longer than this array.
    /// </summary>
    private M3EliteItem[] STab = new M3EliteItem[0];
    /// <summary>
    /// SID of the pending reward request. The ack handler takes no argument and reads it back from
    /// here, so only one request is tracked at a time.
    /// </summary>
    public static int SID_HordeGot = 0;
    /// <summary>
    /// Static, so it outlives the frame; it is cleared on destroy, on close and before each
    /// rebuild.
    /// </summary>
    private static Dictionary<int, M3EliteItem> s_BossItemMap = new Dictionary<int, M3EliteItem>(6);
    #endregion

    #region - Inherit Holder1 -
    private void Awake()
    {
        Init();
    }
    void OnDestroy()
    {
        s_BossItemMap.Clear();
    }
    #endregion

    #region - Init again -
    void Init()
    {
        M3UIChapter.InitIconAddr();
        InitFromAsset();
        M3CC_HORDE.CopyHordeBossToList();
        InitTabHordeBoss();

        SFader_s.InitTk2dSprite(this.gameObject);
        UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
    }
    /// <summary>
    /// One local position per challenge card, refilled on each Init.
    /// </summary>
    static Vector3[] sDefinitions = new Vector3[0];
    static void InitFromAsset()
    {
        List<mb_horde_challenge> aSCard = new List<mb_horde_challenge>();
        var m = mb_horde_sp.horde_challenge_map;
        // Position i comes from the i-th card in the dictionary's enumeration order.
        foreach (var eachId in m)
        {
            aSCard.Add(eachId.Value);
        }
        int iL = aSCard.Count;
        sDefinitions = new Vector3[iL];
        for (int i = 0; i < iL; ++i)
        {
            mb_horde_challenge card = aSCard[i];

            // Example: Pos (300, -150) becomes about (160, -80).
            float withFrameScale = 0.53333f;
            float x = ((float)card.Pos[0]) * withFrameScale;
            float y = ((float)card.Pos[1]) * withFrameScale;
            sDefinitions[i] = new Vector3(x, y, 0.0f);
        }
    }
    #endregion

    #region - Invoked when clicked closeButton -
    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3CC_CHECKPOINT.CHECKPOINT_STShip_Clear();
        s_BossItemMap.Clear();
        M3GameTe.TouchProtect(true);
        // DismissPanel is queued first and the touch-protection release is appended after it; both
        // run when the fade-out completes.
        SFader_s.SetOnFinished(DismissPanel, true);
        SFader_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    #endregion

    #region - Create the TabElite -
    private void InitTabHordeBoss()
    {
        GameObject pRes = M3CC_LABEL.LoadUI("preload/M3EliteItem");
        int iL = sDefinitions.Length;
        STab = new M3EliteItem[iL];
        for (int i = 0; i < iL; ++i)
        {
            GameObject AddGo = NGUITools.AddChild(TeSects, pRes);
            // For example, i = 7 names the object "Elite-007".
            AddGo.name = "Elite-" + i.ToString("D3");
            Transform tr = AddGo.transform;
            tr.localPosition = sDefinitions[i];
            M3EliteItem item = GCBetter.X_GetComponent<M3EliteItem>(AddGo);
            // Init hides the slot's sprites and HP bar until ToBuild gives it a SID.
            item.Init();
            STab[i] = item;
            UIEventListener.Get(AddGo).onClick = M3UI_onOpenEliteGUI;
        }
    }
    #endregion

    #region - Update if respond from server -
    public void Build()
    {
        if (!hadFirstUpdateChallenge)
        {
            // Alpha 0 keeps the frame invisible and slots are switched off until
            // UpdateChallenge_now handles the server reply.
            SFader_s.alpha = 0.0f;
            ToBuild_clickon(false);
            HordeData.ReqOpHordeGetChallenge(HordeAnnounce.qwHordeID1);
        }
        else
        {
            ToBuild_here();
        }
        M3CC_CHECKPOINT.CHECKPOINT_STShip_Clear();
    }
    public void M3UI_DOUpdateFader()
    {
        // Before the first reply, UpdateChallenge_now is left to do the fade-in.
        if (!hadFirstUpdateChallenge) return;
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    void M3UI_onOpenEliteGUI(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        M3EliteItem item = GCBetter.X_GetComponent<M3EliteItem>(go);
        if (item == null)
        {
            return;
        }

        //以下是二个会消耗徽章的处理分支

        var mapS = HordeChallengeSCard.s_IsGoneMap;
        // Only slots in s_IsGoneMap are reward boxes: 1 means already collected, and any other
        // value must also pass the contribution check. Slots without an entry open the scout
        // frame.
        if (mapS.ContainsKey(item.SID))
        {
            int IsGone = HordeChallengeSCard.s_IsGoneMap[item.SID];
            if (1 == IsGone)
            {
                //获得过爆米花了
                string strError = mb.GetLangByTag("has been got award");
                M3UIAck.GO_ack(strError, null);
                return;
            }

            var horde_challenge = mb_horde_sp.horde_challenge_map;
            if (horde_challenge.ContainsKey(item.SID))
            {
                mb_horde_challenge card = horde_challenge[item.SID];
                if (HordeAnnounce.MyGongXianZhi < card.gongxiandu)
                {
                    string strError = mb.GetLangByTag("alliance_gongxiandu_limit");
                    // The message is formatted with the required contribution amount.
                    strError = string.Format(strError, card.gongxiandu);
                    M3UIAck.GO_ack(strError, null);
                    return;
                }
            }

            //未击破及获得爆米花的处理
            if (0 == IsGone)
            {
                //发送服务器,走消耗对帐
                SID_HordeGot = item.SID;
                // The handler is registered before the request is sent, so the reply is routed to
                // M3UI_onAckHordeGotRst.
                HordeData.SetOnHordeOperateRst(M3UI_onAckHordeGotRst);
                HordeData.ReqOpHordeGot(item.SID);
            }
        }
        else
        {
            item.M3UI_DOFlashOkFader();
        }
    }
    void M3UI_onAckHordeGotRst()
    {
        int nSID = SID_HordeGot;
        var map = mb_horde_sp.horde_challenge_map;
        if (map.ContainsKey(nSID))
        {
            mb_horde_challenge card = map[nSID];
            int iUID = M3CC_UID.ITEM_MADAL;      //获得徽章
            if (mb.item_app_map.ContainsKey(iUID))
            {
                // Updates the medal count by card.giveMedal, then shows the award popup with an
                // (item ID, amount) pair and no extra values.
                PropData.SetPropCount_deduct(iUID, card.giveMedal, false);

                string str = mb.GetLangByTag("alliance_challenge_get_award");
                int[] AiSN = new int[2] { M3CC_UID.ITEM_MADAL, card.giveMedal };
                int[] aDPS = new int[0];
                M3GotxxIntro.g_rept_x2(str, ref AiSN, ref aDPS);
            }
            // Set even when the medal item is not in the item table. The refreshed slot then shows
            // the open box, and later taps get the already-collected message.
            HordeChallengeSCard.s_IsGoneMap[nSID] = 1;
            UpdateHordeBoss_now(nSID);
        }
    }
    #endregion

    #region - ToBuild -
    private void ToBuild_here()
    {
        // Cleared first because Add throws on an existing key; a duplicate SID in IDs_horde_boss
        // would still throw.
        s_BossItemMap.Clear();

        int iL = M3CC_HORDE.IDs_horde_boss.Count;
        for (int i = 0; i < iL; ++i)
        {
            M3EliteItem item = STab[i];
            item.SID = M3CC_HORDE.IDs_horde_boss[i];
            item.ToBuild();
            M3CC_LABEL.SetTeColInst(item.gameObject, true);
            s_BossItemMap.Add(item.SID, item);
        }
    }
    /// <summary>
    /// Applies SetTeColInst to every slot: false before the first reply and true after it.
    /// </summary>
    private void ToBuild_clickon(bool b)
    {
        int iC = STab.Length;
        for (int i = 0; i < iC; ++i)
        {
            M3EliteItem item = STab[i];
            M3CC_LABEL.SetTeColInst(item.gameObject, b);
        }
    }
    /// <summary>
    /// Static so that data handlers can call it; it does nothing when the frame is closed or the
    /// SID has no slot.
    /// </summary>
    public static void UpdateHordeBoss_now(int SID)
    {
        M3HordeChallenge frame = M3UI2DParent.Find<M3HordeChallenge>();
        if (frame == null)
        {
            return;
        }

        Dictionary<int, M3EliteItem> m = s_BossItemMap;
        if (m.ContainsKey(SID))
        {
            M3EliteItem item = m[SID];
            item.ToBuild();
        }
    }
    public static void UpdateChallenge_now()
    {
        M3HordeChallenge frame = M3UI2DParent.Find<M3HordeChallenge>();
        if (frame == null)
        {
            return;
        }
        frame.ToBuild_here();

        if (!hadFirstUpdateChallenge)
        {
            frame.ToBuild_clickon(true);
            hadFirstUpdateChallenge = true;

            // Fades in only if the fader is still at 0, so an already visible frame is not faded
            // again.
            if (frame.SFader_s.value == 0)
            {
                M3CC_LABEL.ForceFadeTo(ref frame.SFader_s);
            }
        }
    }
    /// <summary>
    /// Static, so it outlives the frame. Both resets below make the next Build request the data
    /// again.
    /// </summary>
    private static bool hadFirstUpdateChallenge = false;
    public static void SetOnFirstGotFalse()
    {
        hadFirstUpdateChallenge = false;
    }
    public static void ReConnDailyStateFalse()
    {
        hadFirstUpdateChallenge = false;
        M3HordeChallenge frame = M3UI2DParent.Find<M3HordeChallenge>();
        if (frame == null)
        {
            return;
        }

        // Read before DismissFrame removes the frame. M3UIDefended is closed only when the
        // challenge frame was not in the background.
        bool bDepthInBackground = !frame.DepthInBackground;  //保存当前的景深，退出后重新弹出异民来袭界面时才能维持
        M3UI2DParent.DismissFrame<M3HordeChallenge>();
        M3UI2DParent.DismissFrame<M3UIScoutElite>();
        if (bDepthInBackground)
        {
            M3UI2DParent.DismissFrame<M3UIDefended>();
        }
    }
    #endregion
}
