// Stand-in for the game's servers: a visit to another world (the in-game world list's "go to world N", which the
// client makes as a guest, cts_gps_gotoworld_t.mode_guest): the link is the player's own character's, and what it
// asks about the world in view is that world's.
using System.Collections.Generic;

public static partial class GameServerWorld
{
	/// <summary>
	/// A request of a link that visits another world: the map's tiles (its search goes to them too) and the kingdom's
	/// offices are the visited world's; false for the others, answered for the character as at home.
	/// </summary>
	static bool Visit(GameServer server, int world, string name, object request, object reply, List<byte[]> extra)
	{
		switch (name)
		{
		case "cts_map_getdesc":
			MapDesc(server, world, (cts_map_getdesc_t)request, reply, extra);
			return true;
		case "cts_char_getoffice":
			GetOffice(server, world, reply, extra);
			return true;
		}
		return false;
	}
}
