using UnityEngine;

/// <summary>
/// Alliance storehouse frame: a deposit tab and a withdrawal tab on a two-tab board, each with
/// one row per resource (HordeStoreItem, HordeTakeItem; resource types 1 to 5). The rows send
/// the requests themselves; the frame redraws them when the storehouse or the player's
/// resources change.
/// </summary>
public class M3HordeStorage : M3UI2DFrame
{
	//! Resource types 1 to 5: metal, oil, silicon, uranium and gold.
	const int				k_res_num = 5;
	//! FortressData.ReqStorageOperate op that fetches the storehouse.
	const int				STORGE_ID_GATHER = 28;

	//! The two tabs, children of the frame, each with its scroll list.
	public GameObject		tabStore;
	public GameObject		tabTake;
	public M3SV_cr			TeSVStore;
	public M3SV_cr			TeSVTake;

	M3UIBoard				boardUI;
	M3UIRollObjects			mTabStore;
	M3UIRollObjects			mTabTake;

	/// <summary>
	/// Static: whether FortressData.s_HordeStore is today's. The daily reset clears it, and the
	/// storehouse is fetched again before the frame redraws.
	/// </summary>
	static bool				hadFirstUpdateStorageGot = false;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// The board comes first: the tabs become the targets of its toggles.
		InitTabBoard();
		InitTabBiaoTi();
		mTabStore = InitTabRes(tabStore, TeSVStore, 65, true);
		mTabTake = InitTabRes(tabTake, TeSVTake, 66, false);

		SSlide_s.Init(gameObject);
	}

	void InitTabBoard()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		if (pRes == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, pRes);
		go.name = "M3BoardTab2";
		boardUI = go.GetComponent<M3UIBoard>();

		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null)
		{
			return;
		}
		boardUI.biaoTi.text = mb.GetLangByTag("horde_storage_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTiTab1.text = mb.GetLangByTag("horde_storage_store");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab2.text = mb.GetLangByTag("horde_storage_take");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
	}

	/// <summary>
	/// One tab: its list holds the five resource rows, row i fixed to resource type i + 1.
	/// </summary>
	M3UIRollObjects InitTabRes(GameObject go, M3SV_cr TeSV, int sv, bool isStore)
	{
		if (boardUI == null)
		{
			return null;
		}
		if (isStore)
		{
			boardUI.tabCheck1.target = go;
		}
		else
		{
			boardUI.tabCheck2.target = go;
		}

		TeSV.Init(sv);

		M3UIRollObjects roll = TeSV.root.GetComponent<M3UIRollObjects>();
		roll.Init();
		ScrollSurface[] tabs = roll.GetTab();
		for (int i = 0, iL = Mathf.Min(tabs.Length, k_res_num); i < iL; ++i)
		{
			if (isStore)
			{
				(tabs[i] as HordeStoreItem).Init(i + 1);
			}
			else
			{
				(tabs[i] as HordeTakeItem).Init(i + 1);
			}
		}

		NGUITools.SetActive(go, false);
		return roll;
	}

	void M3UI_onTabCheck1Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			ToBuild_store(true);
		}
	}

	void M3UI_onTabCheck2Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck2.target))
		{
			ToBuild_take(true);
		}
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();

		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}

	/// <summary>
	/// Shown after the storehouse reply, so its data is today's. Opens on the deposit tab; if that
	/// is already showing its toggle would not fire again, so it is redrawn directly.
	/// </summary>
	public void ToBuild()
	{
		hadFirstUpdateStorageGot = true;
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			ToBuild_store(true);
		}
		else
		{
			boardUI.tabCheck1.Activate();
		}
	}

	/// <summary>
	/// reset: the sliders go back to 0 (after a request was answered); otherwise only the figures
	/// are redrawn and the amounts chosen stay.
	/// </summary>
	void ToBuild_store(bool reset)
	{
		if (mTabStore == null)
		{
			return;
		}
		if (mTabStore.Capa != k_res_num)
		{
			mTabStore.SetCapacity(k_res_num);
		}
		ScrollSurface[] tabs = mTabStore.GetTab();
		for (int i = 0, iL = Mathf.Min(tabs.Length, k_res_num); i < iL; ++i)
		{
			(tabs[i] as HordeStoreItem).SetValue(reset);
		}
	}

	void ToBuild_take(bool reset)
	{
		if (mTabTake == null)
		{
			return;
		}
		if (mTabTake.Capa != k_res_num)
		{
			mTabTake.SetCapacity(k_res_num);
		}
		ScrollSurface[] tabs = mTabTake.GetTab();
		for (int i = 0, iL = Mathf.Min(tabs.Length, k_res_num); i < iL; ++i)
		{
			(tabs[i] as HordeTakeItem).SetValue(reset);
		}
	}

	//! The tab showing is redrawn, only while the frame is in front.
	static void StatsUpdateStorage(bool reset)
	{
		M3HordeStorage frame = M3UI2DParent.Find<M3HordeStorage>();
		if (frame == null || frame.DepthInBackground || frame.boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(frame.boardUI.tabCheck1.target))
		{
			frame.ToBuild_store(reset);
		}
		else if (NGUITools.GetActive(frame.boardUI.tabCheck2.target))
		{
			frame.ToBuild_take(reset);
		}
	}

	//! A deposit was answered.
	public static void StatsUpdateStorageStore()
	{
		StatsUpdateStorage(true);
	}

	//! A withdrawal was answered.
	public static void StatsUpdateStorageTake()
	{
		StatsUpdateStorage(true);
	}

	/// <summary>
	/// The player's resources changed: the figures are redrawn. After a daily reset the
	/// storehouse is fetched first, and redrawn from its reply.
	/// </summary>
	public static void StateHordeStoragePaging()
	{
		M3HordeStorage frame = M3UI2DParent.Find<M3HordeStorage>();
		if (frame == null || frame.DepthInBackground)
		{
			return;
		}
		if (!hadFirstUpdateStorageGot)
		{
			HordeData.SetOnHordeOperateRst(M3UI_onAckStorageGetRst);
			FortressData.ReqStorageOperate(STORGE_ID_GATHER, 0, 0);
			return;
		}
		StatsUpdateStorage(false);
	}

	static void M3UI_onAckStorageGetRst()
	{
		hadFirstUpdateStorageGot = true;
		StatsUpdateStorage(true);
	}

	//! New day: today's amounts held are stale.
	public static void SetOnFirstUpdateFalse()
	{
		hadFirstUpdateStorageGot = false;
		StateHordeStoragePaging();
	}
}
