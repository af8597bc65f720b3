using UnityEngine;

/// <summary>
/// The guide of the opening story (the first scene, before a character is made): k_GUIDE_POINT is
/// the step it starts at ("story_1"), shown on the login scene's overlay like the black earth
/// tutorial's steps; after its last step the overlay fades out.
/// </summary>
public static class GuideOpen1st
{
	public static string k_GUIDE_POINT = string.Empty;

	public static void DOGuideGotPoint()
	{
		GuideBlackearth1st.SetGoto1st(k_GUIDE_POINT);
		GuideBlackearth1st.SetOnGotoBlackearth(GuideBlackearth1st.DOGuide_fadeback, true);
		GuideBlackearth1st.DOGuideGotPoint();
	}
}
