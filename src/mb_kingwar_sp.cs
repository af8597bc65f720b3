using System.Collections.Generic;

/// <summary>
/// The kingdom war tables, read by mb.init (see mb for the table format; cells in the order of the
/// row class's fields, each keyed by nID).
/// </summary>
public static class mb_kingwar_sp
{
	// flag
	public static Dictionary<int, mb_flag> flag_map = new Dictionary<int, mb_flag>();
	// office
	public static Dictionary<int, mb_office> office_map = new Dictionary<int, mb_office>();
	// the flags in table order, as the flag picker lists them
	static List<mb_flag> flag_list = new List<mb_flag>();

	public static void init()
	{
		flag_map.Clear();
		flag_list.Clear();
		string[][] t = mb.getstr( "flag" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_flag r = new mb_flag();
			r.nID = mb.col_int( t, 0, i );
			r.szName = mb.col_str( t, 1, i );
			flag_map[r.nID] = r;
			flag_list.Add( r );
		}

		office_map.Clear();
		t = mb.getstr( "office" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_office r = new mb_office();
			int c = 0;
			r.nID = mb.col_int( t, c++, i );
			r.szName = mb.col_str( t, c++, i );
			r.nResGrowPct = mb.col_int( t, c++, i );
			r.nResProtectPct = mb.col_int( t, c++, i );
			r.nBuildPct = mb.col_int( t, c++, i );
			r.nTechPct = mb.col_int( t, c++, i );
			r.nShipMadePct = mb.col_int( t, c++, i );
			r.nAttackPct = mb.col_int( t, c++, i );
			r.nHealthPct = mb.col_int( t, c++, i );
			r.nMarchPct = mb.col_int( t, c++, i );
			office_map[r.nID] = r;
		}
	}

	/// <summary>
	/// The idx-th flag of the table (from 0); null past the last one.
	/// </summary>
	public static mb_flag GetFlag( int idx )
	{
		if ( idx < 0 || idx >= flag_list.Count )
		{
			return null;
		}
		return flag_list[idx];
	}

	/// <summary>
	/// Shows the flag of a kingdom (server) on the sprite, as the kingdom list knows it; a kingdom
	/// not known or with a flag the table doesn't hold leaves the sprite as it is.
	/// </summary>
	public static void SetKingdomFlag( UISprite flagSprite, int nServerId )
	{
		WorldKingSCard data;
		if ( !WorldData.s_WorldAreaMap.TryGetValue( nServerId, out data ) )
		{
			return;
		}
		mb_flag flag;
		if ( flag_map.TryGetValue( data.byFlag, out flag ) )
		{
			flagSprite.spriteName = flag.szName;
		}
	}
}
