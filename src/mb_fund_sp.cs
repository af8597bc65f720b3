using System.Collections.Generic;

/// <summary>
/// The fund and gift tables, read by mb.init (see mb for the table format; cells in the order of
/// the row class's fields, each keyed by nID).
/// </summary>
public static class mb_fund_sp
{
	// fund
	public static Dictionary<int, mb_fund> fund_map = new Dictionary<int, mb_fund>();
	// level_gift
	public static Dictionary<int, mb_level_gift> level_gift_map = new Dictionary<int, mb_level_gift>();
	// recharge
	public static Dictionary<int, mb_recharge> recharge_map = new Dictionary<int, mb_recharge>();
	// got_gift: key nID, the count of gifts claimed today
	public static Dictionary<int, mb_got_gift> got_gift_map = new Dictionary<int, mb_got_gift>();
	/// <summary>
	/// The keys of got_gift in table order: the order the day's gifts come in.
	/// </summary>
	public static List<int> IDs_got_gift = new List<int>();

	public static void init()
	{
		fund_map.Clear();
		string[][] t = mb.getstr( "fund" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_fund r = new mb_fund();
			r.nID = mb.col_int( t, 0, i );
			r.nGrade = mb.col_int( t, 1, i );
			r.nGems = mb.col_int( t, 2, i );
			fund_map[r.nID] = r;
		}

		level_gift_map.Clear();
		t = mb.getstr( "level_gift" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_level_gift r = new mb_level_gift();
			r.nID = mb.col_int( t, 0, i );
			r.nGrade = mb.col_int( t, 1, i );
			r.szGifts = mb.col_str( t, 2, i );
			level_gift_map[r.nID] = r;
		}

		recharge_map.Clear();
		t = mb.getstr( "recharge" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_recharge r = new mb_recharge();
			r.nID = mb.col_int( t, 0, i );
			r.szGifts = mb.col_str( t, 1, i );
			recharge_map[r.nID] = r;
		}

		got_gift_map.Clear();
		IDs_got_gift.Clear();
		t = mb.getstr( "got_gift" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_got_gift r = new mb_got_gift();
			r.nID = mb.col_int( t, 0, i );
			r.nTimeSecs = mb.col_int( t, 1, i );
			r.szGifts = mb.col_str( t, 2, i );
			if ( !got_gift_map.ContainsKey( r.nID ) )
			{
				IDs_got_gift.Add( r.nID );
			}
			got_gift_map[r.nID] = r;
		}
	}
}
