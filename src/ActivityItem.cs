/*
 * Shows one row of a scrolling activity list and sends its buttons to the screen that activity
 * opens. Setting gid or calling ResetItem only raises a flag. LateUpdate then fetches the card for
 * that id, and ToBuild redraws the name, icon, lock text and go button, at most once per frame.
 * Init and BindAtlas must run first, because ToBuild writes to the labels Init looks up and to the
 * atlas BindAtlas stores. A go click branches on AutoActivityID: some activities open a frame at
 * once, others send a request and open their frame from the reply callback.
 */
using UnityEngine;
using System.Collections;

public class ActivityItem : ScrollSurface
{
	/// <summary>
	/// Status codes read from ActivitySCard.byStatus2. ToBuild picks its branch by them, and
	/// Countdown picks its timer text and colour.
	/// </summary>
	public const int k_status_close = 0;
	public const int k_status_open = 1;
	public const int k_status_req = 2;
	public const int k_status_time = 3;
	
	public GameObject Intro;
	UISprite		SprIcon	= null;
	UILabel			namedLabel = null;
	public UILabel	lockLabel = null;
	public GameObject goButton = null;
	public GameObject infoButton = null;

	IconAtlasList	mAtlas = null;
	
	public int AutoActivityID = 0;
	/// <summary>
	/// Set by the gid setter and by ResetItem, and cleared by LateUpdate, so several changes in one
	/// frame lead to a single rebuild.
	/// </summary>
	bool hasChanged = false;
	int mAutoItemID = 0;
	public override int gid
	{
		get{return mAutoItemID;}
		set{mAutoItemID = value;hasChanged = true;}
	}
	
	public override void ResetItem()
	{
		hasChanged = true;
	}
	
	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}
	
	public void Init()
	{
		UIEventListener.Get(goButton).onClick = M3Act_onGoToHandler;
		UIEventListener.Get(infoButton).onClick = M3Act_onInfoHandler;
		
		SprIcon		= M3CC_LABEL.FindCall_imgX(Intro, "Sprite");
		namedLabel	= M3CC_LABEL.FindCall_labelX(Intro, "Label");
		
		namedLabel.text = string.Empty;
		
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale(lockLabel, M3CC_LABEL.FONT_MEMO_005);
		M3CC_LABEL.SetTeLabelInst(lockLabel, false);
	}
	
	/// <summary>
	/// Puts the row into a locked look before each build: it hides the timer label, calls
	/// SetButtonIcon with false and stops any running countdown. Every status branch therefore
	/// starts from the same state.
	/// </summary>
	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeLabelInst(lockLabel, false);
		M3CC_LABEL.SetButtonIcon(goButton, false);
		
		M3UI_DOUpdateTECancel();
	}
	
	/// <summary>
	/// Status of the last card built, kept so Countdown can pick its text and colour.
	/// </summary>
	int sSavedStatus = 0;
	/// <summary>
	/// Static, so it is shared by every row. The go handler recomputes it on each click, and the
	/// lotto, sign-in, recharge, hot-gift and fund frames slide in at this depth.
	/// </summary>
	static float DEPTH = M3UI2DParent.DEPTH_TOP2;
	void ToBuild(ActivitySCard de)
	{
		ForceNoMatch();
		// An id missing from mb.activity_map leaves the row as ForceNoMatch set it, and the
		// previous name text stays.
		if (mb.activity_map.ContainsKey(de.byID1))
		{
			mb_activity att = mb.activity_map[de.byID1];
			namedLabel.text = mb.GetLangByTag(att.szName);
			sSavedStatus = de.byStatus2;
			mAtlas.SetSprite(SprIcon, att.szIconAddr);
			
			// NGUI colour markup. The {0} is filled with the level-requirement text built below.
			string sTxt = "[FF0000]{0}[-]";
			// A closed activity keeps the cleared state that ForceNoMatch set.
			if (de.byStatus2 == ActivityItem.k_status_close)
			{
			}
			else if (de.byStatus2 == ActivityItem.k_status_time)
			{
				int opTimeLeft = de.nTimeout4 - xd_gameware.GetCurTime();
				
				// In this status the go button is enabled only for kings war. The timer shows only
				// while the timeout is still ahead.
				bool blMatchDungeon = de.byID1 == M3CC_ACTId.k_goto_kingswar;

				M3CC_LABEL.SetImageButtonInst(goButton, blMatchDungeon);
				M3CC_LABEL.SetTeLabelInst(lockLabel, opTimeLeft > 0);
				if (opTimeLeft > 0)
				{
					UpdateActTE(de.nTimeout4);
				}
			}
			else if (de.byStatus2 == ActivityItem.k_status_req)
			{
				int curLevel = ChaID.sData.byLevel3;
				// Example: at level 12 with a requirement of 15, bMatch is false, so the lock
				// label shows the red level text and the go button is disabled. At level 15 or
				// higher the label is hidden.
				bool bMatch = curLevel >= att.byLevel;

				M3CC_LABEL.SetTeLabelInst(lockLabel, 0 == (bMatch?1:0));
				M3CC_LABEL.SetImageButtonInst(goButton, bMatch);
				if (!bMatch)
				{
					string sKey = mb.GetLangByTag("act_limit_level");
					string sFormat = string.Format(sKey, att.byLevel);
					lockLabel.text = string.Format(sTxt, sFormat);
				}
			}
			else if (de.byStatus2 == ActivityItem.k_status_open)
			{
				bool blMatch = de.byStatus2 == ActivityItem.k_status_open;
				int msRemaining = de.nTimeout4 - xd_gameware.GetCurTime();
				
				M3CC_LABEL.SetTeLabelInst(lockLabel, msRemaining > 0);
				M3CC_LABEL.SetImageButtonInst(goButton, blMatch);
				if (msRemaining > 0)
					UpdateActTE(de.nTimeout4);
			}
			else
			{
			}
			// Applied last, so it overrides the false that ForceNoMatch set for every activity
			// CanBeGo accepts.
			bool bCanGo = M3CC_ACTId.CanBeGo(de.byID1);
			
			M3CC_LABEL.SetButtonIcon(goButton, bCanGo);
		}
	}
	
	/// <summary>
	/// Formats entries 0 and 1 of each array as "MM/dd HH:mm - MM/dd HH:mm", so each array needs at
	/// least two entries. Example: month {3,4}, day {5,1}, hour {9,18}, minute {0,30} gives "03/05
	/// 09:00 - 04/01 18:30".
	/// </summary>
	static string fromTo(ref int[] month, ref int[] day, ref int[] hour, ref int[] minute)
	{
		string[] strArray = new string[2];
		string sFormat = "{0:D2}/{1:D2} {2:D2}:{3:D2}";
		strArray[0] = string.Format(sFormat, month[0], day[0], hour[0], minute[0]);
		strArray[1] = string.Format(sFormat, month[1], day[1], hour[1], minute[1]);
		string str = string.Format("{0} - {1}", strArray[0], strArray[1]);
		return str;
	}
	
	void LateUpdate()
	{
		if (hasChanged)
		{
			hasChanged = false;
			ActivitySCard de = M3CC_ACTId.Get(mAutoItemID);
			// The flag is already cleared here, so a missing card is not retried until gid or
			// ResetItem raises the flag again.
			if (de == null) return;
			
			// The click handlers branch on this card id, not on gid.
			AutoActivityID = de.byID1;
			ToBuild(de);
		}
	}
	
	// update immediately
	public void ToBuild_now()
	{
		// Skips the flag and leaves AutoActivityID unchanged, so it relies on an earlier
		// LateUpdate build having set it.
		ActivitySCard de = M3CC_ACTId.Get(mAutoItemID);
		if (de == null) return;
			
		ToBuild(de);
	}
	
	/// <summary>
	/// Registered as a slide-in callback, so the activity frame closes once the newly opened frame
	/// has arrived.
	/// </summary>
	static void M3UI_GotoForceDismiss()
	{
		M3UI2DParent.DismissFrame<M3UIActivity>();
	}
	
	/// <summary>
	/// Lets guide code run a row's go action as if its button had been clicked.
	/// </summary>
	public static void GUIDE_GotoSelectOn(ActivityItem de)
	{
		de.M3Act_onGoToHandler(de.goButton);
	}
	
	void M3Act_onGoToHandler(GameObject go)
	{
		DEPTH = M3UI2DParent.GetNearDEPTH<M3UIActivity>(M3UI2DParent.DEPTH_TOP2);
		if (AutoActivityID == M3CC_ACTId.k_goto_arena)
		{
			// The callback is registered before the request is sent, so the reply opens the arena
			// frame.
			ArenaData.onAckGetArenaRst = M3Act_onAckGetArenaRst;
			ArenaData.ReqGetArena();
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_boss)
		{
			BossData.onAckBossChannelRst = M3Act_onAckBossChannelRst;
			// First step of a two-request chain. Its reply sends ReqBossGot, and that reply opens
			// the boss frame.
			BossData.ReqBossChannel(1, 1);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_kingswar)
		{
			// Scene state 2 repositions the world map that already exists. In any other state the
			// code sets a focus point and then navigates to the world map.
			if (M3UIGame.s_SceneState == 2)
			{
				GlobeMapLocation.byFastLocation = 1;
				GlobeMapLocation.PosX = TiledConst.map_ccp;
				GlobeMapLocation.PosY = TiledConst.map_ccp;
				
				if (M3AreaRoot.worldMap != null)
				{
					M3AreaRoot.worldMap.Build();
				}
			}
			else
			{
				GlobeMapLocation.byFocusMid = 1;
				GlobeMapLocation.MidX = TiledConst.map_ccp;
				GlobeMapLocation.MidY = TiledConst.map_ccp;
				MissionGoto.GotoCheckWorldMap();

				M3UIGuide.AckOnGuideSlideToRstEvent();
			}
			
			M3UIActivity.ForceFrameOnDismissed(); // kingsWar (cover frame)
		}
		else if (AutoActivityID == M3CC_ACTId.k_shop_limit)
		{
			M3UIProps win = M3UI2DParent.GetOrCreateFrame<M3UIProps>();
			if (win == null) return;
			
			// Protection is turned on before the frame opens and switched off by a slide-in
			// callback. DOIdleOn, run on slide-in, is paired with DOIdleDone, run on dismiss.
			M3GameTe.TouchProtect(true);
			win.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			win.AddOnSlideTo(M3UI_GotoForceDismiss);
			win.AddOnSlideTo(M3GameTe.DOIdleOn);
			
			win.AddOnDismissed(M3GameTe.DOIdleDone);
			
			win.ToBuild_shoplog();
			win.ToSlide(M3UI2DParent.DEPTH_TOP2);
		}
		else if (AutoActivityID == M3CC_ACTId.k_sale_discount)
		{
			M3UIProps win = M3UI2DParent.GetOrCreateFrame<M3UIProps>();
			if (win == null) return;
			
			M3GameTe.TouchProtect(true);
			win.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			win.AddOnSlideTo(M3UI_GotoForceDismiss);
			win.AddOnSlideTo(M3GameTe.DOIdleOn);
			
			win.AddOnDismissed(M3GameTe.DOIdleDone);
			
			win.ToBuild_shop();
			win.ToSlide(M3UI2DParent.DEPTH_TOP2);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_lotto)
		{
			M3UILotto win = M3UI2DParent.GetOrCreateFrame<M3UILotto>();
			if (win == null) return;
			
			M3GameTe.TouchProtect(true);
			win.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			win.AddOnSlideTo(win.M3UI_DOUpdateMarker);
			
			win.ToBuild_lotto();
			win.ToSlide(DEPTH);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_signin)
		{
			M3UILotto win = M3UI2DParent.GetOrCreateFrame<M3UILotto>();
			if (win == null) return;
			
			M3GameTe.TouchProtect(true);
			win.AddOnSlideTo(M3GameTe.TouchProtect_dis);
			win.AddOnSlideTo(win.M3UI_DOUpdateMarker);

			win.Build();
			win.ToSlide(DEPTH);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_firstrecharge)
		{
			M3UIGem gem = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
			if (gem == null) return;
			
			M3GameTe.TouchProtect(true);

			gem.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
			gem.AddOnSlideTo(gem.DOInfeedMonthCard);
			
			gem.ToBuild_month();
			gem.ToSlide(DEPTH);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_fundplan)
		{
			// All three fund variants share the single onAckFundGotRst slot. Each branch sets it
			// just before its own request, so the latest request decides which frame opens.
			FundSData.onAckFundGotRst = M3Act_onAckGetFundRst;
			FundSData.ReqFundID(0, 0);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_levelgift)
		{
			FundSData.onAckFundGotRst = M3Act_onAckFundLevelgiftRst;
			FundSData.ReqFundID(0, 10);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_dailyrecharge)
		{
			FundSData.onAckFundGotRst = M3Act_onAckFundDailyrechargeRst;
			FundSData.ReqFundID(0, 20);
		}
		else if (AutoActivityID == M3CC_ACTId.k_goto_hotgift_pack)
		{
			M3UIGem gem = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
			if (gem == null) return;
			
			M3GameTe.TouchProtect(true);

			gem.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
			gem.AddOnSlideTo(gem.DOInfeedMonthCard);
			
			gem.ToBuild_month();
			gem.ToSlide(DEPTH);
		}
	}
	
	void M3Act_onAckGetArenaRst()
	{
		M3CC_LABEL.PlayButtonSound();
		M3UIArena frame = M3UI2DParent.GetOrCreateFrame<M3UIArena>();
		if (frame == null) return;
			
		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		frame.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent);

		// The frame starts sliding before Build fills it.
		frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
		
		frame.Build();
	}
	
	void M3Act_onInfoHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		// Kings war opens the manual frame. Every other activity opens the intro popup built for
		// its id.
		if (AutoActivityID == M3CC_ACTId.k_goto_kingswar)
		{
			M3UIManual frame = M3UI2DParent.GetOrCreateFrame<M3UIManual>();
			if (frame == null) return;
			
			M3GameTe.TouchProtect(true);
			frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
			frame.AddOnSlideTo(frame.M3UI_GotoKingsWarDes);

			frame.ToSlide(M3UI2DParent.DEPTH_TOP3);
		}
		else
		{
			M3ActIntro frame = M3UI2DParent.GetOrCreateFrame<M3ActIntro>();
			if (frame == null) return;
			
			M3GameTe.TouchProtect(true);
			frame.AddOnFinished(M3GameTe.TouchProtect_dis);
			frame.AddOnFinished(frame.M3UI_DOUpdateFader);
			frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
			
			frame.Popup(M3UI2DParent.DEPTH_TOP3);
			frame.Build(AutoActivityID);
		}
	}
	
	void M3Act_onAckGetFundRst()
	{
		M3CC_LABEL.PlayButtonSound();
		M3Fundin gem = M3UI2DParent.GetOrCreateFrame<M3Fundin>();
		if (gem == null) return;
		
		M3GameTe.TouchProtect(true);
		gem.AddOnSlideTo(M3GameTe.TouchProtect_dis);
		gem.Build();
		gem.ToSlide(DEPTH);
	}
	
	void M3Act_onAckFundDailyrechargeRst()
	{
		M3CC_LABEL.PlayButtonSound();
		M3FundDailybuy gem = M3UI2DParent.GetOrCreateFrame<M3FundDailybuy>();
		if (gem == null) return;
			
		M3GameTe.TouchProtect(true);
		gem.AddOnSlideTo(M3GameTe.TouchProtect_dis);
		gem.Build();
		gem.ToSlide(DEPTH);
	}

	void M3Act_onAckFundLevelgiftRst()
	{
		M3CC_LABEL.PlayButtonSound();
		M3FundLvlup gem = M3UI2DParent.GetOrCreateFrame<M3FundLvlup>();
		if (gem == null) return;
			
		M3GameTe.TouchProtect(true);
		gem.AddOnSlideTo(M3GameTe.TouchProtect_dis);
		gem.Build();
		gem.ToSlide(DEPTH);
	}
	
	void UpdateActTE(int EndTimeSecs)
	{
		// Coroutines are stopped and started by name, so each row runs at most one Countdown.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimeSecs);
	}

	void M3UI_DOUpdateTECancel()
	{
		StopCoroutine("Countdown");
	}
	
	IEnumerator Countdown(int EndTimeSecs)
	{
		// Negative time is clamped to zero, which skips the loop and just hides the label.
		int secs = EndTimeSecs - xd_gameware.GetCurTime();
		if (secs < 0) secs = 0;
		
		string sFrom = mb.GetLangByTag("act_open_timeout");
		if (sSavedStatus == ActivityItem.k_status_open)
		{
			sFrom = mb.GetLangByTag("act_close_timeout");
			sFrom = string.Format("[77D966]{0}[-]", sFrom);
		}
		else if (sSavedStatus == ActivityItem.k_status_time)
		{
			sFrom = string.Format("[FF0000]{0}[-]", sFrom);
		}
		
		while (secs > 0)
		{
			secs = EndTimeSecs - xd_gameware.GetCurTime();
			string ms = StringTime.getStringFromSecs(secs);
			
			// The language text is used as a format string, with the remaining time as {0}.
			lockLabel.text = string.Format(sFrom, ms);
			// Example: with 7200 s left the label refreshes every 60 s until 3600 s or less
			// remain, then every second.
			if (secs <= 3600)
				yield return CoroutineTool.waitForSeconds_1;
			else
				yield return CoroutineTool.waitForSeconds_60;
		}

		// Reached only when the time runs out; a countdown stopped by name ends without this step.
		M3CC_LABEL.SetTeLabelInst(lockLabel, false);
	}
	
	static void M3Act_onAckBossChannelRst()
	{
		M3CC_LABEL.PlayButtonSound();
		// Second step of the boss chain.
		BossData.onAckBossGotRst = M3Act_onAckBossGotRst;
		BossData.ReqBossGot(1, 0);
	}

	static void M3Act_onAckBossGotRst()
	{
		M3UIBoss win = M3UI2DParent.GetOrCreateFrame<M3UIBoss>();
		if (win == null) return;

		M3CC_CHECKPOINT.CHECKPOINT_STShip_Clear();

		M3GameTe.TouchProtect(true);
		win.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		win.AddOnSlideTo(M3UI_GotoForceDismiss);
		win.AddOnSlideTo(M3GameTe.DOIdleOn);
		win.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent);

		win.AddOnDismissed(M3GameTe.DOIdleDone);
		
		win.Build();
		win.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}
}
