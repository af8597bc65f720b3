using UnityEngine;


//Defines the names to become the borderObj names
public static class GuideGoldmine
{
	
	//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1061=1861F_goldmine+border1st();
		
		public static int GotoGoldmine = 1061;
		
		
		//starts the guide
		public static void StartGuide ()
		{	
				GuideSeries.GotoBorderCancel();
				
				//Give bottom padding to see the arrow.
				MissionGoto.GotoCheckCityLand();
				// Pans the city map so the gold factory and its arrow are in view before the path
				// is read.
				M3AreaRoot.PivotCityMapKeep (-255, 0);
				
				int[] _path = M3Cityland.GUIDE_GotoGoldFactory_1st();
				GuideSeries.GotoClickBorder (ref _path);
				GuideSeries.GotoMarkBorder(0, -70);
				
				// Taps on the highlighted gold factory move to the timed wait step.
				M3UIGuide.SetOnClickBorder (Goldmine_1st_onClickBorder, true);
				GuideData.DOGuide();
		}
		
		static void Goldmine_1st_onClickBorder ()
		{		
				GuideSeries.GotoBorderCancel();		
				GuideSeries.GotoGuideClickBorderFalse();
				
				// The dialogue step waits on a timer so the guide text shows before the next
				// highlight.
				GuideData.SetOnGotoGuide(Goldmine_2nd_onGotoGuide, true);
				GuideData.DOGuideOnTime();
		}

		static void Goldmine_2nd_onGotoGuide (){
				M3UIGuide.SetOnClickBorder(Goldmine_3rd_onGotoGuide, true);
				GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		static void Goldmine_3rd_onGotoGuide ()
		{
				GuideSeries.GotoBorderCancel();
				GuideData.DOGuideDelTe();
				
				// The completion ID 1061 is the same value GuideTearWar saves.
				M3TaskGoto.SaveNewbieGuide (GotoGoldmine);			//1st_time=false
		M3GiftShake.StatsUpdateTaskGoto();
		
				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		}
}
