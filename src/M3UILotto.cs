/*
 * Hosts a three-tab daily window for lottery, login rewards and exploration, on a tabbed board
 * with a close button. Awake loads the board first. Each tab prefab is then attached as a child
 * and made the target of one board toggle, and each toggle gets a marker sprite. The tab and board
 * references are static, so the static methods below can reach the open window's tabs from
 * anywhere; OnDestroy sets them back to null. Those static entry points first look up the frame,
 * and most skip the work when it is absent or in the background.
 */
using UnityEngine;

public class M3UILotto : M3UI2DFrame
{
	private GameObject	MarkLotto;
	private GameObject	MarkBoon;
	private GameObject	MarkExplore;
	/// <summary>
	/// Shared across instances and only valid while a window exists, since OnDestroy resets them.
	/// </summary>
	private static M3TabLotto mTabLotto;
	private static M3TabBoon mTabBoon;
	private static M3TabExplore mTabExplore;
	private static M3UIBoard boardUI;
	private TabSlider LottoUpdown = new TabSlider();
	private TabSlider BoonUpdown = new TabSlider();
	private TabSlider ExploreUpdown = new TabSlider();

	void
	Awake()
	{
		Init();
	}
	void
	OnDestroy() 
	{
		boardUI = null;
		mTabBoon = null;
		mTabLotto = null;
		mTabExplore = null;
		MarkBoon = null;
		MarkLotto = null;
		MarkExplore=null;
	}
	private void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();

		InitTabLotto();
		InitTabBoon();
		InitTabExplore();
		InitTabMarker();

		SSlide_s.InitTk2dSprite(gameObject);
	}
	private void InitTabBoard() 
	{
		GameObject bg_prefab = M3CC_LABEL.LoadUI("board/M3BoardTab3");
		if (bg_prefab == null)
		{
			return;
		}
		GameObject bg_go = NGUITools.AddChild(gameObject, bg_prefab);
		bg_go.name = "M3BoardTab3";
		boardUI = bg_go.GetComponent<M3UIBoard>();

		// Each toggle gets two onToggle callbacks: the tab's rebuild handler and a click sound.
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3Lotto_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3Lotto_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3Lotto_onTabCheck3Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	private void
	InitTabMarker()
	{
		if (boardUI == null)
		{
			return;
		}
		GameObject prefab = M3CC_LABEL.LoadUI("board/SpriteMarker");
		if (prefab == null)
		{
			return;
		}

		MarkLotto = NGUITools.AddChild(boardUI.tabCheck1.gameObject, prefab);
		MarkLotto.name = "MarkLotto";
		Transform t = MarkLotto.transform;
		// Each marker sits at (40, 5) relative to its toggle, and its tweener is first called with
		// false.
		t.localPosition = new Vector3(40.0f, 5.0f, 0.0f);
		LottoUpdown.Init(MarkLotto);
		M3UIPrefs.UpdownTweener(MarkLotto, ref LottoUpdown, false);

		MarkBoon = NGUITools.AddChild(boardUI.tabCheck2.gameObject, prefab);
		MarkBoon.name = "MarkBoon";
		t = MarkBoon.transform;
		t.localPosition = new Vector3(40.0f, 5.0f, 0.0f);
		BoonUpdown.Init(MarkBoon);
		M3UIPrefs.UpdownTweener(MarkBoon, ref BoonUpdown, false);

		MarkExplore = NGUITools.AddChild(boardUI.tabCheck3.gameObject, prefab);
		MarkExplore.name = "MarkExplore";
		t = MarkExplore.transform;
		t.localPosition = new Vector3(40.0f, 5.0f, 0.0f);
		ExploreUpdown.Init(MarkExplore);
		M3UIPrefs.UpdownTweener(MarkExplore, ref ExploreUpdown, false);
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		M3UIPrefs.UpdownTweener(MarkLotto, ref LottoUpdown, false);
		M3UIPrefs.UpdownTweener(MarkBoon, ref BoonUpdown, false);
		M3UIPrefs.UpdownTweener(MarkExplore, ref ExploreUpdown, false);
		
		// Closing first passes false to the marker tweeners, stops the exploration roll and marks
		// the frame dismissed. It then blocks touch until the slide-out finishes; at that point
		// the panel is dismissed and touch is allowed again.
		mTabExplore.StopExploreRoll();
		FrameOnDismissed();
		
		M3GameTe.TouchProtect();
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	private void InitTabLotto()
	{
		if (boardUI == null)
		{
			return;
		}
		GameObject lotto_prefab = M3CC_LABEL.LoadUI("M3TabLotto");
		// The tab object becomes the toggle's target. The Build and handler methods test that
		// target with GetActive to see which tab is showing.
		GameObject lotto_go = NGUITools.AddChild(gameObject, lotto_prefab);
		lotto_go.name = "M3TabLotto";
		boardUI.tabCheck1.target = lotto_go;
		mTabLotto = lotto_go.GetComponent<M3TabLotto>();
		mTabLotto.Init();

		M3CC_LABEL.SetButtonIcon(lotto_go, false);
	}
	private void InitTabBoon()
	{
		if (boardUI == null)
		{
			return;
		}
		GameObject prefab = M3CC_LABEL.LoadUI("M3TabBoon");
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		go.name = "M3TabBoon";
		boardUI.tabCheck2.target = go;
		mTabBoon = go.GetComponent<M3TabBoon>();
		mTabBoon.Init();
		
		M3CC_LABEL.SetButtonIcon(go, false);
	}
	private void InitTabExplore()
	{
		if (boardUI == null)
		{
			return;
		}
		GameObject prefab = M3CC_LABEL.LoadUI("M3TabExplore");
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		go.name = "M3TabExplore";
		boardUI.tabCheck3.target = go;
		mTabExplore = go.GetComponent<M3TabExplore>();
		mTabExplore.Init();
		
		M3CC_LABEL.SetButtonIcon(go, false);
	}
	private void InitTabBiaoTi()
	{
		if (boardUI == null)
		{
			return;
		}

		boardUI.biaoTi.text = mb.GetLangByTag("daily_scene_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTiTab1.text = mb.GetLangByTag("daily_lotto");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab2.text = mb.GetLangByTag("daily_login");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab3.text = mb.GetLangByTag("exploreTitle");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
	}

	// call from heart beat.
	public void
	M3UI_DOUpdateMarker()
	{
		// The lottery marker uses byLotFree3 == 0 and the login marker uses SLottoSCard.CanGot.
		// The exploration marker is true while nResTimes is below the limit from GetCmndef; with a
		// limit of 5, four runs still give true.
		bool invokes1 = (SLottoSCard.byLotFree3 == 0);
		bool invokes2 = SLottoSCard.CanGot();
		int nLimitTime = (int)xd_gameware.GetCmndef(63, 5);
		bool invokes3 = (SExplorSCard.nResTimes < nLimitTime);
		M3UIPrefs.UpdownTweener(MarkLotto, ref LottoUpdown, invokes1);
		M3UIPrefs.UpdownTweener(MarkBoon, ref BoonUpdown, invokes2);
		M3UIPrefs.UpdownTweener(MarkExplore, ref ExploreUpdown, invokes3);
	}

	public void
	Build()
	{
		if (boardUI == null)
		{
			return;
		}
		// If the login tab is showing, it is rebuilt now. Otherwise only its toggle is activated,
		// and building is left to the onToggle handler registered in InitTabBoard.
		if (NGUITools.GetActive(boardUI.tabCheck2.target))
		{
			mTabBoon.Build();
		}
		else
		{
			boardUI.tabCheck2.Activate();
		}
	}

	public void
	ToBuild_lotto()
	{
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			mTabLotto.Build();
		}
		else
		{
			boardUI.tabCheck1.Activate();
		}
	}

	public void
	ToBuild_explore()
	{
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck3.target))
		{
			// The exploration tab gets SetHeroCardRow before every Build, both here and in its
			// handler and the static updates.
			mTabExplore.SetHeroCardRow();
			mTabExplore.Build();
		}
		else
		{
			boardUI.tabCheck3.Activate();
		}
	}

	public void
	SetFlashSCardDis()
	{
		if (boardUI == null)
		{
			return;
		}
		mTabExplore.SetFlashSCard(false);
	}

	public void
	M3UI_SetFlashSCardShow()
	{
		if (boardUI == null)
		{
			return;
		}
		mTabExplore.SetFlashSCard(true);
	}

	private void
	M3Lotto_onTabCheck1Handler()
	{
		if (boardUI == null)
		{
			return;
		}
		// The GetActive check means the callback does nothing when this tab's target is inactive.
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			mTabLotto.Build();
			mTabLotto.LightFader();
		}
	}
	private void
	M3Lotto_onTabCheck2Handler()
	{
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck2.target))
		{
			mTabBoon.Build();
			mTabBoon.LightFader();
		}
	}
	private void
	M3Lotto_onTabCheck3Handler()
	{
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck3.target))
		{
			mTabExplore.SetHeroCardRow();
			mTabExplore.Build();
		}
	}

	public static void
	UpdateMarkIcon_now()
	{
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null)
		{
			return;
		}
		
		uis.M3UI_DOUpdateMarker();
	}

	/// reset Daily data of days. called when it's a new day.
	
	public static void
	StatsGetDayAward_now()
	{
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null)
		{
			return;
		}
		
		uis.M3UI_DOUpdateMarker();

		// Unlike the other static updates, this one does not skip a frame in the background. The
		// markers are updated either way, and the login tab is rebuilt only if it is showing.
		if (mTabBoon == null)
		{
			return;
		}
		if (NGUITools.GetActive(mTabBoon.gameObject))
		{
			mTabBoon.Build();
		}
	}
	
	public static void
	M3UI_DODestroyOnSignin()
	{
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null)
		{
			return ;
		}
		uis.FrameOnDismissed();						// current Frame is onstage. TOP4_AUI
		M3UI2DParent.DestroyFrame<M3UILotto>();
	}

	public static void
	StatsUpdateLottoState()
	{
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		// Skipped when the window is absent or sits behind another frame.
		if (uis == null || uis.DepthInBackground)
		{
			return;
		}
		
		if (mTabLotto == null)
		{
			return;
		}
		if (NGUITools.GetActive(mTabLotto.gameObject))
		{
			mTabLotto.Build();
		}
	}

	public static void
	StatsUpdateExploreState()
	{
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null || uis.DepthInBackground)
		{
			return;
		}
		
		if (mTabExplore == null)
		{
			return;
		}
		if (NGUITools.GetActive(mTabExplore.gameObject))
		{
			mTabExplore.SetHeroCardRow();
			mTabExplore.Build();
		}
	}

	public static void
	DoGrayExploreState()
	{
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null || uis.DepthInBackground)
		{
			return;
		}
		
		if (mTabExplore == null)
		{
			return;
		}
		if (NGUITools.GetActive(mTabExplore.gameObject))
		{
			mTabExplore.doCheckGrayExplore();
		}
	}

	/// it's time to update data, auth again

	public static void
	ReConnUpdateState()
	{
		// Does the same as M3UI_DODestroyOnSignin: marks the frame dismissed and destroys it
		// instead of refreshing its tabs.
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null)
		{
			return ;
		}
		uis.FrameOnDismissed();						// current Frame is onstage. TOP4_AUI
		M3UI2DParent.DestroyFrame<M3UILotto>();
	}

	// auth ok, but daily data was wrong.
	public static void
	ReConnDailyStateFalse()
	{
		// The info requested to obtain status is wrong,
		M3GameTe.ToStatsMicro_Tips();
		
		M3UILotto uis = M3UI2DParent.Find<M3UILotto>();
		if (uis == null || uis.DepthInBackground)
		{
			return;
		}
		
		uis.M3UI_DOUpdateMarker();
		
		// All three tabs must exist. Only the first active tab is rebuilt, checked in the order
		// login, lottery, exploration.
		if (mTabBoon == null || mTabLotto == null || mTabExplore == null)
		{
			return;
		}
		if (NGUITools.GetActive(mTabBoon.gameObject))
		{
			mTabBoon.Build();
		}
		else if (NGUITools.GetActive(mTabLotto.gameObject))
		{
			mTabLotto.Build();
		}
		else if (NGUITools.GetActive(mTabExplore.gameObject))
		{
			mTabExplore.SetHeroCardRow();
			mTabExplore.Build();
		}
	}
	
	public static int[] 
	GUIDE_GotoTab3_explore()
	{
		if (boardUI == null)
		{
			return new int[0];
		}
		GameObject gTab = boardUI.tabCheck3.gameObject;
		// world pos
		Vector3 v = GuideData.LocalInParents(gTab);

		int[] aPos = new int[2];
		// Rounded up to whole units, so a position of (12.3, -40.7) gives [13, -40]. An empty
		// array means the board is missing.
		aPos[0] = Mathf.CeilToInt(v.x);
		aPos[1] = Mathf.CeilToInt(v.y);

		return aPos;
	}
	
	// Check tab size.
	public static int[]
	GUIDE_SizeTab3_explore()
	{
		if (boardUI == null)
		{
			return new int[0];
		}
		GameObject gTab = boardUI.tabCheck3.gameObject;
		Transform Background = M3CC_LABEL.FindCall(gTab.transform, "Background");
		if (Background == null)
		{
			return new int[0];
		}
		Vector3 c = Background.localScale;
		int[] size = new int[2];
		// The size is the background's scale plus 15 and 14 units, so a scale of (120.2, 48) gives
		// [136, 62]. An empty array is returned if the board or its Background child is missing.
		size[0] = 15 + Mathf.CeilToInt(c.x);
		size[1] = 14 + Mathf.CeilToInt(c.y);
		return size;
	}
}
