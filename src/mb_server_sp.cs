using System.Collections.Generic;

namespace TileProtocol
{
	/// <summary>
	/// The layout of the servers (kingdoms) on the world screen. Each server of mb.server_map stands
	/// in tile TileID (from 1) at slot byPos (1-6, the icons of the tile) of it; the table "neighour" (nID, TileID, then
	/// the edge servers x1, up, x2, down) gives each server's neighbours. Read by mb.init, after
	/// mb.server_map.
	/// </summary>
	public static class mb_server_sp
	{
		// key: tile ID
		public static Dictionary<int, TileServerSCard> tile_map = new Dictionary<int, TileServerSCard>();
		// key: server ID
		public static Dictionary<int, NeighourSCard> neighour_map = new Dictionary<int, NeighourSCard>();

		public static void init()
		{
			tile_map.Clear();
			foreach ( mb_server srv in mb.server_map.Values )
			{
				TileServerSCard tile;
				if ( !tile_map.TryGetValue( srv.TileID, out tile ) )
				{
					tile = new TileServerSCard();
					tile.nID = srv.TileID;
					tile_map.Add( srv.TileID, tile );
				}
				tile.bySixPos[srv.byPos] = srv.nID;
			}

			neighour_map.Clear();
			string[][] t = mb.getstr( "neighour" ).strAsset;
			for ( int i = 0, n = mb.rows( t ); i < n; ++i )
			{
				NeighourSCard r = new NeighourSCard();
				r.nID = mb.col_int( t, 0, i );
				r.TileID = mb.col_int( t, 1, i );
				for ( int k = 0; k < r.edge.Length; ++k )
				{
					r.edge[k] = mb.col_int( t, 2 + k, i );
				}
				neighour_map[r.nID] = r;
			}
		}

		/// <summary>
		/// The tile a server stands in; 1 (the first) for a server the table doesn't hold.
		/// </summary>
		public static int GetTileID( int nServerId )
		{
			mb_server srv;
			if ( mb.server_map.TryGetValue( nServerId, out srv ) )
			{
				return srv.TileID;
			}
			return 1;
		}
	}
}
