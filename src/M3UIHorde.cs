/*
 * Frame for the player's own horde screen. On Awake it adds a board prefab and then a horde tab
 * under it. Build either requests the horde data first or rebuilds the tab at once, depending on
 * hadFirstUpdateMyHorde. Closing resets that flag and first-update flags in other frames, then
 * slides out before dismissing. Static helpers let other code refresh the open frame, or, on a
 * kick or reconnect, clear cached horde state and destroy the related frames.
 */
using UnityEngine;

public class M3UIHorde : M3UI2DFrame 
{
	M3TabHorde mTabHorde = null;
	M3UIBoard boardUI = null;
	
	void Awake ()
	{
		Init ();
	}

	void OnDestroy ()
	{
		mTabHorde = null;
		boardUI = null;
		hadFirstUpdateMyHorde 	= false;
	}
	
	void Init ()
	{
		InitTabBoard ();
		InitTabHorde ();		
		SSlide_s.Init (gameObject);
	}
	
	/// <summary>
	/// If the board prefab fails to load, boardUI stays null and both InitTabHorde and Build return
	/// early, which is why Init runs this first.
	/// </summary>
	void InitTabBoard ()
	{
		GameObject tabPrefab 	= M3CC_LABEL.LoadUI ("board/"+"M3UIBoard");
		if (null == tabPrefab ) return;
		GameObject tabGUI 		= NGUITools.AddChild (gameObject, tabPrefab);
		tabGUI.name 	= "M3BoardTab";
		boardUI 		= tabGUI.GetComponent<M3UIBoard> ();
		
		boardUI.biaoTi.text = mb.GetLangByTag ("alliance_list_scene_name");//联盟基地
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
	
		UIEventListener.Get (boardUI.closeButton).onClick	= M3UI_onCloseGUI;	
	
	}
	void InitTabHorde ()
	{
		if (null == boardUI) return;
		GameObject tabPrefab 	= M3CC_LABEL.LoadUI ("M3TabHorde");
		GameObject tabGUI 		= NGUITools.AddChild (gameObject, tabPrefab);
		tabGUI.name 	= "M3TabHorde";
		mTabHorde 		= tabGUI.GetComponent<M3TabHorde> ();
		mTabHorde.Init ();
	}
	/// <summary>
	/// Resetting the first-update flags makes the next opening fetch fresh data; touch protection
	/// stays on until the slide-out finishes, then the panel is dismissed and protection removed.
	/// </summary>
	void M3UI_onCloseGUI (GameObject go)
	{
		M3CC_LABEL.PlayCloseSound ();
		hadFirstUpdateMyHorde 	= false;
		M3HordeMan.SetOnFirstUpdateFalse();
		M3HordeChallenge.SetOnFirstGotFalse ();
		if (null != mTabHorde) mTabHorde.CheckHordeGiftMarkerFalse ();
		FrameOnDismissed ();
		M3GameTe.TouchProtect (true);
		SSlide_s.SetOnFinished (new EventDelegate.Callback(DismissPanel),true);
		SSlide_s.AddOnFinished (new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
		FrameSlideOut (SSlide_s);
	}
	
	/// <summary>
	/// The first Build after opening requests horde data and builds the tab in the reply handler;
	/// later calls rebuild straight from cached data.
	/// </summary>
	public void Build ()
	{
		if (null == boardUI) return;
		
		if (!hadFirstUpdateMyHorde) M3UI_GetHorde_Init ();
		else
		mTabHorde.ToBuild ();
	}
	
	bool hadFirstUpdateMyHorde 	= false;
	
	/// <summary>
	/// Requests one horde record for the player's own horde id; if no reply arrives the flag stays
	/// false and each Build asks again.
	/// </summary>
	void M3UI_GetHorde_Init ()
	{
		ulong hordeId 	= ChaID.sData.qwHordeID91;
		int count 		= 1;
		HordeData.SetOnGetHordeRst (M3UI_onAckGetHordeRst);
		HordeData.ReqGetHordeData (hordeId, count);
	}
	void M3UI_onAckGetHordeRst ()
	{
		hadFirstUpdateMyHorde = true;
		mTabHorde.ToBuild ();
	}
	
	public void M3UI_GetHordeGift_Marker ()
	{
		if (null == mTabHorde) return;
		
		mTabHorde.CheckHordeGiftMarker ();
	}
	
	/// <summary>
	/// Zeroes the player's horde id, level and help id, puts placeholder text in the announcement,
	/// and clears cached horde data and first-update flags. It then registers the character load
	/// handler and requests the ship list. This state reset runs even when the frame is closed; the
	/// frames are torn down only when the horde frame is open and not in the background.
	/// </summary>
	public static void BeKickFromHorde ()
	{
		ChaID.sData.qwHordeID91		= 0;
		ChaID.sData.byHordeLevel92	= 0;
		ChaID.sData.qwHordeHelpID106 = 0;		
		HordeAnnounce.qwHordeID1	= 0;
		HordeAnnounce.szName		= "...";
		HordeAnnounce.szLeaderName	= "...";
		HordeAnnounce.szAnnounce	= " ";
		HordeAnnounce.CleanUp ();
		M3CC_HORDE.ResetHordeDataList ();
		HordeData.ResetHordeDataMap ();
		FortressData.ResetHordeBuildData ();		
		M3HordeMan.SetOnFirstUpdateFalse();
		M3HordeGift.SetOnFirstUpdateFalse ();
		M3HordeHelp.SetOnFirstUpdateFalse ();
		M3HordeHelp.SetOnHordeHelpPushDeath ();
		M3HordeChallenge.SetOnFirstGotFalse ();
		HordeChallengeSCard.ResetChallengeData ();
		M3CC_HORDE_SKILL.ToStatsHordeGather ();
		UpgradeData.SetOnChaLoadRst (M3UI_onAckChaLoadRst, true);
		ShipData.ReqShipList ();
		
		M3UIHorde frame = M3UI2DParent.Find<M3UIHorde> ();
		if (null == frame || frame.DepthInBackground) return;
		frame.FrameOnDismissed ();
		// Checked before the challenge frame is destroyed below, since the check looks that frame
		// up.
		bool on 		= CheckOnFightElite();
		M3UI2DParent.DestroyFrame<M3UIHorde> ();
		M3UI2DParent.DestroyFrame<M3HordeVMore> ();
		M3UI2DParent.DestroyFrame<M3HordeMan> ();
		M3UI2DParent.DestroyFrame<M3HordeGift> ();
		M3UI2DParent.DestroyFrame<M3HordeStats> ();
		M3UI2DParent.DestroyFrame<M3HordeShop> ();
		M3UI2DParent.DestroyFrame<M3HordeChallenge> ();
		M3UI2DParent.DestroyFrame<M3HordeJob> ();
		M3UI2DParent.DestroyFrame<M3UIScoutElite> ();
		M3UI2DParent.DestroyFrame<M3UIDonate> ();
		M3UI2DParent.DestroyFrame<M3StageDonate> ();
		M3UI2DParent.DestroyFrame<M3OfferRes> ();
		M3UI2DParent.DestroyFrame<M3UIProclaim> ();
		// The defended and combat frames are closed only when the challenge frame was open in the
		// foreground.
		if (on) {	M3UI2DParent.DestroyFrame<M3UIDefended>();	M3UI2DParent.DestroyDialogFrame<M3UICombat>(); }
	}
	
	/// <summary>
	/// Runs on the character load result after a kick: passes build type 18 to
	/// M3Cityland.UpdateBuild_now, then calls the tile cache and world view kick handlers.
	/// </summary>
	static void M3UI_onAckChaLoadRst ()
	{
		int buildType 	= 18;
		M3Cityland.UpdateBuild_now (buildType, 1);
		TiledStorgeCacheData.SetOnKickFromHorde ();
		M3UIWorld.StatsCheckOnTiledUpdate ();
	}
	
	static bool CheckOnFightElite ()
	{
		M3HordeChallenge frame 	= M3UI2DParent.Find<M3HordeChallenge> ();
		if (null == frame || frame.DepthInBackground) return false;
		return true;
	}

	/// <summary>
	/// Same frame teardown as BeKickFromHorde, but it keeps the player's horde id and level,
	/// requests no ship list and also resets the M3HordeBuildable flag.
	/// </summary>
	public static void ReConnUpdateState () {
		M3HordeBuildable.SetOnFirstUpdateFalse ();
		M3HordeGift.SetOnFirstUpdateFalse ();
		M3HordeHelp.SetOnFirstUpdateFalse ();
		M3HordeHelp.SetOnHordeHelpPushDeath ();
		M3HordeMan.SetOnFirstUpdateFalse();
		M3HordeChallenge.SetOnFirstGotFalse ();
		HordeChallengeSCard.ResetChallengeData ();
		M3CC_HORDE.ResetHordeDataList ();
		HordeData.ResetHordeDataMap ();		
		M3UIHorde frame 	= M3UI2DParent.Find<M3UIHorde> ();
		if (null == frame || frame.DepthInBackground) return;
		frame.FrameOnDismissed ();
		bool on 		= CheckOnFightElite();
		M3UI2DParent.DestroyFrame<M3UIHorde> ();
		M3UI2DParent.DestroyFrame<M3HordeVMore> ();
		M3UI2DParent.DestroyFrame<M3HordeMan> ();
		M3UI2DParent.DestroyFrame<M3HordeGift> ();
		M3UI2DParent.DestroyFrame<M3HordeStats> ();
		M3UI2DParent.DestroyFrame<M3HordeChallenge> ();
		M3UI2DParent.DestroyFrame<M3HordeJob> ();
		M3UI2DParent.DestroyFrame<M3HordeShop> ();
		M3UI2DParent.DestroyFrame<M3UIScoutElite> ();
		M3UI2DParent.DestroyFrame<M3UIDonate> ();
		M3UI2DParent.DestroyFrame<M3StageDonate> ();
		M3UI2DParent.DestroyFrame<M3OfferRes> ();
		M3UI2DParent.DestroyFrame<M3UIProclaim> ();
		if (on) {	M3UI2DParent.DestroyFrame<M3UIDefended>();	M3UI2DParent.DestroyDialogFrame<M3UICombat>(); }	
	}

	/// <summary>
	/// Acts only when the frame is open in the foreground; it rebuilds the tab and then the member
	/// list.
	/// </summary>
	public static void StatsHordeOnLeader_now ()
	{
		M3UIHorde frame 	= M3UI2DParent.Find<M3UIHorde> ();
		if (null == frame || frame.DepthInBackground) return;
		
		frame.mTabHorde.ToBuild ();	
		M3HordeMan.StatsUpdateHordeMan_now ();
	}

	/// <summary>
	/// Unlike the other helpers this also clears the flag for a frame in the background, so its
	/// next Build fetches the horde data again.
	/// </summary>
	public static void SetFirstUpdateMyHordeFalse ()
	{
		M3UIHorde frame 	= M3UI2DParent.Find<M3UIHorde> ();
		if (null == frame) return;
		
		frame.hadFirstUpdateMyHorde 	= false;
	}

	public static void StatsHordeAnnounce_now ()
	{
		M3UIHorde frame 	= M3UI2DParent.Find<M3UIHorde> ();
		if (null == frame || frame.DepthInBackground) return;

		frame.mTabHorde.ToBuild ();
	}
	
	public static void StatsHordeGiftMarker ()
	{
		M3UIHorde frame 	= M3UI2DParent.Find<M3UIHorde> ();
		if (null == frame || frame.DepthInBackground) return;
		
		frame.mTabHorde.CheckHordeGiftMarker ();
	}
}
