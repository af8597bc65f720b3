using System.Collections.Generic;

/// <summary>
/// The alliance shop tables, read by mb.init (see mb for the table format).
/// </summary>
public static class mb_horde_shop_sp
{
	// horde_hero: nHeroID, nCostCups, nLimitLevel; key nHeroID
	public static Dictionary<int, mb_horde_hero_limit> horde_hero_map = new Dictionary<int, mb_horde_hero_limit>();
	// horde_item: nID, nLimitLevel; key nID (the item)
	public static Dictionary<int, mb_horde_item_limit> horde_item_map = new Dictionary<int, mb_horde_item_limit>();

	public static void init()
	{
		horde_hero_map.Clear();
		string[][] t = mb.getstr( "horde_hero" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_hero_limit r = new mb_horde_hero_limit();
			r.nHeroID = mb.col_int( t, 0, i );
			r.nCostCups = mb.col_int( t, 1, i );
			r.nLimitLevel = mb.col_int( t, 2, i );
			horde_hero_map[r.nHeroID] = r;
		}

		horde_item_map.Clear();
		t = mb.getstr( "horde_item" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_item_limit r = new mb_horde_item_limit();
			r.nID = mb.col_int( t, 0, i );
			r.nLimitLevel = mb.col_int( t, 1, i );
			horde_item_map[r.nID] = r;
		}
	}
}
