using System.Collections.Generic;

/// <summary>
/// The deck table "deck" (nLevel, deckVal), read by mb.init (see mb for the table format).
/// </summary>
public static class mb_deck_sp
{
	// key nLevel
	public static Dictionary<int, mb_deck> deck_map = new Dictionary<int, mb_deck>();

	public static void init()
	{
		deck_map.Clear();
		string[][] t = mb.getstr( "deck" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_deck r = new mb_deck();
			r.nLevel = mb.col_int( t, 0, i );
			r.deckVal = mb.col_int( t, 1, i );
			deck_map[r.nLevel] = r;
		}
	}
}
