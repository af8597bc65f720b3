/*
 * Guides the player to a city factory and into the starlab. It keeps the city map on a fixed
 * pivot, waits on the GuideData timer, highlights the factory, and after the click opens the
 * starlab and shows one more guided click. That click saves GotoStarlab as a finished newbie
 * guide, refreshes task stats and fades out the guide UI.
 */
using UnityEngine;

//Defines the names to become the borderObj names
public static class GuideStarlab
{
		//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1171=1811starlab+border1st();
		
		public static int GotoStarlab = 1171;
		
		//starts the guide
		public static void StartGuide ()
		{
				// Pivoting happens first; the factory border is only placed after the GuideData
				// timer fires the next step.
				M3AreaRoot.PivotCityMapKeep (-26, 142);
				
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
				
				GuideData.SetOnGotoGuide (Starlab_1st_onGotoGuide, true);
				GuideData.DOGuideOnTime();
		}
		
		static void Starlab_1st_onGotoGuide ()
		{		
				GuideSeries.GotoBorderCancel();
		
				int[] _path = M3Cityland.GUIDE_GotoFactory(13, -10, 0);
				GuideSeries.GotoClickBorder(ref _path);
				GuideSeries.GotoMarkBorder(0, 70); 
				
				M3UIGuide.SetOnClickBorder(Starlab_1st_onClickBorder, true);
				GuideData.DOGuide();
		}
		
		static void Starlab_1st_onClickBorder ()
		{		
				GuideSeries.GotoBorderCancel();		
				GuideSeries.GotoGuideClickBorderFalse();
				
				M3UIGuide.SetOnGuideSlideTo(Starlab_2nd_onGotoGuide);
				M3Cityland.GUIDE_GotoStarlab_Open();
		}
		
		
		static void Starlab_2nd_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				
				M3UIGuide.SetOnClickBorder(Starlab_4th_onGotoGuide, true);
				GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		static void Starlab_4th_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				
				GuideData.DOGuideDelTe();
				
				M3TaskGoto.SaveNewbieGuide (GotoStarlab);			//1st_time=false
				M3GiftShake.StatsUpdateTaskGoto();
		
				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		}
	
}
