/*
 * Short guide that highlights the task button and opens the task GUI on click. Once the GUI has
 * slid in, it ends the guide with GuideData.DOGuideDelTe, calls
 * M3UIMission.GUIDE_GotoTaskBaseScroll and fades out the guide UI.
 */
using UnityEngine;


public static class GuideTaskGot
{
	public static void
	StartGuide()
	{
		//1109
		M3UIGame.GUIDE_DOLockReset_1st();
		GuideSeries.GotoBorderCancel();
		int[] marker = M3UIGame.GUIDE_GotoTaskBtn_1st();
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 60);
		M3UIGuide.SetOnClickBorder(TaskGot_1st_onClickBorder);
		GuideData.DOGuide();
	}
	
	private static void
	TaskGot_1st_onClickBorder()
	{
		//1401
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		
		M3UIGuide.SetOnGuideSlideTo(TaskGot_4th_onGotoGuide);
		M3UIGame.GUIDE_DOTaskGUI_Open();
	}

	private static void
	TaskGot_4th_onGotoGuide()
	{
		//1403
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		GuideData.DOGuideDelTe();
		
		M3UIMission.GUIDE_GotoTaskBaseScroll();
		
		M3UIGuide guideUI = M3GameTe.guideUI;
		// The fade-out is skipped when there is no guide UI; the guide has already been ended
		// above.
		if(guideUI == null)
			return;
		guideUI.M3UI_DOUpdateFadeout();
	}
}
