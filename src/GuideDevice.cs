using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tutorial's hero step on the defend screen: the hero slot, the hero list (the first hero),
/// its OK button; it then hands back to the story series at the max power button.
/// </summary>
public static class GuideDevice
{
	private static List<EventDelegate> onGuideDevice = new List<EventDelegate>();

	/// <summary>
	/// One-shot; Set replaces the step waiting before.
	/// </summary>
	public static void SetOnGuideDevice(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGuideDevice, del, true);
	}

	/// <summary>
	/// The hero list or the device dialog has finished opening.
	/// </summary>
	public static void AckOnGuideDeviceRstEvent()
	{
		if (EventDelegate.IsValid(onGuideDevice))
		{
			EventDelegate.Execute(onGuideDevice);
		}
	}

	public static void StartGuide()
	{
		GuideSeries.GotoBorderCancel();
		int[] size = M3UIDefended.GUIDE_ScaleDefendHero_1st();
		int[] marker = M3UIDefended.GUIDE_GotoDefendHero_1st(0, 0);
		GuideSeries.GotoClickBorderSize(ref size);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Device_1st_onClickBorder, true);
		GuideData.DOGuide();
	}

	private static void Device_1st_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		// Set before the list opens, since it reports when it has finished opening.
		SetOnGuideDevice(Device_2nd_onGotoGuide);
		M3UIDefended.GUIDE_DOHeroPicking_1st();
	}

	private static void Device_2nd_onGotoGuide()
	{
		int[] size = M3UIPickHero.GUIDE_ScaleHero_Select_1st();
		int[] marker = M3UIPickHero.GUIDE_GotoHero_Select_1st();
		GuideSeries.GotoClickBorderSize(ref size);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, -50);
		M3UIGuide.SetOnClickBorder(Device_2nd_onClickBorder, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	private static void Device_2nd_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		M3UIPickHero.GUIDE_DOPickHero_Select_1st();
		GuideData.SetOnGotoGuide(Device_3rd_onGotoGuide, true);
		GuideData.DOGuideOnTime();
	}

	private static void Device_3rd_onGotoGuide()
	{
		int[] size = M3UIPickHero.GUIDE_ScaleHeroOkayButton();
		int[] marker = M3UIPickHero.GUIDE_GotoHeroOkayButton();
		GuideSeries.GotoClickBorderSize(ref size);
		GuideSeries.GotoClickBorder(ref marker);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Device_3rd_onClickBorder, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	private static void Device_3rd_onClickBorder()
	{
		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		M3UIPickHero.GUIDE_DOCheckHeroButton();
		GuideData.SetOnGotoGuide(Device_4th_onGotoGuide, true);
		GuideData.DOGuideOnTime();
	}

	private static void Device_4th_onGotoGuide()
	{
		GuideGamelvl.Gamelvl_GuideGotoMaxPowerPoint();
	}
}
