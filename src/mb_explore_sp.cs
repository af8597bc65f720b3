/*
 * Fills four static dictionaries of hero tables from the string tables mb.getstr returns, one row
 * object per table row, keyed by its nID. Each map is cleared before it is refilled, so calling
 * init again drops rows no longer in a table instead of keeping stale ones. Cells are read by
 * column index in field order, so a column added to a table must be read at its own position, or
 * every later field shifts.
 */
using System.Collections.Generic;

/// <summary>
/// The hero tables, read by mb.init (see mb for the table format; cells in the order of the row
/// class's fields, each keyed by nID).
/// </summary>
public static class mb_explore_sp
{
	// explore_hero
	public static Dictionary<int, mb_explore_hero> explore_hero_map = new Dictionary<int, mb_explore_hero>();
	// explore_hero_app
	public static Dictionary<int, mb_explore_hero_app> explore_hero_app_map = new Dictionary<int, mb_explore_hero_app>();
	// hero_new
	public static Dictionary<int, mb_hero_new> explore_hero_new_map = new Dictionary<int, mb_hero_new>();
	// item_dev
	public static Dictionary<int, mb_item_dev> explore_item_dev_map = new Dictionary<int, mb_item_dev>();

	public static void init()
	{
		explore_hero_map.Clear();
		// t is reused for each of the four tables, and mb.rows gives the row count once per loop.
		string[][] t = mb.getstr( "explore_hero" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_explore_hero r = new mb_explore_hero();
			r.nID = mb.col_int( t, 0, i );
			r.Weapon_Max = mb.col_int( t, 1, i );
			r.Heat_Max = mb.col_int( t, 2, i );
			r.EMP_Max = mb.col_int( t, 3, i );
			r.Bomb_Max = mb.col_int( t, 4, i );
			// A repeated nID overwrites the earlier row without any error.
			explore_hero_map[r.nID] = r;
		}

		explore_hero_app_map.Clear();
		t = mb.getstr( "explore_hero_app" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_explore_hero_app r = new mb_explore_hero_app();
			r.nID = mb.col_int( t, 0, i );
			r.szName = mb.col_str( t, 1, i );
			r.szDesc = mb.col_str( t, 2, i );
			r.szIconAddr = mb.col_str( t, 3, i );
			r.nStars = mb.col_int( t, 4, i );
			r.open = mb.col_int( t, 5, i );
			r.szSrcDesc = mb.col_str( t, 6, i );
			explore_hero_app_map[r.nID] = r;
		}

		explore_hero_new_map.Clear();
		t = mb.getstr( "hero_new" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_hero_new r = new mb_hero_new();
			// A running column counter: adding a field means adding one line at its column's
			// place, with no indexes to renumber.
			int c = 0;
			r.nID = mb.col_int( t, c++, i );
			r.nHit = mb.col_int( t, c++, i );
			r.nDodge = mb.col_int( t, c++, i );
			r.nCrit = mb.col_int( t, c++, i );
			r.nResist = mb.col_int( t, c++, i );
			r.nAP = mb.col_int( t, c++, i );
			r.nHP = mb.col_int( t, c++, i );
			r.nPrimarySlots = mb.col_int( t, c++, i );
			r.nSecondarySlots = mb.col_int( t, c++, i );
			explore_hero_new_map[r.nID] = r;
		}

		explore_item_dev_map.Clear();
		t = mb.getstr( "item_dev" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_item_dev r = new mb_item_dev();
			r.nID = mb.col_int( t, 0, i );
			r.nDevType = mb.col_int( t, 1, i );
			r.nDevSValue = mb.col_int( t, 2, i );
			r.nMarchSpeed = mb.col_int( t, 3, i );
			r.nOverload = mb.col_int( t, 4, i );
			r.nTroopNum = mb.col_int( t, 5, i );
			explore_item_dev_map[r.nID] = r;
		}
	}
}
