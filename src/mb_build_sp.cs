using System.Collections.Generic;

/// <summary>
/// The table "build_core" (ccLevel, nBuildID, nBuildLv): the building, and its level, that the
/// command center needs to reach a level. Read by mb.init (see mb for the table format).
/// </summary>
public static class mb_build_sp
{
	// key ccLevel
	public static Dictionary<int, mb_build_core> build_core_map = new Dictionary<int, mb_build_core>();

	public static void init()
	{
		build_core_map.Clear();
		string[][] t = mb.getstr( "build_core" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_build_core r = new mb_build_core();
			r.ccLevel = mb.col_int( t, 0, i );
			r.nBuildID = mb.col_int( t, 1, i );
			r.nBuildLv = mb.col_int( t, 2, i );
			build_core_map[r.ccLevel] = r;
		}
	}
}
