/*
 * Shows the alliance help requests in two tabs, one for buildings and one for research, above a
 * bar with today's honor-cup progress. Awake loads the board prefab first and then two copies of
 * the same help-list prefab, each bound to one help type. Build chooses the tab to show. The tab
 * handlers either ask the server for the first page or rebuild from cached data, depending on
 * static flags that outlive any one frame. Static entry points look up the open frame and refresh
 * it only if it exists and is not in the background.
 */
using UnityEngine;

public class M3HordeHelp : M3UI2DFrame
{
	public UILabel helpHonorDesc;
	public GameObject PctGE;
	private UISlider PctValue;
	public UILabel helpHonorLabel;
	
	private M3UIBoard boardUI;
	private M3TabHordeHelp mBuildHelpGot;
	private M3TabHordeHelp mTechHelpGot;
	
	/// <summary>
	/// These static flags survive the frame being destroyed. Each one turns true once a server
	/// reply for its type has been shown, and SetOnFirstUpdateFalse clears both together with the
	/// cached help maps.
	/// </summary>
	private static bool hadFirstUpdateBuildHelpGot = false;
	private static bool hadFirstUpdateTechHelpGot = false;
	
	private void Awake()
	{
		Init();
	}
	
	private void Init()
	{
		// This must run first, because the steps after it return early while boardUI is still
		// null.
		InitTabBoard();

		InitTabBiaoTi();

		InitTabBuildHelpGot ();
		InitTabTechHelpGot();
		
		SFader_s.Init (gameObject);
	}

	private void InitTabBoard()
	{
		GameObject tPre = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		if (tPre == null) 
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject,tPre);
		go.name = "M3BoardTab2";
		
		boardUI = go.GetComponent<M3UIBoard>();
		// The tab handlers and the toggle sound share onToggle. Each handler acts only when its
		// tab's target is active.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	
	private void InitTabBiaoTi()
	{
		if (boardUI == null) {
			return;
		}

		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTi.text = mb.GetLangByTag ("alliance_scene_help");
		
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab1.text = mb.GetLangByTag ("allianceBuildHelp");
		
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab2.text = mb.GetLangByTag ("allianceResearchHelp");
		
		M3CC_LABEL.SetTeLabelScale (helpHonorDesc, M3CC_LABEL.FONT_DESC_LOC);
		helpHonorDesc.text = mb.GetLangByTag ("hordeHelpSpeedUp");
		
		M3CC_LABEL.SetTeLabelScale (helpHonorLabel, M3CC_LABEL.FONT_DESC_LOC);
		M3CC_LABEL.SetTeLabelInst (helpHonorLabel, false);
		
		// The slider starts empty until ToUpsetHonor sets the real ratio.
		PctValue = PctGE.GetComponent<UISlider>();
		PctValue.sliderValue = 0;
		PctValue.ForceUpdate();

	}
	
	private void InitTabBuildHelpGot()
	{
		if (boardUI == null) {
			return;
		}
		
		GameObject go1 = M3CC_LABEL.LoadUI("M3TabHordeHelp");
		if (go1 == null) 
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject,go1);
		go.name = "M3TabBuildHelp";
		
		// The toggle's target is this tab's object, and the handlers test it with
		// NGUITools.GetActive to tell whether the tab is showing.
		boardUI.tabCheck1.target = go;
		mBuildHelpGot = go.GetComponent<M3TabHordeHelp>();
		mBuildHelpGot.HordeHelpGotType = ghordehelp.k_hordehelp_build;
		mBuildHelpGot.Init ();
	}
	
	private void InitTabTechHelpGot()
	{
		if (boardUI == null) {
			return;
		}
		
		GameObject go1 = M3CC_LABEL.LoadUI("M3TabHordeHelp");
		if (go1 == null) 
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject,go1);
		go.name = "M3TabTechHelp";
		
		boardUI.tabCheck2.target = go;
		mTechHelpGot = go.GetComponent<M3TabHordeHelp>();
		mTechHelpGot.HordeHelpGotType = ghordehelp.k_hordehelp_tech;
		mTechHelpGot.Init ();
	}
	
///////////////////////////////////
	public void Build()
	{
		if (boardUI == null) {
			return;
		}

		int helpbuild_num = HordeHelpData.s_HordeHelpMap_Build.Count;
		int helptech_num = HordeHelpData.s_HordeHelpMap_Tech.Count;
		
		// The building tab is chosen unless there are no building entries and at least one tech
		// entry. With 0 building and 3 tech entries the research tab opens; with 0 and 0 the
		// building tab opens.
		if (helpbuild_num > 0 || helptech_num < 1) {
			// show building
			if (NGUITools.GetActive(boardUI.tabCheck1.target)) {
				M3UI_onTabCheck1Handler ();
			} else {
				boardUI.tabCheck1.Activate ();
			}
		} else {
			// show technologies
			if (NGUITools.GetActive(boardUI.tabCheck2.target)) {
				M3UI_onTabCheck2Handler ();
			} else {
				boardUI.tabCheck2.Activate ();
			}
		}
		ToUpsetHonor ();
	}

	private void ToUpsetHonor()
	{
		string findText = mb.GetLangByTag("hordeHelpCupMax");
		// cupNow is today's count held in player data, and cupMax is read from config entry 80.
		int cupNow = ChaID.sData.byHordeCupToday107;
		int cupMax = (int)xd_gameware.GetCmndef(80,10f);
		helpHonorLabel.text = string.Format(findText,cupNow,cupMax);
		M3CC_LABEL.SetTeLabelInst(helpHonorLabel, true);
		
		// The cast to float keeps the fraction: 4 of 10 gives 0.4, where integer division would
		// give 0.
		float tempV = (float)cupNow/cupMax;
		PctValue.sliderValue = tempV;
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo (ref SFader_s);
	}
	
	private void M3UI_onTabCheck1Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck1.target)) {
			// On the first visit the fade is reset to 0 and the first page is requested from the
			// server; later visits rebuild from the cached data.
			if (!hadFirstUpdateBuildHelpGot) {
				mBuildHelpGot.SetUpdateFader(0f);
				_doHordeHelpGot_Init(ghordehelp.k_hordehelp_build);
			} else {
				mBuildHelpGot.ToBuild();
			}
		}
	}
	/// <summary>
	/// After this reset, the next visit to each tab requests fresh data from the server again.
	/// </summary>
	public static void SetOnFirstUpdateFalse()
	{
		hadFirstUpdateBuildHelpGot = false;
		hadFirstUpdateTechHelpGot = false;
		HordeHelpData.HordeHelpBuild_Count = 0;
		HordeHelpData.HordeHelpTech_Count = 0;
		HordeHelpData.s_HordeHelpMap_Build.Clear();
		HordeHelpData.s_HordeHelpMap_Tech.Clear();
	}

	public static void SetOnBuildHelpGotTrue()
	{
		hadFirstUpdateBuildHelpGot = true;
	}
	
	public static void SetOnTechHelpGotTrue()
	{
		hadFirstUpdateTechHelpGot = true;
	}

	private void M3UI_onTabCheck2Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck2.target)) {
			if (!hadFirstUpdateTechHelpGot) {
				mTechHelpGot.SetUpdateFader(0f);
				_doHordeHelpGot_Init(ghordehelp.k_hordehelp_tech);
			} else {
				mTechHelpGot.ToBuild();
			}
		}
	}
	
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3GameTe.TouchProtect (true);
		// Input stays blocked during the fade-out. When the fade ends, the panel is dismissed and
		// the touch protection is lifted.
		SFader_s.SetOnFinished (DismissPanel, true);
		SFader_s.AddOnFinished (M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceFadeOut (ref SFader_s);
	}

//////////////////////////////////
	private static void M3UI_onAckHordeHelpGotRst()
	{
		// The frame is looked up again when the reply arrives, so nothing is done if the panel was
		// closed or pushed back while the request was pending.
		M3HordeHelp pFrame = M3UI2DParent.Find<M3HordeHelp>();
		if(pFrame == null || pFrame.DepthInBackground)
		{
			return ;
		}
		
		// Only the visible tab is rebuilt, and only its flag is set, so the other tab still
		// requests its own first page when opened.
		if (NGUITools.GetActive(pFrame.mBuildHelpGot.gameObject)) {
			hadFirstUpdateBuildHelpGot = true;
			pFrame.mBuildHelpGot.ToBuild ();
			
			// update fader..
			pFrame.mBuildHelpGot.LightFader();
		} else if (NGUITools.GetActive(pFrame.mTechHelpGot.gameObject)) {
			hadFirstUpdateTechHelpGot = true;
			pFrame.mTechHelpGot.ToBuild ();
			
			// update fader..
			pFrame.mTechHelpGot.LightFader ();
		}
	}
	
	/// <summary>
	/// Returns true when no foreground help frame is open.
	/// </summary>
	public static bool HordeHelpPushDeath()
	{
		M3HordeHelp pFrame = M3UI2DParent.Find<M3HordeHelp>();
		if (pFrame == null || pFrame.DepthInBackground) {
			return true;
		}
		return false;
	}
	
	public static void StatsHordeHelpFromPush_now()
	{
		M3HordeHelp pFrame = M3UI2DParent.Find<M3HordeHelp>();
		if (pFrame == null || pFrame.DepthInBackground) {
			return;
		}
		// The cup bar and the visible tab are both refreshed from the current data.
		pFrame.ToUpsetHonor ();
		
		if (NGUITools.GetActive(pFrame.mBuildHelpGot.gameObject)) {
			pFrame.mBuildHelpGot.ToBuild ();
		} else if (NGUITools.GetActive(pFrame.mTechHelpGot.gameObject)) {
			pFrame.mTechHelpGot.ToBuild ();
		}
	}

	
	private void _doHordeHelpGot_Init(int byType)
	{
		HordeData.SetOnHordeOperateRst(M3UI_onAckHordeHelpGotRst);
		// Asks for offset 0 and count 10, the first page of ten. Item rows request later pages
		// themselves.
		HordeData.ReqOpHordeHelpGot(byType, 0, 10);
	}
	
	public static void SetOnHordeHelpPushDeath()
	{
		int num = HordeHelpData.HordeHelp_num();
		// The mark is raised only while help entries remain. The frame is then destroyed and the
		// tech and building timers are refreshed.
		M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_handon, (num > 0));
		M3UI2DParent.DestroyFrame<M3HordeHelp>();
		M3UITechCenter.UpdateTechTe_now ();
		M3IslandCenter.ForceBuildUpgradeTe_now ();
	}
	
	public static void StatsHordeHelpCupDailyNum()
	{
		M3HordeHelp pFrame = M3UI2DParent.Find<M3HordeHelp>();
		if (pFrame == null || pFrame.DepthInBackground) {
			return;
		}
		pFrame.ToUpsetHonor ();
	}
}
