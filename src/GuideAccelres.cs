using UnityEngine;

/// <summary>
/// Newbie guide 1051: speeding up a mine with an item. The island center, its metal mine, the
/// mine's speed-up item, then the close button.
/// </summary>
public static class GuideAccelres
{
	public static int GotoAccelres = 1051;

	//! The mine row and item row the guide uses (the metal mine, its first speed-up).
	const int k_mine_metal = 2;
	const int k_prop_accel = 1;

	public static void StartGuide()
	{
		GuideSeries.GotoBorderCancel();
		int[] size = M3InfoBar.GUIDE_ScaleIslandCenter();
		int[] path = M3InfoBar.GUIDE_GotoIslandCenter_1st();
		GuideSeries.GotoClickBorderSize(ref size);
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, -60);
		M3UIGuide.SetOnClickBorder(Accelres_1st_onClickBorder, true);
		GuideData.DOGuide();
	}

	static void Accelres_1st_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		// The next step waits for the island center to finish sliding in.
		M3UIGuide.SetOnGuideSlideTo(Accelres_1st_wait_onGotoGuide);
		M3InfoBar.GUIDE_DOIslandCenter_Open();
	}

	static void Accelres_1st_wait_onGotoGuide()
	{
		GuideData.SetOnGotoGuide(Accelres_2nd_onGotoGuide, true);
		GuideData.DOGuideOnTime();
	}

	static void Accelres_2nd_onGotoGuide()
	{
		int[] size = M3IslandCenter.GUIDE_ScaleMine_Accelres(k_mine_metal);
		int[] path = M3IslandCenter.GUIDE_GotoMine_Accelres(k_mine_metal);
		GuideSeries.GotoClickBorderSize(ref size);
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, -50);
		M3UIGuide.SetOnClickBorder(Accelres_2nd_onClickBorder, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Accelres_2nd_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		M3IslandCenter.GUIDE_DOIslandMetal_Open();
		GuideData.SetOnGotoGuide(Accelres_3rd_onGotoGuide, true);
		GuideData.DOGuideOnTime();
	}

	static void Accelres_3rd_onGotoGuide()
	{
		int[] path = M3IslandCenter.GUIDE_GotoMine_prop(k_mine_metal, k_prop_accel);
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, -50);
		M3UIGuide.SetOnClickBorder(Accelres_3rd_onClickBorder, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Accelres_3rd_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		// The item's use answer releases the wait.
		M3UIGuide.SetOnGuideWaiting(Accelres_4th_onGotoGuide);
		M3IslandCenter.GUIDE_DOUseProp_Metal_1st();
	}

	static void Accelres_4th_onGotoGuide()
	{
		int[] path = M3IslandCenter.GUIDE_GotoCloseBtn(0, 0);
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(-45, -45);
		M3UIGuide.SetOnClickBorder(Accelres_4th_onClickBorder, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Accelres_4th_onClickBorder()
	{
		M3IslandCenter.GUIDE_DOIslandGUI_Close();
		GuideSeries.GotoBorderCancel();
		GuideData.DOGuideDelTe();

		M3TaskGoto.SaveNewbieGuide(GotoAccelres);
		M3GiftShake.StatsUpdateTaskGoto();

		M3UIGuide guideGUI = M3GameTe.guideUI;
		if (guideGUI == null) return;
		guideGUI.M3UI_DOUpdateFadeout();
	}
}
