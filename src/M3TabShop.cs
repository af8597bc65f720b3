using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop tab of the props frame: every item sold for gems in the category picked on the
/// frame (M3CC_SHOP_LIST.IDs_item_cate), one M3PropInfo row each, on the shop side (1).
/// </summary>
public class M3TabShop : MonoBehaviour
{
	//! M3CC_SHOP_LIST.IDs_side of the shop rows.
	public const int k_side_shop = 1;

	public M3SV_cr TeSV;

	private M3UIRollObjects mTab;

	private TabFader SFader = new TabFader();

	public void Init()
	{
		this.SFader.Init(base.gameObject);
		this.TeSV.Init(2);
		this.mTab = this.TeSV.root.GetComponent<M3UIRollObjects>();
		this.mTab.Init();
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
		CopyShopToList();
		int count = M3CC_SHOP_LIST.IDs.Count;
		if (this.mTab.Capa != count)
		{
			this.mTab.ResetPosition();
			this.mTab.SetCapacity(count);
		}
		else if (NGUITools.GetActive(base.gameObject))
		{
			this.ToBuild_shop();
		}
	}

	/// <summary>
	/// The items the player can buy with gems, in the picked category, by sort value and then id.
	/// </summary>
	private static void CopyShopToList()
	{
		List<int> ids = new List<int>();
		foreach (mb_item item in mb.item_map.Values)
		{
			if (item.canBeBuy != 0 && item.priceDiamond > 0 && InItemCate(item.nID))
			{
				ids.Add(item.nID);
			}
		}
		SetShopList(ids, k_side_shop);
	}

	/// <summary>
	/// Category 0 takes every item; 1 to 5 (buff, chest, other, device, device 2) take the items of
	/// that kind (mb_item_app.nType).
	/// </summary>
	public static bool InItemCate(int nID)
	{
		int cate = M3CC_SHOP_LIST.IDs_item_cate;
		if (cate == 0)
		{
			return mb.item_app_map.ContainsKey(nID);
		}
		mb_item_app app = null;
		return mb.item_app_map.TryGetValue(nID, out app) && app.nType == cate;
	}

	/// <summary>
	/// Hands ids to the rows: sorted by the items' sort value, then by id, on the given side.
	/// </summary>
	public static void SetShopList(List<int> ids, int side)
	{
		ids.Sort(CompareSortVal);
		M3CC_SHOP_LIST.IDs_side = side;
		M3CC_SHOP_LIST.IDs.Clear();
		for (int i = 0; i < ids.Count; i++)
		{
			M3CC_SHOP_LIST.IDs.Add(ids[i]);
		}
	}

	private static int CompareSortVal(int x, int y)
	{
		int sx = 0;
		int sy = 0;
		mb_item_app app = null;
		if (mb.item_app_map.TryGetValue(x, out app)) sx = app.nSortVal;
		if (mb.item_app_map.TryGetValue(y, out app)) sy = app.nSortVal;
		if (sx != sy)
		{
			return sx - sy;
		}
		return x - y;
	}

	private void ToBuild_shop()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropInfo m3PropInfo = tab[i] as M3PropInfo;
			m3PropInfo.ToBuild_shop_safe();
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref this.SFader);
	}

	//! 0 hides the tab while its data is asked for; LightFader shows it again.
	public void UpdateFader(float alpha)
	{
		this.SFader.alpha = alpha;
	}

	public void CapaToZero()
	{
		this.mTab.SetCapacity(0);
	}
}
