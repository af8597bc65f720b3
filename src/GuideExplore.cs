/*
 * Guides the player from the lotto micro icon into the lotto panel's third tab and an explore
 * build, chaining steps through click, slide and timed GuideData callbacks. Each step registers
 * its successor before triggering the action that fires it. The final step saves GotoExplore as a
 * finished newbie guide, refreshes task stats and fades out the guide UI if one exists.
 */
using UnityEngine;

//Defines the names to become the borderObj names
public static class GuideExplore
{
		//M3DATA.cs : MySetDuelTeamPack.Goto_Newbie_guide : 1011=micro_lotto+border1st();
		
		public static int GotoExplore = 1011;
		
		//starts the guide
	public static void StartGuide ()
	{
			GuideSeries.GotoBorderCancel();
			
			int[] _path = M3UIMicro.GUIDE_GotoMicroIcon_lotto();
			GuideSeries.GotoClickBorder(ref _path);
			GuideSeries.GotoMarkBorder(60, 0);
			
			M3UIGuide.SetOnClickBorder(Explore_1st_onClickBorder, true);
			GuideData.DOGuide();
	}
		
		
		
		
	static void Explore_1st_onClickBorder ()
	{		
			GuideSeries.GotoBorderCancel();		
			GuideSeries.GotoGuideClickBorderFalse();
				
			// The slide handler is set before the lotto panel is opened, so the next step is
			// already registered when the open call runs.
			M3UIGuide.SetOnGuideSlideTo(Explore_1st_wait_onGotoGuide); //wait_onGotoGuide 1st tunnel
			M3MicroItem.GUIDE_GotoLotto_Open();
	}
		
	static void Explore_1st_wait_onGotoGuide ()
	{
			GuideData.SetOnGotoGuide(Explore_2nd_onGotoGuide, true);  //onGotoGuide 2nd
			GuideData.DOGuideOnTime();
	}
		
	static void Explore_2nd_onGotoGuide()
	{
		
			int[] _path = M3UILotto.GUIDE_GotoTab3_explore(); //explore:tab3
			int[] _size = M3UILotto.GUIDE_SizeTab3_explore();
			
			GuideSeries.GotoClickBorderSize(ref _size);
			GuideSeries.GotoClickBorder  (ref _path);
			
			GuideSeries.GotoMarkBorder(0, -50);
			M3UIGuide.SetOnClickBorder(Explore_2nd_onClickBorder, true);
			GuideData.DOGotnext();
			GuideData.DOGuide();
	}
		
	static void Explore_2nd_onClickBorder()
	{				
			M3UILotto _ilotto = M3UI2DParent.Find<M3UILotto>();
			// If the lotto panel is missing or reports DepthInBackground, the click is ignored and
			// the highlight stays. This step then waits for a click that lands while the panel is
			// present and in front.
			if (_ilotto == null || _ilotto.DepthInBackground) return;
			_ilotto.ToBuild_explore();
		
			GuideSeries.GotoBorderCancel();		
			GuideSeries.GotoGuideClickBorderFalse();
			
			GuideData.SetOnGotoGuide(Explore_3rd_onGotoGuide, true);  //onGotoGuide 3rd
			GuideData.DOGuideOnTime();

	}
		
	static void Explore_3rd_onGotoGuide()
	{
			M3UIGuide.SetOnClickBorder(Explore_3rd_onClickBorder, true);
			GuideData.DOGotnext();
			GuideData.DOGuide();
	}
		
		
		
		
		
	static void Explore_3rd_onClickBorder()
	{				
			// Only the click flag is cleared here; the border itself is cancelled in the fourth
			// step.
			GuideSeries.GotoGuideClickBorderFalse();
				
			GuideData.SetOnGotoGuide(Explore_4th_onGotoGuide, true);  //onGotoGuide 4th
			GuideData.DOGuideOnTime();
	}
		
		
		
	static void Explore_4th_onGotoGuide()
	{
			GuideSeries.GotoBorderCancel();
			GuideData.DOGuideDelTe();
				
			M3TaskGoto.SaveNewbieGuide (GotoExplore);			//1st_time=false
			M3GiftShake.StatsUpdateTaskGoto();
		
			M3UIGuide guideGUI = M3GameTe.guideUI;
			if (guideGUI == null) return;
				
			guideGUI.M3UI_DOUpdateFadeout (); //This finishes the series of steps that relate to Guide Services.
		
	}
		
		
		
		
		
		
}
