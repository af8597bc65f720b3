using UnityEngine;

/// <summary>
/// World boss frame: one M3BossItem row per boss of the last boss reply (BossData.s_BossGotMap),
/// and the alliance cups the player holds. A row's join button opens that boss's channel.
/// </summary>
public class M3UIBoss : M3UI2DFrame
{
	public M3SV_cr			TeSV;
	public M3UIRollObjects	TeRoll;
	public UILabel			helpDesc;
	public UILabel			hordeCupLabel;

	M3UIBoard				boardUI;
	IconAtlasList			STabAtlas;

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

		TeSV.Init(49);
		TeRoll.Init();
		InitTabItem();

		SSlide_s.Init(gameObject);
	}

	void InitTabAtlas()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("Icon/BossIconAtlas");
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
		boardUI.biaoTi.text = mb.GetLangByTag("boss_scene_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		helpDesc.text = mb.GetLangByTag("boss_scene_tip");
		M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_DESC_LOC);
		M3CC_LABEL.SetTeLabelScale(hordeCupLabel, M3CC_LABEL.FONT_COUNT_001);
	}

	void InitTabItem()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3BossItem item = tabs[i] as M3BossItem;
			item.BindAtlas(STabAtlas);
			item.Init();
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
	/// A changed count resizes the list, which rebuilds its rows; with the same count the rows are
	/// redrawn here.
	/// </summary>
	public void Build()
	{
		M3CC_BOSS_LIST.CopyBossGotToList();
		int count = M3CC_BOSS_LIST.IDs_boss.Count;
		if (count != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(count);
		}
		else
		{
			ToBuild_boss();
		}
		ToBuild_cup();
	}

	void ToBuild_boss()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3BossItem item = tabs[i] as M3BossItem;
			item.ToBuild_pub();
		}
	}

	void ToBuild_cup()
	{
		string szCup = mb.GetLangByTag("alliance_cups");
		hordeCupLabel.text = string.Format(szCup, Currency.get_dot_2(ChaID.sData.nHordeHonor105));
	}

	//! The boss states changed: redrawn only while the frame is in front.
	public static void StatsBossGotUpdate()
	{
		M3UIBoss win = M3UI2DParent.Find<M3UIBoss>();
		if (win == null || win.DepthInBackground)
		{
			return;
		}
		win.Build();
	}

	//! The alliance cups changed.
	public static void StatsHordeCupNum()
	{
		M3UIBoss win = M3UI2DParent.Find<M3UIBoss>();
		if (win == null || win.DepthInBackground)
		{
			return;
		}
		win.ToBuild_cup();
	}
}
