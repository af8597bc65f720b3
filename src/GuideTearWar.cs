/*
 * Guides the player to the story button after a timed wait and opens the story GUI on click. It
 * then relies on two GuideGamelvl callbacks: one clears the highlight on a story star event, the
 * other shows the final guided click. That click saves GotoTear as a finished newbie guide,
 * refreshes task stats and fades out the guide UI.
 */
using UnityEngine;

//Defines the names to become the borderObj names
public static class GuideTearWar
{
		public static int GotoTear = 1061;

		
		//starts the guide
		
		public static void StartGuide()
		{
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
				
				GuideData.SetOnGotoGuide(Tear_1st_onGotoGuide, true);
				GuideData.DOGuideOnTime();
		}
		
		static void Tear_1st_onGotoGuide ()
		{
				GuideSeries.GotoBorderCancel();
				M3UIGame.GUIDE_DOLockReset_1st();
				int[] _path = M3UIGame.GUIDE_GotoStoryBtn_1st();
				GuideSeries.GotoClickBorder(ref _path);
				GuideSeries.GotoMarkBorder(0, 60); 
				
				M3UIGuide.SetOnClickBorder(Tear_1st_onOpenGUI, false);
				
				GuideData.DOGuide();
				
		}
		
		
		
		static void Tear_1st_onGetStoryStar ()
		{
    				GuideSeries.GotoBorderCancel();
        		GuideSeries.GotoGuideClickBorderFalse();
		}
		
		//Open GUI:
		static void Tear_1st_onOpenGUI()
		{
		
        		// Both GuideGamelvl handlers are set before the story GUI opens, so the star and
        		// level events reach this guide whenever they fire after the open.
        		GuideGamelvl.SetOnGetStoryStar(Tear_1st_onGetStoryStar);
			GuideGamelvl.SetOnGuideGamelvl (Tear_1st_onOpenFadeTo);
				
				M3UIGame.GUIDE_DOStoryGUI_Open();
				
		}
		
		static void Tear_1st_onOpenFadeTo ()
		{
				GuideSeries.GotoBorderCancel();
				
				M3UIGuide.SetOnClickBorder(Tear_4th_onGotoGuide, true);
				
				GuideData.DOGotnext();
				GuideData.DOGuide(); 
		}
		
		
		
		static void Tear_4th_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				
				GuideData.DOGuideDelTe();
		
				M3TaskGoto.SaveNewbieGuide (GotoTear);			//1st_time=false
				M3GiftShake.StatsUpdateTaskGoto();

				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		}
}
