/*
 * Guides the player from the training button into the commander GUI. When the first hero passes
 * GotChecked_heroIsFree, it continues through selecting that hero for training. Steps are chained
 * click, slide and timed callbacks, each clearing the highlight and registering its successor
 * first. Every route ends in Training_4th_onGotoGuide, which saves GotoTraining as a finished
 * newbie guide, refreshes task stats and fades out the guide UI. A separate callback list is
 * filled by SetOnGuideTraining and fired by AckOnGuideTrainingRstEvent.
 */
using UnityEngine;
using System.Collections.Generic;


//Defines the names to become the borderObj names
public static class GuideTraining
{
		//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1031=hero1+border1st();

		public static int GotoTraining = 1031;
		
		
		static List<EventDelegate> onGuideTrainingRst = new List<EventDelegate> ();
		
		public static void SetOnGuideTraining (EventDelegate.Callback del) {
				EventDelegate.Set(onGuideTrainingRst, del, true);
		}
		
		public static void AckOnGuideTrainingRstEvent () {
				// With no valid delegate in the list the call does nothing, so acknowledging
				// before a callback is set has no effect.
				if (EventDelegate.IsValid(onGuideTrainingRst)) {
						EventDelegate.Execute(onGuideTrainingRst);
				}
		}
		

		
		//starts the guide
		public static void StartGuide()
		{
				GuideSeries.GotoBorderCancel();
				M3UIGame.GUIDE_DOLockReset_1st();
				int[] _path = M3UIGame.GUIDE_GotoTrainingBtn_1st();
				GuideSeries.GotoClickBorder(ref _path);
				GuideSeries.GotoMarkBorder(0, 60); 
				
				M3UIGuide.SetOnClickBorder(Training_1st_onClickBorder, true);
				
				GuideData.DOGuide();
		}
		
		
		static void Training_1st_onClickBorder()
		{
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
				
				M3UIGuide.SetOnGuideSlideTo(Training_2nd_wait_onGotoGuide); //wait_onGotoGuide 2nd tunnel
				M3UIGame.GUIDE_DOCmdrGUI_Open();
		}
		
		static void Training_2nd_wait_onGotoGuide ()
		{
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
		
				GuideData.SetOnGotoGuide(Training_2nd_onGotoGuide, true);  //onGotoGuide 2nd
				GuideData.DOGuideOnTime();
		}
		
		///2_onGotoGuide adds 2 more borders:
		static void Training_2nd_onGotoGuide()
		{
				// When the hero check fails, the selection steps are skipped and the guide
				// finishes at once; the border was already cancelled by the wait step.
				if ( GotChecked_heroIsFree() ) {
				    
				        int[] hero_path = M3UICaptain.GUIDE_GotoHero_Select_1st();
				        int[] size_path = M3UICaptain.GUIDE_ScaleHero_Select_1st();
				        
				        GuideSeries.GotoClickBorderSize(ref size_path);
				        GuideSeries.GotoClickBorder(ref hero_path);
				        
				        GuideSeries.GotoMarkBorder(0, -70);
				        M3UIGuide.SetOnClickBorder(Training_2nd_onClickBorder, true);
				        GuideData.DOGotnext();
				        GuideData.DOGuide();
				        
				} else {
				        Training_4th_onGotoGuide();
				}
		}
		
		
		static bool GotChecked_heroIsFree ()
		{
				// Looks up the hero at index 0. An id absent from s_HeroDevSMap counts as not
				// free, and a present card counts as free only when byStatus2 is 0, so a status of
				// 1 skips hero selection.
				int heroid =M3CC_HERO.GetHeroID(0);
				if ( HeroSData.s_HeroDevSMap.ContainsKey (  heroid )) {
				         HeroDevSCard heroDevSCard = HeroSData.s_HeroDevSMap [heroid];
				         return ( heroDevSCard.byStatus2 == 0);
				}
				return false;
		}
		
		
		
		static void Training_2nd_onClickBorder()
		{				
				M3UICaptain.GUIDE_DOTraining_Select_1st();
				
				GuideSeries.GotoBorderCancel();		
				GuideSeries.GotoGuideClickBorderFalse();
				
				GuideData.SetOnGotoGuide(Training_3rd_onGotoGuide, true);  //onGotoGuide 3rd
				GuideData.DOGuideOnTime();
		
		}
		
		static void Training_3rd_onGotoGuide()
		{
				M3UIGuide.SetOnClickBorder(Training_4th_onGotoGuide, true);
				GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		static void Training_4th_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				
				GuideData.DOGuideDelTe();
				
				M3TaskGoto.SaveNewbieGuide (GotoTraining);			//1st_time=false
		M3GiftShake.StatsUpdateTaskGoto();
		
				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout(); //This finishes the series of steps that relate to Guide Services.
		}
		
}
