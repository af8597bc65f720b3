/*
 * Shows the panel for one world boss, chosen through the static kID_WorldBoss and kSC_WorldBoss
 * pair, which M3BossItem sets before calling Build and which closing or destroying the panel
 * resets to 0 and empty. Build fills a rank list of at most ten rows, the title, the player's
 * damage and cup totals, and the challenge, last-kill and speed-up buttons from that boss's card
 * in BossData.s_BossGotMap. The static Stats methods are entry points for data updates: they edit
 * the shared card map, then refresh the panel only when M3UI2DParent.Find returns one. While the
 * card's byStatus2 is 1, a Cooldown coroutine counts down to its EndResCDSecs on TimeoutLabel.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using System.Collections.Generic;

public class M3BossChannel : M3UI2DFrame
{
    /// <summary>
    /// Key into BossData.s_BossGotMap and mb_boss_sp.boss_app_map for every lookup here, and the
    /// qwObjID sent when challenging.
    /// </summary>
    public static int kID_WorldBoss = 0;
    /// <summary>
    /// Localized boss name, shown in green in the title and passed as the combat szName.
    /// </summary>
    public static string kSC_WorldBoss = string.Empty;

    public M3SV_cr TeSV;
    /// <summary>
    /// Rows are M3BossKill entries; ToBuild_rank sets how many there are.
    /// </summary>
    public M3UIRollObjects TeRoll;

    /// <summary>
    /// Null when the board template fails to load; Build and InitTabBiaoTi then return without
    /// doing anything.
    /// </summary>
    private M3UIBoard boardUI;

    #region 可以变的Label文本

    public UILabel RankLabel;
    public UILabel DamageLabel;
    public UILabel CupLabel;
    public UILabel RankNamedLabel;
    public UILabel TimeoutLabel;
    private UILabel killedBtnLabel;
    public GameObject killedButton;        // 挑战
    private UILabel lastKillBtnLabel;
    public GameObject lastKillButton;      // 看看最后的凶手
    public GameObject speedUpButton;       // 加速再撩
    public GameObject infoButton;          // 战斗信息说明
    public GameObject chatButton;          // 聊天对话

    public GameObject chatLastButton;      // 看看最新的对话
    public UILabel chatBtnLabel;


    public GameObject DmgIntro;            // 个人Dmg统计

    private UILabel sumDmgNumLabel;
    private UILabel sumCupNumLabel;
    private UILabel sumDmgLabel;           // 伤害量
    private UILabel sumCupLabel;           // 夺魂量

    #endregion

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Resetting the static pair keeps a panel opened later from reading this boss's id and name.
    /// </summary>
    void OnDestroy()
    {
        M3BossChannel.kID_WorldBoss = 0;
        M3BossChannel.kSC_WorldBoss = string.Empty;
    }

    void Init()
    {
        // The damage labels come first, because the board's start check can already fire the man
        // tab and fill them. The board comes before the title step, which reads boardUI and simply
        // returns when it is missing.
        InitTabDmgIntro();

        InitTabBoard();
        InitTabCates();
        InitTabBiaoTi();

        SFader_s.Init(gameObject);
        TeSV.Init(48);
        TeRoll.Init();

        // Each row gets Init once here; later refreshes go through ToBuild_kill and ToBuild_pub
        // instead.
        InitTabItem();
    }

    void InitTabItem()
    {
        ScrollSurface[] tables = TeRoll.GetTab();
        for (int i = 0, max_iMax = tables.Length; i < max_iMax; ++i)
        {
            M3BossKill item = tables[i] as M3BossKill;
            item.Init();
        }
    }

    /// <summary>
    /// The challenge and last-kill buttons start hidden; ToBuild_setcd decides which of them to
    /// show for the boss's status.
    /// </summary>
    void InitTabCates()
    {
        killedBtnLabel = M3CC_LABEL.FindCall_labelX(killedButton, "Label");
        M3CC_LABEL.SetTeLabelScale(killedBtnLabel, M3CC_LABEL.FONT_BUTTON);
        killedBtnLabel.text = mb.GetLangByTag("challenge");
        UIEventListener.Get(killedButton).onClick = M3UI_onKilledHandler;
        M3CC_LABEL.SetButtonIcon(killedButton, false);

        lastKillBtnLabel = M3CC_LABEL.FindCall_labelX(lastKillButton, "Label");
        M3CC_LABEL.SetTeLabelScale(lastKillBtnLabel, M3CC_LABEL.FONT_BUTTON);
        lastKillBtnLabel.text = mb.GetLangByTag("boss_last_kill");
        UIEventListener.Get(lastKillButton).onClick = M3UI_onLastKillerHandler;
        M3CC_LABEL.SetButtonIcon(lastKillButton, false);

        M3CC_LABEL.SetButtonIcon(speedUpButton, false);
        UIEventListener.Get(speedUpButton).onClick = M3UI_onSpeedUpHandler;
        UIEventListener.Get(infoButton).onClick = M3UI_onInfoBtnHandler;

        // Both chat buttons open the same chat frame.
        UIEventListener.Get(chatLastButton).onClick = M3UI_onBossChatHandler;
        UIEventListener.Get(chatButton).onClick = M3UI_onBossChatHandler;
    }

    /// <summary>
    /// Touch protection is switched on before the popup and switched off by its first finished
    /// callback, so input stays blocked while it animates in.
    /// </summary>
    void M3UI_onLastKillerHandler(GameObject go)
    {
        M3BossTerminator kWin = M3UI2DParent.GetOrCreateFrame<M3BossTerminator>();
        if (kWin == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        kWin.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateFader, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateScaler, true);
        kWin.Build();
        float tDEPTH = M3UI2DParent.GetNearDEPTH<M3UIArena>(M3UI2DParent.DEPTH_TOP4);
        kWin.Popup(tDEPTH);
    }

    /// <summary>
    /// Pops up the "boss_tips" text just above this panel's depth, with the same touch protection
    /// as the other popups.
    /// </summary>
    void M3UI_onInfoBtnHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        M3TearIntro kWin = M3UI2DParent.GetOrCreateFrame<M3TearIntro>();
        if (kWin == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        kWin.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateFader, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateScaler, true);

        string mName = mb.GetLangByTag("boss_tips");

        kWin.ToBuild( mName );
        float tDEPTH = M3UI2DParent.GetNearDEPTH<M3BossChannel>(M3UI2DParent.DEPTH_TOP4);
        kWin.Popup(tDEPTH);
    }

    /// <summary>
    /// The tab handlers are registered before SetStartChecked, so the start check runs
    /// M3UI_onTabCheckMan and sets category 1.
    /// </summary>
    void InitTabBoard()
    {
        GameObject template = M3CC_LABEL.LoadUI("board/M3BoardTab2");
        if (template == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, template);
        go.name = "M3BoardTab2";

        this.boardUI = go.GetComponent<M3UIBoard>();

        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheckMan);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheckHorde);

        boardUI.tabCheck1.SetStartChecked();

        // The sound callbacks are added after the start check, so that first check plays no toggle
        // sound.
        EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
        EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
    }

    /// <summary>
    /// Captions are formatted with an empty argument, which blanks any placeholder in the localized
    /// text; ToBuild_dmg later refreshes only the two number labels.
    /// </summary>
    void InitTabDmgIntro()
    {
        sumDmgNumLabel = M3CC_LABEL.FindCall_labelX(DmgIntro, "DmgNum");
        M3CC_LABEL.SetTeLabelScale(sumDmgNumLabel, M3CC_LABEL.FONT_COUNT_002);
        sumDmgNumLabel.text = Currency.get_dot_2(BossLastKiller.nBossDmgNum);

        sumDmgLabel = M3CC_LABEL.FindCall_labelX(DmgIntro, "DmgLabel");
        M3CC_LABEL.SetTeLabelScale(sumDmgLabel, M3CC_LABEL.FONT_COUNT_002);
        string t = mb.GetLangByTag("boss_my_num");
        sumDmgLabel.text = string.Format(t, string.Empty);

        sumCupNumLabel = M3CC_LABEL.FindCall_labelX(DmgIntro, "CupNum");
        M3CC_LABEL.SetTeLabelScale(sumCupNumLabel, M3CC_LABEL.FONT_COUNT_002);
        sumCupNumLabel.text = string.Format("{0}", BossLastKiller.nGotBossCupNum);

        sumCupLabel = M3CC_LABEL.FindCall_labelX(DmgIntro, "CupLabel");
        M3CC_LABEL.SetTeLabelScale(sumCupLabel, M3CC_LABEL.FONT_COUNT_002);
        t = mb.GetLangByTag("boss_my_cup");
        sumCupLabel.text = string.Format(t, string.Empty);
    }

    /// <summary>
    /// Sets the title, tab captions and column heads; the chat label starts hidden until
    /// CheckUpdateLastChatText finds a message.
    /// </summary>
    void InitTabBiaoTi()
    {
        if (this.boardUI == null)
        {
            return;
        }

        boardUI.biaoTi.text = mb.GetLangByTag("world_boss_kill");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        boardUI.biaoTiTab1.text = mb.GetLangByTag("world_boss_man");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTiTab2.text = mb.GetLangByTag("world_boss_horde");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);

        RankLabel.text = mb.GetLangByTag("RankScene_rank");
        M3CC_LABEL.SetTeLabelScale(RankLabel, M3CC_LABEL.FONT_MEMO_004);
        DamageLabel.text = mb.GetLangByTag("RankBossDamage");
        M3CC_LABEL.SetTeLabelScale(DamageLabel, M3CC_LABEL.FONT_MEMO_004);
        CupLabel.text = mb.GetLangByTag("RankBossCup");
        M3CC_LABEL.SetTeLabelScale(CupLabel, M3CC_LABEL.FONT_MEMO_004);
        RankNamedLabel.text = mb.GetLangByTag("RankBossMan");
        M3CC_LABEL.SetTeLabelScale(RankNamedLabel, M3CC_LABEL.FONT_MEMO_004);

        M3CC_LABEL.SetTeLabelScale(chatBtnLabel, M3CC_LABEL.FONT_CHAT_001);
        M3CC_LABEL.SetTeLabelInst(chatBtnLabel, false);
    }

    /// <summary>
    /// True only when the current boss has a card and its byStatus2 is 0 or 2; a missing card gives
    /// false.
    /// </summary>
    public static bool WorldBossIsDead()
    {
        Dictionary<int, BossSCard> _dusBossGotMap = BossData.s_BossGotMap;
        if (_dusBossGotMap.ContainsKey(M3BossChannel.kID_WorldBoss))
        {
            BossSCard _KID = _dusBossGotMap[M3BossChannel.kID_WorldBoss];
            return (_KID.byStatus2 == 0 || _KID.byStatus2 == 2);
        }
        return false;
    }

    /// <summary>
    /// The static pair is cleared at once, but DismissPanel runs only when the fade-out finishes,
    /// and touch protection is released after it.
    /// </summary>
    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        M3BossChannel.kSC_WorldBoss = string.Empty;
        M3BossChannel.kID_WorldBoss = 0;

        M3GameTe.TouchProtect(true);
        SFader_s.SetOnFinished(DismissPanel, true);
        SFader_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }


    /// <summary>
    /// The cost comes from GetCmndef(78, 1) and is checked against the player's nGem13 before any
    /// dialog opens. With a cost of 5 and 3 owned, only the "pleaseBuyGem" message shows; with 5
    /// owned, a confirm dialog shows the cost and its OK sends the request.
    /// </summary>
    void M3UI_onSpeedUpHandler(GameObject go)
    {
        int needGem13 = (int)xd_gameware.GetCmndef(78, 1);
        int mOwnGem13 = (int)ChaID.sData.nGem13;
        if (mOwnGem13 < needGem13)
        {
            string t = mb.GetLangByTag("pleaseBuyGem");
            M3UIAck.GO_ack(t, null);
            return;
        }

        string ask = mb.GetLangByTag("speedUp");
        string name = string.Format(ask, needGem13);
        M3UIConfirm kWin = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (kWin == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        kWin.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateFader, true);
        kWin.AddOnFinished(kWin.M3UI_DOUpdateScaler, true);

        kWin.M3UC_SetChoice(1);

        kWin.Build(name, M3UI_onSetcdClear_OkDelegate);
        kWin.Popup(M3UI2DParent.DEPTH_TOP5);
    }

    void M3UI_onSetcdClear_OkDelegate()
    {
        // Runs only from the confirm dialog's OK and sends mode 2 for the current boss.
        BossData.ReqBossGot(2, M3BossChannel.kID_WorldBoss);
    }

    /// <summary>
    /// Zeroes the card's cooldown fields, then re-runs ToBuild_setcd. For a status-1 card this
    /// enables the challenge button and hides speed-up. Begin(0) then starts a Cooldown that reads
    /// the end time 0, skips its loop and only clears the fields again.
    /// </summary>
    public static void StatsBossGotSetcdClear()
    {
        Dictionary<int, BossSCard> _DIC = BossData.s_BossGotMap;
        if (_DIC.ContainsKey(kID_WorldBoss))
        {
            BossSCard _KID = _DIC[kID_WorldBoss];
            _KID.EndResCDSecs = 0;
            _KID.nTimeout3 = 0;
            _DIC[kID_WorldBoss] = _KID;
        }

        M3BossChannel tUI = M3UI2DParent.Find<M3BossChannel>();
        if (tUI == null)
        {
            return;
        }
        tUI.ToBuild_setcd();
    }

    /// <summary>
    /// A player with alliance id 0 gets the "Not_have_Alliance" message and nothing else happens.
    /// </summary>
    void M3UI_onKilledHandler(GameObject go)
    {
        if (ChaID.sData.qwHordeID91 == 0)
        {
            string t = mb.GetLangByTag("Not_have_Alliance");
            M3UIAck.GO_ack(t, null);
            return;
        }

        // The shared combat globals are filled before M3UIDefended is built: combat type 8, this
        // boss as target object and its name, and zero for everything else.
        CombatSCard.SID_gamelvl = 0;
        M3CC_COMBAT.PosX = 0;
        M3CC_COMBAT.PosY = 0;
        M3CC_COMBAT.CombatType = 8;
        M3CC_COMBAT.szName = kSC_WorldBoss;
        M3CC_COMBAT.qwObjID = (ulong)kID_WorldBoss;
        M3CC_COMBAT.ScoutType = 0;
        M3CC_COMBAT.BookObj = 0;
        M3CC_COMBAT.byResByAct = 0;
        M3CC_COMBAT.byFarm = 0;
        M3CC_COMBAT.wUseItem1 = 0;
        M3CC_COMBAT.wUseItem2 = 0;

        M3CC_SHIP_DEFIND.COMBAT_SetZero();
        M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();

        M3CC_LABEL.PlayButtonSound();

        M3UIDefended kWin = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
        if (kWin == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);

        M3CC_CHECKPOINT.CHECKPOINT_STLast();
        kWin.SetSelectState(2);
        kWin.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        kWin.AddOnSlideTo(kWin.M3UI_DOUpdateMarker, true);
        kWin.Build();
        float tDEPTH = M3UI2DParent.GetNearDEPTH<M3BossChannel>(M3UI2DParent.DEPTH_TOP5);
        kWin.ToSlide(tDEPTH);
    }

    /// <summary>
    /// M3BossItem adds this as a finished callback when it pops this panel up.
    /// </summary>
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    /// <summary>
    /// Capacity is forced to 0 so ToBuild_rank always sees a changed count and re-lays the list.
    /// With 10 rows and 10 entries, it would otherwise only refresh them in place.
    /// </summary>
    void M3UI_onSecondTabCheck()
    {
        TeRoll.SetCapacity(0);
        ToBuild();
    }

    /// <summary>
    /// In category 1 the damage column is hidden and CupLabel shows the damage heading; category 2
    /// shows both columns with the cup heading.
    /// </summary>
    void M3UI_onTabCheckMan()
    {
        M3CC_BOSS_LIST.IDs_boss_cates = 1;
        M3CC_LABEL.SetTeLabelInst(DamageLabel, false);
        RankNamedLabel.text = mb.GetLangByTag("RankBossMan");
        CupLabel.text = mb.GetLangByTag("RankBossDamage");
        M3UI_onSecondTabCheck();
    }

    void M3UI_onTabCheckHorde()
    {
        M3CC_BOSS_LIST.IDs_boss_cates = 2;
        M3CC_LABEL.SetTeLabelInst(DamageLabel, true);
        RankNamedLabel.text = mb.GetLangByTag("RankBossHorde");
        CupLabel.text = mb.GetLangByTag("RankBossCup");
        M3UI_onSecondTabCheck();
    }

    /// <summary>
    /// Only category 1 builds directly here; for any other category, tab 1 is activated instead.
    /// The chat preview is refreshed either way.
    /// </summary>
    public void Build()
    {
        if (boardUI == null)
        {
            return;
        }

        if (M3CC_BOSS_LIST.IDs_boss_cates == 1)
        {
            ToBuild();
        }
        else
        {
            boardUI.tabCheck1.Activate();
        }

        CheckUpdateLastChatText();
    }

    void ToBuild()
    {
        ToBuild_rank();
        ToBuild_boss();
        ToBuild_dmg();
        ToBuild_setcd();
    }

    /// <summary>
    /// Shows at most 10 rows. With 14 entries and Capa already 10, the rows are refreshed in place,
    /// and only if the panel is active. With 7 entries and Capa 10, the list is reset to the top
    /// and resized to 7.
    /// </summary>
    void ToBuild_rank()
    {
        M3CC_BOSS_LIST.CopyBossKillToList();
        int myCapa = Mathf.Min(10, M3CC_BOSS_LIST.IDs_kill.Count);
        if (myCapa != TeRoll.Capa)
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(myCapa);
        }
        else if (NGUITools.GetActive(this.gameObject))
        {
            ToBuild_kill();
        }
    }

    void ToBuild_dmg()
    {
        sumDmgNumLabel.text = Currency.get_dot_2(BossLastKiller.nBossDmgNum);
        sumCupNumLabel.text = string.Format("{0}", BossLastKiller.nGotBossCupNum);
    }

    /// <summary>
    /// The green-tagged boss name is put before the title only when the boss id has an entry in
    /// boss_app_map.
    /// </summary>
    void ToBuild_boss()
    {
        string name = mb.GetLangByTag("world_boss_kill");
        int bossId = M3BossChannel.kID_WorldBoss;
        if (mb_boss_sp.boss_app_map.ContainsKey(bossId))
        {
            string champax = string.Format("[77D966]'{0}'[-]", M3BossChannel.kSC_WorldBoss);
            boardUI.biaoTi.text = string.Format("{0}{1}", champax, name);
        }
        else
        {
            boardUI.biaoTi.text = name;
        }
    }

    /// <summary>
    /// The label is hidden first, so it stays hidden when there is no chat. SetChatIconInst fills
    /// it from the newest entry, and the local ref values only receive its outputs.
    /// </summary>
    void CheckUpdateLastChatText()
    {
        M3CC_LABEL.SetTeLabelInst(chatBtnLabel, false);

        List<ChatSCard> mRecordAsList = ChatData.s_ChatList;   // 是否有聊天记录
        if (mRecordAsList.Count < 1)
        {
            return;
        }

        string tName = "...";
        string tText = string.Empty;
        string label = string.Empty;
        int tColor = 0;

        M3CC_LABEL.SetTeLabelInst(chatBtnLabel, true);
        ChatSCard mLastChat = mRecordAsList[mRecordAsList.Count - 1];
        ChatList.SetChatIconInst(null, this.chatBtnLabel, mLastChat, ref tColor, ref tName, ref tText, ref label);
    }

    /// <summary>
    /// The running countdown is stopped first, so the Begin below never leaves two of them updating
    /// TimeoutLabel.
    /// </summary>
    void ToBuild_setcd()
    {
        StopCoroutine("Cooldown");
        M3CC_LABEL.SetButtonIcon(speedUpButton, false);
        if (BossData.s_BossGotMap.ContainsKey(M3BossChannel.kID_WorldBoss))
        {
            BossSCard _KID = BossData.s_BossGotMap[M3BossChannel.kID_WorldBoss];
            // In status 1, speed-up shows only while nTimeout3 > 0, and the challenge button is
            // usable only when it is 0. Any other status hides challenge and shows last-kill when
            // BossLastKiller.nBossID1 is this boss.
            if (_KID.byStatus2 == 1)
            {
                M3CC_LABEL.SetButtonIcon(speedUpButton, _KID.nTimeout3 > 0);
                bool cabBeKilled = (_KID.nTimeout3 == 0 && _KID.byStatus2 == 1);
                M3CC_LABEL.SetImageButtonInst(killedButton, cabBeKilled);
                M3CC_LABEL.SetButtonIcon(killedButton, true);
                M3CC_LABEL.SetButtonIcon(lastKillButton, false);
                Begin(_KID.EndResCDSecs);
            }
            else
            {
                bool HasLastKiller = BossLastKiller.nBossID1 == M3BossChannel.kID_WorldBoss;
                M3CC_LABEL.SetButtonIcon(killedButton, false);
                M3CC_LABEL.SetButtonIcon(lastKillButton, HasLastKiller);
            }
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(killedButton, false);
            M3CC_LABEL.SetButtonIcon(lastKillButton, false);
        }
    }

    /// <summary>
    /// The coroutine is started by name so the StopCoroutine("Cooldown") calls can find and stop
    /// it.
    /// </summary>
    void Begin(int EndTimeSecs)
    {
        StartCoroutine("Cooldown", EndTimeSecs);
    }

    /// <summary>
    /// The end time is read again from the card rather than taken from EndTimeSecs. With end 1000
    /// and now 997, the label shows 3, 2, 1 and then 0 at one-second steps before the loop exits.
    /// </summary>
    IEnumerator Cooldown(int EndTimeSecs) // 以秒为单位
    {
        string sFrom = mb.GetLangByTag("World_boss_next_attack");
        int now = xd_gameware.GetCurTime();
        int EndResCDSecs = 0;
        if (BossData.s_BossGotMap.ContainsKey(M3BossChannel.kID_WorldBoss))
        {
            BossSCard _KID = BossData.s_BossGotMap[M3BossChannel.kID_WorldBoss];
            EndResCDSecs = _KID.EndResCDSecs;
        }

        int secs = EndResCDSecs - now;
        while (secs > 0)
        {
            secs = EndResCDSecs - xd_gameware.GetCurTime();
            string ps = StringTime.getStringFromSecs(secs);
            TimeoutLabel.text = string.Format(sFrom, ps);
            yield return CoroutineTool.waitForSeconds_1;
        }

        // Once time runs out, the card's timeout fields are cleared, and the challenge button is
        // enabled if the status is still 1.
        if (BossData.s_BossGotMap.ContainsKey(M3BossChannel.kID_WorldBoss))
        {
            BossSCard _KID = BossData.s_BossGotMap[M3BossChannel.kID_WorldBoss];
            _KID.nTimeout3 = 0;
            _KID.EndResCDSecs = 0;
            BossData.s_BossGotMap[M3BossChannel.kID_WorldBoss] = _KID;
            bool cabBeKilled = (_KID.nTimeout3 == 0 && _KID.byStatus2 == 1);
            M3CC_LABEL.SetImageButtonInst(killedButton, cabBeKilled);
        }

        EndResCDSecs = 0;
        M3CC_LABEL.SetButtonIcon(speedUpButton, false);
    }

    void ToBuild_kill()
    {
        ScrollSurface[] tables = TeRoll.GetTab();
        for (int i = 0, max_iMax = tables.Length; i < max_iMax; ++i)
        {
            M3BossKill item = tables[i] as M3BossKill;
            item.ToBuild_pub();
        }
    }

    /// <summary>
    /// The whisper target is cleared so the chat opens without one.
    /// </summary>
    void M3UI_onBossChatHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();

        M3UIChat kWin = M3UI2DParent.GetOrCreateFrame<M3UIChat>();
        if (kWin == null)
        {
            return;
        }

        M3CC_CHAT_LIST.ToWhisperName = string.Empty;
        M3GameTe.TouchProtect(true);
        kWin.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        kWin.Build();
        float tDEPTH = M3UI2DParent.GetNearDEPTH<M3BossChannel>(M3UI2DParent.DEPTH_TOP4);
        kWin.ToSlide(tDEPTH);
    }

    /// <summary>
    /// Full rebuild of an open panel, title included.
    /// </summary>
    public static void StatsBossKilledUpdate()
    {
        M3BossChannel tUI = M3UI2DParent.Find<M3BossChannel>();
        if (tUI == null)
        {
            return;
        }
        tUI.ToBuild();
    }

    /// <summary>
    /// Same as the full rebuild, except that the title is not rebuilt.
    /// </summary>
    public static void StatsBossDmgUpdate()
    {
        M3BossChannel tUI = M3UI2DParent.Find<M3BossChannel>();
        if (tUI == null)
        {
            return;
        }
        tUI.ToBuild_rank();
        tUI.ToBuild_dmg();
        tUI.ToBuild_setcd();
    }

    /// <summary>
    /// Does nothing when no panel is open. The reply callback is set before the mode 1 request so
    /// its result runs StatsBossDmgUpdate.
    /// </summary>
    public static void StatsBossKilledGotOnce()
    {
        M3BossChannel tUI = M3UI2DParent.Find<M3BossChannel>();
        if (tUI == null)
        {
            return;
        }

        BossData.onAckBossGotRst = StatsBossDmgUpdate;
        BossData.ReqBossGot(1, M3BossChannel.kID_WorldBoss);
    }

    /// <summary>
    /// The timeout comes from GetCmndef(77, 120). With 120 and now 5000, nTimeout3 becomes 120 and
    /// EndResCDSecs 5120. The challenge button is only disabled; no countdown is started here.
    /// </summary>
    public static void StatsBossKilledSetcd120()
    {
        int _now = xd_gameware.GetCurTime();
        int _t3 = (int)xd_gameware.GetCmndef(77, 120);

        Dictionary<int, BossSCard> _DIC = BossData.s_BossGotMap;
        if (_DIC.ContainsKey(M3BossChannel.kID_WorldBoss))
        {
            BossSCard _KID = BossData.s_BossGotMap[M3BossChannel.kID_WorldBoss];
            _KID.nTimeout3 = _t3;
            _KID.EndResCDSecs = _t3 + _now;
            _DIC[M3BossChannel.kID_WorldBoss] = _KID;
        }

        M3BossChannel tUI = M3UI2DParent.Find<M3BossChannel>();
        if (tUI == null)
        {
            return;
        }
        M3CC_LABEL.SetImageButtonInst(tUI.killedButton, false);
    }

    /// <summary>
    /// Unlike CheckUpdateLastChatText, an empty chat list returns before the label is touched, so
    /// an existing preview stays.
    /// </summary>
    public static void ToSetBossChatLast()
    {
        List<ChatSCard> mRecordAsList = ChatData.s_ChatList;   // 是否有聊天记录
        if (mRecordAsList.Count < 1)
        {
            return;
        }

        M3BossChannel tUI = M3UI2DParent.Find<M3BossChannel>();
        if (tUI == null)
        {
            return;
        }

        tUI.CheckUpdateLastChatText();
    }
}
