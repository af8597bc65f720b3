/*
 * Runs a speed-up panel for one timed task chosen through the static Auto* IDs. The panel lists
 * acceleration items in a scroll list, shows a countdown slider and offers an instant finish paid
 * in gems. Callers set the static IDs and BuildTimeout; ACCEL_PROP_Frame_X1 then gets or creates
 * the frame, calls Build and slides it in, and the stats events call Build again while the frame
 * is in front. Build resizes the list, refreshes the rows and restarts the Countdown coroutine,
 * which disables every button when time runs out. Closing the panel, or a shutdown call that
 * applies, resets the static IDs to zero and BuildTimeout to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;

public class M3AccelProps : M3UI2DFrame
{
	/// <summary>
	/// Static task selectors shared by all callers. ToBuild_setaccel and M3UI_onFiniteHandler pick
	/// the task from them in this order: hero reborn, assist, king war, horde build, then
	/// AutoBuildTEID.
	/// </summary>
	public static ulong AutoBuildTEID = 0;
	public static ulong AutoAssistCharID = 0;
	public static ulong AutoKingWarTEID = 0;
	public static ulong AutoAlliesWarTEID = 0;
	public static int AutoRebornHeroID = 0;
	/// <summary>
	/// Total duration in seconds, used as the divisor for the slider in Countdown. Resets set it to
	/// 1, not 0, so a reset never leaves a zero divisor.
	/// </summary>
	public static int BuildTimeout = 1;
	
	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;
	private M3UIBoard boardUI;
	public UISlider Status;
	private UILabel accelCountdown;
	public GameObject finiButton;
	private UILabel finiBtnLabel;
	
	private IconAtlasList STabAtlas;
	/// <summary>
	/// End time of the current task in seconds. Countdown compares it against
	/// xd_gameware.GetCurTime, and M3UI_onFiniteHandler passes it to the gem cost functions.
	/// </summary>
	private int BuildEndTimeSec;
	
	/// <summary>
	/// Title language tags indexed by task type 0 to 10. For example, type 6 (assist) and type 7
	/// (king war) both show "speedUpMarch", and type 10 shows "speedReborn".
	/// </summary>
	private static string[] sStr_accel = { "speedUpBuild", "speedUpBuild", "speedUpMarch", "speedUpTech" 
		, "speedUpProduce", "speedUpProduce", "speedUpMarch", "speedUpMarch"
		, "speedUpProduce", "speedUpProduce", "speedReborn" };

	private void Awake()
	{
		Init();
	}
	/// <summary>
	/// Order matters: the board must exist before InitTabBiaoTi reads boardUI, and the icon atlas
	/// must be loaded before InitTabItem binds it to each row.
	/// </summary>
	private void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();
		InitTabAtlas();
		SSlide_s.Init(gameObject);
		TeSV.Init(52);
		TeRoll.Init();
		InitTabItem();
	}
	private void InitTabBoard()
	{
		GameObject prefab = (GameObject)M3CC_LABEL.LoadUI("board/M3UIBoard");
		if(prefab == null) { return; }
		GameObject ch = NGUITools.AddChild(gameObject, prefab);
		ch.name = "M3UIBoard";
		boardUI = ch.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	/// <summary>
	/// Clears every static selector before sliding out, so the next opening does not inherit this
	/// task. Touch protection stays on until the slide finishes; DismissPanel and then
	/// TouchProtect_dis run after it.
	/// </summary>
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		AutoBuildTEID = 0;
		AutoAlliesWarTEID = 0;
		BuildTimeout = 1;
		
		AutoAssistCharID = 0;
		AutoKingWarTEID = 0;
		AutoRebornHeroID = 0;
		
		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
	private void InitTabBiaoTi()
	{
		// Without the board none of this setup runs, so the countdown label and the finish button
		// also stay unbound.
		if(boardUI == null) { return; }

		boardUI.biaoTi.text = mb.GetLangByTag("speedUpBuild");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002); 
		
		Transform tra = Status.transform;
		accelCountdown = M3CC_LABEL.FindCall_label(tra, "Label");
		
		tra = finiButton.transform;
		finiBtnLabel = M3CC_LABEL.FindCall_label(tra, "Label");
		finiBtnLabel.text = mb.GetLangByTag("gemCompleted");
		M3CC_LABEL.SetTeLabelScale(finiBtnLabel, M3CC_LABEL.FONT_BUTTON);
		
		UIEventListener.Get(finiButton).onClick = M3UI_onFiniteHandler;
	}
	private void InitTabAtlas()
	{
		GameObject prefab = (GameObject)M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
		if(prefab == null) { return; }
		GameObject ch = NGUITools.AddChild(gameObject, prefab);
		ch.name = "IconAtlas";
		STabAtlas = ch.GetComponent<IconAtlasList>();
	}
	private void InitTabItem()
	{
		ScrollSurface[] tab_sfs = TeRoll.GetTab();
		
		int nsCount = tab_sfs.Length;
		for(int i=0; i<nsCount; i++)
		{
			// Each scroll surface is cast to M3AccelPropInfo, and the atlas is bound to the row
			// before its Init runs.
			M3AccelPropInfo m3item = tab_sfs[i] as M3AccelPropInfo;
			m3item.BindAtlas(STabAtlas);
			m3item.Init();
		}
	}
	/// <summary>
	/// When the item count changes, SetCapacity rebuilds the rows; ToBuild_prop then runs whenever
	/// the panel is active. The title and timer are refreshed on every
	/// call.
	/// </summary>
	public void Build()
	{
		M3CC_ACCEL_PROP.CopyAccelPropToStats();
		int Count = M3CC_ACCEL_PROP.IDs.Count;
		// The capacity is rebuilt only when the item count changes, and the scroll position is
		// reset first.
		if(Count != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(Count);
		}
		if(NGUITools.GetActive(gameObject))
		{
			ToBuild_prop();
		}
		ToBuild_setaccel();
	}
	private void ToBuild_prop()
	{
		ScrollSurface[] tab_sfs = TeRoll.GetTab();
		
		int nsCount = tab_sfs.Length;
		for(int i=0; i<nsCount; i++)
		{
			M3AccelPropInfo m3item = tab_sfs[i] as M3AccelPropInfo;
			// Re-enables each row's use button and the finish button, undoing a
			// ForceButton_prop_dis from an earlier countdown end or finish ack.
			M3CC_LABEL.SetImageButtonInst(m3item.opButton, true);
			m3item.ToBuild();
		}
		M3CC_LABEL.SetImageButtonInst(finiButton, true);
	}
	/// <summary>
	/// Disables every row's use button and the finish button. This runs when the countdown reaches
	/// zero and as the server ack callback after an instant finish.
	/// </summary>
	private void ForceButton_prop_dis()
	{
		ScrollSurface[] tab_sfs = TeRoll.GetTab();
		
		int nsCount = tab_sfs.Length;
		for(int i=0; i<nsCount; i++)
		{
			M3AccelPropInfo m3item = tab_sfs[i] as M3AccelPropInfo;
			M3CC_LABEL.SetImageButtonInst(m3item.opButton, false);
		}
		M3CC_LABEL.SetImageButtonInst(finiButton, false);
	}
	private void ToBuild_setaccel()
	{
		if(boardUI == null) { return; }
		
		int iBuildType = 0;
		
		// Priority chain for the task type. M3UI_onFiniteHandler repeats it, and the two must
		// agree, since the type picks the title here and the gem formula there.
		bool hasHero = HeroSData.s_HeroDevSMap.ContainsKey(AutoRebornHeroID);
		if(hasHero)
			iBuildType = 10;
		else if(AssistData.s_TEAssistAMap.ContainsKey(AutoAssistCharID))
			iBuildType = 6;
		else if(KingsData.s_TEKingWarMap.ContainsKey(AutoKingWarTEID))
			iBuildType = 7;
		else if(FortressData.s_TEHordeBuildMap.ContainsKey(AutoAlliesWarTEID))
			iBuildType = 9;
		else
			iBuildType = M3CC_ACCEL_PROP.GetAccelTeType(AutoBuildTEID);
		
		boardUI.biaoTi.text = mb.GetLangByTag(sStr_accel[iBuildType]);
		BuildEndTimeSec = M3CC_ACCEL_PROP.GetEndTimeSecs(iBuildType, AutoBuildTEID);
		// A non-positive end time stops any running countdown instead of starting one, and leaves
		// the slider and label as they were.
		if(BuildEndTimeSec > 0)
		{
			Begin(BuildEndTimeSec);
		}
		else
		{
			StopCoroutine("Countdown");
		}
	}
	private void Begin(int EndTimeSec)
	{
		// Starting the coroutine by name lets StopCoroutine("Countdown") stop it. Stopping first
		// keeps a single countdown running across repeated Build calls.
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimeSec);
	}
	public static void ACCEL_PROP_Frame_X1(float DEPTH)
	{
		M3AccelProps tr_frame = M3UI2DParent.GetOrCreateFrame<M3AccelProps>();
		
		if(tr_frame == null) {	return; }
		
		// Touch input stays blocked until the slide-in finishes. Build runs before ToSlide, so the
		// list and title are filled before the panel shows.
		M3GameTe.TouchProtect(true);		
		tr_frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		tr_frame.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent, true);
		
		tr_frame.Build();
		tr_frame.ToSlide(DEPTH);
	}
	private IEnumerator Countdown(int EndTimeSec)
	{
		// Progress is elapsed time over BuildTimeout. With BuildTimeout 600 and 150 s left,
		// nLastSecs is 450 and the slider reads 0.75.
		int secs = EndTimeSec - xd_gameware.GetCurTime();
		if(secs < 0) { secs = 0; }
		
		int nLastSecs = Mathf.Max(0, BuildTimeout - secs);
		
		while(secs > 0)
		{
			secs = EndTimeSec - xd_gameware.GetCurTime();
			
			nLastSecs = Mathf.Max(0, BuildTimeout - secs);
			Status.sliderValue = (float)nLastSecs/BuildTimeout;
			
			accelCountdown.text = StringTime.getStringFromSecs(secs);
			
			// The display updates once a minute while more than an hour remains, then every
			// second.
			if(secs > 3600)
			{
				yield return M3CC_BUFF.wait60secs;
			}
			else
			{
				yield return M3CC_BUFF.wait1sec;
			}
		}
		
		// After the loop the label shows zero, the slider is full, and all buttons stay disabled
		// until a later Build re-enables them.
		accelCountdown.text = StringTime.getStringFromSecs(0);
		
		Status.sliderValue = 1;
		ForceButton_prop_dis();
	}
	/// <summary>
	/// Called when a task ends. It acts only if the frame exists and the ended ID is the one shown;
	/// it then resets the selectors and dismisses the frame.
	/// </summary>
	public static void M3UI_DOAccelProps_shutdown(ulong qwTEID)
	{
		M3AccelProps m3item = M3UI2DParent.Find<M3AccelProps>();
		if(m3item == null) { return; }
		
		if(AutoBuildTEID == qwTEID)
		{
			AutoBuildTEID = 0;
			BuildTimeout = 1;
			AutoKingWarTEID = 0;
			AutoAssistCharID = 0;
			AutoAlliesWarTEID = 0;
			AutoRebornHeroID = 0;
			
			M3UI2DParent.DismissFrame<M3AccelProps>();
		}
	}
	/// <summary>
	/// Called when a hero reborn ends. If the selected hero is still a key of
	/// HeroSData.s_HeroDevSMap, it resets the selectors and destroys the frame rather than
	/// dismissing it.
	/// </summary>
	public static void M3UI_DOHeroReborn_shutdown()
	{
		M3AccelProps m3item = M3UI2DParent.Find<M3AccelProps>();
		if(m3item == null) { return; }
		
		int HeroID = AutoRebornHeroID;
		
		bool hasHero = HeroSData.s_HeroDevSMap.ContainsKey(HeroID);
		if(hasHero)
		{
			AutoBuildTEID = 0;
			BuildTimeout = 1;
			AutoKingWarTEID = 0;
			AutoAssistCharID = 0;
			AutoAlliesWarTEID = 0;
			AutoRebornHeroID = 0;
			
			M3UI2DParent.DestroyFrame<M3AccelProps>();
		}
	}
	/// <summary>
	/// Both event hooks rebuild only when the frame exists and is not in the background.
	/// </summary>
	public static void StatsEventCountdown()
	{
		M3AccelProps tr_frame = M3UI2DParent.Find<M3AccelProps>();
		if(tr_frame == null || tr_frame.DepthInBackground) { return; }
		
		tr_frame.Build();
	}
	public static void M3UI_DOAccelPropDiscount()
	{
		M3AccelProps tr_frame = M3UI2DParent.Find<M3AccelProps>();
		if(tr_frame == null || tr_frame.DepthInBackground) { return; }
		
		tr_frame.Build();
	}
	//指引侦测AccelProps[F]r1st
	public static int[] GUIDE_GotoCheck_1st(int xRel, int yRel)
	{
		M3AccelProps tr_frame = M3UI2DParent.Find<M3AccelProps>();
		if(tr_frame == null) { return new int[0]; }
		
		ScrollSurface[] tab_sfs = tr_frame.TeRoll.GetTab();
		
		M3AccelPropInfo m3apIT = tab_sfs[0] as M3AccelPropInfo;
		Vector3 vpos = GuideData.LocalInParents(m3apIT.opButton);		
		int[] xy = new int[2];
		xy[0] = xRel + Mathf.CeilToInt(vpos.x);
		xy[1] = yRel + Mathf.CeilToInt(vpos.y);
		
		return xy;
	}
	public static void GUIDE_GotoCheckAccel_1st()
	{
		M3AccelProps tr_frame = M3UI2DParent.Find<M3AccelProps>();
		if(tr_frame == null) { return; }
		
		ScrollSurface[] tab_sfs = tr_frame.TeRoll.GetTab();
		
		// Invokes the first row's use handler directly, as a tap on its button would.
		M3AccelPropInfo m3apIT = tab_sfs[0] as M3AccelPropInfo;
		m3apIT.M3UI_onUseButtonHandler(m3apIT.opButton);
	}
	private void M3UI_onFiniteHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		int iBuildType = 0;
		
		bool hasHero = HeroSData.s_HeroDevSMap.ContainsKey(AutoRebornHeroID);
		if(hasHero)
			iBuildType = 10;
		else if(AssistData.s_TEAssistAMap.ContainsKey(AutoAssistCharID))
			iBuildType = 6;
		else if(KingsData.s_TEKingWarMap.ContainsKey(AutoKingWarTEID))
			iBuildType = 7;
		else if(FortressData.s_TEHordeBuildMap.ContainsKey(AutoAlliesWarTEID))
			iBuildType = 9;
		else
			iBuildType = M3CC_ACCEL_PROP.GetAccelTeType(AutoBuildTEID);
		
		// Types 2, 4, 6, 7, 8, 9 and 10 use GetGemsFiniteNoFree, and the rest use
		// GetGemsForFinite. A result of -1 switches the prompt to the free speed-up text.
		int GemsForFinite = 1;
		
		if(iBuildType == 6 || iBuildType == 7 || iBuildType == 9 || iBuildType == 8 
			|| iBuildType == 4 || iBuildType == 2 || iBuildType == 10)
		{
			GemsForFinite = (int)xd_gameware.GetGemsFiniteNoFree(BuildEndTimeSec);				
		}
		else
		{
			GemsForFinite = (int)xd_gameware.GetGemsForFinite(BuildEndTimeSec);
		}
		
		int curGem = (int)ChaID.sData.nGem13;
		
		string szLang = mb.GetLangByTag("speedUp");
		string szBug = string.Format(szLang, GemsForFinite);
		if(GemsForFinite == -1)
		{
			szLang = mb.GetLangByTag("speedUpFree");
			// Free time is shown in whole minutes: 300 seconds gives 5.
			int freeSec = M3CC_vip.vip_SpeedUpFree;
			szBug = string.Format(szLang, freeSec/60);
		}
		else if(curGem < GemsForFinite)
		{
			string szAck = mb.GetLangByTag("pleaseBuyGem");
			M3UIAck.GO_ack(szAck, null);
			return;
		}
		M3UIConfirm tr_ack = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if(tr_ack == null) { return; }
		M3GameTe.TouchProtect(true);		
		tr_ack.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tr_ack.AddOnFinished(tr_ack.M3UI_DOUpdateFader, true);
		tr_ack.AddOnFinished(tr_ack.M3UI_DOUpdateScaler, true);		
		tr_ack.M3UC_SetChoice(1);
		tr_ack.Build(szBug, M3UI_onFinite_OkDeleage);
		// The confirm dialog is placed at a depth near this frame, based on DEPTH_TOP4.
		float DEPTH = M3UI2DParent.GetNearDEPTH<M3AccelProps>(M3UI2DParent.DEPTH_TOP4);		
		tr_ack.Popup(DEPTH);
	}
	/// <summary>
	/// Runs on confirm. A hero reborn sends ReqKillHero with sub-kind 3; any other task sends
	/// ReqTEBuildFinite for the ID from GetTEID_checked. Either ack disables the buttons.
	/// </summary>
	private void M3UI_onFinite_OkDeleage()
	{
		int HeroID = GetHeroID_checked();
		if(HeroID == 0)
		{
			UpgradeData.onAckTEBuildFiniteRst = ForceButton_prop_dis;
			UpgradeData.ReqTEBuildFinite(GetTEID_checked());
		}
		else
		{
			HeroSData.onAckHeroKillFiniteRst = ForceButton_prop_dis;
			int iSubKind = 3;
			HeroSData.ReqKillHero(0, HeroID, iSubKind);
		}
	}
	/// <summary>
	/// Returns AutoRebornHeroID only while it is a key of HeroSData.s_HeroDevSMap, otherwise 0,
	/// which M3UI_onFinite_OkDeleage reads as no hero.
	/// </summary>
	public static int GetHeroID_checked()
	{
		bool hasHero = HeroSData.s_HeroDevSMap.ContainsKey(AutoRebornHeroID);
		if(hasHero)
		{
			return AutoRebornHeroID;
		}
		
		return 0;
	}
	/// <summary>
	/// Maps the selection to the ID to finish. An assist, king war or horde build entry found in
	/// its map, checked in that order, yields that card's qwID1; otherwise AutoBuildTEID is
	/// returned unchanged.
	/// </summary>
	public static ulong GetTEID_checked()
	{
		ulong BuildTEID = AutoBuildTEID;
		
		ulong curid = AutoAssistCharID;
		ulong kingid = AutoKingWarTEID;
		ulong alliesWarTEID = AutoAlliesWarTEID;
		
		if(AssistData.s_TEAssistAMap.ContainsKey(curid))
		{
			TEAssistSCard sfind = AssistData.s_TEAssistAMap[curid];
			BuildTEID = sfind.qwID1;
		}
		else if(KingsData.s_TEKingWarMap.ContainsKey(kingid))
		{
			TEKingWarSCard sfind = KingsData.s_TEKingWarMap[kingid];
			BuildTEID = sfind.qwID1;
		}
		else if(FortressData.s_TEHordeBuildMap.ContainsKey(alliesWarTEID))
		{
			TEHordeBuildSCard sfind = FortressData.s_TEHordeBuildMap[alliesWarTEID];
			BuildTEID = sfind.qwID1;
		}
		
		return BuildTEID;
	}
}
