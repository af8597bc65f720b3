using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alliance shop frame: items (M3HordePropInfo) and heroes (M3HordeHeroItem) bought with
/// alliance cups, on a two-tab board, and the cups the player holds. While the sale activity is
/// open the discounts are asked for once before the items show.
/// </summary>
public class M3HordeShop : M3UI2DFrame
{
	//! The two tabs, children of the frame, each with its scroll list.
	public GameObject		tabProp;
	public GameObject		tabHero;
	public M3SV_cr			TeSVProp;
	public M3SV_cr			TeSVHero;
	public UILabel			hordeCupLabel;

	M3UIBoard				boardUI;
	M3UIRollObjects			mTabProp;
	M3UIRollObjects			mTabHero;
	IconAtlasList			SPropAtlas;
	IconAtlasList			SHeroAtlas;
	TabFader				SFaderProp = new TabFader();

	/// <summary>
	/// Static: whether the sale discounts were received; cleared when the sale changes or after a
	/// reconnection (SetFirstGotDiscount).
	/// </summary>
	static bool				hadFirstGotDiscount = false;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// The atlases must exist before the rows are bound to them, and the board before the tabs
		// become the targets of its toggles.
		InitTabAtlas();
		InitTabBoard();
		InitTabBiaoTi();
		InitTabProp();
		InitTabHero();

		SSlide_s.Init(gameObject);
	}

	void InitTabAtlas()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
		if (pRes != null)
		{
			GameObject go = NGUITools.AddChild(gameObject, pRes);
			go.name = "PropIconAtlas";
			SPropAtlas = go.GetComponent<IconAtlasList>();
		}

		pRes = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		if (pRes != null)
		{
			GameObject go = NGUITools.AddChild(gameObject, pRes);
			go.name = "HeroIconAtlas";
			SHeroAtlas = go.GetComponent<IconAtlasList>();
		}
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
		M3CC_LABEL.SetTeLabelScale(hordeCupLabel, M3CC_LABEL.FONT_COUNT_001);
		if (boardUI == null)
		{
			return;
		}
		boardUI.biaoTi.text = mb.GetLangByTag("alliance_shop_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTiTab1.text = mb.GetLangByTag("alliance_shop_prop");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		boardUI.biaoTiTab2.text = mb.GetLangByTag("alliance_shop_hero");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
	}

	void InitTabProp()
	{
		if (boardUI == null)
		{
			return;
		}
		boardUI.tabCheck1.target = tabProp;
		TeSVProp.Init(51);
		mTabProp = TeSVProp.root.GetComponent<M3UIRollObjects>();
		mTabProp.Init();

		ScrollSurface[] tabs = mTabProp.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3HordePropInfo item = tabs[i] as M3HordePropInfo;
			item.BindAtlas(SPropAtlas);
		}
		SFaderProp.Init(tabProp);
		NGUITools.SetActive(tabProp, false);
	}

	void InitTabHero()
	{
		if (boardUI == null)
		{
			return;
		}
		boardUI.tabCheck2.target = tabHero;
		TeSVHero.Init(50);
		mTabHero = TeSVHero.root.GetComponent<M3UIRollObjects>();
		mTabHero.Init();

		ScrollSurface[] tabs = mTabHero.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3HordeHeroItem item = tabs[i] as M3HordeHeroItem;
			// The atlas is bound before Init, which draws the row's first state.
			item.BindAtlas(SHeroAtlas);
			item.Init();
		}
		NGUITools.SetActive(tabHero, false);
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

	//! Opens on the items. If that tab is already showing its toggle would not fire again.
	public void Build()
	{
		ToBuild_cup();
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			M3UI_onTabCheck1Handler();
		}
		else
		{
			boardUI.tabCheck1.Activate();
		}
	}

	//! Opens on the heroes.
	public void ToBuild_hero()
	{
		ToBuild_cup();
		if (boardUI == null)
		{
			return;
		}
		if (NGUITools.GetActive(boardUI.tabCheck2.target))
		{
			M3UI_onTabCheck2Handler();
		}
		else
		{
			boardUI.tabCheck2.Activate();
		}
	}

	/// <summary>
	/// The first showing during the sale waits for the discounts: the items stay faded out until
	/// the reply draws them.
	/// </summary>
	void M3UI_onTabCheck1Handler()
	{
		if (!NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			return;
		}
		bool inDiscount = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
		if (inDiscount && !hadFirstGotDiscount)
		{
			SFaderProp.alpha = 0f;
			PropData.onAckShopLogRst = M3UI_onAckShopDiscountRst;
			PropData.ReqShopDiscount();
		}
		else
		{
			ToBuild_prop();
			M3CC_LABEL.FadeTo(ref SFaderProp);
		}
	}

	void M3UI_onAckShopDiscountRst()
	{
		// A reply after the player left the tab keeps the flag unset, so the next visit asks again.
		if (NGUITools.GetActive(boardUI.tabCheck1.target))
		{
			hadFirstGotDiscount = true;
			ToBuild_prop();
			M3CC_LABEL.FadeTo(ref SFaderProp);
		}
	}

	void M3UI_onTabCheck2Handler()
	{
		if (NGUITools.GetActive(boardUI.tabCheck2.target))
		{
			ToBuild_heroes();
		}
	}

	/// <summary>
	/// Every item of the alliance shop table, by sort value and then id. A changed count resizes
	/// the list, which fills its rows; with the same count the rows are redrawn here.
	/// </summary>
	void ToBuild_prop()
	{
		List<int> ids = new List<int>(mb_horde_shop_sp.horde_item_map.Keys);
		M3TabShop.SetShopList(ids, M3TabShop.k_side_shop);
		int count = M3CC_SHOP_LIST.IDs.Count;
		if (count != mTabProp.Capa)
		{
			mTabProp.ResetPosition();
			mTabProp.SetCapacity(count);
		}
		else
		{
			ScrollSurface[] tabs = mTabProp.GetTab();
			for (int i = 0, iL = tabs.Length; i < iL; ++i)
			{
				M3HordePropInfo item = tabs[i] as M3HordePropInfo;
				item.ToBuild();
			}
		}
	}

	void ToBuild_heroes()
	{
		M3CC_HERO.CopyHordeHeroToList();
		int count = M3CC_HERO.IDs_hero_horde.Count;
		if (count != mTabHero.Capa)
		{
			mTabHero.ResetPosition();
			mTabHero.SetCapacity(count);
		}
		else
		{
			ScrollSurface[] tabs = mTabHero.GetTab();
			for (int i = 0, iL = tabs.Length; i < iL; ++i)
			{
				M3HordeHeroItem item = tabs[i] as M3HordeHeroItem;
				item.ToBuild_pub();
			}
		}
	}

	void ToBuild_cup()
	{
		string szCup = mb.GetLangByTag("alliance_cups");
		hordeCupLabel.text = string.Format(szCup, Currency.get_dot_2(ChaID.sData.nHordeHonor105));
	}

	//! The alliance cups changed (a purchase was paid).
	public static void StatsHordeCupNum()
	{
		M3HordeShop shop = M3UI2DParent.Find<M3HordeShop>();
		if (shop == null || shop.DepthInBackground)
		{
			return;
		}
		shop.ToBuild_cup();
	}

	//! Whether the sale discounts are held; false makes the next showing ask for them again.
	public static void SetFirstGotDiscount(bool inst)
	{
		hadFirstGotDiscount = inst;
	}

	//! The sale began or ended: the frame is closed, so the prices never show stale.
	public static void M3UI_DODestroyOnSale()
	{
		M3HordeShop shop = M3UI2DParent.Find<M3HordeShop>();
		if (shop == null)
		{
			return;
		}
		shop.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3HordeShop>();
	}
}
