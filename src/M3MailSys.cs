/*
 * Shows one mail in detail in a panel with buttons for write, claim, delete and copy. Awake builds
 * the board frame, the heading texts, the reward list and the scroll view, then wires the buttons.
 * Build stores the mail id in SavedMailID. Every handler looks the card up again in
 * MailData.s_MailMap, so the handlers do nothing once the mail is gone. Delete and claim both use
 * the shared MailData.onAckOpMailRst slot, which they set just before their request. The static
 * GUIDE_ methods find the open panel so a guide can press its buttons or read their positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class M3MailSys : M3UI2DFrame
{
    public M3SV_cr TeSV;

    public UILabel SendLabel;
    public UILabel TitleLabel;
    public UILabel TimeLabel;
    public UILabel AwardLabel;
    public UILabel MailDesc;

    public UILabel biaoTiSend;
    public UILabel biaoTiTitle;
    public UILabel biaoTiReward;

    //--------------<Reward Part>
    //Loot 描述
    public Transform partReward;
    public RewardGotList GotReward;
    public TabSticker GotButtonRightSticker;
    public GameObject GotButton;
    //--------------</Reward Part>

    public GameObject delButton;
    public GameObject writeButton;
    public GameObject copyButton;

    void Awake()
    {
        Init();
    }

    private M3UIBoard boardUI;
    /// <summary>
    /// InitTabBoard must run before InitTabBiaoTi, because the latter returns early while boardUI
    /// is null. In that case every heading and button label is skipped.
    /// </summary>
    private void Init()
    {
        InitTabBoard();
        InitTabBiaoTi();

        GotReward.InitTabAtlas();
        GotReward.Init();

        TeSV.Init(26);
        mScroll = TeSV.root.GetComponent<M3UIScrollObjects>();
        mScroll.Init();

        UIEventListener.Get(writeButton).onClick = M3UI_onWriteHandler;
        UIEventListener.Get(GotButton).onClick = M3UI_onGetAwardHandler;
        UIEventListener.Get(delButton).onClick = M3UI_onDelButtonHandler;
        UIEventListener.Get(copyButton).onClick = M3UI_onClipboardHandler;
    }

    /// <summary>
    /// Copies only the sender name. It does nothing for mail that has left the map or that has no
    /// sender name.
    /// </summary>
    private void M3UI_onClipboardHandler(GameObject go)
    {
        if (MailData.s_MailMap.ContainsKey(SavedMailID) == false)
        {
            return;
        }

        MailSCard newMail = MailData.s_MailMap[SavedMailID];
        if (string.IsNullOrEmpty(newMail.szName6))
        {
            return;
        }

        ClipboardManager.CopyToClipboard(newMail.szName6);
    }

    private void InitTabBoard()
    {
        // If the prefab fails to load, boardUI stays null, so the close button is never wired and
        // InitTabBiaoTi sets no text.
        GameObject prefab1 = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (prefab1 == null)
        {
            return;
        }

        GameObject _bigConfirm = NGUITools.AddChild(gameObject, prefab1);
        boardUI = _bigConfirm.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }

    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        this.DismissPanel();
    }

    private UILabel biaoTiWrite;
    private UILabel biaoTiDel;
    public void InitTabBiaoTi()
    {
        if (boardUI == null)
        {
            return;
        }

        boardUI.biaoTi.text = mb.GetLangByTag("email_read");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

        biaoTiSend.text = mb.GetLangByTag("email_sender");
        M3CC_LABEL.SetTeLabelScale(biaoTiSend, M3CC_LABEL.FONT_MEMO_004);

        biaoTiTitle.text = mb.GetLangByTag("email_theme");
        M3CC_LABEL.SetTeLabelScale(biaoTiTitle, M3CC_LABEL.FONT_MEMO_004);

        string szWorldScore = mb.GetLangByTag("World_boss_award_title");
        biaoTiReward.text = szWorldScore + ": ";
        M3CC_LABEL.SetTeLabelScale(biaoTiReward, M3CC_LABEL.FONT_MEMO_004);

        M3CC_LABEL.SetTeLabelScale(MailDesc, M3CC_LABEL.FONT_MEMO_004);

        //-- Del
        biaoTiDel = delButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiDel, M3CC_LABEL.FONT_BUTTON);
        biaoTiDel.text = mb.GetLangByTag("read_email_report_delete");

        //--Write
        biaoTiWrite = writeButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiWrite, M3CC_LABEL.FONT_BUTTON);
        biaoTiWrite.text = mb.GetLangByTag("read_email_report_write");

        M3CC_LABEL.SetTeColDepth(GotButton, -2.75f);
    }

    private M3UIScrollObjects mScroll;
    public void ToSetTop()
    {
        if (mScroll == null)
        {
            return;
        }

        mScroll.ResetPosition(false);
    }

    private ulong SavedMailID = 0;
    /// <summary>
    /// The reward part is shown or hidden and the buttons are set before the loot list is built.
    /// ToSetLootDesc can then override the claim-button icon, and the reward part is placed last,
    /// under the description at its final height.
    /// </summary>
    public void Build(MailSCard newMail)
    {
        SavedMailID = newMail.qwMailID1;

        if (string.IsNullOrEmpty(newMail.szName6))
        {
            string szLang = mb.GetLangByTag("scout_content_system_email");
            SendLabel.text = szLang;
        }
        else
        {
            SendLabel.text = newMail.szName6;
        }

        TitleLabel.text = newMail.szMailTitle;
        TimeLabel.text = xd_gameware.TimeIntToStr(newMail.nTime2);
        MailDesc.text = xd_gameware.BytesToStr(newMail.MailBytes);

        SetLootDescInst((newMail.byLootSize14 > 0) ? true : false);
        SetButtonState(newMail);

        if (newMail.byLootSize14 > 0)
        {
            ToSetLootDesc(newMail);
        }
        RepositionVariableSize();
    }

    /// <summary>
    /// Write is offered only for non-GM mail, and claim only until byGet10 is 1. GM mail can be
    /// deleted once claimed or when it has no loot, while other mail can always be deleted. For
    /// example, byGM9 1 with byGet10 0 and loot size 3 hides delete.
    /// </summary>
    public void SetButtonState(MailSCard newMail)
    {
        bool isGM = ((newMail.byGM9 == 1) || (newMail.byGM9 == 2)) ? true : false;
        M3CC_LABEL.SetImageButtonInst(writeButton, (isGM == false));

        bool getState = (newMail.byGet10 == 1) ? true : false;
        bool request = (newMail.byLootSize14 > 0) ? true : false;
        M3CC_LABEL.SetImageButtonInst(GotButton, (getState == false));

        if (isGM == true)
        {
            M3CC_LABEL.SetImageButtonInst(delButton, (getState || (request == false)));
        }
        else
        {
            M3CC_LABEL.SetImageButtonInst(delButton, true);
        }

        M3CC_LABEL.SetButtonIcon(GotButton, request);

        if (newMail.byGet10 == 1)
        {
            AwardLabel.text = mb.GetLangByTag("dailyScene_Button");
        }
        else
        {
            AwardLabel.text = mb.GetLangByTag("daily_scene_get");
        }
    }

    private void SetLootDescInst(bool inst)
    {
        NGUITools.SetActive(partReward.gameObject, inst);
    }

    /// <summary>
    /// The claim button's icon follows the count the list actually parsed, not byLootSize14. The
    /// sticker's vertical padding is the list's base y minus 20; for example, a base y of -150
    /// gives -170.
    /// </summary>
    private void ToSetLootDesc(MailSCard newMail)
    {
        int newLootSize = GotReward.ToBuild_loot_x1(newMail.LootBytes);
        Vector3 newPos = GotReward.GetBasedOnPos();
        M3CC_LABEL.SetButtonIcon(GotButton, (newLootSize > 0));

        GotButtonRightSticker.borderPadding.y = newPos.y - 20;
        GotButtonRightSticker.DoSticker();
    }

    /// <summary>
    /// The description bounds are scaled by the label's local scale, so the height matches what is
    /// drawn. The reward part then sits 8 plus that height below the label; a height of 120 puts it
    /// 128 lower.
    /// </summary>
    private void RepositionVariableSize()
    {
        Transform parentTrans = MailDesc.transform;
        Bounds newBound = NGUIMath.CalculateRelativeWidgetBounds(parentTrans);
        Vector3 localScale = parentTrans.localScale;
        newBound.min = Vector3.Scale(newBound.min, localScale);
        newBound.max = Vector3.Scale(newBound.max, localScale);

        float shiftfactorY = -8;
        partReward.localPosition = parentTrans.localPosition + new Vector3(0, (shiftfactorY - newBound.size.y), 0);
    }

    //--------------------------
    void M3UI_onWriteHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        Dictionary<ulong, MailSCard> mailMap = MailData.s_MailMap;
        if (mailMap.ContainsKey(SavedMailID) == true)
        {
            MailSCard newMail = mailMap[SavedMailID];
            M3MailWriter newPanel = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
            if (null == newPanel)
            {
                return;
            }

            // Touches stay blocked until the writer panel calls its finished callback, which
            // releases the block.
            M3GameTe.TouchProtect(true);
            newPanel.AddOnFinished(M3GameTe.TouchProtect_dis, true);

            // The writer opens with this mail's sender name as the recipient.
            newPanel.Build(0, newMail.szName6);

            float newDepth = M3UI2DParent.GetNearDEPTH<M3MailSys>(M3UI2DParent.DEPTH_TOP3);
            newPanel.Popup(newDepth);
        }
    }

    void M3UI_onDelButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        Dictionary<ulong, MailSCard> mailMap = MailData.s_MailMap;
        if (mailMap.ContainsKey(SavedMailID) == true)
        {
            MailSCard newMail = mailMap[SavedMailID];
            // The callback is set before the request so that the acknowledgement reaches this
            // panel's delete handler, not the claim handler.
            MailData.onAckOpMailRst = M3UI_onAckDeleteMailRst;
            MailData.ReqDeleteMail(SavedMailID, newMail.byPageType);
        }
    }

    private void M3UI_onAckDeleteMailRst() //響應成功才刪除
    {
        Dictionary<ulong, MailSCard> mailMap = MailData.s_MailMap;
        if (mailMap.ContainsKey(SavedMailID) == true)
        {
            MailSCard newMail = mailMap[SavedMailID];
            mailMap.Remove(SavedMailID);

            // For example, a SysMail_Count of 15 with 8 ids loaded reloads the first page of 10. A
            // count of 5 is instead lowered to 4, never below 0, and the list is refreshed
            // locally. The panel closes only when the mail was still in the map.
            bool reachRemoteTail = (MailData.SysMail_Count > 10) ? true : false;
            int itemSize = M3CC_MAIL_LIST.IDs.Count;
            if ((itemSize <= 10) && reachRemoteTail)
            {
                MailData.ReqGetMailList(newMail.byPageType, 0, 10);
            }
            else
            {
                int mailSum = MailData.SysMail_Count;
                MailData.SysMail_Count = Mathf.Max(0, (mailSum - 1));
                M3UIMail.ForceSetMailUpdate_now(newMail.byPageType);
            }

            this.DismissPanel();
        }
    }

    private void M3UI_onGetAwardHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        Dictionary<ulong, MailSCard> mailMap = MailData.s_MailMap;
        if (mailMap.ContainsKey(SavedMailID) == true)
        {
            MailSCard newMail = mailMap[SavedMailID];
            MailData.onAckOpMailRst = M3UI_onAckGetAwardRst;
            MailData.ReqGetMail_award(newMail.qwMailID1, newMail.byType3);
        }
    }

    /// <summary>
    /// The guide acknowledgement runs even when the mail is no longer in the map. When it is
    /// present, the loot tip is shown through one of two intros, chosen by whether the guide
    /// counter is below 1.
    /// </summary>
    private void M3UI_onAckGetAwardRst()  // 封包内 且成功收到
    {
        Dictionary<ulong, MailSCard> mailMap = MailData.s_MailMap;
        if (mailMap.ContainsKey(SavedMailID) == true)
        {
            MailSCard newMail = mailMap[SavedMailID];
            if (newMail.byLootSize14 > 0)
            {
                string newMsg = mb.GetLangByTag("daily_lotto_tip_10");
                string tipMsg = M3CC_LOOTS.StatsLootToBundle_x1(newMail.LootBytes);
                if (GuideGotxx.GetGuideGotxx_n() < 1)
                {
                    M3GotxxIntro.g_rept(newMsg, tipMsg);
                }
                else
                {
                    M3GotxxIntro.g_rept_x4(newMsg, tipMsg);
                    M3UIGuide.SetOnGuideWaiting(null);
                }
            }

            newMail.byGet10 = 1;
            // The changed card is stored back so the map keeps the claimed state. SetButtonState
            // then hides the claim button and can show delete.
            mailMap[SavedMailID] = newMail;
            SetButtonState(newMail);

            M3TabMail.UpdateSetReaded_now(newMail.qwMailID1);
        }

        M3UIGuide.AckOnGuideWaitingRstEvent();
    }

    /// <summary>
    /// Triggers the claim exactly as a button press would. It does nothing when no panel is open.
    /// </summary>
    public static void GUIDE_DOGetAward_1st()
    {
        M3MailSys newPanel = M3UI2DParent.Find<M3MailSys>();
        if (newPanel == null)
        {
            return;
        }

        newPanel.M3UI_onGetAwardHandler(newPanel.GotButton);
    }

    /// <summary>
    /// Returns an empty array when no panel is open. Otherwise it returns the claim button's
    /// position with each axis rounded up.
    /// </summary>
    public static int[] GUIDE_GotoGotClickPos()
    {
        M3MailSys newPanel = M3UI2DParent.Find<M3MailSys>();
        if (newPanel == null)
        {
            return (new int[0]);
        }

        Vector3 newPos = GuideData.LocalInParents(newPanel.GotButton);
        int[] newCoord = new int[2];
        newCoord[0] = Mathf.CeilToInt(newPos.x);
        newCoord[1] = Mathf.CeilToInt(newPos.y);
        return newCoord;
    }

    public static void GUIDE_DOMailSys_Close()
    {
        M3MailSys newPanel = M3UI2DParent.Find<M3MailSys>();
        if (null == newPanel)
        {
            return;
        }

        newPanel.M3UI_onCloseGUI(newPanel.boardUI.closeButton);
    }

    public static int[] GUIDE_GotoCloseBtn(int xRel, int yRel)
    {
        M3MailSys newPanel = M3UI2DParent.Find<M3MailSys>();
        if (newPanel == null)
        {
            return (new int[0]);
        }

        Vector3 newPos = GuideData.LocalInParents(newPanel.boardUI.closeButton);
        int[] newCoord = new int[2];
        // The offsets are added after rounding up. For example, a position of (10.2, -5.5) with
        // offsets (3, 4) gives (14, -1).
        newCoord[0] = xRel + Mathf.CeilToInt(newPos.x);
        newCoord[1] = yRel + Mathf.CeilToInt(newPos.y);
        return newCoord;
    }
}
