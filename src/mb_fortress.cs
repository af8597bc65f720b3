using System.Collections.Generic;

/// <summary>
/// The alliance building tables, read by mb.init (see mb for the table format; cells in the order
/// of the row class's fields), and the rules of building them.
/// </summary>
public static class mb_fortress
{
	/// <summary>
	/// The building ID of the fortress; the cannon (building 2) gives the buff of its level.
	/// </summary>
	const int k_fortress = 1;
	const int k_cannon = 2;

	// horde_build: key mb.LvAndIDToInt32(nID, nLevel)
	public static Dictionary<int, mb_horde_build> horde_build_map = new Dictionary<int, mb_horde_build>();
	// horde_build_app: key nID
	public static Dictionary<int, mb_horde_build_app> horde_build_app_map = new Dictionary<int, mb_horde_build_app>();
	// horde_build_limit: key mb.PosAndIDToU16(nID, nPos)
	public static Dictionary<int, mb_horde_build_limit> horde_build_limit = new Dictionary<int, mb_horde_build_limit>();
	// the sites in table order, as the building list shows them
	static List<mb_horde_build_limit> horde_build_limit_list = new List<mb_horde_build_limit>();

	public static void init()
	{
		horde_build_map.Clear();
		string[][] t = mb.getstr( "horde_build" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_build r = new mb_horde_build();
			r.nID = mb.col_int( t, 0, i );
			r.nLevel = mb.col_int( t, 1, i );
			r.Power = mb.col_int( t, 2, i );
			r.MemberNum = mb.col_int( t, 3, i );
			r.nBuffID = mb.col_int( t, 4, i );
			horde_build_map[mb.LvAndIDToInt32( r.nID, r.nLevel )] = r;
		}

		horde_build_app_map.Clear();
		t = mb.getstr( "horde_build_app" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_build_app r = new mb_horde_build_app();
			r.nID = mb.col_int( t, 0, i );
			r.name = mb.col_str( t, 1, i );
			r.szIconAddr = mb.col_str( t, 2, i );
			horde_build_app_map[r.nID] = r;
		}

		horde_build_limit.Clear();
		horde_build_limit_list.Clear();
		t = mb.getstr( "horde_build_limit" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_build_limit r = new mb_horde_build_limit();
			r.nID = mb.col_int( t, 0, i );
			r.nPos = mb.col_int( t, 1, i );
			r.nLimitLevel = mb.col_int( t, 2, i );
			horde_build_limit[mb.PosAndIDToU16( r.nID, r.nPos )] = r;
			horde_build_limit_list.Add( r );
		}
	}

	/// <summary>
	/// The idx-th site of the table (from 0); null past the last one.
	/// </summary>
	public static mb_horde_build_limit GetBuildPosLimit( int idx )
	{
		if ( idx < 0 || idx >= horde_build_limit_list.Count )
		{
			return null;
		}
		return horde_build_limit_list[idx];
	}

	/// <summary>
	/// Whether the alliance may build the fortress nID up to nLevel: 0 yes; -2 no such level (the
	/// highest is reached); -1 the alliance has fewer members (MemberNum) or less power (Power)
	/// than that level asks.
	/// </summary>
	public static int CheckCanBuildFortress( int nID, int nLevel )
	{
		mb_horde_build row;
		if ( !horde_build_map.TryGetValue( mb.LvAndIDToInt32( nID, nLevel ), out row ) )
		{
			return -2;
		}
		if ( HordeAnnounce.byNum < row.MemberNum || HordeAnnounce.nPower < row.Power )
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Whether the alliance may build the building nID (not the fortress) up to nLevel: 0 yes; -2
	/// no such level (the highest is reached); -1 no fortress of the alliance has the level that
	/// one asks (nLevel of the row).
	/// </summary>
	public static int CheckCanBuildOther( int nID, int nLevel )
	{
		mb_horde_build row;
		if ( !horde_build_map.TryGetValue( mb.LvAndIDToInt32( nID, nLevel ), out row ) )
		{
			return -2;
		}
		if ( FortressData.GetMaxFortressLevel() < row.nLevel )
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// The buff the alliance cannon of that level gives in a fight; 0 for a level the table
	/// doesn't hold.
	/// </summary>
	public static int GetCannonBuff( int nCannonLevel )
	{
		mb_horde_build row;
		if ( !horde_build_map.TryGetValue( mb.LvAndIDToInt32( k_cannon, nCannonLevel ), out row ) )
		{
			return 0;
		}
		return row.nBuffID;
	}
}
