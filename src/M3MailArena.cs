
/// <summary>
/// Shows one arena battle-report mail on a scrollable board and offers replay, delete, reply,
/// copy-name and share actions for it. Awake builds the board, the child panels, the captions and
/// all button handlers once. A caller then fills the view through ToSetBaseDesc, ToSetLootDesc,
/// ToSetHeroData and ToSetCombatDesc in that order, because each later step reads flags or tab
/// positions that the earlier one left behind (hadNoLootProps, tabHero, hadNoHeroData). The button
/// handlers act on SavedOppoName, stored by the first step, and SavedLootMailID1, stored by the
/// last. BindFromGUI sets FightByFromGUI, which the replay path passes on to the combat view.
/// </summary>
public class M3MailArena : M3UI2DFrame {

    #region components
    public RewardGotList GotReward;
    public BrokenStats TeBDA;
    public HeroStats TeHero;

    public UnityEngine.GameObject copyButton;

    public UnityEngine.GameObject playButton;
    public UnityEngine.GameObject editButton;
    public UnityEngine.GameObject sendButton;
    public UnityEngine.GameObject delButton;

    public UnityEngine.GameObject sendToChat;
    public UnityEngine.GameObject sendToHorde;
    #endregion

    private M3UIScrollObjects TeScroll;

    #region sv
    public M3SV_cr TeSV;
    #endregion

    #region tab
    public UnityEngine.Transform tabBase;
    public UnityEngine.Transform tabLoot;
    public UnityEngine.Transform tabBroken;
    public UnityEngine.Transform tabHero;
    #endregion

    #region labels
    public UILabel TitleLabel;
    public UILabel TimeLabel;
    public UILabel ResultLabel;
    public UnityEngine.Transform ResultT;

    public UILabel biaoTiTab1;
    public UILabel biaoTiTab2;
    public UILabel biaoTiTab3;
    public UILabel biaoTiTab4;

    UILabel biaoTiEdit;
    UILabel biaoTiPlay;
    UILabel biaoTiSend;
    UILabel biaoTiDel;
    UILabel biaoTiToChat;
    UILabel biaoTiToHorde;
    #endregion

    #region private
    M3UIBoard boardUI;

    /// <summary>
    /// Opponent name chosen by ToSetBaseDesc, which resets it to empty at the start of each fill;
    /// the write and copy handlers use it.
    /// </summary>
    private string SavedOppoName;
    /// <summary>
    /// Mail ID stored by ToSetCombatDesc. The play, delete and share handlers look the mail up in
    /// MailData.s_MailMap by this ID.
    /// </summary>
    private ulong SavedLootMailID1;

    /// <summary>
    /// Language tags indexed by the mail's byRst7 result code; see ToSetBaseDesc.
    /// </summary>
    private static string[] sStrResults = new string[] { 
        "fight_content_result_defeat",
        "fight_content_result_win",
    };

    /// <summary>
    /// Half of the 30-unit drop a tab heading takes when the section above it has nothing to show,
    /// since callers subtract biaoTiVec3 * 2.
    /// </summary>
    private UnityEngine.Vector3 biaoTiVec3 = new UnityEngine.Vector3(0f, 15f, 0f);
    /// <summary>
    /// Set by ToSetLootDesc and read by ToSetHeroData to place tabHero; hadNoHeroData works the
    /// same way between ToSetHeroData and ToSetCombatDesc.
    /// </summary>
    private bool hadNoLootProps = false;
    private bool hadNoHeroData = false;
    #endregion

    #region operate by
    /// <summary>
    /// Passed to CombatSCard.OpFromGUI when a replay is ready; it stays 4 unless BindFromGUI
    /// changes it.
    /// </summary>
    private int FightByFromGUI = 4;
    #endregion

    void Awake()
    {
        Init();
    }

    void Init() {
        // The board must exist before InitTabBiaoTi, which returns early without it and then sets
        // no headings or button captions at all.
        InitTabBoard();

        GotReward.InitTabAtlas();
        GotReward.Init();

        TeBDA.Init();

        TeHero.InitTabAtlas();
        TeHero.Init();

        InitTabBiaoTi();

        SFader_s.Init(gameObject);
        TeSV.Init(6 * 6);
        // Fetched from TeSV.root only after TeSV.Init has run, so this step depends on that order.
        TeScroll = GCBetter.X_GetComponent< M3UIScrollObjects >(TeSV.root);
        TeScroll.Init();

        InitGUIButton();
        InitGUIHeroIcon();
    }

    /// <summary>
    /// Wires the TeCol object of each hero icon that GetHero_a or GetHero_d returns to one shared
    /// handler, which finds the icon again from the clicked object.
    /// </summary>
    void InitGUIHeroIcon() {
        UnityEngine.GameObject go;
        M3HeroIcon icon;

        icon = TeHero.GetHero_a();
        if (icon != null) {
            go = icon.TeCol;
            UIEventListener.Get(go).onClick = M3UI_onHeroIconHandler;
        }

        icon = TeHero.GetHero_d();
        if (icon != null) {
            go = icon.TeCol;
            UIEventListener.Get(go).onClick = M3UI_onHeroIconHandler;
        }
    }

    void InitGUIButton() {
        UIEventListener.Get(copyButton).onClick = M3UI_onCopyButtonHandler;
        UIEventListener.Get(playButton).onClick = M3UI_onPlayButtonHandler;
        UIEventListener.Get(delButton).onClick = M3UI_onDelButtonHandler;
        UIEventListener.Get(editButton).onClick = M3UI_onWriteHandler;
        UIEventListener.Get(sendButton).onClick = M3UI_onSendButtonHandler;
        UIEventListener.Get(sendToChat).onClick = M3UI_onSendToChatHandler;
        UIEventListener.Get(sendToHorde).onClick = M3UI_onSendToHordeHandler;
    }

    void InitTabBoard() {
        UnityEngine.GameObject prefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
        // Without the prefab there is no board and no close button, and InitTabBiaoTi later skips
        // every caption.
        if (prefab == null) return;

        var go = NGUITools.AddChild(gameObject, prefab);
        boardUI = GCBetter.X_GetComponent<M3UIBoard>(go);
        UIEventListener.Get(boardUI.closeButton).onClick = delegate(UnityEngine.GameObject go2) {
            // Touch protection is switched on first, and the fader's finish callbacks turn it off
            // and dismiss the panel, so input is blocked for the whole fade; both callbacks are
            // registered before the fade is forced to start.
            M3CC_LABEL.PlayCloseSound();
            M3GameTe.TouchProtect(true);
            SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);

            SFader_s.AddOnFinished(DismissPanel, true);
            M3CC_LABEL.ForceFadeOut(ref SFader_s);
        };
    }

    public void BindFromGUI(int n)
    {
        FightByFromGUI = n;
        // Value 7 greys out share, delete and write, and any other value enables them. Both share
        // targets are hidden in every case, so the next share click shows them.
        bool cas = (FightByFromGUI == 7);

        M3CC_LABEL.SetImageButtonInst(sendButton, false == cas);
        M3CC_LABEL.SetImageButtonInst(delButton, false == cas);
        M3CC_LABEL.SetImageButtonInst(editButton, false == cas);

        NGUITools.SetActive(sendToHorde, false);
        NGUITools.SetActive(sendToChat, false);
    }

    void InitTabBiaoTi() {
        if (boardUI == null) return;

        biaoTiTab1.text = mb.GetLangByTag("challenge_scene_opponent");
        M3CC_LABEL.SetTeLabelScale(biaoTiTab1, M3CC_LABEL.FONT_HEAD_003);

        biaoTiTab2.text = mb.GetLangByTag("fight_award");
        M3CC_LABEL.SetTeLabelScale(biaoTiTab2, M3CC_LABEL.FONT_HEAD_003);

        biaoTiTab3.text = mb.GetLangByTag("fight_content_ship_lose");
        M3CC_LABEL.SetTeLabelScale(biaoTiTab3, M3CC_LABEL.FONT_HEAD_003);

        biaoTiTab4.text = mb.GetLangByTag("fight_content_hero_stats");
        M3CC_LABEL.SetTeLabelScale(biaoTiTab4, M3CC_LABEL.FONT_HEAD_003);

        boardUI.biaoTi.text = mb.GetLangByTag("fight_content_challenge_title");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

        M3CC_LABEL.SetTeLabelScale(TimeLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(TitleLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(ResultLabel, M3CC_LABEL.FONT_DESC_002);

        biaoTiPlay = playButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiPlay, M3CC_LABEL.FONT_BUTTON);
        biaoTiPlay.text = mb.GetLangByTag("read_email_report_play");
        
        biaoTiEdit = editButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiEdit, M3CC_LABEL.FONT_BUTTON);
        biaoTiEdit.text = mb.GetLangByTag("read_email_report_write");

        biaoTiSend = sendButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiSend, M3CC_LABEL.FONT_BUTTON);
        biaoTiSend.text = mb.GetLangByTag("read_email_report_share");

        biaoTiDel = delButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiDel, M3CC_LABEL.FONT_BUTTON);
        biaoTiDel.text = mb.GetLangByTag("read_email_report_delete");

        biaoTiToChat = sendToChat.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiToChat, M3CC_LABEL.FONT_BUTTON);
        biaoTiToChat.text = mb.GetLangByTag("report_to_world");

        biaoTiToHorde = sendToHorde.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(biaoTiToHorde, M3CC_LABEL.FONT_BUTTON);
        biaoTiToHorde.text = mb.GetLangByTag("report_to_alliance");
    }

    void ToSetResultPos() {
        // Places ResultT below TitleLabel by the title's scaled height minus half its y scale.
        // Example: scaled bounds 40 high and localScale.y 20 give a drop of abs(40 - 10) = 30
        // units below the title's position.
        var trans = TitleLabel.transform;
        var box = NGUIMath.CalculateRelativeWidgetBounds(trans);
        var adjustScale = trans.localScale;
        box.min = UnityEngine.Vector3.Scale(box.min, adjustScale);
        box.max = UnityEngine.Vector3.Scale(box.max, adjustScale);
        var displace = new UnityEngine.Vector3(0f, UnityEngine.Mathf.Abs(box.size.y - adjustScale.y * 0.5f), 0f);
        ResultT.localPosition = trans.localPosition - displace;
    }

    public void ToSetBaseDesc(MailSCard newMail)
    {
        SavedOppoName = string.Empty;

        // Type 8 takes the opponent from szObjName18 with format type_11, and every other type
        // takes szName6 with type_12; both formats get X position, name and Y position in that
        // order.
        if(newMail.byType3 == 8) {
            string menTi = mb.GetLangByTag("fight_content_challenge_type_11");
            TitleLabel.text = string.Format(menTi,
                newMail.wPosX15, newMail.szObjName18, newMail.wPosY16);
            SavedOppoName = newMail.szObjName18;
        } else {
            string menTi = mb.GetLangByTag("fight_content_challenge_type_12");
            TitleLabel.text = string.Format(menTi,
                newMail.wPosX15, newMail.szName6, newMail.wPosY16);
            SavedOppoName = newMail.szName6;
        }
        // Recomputed after the title text changes, because the result position depends on the
        // title's height.
        ToSetResultPos();

        string format1 = mb.GetLangByTag("fight_content_time");
        string str1 = xd_gameware.TimeIntToStr((int)newMail.nTime2);
        TimeLabel.text = string.Format(format1, str1);

        format1 = mb.GetLangByTag("fight_content_result");
        string format11 = mb.GetLangByTag("challenge");
        // byRst7 indexes the two-entry result table, 0 (defeat) and 1 (win); any other value
        // gets no result text.
        string format2 = (newMail.byRst7 < sStrResults.Length) ? mb.GetLangByTag(sStrResults[newMail.byRst7]) : string.Empty;

        // Only a win (1) is green; a defeat and every other code, including 2, are red.
        if (newMail.byRst7 == 1) {
            ResultLabel.text = string.Format("[00FF00]{0}{1}{2}[-]", format1, format11, format2);
        } else {
            ResultLabel.text = string.Format("[FF0000]{0}{1}{2}[-]", format1, format11, format2);
        }
    }

    public void ToSetLootDesc(MailSCard newMail)
    {
        // The loot list is rebuilt only for type 8. Only type 9 counts as having no loot, so other
        // types neither rebuild the list nor count as lootless.
        if (newMail.byType3 == 8) {
            GotReward.ToBuild_loot_x1(newMail.LootBytes);
        }
        hadNoLootProps = (newMail.byType3 == 9);

        // The reward icon is shown only when there is loot; without loot, the "none" text is
        // appended to the heading.
        M3CC_LABEL.SetButtonIcon(GotReward.TbGots, !hadNoLootProps);
        if (hadNoLootProps) {
            string format1 = mb.GetLangByTag("fight_content_fight_award");
            string format2 = mb.GetLangByTag("fight_content_null");
            biaoTiTab2.text = string.Format("{0}{1}", format1, format2);
        } else {
            biaoTiTab2.text = mb.GetLangByTag("fight_content_fight_award");
        }
    }

    /// <summary>
    /// Writes one red "shipName count" line into BDA and makes it visible. An ID that is not in
    /// mb.ship_app_map shows as "...". The count is the net change computed by ToSetCombatDesc.
    /// </summary>
    static void SetBDA_ship(UILabel BDA, int nShipID, int num) {
        string name = "...";

        if (mb.ship_app_map.ContainsKey(nShipID)) {
            mb_ship_app tmb = mb.ship_app_map[nShipID];
            name = mb.GetLangByTag(tmb.szName);
        }

        BDA.text = string.Format("[FF0000]{0} {1}[-]", name, num);
        M3CC_LABEL.SetTeLabelInst(BDA, true);
    }

    public void ToSetHeroData(MailSCard newMail)
    {
        TeHero.SetBiaoTiLabel(newMail);
        // True only when both the hero data sizes are zero.
        hadNoHeroData = (newMail.byHeroDataASize24 == 0 && newMail.byHeroDataDSize25 == 0);

        // tabHero is placed relative to tabLoot: 30 units lower when there is no loot, otherwise
        // shifted by the y that GotReward reports. ToSetLootDesc must have run first to set
        // hadNoLootProps.
        var addPos = tabLoot.localPosition;
        if (hadNoLootProps) {
            addPos -= (biaoTiVec3 * 2f);
        } else {
            var cvec1 = GotReward.GetBasedOnPos();
            addPos.y += cvec1.y;
        }
        tabHero.localPosition = addPos;
    }

    public void ToSetCombatDesc(MailSCard newMail)
    {
        TeBDA.SetBiaoTiLabel(newMail);
        SavedLootMailID1 = newMail.qwMailID1;
        // Uses the same chaining as ToSetHeroData: tabBroken is placed from tabHero, so
        // ToSetHeroData must run first.
        var addPos = tabHero.localPosition;
        if (hadNoHeroData) {
            addPos -= (biaoTiVec3 * 2f);
        } else {
            var cvec1 = TeHero.GetBasedOnPos();
            addPos.y += cvec1.y;
        }
        tabBroken.localPosition = addPos;

        // i walks the Combat records across both loops. j counts the labels filled in the current
        // table, so the filled lines stay contiguous at the top and the rest are hidden.
        int i = 0;
        int j = 0;
        var empPrint = TeBDA.namedLabel.transform;
        var empPos = empPrint.localPosition;
        UnityEngine.Vector3 okPos = UnityEngine.Vector3.zero;

        // Row height: each listed line sits 23 units below the one before it.
        float tracedOnebyone = -23f;
        // Result code 2 carries no combat records. Both tables are emptied, their empty labels are
        // shown, and the second heading sits two rows (46 units) below the first.
        if (newMail.byRst7 == 2) {
            M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel1, 0 == j);
            TeBDA.tbRoot1.localPosition = empPos;
            var tblist = TeBDA.GetSTab_s();
            for (int j2 = j; j2 < 6; j2++) {
                M3CC_LABEL.SetTeLabelInst(tblist[j2], false);
            }
            M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel2, 0 == j);

            okPos = empPos + new UnityEngine.Vector3(0f, tracedOnebyone * 2f, 0f);
            var followsPrint = TeBDA.defendLabel.transform;
            followsPrint.localPosition = okPos;
            TeBDA.tbRoot2.localPosition = okPos;

            var lblist = TeBDA.GetSTab_d();
            for (int j2 = j; j2 < 6; j2++) {
                M3CC_LABEL.SetTeLabelInst(lblist[j2], false);
            }
        } else {
            // The first loop reads records 0–5 into the GetSTab_s list, and the second reads
            // records 6–11 into the GetSTab_d list.
            Combat[] combats = xd_pack.ByteToStructArray<Combat>(
                newMail.MailBytes, 0, 12);

            var tblist = TeBDA.GetSTab_s();
            for ( ; i < 6; i++) {
                Combat cbt = combats[i];

                // Empty slots (ship ID 0) are skipped, and so are ships whose wNum2 equals
                // wNumInit13. Example: wNumInit13 10 and wNum2 7 give -3, which shows as "name
                // -3".
                if (0 == cbt.wShipID1) continue;

                int net = cbt.wNum2 - cbt.wNumInit13;
                if (0 == net) continue;

                SetBDA_ship(tblist[j], cbt.wShipID1, net);
                ++j;
            }
            for (int j2 = j; j2 < 6; j2++) {
                M3CC_LABEL.SetTeLabelInst(tblist[j2], false);
            }
            M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel1, 0 == j);

            // With entries, the first table starts one row below its heading; with none, it sits
            // at the heading, where the empty label shows.
            if (0 == j) {
                TeBDA.tbRoot1.localPosition = empPos;
            } else {
                empPos += new UnityEngine.Vector3(0f, tracedOnebyone, 0f);
                TeBDA.tbRoot1.localPosition = empPos;
            }

            // The second heading goes j rows below the first table's top, or two rows below the
            // first heading when that table is empty. Example: j = 3 puts tbRoot1 at heading -23
            // and the second heading at heading -92; j = 0 gives heading -46.
            okPos = new UnityEngine.Vector3(0f, j * tracedOnebyone, 0f);
            okPos += TeBDA.tbRoot1.localPosition;
            if (0 == j) okPos += new UnityEngine.Vector3(0f, tracedOnebyone * 2f, 0f);

            j = 0;

            var lblist = TeBDA.GetSTab_d();
            for (int j2 = 0; j2 < 6; ++j2) {
                // i is 6 here because the first loop always runs to its end, so this loop reads
                // records 6–11.
                Combat cbt = combats[i++];
                if (0 == cbt.wShipID1) continue;

                int net = cbt.wNum2 - cbt.wNumInit13;
                if (0 == net) continue;

                SetBDA_ship(lblist[j], cbt.wShipID1, net);
                ++j;
            }
            for (int j2 = j; j2 < 6; j2++) {
                M3CC_LABEL.SetTeLabelInst(lblist[j2], false);
            }
            M3CC_LABEL.SetTeLabelInst(TeBDA.empLabel2, 0 == j);

            var followsPrint = TeBDA.defendLabel.transform;
            followsPrint.localPosition = okPos;
            if (0 == j) {
                TeBDA.tbRoot2.localPosition = okPos;
            } else {
                okPos += new UnityEngine.Vector3(0f, tracedOnebyone, 0f);
                TeBDA.tbRoot2.localPosition = okPos;
            }
        }

        // tipsLabel goes below the last table: three rows under the second heading when that table
        // is empty, otherwise (1 + j) rows under tbRoot2. Example: j = 2 places it 69 units under
        // tbRoot2.
        if (0 == j) {
            okPos += new UnityEngine.Vector3(0f, tracedOnebyone * 3f, 0f);
        } else {
            var vec1 = new UnityEngine.Vector3(0f, (1 + j) * tracedOnebyone, 0f);
            okPos += vec1;
        }

        if (TeBDA.tipsLabel != null) {
            var followsPrint = TeBDA.tipsLabel.transform;
            followsPrint.localPosition = okPos;
        }

        // Replay is disabled for result code 2, which has no combat to simulate.
        bool cas = (newMail.byRst7 == 2);
        M3CC_LABEL.SetImageButtonInst(playButton, false == cas);
    }

    public void ToSetTop() {
        if (TeScroll == null) return;
        TeScroll.ResetPosition(false);
    }

    public void M3UI_DOUpdateFader()
    {
        if (SFader_s == null) return;
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    void M3UI_onPlayButtonHandler(UnityEngine.GameObject go)
    {
        // Replays the stored mail if it is still in MailData.s_MailMap, otherwise the shared
        // report in MailData.s_MailShare; with neither, nothing happens. The result callback is
        // registered before unpacking so that the combat view opens when the simulation reports
        // back.
        ulong mail_id = SavedLootMailID1;
        if (MailData.s_MailMap.ContainsKey(mail_id))
        {
            var newMail = MailData.s_MailMap[mail_id];
            MailData.SetOnCombatRst(M3UI_onAckCombatRst_callback, true);
            MailData.UnpackMail_combat_sim(newMail);
            return;
        }

        var share_mail = MailData.s_MailShare;
        if (share_mail == null)
            return;

        MailData.SetOnCombatRst(M3UI_onAckCombatRst_callback, true);
        MailData.UnpackMail_combat_sim(share_mail);
    }

    private void M3UI_onAckCombatRst_callback()
    {
        // Hands the caller-set FightByFromGUI (default 4) to the combat view before it opens.
        CombatSCard.OpFromGUI = (byte)FightByFromGUI;
        M3UICombat.M3UI_DOCombatUI_canpopo();
    }

    void M3UI_onDelButtonHandler(UnityEngine.GameObject go)
    {
        // Sends the delete request only for a mail still in s_MailMap. The local list is updated
        // in M3UI_onAckDeleteMailRst once the reply arrives.
        ulong mail_id = SavedLootMailID1;
        if (MailData.s_MailMap.ContainsKey(mail_id))
        {
            var newMail = MailData.s_MailMap[mail_id];
            MailData.onAckOpMailRst = M3UI_onAckDeleteMailRst;
            MailData.ReqDeleteMail(mail_id, newMail.byPageType);
        }
    }

    void M3UI_onWriteHandler(UnityEngine.GameObject go)
    {
        // Opens the mail writer addressed to the saved opponent, just above this frame. When the
        // writer finishes, completeCallback_ce dismisses this report frame.
        var herFrame = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
        if (herFrame == null) return;

        herFrame.AddOnFinished(completeCallback_ce, true);
        herFrame.Build(0, SavedOppoName);

        float depth = M3UI2DParent.GetNearDEPTH<M3MailArena>(M3UI2DParent.DEPTH_TOP4);
        herFrame.Popup(depth);
    }

    void M3UI_onSendButtonHandler(UnityEngine.GameObject go)
    {
        // Shows or hides both share targets together, based on sendToChat's current state.
        bool cas = !NGUITools.GetActive(sendToChat);
        NGUITools.SetActive(sendToChat, cas);
        NGUITools.SetActive(sendToHorde, cas);
    }

    void M3UI_onSendToChat(int channel)
    {
        // Builds "share:<mail id>*<title><opponent phrase>" and posts it to the given channel.
        // Types 8 and 9 get different opponent phrases, and other types send an empty phrase. A
        // mail no longer in s_MailMap is not shared.
        ulong mail_id = SavedLootMailID1;
        if (MailData.s_MailMap.ContainsKey(mail_id)) {
            var newMail = MailData.s_MailMap[mail_id];

            var byTiao = mb.GetLangByTag("fight_content_challenge_title");
            var oppoStr = "share:{0}*{1}{2}";
            var oppoName = string.Empty;
            if (newMail.byType3 == 8) {
                string oppoTitle = mb.GetLangByTag("fight_content_challenge_player");
                oppoName = string.Format(oppoTitle, newMail.szObjName18);
            } else if (newMail.byType3 == 9) {
                string oppoTitle = mb.GetLangByTag("fight_content_challenged_by_player");
                oppoName = string.Format(oppoTitle, newMail.szName6);
            }
            string write = string.Format(oppoStr, newMail.qwMailID1, byTiao, oppoName);

            ChatData.onAckSendChatRst = M3UI_onAckSendChatRst;
            ChatData.ReqSendChat(channel, write);
        }
    }

    void M3UI_onAckSendChatRst()
    {
        string str = mb.GetLangByTag("read_email_report_share_sucess");
        M3UIAck.GO_ack(str, null);
    }

    void M3UI_onSendToChatHandler(UnityEngine.GameObject go)
    {
        // Channel 1 for the chat target and channel 3 for the horde target; the toggle call that
        // follows hides the share targets again.
        int channel = 1;
        M3UI_onSendToChat(channel);
        M3UI_onSendButtonHandler(go);
    }

    void M3UI_onSendToHordeHandler(UnityEngine.GameObject go)
    {
        int channel = 3;
        M3UI_onSendToChat(channel);
        M3UI_onSendButtonHandler(go);
    }

    static void completeCallback_ce()
    {
        M3UI2DParent.DismissFrame<M3MailArena>();
    }

    void M3UI_onAckDeleteMailRst()
    {
        // Removes the mail locally. If more than 10 arena mails are known and at most 10 IDs are
        // listed, it refetches the first 10 mails of the mail's page. Otherwise it lowers the
        // arena count, clamped at 0, and refreshes the record display. Example: count 11 with 10
        // listed triggers a refetch; count 1 drops to 0. The panel closes only if the mail was
        // still in the map.
        ulong mail_id = SavedLootMailID1;
        if (MailData.s_MailMap.ContainsKey(mail_id))
        {
            MailSCard mail = MailData.s_MailMap[mail_id];
            MailData.s_MailMap.Remove(mail_id);

            bool cas = (MailData.ArenaMail_Count > 10);
            int map_size = M3CC_MAIL_LIST.IDs.Count;

            if (map_size <= 10 && cas) {
                MailData.ReqGetMailList(mail.byPageType, 0, 10);
            } else {
                int x = MailData.ArenaMail_Count;
                MailData.ArenaMail_Count = (x > 1)? (x-1): 0;
                M3ArenaWars.ForceUpdateZhanji_now();
            }
            DismissPanel();
        }
    }

    void M3UI_onHeroIconHandler(UnityEngine.GameObject go)
    {
        // Does nothing if the clicked object carries no M3HeroIcon; otherwise it opens that hero's
        // intro just above this frame.
        M3HeroIcon icon = go.GetComponent<M3HeroIcon>();
        if (icon == null) return;

        float depth = M3UI2DParent.GetNearDEPTH<M3MailArena>(M3UI2DParent.DEPTH_TOP4);
        icon.M3UI_X1_DOIntro(depth);
    }

    void M3UI_onCopyButtonHandler(UnityEngine.GameObject go)
    {
        // Copies the opponent name chosen in ToSetBaseDesc.
        ClipboardManager.CopyToClipboard(SavedOppoName);
    }
}
