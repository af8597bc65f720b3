using UnityEngine;

/// <summary>
/// Newbie guide 1081, shown the first time the player's own island is opened: its scout, attack
/// and bookmark buttons in turn, each step ended by a tap; the island then stops offering it.
/// </summary>
public static class GuideIsle
{
	public static int GotoIsle = 1081;

	public static void StartGuide()
	{
		GuideSeries.GotoBorderCancel();
		int[] path = M3Isle.Guide_GotoScoutButton_1st();
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Isle_2nd_onGotoGuide, true);
		GuideData.DOGuide();
	}

	static void Isle_2nd_onGotoGuide()
	{
		GuideSeries.GotoBorderCancel();
		int[] path = M3Isle.Guide_GotoAttackButton_1st();
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Isle_3rd_onGotoGuide, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Isle_3rd_onGotoGuide()
	{
		GuideSeries.GotoBorderCancel();
		int[] path = M3Isle.Guide_GotoBookmarkButton_1st();
		GuideSeries.GotoClickBorder(ref path);
		GuideSeries.GotoMarkBorder(0, 50);
		M3UIGuide.SetOnClickBorder(Isle_4th_onGotoGuide, true);
		GuideData.DOGotnext();
		GuideData.DOGuide();
	}

	static void Isle_4th_onGotoGuide()
	{
		GuideSeries.GotoBorderCancel();
		GuideData.DOGuideDelTe();

		M3Isle.SetOnGuidePass(1);
		M3TaskGoto.SaveNewbieGuide(GotoIsle);
		M3GiftShake.StatsUpdateTaskGoto();

		M3UIGuide guideGUI = M3GameTe.guideUI;
		if (guideGUI == null) return;
		guideGUI.M3UI_DOUpdateFadeout();
	}
}
