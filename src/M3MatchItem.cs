
/// <summary>
/// Renders one row of the arena opponent list and starts info lookups and challenges against that
/// opponent. Setting gid or calling ResetItem only flags the row, and LateUpdate then rebuilds it
/// once from M3CC_ARENA.GetMatch(gid). A fight click checks that a defense exists and asks for
/// confirmation. On confirmation it fills M3CC_COMBAT for combat type 5 and sends the six defense
/// mirrors. After the start and combat-data replies, it opens the combat view with both sides'
/// names and levels.
/// </summary>
public class M3MatchItem : ScrollSurface {

	public UnityEngine.GameObject fightButton;
	public UnityEngine.GameObject infoButton;

	public UILabel ladLabel;
	public UILabel namedLabel;
	public UILabel chaLevelLabel;

	bool hasChanged = false;
	int mAutoItemID = 0;

	public void Init() {
		UIEventListener.Get(fightButton).onClick = M3AF_onFightHandler;
		UIEventListener.Get(infoButton).onClick = M3AF_onInfoHandler;

		M3CC_LABEL.SetTeLabelScale(ladLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(chaLevelLabel, M3CC_LABEL.FONT_MEMO_004);
	}
	void ToBuild(ArenaSCard newArena) {
		ladLabel.text = string.Format("{0}", newArena.nID1);
		namedLabel.text = newArena.szName3;
		chaLevelLabel.text = string.Format("{0}", newArena.byLevel5);

        // Fight is enabled only while byResTimes4 is at least 1 and wResCD5 is not positive. For
        // example, 0 remaining, or 1 remaining with a cooldown of 30, greys it out.
        bool cas = (M3CC_ARENA.byResTimes4 < 1);
        bool debug = (cas || M3CC_ARENA.wResCD5 > 0);
        M3CC_LABEL.SetImageButtonInst(fightButton, false == debug);
	} 

    public override int gid {
        set {
            mAutoItemID = value;
            hasChanged = true;
        }
        get { return mAutoItemID; }
    }

    public override void ResetItem()
    {
        hasChanged = true;
    }

	void LateUpdate() {
		// The flag is cleared before the lookup, so a gid with no match leaves the row as it was
		// until gid is set again or ResetItem is called.
		if (hasChanged) {
			hasChanged = false;

            {
                var one = M3CC_ARENA.GetMatch(mAutoItemID);
                if (one == null) return;

                ToBuild(one);
                return;
            }
		}
	}

    /// <summary>
    /// Same rebuild as LateUpdate, done at once and without touching the flag.
    /// </summary>
    public void ToBuild_now() {
        var one = M3CC_ARENA.GetMatch(mAutoItemID);
        if (one == null) return;

        ToBuild(one);
    }

	void M3AF_onInfoHandler(UnityEngine.GameObject go) {
		M3CC_LABEL.PlayButtonSound();

		var one = M3CC_ARENA.GetMatch(mAutoItemID);
		if (one == null) return;

		// Requests the opponent's character data by name; the reply opens the detail frame in
		// M3AF_onAckGetChaChatRst.
		ChatData.onAckGetChaChatRst = M3AF_onAckGetChaChatRst;
		ChatData.ReqGetChaInChat(one.szName3);
		return;
	}

	void M3AF_onAckGetChaChatRst() {
		var herFrame = M3UI2DParent.GetOrCreateFrame<M3SIDChat>();
        if (herFrame == null) return;

        // Input stays blocked from here until the frame's finish callbacks run.
        M3GameTe.TouchProtect(true);
        herFrame.AddOnFinished(M3GameTe.TouchProtect_dis, true);

        herFrame.AddOnFinished(herFrame.M3UI_DOUpdateScaler, true);
        herFrame.AddOnFinished(herFrame.M3UI_DOUpdateFader, true);
        herFrame.Build(2);

        float depth = M3UI2DParent.GetNearDEPTH<M3UIArena>(M3UI2DParent.DEPTH_TOP3);
        herFrame.Popup(depth);
	}

    void completeCallback_s() {
    }

	void M3AF_onFightHandler(UnityEngine.GameObject go) {
		M3CC_LABEL.PlayButtonSound();
		// Without an arena defense set up, the player gets the needFleet notice instead of a
		// confirmation.
		if (M3CC_ARENA.IsNullMirror()) {
			string str = mb.GetLangByTag("needFleet");
			M3UIAck.GO_ack(str, null);
			return;
		}

		var match = M3CC_ARENA.GetMatch(mAutoItemID);
		if (match == null) return;

		var herFrame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (herFrame == null) return;

		string str2 = mb.GetLangByTag("sure_challenge_player");
		string str3 = string.Format(str2, match.szName3);
        M3GameTe.TouchProtect(true);
        herFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);

		herFrame.AddOnFinished(herFrame.M3UI_DOUpdateFader, true);
		herFrame.AddOnFinished(herFrame.M3UI_DOUpdateScaler, true);
		herFrame.M3UC_SetChoice(1);
		herFrame.Build(str3, M3MAF_Fight_callback);
		herFrame.Popup(M3UI2DParent.DEPTH_TOP4);
	}

	void M3MAF_Fight_callback() {
		// Looks the match up again; if it is gone, nothing starts and the dialog is not destroyed.
		var match = M3CC_ARENA.GetMatch(mAutoItemID);
		if (match == null) return;

		M3UI2DParent.DestroyFrame<M3UIConfirm>();

		// Every combat field is reset so that values from an earlier combat do not carry into this
		// arena fight (type 5, target qwChaID2).
		CombatSCard.SID_gamelvl = 0;
		M3CC_COMBAT.PosX = 0;
		M3CC_COMBAT.PosY = 0;
		M3CC_COMBAT.CombatType = 5;
		M3CC_COMBAT.qwObjID = match.qwChaID2;
        M3CC_COMBAT.ScoutType = 0;
		M3CC_COMBAT.byFarm = 0;
        M3CC_COMBAT.byResByAct = 0;
        M3CC_COMBAT.wUseItem1 = 0;
        M3CC_COMBAT.wUseItem2 = 0;

		SetStartCombat_now();
	}

	void SetStartCombat_now() {
		// The buffer holds six Mirror structs back to back, and defense i is copied into bytes
		// i*size through (i+1)*size - 1.
		int pad_size = 6 * xd_gameware.getsize<Mirror>();
		byte[] mirrors = new byte[pad_size];
		System.Array.Clear(mirrors, 0, mirrors.Length);

		int tokenHero = M3CC_ARENA.SID_Hero;

		for (int i = 0; i < 6; ++i) {
			var her = M3CC_ARENA.Defenses[i];
			var ba = xd_pack.StructToByte(her);
            int step = xd_gameware.getsize<Mirror>();
			System.Array.Copy(ba, 0, mirrors, i * step, step);
		}

		CombatData.onAckStartCombatRst = M3AF_onAckStartCombatRst;
		CombatData.ReqStartCombat(0, 0, tokenHero, mirrors, mirrors.Length);
	}

	void M3AF_onAckStartCombatRst(ulong qwTEID, ulong qwCombatID, int ms) {
		M3UIArena.SetFirstGotRankFalse();

		// Continues only for arena combats whose match still exists: it registers for the combat
		// data and waits on command 102.
		if (M3CC_COMBAT.CombatType == 5) {
			var match = M3CC_ARENA.GetMatch(mAutoItemID);
			if (match == null) return;

			StoryData.SetOnCombatDataRst(M3AF_onAckCombatDataRst, true);
			M3UIWaiting.AddWaitingCmd(102);
		}
	}

	void M3AF_onAckCombatDataRst() {
        // Source code 3, plus the player's and the opponent's names and levels, go to the combat
        // view before it opens.
        CombatSCard.OpFromGUI = 3;

		var match = M3CC_ARENA.GetMatch(mAutoItemID);
		CombatSCard.A_sideName = ChaID.szCharName;
		CombatSCard.A_sideLvl = ChaID.sData.byLevel3;
		CombatSCard.D_sideName = match.szName3;
		CombatSCard.D_sideLvl = match.byLevel5;
		CombatSCard.D_sideAssist = string.Empty;

		M3UICombat.M3UI_DOCombatUI_canpopo();
		M3UIArena.StatsArenaMatchStatus_now();
	}
}
