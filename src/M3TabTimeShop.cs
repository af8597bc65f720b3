using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The limited-time shop tab of the props frame: the items of the server's shop log
/// (PropData.s_ShopLogMap) in the category picked on the frame, one M3PropInfo row each, on the
/// shop log side (3), which shows how many of each may still be bought.
/// </summary>
public class M3TabTimeShop : MonoBehaviour
{
	//! M3CC_SHOP_LIST.IDs_side of the shop log rows.
	public const int k_side_shoplog = 3;

	public M3SV_cr TeSV;
	public UILabel helpDesc;

	private M3UIRollObjects mTab;

	private TabFader SFader = new TabFader();

	public void Init()
	{
		this.SFader.Init(base.gameObject);
		this.TeSV.Init(2);
		this.mTab = this.TeSV.root.GetComponent<M3UIRollObjects>();
		this.mTab.Init();

		if (this.helpDesc != null)
		{
			this.helpDesc.text = mb.GetLangByTag("efficient_promotions_tip_4");
			M3CC_LABEL.SetTeLabelScale(this.helpDesc, M3CC_LABEL.FONT_DESC_LOC);
		}
	}

	public void InitTabAtlas(IconAtlasList s)
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropInfo m3PropInfo = tab[i] as M3PropInfo;
			m3PropInfo.BindAtlas(s);
		}
	}

	/// <summary>
	/// A changed count resizes the list, which fills its rows; same count with the tab visible
	/// only redraws the rows.
	/// </summary>
	public void Build()
	{
		CopyShopLogToList();
		int count = M3CC_SHOP_LIST.IDs.Count;
		if (this.mTab.Capa != count)
		{
			this.mTab.ResetPosition();
			this.mTab.SetCapacity(count);
		}
		else if (NGUITools.GetActive(base.gameObject))
		{
			this.ToBuild_shoplog();
		}
	}

	private static void CopyShopLogToList()
	{
		List<int> ids = new List<int>();
		foreach (int nID in PropData.s_ShopLogMap.Keys)
		{
			if (M3TabShop.InItemCate(nID))
			{
				ids.Add(nID);
			}
		}
		M3TabShop.SetShopList(ids, k_side_shoplog);
	}

	private void ToBuild_shoplog()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropInfo m3PropInfo = tab[i] as M3PropInfo;
			m3PropInfo.ToBuild_shoplog_safe();
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref this.SFader);
	}

	//! 0 hides the tab while the shop log is asked for; LightFader shows it again.
	public void UpdateFader(float alpha)
	{
		this.SFader.alpha = alpha;
	}

	public void CapaToZero()
	{
		this.mTab.SetCapacity(0);
	}
}
