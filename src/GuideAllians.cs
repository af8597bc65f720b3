/*
 * Walks a new player through opening the horde panel as a chain of callbacks. Each step clears the
 * current highlight, registers the next step as the click, slide or timed handler, then triggers
 * the UI or GuideData action that will fire it. The last step saves GotoAllians as a finished
 * newbie guide, refreshes task stats and fades out the guide UI if one exists.
 */
using UnityEngine;


//Defines the names to become the borderObj names
public static class GuideAllians
{

		//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1021=hornhead+border1st();
		
		public static int GotoAllians = 1021;
		
		
		//starts the guide
		public static void StartGuide()
		{						
				GuideSeries.GotoBorderCancel();
				M3UIGame.GUIDE_DOLockHorde_1st();
				int[] _path = M3UIGame.GUIDE_GotoHordeBtn_1st();
				GuideSeries.GotoClickBorder(ref _path);
				GuideSeries.GotoMarkBorder(0, 60); 
				
				M3UIGuide.SetOnClickBorder(Allians_1st_onClickBorder, false);
				
				GuideData.DOGuide();
		}
	
		
		
		static void Allians_1st_onClickBorder ()
		{
				// Without a connection the horde panel is never opened and the finishing step runs
				// at once, so the guide is still saved as done.
				if (net.checkConnect()) {
				
						GuideSeries.GotoBorderCancel();		
						GuideSeries.GotoGuideClickBorderFalse();
						
						M3UIGuide.SetOnGuideSlideTo(Allians_2nd_onGotoGuide);
						M3UIGame.GUIDE_DOHordeGUI_Open();
						
				}  else { 
										
						GuideSeries.GotoBorderCancel();		
						GuideSeries.GotoGuideClickBorderFalse();
				
						Allians_3rd_onGotoGuide();
				}
		}

		
		
		static void Allians_2nd_onGotoGuide ()
		{
    				GuideSeries.GotoBorderCancel();
        		GuideSeries.GotoGuideClickBorderFalse();
        		
        		M3UIGuide.SetOnClickBorder(Allians_3rd_onGotoGuide, true); 
        		GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		
		static void Allians_3rd_onGotoGuide ()
		{
				GuideSeries.GotoBorderCancel();
				
				GuideData.DOGuideDelTe();

				M3TaskGoto.SaveNewbieGuide (GotoAllians);			//1st_time=false
				M3GiftShake.StatsUpdateTaskGoto();
		
				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		}
		
		
		
}
