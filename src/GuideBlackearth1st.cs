using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The guide of the opening scenes before the first character is made (the black earth tutorial,
/// the opening story), on the login scene's overlay (M3GlueRoot.guideUI). Its steps are those of
/// the "blackearth_app" table; a scene step shows a chain of them ("blackearth_1", then each
/// szNextID), every step going on at a tap or, with a delayTime, after it; at the chain's end the
/// scene goes on (SetOnGotoBlackearth).
/// </summary>
public static class GuideBlackearth1st
{
	public static Dictionary<string, mb_guide_app> blackearth_app_map = new Dictionary<string, mb_guide_app>();

	//! The step now shown.
	public static string k_GUIDE_POINT = string.Empty;

	const string k_blackearth_1st = "blackearth_1";

	static List<EventDelegate> onGotoBlackearth = new List<EventDelegate>();
	static Coroutine mGuideTe = null;

	public static void mb_blackearth_app_init()
	{
		blackearth_app_map.Clear();
		GuideData.ReadGuideApp("blackearth_app", blackearth_app_map);
	}

	//! Back to the first step of the tutorial.
	public static void Set1st()
	{
		k_GUIDE_POINT = k_blackearth_1st;
	}

	//! The next chain starts at step szID.
	public static void SetGoto1st(string szID)
	{
		k_GUIDE_POINT = szID;
	}

	/// <summary>
	/// What runs when the chain of steps ends; Set replaces the one set before.
	/// </summary>
	public static void SetOnGotoBlackearth(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Set(onGotoBlackearth, del, oneShot);
	}

	static mb_guide_app DOGotcur()
	{
		mb_guide_app d1;
		if (string.IsNullOrEmpty(k_GUIDE_POINT) || !blackearth_app_map.TryGetValue(k_GUIDE_POINT, out d1))
		{
			return null;
		}
		return d1;
	}

	/// <summary>
	/// Shows the current step on the overlay; a tap on it (or its delay) goes on to the next.
	/// </summary>
	public static void DOGuideGotPoint()
	{
		M3UIGuide frame = M3GlueRoot.guideUI;
		mb_guide_app d1 = DOGotcur();
		if (frame == null || d1 == null)
		{
			return;
		}
		DOGuide_DelTe();
		frame.Build(d1);
		frame.M3UI_DOUpdateFader();
		M3UIGuide.SetOnClickBorder(Blackearth_onClickBorder, true);
		if (d1.delayTime > 0)
		{
			mGuideTe = frame.StartCoroutine(Blackearth_onTime(d1.delayTime));
		}
	}

	static IEnumerator Blackearth_onTime(int ms)
	{
		yield return new WaitForSeconds(ms * 0.001f);
		mGuideTe = null;
		Blackearth_next();
	}

	static void Blackearth_onClickBorder()
	{
		DOGuide_DelTe();
		Blackearth_next();
	}

	/// <summary>
	/// The next step of the chain, or, after its last step, the pointing is hidden and the scene
	/// goes on.
	/// </summary>
	static void Blackearth_next()
	{
		mb_guide_app d1 = DOGotcur();
		if (d1 != null && blackearth_app_map.ContainsKey(d1.szNextID))
		{
			k_GUIDE_POINT = d1.szNextID;
			DOGuideGotPoint();
			return;
		}

		GuideSeries.GotoBorderCancel();
		GuideSeries.GotoGuideClickBorderFalse();
		if (EventDelegate.IsValid(onGotoBlackearth))
		{
			EventDelegate.Execute(onGotoBlackearth);
		}
	}

	/// <summary>
	/// Cancels the delay of the step shown.
	/// </summary>
	public static void DOGuide_DelTe()
	{
		if (mGuideTe == null)
		{
			return;
		}
		M3UIGuide frame = M3GlueRoot.guideUI;
		if (frame != null)
		{
			frame.StopCoroutine(mGuideTe);
		}
		mGuideTe = null;
	}

	/// <summary>
	/// The overlay fades out.
	/// </summary>
	public static void DOGuide_fadeback()
	{
		M3UIGuide frame = M3GlueRoot.guideUI;
		if (frame == null)
		{
			return;
		}
		frame.M3UI_DOUpdateFadeout();
	}
}
