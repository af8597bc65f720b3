using UnityEngine;

/// <summary>
/// Newbie guide 1041: the daily tasks. The task button, the daily tab of the task window, a word
/// on the daily tasks, done.
/// </summary>
public static class GuideDailies
{
	public static int GotoDailies = 1041;

	public static void StartGuide()
	{
		GuideSeries.GotoBorderCancel();
		int[] path = M3UIGame.GUIDE_GotoTaskBtn_1st();
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, 60);
		M3UIGuide.SetOnClickBorder(Dailies_1st_onClickBorder, true);
		GuideData.DOGuide();
	}

	static void Dailies_1st_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		// The next step waits for the task window to finish sliding in.
		M3UIGuide.SetOnGuideSlideTo(Dailies_1st_wait_onGotoGuide);
		M3UIGame.GUIDE_DOTaskGUI_Open();
	}

	static void Dailies_1st_wait_onGotoGuide()
	{
		GuideData.SetOnGotoGuide(Dailies_2nd_onGotoGuide, true);
		GuideData.DOGuideOnTime();
	}

	static void Dailies_2nd_onGotoGuide()
	{
		int[] size = M3UIMission.GUIDE_ScaleTab2_Dailytask();
		int[] path = M3UIMission.GUIDE_GotoTab2_Dailytask();
		GuideSeries.GotoClickBorderSize(ref size);
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, -50);
		M3UIGuide.SetOnClickBorder(Dailies_2nd_onClickBorder, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Dailies_2nd_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		M3UIMission.GUIDE_DOTab2_Dailytask();
		GuideData.SetOnGotoGuide(Dailies_3rd_onGotoGuide, true);
		GuideData.DOGuideOnTime();
	}

	static void Dailies_3rd_onGotoGuide()
	{
		// A word on the daily tasks; a tap anywhere ends the guide.
		M3UIGuide.SetOnClickBorder(Dailies_4th_onGotoGuide, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Dailies_4th_onGotoGuide()
	{
		GuideSeries.GotoBorderCancel();
		GuideData.DOGuideDelTe();

		M3TaskGoto.SaveNewbieGuide(GotoDailies);
		M3GiftShake.StatsUpdateTaskGoto();

		M3UIGuide guideGUI = M3GameTe.guideUI;
		if (guideGUI == null) return;
		guideGUI.M3UI_DOUpdateFadeout();
	}
}
