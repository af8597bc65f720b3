/*
 * Builds and drives a two-tab mission board panel. It loads the board prefab, adds a mission page
 * and a daily page as children tied to the board's two tab toggles, and puts a tweened marker on
 * each tab. Awake runs Init, which sets up the board first; every later setup step returns early
 * if boardUI is still null. Toggle handlers rebuild a page only while that page's target is
 * active. Static helpers find the live instance through M3UI2DParent.Find so that network acks and
 * guide scripts can refresh, gray, close or measure the panel, and they do nothing (or return an
 * empty array or 1) when no instance exists.
 */
using UnityEngine;

public class M3UIMission : M3UI2DFrame
{
	//TAB PAGES
	M3TabMission mTabMission = null;
	M3TabDailies mTabDailies = null;
	//BOARD
	private M3UIBoard boardUI = null;

	//TAB MARKERS
	GameObject MarkTask = null;
	GameObject MarkDaily = null;
	Vector3 TaskMarkPos;
	Vector3 DailyMarkPos;
	/// <summary>
	/// Per-marker tween state, passed by ref to M3UIPrefs.UpdownTweener on every show or hide so
	/// each marker keeps its own state.
	/// </summary>
	TabSlider mTaskUpdown = new TabSlider();
	TabSlider mDailyUpdown = new TabSlider();



	#region BASE

	void Awake()
	{
		Init();
	}
	void OnDestroy()
	{
		mTabMission = null;
		mTabMission = null;
		boardUI = null;
		
		MarkTask = null;
		MarkDaily = null;
	}
	#endregion
	#region INIT
	
	/// <summary>
	/// Order matters: InitTabBoard creates boardUI, and the title, page and marker steps all read
	/// it and return early when it is null.
	/// </summary>
	void Init()
	{
		//TAB BOARD
		InitTabBoard();
		InitTabBiaoTi();
		
		//TAB
		InitTabMission();
		InitTabDailies();
		InitTabMarker();
		
		SSlide_s.Init(this.gameObject);
	}
	void InitTabBoard()
	{
		GameObject uiGo = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		if(uiGo == null){
			return;
		}
		// NGUITools.AddChild instantiates the prefab under this panel, so the board is destroyed
		// with the panel.
		GameObject OBJ = NGUITools.AddChild(this.gameObject, uiGo);
		OBJ.name = "M3BoardTab2";
		boardUI = OBJ.GetComponent<M3UIBoard>();
		// Each toggle gets its page handler first and then the shared click sound.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, Mission_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, Mission_onTabCheck2Handler);
		//Sound
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);	
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);	
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	void InitTabMission()
	{
		if(boardUI == null){
			return;
		}
		GameObject rcGo = M3CC_LABEL.LoadUI("M3TabMission");
		GameObject OBJ = NGUITools.AddChild(this.gameObject, rcGo);
		OBJ.name = "M3TabMission";
		// The handlers and ForceDOUpdate_now check whether this target is active to tell which
		// page is showing.
		boardUI.tabCheck1.target = OBJ;
		mTabMission = OBJ.GetComponent<M3TabMission>();
		// The page starts hidden until its tab is selected.
		NGUITools.SetActive(OBJ, false);
	}
	void InitTabDailies()
	{
		if(boardUI == null){
			return;
		}
		GameObject daGo = M3CC_LABEL.LoadUI("M3TabDailies");
		GameObject OBJ = NGUITools.AddChild(this.gameObject, daGo);
		OBJ.name = "M3TabDailies";
		boardUI.tabCheck2.target = OBJ;
		mTabDailies = OBJ.GetComponent<M3TabDailies>();
		NGUITools.SetActive(OBJ, false);
	}
	void InitTabBiaoTi()
	{
		if(boardUI == null){
			return;
		}
		boardUI.biaoTi.text = mb.GetLangByTag("task");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		boardUI.biaoTiTab1.text = mb.GetLangByTag("taskPage");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		
		boardUI.biaoTiTab2.text = mb.GetLangByTag("dailyTaskPage");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
	}
	void InitTabMarker()
	{
		if(boardUI == null){
			return;
		}
		
		GameObject rcGo = M3CC_LABEL.LoadUI("board/SpriteMarker");
		if(rcGo == null){
			return;
		}
		// The marker is parented to the tab toggle so it moves with the tab, offset (55, 5) in the
		// tab's local space.
		MarkTask = NGUITools.AddChild(boardUI.tabCheck1.gameObject, rcGo);
		MarkTask.name = "TaskMark";
		Transform TrnMarkTask = MarkTask.transform;
		TrnMarkTask.localPosition = new Vector3(55f, 5f, 0);
		mTaskUpdown.Init(MarkTask);
		
		MarkDaily = NGUITools.AddChild(boardUI.tabCheck2.gameObject, rcGo);
		MarkDaily.name = "DailyMark";
		Transform TrnMarkDaily = MarkDaily.transform;
		TrnMarkDaily.localPosition = new Vector3(55f, 5f, 0);
		mDailyUpdown.Init(MarkDaily);
		
		// Both markers start switched off and stay that way until M3UI_DOUpdateMarker sees
		// completed missions.
		M3UIPrefs.UpdownTweener(MarkTask, ref mTaskUpdown, false);
		M3UIPrefs.UpdownTweener(MarkDaily, ref mDailyUpdown, false);
	}
	#endregion
	#region LOGIC

	//TAB HANDLE
	
	void Mission_onTabCheck1Handler() 
	{
		if(mTabMission == null){
			return;
		}
		// Runs on every toggle event, and the page is rebuilt only when its target is active, so
		// switching away from the tab costs nothing.
		if(NGUITools.GetActive(boardUI.tabCheck1.target))
		{	
			mTabMission.ToSetTop();
			mTabMission.Build();
			mTabMission.LightFader();
		}
	}
	void Mission_onTabCheck2Handler() 
	{
		if(mTabDailies == null){
			return;
		}
		if(NGUITools.GetActive(boardUI.tabCheck2.target))
		{	
			mTabDailies.ToSetTop();
			mTabDailies.Build();
			mTabDailies.LightFader();
			// The daily page also refreshes its done and reset counters, which the mission page
			// does not have.
			mTabDailies.UpdateDoneTimes_now();
			mTabDailies.UpdateResetTimes_now();
		}
	}
	public void M3UI_DOUpdateMarker()
	{
		// A marker turns on when its count is above zero. For example, Daily_Count_Completed 1 and
		// Task_Count_Completed 0 shows only the daily marker.
		bool bMarkDay = (MissionData.Daily_Count_Completed > 0);
		bool bMarkTask = (MissionData.Task_Count_Completed > 0);

		M3UIPrefs.UpdownTweener(MarkDaily, ref mDailyUpdown, bMarkDay);
		M3UIPrefs.UpdownTweener(MarkTask, ref mTaskUpdown, bMarkTask);
		
		// The guide is notified after the markers are updated.
		M3UIGuide.AckOnGuideSlideToRstEvent();
	}
	#endregion
	#region PUBLIC API
	//TAB FUNC
	public void Build()
	{
		if(mTabMission == null){
			return;
		}
		// If the mission page is already showing, it is brought to the top and rebuilt; otherwise
		// the first tab is activated instead of building directly.
		if(NGUITools.GetActive(boardUI.tabCheck1.target))
		{	
			mTabMission.ToSetTop();
			mTabMission.Build();
		}
		else
		{
			boardUI.tabCheck1.Activate();
		}
	}
	void ForceDOUpdate_now()
	{
		if(boardUI == null){
			return;
		}
		// Only the visible page is rebuilt, and the mission page is checked first. When neither
		// target is active, nothing happens.
		if(NGUITools.GetActive(boardUI.tabCheck1.target))
		{	
			mTabMission.Build();
		}
		else
		if(NGUITools.GetActive(boardUI.tabCheck2.target))
		{	
			mTabDailies.Build();
			mTabDailies.UpdateDoneTimes_now();
			mTabDailies.UpdateResetTimes_now();
		}
	}
	void M3UI_onCloseGUI(GameObject go)
	{
		// Markers are switched off before closing so their tweens stop with the panel.
		M3UIPrefs.UpdownTweener(MarkTask, ref mTaskUpdown, false);
		M3UIPrefs.UpdownTweener(MarkDaily, ref mDailyUpdown, false);
		
		M3CC_LABEL.PlayCloseSound();	
		FrameOnDismissed();
		// Touch protection is switched on for the slide-out. Both finish callbacks, dismissing the
		// panel and releasing touch protection, run when SSlide_s completes.
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
	/// <summary>
	/// Closes at once, with no sound, slide or touch protection, but still stops the markers and
	/// calls FrameOnDismissed.
	/// </summary>
	public void M3UI_onCloseGUI_now()
	{
		M3UIPrefs.UpdownTweener(MarkTask, ref mTaskUpdown, false);
		M3UIPrefs.UpdownTweener(MarkDaily, ref mDailyUpdown, false);
		
		FrameOnDismissed();
		DismissPanel();
	}
	#endregion


	#region HANDLE ACK MISSION
	//FORCE UPDATE
	public static void ForceMissionUpdate_now()
	{
		// Called from MissionData after mission lists change; it updates the markers first and
		// then the visible page.
		M3UIMission uLogic = M3UI2DParent.Find<M3UIMission>();
		if(uLogic == null){
			return;
		}
		uLogic.M3UI_DOUpdateMarker();
		uLogic.ForceDOUpdate_now();
	}
	public static void ForceDailiesUpdate_now()
	{
		M3UIMission uLogic = M3UI2DParent.Find<M3UIMission>();
		if(uLogic == null){
			return;
		}
		if(uLogic.boardUI == null){
			return;
		}
		// Only the daily page is refreshed, and only while it is visible.
		if(NGUITools.GetActive(uLogic.boardUI.tabCheck2.target))
		{	
			uLogic.mTabDailies.Build();
			uLogic.mTabDailies.UpdateDoneTimes_now();
			uLogic.mTabDailies.UpdateResetTimes_now();
		}
	}
	//MAKE CONTROL
	public static void SetMissionTeCtrl(M3MissionItem s, bool b)
	{
		NGUITools.SetActive(s.gameObject, b);
	}
	//GRAY
	public static void GrayTabMission_now(bool b)
	{
		M3UIMission uLogic = M3UI2DParent.Find<M3UIMission>();
		// Skipped while the panel is in the background.
		if(uLogic == null || uLogic.DepthInBackground){
			return;
		}
		if(uLogic.boardUI == null){
			return;
		}
		uLogic.mTabMission.GrayGetButton_now(b);
	}
	#endregion
	#region GUIDE

	/// <summary>
	/// Guide step that presses the get button of the mission item at index 1 of the mission page's
	/// list.
	/// </summary>
	public static void GUIDE_GetTaskOnGotxx()
	{
		M3UIMission uLogic = CheckGoto1st();
		if(uLogic == null){
			return;
		}
		if(uLogic.mTabMission == null){
			return;
		}
		M3MissionItem[] TAB = uLogic.mTabMission.GetTab();
		M3MissionItem TAB1 = TAB[1];
		if(TAB1 == null){
			return;
		}
		TAB1.GUIDE_onGetButtonHandler(TAB1.getButton);
	}
	static M3UIMission CheckGoto1st()
	{
		return M3UI2DParent.Find<M3UIMission>();
	}

	/// <summary>
	/// Returns 1 in every failure case, as well as when that item's get button is hidden.
	/// </summary>
	public static int GUIDE_GotTaskBeGottxx_1st()//==0
	{
		M3UIMission uLogic = CheckGoto1st();
		if(uLogic == null){
			return 1;
		}
		if(uLogic.mTabMission == null){
			return 1;
		}
		M3MissionItem[] TAB = uLogic.mTabMission.GetTab();
		M3MissionItem TAB1 = TAB[1];
		if(TAB1 == null){
			return 1;
		}
		if(NGUITools.GetActive(TAB1.getButton)){
			return 0;
		}
		return 1;
	}

	public static void GUIDE_DOTaskBeClose()
	{
		M3UIMission uLogic = M3UI2DParent.Find<M3UIMission>();
		if(uLogic == null || uLogic.DepthInBackground){
			return;
		}
		if(uLogic.boardUI == null){
			return;
		}
		uLogic.M3UI_onCloseGUI(uLogic.boardUI.closeButton);
	}
	public static void GUIDE_DOTab2_Dailytask()
	{
		M3UIMission uLogic = CheckGoto1st();
		if(uLogic == null){
			return;
		}
		if(uLogic.mTabDailies == null){
			return;
		}
		if(NGUITools.GetActive(uLogic.boardUI.tabCheck2.target))
		{	
			uLogic.mTabDailies.ToSetTop();
			uLogic.mTabDailies.Build();
		}
		else
		{
			uLogic.boardUI.tabCheck2.Activate();
		}
	}
	/// <summary>
	/// Returns the daily tab's position from GuideData.LocalInParents, rounded up. For example,
	/// (-120.4, 80.2) becomes [-120, 81]. Returns an empty array when there is no panel.
	/// </summary>
	public static int[] GUIDE_GotoTab2_Dailytask()
	{
		M3UIMission uLogic = CheckGoto1st();
		if(uLogic == null){
			return new int[]{};
		}
		GameObject GO = uLogic.boardUI.tabCheck2.gameObject;
		Vector3 POS = GuideData.LocalInParents(GO);
		int[] xy = new int[2];
		xy[0] = Mathf.CeilToInt(POS.x);
		xy[1] = Mathf.CeilToInt(POS.y);
		return xy;
	}
	/// <summary>
	/// Collider size plus padding. For example, a size of (100.2, 40) gives [14+101, 15+40] = [115,
	/// 55]. Returns an empty array when the tab has no BoxCollider.
	/// </summary>
	public static int[] GUIDE_ScaleTab2_Dailytask()
	{
		M3UIMission uLogic = CheckGoto1st();
		if(uLogic == null){
			return new int[]{};
		}
		GameObject GO = uLogic.boardUI.tabCheck2.gameObject;
		BoxCollider BOX1 = GO.collider as BoxCollider;
		if(BOX1 != null){
			int[] xy = new int[2];
			xy[0] = 14 + Mathf.CeilToInt(BOX1.size.x);
			xy[1] = 15 + Mathf.CeilToInt(BOX1.size.y);
			return xy;
		}
		return new int[]{};
	}

	public static int[] GUIDE_GotoGotxxTaskBtn_1st()
	{
		M3UIMission uLogic = CheckGoto1st();
		if(uLogic == null){
			return new int[]{};
		}
		if(uLogic.mTabMission == null){
			return new int[]{};
		}
		M3MissionItem[] TAB = uLogic.mTabMission.GetTab();
		M3MissionItem TAB1 = TAB[1];
		if(TAB1 == null){
			return new int[]{};
		}
		
		Vector3 POS = GuideData.LocalInParents(TAB1.getButton);
		int[] xy = new int[2];
		xy[0] = Mathf.CeilToInt(POS.x);
		xy[1] = Mathf.CeilToInt(POS.y);
		return xy;
	}

	public static int[] GUIDE_GotoTaskCloseBtn(int xRel, int yRel)
	{
		M3UIMission uLogic = M3UI2DParent.Find<M3UIMission>();
		if(uLogic == null){
			return new int[]{};
		}
		Vector3 POS = GuideData.LocalInParents(uLogic.boardUI.closeButton);
		int[] xy = new int[2];
		// The caller's offsets are added after rounding. For example, xRel 10 with POS.x 200.3
		// gives 211.
		xy[0] = xRel + Mathf.CeilToInt(POS.x);
		xy[1] = yRel + Mathf.CeilToInt(POS.y);
		return xy;
	}
	
	public static void GUIDE_GotoTaskBaseScroll()
	{
		M3UIMission uLogic = M3UI2DParent.Find<M3UIMission>();
		if(uLogic == null ||uLogic.DepthInBackground){
			return;
		}
		// Sets the mission page's scroll through ToSetScroll with the value 400.
		uLogic.mTabMission.ToSetScroll(400);
	}
	#endregion
}
