/*
 * Drives the chapter screen. Awake attaches the shared board prefab, sets the titles, fills the
 * icon-name map, initializes the level list, shows energy and wires the info button. Build(sID)
 * asks M3CC_CHECKPOINT for the chapter's sorted level ids and binds at most 16 of them to
 * checkpoint widgets. It records each widget in s_PointMap by level id so that UpdateStarNum_now
 * can find it later. The static helpers locate the open panel through M3UI2DParent.Find and return
 * early when none exists. The static boardUI is cleared on destroy.
 */
using UnityEngine;
using System.Collections;

public class M3UIChapter : M3UI2DFrame
{
	public CheckPointList kGamelvlList = null;
	public TabSticker kSticker = null;
	//
	public GameObject biaoTiGE = null;
	public UILabel biaoTiTab1 = null;
	public UILabel EneryLabel = null;
	public GameObject infoButton = null;
	
	//
	private static M3UIBoard boardUI = null;
	//
	private static Hashtable s_IconAddrMap = new Hashtable();
	/// <summary>
	/// Maps level id to its M3CheckPoint widget. It is cleared and refilled on every Build, so it
	/// only reflects the latest chapter.
	/// </summary>
	private static Hashtable s_PointMap = new Hashtable();
	/// <summary>
	/// IconAddr_a and IconAddr_b are paired by index (14 entries each); InitIconAddr reads both
	/// arrays with IconAddr_a's length.
	/// </summary>
	private static string[]	IconAddr_a = new string[]{"xun_yang_jian_0_1", "xun_yang_jian_0_2", "xun_yang_jian_0_3", "xun_yang_jian_0_4", "xun_yang_jian_0_5", "xun_yang_jian_0_6", "xun_yang_jian_0_7", 
															"xun_yang_jian_1_1", "xun_yang_jian_1_2", "xun_yang_jian_1_3", "xun_yang_jian_1_4", "xun_yang_jian_1_5", "xun_yang_jian_1_6", "xun_yang_jian_1_7"};
	private static string[]	IconAddr_b = new string[]{"feiji-0-1_0", "feiji-0-2_0", "feiji-0-3_0", "feiji-0-4_0", "feiji-0-5_0", "feiji-0-6_0", "feiji-0-7_00", 
															"feiji-1-1_0", "feiji-1-2_0",  "feiji-1-3_0", "feiji-1-4_0", "feiji-1-5_0", "feiji-1-6_0", "feiji-1-7_00"};
		
	/// <summary>
	/// UI Setting.
	/// </summary>
	void Awake ()
	{
		Init ();
	}
	
	void Init ()
	{
		// The board must be created first, because InitTabBiaoTi returns immediately while boardUI
		// is null.
		InitTabBoard ();
		InitTabBiaoTi ();
		
		InitIconAddr ();
		// gamelvl point list
		kGamelvlList.Init ();
		// ui-style
		SSlide_s.InitTk2dSprite (gameObject);
		SetToEnergyBiaoTi();
		InitGUIButton ();
	}
	
	void OnDestroy ()
	{
		boardUI = null;
	}
	
	void InitGUIButton ()
	{	
		UIEventListener.Get (infoButton).onClick = M3UI_onInfoTearHandler;
	}
	
	void InitTabBoard ()
	{
		// board
		GameObject prefabBoard = M3CC_LABEL.LoadUI ("board/M3UIBoard");
		if (prefabBoard == null) {
			return;
		}
		
		GameObject newBoard = NGUITools.AddChild (gameObject, prefabBoard);
		newBoard.name = "M3UIBoard";
		// boardUI is static, so GUIDE_GotoGamelvlCloseBtn can reach the close button without a
		// panel instance.
		boardUI = GCBetter.X_GetComponent <M3UIBoard> (newBoard);
		UIEventListener.Get (boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	
	public static Hashtable GetIconAddr ()
	{
		return(s_IconAddrMap);
	}
	
	public static void InitIconAddr ()
	{
		// Cleared first because Hashtable.Add throws on a key that already exists, which would
		// happen on a second panel's Awake.
		s_IconAddrMap.Clear ();
		int n = IconAddr_a.Length;
		for (int i=0; i<n; i++) {
			s_IconAddrMap.Add (IconAddr_a [i], IconAddr_b [i]);
		}
	}
	
	void InitTabBiaoTi ()
	{
		if (boardUI == null) {
			return;
		}
		
		boardUI.biaoTi.text = mb.GetLangByTag ("checkPoint");
		biaoTiTab1.text = M3CC_CHECKPOINT.s_ChapterName;
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale (biaoTiTab1, M3CC_LABEL.FONT_HEAD_004);
	}

	void SetToEnergyBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(EneryLabel, M3CC_LABEL.FONT_TABLABEL);
		string strLangEnergy = mb.GetLangByTag("current_energy");
		int energy = ChaID.sData.byEnergyRT63;
		int nMax = ChaID.sData.byEnergy5;
		// At or above the maximum only "label e/max" is shown; below it the time left until
		// M3GameTe.EnergyEndTimeSecs is appended, and the text turns red at zero energy.
		if(energy >= nMax)
		{
			EneryLabel.text = string.Format("{0}{1}/{2}", strLangEnergy, energy, nMax);
		}
		else
		{
			string strTemplate = "{0}{1}/{2}({3})";
			if(0 == energy)
			{
				strTemplate = "[FF0000]{0}{1}/{2}({3})[-]";
			}
			int nCurr_n = xd_gameware.GetCurTime();
			// Clamped at 0 so a passed end time shows zero; for example, an end time 120 seconds
			// ahead gives nDeltaLeft 120.
			int nDeltaLeft = Mathf.Max(0, M3GameTe.EnergyEndTimeSecs - nCurr_n);
			string strHMS = StringTime.getStringFromSecs(nDeltaLeft);
			EneryLabel.text = string.Format(strTemplate, strLangEnergy, energy, nMax, strHMS);
		}
	}
	
	public void Build (int sID)
	{
		M3CC_CHECKPOINT.CHECKPOINT_Build (sID);
		bool is_tear = (21 == sID);
		M3CC_LABEL.SetButtonIcon (infoButton, is_tear);
		// Chapter 21 uses a padding of -122 and puts the chapter name in the board title; other
		// chapters use -132, keep the "checkPoint" title and show the name in biaoTiTab1.
		if (21 == sID) {
			Vector2 padding = kSticker.borderPadding;
			padding.y = -122f;
			kSticker.borderPadding = padding;
			boardUI.biaoTi.text = M3CC_CHECKPOINT.s_ChapterName;
			M3CC_LABEL.SetButtonIcon(biaoTiGE, false);
		} else {
			Vector2 padding = kSticker.borderPadding;
			padding.y = -132f;
			kSticker.borderPadding = padding;
			boardUI.biaoTi.text = mb.GetLangByTag ("checkPoint");
			biaoTiTab1.text = M3CC_CHECKPOINT.s_ChapterName;
			M3CC_LABEL.SetButtonIcon(biaoTiGE, true);
		}
		
		s_PointMap.Clear ();
		M3CheckPoint[] tabGelvl = kGamelvlList.GetTab ();
		ArrayList lish = M3CC_CHECKPOINT.TePointList;
		// Only the first 16 sorted ids are bound and any extra ids are dropped; widgets past the
		// id count are not touched here.
		int n = Mathf.Min (16, lish.Count);
		for (int i=0; i<n; i++) {
			M3CheckPoint te = tabGelvl [i];
			te.AutoSID = (int)lish [i];
			// The widget's index in the tab, which UpdateStarNum_now uses to find the following
			// widget.
			te.AutoItemID = i;
			te.ToBuild ();
			
			s_PointMap.Add (te.AutoSID, te);
		}
		
		SetToEnergyBiaoTi();
	}
	
	void M3UI_onCloseGUI (GameObject go)
	{
		M3CC_LABEL.PlayCloseSound ();
		M3GameTe.TouchProtect (true);
		// Touch input stays blocked until the slide-out finishes, then it is re-enabled and the
		// panel is dismissed.
		SSlide_s.SetOnFinished (M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished (DismissPanel, true);
		M3UI2DFrame.FrameSlideOut (SSlide_s);
	}
	
	void M3UI_onInfoTearHandler (GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound ();
		M3TearIntro te = M3UI2DParent.GetOrCreateFrame<M3TearIntro> ();
		if (te == null) {
			return;
		}
		M3GameTe.TouchProtect (true);
		te.AddOnFinished (M3GameTe.TouchProtect_dis, true);
		te.AddOnFinished (te.M3UI_DOUpdateFader, true);
		te.AddOnFinished (te.M3UI_DOUpdateScaler, true);
		te.Build ();
		float depth = M3UI2DParent.GetNearDEPTH <M3UIChapter>(M3UI2DParent.DEPTH_TOP3);
		te.Popup (depth);
	}
	
	public static void GUIDE_GotoSelect_GIdxPoint (int idx)
	{
		M3UIChapter te = M3UI2DParent.Find<M3UIChapter>();
		if (te == null) {
			return;
		}
		M3CheckPoint[] tabGelvl = te.kGamelvlList.GetTab ();
		M3CheckPoint lvl = tabGelvl [idx];
		lvl.GUIDE_DOStartCombat ();
	}
	
	public static void StatsUpdateEnergyOnTimer()
	{
		M3UIChapter te = M3UI2DParent.Find<M3UIChapter>();
		// A panel sitting behind another frame is not refreshed on the timer.
		if(te == null || te.DepthInBackground)
		{
			return;
		}
		te.SetToEnergyBiaoTi();
	}
	
	public static void UpdateDefeatIcon_now ()
	{
		M3UIChapter panel = M3UI2DParent.Find<M3UIChapter>();
		if (panel == null) {
			return;
		}
		M3CheckPoint[] tabGelvl = panel.kGamelvlList.GetTab ();
		int n = tabGelvl.Length;
		for(int i = 0; i < n; i ++)
		{
			M3CheckPoint cp = tabGelvl[i];
			cp.UpdateToDefeat ();
		}
	}

	public static void ReConnDailyStateFalse ()
	{		
		M3UIChapter chapter = M3UI2DParent.Find<M3UIChapter>();
		if (chapter == null) {
			return;
		}
		// Captured before the chapter frame is dismissed, because M3UIDefended is closed only when
		// the chapter was in front.
		bool is_chapter_idle = !chapter.DepthInBackground;
		int cur_badge =  M3CC_CHECKPOINT.s_ChaptID;
		if (21 == cur_badge) {
			StoryData.SetOnGamelvlLogRst (null, true);
			M3UI2DParent.DismissFrame<M3UIChapter>();
			if (is_chapter_idle) {
				M3UI2DParent.DismissFrame<M3UIDefended>();
			}
			M3UI2DParent.DismissFrame<M3UIKill>();
		}
	}
	
	public static void UpdateStarNum_now (int gID, int n)
	{
		M3UIChapter panel = M3UI2DParent.Find<M3UIChapter>();
		if (panel == null) {
			return;
		}
		int curr_n = 0;
		// curr_n is the stored star count for the level, or 0 when the level has no record.
		if(true == StoryData.s_StarMap.ContainsKey(gID))
		{
			Star st = StoryData.s_StarMap[gID];
			curr_n = st.byStar2;
		}
		
		if(false == s_PointMap.ContainsKey(gID))
		{
			return;
		}
		
		M3CheckPoint te = (M3CheckPoint) s_PointMap [gID];
		// Animates only on an increase: stored 1 with n 3 animates to 3, while stored 3 with n 2
		// does not.
		if(curr_n < n)
		{
			te.AnimateToBuild_star (n);
		}
		
		// next step
		M3CheckPoint[] tabGelvl = panel.kGamelvlList.GetTab ();
		// The next widget is rebuilt, with the index clamped to the last one; in a tab of 16,
		// AutoItemID 15 rebuilds widget 15 itself.
		int next_id = te.AutoItemID+1;
		int idx = Mathf.Min (next_id, tabGelvl.Length-1);
		M3CheckPoint next_te = tabGelvl [idx];
		next_te.ToBuild ();
	}
	
	public static int[] GUIDE_GotoGamelvl (int idx, int xRel, int yRel)
	{
		M3UIChapter te = M3UI2DParent.Find<M3UIChapter>();
		if (te == null) {
			return(new int[0]);
		}
		M3CheckPoint[] tabGelvl = te.kGamelvlList.GetTab ();
		M3CheckPoint lvl = tabGelvl [idx];
		Vector3 rel = GuideData.LocalInParents (lvl.gameObject);
		int[] res = new int[2];
		// Each value is the caller's offset plus the rounded-up local position; for example, xRel
		// 5 and rel.x 10.2 give 16. An empty array means no panel is open.
		res [0] = xRel + Mathf.CeilToInt (rel.x);
		res [1] = yRel + Mathf.CeilToInt (rel.y);
		return(res);
	}
	
	public static int[] GUIDE_GotoGamelvlCloseBtn (int xRel, int yRel)
	{
		if (boardUI == null) {
			return(new int[0]);
		}
		Vector3 rel = GuideData.LocalInParents (boardUI.closeButton);
		int[] res = new int[2];
		res [0] = xRel + Mathf.CeilToInt (rel.x);
		res [1] = yRel + Mathf.CeilToInt (rel.y);
		return(res);
	}
}
