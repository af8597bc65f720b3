/*
 * Walks the player through a fixed chain of guide steps around the command center. Each step
 * clears the previous highlight, points a click border at a control, and registers the next step
 * as a callback. GuideData or M3UIGuide later invokes that callback on a timed advance, a click, a
 * slide or a wait. After the base-upgrade check the chain splits into a click-upgrade branch and a
 * close-panel branch. Both branches end at CommandCenter_4th_onGotoGuide, which hands control back
 * through GuideData.DOGotoPointOnTime.
 */
using UnityEngine;
using System.Collections.Generic;


public static class GuideCommandCenter
{
	/// <summary>
	/// Callbacks run by AckOnGuideCommandCenterRstEvent; EventDelegate.Set replaces the list
	/// contents, so the list holds at most the last callback set.
	/// </summary>
	private static List<EventDelegate>
	onGuideOnCommandCenter = new List<EventDelegate>();
	
	public static void
	SetOnGuideCommandCenter(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGuideOnCommandCenter, del);
	}
	
	public static void
	AckOnGuideCommandCenterRstEvent()
	{
		// IsValid guards against an empty list, so an ack with nothing registered does nothing.
		if(EventDelegate.IsValid(onGuideOnCommandCenter))
			EventDelegate.Execute(onGuideOnCommandCenter);
	}
	
	public static void
	StartGuide()
	{
		//2101
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		M3AreaRoot.PivotCityMapKeep(156, 114);
		GuideData.SetOnGotoGuide(CommandCenter_Start_wait_OnGotoGuide);
		GuideData.DOGotnextOnTime(200);
	}

	private static void
	CommandCenter_Start_wait_OnGotoGuide()
	{
		// 2103
		int idx = 7;
		// idx 7 selects the target passed to GUIDE_GotoFactory; the returned marker array is what
		// GotoClickBorder uses to place the border.
		int[] marker = M3Cityland.GUIDE_GotoFactory(idx, 0, 0);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, -70);
		M3UIGuide.SetOnClickBorder(CommandCenter_1st_onClickBorder);
		GuideData.DOGuide();
	}
	
	private static void
	CommandCenter_1st_onClickBorder()
	{
		//1401 2201
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		
		// The next step is registered before GUIDE_DOCommandCenter is called, so it is already in
		// place when the slide event arrives.
		M3UIGuide.SetOnGuideSlideTo(CommandCenter_2nd_wait_onGotoGuide);
		M3Cityland.GUIDE_DOCommandCenter();
	}
	
	private static void
	CommandCenter_2nd_wait_onGotoGuide()
	{
		//2203
		GuideData.SetOnGotoGuide(CommandCenter_BaseTool2nd_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	CommandCenter_BaseTool2nd_onGotoGuide()
	{
		//2204
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		int[] marker = M3BaseTool.GUIDE_GotoBaseCreateTool(1);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(-70, 0);
		M3UIGuide.SetOnClickBorder(CommandCenter_BaseTool2nd_onClickBorder, false);
		
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	CommandCenter_BaseTool2nd_onClickBorder()
	{
		//2205
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		
		M3UIGuide.SetOnGuideSlideTo(CommandCenter_2nd_onGotoGuide);
		M3BaseTool.GUIDE_GotoBaseFuncTool(1);
	}
	
	private static void
	CommandCenter_2nd_onGotoGuide()
	{
		//2201
		int bCanResult = M3BaseUpgrade.GUIDE_BaseCanBeUpgrade();
		if(bCanResult == 0) {
			int[] marker = M3BaseUpgrade.GUIDE_GotoUpgradeButton();
			GuideSeries.GotoClickBorder(ref marker);
			GuideSeries.GotoMarkBorder(-90, 0);
			M3UIGuide.SetOnClickBorder(CommandCenter_2nd_onClickBorder, false);
			GuideData.DOGotnext();
			GuideData.DOGuide();
		  }
		else {
			GuideSeries.GotoBorderCancel();
			GuideSeries.GotoGuideClickBorderFalse();
			GuideData.DOGotnext();
			GuideData.SetOnGotoGuide(CommandCenter_3rd_onGotoGuide);
			GuideData.DOGuideOnTime();
		  }
	}
	
	private static void
	CommandCenter_2nd_onClickBorder()
	{
		// Registered as a waiting callback rather than a click handler, so the next step runs when
		// M3UIGuide ends its wait after the upgrade call.
		M3UIGuide.SetOnGuideWaiting(CommandCenter_BaseTool3rd_onGotoGuide);
		M3BaseUpgrade.GUIDE_DOBaseUpgrade();
	}
	
	/// <summary>
	/// Shows a tip from the localized "speedUpFree_tip" format string. The value is divided by 60
	/// with integer division, so 150 fills the placeholder with 2 and anything below 60 gives 0.
	/// </summary>
	private static void 
	DoSpeedUpFreeTip ()
	{
		int speedWinTime = M3CC_vip.vip_SpeedUpFree;
		string strTo = mb.GetLangByTag("speedUpFree_tip");
		string speedWinStr = string.Format(strTo,speedWinTime/60);
		M3UIAck.GO_ack(speedWinStr);
	}
	
	private static void
	CommandCenter_BaseTool3rd_onGotoGuide()
	{
		//2206
		DoSpeedUpFreeTip();
		
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.DOGotnext();
		// This branch and CommandCenter_3rd_onClickBorder both lead into
		// CommandCenter_4th_onGotoGuide, so the two paths finish the same way.
		GuideData.SetOnGotoGuide(CommandCenter_4th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	CommandCenter_3rd_onGotoGuide()
	{
		//2206
		DoSpeedUpFreeTip();
		
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		int[] marker = M3BaseUpgrade.GUIDE_GotoCloseButton();
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(-45, -45);
		// Clicking this close button fires CommandCenter_3rd_onClickBorder, which closes the
		// upgrade panel itself before moving on.
		M3UIGuide.SetOnClickBorder(CommandCenter_3rd_onClickBorder, true);
		
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	CommandCenter_3rd_onClickBorder()
	{
		//2211
		M3BaseUpgrade.GUIDE_DOBaseUpgradeClose();
		
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.SetOnGotoGuide(CommandCenter_4th_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	CommandCenter_4th_onGotoGuide()
	{
		//2311 2403
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.DOGotnext();
		// Last step of the chain: it clears the border, advances the guide and lets GuideData move
		// to the next guide point on its timer.
		GuideData.DOGotoPointOnTime();
	}
	
}
