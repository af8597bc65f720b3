// Stand-in for the game's servers: the alliance's storage (its building on the world map), where
// each member puts resources of its own and takes them back (cts_horde_op_t's op_store_get,
// op_store_in and op_store_out), with the game server's answers (HordeStore, HordeStoreChg).
using System;
using System.Collections.Generic;

public static partial class GameServerWorld
{
	const int k_store_total = 1000000;	//!< what a member may keep of each resource in the storage (nothing in the tables gives it)
	const int k_store_today = 200000;	//!< what a member may put in of each resource a day (nothing in the tables gives it)

	//! The character's resources in the order of the storage's types 1 to 5: metal, oil, silicon, uranium, gold.
	static long[] Resources(GameServerChar ch)
	{
		return new long[] { ch.data.nMetal15, ch.data.nOil16, ch.data.nSilicon17, ch.data.nUranium18, ch.data.nGold14 };
	}

	static void SetResources(GameServerChar ch, long[] have)
	{
		ch.data.nMetal15 = (uint)have[0];
		ch.data.nOil16 = (uint)have[1];
		ch.data.nSilicon17 = (uint)have[2];
		ch.data.nUranium18 = (uint)have[3];
		ch.data.nGold14 = (uint)have[4];
	}

	/// <summary>
	/// The member's part of the alliance's storage (op_store_get: HordeStore), or an amount of one
	/// resource (byJob4, 1-5) put in from the character's own (op_store_in) or taken back out
	/// (op_store_out): HordeStoreChg with what the character now has, keeps and put in today. An
	/// amount over what the character has or keeps, or over the storage's room, answers "resource
	/// limit" (-106), over today's room "today's is max" (-105); an alliance with no storage -1.
	/// </summary>
	static int HordeStorage(GameServerHorde mine, GameServerHorde.Member me, cts_horde_op_t req, List<byte[]> extra)
	{
		if (me == null)
			return -72;
		if (!mine.builds.Exists(b => b.byBuildID1 == (int)TiledSubType_4.eHordField))
			return -1;
		long today = GameServer.Now() / 86400;
		if (me.nStoreDay != today)
		{
			me.nStoreDay = today;
			Array.Clear(me.storedToday, 0, me.storedToday.Length);
		}
		if (req.byOP2 == (byte)cts_horde_op_t.op.op_store_get)
		{
			HordeStore s = new HordeStore();
			s.nTotalMax1 = k_store_total;
			s.nTodayMax2 = k_store_today;
			s.nTotalMetal3 = me.stored[1];
			s.nTotalOil4 = me.stored[2];
			s.nTotalSilicon5 = me.stored[3];
			s.nTotalUranium6 = me.stored[4];
			s.nTotalGold7 = me.stored[5];
			s.nTodayMetal8 = me.storedToday[1];
			s.nTodayOil9 = me.storedToday[2];
			s.nTodaySilicon10 = me.storedToday[3];
			s.nTodayUranium11 = me.storedToday[4];
			s.nTodayGold12 = me.storedToday[5];
			extra.Add(xd_pack.StructToByte(s));
			return 0;
		}
		int type = req.byJob4;
		long n = (long)req.qwObjID3;
		if (type < 1 || type > 5)
			return -1;
		long[] have = Resources(me.ch);
		bool into = req.byOP2 == (byte)cts_horde_op_t.op.op_store_in;
		if (n <= 0 || n > (into ? have[type - 1] : me.stored[type]) || into && me.stored[type] + n > k_store_total)
			return -106;
		if (into && me.storedToday[type] + n > k_store_today)
			return -105;
		int sign = into ? 1 : -1;
		me.stored[type] += sign * (int)n;
		me.storedToday[type] += into ? (int)n : 0;
		have[type - 1] -= sign * n;
		SetResources(me.ch, have);
		HordeStoreChg chg = new HordeStoreChg();
		chg.byType1 = (byte)type;
		chg.nCur2 = (int)have[type - 1];
		chg.nTotal3 = me.stored[type];
		chg.nToday4 = me.storedToday[type];
		extra.Add(xd_pack.StructToByte(chg));
		return 0;
	}
}
