/*
 * Guides the player from the lotto micro icon into the lotto panel as a chain of callbacks. The
 * icon click opens the panel, and the slide handler then shows one more guided click. That click
 * saves GotoLotto as a finished newbie guide, refreshes task stats and fades out the guide UI.
 * Each step clears the highlight and registers its successor before triggering the action that
 * fires it.
 */
using UnityEngine;


//Defines the names to become the borderObj names
public static class GuideLotto
{
		//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1001=micro_lotto+border1st();
		
			public static int GotoLotto = 1001;
		
				
		//starts the guide
		public static void StartGuide ()
		{
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
				
				int[] _path = M3UIMicro.GUIDE_GotoMicroIcon_lotto();
				GuideSeries.GotoClickBorder(ref _path);
				GuideSeries.GotoMarkBorder(60, 0);

				M3UIGuide.SetOnClickBorder(Lotto_1st_onClickBorder, true);
				GuideData.DOGuide();
		}
		
		

		static void Lotto_1st_onClickBorder ()
		{		
				GuideSeries.GotoBorderCancel();		
				GuideSeries.GotoGuideClickBorderFalse();
				
				
				// The slide handler is registered before the panel opens, so the second step is in
				// place when the open call runs.
				M3UIGuide.SetOnGuideSlideTo(Lotto_2nd_onGotoGuide); //wait_onGotoGuide 2nd tunnel
				M3MicroItem.GUIDE_GotoLotto_Open();
				
		}
		
		static void Lotto_2nd_wait_onGotoGuide ()
		{
				GuideData.SetOnGotoGuide(Lotto_2nd_onGotoGuide, true);  //onGotoGuide 2nd
				GuideData.DOGuideOnTime();
		}
		
		static void Lotto_2nd_onGotoGuide()
		{
				GuideSeries.GotoBorderCancel();
				GuideSeries.GotoGuideClickBorderFalse();
				
				M3UIGuide.SetOnClickBorder(Lotto_3rd_onGotoGuide, true);
				GuideData.DOGotnext();
				GuideData.DOGuide();
		}
		
		static void Lotto_3rd_onGotoGuide ()
		{
				GuideSeries.GotoBorderCancel();
				
				GuideData.DOGuideDelTe();
				
				M3TaskGoto.SaveNewbieGuide (GotoLotto);			//1st_time=false
				M3GiftShake.StatsUpdateTaskGoto();
				
				M3UIGuide guideGUI = M3GameTe.guideUI;
				if (guideGUI == null) return;
				
				guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		}
		
}
