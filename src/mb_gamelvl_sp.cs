using System.Collections.Generic;

/// <summary>
/// The story tables, read by mb.init (see mb for the table format; cells in the order of the row
/// class's fields).
/// </summary>
public static class mb_gamelvl_sp
{
	// gamelvl: key nID
	public static Dictionary<int, mb_gamelvl> gamelvl_map = new Dictionary<int, mb_gamelvl>();
	// gamelvl_index: key nID (the chapter)
	public static Dictionary<int, mb_gamelvl_index> gamelvl_index_map = new Dictionary<int, mb_gamelvl_index>();
	// gamelvl_buff: key mb.PosAndIDToU16(nID, nStars)
	public static Dictionary<int, mb_gamelvl_buff> gamelvl_buff_map = new Dictionary<int, mb_gamelvl_buff>();

	public static void init()
	{
		gamelvl_map.Clear();
		string[][] t = mb.getstr( "gamelvl" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_gamelvl r = new mb_gamelvl();
			r.nID = mb.col_int( t, 0, i );
			r.nChaperID = mb.col_int( t, 1, i );
			r.szDesc = mb.col_str( t, 2, i );
			r.szIconAddr = mb.col_str( t, 3, i );
			r.fleets = mb.col_ints( t, 4, i );
			gamelvl_map[r.nID] = r;
		}

		gamelvl_index_map.Clear();
		t = mb.getstr( "gamelvl_index" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_gamelvl_index r = new mb_gamelvl_index();
			r.nID = mb.col_int( t, 0, i );
			r.szName = mb.col_str( t, 1, i );
			r.szIconAddr = mb.col_str( t, 2, i );
			r.list = mb.col_ints( t, 3, i );
			gamelvl_index_map[r.nID] = r;
		}

		gamelvl_buff_map.Clear();
		t = mb.getstr( "gamelvl_buff" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_gamelvl_buff r = new mb_gamelvl_buff();
			r.nID = mb.col_int( t, 0, i );
			r.nStars = mb.col_int( t, 1, i );
			r.szName = mb.col_str( t, 2, i );
			r.szDesc = mb.col_str( t, 3, i );
			r.szDesc1 = mb.col_str( t, 4, i );
			r.szIconAddr = mb.col_str( t, 5, i );
			r.nBuff_val = mb.col_int( t, 6, i );
			gamelvl_buff_map[mb.PosAndIDToU16( r.nID, r.nStars )] = r;
		}
	}
}
