using System.Collections.Generic;

/// <summary>
/// The item ids the props frame's list shows, with the side of M3PropInfo that draws them
/// (IDs_side: 1 the shop, 2 the bundle of owned items, 3 the limited shop log) and the category
/// tab picked on the frame (IDs_item_cate, 0 all, 1 to 5 one kind of item).
/// </summary>
public static class M3CC_SHOP_LIST
{
	public const int k_side_bundle = 2;

	public static List<int> IDs = new List<int>();

	public static int IDs_side = 0;

	public static int IDs_item_cate = 0;

	/// <summary>
	/// The item id at item, or 0 when item is outside the list.
	/// </summary>
	public static int GetPropID(int item)
	{
		if (item < 0 || item >= IDs.Count)
		{
			return 0;
		}
		return IDs[item];
	}

	/// <summary>
	/// Fills the list with the items the player owns (at least one in PropData.s_ItemMap) in the
	/// picked category, on the bundle side.
	/// </summary>
	public static void RefreshBundle()
	{
		List<int> ids = new List<int>();
		foreach (Item item in PropData.s_ItemMap.Values)
		{
			if (item.wNum2 > 0 && M3TabShop.InItemCate(item.nItemID1))
			{
				ids.Add(item.nItemID1);
			}
		}
		M3TabShop.SetShopList(ids, k_side_bundle);
	}
}
