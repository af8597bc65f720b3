using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guide's steps and where the player is in them. A step (mb_guide_app, tables "guide_app"
/// for the first-play tutorial and "newbie_app" for the later newbie guides) is keyed by its szID,
/// "guide_N", and names the step after it (szNextID). k_GUIDE_POINT is the step now shown; the
/// tutorial's point is kept on the device as the number N (SaveGuidePoint), so a new session goes
/// on where the last one stopped. The tutorial runs in series, each the steps of one Guide* class;
/// a series starts at a step whose guideIndex names it (DOGuideGotPoint).
/// </summary>
public static class GuideData
{
	//! The step now shown ("guide_N"), empty when there is none.
	public static string k_GUIDE_POINT = string.Empty;
	//! The newbie hint (newbie_hint_map key) whose guide runs now, 0 for none.
	public static int k_GUIDE_HINT = 0;

	public static Dictionary<string, mb_guide_app> guide_app_map = new Dictionary<string, mb_guide_app>();
	/// <summary>
	/// The newbie guides offered on the task bar (table "newbie_hint"), keyed by nID; guideIndex is
	/// the N of their first step.
	/// </summary>
	public static Dictionary<int, HintNewbie> newbie_hint_map = new Dictionary<int, HintNewbie>();

	//! guideIndex of the step that starts each tutorial series.
	public const int k_series_gamelvl		= 1;
	public const int k_series_gotxx			= 2;
	public const int k_series_buildres		= 3;
	public const int k_series_buildship		= 4;
	public const int k_series_makeship		= 5;
	public const int k_series_commandcenter	= 6;

	const string k_guide_prefix = "guide_";
	const string k_guide_file = "user/guide.txt";

	static List<EventDelegate> onGotoGuide = new List<EventDelegate>();
	static te_t mGuideTe = null;

	/// <summary>
	/// The step to run when the guide's wait ends (DOGuideOnTime and its like); Set replaces the one
	/// set before.
	/// </summary>
	public static void SetOnGotoGuide(EventDelegate.Callback del, bool oneShot = false)
	{
		EventDelegate.Set(onGotoGuide, del, oneShot);
	}

	#region 指引点 (the tutorial point)
	/// <summary>
	/// Keeps the tutorial point in the cache's user/guide.txt (the number N), where the launcher
	/// also reads it (M3GlueRoot.GLUE_GetGuidePoint); 0 ends the tutorial.
	/// </summary>
	public static void SaveGuidePoint(int nPoint)
	{
		xd_gameware.WriteFile(k_guide_file, nPoint.ToString());
	}

	/// <summary>
	/// The step the tutorial is at ("guide_N"), or empty when it is over or never began.
	/// </summary>
	public static string GetGuidePoint()
	{
		string str = xd_gameware.ReadFile(k_guide_file, false, true);
		int n = 0;
		int.TryParse(str, out n);
		if (n < 1)
		{
			return string.Empty;
		}
		return k_guide_prefix + n;
	}

	/// <summary>
	/// The number after the last '_' of a step id ("guide_1081" gives 1081), 0 when there is none.
	/// </summary>
	static int PointToInt(string szID)
	{
		if (string.IsNullOrEmpty(szID))
		{
			return 0;
		}
		int n = 0;
		int.TryParse(szID.Substring(szID.LastIndexOf('_') + 1), out n);
		return n;
	}
	#endregion

	#region 表 (tables)
	/// <summary>
	/// Reads the guide steps of a table into map, cells in the order of mb_guide_app's fields.
	/// </summary>
	internal static void ReadGuideApp(string table, Dictionary<string, mb_guide_app> map)
	{
		string[][] t = mb.getstr(table).strAsset;
		for (int i = 0, n = mb.rows(t); i < n; ++i)
		{
			mb_guide_app r = new mb_guide_app();
			r.szID = mb.col_str(t, 0, i);
			r.textPoint = mb.col_ints(t, 1, i);
			r.szNextID = mb.col_str(t, 2, i);
			r.guideIndex = mb.col_int(t, 3, i);
			r.guideType = mb.col_int(t, 4, i);
			r.szText = mb.col_str(t, 5, i);
			r.delayTime = mb.col_int(t, 6, i);
			r.clickSize = mb.col_ints(t, 7, i);
			r.clickPoint = mb.col_ints(t, 8, i);
			r.markPoint = mb.col_ints(t, 9, i);
			r.markRotate = mb.col_int(t, 10, i);
			r.szHeadStyle = mb.col_str(t, 11, i);
			r.headStyleDock = mb.col_int(t, 12, i);
			map[r.szID] = r;
		}
	}

	/// <summary>
	/// The tutorial's steps, replacing all steps held.
	/// </summary>
	public static void mb_guide_app_init()
	{
		guide_app_map.Clear();
		ReadGuideApp("guide_app", guide_app_map);
	}

	/// <summary>
	/// The newbie guides' steps, added to those held.
	/// </summary>
	public static void mb_newbie_app_init()
	{
		ReadGuideApp("newbie_app", guide_app_map);
	}

	public static void mb_newbie_hint_init()
	{
		newbie_hint_map.Clear();
		string[][] t = mb.getstr("newbie_hint").strAsset;
		for (int i = 0, n = mb.rows(t); i < n; ++i)
		{
			HintNewbie r = new HintNewbie();
			r.nID = mb.col_int(t, 0, i);
			r.szNewbie = mb.col_str(t, 1, i);
			r.guideIndex = mb.col_int(t, 2, i);
			r.sign = mb.col_int(t, 3, i);
			r.signLevel = mb.col_int(t, 4, i);
			newbie_hint_map[r.nID] = r;
		}
	}
	#endregion

	#region 步 (steps)
	/// <summary>
	/// The step now shown, null when k_GUIDE_POINT names none.
	/// </summary>
	public static mb_guide_app DOGotcur()
	{
		mb_guide_app d1;
		if (string.IsNullOrEmpty(k_GUIDE_POINT) || !guide_app_map.TryGetValue(k_GUIDE_POINT, out d1))
		{
			return null;
		}
		return d1;
	}

	/// <summary>
	/// Moves on to the next step; after the last one there is no current step.
	/// </summary>
	public static void DOGotnext()
	{
		mb_guide_app d1 = DOGotcur();
		if (d1 == null)
		{
			return;
		}
		k_GUIDE_POINT = d1.szNextID;
	}

	/// <summary>
	/// The number of the next step's id ("guide_90012" gives 90012), 0 when there is none. Above
	/// 90000 the next step is the claim of task N - 90000.
	/// </summary>
	public static int DOGotnextTagId()
	{
		mb_guide_app d1 = DOGotcur();
		if (d1 == null)
		{
			return 0;
		}
		return PointToInt(d1.szNextID);
	}

	/// <summary>
	/// Jumps to step "guide_N".
	/// </summary>
	public static void DOGuideGotOnPoint(int nPoint)
	{
		k_GUIDE_POINT = k_guide_prefix + nPoint;
	}

	/// <summary>
	/// Shows the current step on the overlay: its text, click area and arrow (with the GuideSeries
	/// overrides).
	/// </summary>
	public static void DOGuide()
	{
		M3UIGuide frame = M3GameTe.guideUI;
		mb_guide_app d1 = DOGotcur();
		if (frame == null || d1 == null)
		{
			return;
		}
		frame.Build(d1);
		frame.M3UI_DOUpdateFader();
	}
	#endregion

	#region 定时 (waits)
	/// <summary>
	/// Runs the SetOnGotoGuide step once the current step's delay (delayTime, ms) has passed.
	/// </summary>
	public static void DOGuideOnTime()
	{
		mb_guide_app d1 = DOGotcur();
		int ms = d1 == null ? 0 : d1.delayTime;
		StartGuideTe(ms, Guide_onGotoGuide);
	}

	/// <summary>
	/// After ms milliseconds moves on to the next step and runs the SetOnGotoGuide step. The
	/// step held until then is the series' first, as the game's start keeps it when it reads the
	/// tutorial point again (M3GameTe.CanBeOpenNewbieGUI).
	/// </summary>
	public static void DOGotnextOnTime(int ms)
	{
		StartGuideTe(ms, Guide_onGotnext);
	}

	/// <summary>
	/// Ends a tutorial series: the current step (the one after the series) becomes the tutorial
	/// point and its series starts after the step's delay. With no step left the tutorial is over:
	/// the point goes to 0, here and on the server, and the overlay fades out.
	/// </summary>
	public static void DOGotoPointOnTime()
	{
		mb_guide_app d1 = DOGotcur();
		if (d1 == null)
		{
			DOGuideDelTe();
			SaveGuidePoint(0);
			OnlineData.ReqSetGuide(0);
			M3UIGuide frame = M3GameTe.guideUI;
			if (frame != null)
			{
				frame.M3UI_DOUpdateFadeout();
			}
			return;
		}
		StartGuideTe(d1.delayTime, Guide_onGotoPoint);
	}

	/// <summary>
	/// Cancels the wait in progress: the pending step will not run.
	/// </summary>
	public static void DOGuideDelTe()
	{
		if (mGuideTe != null)
		{
			M3GameTe.DelTe(mGuideTe);
			mGuideTe = null;
		}
	}

	static void StartGuideTe(int ms, te_pt f)
	{
		DOGuideDelTe();
		M3GameTe.AddTe(f, Mathf.Max(0, ms) * 0.001f, ref mGuideTe);
	}

	static void Guide_onGotoGuide(int d)
	{
		mGuideTe = null;
		if (EventDelegate.IsValid(onGotoGuide))
		{
			EventDelegate.Execute(onGotoGuide);
		}
	}

	static void Guide_onGotnext(int d)
	{
		DOGotnext();
		Guide_onGotoGuide(d);
	}

	static void Guide_onGotoPoint(int d)
	{
		mGuideTe = null;
		DOGuideGotPoint();
	}
	#endregion

	#region 系列 (series)
	/// <summary>
	/// Starts the tutorial series of the current step (its guideIndex) and keeps the step as the
	/// tutorial point, here and on the server, so the tutorial goes on from there next time.
	/// </summary>
	public static void DOGuideGotPoint()
	{
		mb_guide_app d1 = DOGotcur();
		if (d1 == null)
		{
			return;
		}
		int nPoint = PointToInt(d1.szID);
		SaveGuidePoint(nPoint);
		OnlineData.ReqSetGuide(nPoint);

		switch (d1.guideIndex)
		{
			case k_series_gamelvl:			GuideGamelvl.StartGuide();			break;
			case k_series_gotxx:			GuideGotxx.StartGuide();			break;
			case k_series_buildres:			GuideBuildres.StartGuide();			break;
			case k_series_buildship:		GuideBuildship.StartGuide();		break;
			case k_series_makeship:			GuideMakeship.StartGuide();			break;
			case k_series_commandcenter:	GuideCommandCenter.StartGuide();	break;
		}
	}
	#endregion

	#region 位置 (positions)
	/// <summary>
	/// The device's screen as a number: its long side at a short side of 320 (480 for 2:3, 512
	/// for 10:16, 568 for 16:9), for the layouts that differ with the screen's shape.
	/// </summary>
	public static int GetGuideDevType()
	{
		int lo = Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
		int hi = Mathf.Max(Screen.width, Screen.height);
		return Mathf.RoundToInt(320f * hi / lo);
	}

	/// <summary>
	/// Where go is in the coordinates of the UI root above it (those of the guide overlay).
	/// </summary>
	public static Vector3 LocalInParents(GameObject go)
	{
		Transform t = go.transform;
		Transform top = t;
		while (top.parent != null && top.GetComponent<UIRoot>() == null)
		{
			top = top.parent;
		}
		if (top == t)
		{
			return Vector3.zero;
		}
		return top.InverseTransformPoint(t.position);
	}
	#endregion
}
