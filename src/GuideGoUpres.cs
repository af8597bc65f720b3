/*
 * Guides the player to the mine scene. If the game UI is already there it goes straight on.
 * Otherwise it highlights the switch button, and on click it switches scenes and pins the mine map
 * before continuing. The last step ends the guide with GuideData.DOGuideDelTe and fades out the
 * guide UI.
 */
using UnityEngine;


public static class GuideGoUpres
{
	public static int GotoGoUpres = 1091;
	
	public static void
	StartGuide()
	{
		// 1091
		GuideSeries.GotoBorderCancel();
		GuideData.SetOnGotoGuide(GoUpres_Start_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	GoUpres_Start_onGotoGuide()
	{
		// 1091
		if(CheckMapMineland())
			GoUpres_2nd_onGotoGuide();
		else {
			int[] marker = M3UIGame.GUIDE_GotoSwitchBtn_1st(0, 2);
			GuideSeries.GotoClickBorder(ref marker);
			GuideSeries.GotoMarkBorder(0, 60);
			M3UIGuide.SetOnClickBorder(GoUpres_1st_onOpenScene);
			GuideData.DOGuide();
		  }
	}
	
	private static bool
	CheckMapMineland()
	{
		// Returns false when no game UI exists, even if s_SceneState is 1, so the switch-button
		// path is taken.
		M3UIGame gameUI = M3GameTe.gameUI;
		if(gameUI == null)
			return false;
		return M3UIGame.s_SceneState == 1;
	}
	
	private static void
	GoUpres_1st_onOpenScene()
	{
		//1092
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		M3UIGame.GUIDE_DOSwitchToMine();
		M3AreaRoot.PivotMineMapKeep(175, 10);
		GuideData.SetOnGotoGuide(GoUpres_2nd_onGotoGuide);
		GuideData.DOGuideOnTime();
	}
	
	private static void
	GoUpres_2nd_onGotoGuide()
	{
		//1093
		GuideSeries.GotoBorderCancel();
		M3UIGuide.SetOnClickBorder(GoUpres_4th_onGotoGuide);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}
	
	private static void
	GoUpres_4th_onGotoGuide()
	{
		//1100
		GuideSeries.GotoBorderCancel();
		GuideData.DOGuideDelTe();
		
		M3UIGuide guideUI = M3GameTe.guideUI;
		// The guide has already been ended above, so a missing guide UI only skips the fade-out.
		if(guideUI == null)
			return;
		guideUI.M3UI_DOUpdateFadeout();
	}
}
