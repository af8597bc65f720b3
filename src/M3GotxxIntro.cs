/*
 * Shows a reward popup: a title label above a list of received items, with the top border
 * stretched and the intro block moved to fit the list height. The static g_rept variants get or
 * create the frame, block touch until the pop-up finishes, queue the fade and scale-in, fill the
 * list from a loot string or from ID arrays, and pop up at a fixed depth. The guide variants _x3
 * and _x4 arm a 0.87 s close after scaling in and notify the guide on dismissal. Closing cancels
 * any pending timer, scales and fades out, then dismisses the panel.
 */
using UnityEngine;

public class M3GotxxIntro : M3UI2DFrame
{
	public RewardGotList GotList;
	
	public GameObject Intro;
	public GameObject borderTop;
	private UILabel namedLabel;
		
	public GameObject GotBorder;
	public GameObject MaskGE;
	public GameObject TeCol;
	
	private TabScaler SScaler = new TabScaler();
	
	/// <summary>
	/// Handle of the pending auto-close timer, or null when none is pending. It is cleared before
	/// any new timer is added or the popup closes, so at most one is pending.
	/// </summary>
	private te_t mFadeOutTe = null;
	
	private void Awake()
	{
		Init();
	}
	private void Init()
	{
		// The fader and scaler are bound to their objects before the title and list are set up.
		SFader_s.Init(MaskGE);
		SScaler.Init(GotBorder);

		InitTabBiaoTi();
		InitTabGotList();
	}
	private void InitTabGotList()
	{
		GameObject prefab = (GameObject)M3CC_LABEL.LoadUI("preload/ItemGotIntro");
		if(prefab == null) { return; }

		GotList.InitTabBoonAtlas();
		const int offyBottom = -32;
		GotList.RewardGotxx_Init(prefab, offyBottom);
	}
	private void InitTabBiaoTi()
	{
		namedLabel = M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC); 
		
		// Tapping TeCol closes the popup.
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}
	private void Build(string szTag, string szLootsStr)
	{
		namedLabel.text = szTag;
		GotList.ToBuild_loot(szLootsStr);
		ToSetBounds4Intro();
	}
	private void ToBuild_IDs_gotxx(string szTag, ref int[] IDs_prop_x2, ref int[] IDs_mine)
	{
		namedLabel.text = szTag;
		GotList.ToBuild_loot_x2(0, ref IDs_prop_x2, ref IDs_mine);
		
		ToSetBounds4Intro();
	}
	/// <summary>
	/// Sizes the frame to the list. The list's scaled bounds height plus 30 is taken off its local
	/// y; the absolute result becomes the border's y scale, and the intro is raised by half of it.
	/// For example, a list at y -20 with height 100 gives 150, a border y scale of 150 and an intro
	/// at y 75.
	/// </summary>
	private void ToSetBounds4Intro()
	{
		Transform tran = GotList.TbGots.transform;
		Vector3 pos = tran.localPosition;
		Bounds bs = NGUIMath.CalculateRelativeWidgetBounds(tran);
		Vector3 scale = tran.localScale;
		bs.min = Vector3.Scale(bs.min, scale);
		bs.max = Vector3.Scale(bs.max, scale);
		pos += new Vector3(0, -bs.size.y-30, 0);
		
		float offsetheigth = Mathf.Abs(pos.y);
		
		tran = borderTop.transform;		
		Vector3 borderscale = tran.localScale;
		borderscale.y = offsetheigth;
		tran.localScale = borderscale;
		
		tran = Intro.transform;
		Vector3 p = Vector3.zero;
		p.y += offsetheigth*0.5f;
		tran.localPosition = p;
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		// Cancels the auto-close timer so it cannot fire a second close after this one.
		if(mFadeOutTe != null)
		{
			M3GameTe.DelTe(mFadeOutTe);
			mFadeOutTe = null;
		}
		
		M3GameTe.TouchProtect(true);
		// Touch stays blocked until the scale-out finishes; then TouchProtect_dis and DismissPanel
		// run. The fade-out starts alongside the scale-out.
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		
		FrameOnDismissed();
		M3CC_LABEL.ForceScaleOut(SScaler);
		
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	/// <summary>
	/// Used by the guide variants: once the scale-in completes, M3UI_DOUpdateScaleOut arms the
	/// auto-close timer.
	/// </summary>
	public void M3UI_DOUpdateScalarYogoOut()
	{
		SScaler.SetOnFinished(M3UI_DOUpdateScaleOut, true);
		
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	private void M3UI_DOUpdateScaleOut()
	{
		if(mFadeOutTe != null)
		{
			M3GameTe.DelTe(mFadeOutTe);
			mFadeOutTe = null;
		}
		// The timer calls GotxxFadeOut_callback 0.87 s after the scale-in ends.
		float fadeout_sec = 0.87f;
		te_pt pt = new te_pt(GotxxFadeOut_callback);
		M3GameTe.AddTe(pt, fadeout_sec, ref mFadeOutTe, 0);
	}
	/// <summary>
	/// Static timer callback. It finds the frame again and closes it through the same path as a tap
	/// on TeCol, and does nothing if the frame is gone or in the background.
	/// </summary>
	private static void GotxxFadeOut_callback(int d)
	{
		M3GotxxIntro tr_frame = M3UI2DParent.Find<M3GotxxIntro>();
		if(tr_frame == null || tr_frame.DepthInBackground) { return; }
		
		tr_frame.M3UI_onCloseGUI(tr_frame.TeCol);
	}
	public static void g_rept(string szFrom, string szLootStr)
	{
		M3GotxxIntro tr_frame = M3UI2DParent.GetOrCreateFrame<M3GotxxIntro>();
		if(tr_frame == null) { return; }

		M3GameTe.TouchProtect(true);		
		// TouchProtect_dis is set as the first finish callback; the fade and scale-in starts are
		// queued after it.
		tr_frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateFader, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateScaler, true);
		tr_frame.Build(szFrom, szLootStr);
		tr_frame.Popup(M3UI2DParent.DEPTH_TOP5);
	}
	/// <summary>
	/// Same as g_rept, and it also runs the caller's callback when the popup is dismissed.
	/// </summary>
	public static void g_rept_x1(string szFrom, string szLootStr, EventDelegate.Callback pt)
	{
		M3GotxxIntro tr_frame = M3UI2DParent.GetOrCreateFrame<M3GotxxIntro>();
		if(tr_frame == null) { return; }
	
		M3GameTe.TouchProtect(true);		
		tr_frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateFader, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateScaler, true);
		tr_frame.AddOnDismissed(pt, true);
		tr_frame.Build(szFrom, szLootStr);
		tr_frame.Popup(M3UI2DParent.DEPTH_TOP5);
	}
	//info gotxx
	public static void g_rept_x3(string szFrom, ref int[] IDs_prop_x2, ref int[] IDs_mine)
	{
		M3GotxxIntro tr_frame = M3UI2DParent.GetOrCreateFrame<M3GotxxIntro>();
		if(tr_frame == null) { return; }
		
		M3GameTe.TouchProtect(true);		
		tr_frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateFader, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateScalarYogoOut, true);
		tr_frame.AddOnDismissed(GuideGotxx.AckOnGuideGotxxRstEvent, true);
		tr_frame.ToBuild_IDs_gotxx(szFrom, ref IDs_prop_x2, ref IDs_mine);
		tr_frame.Popup(M3UI2DParent.DEPTH_GUIDE_2);
	}
	public static void g_rept_x4(string szFrom, string szLootStr)
	{
		M3GotxxIntro tr_frame = M3UI2DParent.GetOrCreateFrame<M3GotxxIntro>();
		if(tr_frame == null) { return; }
		M3GameTe.TouchProtect(true);		
		tr_frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateFader, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateScalarYogoOut, true);
		tr_frame.AddOnDismissed(GuideGotxx.AckOnGuideGotxxRstEvent, true);
		tr_frame.Build(szFrom, szLootStr);
		tr_frame.Popup(M3UI2DParent.DEPTH_GUIDE_2);
	}
	public static void g_rept_x2(string szFrom, ref int[] IDs_prop_x2, ref int[] IDs_mine)
	{
		M3GotxxIntro tr_frame = M3UI2DParent.GetOrCreateFrame<M3GotxxIntro>();
		if(tr_frame == null) { return; }
		
		M3GameTe.TouchProtect(true);		
		tr_frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateFader, true);
		tr_frame.AddOnFinished(tr_frame.M3UI_DOUpdateScaler, true);
		tr_frame.ToBuild_IDs_gotxx(szFrom, ref IDs_prop_x2, ref IDs_mine);
		tr_frame.Popup(M3UI2DParent.DEPTH_TOP5);
	}
}
