// Stand-in for the game's servers: the growth fund, the level gifts and the daily recharge gifts
// (cts_char_fund), their steps from the game's tables (read through mb_fund_sp as the client reads them).
using System.Collections.Generic;

/// <summary>
/// What a character keeps of its funds: the gems it paid for the growth fund, and the steps it
/// claimed of each list.
/// </summary>
public partial class GameServerChar
{
	public int nFundPaid;		//!< the gems paid for the growth fund, 0 until it is bought
	public Dictionary<int, SortedSet<int>> fundGot = new Dictionary<int, SortedSet<int>>();	//!< by the list's op (0 fund, 10 level gifts, 20 recharge): the step IDs claimed
}

public static partial class GameServerWorld
{
	//! The growth fund's price in gems: no table gives one, so a plain figure.
	public const int k_fund_price = 2000;

	/// <summary>
	/// cts_char_fund. A list (ops 0, 10, 20) gives the steps claimed of it, and nGem the gems paid
	/// for the growth fund (0 until bought, as FundSData reads it). Op 1 buys the growth fund at
	/// k_fund_price. A claim (ops 2, 11, 21) gives a step once: a growth fund step (once bought) its
	/// gems when the command center has its level, a level gift its gifts at the character's level,
	/// a recharge gift its gifts when today's recharge reaches its ID; as M3FundItem enables them.
	/// </summary>
	static void Fund(GameServerChar ch, cts_char_fund_t req, object reply, List<byte[]> extra)
	{
		SortedSet<int> got;
		if (!ch.fundGot.TryGetValue(req.byOP2 / 10 * 10, out got))
		{
			got = ch.fundGot[req.byOP2 / 10 * 10] = new SortedSet<int>();
		}
		SetField(reply, "nGem", ch.nFundPaid);
		bool reached = false;
		string gifts = null;
		mb_fund fund;
		mb_level_gift level;
		mb_recharge recharge;
		switch (req.byOP2)
		{
		case (byte)cts_char_fund_t.op.op_fund_desc:
		case (byte)cts_char_fund_t.op.op_level_desc:
		case (byte)cts_char_fund_t.op.op_recharge_desc:
			// the three lists' records are alike: one step ID
			SetField(reply, "byNum", got.Count);
			foreach (int id in got)
			{
				extra.Add(xd_pack.StructToByte(new fund { nID1 = id }));
			}
			return;
		case (byte)cts_char_fund_t.op.op_fund_start:
			if (ch.nFundPaid > 0)
			{
				SetRst(reply, "rst_set");
			}
			else if (ch.data.nGem13 < k_fund_price)
			{
				SetRst(reply, "rst_gem");
			}
			else
			{
				ch.data.nGem13 -= k_fund_price;
				ch.nFundPaid = k_fund_price;
				SetField(reply, "nGem", k_fund_price);
			}
			return;
		case (byte)cts_char_fund_t.op.op_fund_get:
			if (ch.nFundPaid == 0 || !mb_fund_sp.fund_map.TryGetValue(req.nID3, out fund))
			{
				SetRst(reply, "rst_null");
				return;
			}
			int cc = ch.builds.FindIndex(b => b.byBuildID1 == (int)BUILD_ID.eCommandCenter && b.byPos2 == 1);
			reached = cc >= 0 && fund.nGrade <= ch.builds[cc].byLevel3;
			gifts = string.Format("{0}*{1}*0", gloot.loot_gem, fund.nGems);
			break;
		case (byte)cts_char_fund_t.op.op_level_get:
			if (mb_fund_sp.level_gift_map.TryGetValue(req.nID3, out level))
			{
				reached = level.nGrade <= ch.data.byLevel3;
				gifts = level.szGifts;
			}
			break;
		case (byte)cts_char_fund_t.op.op_recharge_get:
			if (mb_fund_sp.recharge_map.TryGetValue(req.nID3, out recharge))
			{
				reached = recharge.nID <= ch.data.nDailyRecharge108;
				gifts = recharge.szGifts;
			}
			break;
		}
		if (gifts == null)
		{
			SetRst(reply, "rst_null");
		}
		else if (got.Contains(req.nID3))
		{
			SetRst(reply, "rst_get");
		}
		else if (!reached)
		{
			SetRst(reply, "rst_level");
		}
		else
		{
			got.Add(req.nID3);
			GiveLoot(ch, gifts);
		}
	}
}
