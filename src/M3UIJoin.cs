/*
 * Frame shown to a player without a horde, with two toggled tabs: a horde list and a create form.
 * Awake builds the board, the titles and both tabs, each hidden and bound as its toggle's target.
 * Showing the list tab fetches the list once, then rebuilds from cached data; showing the create
 * tab builds the form. Static entry points refresh the list, or, on joining, request the new
 * horde's data and close the frame.
 */
using UnityEngine;

public class M3UIJoin : M3UI2DFrame 
{
	M3HordeList 	mTabHorde 	= null ;
	M3HordeSCreate 	mTabCreate 	= null;
	M3UIBoard 		boardUI 	= null;
	bool 			hadFirstUpdateHorde 	= false;
	
	void Awake ()
	{
		Init ();
	}

	void Init ()
	{
		InitTabBoard ();
		InitTabBiaoTi ();
		InitTabHorde();
		InitTabCreate();
		SSlide_s.Init (gameObject);
	}

	void InitTabBoard()
	{
		GameObject tabPrefab 	= M3CC_LABEL.LoadUI ("board/M3BoardTab2");
		if (null == tabPrefab ) return;
		GameObject tabGUI 		= NGUITools.AddChild (gameObject, tabPrefab);
		tabGUI.name 	= "M3BoardTab2";
		boardUI 		= tabGUI.GetComponent<M3UIBoard> ();
		// Each toggle gets two handlers, one for its content and one for the click sound.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
	
		UIEventListener.Get (boardUI.closeButton).onClick	= M3UI_onCloseGUI;	
	}	
	/// <summary>
	/// Only a frame open in the foreground is torn down, together with M3HordeSmp.
	/// </summary>
	public static void ReConnUpdateState ()
	{
		M3UIJoin frame 	= M3UI2DParent.Find<M3UIJoin> ();
		if (null == frame || frame.DepthInBackground) return;
		frame.FrameOnDismissed ();		
		M3UI2DParent.DestroyFrame<M3HordeSmp> ();
		M3UI2DParent.DestroyFrame<M3UIJoin> ();
	}
	
	void InitTabBiaoTi()
	{
		if (null == boardUI) return;
		boardUI.biaoTi.text = mb.GetLangByTag ("alliance_list_scene_name");		//联盟基地
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		boardUI.biaoTiTab1.text = mb.GetLangByTag ("alliance_list_scene_list");	//申请列表
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		
		boardUI.biaoTiTab2.text = mb.GetLangByTag ("alliance_list_scene_create");	//创建基地
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
	}

	void InitTabHorde ()
	{
		GameObject tabPrefab 	= M3CC_LABEL.LoadUI ("M3HordeList");
		GameObject tabGUI 		= NGUITools.AddChild (gameObject, tabPrefab);
		tabGUI.name 	= "M3HordeList";
		// Binding the tab as the toggle's target is what the toggle handlers test to see whether
		// this tab is showing.
		boardUI.tabCheck1.target 	= tabGUI;
		mTabHorde 		= tabGUI.GetComponent<M3HordeList> ();		
		M3HordeList.SET = 1;
		mTabHorde.Init ();
		// Kept hidden until its toggle is switched on.
		NGUITools.SetActive (tabGUI, false);
	}

	void InitTabCreate ()
	{
		if (null == boardUI) return;
		GameObject tabPrefab 	= M3CC_LABEL.LoadUI ("M3HordeSCreate");
		GameObject tabGUI 		= NGUITools.AddChild (gameObject, tabPrefab);
		tabGUI.name 	= "M3HordeCreate";
		boardUI.tabCheck2.target 	= tabGUI;
		mTabCreate 		= tabGUI.GetComponent<M3HordeSCreate> ();
		mTabCreate.Init ();
		NGUITools.SetActive (tabGUI, false);
	}

	/// <summary>
	/// The handler acts only when the list tab is now shown, so switching it off does nothing.
	/// </summary>
	void M3UI_onTabCheck1Handler()
	{
		if (NGUITools.GetActive (boardUI.tabCheck1.target)) {
			if (!hadFirstUpdateHorde) M3UI_GetHordeList_Init ();
			else 
			{
				mTabHorde.Build ();
				mTabHorde.LightFader ();
			}	
		}
	}
	
	/// <summary>
	/// Starts the fader, then requests the list with arguments 0, 10 and an empty string; the reply
	/// handler builds the first page.
	/// </summary>
	void M3UI_GetHordeList_Init ()
	{
		mTabHorde.UpdateToFader ();
		HordeData.SetOnGetHordeListRst (M3UI_onAckGetHordeListRst);
		HordeData.ReqGetHordeList (0, 10, string.Empty);		
	}
	
	/// <summary>
	/// If the user has switched tabs before the reply, it is ignored and the flag stays false, so
	/// the list is requested again next time.
	/// </summary>
	void M3UI_onAckGetHordeListRst ()
	{
		if (NGUITools.GetActive (mTabHorde.gameObject)) {
			hadFirstUpdateHorde = true;
			mTabHorde.Set1stPage ();
			mTabHorde.Build ();	
			mTabHorde.LightFader ();
		}
	}
	
	void M3UI_onTabCheck2Handler()
	{
		if (NGUITools.GetActive (boardUI.tabCheck2.target)) {
			mTabCreate.Build ();
		}
	}

	/// <summary>
	/// If the list tab is already showing, its handler reruns; otherwise tabCheck1.Activate is
	/// called to switch to the list tab.
	/// </summary>
	public void Build ()
	{
		if (null == boardUI) return;
		
		if (NGUITools.GetActive (mTabHorde.gameObject))
			M3UI_onTabCheck1Handler ();
		else 
		boardUI.tabCheck1.Activate ();
	}
	
	/// <summary>
	/// Clearing the flag makes the next opening fetch the list again. After the slide-out, touch
	/// protection is removed, the panel dismissed and the guide step saved.
	/// </summary>
	void M3UI_onCloseGUI (GameObject go)
	{
		M3CC_LABEL.PlayCloseSound ();
		FrameOnDismissed ();
		hadFirstUpdateHorde 	= false;
		M3GameTe.TouchProtect (true);
		SSlide_s.SetOnFinished (new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
		SSlide_s.AddOnFinished (new EventDelegate.Callback(DismissPanel),true);
		SSlide_s.AddOnFinished (new EventDelegate.Callback(SaveGuideOnSlideOut),true);
		FrameSlideOut (SSlide_s);
	}
	/// <summary>
	/// Saves newbie guide task 1021 and refreshes the task goto display.
	/// </summary>
	static void SaveGuideOnSlideOut ()
	{
		int task 	= 1021;
		M3TaskGoto.SaveNewbieGuide (task);
		M3GiftShake.StatsUpdateTaskGoto ();
	}
	public static void StatsHordeApply_now ()
	{
		M3UIJoin frame 	= M3UI2DParent.Find<M3UIJoin> ();
		if (null == frame || frame.DepthInBackground) return;
		frame.mTabHorde.Build ();
	}
	
	/// <summary>
	/// The guide step and ship list request run whether or not the frame is open; only a frame in
	/// the foreground is destroyed.
	/// </summary>
	public static void BeJoinFromHorde ()
	{
		int task 	= 1021;
		M3TaskGoto.SaveNewbieGuide (task);
		M3GiftShake.StatsUpdateTaskGoto ();
		UpgradeData.SetOnChaLoadRst (M3UI_onAckChaLoadRst, true);
		ShipData.ReqShipList ();
		
		M3UIJoin frame 	= M3UI2DParent.Find<M3UIJoin> ();
		if (null == frame || frame.DepthInBackground) return;
		frame.FrameOnDismissed ();
		M3UI2DParent.DestroyFrame<M3UIJoin> ();
	}
	
	/// <summary>
	/// Runs on the character load result after joining. It clears the old announcement and kings
	/// log, then requests the new horde's data, its build and tech help, its gifts and its build
	/// state.
	/// </summary>
	static void M3UI_onAckChaLoadRst ()
	{
		HordeAnnounce.CleanUp ();
		KingsData.StatsKingsLogCleanUp ();

		HordeData.ReqGetHordeData (ChaID.sData.qwHordeID91, 1);
		M3HordeHelp.SetOnFirstUpdateFalse ();
		M3CC_RC.RC_ReqHordeHelpGot (ghordehelp.k_hordehelp_build);
		M3CC_RC.RC_ReqHordeHelpGot (ghordehelp.k_hordehelp_tech);
		M3HordeGift.SetOnFirstUpdateFalse ();
		M3CC_RC.RC_ReqHordeGiftGot ();
		M3CC_RC.RC_ReConnUpdateState_hordebuild ();
		M3CC_RC.RC_ReqHordeBuildGot ();
	}
}
