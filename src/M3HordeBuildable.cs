using UnityEngine;

/// <summary>
/// Alliance buildings frame: every building site of the table, two to a row (M3HordeBuildRow,
/// M3HordeBuildItem). Opened from the alliance frame to look at the sites, or from a world tile
/// to put a building on it: then Build_Tiled_X/Y hold the tile and BuildItem allows placing.
/// </summary>
public class M3HordeBuildable : M3UI2DFrame
{
	public M3SV_cr			TeSV;
	public M3UIRollObjects	TeRoll;
	public UILabel			helpDesc;
	/// <summary>
	/// Stretched to the list's width; the rows lay their two sites out on it.
	/// </summary>
	public StretchedSticker	SSticker;

	/// <summary>
	/// Tile a new building goes to; -1 when the frame was not opened from a tile.
	/// </summary>
	public static int		Build_Tiled_X = -1;
	public static int		Build_Tiled_Y = -1;
	/// <summary>
	/// Whether the sites may be built on now (the leader came from a free tile).
	/// </summary>
	public static bool		BuildItem = false;

	M3UIBoard				boardUI;
	IconAtlasList			STabAtlas;
	TabFader				SFader = new TabFader();

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// The atlas must exist before the rows are bound to it.
		InitTabAtlas();
		InitTabBoard();
		InitTabBiaoTi();

		TeSV.Init(64);
		TeRoll.Init();
		InitTabItem();

		SFader.Init(TeRoll.gameObject);
		SSlide_s.Init(gameObject);
	}

	void InitTabAtlas()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("Icon/BldgIconAtlas");
		if (pRes == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, pRes);
		go.name = "IconAtlas";
		STabAtlas = go.GetComponent<IconAtlasList>();
	}

	void InitTabBoard()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (pRes == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(gameObject, pRes);
		go.name = "M3UIBoard";
		boardUI = go.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		if (boardUI == null)
		{
			return;
		}
		boardUI.biaoTi.text = mb.GetLangByTag("alliance_build_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		helpDesc.text = mb.GetLangByTag("alliance_build_tip");
		M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_DESC_LOC);
	}

	void InitTabItem()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3HordeBuildRow row = tabs[i] as M3HordeBuildRow;
			// The atlas is bound before Init, since the row hands it to its two sites there.
			row.BindSAtlas(STabAtlas);
			row.Init();
		}

		if (SSticker != null)
		{
			SSticker.SetOnStretched(M3UI_onSticker);
		}
	}

	void M3UI_onSticker()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3HordeBuildRow row = tabs[i] as M3HordeBuildRow;
			row.SetOnSticker(SSticker.StretchedWidth);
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
	/// Lists the sites with the buildings held now; toTop scrolls back to the first row. The
	/// buildings the server sends later redraw the list (StatsUpdateHordeBuildable).
	/// </summary>
	public void Build(bool toTop)
	{
		if (toTop)
		{
			TeRoll.ResetPosition();
		}
		ToBuild_site();
		M3CC_LABEL.FadeTo(ref SFader);
	}

	/// <summary>
	/// Rows hold two sites, so 5 sites give 3 rows. A changed row count resizes the list, which
	/// rebuilds the rows; with the same count they are redrawn here.
	/// </summary>
	void ToBuild_site()
	{
		int nSites = 0;
		while (mb_fortress.GetBuildPosLimit(nSites) != null)
		{
			++nSites;
		}
		int nRows = (nSites + M3HordeBuildRow.rowSize - 1) / M3HordeBuildRow.rowSize;
		if (nRows != TeRoll.Capa)
		{
			TeRoll.SetCapacity(nRows);
		}
		else
		{
			ScrollSurface[] tabs = TeRoll.GetTab();
			for (int i = 0, iL = tabs.Length; i < iL; ++i)
			{
				M3HordeBuildRow row = tabs[i] as M3HordeBuildRow;
				row.ToBuildOnRow();
			}
		}
	}

	/// <summary>
	/// The alliance's buildings were received or changed: the list is redrawn, only
	/// while the frame is in front.
	/// </summary>
	public static void StatsUpdateHordeBuildable()
	{
		M3HordeBuildable frame = M3UI2DParent.Find<M3HordeBuildable>();
		if (frame == null || frame.DepthInBackground)
		{
			return;
		}
		frame.ToBuild_site();
	}

	/// <summary>
	/// After a reconnection the buildings held may be stale, so an open frame is closed; the
	/// next opening asks for them again.
	/// </summary>
	public static void SetOnFirstUpdateFalse()
	{
		M3HordeBuildable frame = M3UI2DParent.Find<M3HordeBuildable>();
		if (frame == null)
		{
			return;
		}
		frame.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3HordeBuildable>();
	}
}
