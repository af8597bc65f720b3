/*
 * Drives the level-selection guide. From the game screen it highlights the story button, opens the
 * storyline and enters the first stage. For chapter level Idx it then either starts the device
 * guide (Idx 0) or walks through max power, start combat and the fight-over screen. Static fields
 * Idx and IdxLast are shared across steps and with outside code. After each fight the chain loops
 * back for the next level, closes the chapter or shows the buff step, and it ends by closing the
 * storyline and calling GuideData.DOGotoPointOnTime.
 */
using UnityEngine;
using System.Collections.Generic;


public static class GuideGamelvl
{
	/// <summary>
	/// Run by AckOnGetStoryStar; Gamelvl_1st_onOpenGUI points it at a step that only clears the
	/// border.
	/// </summary>
	private static List<EventDelegate> onGetStoryStar = new List<EventDelegate>();
	public static void SetOnGetStoryStar(EventDelegate.Callback del)
	{ EventDelegate.Set(onGetStoryStar, del); }
	public static void
	AckOnGetStoryStar()
	{
		if(EventDelegate.IsValid(onGetStoryStar))
			EventDelegate.Execute(onGetStoryStar);
	}
	
	/// <summary>
	/// Re-pointed as the flow moves: first the story fade-in step, then the chapter step, then the
	/// device or max-power step. Because EventDelegate.Set replaces the list,
	/// AckOnGuideGamelvlEvent only runs the step set last.
	/// </summary>
	private static List<EventDelegate> onGuideGamelvl = new List<EventDelegate>();
	public static void SetOnGuideGamelvl(EventDelegate.Callback del)
	{ EventDelegate.Set(onGuideGamelvl, del); }

	private static List<EventDelegate> onGuideGamelvlStartCombat = new List<EventDelegate>();
	public static void SetOnGuideStartCombat(EventDelegate.Callback del)
	{ EventDelegate.Set(onGuideGamelvlStartCombat, del); }
	public static void
	AckOnGuideGamelvlEvent()
	{
		if(EventDelegate.IsValid(onGuideGamelvl))
			EventDelegate.Execute(onGuideGamelvl);
	}

	public static void
	StartGuide()
	{
		//1110
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(Gamelvl_1st_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	Gamelvl_1st_onGotoGuide()
	{
		//1111
		GuideSeries.GotoBorderCancel();
		M3UIGame.GUIDE_DOLockReset_1st();
		int[] marker = M3UIGame.GUIDE_GotoStoryBtn_1st();
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 60);
		M3UIGuide.SetOnClickBorder(Gamelvl_1st_onOpenGUI, false);
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_1st_onGetStoryStar()
	{
		//1112
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
	}
	
	private static void
	Gamelvl_1st_onOpenGUI()
	{
		//1400
		//1111
		SetOnGetStoryStar(Gamelvl_1st_onGetStoryStar);
		SetOnGuideGamelvl(Gamelvl_1st_onOpenFadeTo);
		M3UIGame.GUIDE_DOStoryGUI_Open();
	}
	
	private static void
	Gamelvl_1st_onOpenFadeTo()
	{
		
		//1113
		GuideSeries.GotoBorderCancel();
		int[] marker = M3Storyline.GUIDE_GotoStoryline_1st(0, 0);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 70);
		M3UIGuide.SetOnClickBorder(Gamelvl_1st_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_1st_onClickBorder()
	{
		//1114
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		// The next step waits on onGuideGamelvl instead of GuideData, so it only runs once
		// AckOnGuideGamelvlEvent is called after the stage click.
		SetOnGuideGamelvl(Gamelvl_2nd_onGotoChapterRstEvent);
		M3Storyline.GUIDE_GotoClick_1stStage();
	}
	
	/// <summary>
	/// Index of the chapter level being guided. It is read to highlight and select a level, and
	/// Gamelvl_5th_onClickBorder advances it while it is below IdxLast.
	/// </summary>
	public static int Idx = 0;
	
	private static void
	Gamelvl_2nd_onGotoChapterRstEvent()
	{
		//1115
		int[] marker = M3UIChapter.GUIDE_GotoGamelvl(Idx, 0, 0);
		GuideSeries.GotoClickBorder(ref marker);
		M3UIGuide.SetOnClickBorder(Gamelvl_2nd_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_2nd_onClickBorder()
	{
		//1116
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		int idx = Idx;
		// Idx 0 hands over to GuideDevice; any other index goes through this class's max-power and
		// combat steps.
		if(idx == 0)
			SetOnGuideGamelvl(Gamelvl_3rd_onGotoGuideDevice);
		else
			SetOnGuideGamelvl(Gamelvl_3rd_onGotoMaxPowerEvent);
		M3UIChapter.GUIDE_GotoSelect_GIdxPoint(idx);
	}
	
	private static void
	Gamelvl_3rd_onGotoGuideDevice()
	{
		//1117
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.DOGotnext();
		// Control passes to GuideDevice here, and this chain does not resume by itself.
		GuideDevice.StartGuide();
	}
	
	/// <summary>
	/// Upper bound for the level loop in Gamelvl_5th_onClickBorder: levels from the starting Idx up
	/// to IdxLast are guided one after another.
	/// </summary>
	public static int IdxLast = 0;
	
	/// <summary>
	/// Entry point for reaching the max-power step directly. It uses the same highlight as
	/// Gamelvl_3rd_onGotoMaxPowerEvent, but sets the guide point with DOGuideGotOnPoint(13) instead
	/// of advancing with DOGotnext.
	/// </summary>
	public static void
	Gamelvl_GuideGotoMaxPowerPoint()
	{
		int[] marker = M3UIDefended.GUIDE_GotoMaxPower_1st(0, 2);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Gamelvl_3rd_onClickBorder);
		GuideData.DOGuideGotOnPoint(13);
		GuideData.DOGuide();
		
	}
	
	private static void
	Gamelvl_3rd_onGotoMaxPowerEvent()
	{
		//1118
		int[] marker = M3UIDefended.GUIDE_GotoMaxPower_1st(0, 2);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Gamelvl_3rd_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_3rd_onClickBorder()
	{
		//1119
		M3UIDefended.GUIDE_GotoMaxPower_1st();
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(Gamelvl_4th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	Gamelvl_4th_onGotoGuide()
	{
		//1120
		int[] posMarker = M3UIDefended.GUIDE_GotoStartBtn_1st(0, 2);
		int[] marker = M3UIDefended.GUIDE_ScaleStartBtn_1st();
		// The start button gets a position marker and a separate size marker, so the border
		// follows both the button's place and its scaled size.
		GuideSeries.GotoClickBorder(ref posMarker);
		GuideSeries.GotoClickBorderSize(ref marker);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Gamelvl_4th_onClickBorder, false);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_4th_onClickBorder()
	{
		//1121
		M3UIGuide.SetOnGuideWaiting(Gamelvl_4th_StartCombat_onWaiting);
		M3UIDefended.GUIDE_GotoStartCombat();
	}
	
	private static void
	Gamelvl_4th_StartCombat_onWaiting()
	{
		//1122
		if(M3UIGuide.GUIDE_IsReConn()) {
			M3UI2DParent.DismissFrame<M3UIDefended>();
			
			GuideSeries.GotoBorderCancel();
			GuideSeries.GotoGuideClickBorderFalse();
			GuideData.DOGotnext();
			GuideData.SetOnGotoGuide(Gamelvl_6th_onGotoGuide);
			GuideData.DOGuideOnTime();
		  }
		else {
			GuideSeries.GotoBorderCancel();
			GuideSeries.GotoGuideClickBorderFalse();
			GUIDE_Gamelvl_dis();
			M3UIGuide.SetOnGuideCombatDataRst(Gamelvl_4th_onCombatDataRstEvent);
		  }
	}
	
	private static void
	GUIDE_Gamelvl_dis()
	{
		M3UIGuide guideUI = M3GameTe.guideUI;
		if(guideUI == null)
			return;
		guideUI.FadeInBackground();
	}
	
	private static void
	Gamelvl_4th_onCombatDataRstEvent()
	{
		//1400
		//1122
		int[] marker = M3FightOver.GUIDE_GotoFightOverBtn(0, 2);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Gamelvl_5th_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_5th_onClickBorder()
	{
		//1124
		M3FightOver.GUIDE_GotoOkayButton();
		
		GuideSeries.GotoBorderCancel();
		// Three outcomes, checked in order. Idx 0 goes to closing the chapter. An Idx below
		// IdxLast is incremented and loops back to highlight the next level. Otherwise the chapter
		// frame is dismissed here, and Idx 5 shows the buff step while any other value closes the
		// storyline. For example, Idx 2 with IdxLast 3 becomes 3 and loops once more; on the next
		// pass 3 is not below 3, so the last branch runs.
		int idx = Idx;
		if(idx == 0) {
			GuideSeries.GotoGuideClickBorderFalse();
			GuideData.SetOnGotoGuide(Gamelvl_6th_onGotoGuide);
			GuideData.DOGuideOnTime();
		  }
		else if(idx < IdxLast) {
			Idx = ++idx;
			GuideSeries.GotoGuideClickBorderFalse();
			GuideData.SetOnGotoGuide(Gamelvl_2nd_onGotoChapterRstEvent);
			GuideData.DOGuideOnTime();
		  }
		else {
			// Dismissed here because this branch bypasses Gamelvl_6th_onClickBorder, where the
			// chapter frame is otherwise closed.
			M3UI2DParent.DismissFrame<M3UIChapter>();
			
			GuideSeries.GotoGuideClickBorderFalse();
			if(Idx==5) {
				GuideData.SetOnGotoGuide(GamelvlBuff_9th_onGotoGuide);
				GuideData.DOGuideOnTime();
			  }
			else {
				GuideData.SetOnGotoGuide(Gamelvl_7th_onGotoGuide);
				GuideData.DOGuideOnTime();
			  }
		  }
	}
	
	/// <summary>
	/// Reached after the first level (Idx 0) or after a reconnect, to close the chapter window.
	/// </summary>
	private static void
	Gamelvl_6th_onGotoGuide()
	{
		//1125
		int[] marker = M3UIChapter.GUIDE_GotoGamelvlCloseBtn(0, -2);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(-45, -45);
		M3UIGuide.SetOnClickBorder(Gamelvl_6th_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_6th_onClickBorder()
	{
		//1126
		M3UI2DParent.DismissFrame<M3UIChapter>();
		
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(Gamelvl_7th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	Gamelvl_7th_onGotoGuide()
	{
		//1127
		int[] marker = M3Storyline.GUIDE_GotoStorylineCloseBtn(-2, 0);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(-45, -45);
		M3UIGuide.SetOnClickBorder(Gamelvl_7th_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	Gamelvl_7th_onClickBorder()
	{
		//1128
		M3Storyline.GUIDE_GotoStoryClose();
		
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(Gamelvl_8th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	/// <summary>
	/// Reached only when the level loop ends with Idx 5; after its click the flow rejoins at the
	/// storyline close step.
	/// </summary>
	private static void
	GamelvlBuff_9th_onGotoGuide()
	{
		//1129
		int[] marker = M3Storyline.GUIDE_GotoBuffID_1st();
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(20, -50);
		M3UIGuide.SetOnClickBorder(GamelvlBuff_9th_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	GamelvlBuff_9th_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(Gamelvl_7th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	Gamelvl_8th_onGotoGuide()
	{
		//1140
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.DOGotnext();
		// Last step of this guide: it advances and lets GuideData move to the next guide point on
		// its timer.
		GuideData.DOGotoPointOnTime();
	}
}
