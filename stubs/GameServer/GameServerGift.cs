// Stand-in for the game's servers: the timed gift of the HUD (cts_char_gotxx, mode timegot), given
// from the game's table of the day's gifts (got_gift, read through mb_fund_sp as the client reads it).
using System.Collections.Generic;

public static partial class GameServerWorld
{
	/// <summary>
	/// cts_char_gotxx, the timed gift: the gift of the row that the character's count of the day
	/// (nGotToday) names, once that row's wait since the last one (nGotLastTick) is over; its
	/// loot is given and follows the reply, and the count goes on to the next row, as the client
	/// counts it (OnlineData.AckGiftTimeRst_gotxx). The other modes are answered as they come.
	/// </summary>
	static void Gotxx(GameServerChar ch, cts_char_gotxx_t req, object reply, List<byte[]> extra)
	{
		if (req.byMode2 != (byte)cts_char_gotxx_t.mode.timegot)
		{
			return;
		}
		mb_got_gift row;
		int now = (int)GameServer.Now();
		if (!mb_fund_sp.got_gift_map.TryGetValue((int)ch.data.nGotToday109, out row) || now < ch.data.nGotLastTick110 + row.nTimeSecs)
		{
			SetRst(reply, "rst_null");
			return;
		}
		GiveLoot(ch, row.szGifts);
		byte[] loot = xd_gameware.StrToBytes(row.szGifts);
		SetField(reply, "bySize", loot.Length);
		extra.Add(loot);
		List<int> ids = mb_fund_sp.IDs_got_gift;
		int next = ids.IndexOf(row.nID) + 1;
		ch.data.nGotToday109 = (uint)(next < ids.Count ? ids[next] : 0);
		ch.data.nGotLastTick110 = (uint)now;
	}
}
