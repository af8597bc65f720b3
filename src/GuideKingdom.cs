/*
 * Leads the player from the activity micro icon into the activity at index GotoActIdx and, when
 * GotoKingdom selects it, on into an arena tab and build. Steps are chained callbacks: each clears
 * the highlight, registers its successor as the click, slide or timed handler, then starts the UI
 * action or GuideData display. Both routes end in Kingdom_4th_onGotoGuide, which saves GotoKingdom
 * as a finished newbie guide and fades out the guide UI.
 */
using UnityEngine;


//Defines the names to become the borderObj names
public static class GuideKingdom
{
	//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1121=1811act1+1131=1831arena+border1st();
		
		public static int GotoActIdx = 1;
		/// <summary>
		/// Evaluates to 1141. Kingdom_3rd_onGotoGuide compares this value with 1131 to choose the
		/// arena route.
		/// </summary>
		public static int GotoKingdom = 1131 + 10;
		
		//starts the guide
		public static void StartGuide()
		{				
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
				
				int[] _path = M3UIMicro.GUIDE_GotoMicroIcon_act();
				GuideSeries.GotoClickBorder (ref _path);
				GuideSeries.GotoMarkBorder(60, 0);
				
				M3UIGuide.SetOnClickBorder (Kingdom_1st_onClickBorder, true);
				
				GuideData.DOGuide();
		}
		
		public static void Kingdom_1st_onClickBorder ()
		{		
				GuideSeries.GotoBorderCancel();		
				GuideSeries.GotoGuideClickBorderFalse();
				
				M3UIGuide.SetOnGuideSlideTo(Kingdom_1st_wait_onGotoGuide); //wait_onGotoGuide 2nd tunnel
				M3MicroItem.GUIDE_GotoAcivity_Open();				
		}

		static void Kingdom_1st_wait_onGotoGuide ()
		{
				GuideSeries.GotoBorderCancel();
				GuideData.SetOnGotoGuide(Kingdom_2nd_onGotoGuide, true);  //onGotoGuide 2nd
				GuideData.DOGuideOnTime();
		}
		
		static void Kingdom_2nd_onGotoGuide()
		{
				// The same GotoActIdx drives the button position, its size and the later select
				// call, so all three target one activity.
				int[] _oneAct = M3UIActivity.GUIDE_GotoButton_act(GotoActIdx);
				int[] _size = M3UIActivity.GUIDE_ScalarButton_act(GotoActIdx);
				
				GuideSeries.GotoClickBorder(ref _oneAct);
				GuideSeries.GotoClickBorderSize(ref _size);
				
				GuideSeries.GotoMarkBorder(0, -70);
				M3UIGuide.SetOnClickBorder(Kingdom_2nd_onClickBorder, true);
				GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		
		
		static void Kingdom_2nd_onClickBorder()
		{
				GuideSeries.GotoBorderCancel();		
				GuideSeries.GotoGuideClickBorderFalse();
				
				M3UIGuide.SetOnGuideSlideTo(Kingdom_3rd_onGotoGuide); //wait_onGotoGuide 3rd tunnel
				M3UIActivity.GUIDE_GotoSelect_act (GotoActIdx);

		}
		
		static void Kingdom_3rd_onGotoGuide()
		{
				// The arena steps run only while GotoKingdom equals 1131. With the initial 1141,
				// the else path instead registers the final step as the next click.
				if (GotoKingdom == (1121 + 10)) {
					
						GuideSeries.GotoBorderCancel();
						
						int[] _arena = M3UIArena.GUIDE_GotoTab3_arena();
						int[] _size  = M3UIArena.GUIDE_SizeTab3_arena();
				
						GuideSeries.GotoClickBorder  (ref _arena);
						GuideSeries.GotoClickBorderSize(ref _size);			
						
						GuideSeries.GotoMarkBorder(0, -60);
						M3UIGuide.SetOnClickBorder(Arena_3rd_onClickBorder, true); //4th tunnel
						GuideData.DOGotnext();
						GuideData.DOGuide();
						
				} else {
						GuideSeries.GotoBorderCancel();
						
						M3UIGuide.SetOnClickBorder(Kingdom_4th_onGotoGuide, true);
						
						GuideData.DOGotnext();
						GuideData.DOGuide();
				}
		}
		
		/// <summary>
		/// Clears the highlight and asks the arena to build, then waits on the GuideData timer
		/// before the last arena step shows the final click.
		/// </summary>
		static void Arena_3rd_onClickBorder ()
		{
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
		
				M3UIArena.GUIDE_ToBuild_arena();
		
				GuideData.SetOnGotoGuide(Arena_4th_onGotoGuide, true);  //onGotoGuide 4th
				GuideData.DOGuideOnTime();
		}
		
		static void Arena_4th_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				
				M3UIGuide.SetOnClickBorder(Kingdom_4th_onGotoGuide, true); 
				GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		
		static void Kingdom_4th_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				
				GuideData.DOGuideDelTe();
		
				M3TaskGoto.SaveNewbieGuide (GotoKingdom);			//1st_time=false
				M3GiftShake.StatsUpdateTaskGoto();
		
				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		}
}
