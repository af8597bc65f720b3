// Stand-in for the game's servers: the arena of each world (cts_char_arenaget, cts_char_arenaset,
// cts_char_arenabonus) and what an arena match (cts_combat_start type_pvp_arena, played in
// GameServerCombat.cs) changes: the places, the day's matches and the two reports in the arena's
// mailbox.
using System;
using System.Collections.Generic;

/// <summary>
/// A character's arena defence (six slots and a hero) and its matches of the day.
/// </summary>
public partial class GameServerChar
{
	public Mirror[] arenaDefense = new Mirror[6];
	public int nArenaHero;
	public int nArenaFought;			//!< matches fought on the day nArenaDay
	public uint nArenaDay;				//!< the day (since 1970) of the last match
}

public partial class GameServer
{
	internal Dictionary<int, List<GameServerChar>> m_arenas = new Dictionary<int, List<GameServerChar>>();	//!< world: its arena's characters, the first place first
}

public static partial class GameServerWorld
{
	//! The world's arena, made on first use.
	static List<GameServerChar> Arena(GameServer server, int world)
	{
		List<GameServerChar> arena;
		if (!server.m_arenas.TryGetValue(world, out arena))
		{
			arena = new List<GameServerChar>();
			server.m_arenas[world] = arena;
		}
		return arena;
	}

	//! The matches left today: the VIP row's matches a day less those fought today.
	static int ArenaLeft(GameServerChar ch)
	{
		mb_vip vip;
		int times = mb.vip_map.TryGetValue(ch.data.byVIP12, out vip) ? vip.nEveryDayArenaTimes : 0;
		return Math.Max(0, times - (ch.nArenaDay == GameServer.Now() / 86400 ? ch.nArenaFought : 0));
	}

	//! A character's arena fleets: its defence's slots, none above the ships it has.
	static IEnumerable<KeyValuePair<ushort, int>> ArenaFleets(GameServerChar ch)
	{
		List<KeyValuePair<ushort, int>> fleets = new List<KeyValuePair<ushort, int>>();
		foreach (Mirror m in ch.arenaDefense)
		{
			int have;
			ch.ships.TryGetValue(m.wShipID1, out have);
			fleets.Add(new KeyValuePair<ushort, int>(m.wShipID1, Math.Min(m.wNum2, have)));
		}
		return fleets;
	}

	//! The arena's reports (listed by the client as type_combat_arena).
	static bool IsArenaReport(byte byType)
	{
		return byType == (byte)cts_char_getmaillist_t.type.type_combat_arena || byType == (byte)cts_char_getmaillist_t.type.type_combat_arena_attack
			|| byType == (byte)cts_char_getmaillist_t.type.type_combat_arena_defense;
	}

	static void ApplyArena(GameServer server, GameServerChar ch, string name, object request, byte[] req, int tail, object reply, List<byte[]> extra)
	{
		switch (name)
		{
		case "cts_char_arenaget":
			ArenaGet(server, ch, reply, extra);
			break;
		case "cts_char_arenaset":
			ArenaSet(ch, request, req, tail, reply);
			break;
		case "cts_char_arenabonus":
			// no place has been rewarded yet (byCanGot7 stays 0)
			SetRst(reply, "rst_null");
			break;
		}
	}

	/// <summary>
	/// cts_char_arenaget: the asker joins the world's arena at its last place the first time. The
	/// reply: its place (nID3, also nLastID6), the matches left today, its defence's hero, then
	/// its six defence slots (Mirror), no reward's loot, and the other characters of the arena
	/// (Arena), the first place first.
	/// </summary>
	static void ArenaGet(GameServer server, GameServerChar ch, object reply, List<byte[]> extra)
	{
		List<GameServerChar> arena = Arena(server, ch.nWorldID);
		if (!arena.Contains(ch))
		{
			arena.Add(ch);
		}
		int place = arena.IndexOf(ch) + 1;
		SetField(reply, "nID", place);
		SetField(reply, "nLastID", place);
		SetField(reply, "byResTimes", ArenaLeft(ch));
		SetField(reply, "wResCD", 0);
		SetField(reply, "byCanGot", 0);
		SetField(reply, "byLootSize", 0);
		SetField(reply, "nHeroID", ch.nArenaHero);
		foreach (Mirror m in ch.arenaDefense)
		{
			extra.Add(xd_pack.StructToByte(m));
		}
		int n = 0;
		for (int i = 0; i < arena.Count && n < byte.MaxValue; ++i)
		{
			if (arena[i] == ch)
			{
				continue;
			}
			Arena a = new Arena();
			a.nID1 = i + 1;
			a.qwCharID2 = arena[i].qwCharID;
			a.szCharName4 = xd_gameware.StrToBytes(arena[i].szName);
			a.byLevel5 = arena[i].data.byLevel3;
			extra.Add(xd_pack.StructToByte(a));
			++n;
		}
		SetField(reply, "byNum", n);
	}

	/// <summary>
	/// cts_char_arenaset: the six slots that follow the request (Mirror) and its hero become the
	/// arena defence; rst_null (no ships) when a slot asks for more ships than the character has.
	/// </summary>
	static void ArenaSet(GameServerChar ch, object request, byte[] msg, int tail, object reply)
	{
		if (msg.Length - tail < 6 * xd_gameware.getsize<Mirror>())
		{
			SetRst(reply, "rst_null");
			return;
		}
		Mirror[] slots = xd_pack.ByteToStructArray<Mirror>(msg, tail, 6);
		foreach (Mirror m in slots)
		{
			int have;
			ch.ships.TryGetValue(m.wShipID1, out have);
			if (m.wNum2 > have)
			{
				SetRst(reply, "rst_null");
				return;
			}
		}
		ch.arenaDefense = slots;
		ch.nArenaHero = ((cts_char_arenaset_t)request).nHeroID2;
	}

	//! Why an arena match can't start: the asker or the other not in the arena, or no match left today.
	static string ArenaRefused(GameServer server, GameServerChar ch, cts_combat_start_t req)
	{
		List<GameServerChar> arena = Arena(server, ch.nWorldID);
		if (!arena.Contains(ch))
		{
			return "rst_arena_null";
		}
		if (!arena.Exists(c => c.qwCharID == req.qwObjID3) || req.qwObjID3 == ch.qwCharID)
		{
			return "rst_arena_objnull";
		}
		return ArenaLeft(ch) < 1 ? "rst_arena_times" : null;
	}

	/// <summary>
	/// An arena match played: one of the day's matches is used; a win over a better place takes
	/// that place, the other taking the winner's. Each side gets its report (mail type 8 for the
	/// challenger, 9 for the challenged, each with its own result and its place before and after).
	/// </summary>
	static void ArenaFought(GameServer server, GameServerChar ch, cts_combat_start_t req, GameServerFight f)
	{
		uint today = GameServer.Now() / 86400;
		ch.nArenaFought = ch.nArenaDay == today ? ch.nArenaFought + 1 : 1;
		ch.nArenaDay = today;
		List<GameServerChar> arena = Arena(server, ch.nWorldID);
		GameServerChar other = arena.Find(c => c.qwCharID == req.qwObjID3);
		int mine = arena.IndexOf(ch), theirs = arena.IndexOf(other);
		if (f.byRst == 1 && theirs < mine)
		{
			arena[theirs] = ch;
			arena[mine] = other;
		}
		FileReport(server, ch, 8, f, f.byRst, ch, other, mine + 1, arena.IndexOf(ch) + 1);
		FileReport(server, other, 9, f, (byte)(1 - f.byRst), ch, other, theirs + 1, arena.IndexOf(other) + 1);
	}
}
