/*
 * Drives one row of the scrolling technology list. A row shows either a tech with its unlock
 * requirement and next-level research time, or a research job in progress with a countdown and
 * buttons to speed up, finish free, cancel or ask the alliance for help. Setting gid or calling
 * ResetItem only marks the row dirty, and LateUpdate rebuilds it once per frame through
 * ToBuild_now. ToBuild_now clears the row with ForceNoMatch, then picks ToBuild_Te when TechUpMap
 * holds a job for the tech, and ToBuild otherwise. AutoTechTEID ties the row to its entry in
 * TechData.s_TechTeMap, and each server request registers its result callback before it is sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M3TechItem : ScrollSurface 
{
	/// <summary>
	/// Key of the research job in TechData.s_TechTeMap; ForceNoMatch and ToBuild_now reset it to 0
	/// when the row shows no job.
	/// </summary>
	ulong	AutoTechTEID = 0;
	/// <summary>
	/// Job type from the entry's byTEType5. ToBuild_Te treats 0 as running and 1 as waiting in
	/// queue; the value is also sent with cancel requests.
	/// </summary>
	int 	AutoTEType = 0;

	public UISprite Updown;
	
	UILabel namedLabel;		// color in jieshu
	UILabel MaxLevelLabel;	// MaxLevel
	
	public GameObject TeCol;	// collider
	
	public GameObject Intro;	// reuse "Techics.icon"
	UILabel canUnlockLabel;
	public UISprite techTeIcon;
	
	public GameObject clockIcon;
	public UILabel timeCountLabel;
	public GameObject infoButton;

	/*Operator*/
	public GameObject opFree;	UILabel FreeBtnLabel;
	public GameObject opGE;
	public GameObject opCancel;
	public GameObject opFinite;
	public GameObject opHordeHelp;

	public UISlider researchStatus;
	public UILabel techCountdown;

	/// <summary>
	/// Absolute end time of the job, compared against xd_gameware.GetCurTime in Countdown and
	/// passed to GetGemsForFinite.
	/// </summary>
	int BuildEndTimeSec = 0;

	int AutoTechID = 0;
	int UnlockGrade = 1;
	/// <summary>
	/// Full research duration, used as the progress denominator. ToBuild_Te resets it to 1 before
	/// its lookup, so a missing tech_map entry still leaves a nonzero divisor.
	/// </summary>
	int BuildTimeout= 1;
	int mAutoItemID;

	bool canBeUsed;
	/// <summary>
	/// Dirty flag consumed by LateUpdate.
	/// </summary>
	bool hasChanged;

	IconAtlasList	mAtlas;

	public void Init()
	{
		UIEventListener.Get(TeCol).onClick = M3UI_onSelectHandler;
		UIEventListener.Get(opFinite).onClick = M3UI_onFiniteHandler;
		UIEventListener.Get(opCancel).onClick = M3UI_onCancelHandler;
		UIEventListener.Get(opHordeHelp).onClick = M3UI_onHordeHelpHandler;
		UIEventListener.Get(opFree).onClick = M3UI_onAccesFreeHandler;

		UIEventListener.Get(infoButton).onClick = M3UI_onInfoButtonHandler;

		// Child labels are found by name under Intro.
		MaxLevelLabel = M3CC_LABEL.FindCall_labelX(Intro, "MaxLevel");
		canUnlockLabel = M3CC_LABEL.FindCall_labelX(Intro, "canUnlock");
		namedLabel = M3CC_LABEL.FindCall_labelX(Intro, "nameLabel");

		FreeBtnLabel = M3CC_LABEL.FindCall_labelX(opFree, "Label");
		FreeBtnLabel.text = mb.GetLangByTag("accelerateFree");

		// Starts the row in its blank state until the first rebuild.
		ForceNoMatch();
		M3CC_LABEL.SetTeLabelScale(FreeBtnLabel, M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(MaxLevelLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(timeCountLabel, M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(canUnlockLabel, M3CC_LABEL.FONT_STATUS);
	}

	void M3UI_onAccesFreeHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		UpgradeData.onAckTEBuildFiniteRst = M3UI_onAckTETechFiniteRst;
		// Asks the server to finish the job for free; on success, state 2 disables the operator
		// buttons.
		UpgradeData.ReqTEBuildFinite(AutoTechTEID);
	}

	void M3UI_onInfoButtonHandler(GameObject go)
	{
		if(mb.tech_app_map.ContainsKey(AutoTechID)) {
			// The tooltip is placed at a depth near the tech center's top layer so it draws above
			// the list.
			float zOffsetY = M3UI2DParent.GetNearDEPTH<M3UITechCenter>(M3UI2DParent.DEPTH_TOP3);

			mb_tech_app P = mb.tech_app_map[AutoTechID];
			string szTIPS = mb.GetLangByTag(P.szDesc);
			M3TearIntro.M3UI_GotoIntro_px(szTIPS, zOffsetY);
		}
	}

	// Manually ForceNoMatch sth. when AutoTech doesn't find anything.
	void ForceNoMatch()
	{
		// Resets the row to blank: job key cleared, all labels, icons and buttons hidden, and the
		// countdown stopped through UpdateTECancel.
		AutoTechTEID = 0;

		M3CC_LABEL.SetTeIconInst(techTeIcon, false);
		M3CC_LABEL.SetTeLabelInst(canUnlockLabel, false);
		M3CC_LABEL.SetTeLabelInst(MaxLevelLabel, false);
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);

		M3CC_LABEL.SetTeIconInst(Updown, false);
		M3CC_LABEL.SetTeColInst(TeCol, false);

		M3CC_LABEL.SetButtonIcon(opFree, false);

		M3CC_LABEL.SetButtonIcon(infoButton, false);

		SetClockIcon(this, false);
		UpdateTECancel(false);

		SetResearchTe(this, false);
	}

	
	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	public override int gid {
		get { return mAutoItemID; }
		// Any assignment marks the row dirty, so several changes within a frame cost a single
		// rebuild in LateUpdate.
		set { mAutoItemID = value; hasChanged = true; }
	}

	public override void ResetItem()
	{
		hasChanged = true;
	}
// ScrollPhase1
	public void disCollider(bool b)
	{
		// With a job running, the row tap and the info button stay off whatever b is. Otherwise,
		// if b is set, the tap works only when unlocked and the info button shows only when
		// locked. The operator colliders follow b directly.
		Dictionary<ulong, TETech> teTechMap = TechData.s_TechTeMap;

		if(teTechMap.ContainsKey(AutoTechTEID)) {
			M3CC_LABEL.SetTeColInst(TeCol, false);
			M3CC_LABEL.SetButtonIcon(infoButton, false);
		} else {
			Dictionary<int, mb_tech_limit> techLimitMap = mb.tech_limit_map;
			if(techLimitMap.ContainsKey(AutoTechID)) {
				int techLevel = M3CC_TECH_LIST.ccTechLevel;
				mb_tech_limit t = techLimitMap[AutoTechID];
				// With nUnlockGrade 5 and ccTechLevel 3 the tech is locked, so the collider is off
				// and the info button is on while b is true.
				M3CC_LABEL.SetTeColInst(TeCol, b && ! (t.nUnlockGrade > techLevel));
				M3CC_LABEL.SetButtonIcon(infoButton, b && (t.nUnlockGrade > techLevel));
			} else {
				M3CC_LABEL.SetTeColInst(TeCol, false);
				M3CC_LABEL.SetButtonIcon(infoButton, false);
			}
		}

		M3CC_LABEL.SetTeColInst(opFinite, b);
		M3CC_LABEL.SetTeColInst(opCancel, b);
		M3CC_LABEL.SetTeColInst(opFree,   b);
	}
	
	// ToBuild for upgrade Tech only
	public void ToBuild()
	{
		// Shown in the max-level text when the tech has no display record.
		string szName = "...";
		Dictionary<int, mb_tech_limit> techLimitMap = mb.tech_limit_map;
		
		if(techLimitMap.ContainsKey(AutoTechID)) {
			int techLevel = M3CC_TECH_LIST.ccTechLevel;
			mb_tech_limit t = techLimitMap[AutoTechID];
			
			UnlockGrade = t.nUnlockGrade;
			
			// Stays 0 when the player has not researched this tech, so the name shows level 0.
			int psLevel = 0;
			if(TechData.s_TechMap.ContainsKey(AutoTechID)) {
				TechSCard E = TechData.s_TechMap[AutoTechID];	// Player's
				psLevel = E.nLevel;
			}

			if(mb.tech_app_map.ContainsKey(AutoTechID)) {
				mb_tech_app P = mb.tech_app_map[AutoTechID];

				szName = mb.GetLangByTag(P.szName);
				string FORMAT = mb.GetLangByTag("nameLevelColorDesc1");
				namedLabel.text = string.Format(FORMAT, szName, psLevel);
				M3CC_LABEL.SetTeLabelInst(namedLabel, true);
				
				mAtlas.SetSprite(techTeIcon, P.szIconAddr);
				M3CC_LABEL.SetTeIconInst(techTeIcon, true);
			}
			
			// 第1步: 决定CollidVisb
			M3CC_LABEL.SetTeColInst(TeCol, t.nUnlockGrade <= techLevel);
			
			// Locked: only the required tech level is shown, and the clock, time and max-level
			// label keep the blank state from ForceNoMatch.
			if(t.nUnlockGrade > techLevel) {
				string FORMAT = mb.GetLangByTag("technology_level_require");
				canUnlockLabel.text = string.Format(FORMAT, t.nUnlockGrade);
			}
			else {	// Unlock
				// 第2步：决定Open/Close在Tech到达上限
				// 第3步：显示有ClockIcon/Wait+NOClock
				int NEXT_LEVEL_KNOWN = mb.PosAndIDToU16(AutoTechID, psLevel+1);
				if(mb.tech_map.ContainsKey(NEXT_LEVEL_KNOWN)) {
					SetClockIcon(this, t.nUnlockGrade <= techLevel);
					// ToMaxLevel_tech also turns TeCol back on, which matches this unlocked
					// branch.
					ToMaxLevel_tech(szName, false);

					int TECH_TIMEOUT = M3CC_TECH.GetTechDevTime(NEXT_LEVEL_KNOWN);
					timeCountLabel.text = StringTime.getStringFromSecs(TECH_TIMEOUT);
				}
				else {
					SetClockIcon(this, false);
					ToMaxLevel_tech(szName, true);		//Reach max level
				}
			}
			
			// 第4步：显示Ack||Unack
			M3CC_LABEL.SetTeLabelInst(canUnlockLabel, t.nUnlockGrade > techLevel);
			// Updown and the unlock text are mutually exclusive, and both follow the same unlock
			// comparison.
			M3CC_LABEL.SetTeIconInst(Updown,		   t.nUnlockGrade <= techLevel);
			M3CC_LABEL.SetButtonIcon(infoButton, t.nUnlockGrade > techLevel);
		} // mb.tech_limit
	}

	// ToBuild for auto-matching tech only
	public void ToBuild_Te()
	{
		M3CC_LABEL.SetButtonIcon(infoButton, false);

		// Relies on AutoTechTEID being present in s_TechTeMap; the indexer throws
		// KeyNotFoundException otherwise.
		TETech T = TechData.s_TechTeMap[AutoTechTEID];
		int ExistTechLevel = 0;
		if(TechData.s_TechMap.ContainsKey(AutoTechID)) {
			TechSCard E = TechData.s_TechMap[AutoTechID];	// Player's
			ExistTechLevel = E.nLevel;
		}

		AutoTEType = T.byTEType5;	// Save the type of Tech Matched

		#region dataTE.do: namedLabel, techTeIcon
		// A row with a job is never tappable.
		M3CC_LABEL.SetTeColInst(TeCol, false);	
		if(mb.tech_app_map.ContainsKey(AutoTechID)) {
			mb_tech_app P = mb.tech_app_map[AutoTechID];

			string szName = mb.GetLangByTag(P.szName);
			string FORMAT = mb.GetLangByTag("nameLevelColorDesc1");
			namedLabel.text = string.Format(FORMAT, szName, ExistTechLevel);
			M3CC_LABEL.SetTeLabelInst(namedLabel, true);
			
			mAtlas.SetSprite(techTeIcon, P.szIconAddr);
			M3CC_LABEL.SetTeIconInst(techTeIcon, true);
		}
		#endregion

		#region accele operator
		BuildTimeout = 1;
		// byLevel3 is the level the job researches, and its development time becomes the progress
		// denominator.
		int nKey = mb.PosAndIDToU16(AutoTechID, T.byLevel3);
		if(mb.tech_map.ContainsKey(nKey)) {
			BuildTimeout = M3CC_TECH.GetTechDevTime(nKey);
		}

		BuildEndTimeSec = T.nTimeout4;
		if(0 == AutoTEType) {
			MSUF_SetState(1);
			// Alliance help is offered only when the player's qwHordeID91 is nonzero.
			bool couldHelp = (0ul != ChaID.sData.qwHordeID91);
			M3CC_LABEL.SetButtonIcon(opHordeHelp, couldHelp);
			UpdateTE();
		} else if(1 == AutoTEType) {
			// A queued job gets state 3, which hides the finish button. It keeps cancel, shows the
			// waiting text and shows empty progress.
			MSUF_SetState(3);
			UpdateTECancel(true);
			M3CC_LABEL.SetButtonIcon(opHordeHelp, false);
			techCountdown.text = mb.GetLangByTag("waiting");
			researchStatus.sliderValue = 0.0f;
		} else {
			M3CC_LABEL.SetButtonIcon(opHordeHelp, false);
		}
		#endregion

		#region btnSwitcher: HordeHelp, ...
		// If help was already sent for this very job, its button is shown disabled. If help went
		// out for another job, the button is hidden. Otherwise it is enabled.
		bool isSendHordeHelp = HordeHelpData.IsSendHordeHelp();
		if(ChaID.sData.qwHordeHelpID106 == AutoTechTEID) {
			M3CC_LABEL.SetImageButtonInst(opHordeHelp, ! isSendHordeHelp);
		} else if(isSendHordeHelp) {
			M3CC_LABEL.SetButtonIcon(opHordeHelp, false);
		} else {
			M3CC_LABEL.SetImageButtonInst(opHordeHelp, ! isSendHordeHelp);
		}
		#endregion
	}

	void UpdateTE()
	{
		SetResearchTe(this, true);
		Begin(BuildEndTimeSec);
	}

// "Waiting queue..."	
	static void SetResearchTe(M3TechItem s, bool b)
	{	NGUITools.SetActive(s.opGE, b);	}

	void Begin(int EndTimeSec)
	{
		// Stops any earlier countdown on this row before starting a new one. Both calls use the
		// method name so StopCoroutine can match it.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimeSec);
	}

	IEnumerator Countdown(int EndTimeSecs)
	{
		// An end time already in the past counts as zero, so the loop is skipped and the finished
		// state is shown at once.
		int secs = EndTimeSecs - xd_gameware.GetCurTime();
		if(secs < 0) {
			secs = 0;
		}
		int nLastSecs = Mathf.Max(0, BuildTimeout - secs);

		while(secs > 0) {
			// A value of -1 shows the free-finish button, a positive value shows the paid finish
			// button, and 0 hides both.
			int numGems = xd_gameware.GetGemsForFinite(EndTimeSecs);
			M3CC_LABEL.SetButtonIcon(opFree, (-1 == numGems));
			M3CC_LABEL.SetButtonIcon(opFinite, (0 < numGems));
			
			secs = EndTimeSecs - xd_gameware.GetCurTime();
			nLastSecs = Mathf.Max(0, BuildTimeout - secs);
			// With BuildTimeout 600 and 150 seconds left, elapsed is 450 and the slider reads
			// 0.75.
			researchStatus.sliderValue = 1.0f * nLastSecs /BuildTimeout;
			
			techCountdown.text = StringTime.getStringFromSecs(secs);
			
			// Ticks every second in the final hour and every minute before that.
			if(secs <= 3600) {
				yield return CoroutineTool.waitForSeconds_1;
			}
			else {
				yield return CoroutineTool.waitForSeconds_60;
			}
		}
		
		techCountdown.text = StringTime.getStringFromSecs(0);
		researchStatus.sliderValue = 1.0f;

		// Once time runs out the operator buttons are disabled, since the job is awaiting
		// completion.
		M3CC_LABEL.SetImageButtonInst(opFinite, false);
		M3CC_LABEL.SetImageButtonInst(opCancel, false);
		M3CC_LABEL.SetImageButtonInst(opFree, false);
	}

	// 让每个Item知道完成了MaxLevel
	void ToMaxLevel_tech(string n, bool b)
	{
		if(b) {
			string FORMAT = mb.GetLangByTag("technology_max_level");
			MaxLevelLabel.text = string.Format(FORMAT, n);
		}

		M3CC_LABEL.SetTeLabelInst(MaxLevelLabel, b);
		// TeCol is always re-enabled, whichever way b goes.
		M3CC_LABEL.SetTeColInst(TeCol, true);
	}

	static void SetClockIcon(M3TechItem s, bool b) 
	{
		M3CC_LABEL.SetButtonIcon(s.clockIcon, b);
	}

	void M3UI_onAckTETechFiniteRst()
	{
		MSUF_SetState(2);
	}

	/// <summary>
	/// State 1 is running, 2 is finished by speed-up and 3 is queued. Only 3 hides opFinite, only 2
	/// disables the operators, and every state hides opFree, which Countdown may show again.
	/// </summary>
	void MSUF_SetState(int val)
	{
		bool b_now = (2 == val);
		
		bool disUpdate = (3 == val);
		M3CC_LABEL.SetButtonIcon(opFinite, !disUpdate);
		M3CC_LABEL.SetButtonIcon(opFree, false);
		
		M3CC_LABEL.SetImageButtonInst(opFinite, false == b_now);
		M3CC_LABEL.SetImageButtonInst(opCancel, false == b_now);
		M3CC_LABEL.SetImageButtonInst(opFree, false == b_now);
	}

	void M3UI_onSelectHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		M3UITechCenter SUnit = M3UI2DParent.Find<M3UITechCenter>();
		if(null == SUnit || SUnit.DepthInBackground) {
			return;
		}

		// Opens the detail panel for this row's tech.
		SUnit.UpdateInfeedTo(AutoTechID);
	}
	
	// Send TEID to GameServer, then waiting for notifying.
	void M3UI_onHordeHelpHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		// Only one alliance help request may be pending, so a second one is refused with a prompt.
		if(HordeHelpData.IsSendHordeHelp()) {
			string FORMAT = mb.GetLangByTag("you already send one alliance help");
			M3UIAck.GO_ack(FORMAT, null);
			return;
		}
		
		TETech pEntry;
		// The request is sent only while the job still exists locally.
		if(TechData.s_TechTeMap.TryGetValue(AutoTechTEID, out pEntry)) {
			HordeData.SetOnHordeOperateRst(M3UI_onAckSendHordeHelpRst);
			HordeData.ReqOpHordeHelp(AutoTechTEID);
		}
	}
	
	void M3UI_onAckSendHordeHelpRst()
	{
		// Remembers the helped job so ToBuild_Te can disable its help button.
		ChaID.sData.qwHordeHelpID106 = AutoTechTEID;
		M3UITechCenter.UpdateTechTe_now();
	}

	// Open Confirm View
	void M3UI_onFiniteHandler(GameObject o) 
	{
		M3CC_LABEL.PlayButtonSound();

		// Gems needed to finish now, where -1 means the remaining time is within the free speed-up
		// window.
		int REQ_SPEEDUP_GEMS = xd_gameware.GetGemsForFinite(BuildEndTimeSec);
		var SelfGemNum = ChaID.sData.nGem13;
		string szTIPS = mb.GetLangByTag("speedUp");
		string FORMAT = string.Format(szTIPS, REQ_SPEEDUP_GEMS);

		if(-1 == REQ_SPEEDUP_GEMS) {
			szTIPS = mb.GetLangByTag("speedUpFree");
			// The free window is in seconds and is shown in minutes, so 300 shows as 5.
			int nRun = M3CC_vip.vip_SpeedUpFree;	// Never exceed int seconds
			FORMAT = string.Format(szTIPS, nRun/60);
		} else {
			// When acceleration items exist, the items frame opens instead of the gem prompt and
			// receives the job key and duration.
			if(M3CC_ACCEL_PROP.NoEmpty()) {
				M3AccelProps.AutoBuildTEID = AutoTechTEID;
				M3AccelProps.BuildTimeout = BuildTimeout;
				M3AccelProps.ACCEL_PROP_Frame_X1(M3UI2DParent.DEPTH_TOP3);
				return;
			}

			// Too few gems leads to a purchase prompt and no confirm dialog.
			if((int)SelfGemNum < REQ_SPEEDUP_GEMS) {
				string Fo = mb.GetLangByTag("pleaseBuyGem");
				M3UIAck.GO_ack(Fo, null);
				return;
			}
		}
		
		M3UIConfirm P = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if(null == P) {
			return;
		}
		
		// Touch input is blocked while the dialog animates, and Set1stOnFinished makes the unblock
		// run first when it finishes.
		M3GameTe.TouchProtect(true);
		P.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		P.AddOnFinished(P.M3UI_DOUpdateFader, true);	// to remember update values on gold
		P.AddOnFinished(P.M3UI_DOUpdateScaler, true);
		
		P.M3UC_SetChoice(1);
		P.Build(FORMAT, M3UI_onFinite_OkDeleage);
		P.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	void M3UI_onFinite_OkDeleage()
	{
		UpgradeData.onAckTEBuildFiniteRst = M3UI_onAckTETechFiniteRst;
		// Runs only after the player confirms, using the same result callback as free finish.
		UpgradeData.ReqTEBuildFinite(AutoTechTEID);
	}

	// Open Confirm View
	void M3UI_onCancelHandler(GameObject go)
	{
		M3UIConfirm P = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if(null == P) {
			return;
		}

		// The button sound plays only once a confirm frame exists.
		M3CC_LABEL.PlayButtonSound();

		string szTIPS = mb.GetLangByTag("research_cancel_prompt");

		M3GameTe.TouchProtect(true);
		P.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		P.AddOnFinished(P.M3UI_DOUpdateFader, true);	// to remember update values on gold
		P.AddOnFinished(P.M3UI_DOUpdateScaler, true);
		P.Build(szTIPS, M3UI_CANCEL_okDelegateRst);
		P.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	void M3UI_CANCEL_okDelegateRst()
	{
		UpgradeData.onAckTEBuildCancelRst = M3UI_onAckTETechCancelRst;
		// The job type goes with the key, so queued and running jobs can both be cancelled.
		UpgradeData.ReqTEBuildCancel(AutoTechTEID, AutoTEType);
	}

	// Dispear Item 
	void UpdateTECancel(bool inst)
	{
		SetResearchTe(this, inst);
		StopCoroutine("Countdown");
	}

	// Update Building View  OR meanwhile TechCenter-Up
	void M3UI_onAckTETechCancelRst()
	{
		Dictionary<ulong, TETech> pMap = TechData.s_TechTeMap;
		
		if(pMap.ContainsKey(AutoTechTEID)) {
			// The job is removed locally first, then the full job list is re-requested; its
			// callback refreshes the tech center and the resource bar.
			pMap.Remove(AutoTechTEID);
			UpdateTECancel(false);
			
			UpgradeData.SetOnChaLoadRst(M3UI_onAckTETechListRst, true);
			TechData.ReqTETechList();
		}
	}
	
	void M3UI_onAckTETechListRst()
	{
		M3UITechCenter.UpdateTechTe_now();
		M3UITechCenter.UpdateWorkingIcon();

		M3UIMicro.StatsUpdateMicro_now(4);
	}

	void LateUpdate()
	{
		if(hasChanged) {
			// The flag is cleared before rebuilding, so a change made during the rebuild triggers
			// another one next frame.
			hasChanged = false;
			ToBuild_now();
		}
	}

	public void ToBuild_now()
	{
		// Recycled rows are cleared first so no state from the previous tech survives.
		ForceNoMatch();
		// The list position in gid is mapped to a tech ID, and a TechUpMap entry for it means
		// research is under way.
		AutoTechID = M3CC_TECH_LIST.GetTechID(mAutoItemID);
		if(M3CC_TECH_LIST.TechUpMap.ContainsKey(AutoTechID)) {
			AutoTechTEID = M3CC_TECH_LIST.TechUpMap[AutoTechID];
			ToBuild_Te();
		} else {
			AutoTechTEID = 0;
			ToBuild();
		}
	}
}
