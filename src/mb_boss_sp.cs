using System.Collections.Generic;
using EGameSvrCmd;

/// <summary>
/// The world boss tables, read by mb.init (see mb for the table format).
/// boss: nID, then for each of the six ships: Pos, num, nHP. boss_app: nID, szName, szIconAddr.
/// </summary>
public static class mb_boss_sp
{
	public static Dictionary<int, mb_boss> boss_map = new Dictionary<int, mb_boss>();
	public static Dictionary<int, mb_boss_app> boss_app_map = new Dictionary<int, mb_boss_app>();

	public static void init()
	{
		boss_map.Clear();
		string[][] t = mb.getstr( "boss" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_boss r = new mb_boss();
			int c = 0;
			r.nID = mb.col_int( t, c++, i );
			for ( int k = 0; k < r.sixShip.Length; ++k )
			{
				mb_boss_ship s = new mb_boss_ship();
				s.Pos = mb.col_int( t, c++, i );
				s.num = mb.col_int( t, c++, i );
				s.nHP = mb.col_int( t, c++, i );
				r.sixShip[k] = s;
			}
			boss_map[r.nID] = r;
		}

		boss_app_map.Clear();
		t = mb.getstr( "boss_app" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_boss_app r = new mb_boss_app();
			r.nID = mb.col_int( t, 0, i );
			r.szName = mb.col_str( t, 1, i );
			r.szIconAddr = mb.col_str( t, 2, i );
			boss_app_map[r.nID] = r;
		}
	}
}
