using System.Collections.Generic;

/// <summary>
/// The mech tables, read by mb.init (see mb for the table format; cells in the order of the row
/// class's fields, each keyed by nID).
/// </summary>
public static class mb_mech_sp
{
	// mech_made
	public static Dictionary<int, mb_mech_made> mech_made_map = new Dictionary<int, mb_mech_made>();
	// mech_limit
	public static Dictionary<int, mb_mech_limit> mech_limit_map = new Dictionary<int, mb_mech_limit>();

	public static void init()
	{
		mech_made_map.Clear();
		string[][] t = mb.getstr( "mech_made" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_mech_made r = new mb_mech_made();
			int c = 0;
			r.nID = mb.col_int( t, c++, i );
			r.priceMetal = mb.col_int( t, c++, i );
			r.priceOil = mb.col_int( t, c++, i );
			r.priceSilicon = mb.col_int( t, c++, i );
			r.priceUnrauim = mb.col_int( t, c++, i );
			r.priceGold = mb.col_int( t, c++, i );
			r.priceItem = mb.col_ints( t, c++, i );
			r.nTimeCount = mb.col_int( t, c++, i );
			mech_made_map[r.nID] = r;
		}

		mech_limit_map.Clear();
		t = mb.getstr( "mech_limit" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_mech_limit r = new mb_mech_limit();
			r.nID = mb.col_int( t, 0, i );
			r.nUnlockGrade = mb.col_int( t, 1, i );
			mech_limit_map[r.nID] = r;
		}
	}
}
