using UnityEngine;

/// <summary>
/// Ranking frame: the power, stage and battle boards, one M3TabLad each on a three-tab board. A
/// board asks the server for its first page the first time it is shown after the frame opens;
/// the rows ask for the next pages themselves (M3LadItem, through BeSetLadUpdate_now).
/// </summary>
public class M3UIForbes : M3UI2DFrame
{
	/// <summary>
	/// Ranking kind of each tab (ForbesData.k_type_*), in tab order.
	/// </summary>
	static int[]	IDs_lad = new int[] { ForbesData.k_type_power, ForbesData.k_type_gamelvl, ForbesData.k_type_pvp };

	M3UIBoard		boardUI;
	M3TabLad[]		mTabLad = new M3TabLad[3];

	/// <summary>
	/// Static, one flag per ranking kind (index = kind); cleared when the frame closes, so a
	/// reopened frame asks again.
	/// </summary>
	static bool[]	hadFirstUpdateLad = new bool[5];

	void Awake()
	{
		Init();
	}

	void OnDestroy()
	{
		ClearFirstUpdate();
	}

	void Init()
	{
		// The board comes first: the tabs become the targets of its toggles.
		InitTabBoard();
		InitTabBiaoTi();
		InitTabLad();

		SSlide_s.Init(gameObject);
	}

	void InitTabBoard()
	{
		GameObject prefab = M3CC_LABEL.LoadUI("board/M3BoardTab3");
		if (prefab == null) return;
		GameObject n = NGUITools.AddChild(gameObject, prefab);
		n.name = "M3BoardTab3";
		boardUI = n.GetComponent<M3UIBoard>();
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null) return;
		boardUI.biaoTi.text = mb.GetLangByTag("rank_scene_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		boardUI.biaoTiTab1.text = mb.GetLangByTag("rank_scene_power");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);

		boardUI.biaoTiTab2.text = mb.GetLangByTag("rank_scene_gamelvl");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);

		boardUI.biaoTiTab3.text = mb.GetLangByTag("rank_scene_pvp");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
	}

	void InitTabLad()
	{
		if (boardUI == null) return;
		GameObject prefab = M3CC_LABEL.LoadUI("M3TabLad");
		if (prefab == null) return;

		UIToggledObjects[] checks = new UIToggledObjects[] { boardUI.tabCheck1, boardUI.tabCheck2, boardUI.tabCheck3 };
		for (int i = 0; i < mTabLad.Length; ++i)
		{
			GameObject go = NGUITools.AddChild(gameObject, prefab);
			go.name = "M3TabLad-" + i.ToString("D1");
			checks[i].target = go;
			mTabLad[i] = go.GetComponent<M3TabLad>();
			mTabLad[i].Init();

			// Each tab starts hidden and shows when its toggle turns on.
			NGUITools.SetActive(go, false);
		}
	}

	void M3UI_onTabCheck1Handler()
	{
		M3UI_onTabCheckHandler(0);
	}

	void M3UI_onTabCheck2Handler()
	{
		M3UI_onTabCheckHandler(1);
	}

	void M3UI_onTabCheck3Handler()
	{
		M3UI_onTabCheckHandler(2);
	}

	/// <summary>
	/// onToggle fires on both check and uncheck, so only a tab that has just turned on is built.
	/// The first time, the tab stays faded out until the first page arrives.
	/// </summary>
	void M3UI_onTabCheckHandler(int idx)
	{
		M3TabLad tab = mTabLad[idx];
		if (tab == null || !NGUITools.GetActive(tab.gameObject))
		{
			return;
		}

		int byType = IDs_lad[idx];
		if (!hadFirstUpdateLad[byType])
		{
			tab.UpdateFader(0.0f);
			ForbesData.GetLadsMap(byType).Clear();
			ForbesData.onAckGetLadRst = M3UI_onAckGetLadFirstRst;
			ForbesData.ReqGetLad(byType, 0, ForbesData.k_num_per_page);
		}
		else
		{
			ToBuild_lad(idx);
			tab.LightFader();
		}
	}

	//! A reply for a tab the player already left keeps the flag unset, so the next visit asks again.
	void M3UI_onAckGetLadFirstRst(int flags)
	{
		int idx = System.Array.IndexOf(IDs_lad, flags);
		if (idx < 0 || mTabLad[idx] == null || !NGUITools.GetActive(mTabLad[idx].gameObject))
		{
			return;
		}

		hadFirstUpdateLad[flags] = true;
		ToBuild_lad(idx);
		mTabLad[idx].LightFader();
	}

	void ToBuild_lad(int idx)
	{
		int byType = IDs_lad[idx];
		M3CC_LADS_LIST.CopyToList(byType);
		mTabLad[idx].Build(byType);
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		ClearFirstUpdate();

		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}

	static void ClearFirstUpdate()
	{
		System.Array.Clear(hadFirstUpdateLad, 0, hadFirstUpdateLad.Length);
	}

	/// <summary>
	/// Opens on the power board. If it is already showing its toggle would not fire again, so the
	/// handler is called directly.
	/// </summary>
	public void ToBuild_power()
	{
		if (boardUI == null) return;
		if (NGUITools.GetActive(boardUI.tabCheck1.target)) { M3UI_onTabCheck1Handler(); } else { boardUI.tabCheck1.Activate(); }
	}

	/// <summary>
	/// Reply to a "more" request of a row: the board of that kind is redrawn with the pages it now
	/// holds, if the frame is in front and that board is showing.
	/// </summary>
	public static void BeSetLadUpdate_now(int flags)
	{
		M3UIForbes f = M3UI2DParent.Find<M3UIForbes>();
		if (f == null || f.DepthInBackground) return;

		int idx = System.Array.IndexOf(IDs_lad, flags);
		if (idx < 0 || f.mTabLad[idx] == null) return;
		if (!NGUITools.GetActive(f.mTabLad[idx].gameObject)) return;

		f.ToBuild_lad(idx);
	}
}
