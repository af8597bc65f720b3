/*
 * Runs the tech center window, which has an upgrade tab for building 8, a research list tab and a
 * detail panel for one tech. Awake loads the board first and then each panel, because every panel
 * needs the board. Static helpers find the open window and rebuild whichever panel is showing.
 * DOGotoResearch creates the window, wires its slide callbacks and opens the research tab. Before
 * each rebuild, DOInfeedRecovery puts the detail panel out and the list back in.
 */
using UnityEngine;

public class M3UITechCenter : M3UI2DFrame
{
	public const int kID_TECH = 8;

	private M3UIBoard boardUI;

	private M3TabTech mTabTech;

	private M3TabUpgrade mTabUpgrade;

	private M3TechBuiltin Builtin;

	private void Awake()
	{
		this.Init();
	}

	private void Init()
	{
		// The board must load first, because the later Init steps return early when boardUI is
		// null and attach their panels to its tab checks.
		this.InitTabBoard();
		this.InitTabUpgrade();
		this.InitTabTechTe();
		this.InitTabBuiltin();
		this.InitTabBiaoTi();
		SSlide_s.Init(base.gameObject);
	}

	private void OnDestroy()
	{
		this.mTabUpgrade = null;
		this.mTabTech = null;
		this.Builtin = null;
		this.boardUI = null;
	}

	private void InitTabBoard()
	{
		GameObject gameObject = M3CC_LABEL.LoadUI("board/M3BoardTab2");
		if (gameObject == null)
		{
			return;
		}
		// The prefab is cloned under this frame. If loading fails, boardUI stays null and every
		// later board-dependent step returns early.
		GameObject gameObject2 = NGUITools.AddChild(base.gameObject, gameObject);
		gameObject2.name = "M3BoardTab2";
		this.boardUI = gameObject2.GetComponent<M3UIBoard>();
		// Each tab check gets its own handler plus the shared toggle sound.
		EventDelegate.Add(this.boardUI.tabCheck1.onToggle, new EventDelegate.Callback(this.MTCF_onTabCheck1Handler));
		EventDelegate.Add(this.boardUI.tabCheck2.onToggle, new EventDelegate.Callback(this.MTCF_onTabCheck2Handler));
		EventDelegate.Add(this.boardUI.tabCheck1.onToggle, new EventDelegate.Callback(M3CC_LABEL.CheckBox_onToggle_Sound));
		EventDelegate.Add(this.boardUI.tabCheck2.onToggle, new EventDelegate.Callback(M3CC_LABEL.CheckBox_onToggle_Sound));
		UIEventListener.Get(this.boardUI.closeButton).onClick = new UIEventListener.VoidDelegate(this.M3UI_onCloseGUI);
	}

	private void InitTabUpgrade()
	{
		if (this.boardUI == null)
		{
			return;
		}
		GameObject gameObject = M3CC_LABEL.LoadUI("M3TabUpgrade");
		GameObject gameObject2 = NGUITools.AddChild(base.gameObject, gameObject);
		gameObject2.name = "M3TabUpgrade";
		// The handlers and Refresh test this target's active state to tell which tab is showing.
		this.boardUI.tabCheck1.target = gameObject2;
		this.mTabUpgrade = gameObject2.GetComponent<M3TabUpgrade>();
		this.mTabUpgrade.biaoTi = this.boardUI.biaoTi;
		this.mTabUpgrade.Init();
		// The panel starts hidden until its tab is chosen.
		NGUITools.SetActive(gameObject2, false);
	}

	private void InitTabTechTe()
	{
		if (this.boardUI == null)
		{
			return;
		}
		GameObject gameObject = M3CC_LABEL.LoadUI("M3TabTech");
		GameObject gameObject2 = NGUITools.AddChild(base.gameObject, gameObject);
		gameObject2.name = "M3TabTech";
		this.boardUI.tabCheck2.target = gameObject2;
		this.mTabTech = gameObject2.GetComponent<M3TabTech>();
		this.mTabTech.Init();
		NGUITools.SetActive(gameObject2, false);
	}

	private void InitTabBuiltin()
	{
		if (this.boardUI == null)
		{
			return;
		}
		GameObject gameObject = M3CC_LABEL.LoadUI("Builtin/M3TechBuiltin");
		GameObject gameObject2 = NGUITools.AddChild(base.gameObject, gameObject);
		gameObject2.name = "M3TechBuiltin";
		this.Builtin = gameObject2.GetComponent<M3TechBuiltin>();
		this.Builtin.Init();
		NGUITools.SetActive(gameObject2, false);
	}

	/// <summary>
	/// If the upgrade tab is already showing, this rebuilds it at once; otherwise it only calls
	/// Activate on the tab check. Either way, M3TabUpgrade.current then points at this panel.
	/// </summary>
	public void Refresh()
	{
		if (this.boardUI == null)
		{
			return;
		}
		this.DOInfeedRecovery();
		if (NGUITools.GetActive(this.boardUI.tabCheck1.target))
		{
			int nID = 8;
			int byLv = 1;
			this.mTabUpgrade.Build(nID, byLv);
		}
		else
		{
			this.boardUI.tabCheck1.Activate();
		}
		M3TabUpgrade.current = this.mTabUpgrade;
	}

	/// <summary>
	/// Sets the title for building 8 first, then rebuilds or activates the research tab the same
	/// way Refresh handles the upgrade tab.
	/// </summary>
	public void ToBuild_research()
	{
		if (this.boardUI == null)
		{
			return;
		}
		if (this.mTabUpgrade != null)
		{
			int nID = 8;
			int byLv = 1;
			this.mTabUpgrade.UpdateBiaoTi_set(nID, byLv);
		}
		this.DOInfeedRecovery();
		if (NGUITools.GetActive(this.boardUI.tabCheck2.target))
		{
			this.mTabTech.Build();
		}
		else
		{
			this.boardUI.tabCheck2.Activate();
		}
	}

	public void M3UI_DOInfeedRecovery()
	{
	}

	private void InitTabBiaoTi()
	{
		if (this.boardUI == null)
		{
			return;
		}
		this.boardUI.biaoTiTab1.text = mb.GetLangByTag("buildingTab");
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		this.boardUI.biaoTiTab2.text = mb.GetLangByTag("startResearch");
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		M3CC_LABEL.SetTeLabelScale(this.boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
	}

	/// <summary>
	/// With no running record, GetWorking yields 0 and tech id 0 is passed to the produce update.
	/// Otherwise the running record's tech id is passed.
	/// </summary>
	public static void UpdateWorkingIcon()
	{
		ulong num = 0uL;
		TechData.GetWorking(out num);
		if (num == 0uL)
		{
			int nID = 8;
			int unID = 1;
			int unID2 = 0;
			M3Cityland.UpdateProduce_now(nID, unID, unID2);
			return;
		}
		if (!TechData.s_TechTeMap.ContainsKey(num))
		{
			return;
		}
		TETech tETech = TechData.s_TechTeMap[num];
		int nID2 = 8;
		int unID3 = 1;
		int unID4 = (int)tETech.nTechID2;
		M3Cityland.UpdateProduce_now(nID2, unID3, unID4);
	}

	/// <summary>
	/// Acts only while its tab's target is active. It then resets the detail panel, rebuilds the
	/// upgrade tab for building 8 and makes it current.
	/// </summary>
	private void MTCF_onTabCheck1Handler()
	{
		if (!NGUITools.GetActive(this.boardUI.tabCheck1.target))
		{
			return;
		}
		this.DOInfeedRecovery();
		int nID = 8;
		int byLv = 1;
		this.mTabUpgrade.Build(nID, byLv);
		this.mTabUpgrade.LightFader();
		M3TabUpgrade.current = this.mTabUpgrade;
	}

	private void MTCF_onTabCheck2Handler()
	{
		if (!NGUITools.GetActive(this.boardUI.tabCheck2.target))
		{
			return;
		}
		this.DOInfeedRecovery();
		this.mTabTech.Build();
		this.mTabTech.LightFader();
	}

	/// <summary>
	/// Clears the upgrade state before the frame is dismissed, then slides the frame out. The touch
	/// protection turned on here is released by TouchProtect_dis, which is registered after
	/// DismissPanel to run when the slide finishes.
	/// </summary>
	private void M3UI_onCloseGUI(GameObject o)
	{
		M3CC_LABEL.PlayCloseSound();
		M3TabUpgrade.CheckBuildUpgradeTECancel();
		M3TabUpgrade.current = null;
		base.FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(new EventDelegate.Callback(this.DismissPanel), true);
		SSlide_s.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	/// <summary>
	/// Does nothing when the window is absent or sits behind another frame. Otherwise it refreshes
	/// the research list only while that list is showing.
	/// </summary>
	public static void UpdateTechTopset()
	{
		M3UITechCenter m3UITechCenter = M3UI2DParent.Find<M3UITechCenter>();
		if (m3UITechCenter == null || m3UITechCenter.DepthInBackground)
		{
			return;
		}
		if (m3UITechCenter.mTabTech == null)
		{
			return;
		}
		if (NGUITools.GetActive(m3UITechCenter.mTabTech.gameObject))
		{
			m3UITechCenter.DOInfeedRecovery();
			m3UITechCenter.mTabTech.ToTopset();
			m3UITechCenter.mTabTech.Build();
		}
	}

	/// <summary>
	/// Callbacks are registered before ToSlide so they are in place for the slide; ToBuild_research
	/// then selects the research tab.
	/// </summary>
	public static void DOGotoResearch(float DEPTH)
	{
		M3UITechCenter orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UITechCenter>();
		if (orCreateFrame == null)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(M3GameTe.DOIdleOn), true);
		orCreateFrame.AddOnDismissed(new EventDelegate.Callback(M3GameTe.DOIdleDone), true);
		orCreateFrame.AddOnSlideTo(new EventDelegate.Callback(orCreateFrame.M3UI_DOInfeedRecovery), true);
		orCreateFrame.ToSlide(DEPTH);
		orCreateFrame.ToBuild_research();
	}

	public static void StatsUpdateBuiltinIcon()
	{
		M3UITechCenter m3UITechCenter = M3UI2DParent.Find<M3UITechCenter>();
		if (m3UITechCenter == null || m3UITechCenter.DepthInBackground)
		{
			return;
		}
		if (m3UITechCenter.Builtin == null)
		{
			return;
		}
		if (NGUITools.GetActive(m3UITechCenter.Builtin.gameObject))
		{
			m3UITechCenter.Builtin.ToBuild();
		}
	}

	public static void UpdateTechTe_now()
	{
		M3UITechCenter m3UITechCenter = M3UI2DParent.Find<M3UITechCenter>();
		if (m3UITechCenter == null || m3UITechCenter.DepthInBackground)
		{
			return;
		}
		if (m3UITechCenter.mTabTech == null)
		{
			return;
		}
		m3UITechCenter.DOInfeedRecovery();
		if (NGUITools.GetActive(m3UITechCenter.mTabTech.gameObject))
		{
			m3UITechCenter.mTabTech.Build();
		}
	}

	/// <summary>
	/// Swaps the research list out and the detail panel in. TechID is set before ToBuild so the
	/// panel builds for that tech.
	/// </summary>
	public void UpdateInfeedTo(int nTechID)
	{
		if (this.Builtin == null)
		{
			return;
		}
		this.mTabTech.M3UI_DOInfeedOut();
		this.Builtin.M3UI_DOInfeedTo();
		this.Builtin.TechID = nTechID;
		this.Builtin.ToBuild();
	}

	public void UpdateInfeedOut()
	{
		if (this.mTabTech == null)
		{
			return;
		}
		this.Builtin.M3UI_DOInfeedOut();
		this.mTabTech.M3UI_DOInfeedTo();
	}

	/// <summary>
	/// Puts the detail panel out and the research list in with the _now variants, so each rebuild
	/// starts from the list view.
	/// </summary>
	private void DOInfeedRecovery()
	{
		if (this.Builtin != null)
		{
			this.Builtin.M3UI_DOInfeedOut_now();
		}
		if (this.mTabTech != null)
		{
			this.mTabTech.M3UI_DOInfeedTo_now();
		}
	}
}
