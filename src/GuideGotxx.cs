/*
 * Guides claiming a task reward. It highlights the task button, opens the task GUI and waits for
 * its slide. If GUIDE_GotTaskBeGottxx_1st returns 0 it highlights the claim button; otherwise it
 * skips straight to closing the task window. After closing, it clears onGuideGotxx and hands
 * control back through GuideData.DOGotoPointOnTime.
 */
using UnityEngine;
using System.Collections.Generic;


public static class GuideGotxx
{
	/// <summary>
	/// EventDelegate.Set replaces the list contents, so GetGuideGotxx_n reports 1 while a step is
	/// waiting here and 0 after SetOnGuideGotxxClear.
	/// </summary>
	private static List<EventDelegate>
	onGuideGotxx = new List<EventDelegate>();
	
	public static void
	SetOnGuideGotxx(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGuideGotxx, del);
	}
	
	public static void
	SetOnGuideGotxxClear()
	{
		onGuideGotxx.Clear();
	}
	
	public static void
	AckOnGuideGotxxRstEvent()
	{
		if(EventDelegate.IsValid(onGuideGotxx))
			EventDelegate.Execute(onGuideGotxx);
	}
	
	public static int
	GetGuideGotxx_n()
	{
		return onGuideGotxx.Count;
	}
	
	public static void
	StartGuide()
	{
		//1400
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(GotFini_1st_onGotoGuide);
		GuideData.DOGotnextOnTime(200);
	}
	
	private static void
	GotFini_1st_onGotoGuide()
	{
		//1400
		M3UIGame.GUIDE_DOLockReset_1st();
		int[] marker = M3UIGame.GUIDE_GotoTaskBtn_1st();
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 60);
		M3UIGuide.SetOnClickBorder(GotFini_1st_onClickBorder);
		GuideData.DOGuide();
	}
	
	private static void
	GotFini_1st_onClickBorder()
	{
		//1401
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		
		M3UIGuide.SetOnGuideSlideTo(GotFini_2nd_wait_onGotoGuide);
		M3UIGame.GUIDE_DOTaskGUI_Open();
	}
	
	private static void
	GotFini_2nd_wait_onGotoGuide()
	{
		GuideData.SetOnGotoGuide(GotTask_2nd_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	GotTask_2nd_onGotoGuide()
	{
		
		//1402
		int bCanResult = M3UIMission.GUIDE_GotTaskBeGottxx_1st();
		// Only 0 leads to the claim button; any other result advances the guide and goes on to the
		// close step.
		if(bCanResult == 0) {
			int[] marker = M3UIMission.GUIDE_GotoGotxxTaskBtn_1st();
			GuideSeries.GotoClickBorder(ref marker);
			GuideSeries.GotoMarkBorder(0, -50);
			M3UIGuide.SetOnClickBorder(GotFini_2nd_onClickBorder);
			GuideData.DOGotnext();
			GuideData.DOGuide();
		  }
		else {
			GuideSeries.GotoBorderCancel();
			GuideSeries.GotoGuideClickBorderFalse();
			GuideData.DOGotnext();
			GuideData.SetOnGotoGuide(GotFini_4th_onGotoGuide);
			GuideData.DOGuideOnTime();
		  }
	}
	
	private static void
	GotFini_2nd_onClickBorder()
	{
		//2404
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		
		// The close step is registered both here and as M3UIGuide's waiting callback, so either
		// the claim ack or the end of the wait leads to it.
		SetOnGuideGotxx(GotFini_4th_onGotoGuide);
		M3UIGuide.SetOnGuideWaiting(GotFini_4th_onGotoGuide);
		M3UIMission.GUIDE_GetTaskOnGotxx();
	}
	
	private static void
	GotFini_4th_onGotoGuide()
	{
		//1403
		int[] marker = M3UIMission.GUIDE_GotoTaskCloseBtn(0, -2);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(-45, -45);
		M3UIGuide.SetOnClickBorder(GotFini_4th_onClickBorder);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	GotFini_4th_onClickBorder()
	{
		//1404
		M3UIMission.GUIDE_DOTaskBeClose();
		
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(GotFini_5th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	GotFini_5th_onGotoGuide()
	{
		//1500
		SetOnGuideGotxxClear();
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.DOGotnext();
		GuideData.DOGotoPointOnTime();
	}
}
