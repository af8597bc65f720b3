// Stand-in for the game's servers: the lists a character asks for that are made from the characters
// the stand-in keeps and the game's tables (read as the client reads them, through mb): the
// activities, the rankings, a character's card, the saved formations, and whispers.
using System;
using System.Collections.Generic;

/// <summary>
/// A character's three saved formations: six ship slots and a hero each.
/// </summary>
public partial class GameServerChar
{
	public const int k_forms = 3;
	public const int k_formslots = 6;
	public int[] formHeroes = new int[k_forms];
	public format[] forms = new format[k_forms * k_formslots];		//!< formation i's slots at i * k_formslots
}

public static partial class GameServerWorld
{
	static readonly object s_tablelock = new object();

	/// <summary>
	/// The game's tables, read once as the client reads them, where this process has not read them yet (the
	/// console program; in a test the client in the same process has read them already).
	/// </summary>
	public static void Tables()
	{
		lock (s_tablelock)
		{
			if (mb.ship_map.Count == 0)
			{
				mb.init();
			}
		}
	}

	/// <summary>
	/// After a full load, what the client keeps without asking for it: its tasks of each kind, the
	/// tasks it has finished, the activities and its heroes, each answered as if asked; then the
	/// sign-in activity's opening is pushed, on which the client asks for the sign-in's state.
	/// </summary>
	static void SendAfterLoad(GameServer server, GameServerSession session)
	{
		List<object> asks = new List<object>();
		foreach (cts_task_recv_t.type type in Enum.GetValues(typeof(cts_task_recv_t.type)))
		{
			cts_task_recv_t r = new cts_task_recv_t();
			r.byCmd1 = (byte)cts.cts_task_recv;
			r.byType2 = (byte)type;
			r.byNum3 = 5;	// as the client asks (MissionData.ReqGetDailies)
			asks.Add(r);
		}
		cts_task_done_t done = new cts_task_done_t();
		done.byCmd1 = (byte)cts.cts_task_done;
		done.byMode2 = 1;
		asks.Add(done);
		cts_char_actget_t act = new cts_char_actget_t();
		act.byCmd1 = (byte)cts.cts_char_actget;
		asks.Add(act);
		cts_char_heroget_t heroes = new cts_char_heroget_t();
		heroes.byCmd1 = (byte)cts.cts_char_heroget;
		asks.Add(heroes);
		foreach (object a in asks)
		{
			Answer(server, session, Pack(a.GetType(), a));
		}
		if (mb.activity_map.ContainsKey(M3CC_ACTId.k_goto_signin))
		{
			byte[] signin;
			lock (server.m_lock)
			{
				signin = ActPush(server, session.Char, M3CC_ACTId.k_goto_signin);
			}
			session.Send(signin);
		}
	}

	/// <summary>
	/// cts_char_actget: one Act a row of the activity table, in its order: open, or held back
	/// (ActivityItem.k_status_req) while the character's level is under the row's.
	/// </summary>
	static void ActList(GameServer server, GameServerChar ch, object reply, List<byte[]> extra)
	{
		List<int> ids = new List<int>(mb.activity_map.Keys);
		ids.Sort();
		foreach (int id in ids)
		{
			extra.Add(xd_pack.StructToByte(ActOf(server, ch, id)));
		}
		SetField(reply, "byNum", extra.Count);
	}

	//! A row of the activity table as the character has it, at its place in the table's order.
	static Act ActOf(GameServer server, GameServerChar ch, int id)
	{
		List<int> ids = new List<int>(mb.activity_map.Keys);
		ids.Sort();
		mb_activity row = mb.activity_map[id];
		Act a = new Act();
		a.byID1 = (byte)id;
		a.byStatus2 = KingWarStatus(server, ch, id, (byte)(ch.data.byLevel3 >= row.byLevel ? ActivityItem.k_status_open : ActivityItem.k_status_req));
		a.byData3 = (byte)row.byData;
		a.nSort5 = ids.IndexOf(id);
		return a;
	}

	//! The activity push (stc_char_actpush_rst) of a row of the activity table as the character has it.
	static byte[] ActPush(GameServer server, GameServerChar ch, int id)
	{
		stc_char_actpush_rst_t push = new stc_char_actpush_rst_t();
		push.byCmd1 = (byte)stc.stc_char_actpush_rst;
		push.byNum2 = 1;
		return GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(push), xd_pack.StructToByte(ActOf(server, ch, id)) });
	}

	//! A character's power: each of its ships at the power the table gives that ship at the character's level.
	static int Power(GameServerChar c)
	{
		int power = 0;
		foreach (KeyValuePair<ushort, int> s in c.ships)
		{
			power += ShipPower(c, s.Key) * s.Value;
		}
		return power;
	}

	//! One ship's power at the character's level, as the power table gives it (0 where it gives none).
	static int ShipPower(GameServerChar c, ushort wShipID)
	{
		mb_power p;
		return mb.power_map.TryGetValue(mb.LvAndIDToInt32(c.data.byLevel3, wShipID), out p) ? p.nPower : 0;
	}

	//! What a ranking shows: power (also the arena's, which its list heads), the last campaign stage, PvP wins.
	static long LadValue(GameServerChar c, int byType)
	{
		switch (byType)
		{
		case (int)cts_char_getlad_t.type.type_gamelvl: return c.data.nGameLvl62;
		case (int)cts_char_getlad_t.type.type_pvp: return c.data.nPVPTimes78;
		}
		return Power(c);
	}

	/// <summary>
	/// cts_char_getlad: the characters of the asker's world, highest first (the older one first on
	/// a tie), or the arena's by their places; the page asked for as Lad rows, the asker's own rank
	/// and value in the reply.
	/// </summary>
	static void LadList(GameServer server, GameServerChar ch, cts_char_getlad_t req, object reply, List<byte[]> extra)
	{
		List<GameServerChar> all = server.m_chars.FindAll(c => c.nWorldID == ch.nWorldID);
		if (req.byType2 == (byte)cts_char_getlad_t.type.type_arena)
		{
			all = new List<GameServerChar>(Arena(server, ch.nWorldID));
		}
		else
		{
			all.Sort((a, b) =>
			{
				int by = LadValue(b, req.byType2).CompareTo(LadValue(a, req.byType2));
				return by != 0 ? by : a.qwCharID.CompareTo(b.qwCharID);
			});
		}
		int per = Math.Max(1, (int)req.byPageNum3);
		int first = req.byPageIdx4 * per;
		int n = Math.Max(0, Math.Min(per, all.Count - first));
		SetField(reply, "nLad", all.IndexOf(ch) + 1);
		SetField(reply, "nVal", LadValue(ch, req.byType2));
		SetField(reply, "nMaxPageNum", (all.Count + per - 1) / per);
		SetField(reply, "byNum", n);
		for (int i = first; i < first + n; ++i)
		{
			Lad row = new Lad();
			row.byLad1 = (byte)(i + 1);
			row.szName3 = xd_gameware.StrToBytes(all[i].szName);
			row.byLevel4 = all[i].data.byLevel3;
			row.nVal5 = (uint)LadValue(all[i], req.byType2);
			extra.Add(xd_pack.StructToByte(row));
		}
	}

	/// <summary>
	/// cts_map_chardesc: the CharDesc of the character of that name in the asker's world; any rst
	/// but 0 (nothing after it) when there is none.
	/// </summary>
	static void CharCard(GameServer server, GameServerChar ch, cts_map_chardesc_t req, object reply, List<byte[]> extra)
	{
		string name = xd_gameware.BytesToStr(req.szCharName3);
		GameServerChar c = server.m_chars.Find(x => x.nWorldID == ch.nWorldID && x.szName == name);
		if (c == null)
		{
			SetField(reply, "byRst", -1);
			return;
		}
		CharDesc d = new CharDesc();
		d.szCharName2 = xd_gameware.StrToBytes(c.szName);
		d.byIcon3 = c.data.byIcon80;
		d.byLevel4 = c.data.byLevel3;
		d.byRank5 = c.data.byRank8;
		d.nPower6 = Power(c);
		d.szHordeName8 = xd_gameware.StrToBytes(c.data.qwHordeID91 != 0 ? c.szHordeName : string.Empty);
		d.szHordeNick10 = new byte[0];
		extra.Add(xd_pack.StructToByte(d));
	}

	/// <summary>
	/// cts_char_setformat: formation byID2 (1 to 3) becomes the hero and the six ship slots that
	/// follow the request.
	/// </summary>
	static void SetFormat(GameServerChar ch, cts_char_setformat_t req, byte[] msg, int tail, object reply)
	{
		int size = xd_gameware.getsize<format>();
		if (req.byID2 < 1 || req.byID2 > GameServerChar.k_forms || msg.Length - tail < size * GameServerChar.k_formslots)
		{
			SetField(reply, "byRst", -1);
			return;
		}
		int form = req.byID2 - 1;
		ch.formHeroes[form] = req.nHeroID3;
		format[] slots = xd_pack.ByteToStructArray<format>(msg, tail, GameServerChar.k_formslots);
		Array.Copy(slots, 0, ch.forms, form * GameServerChar.k_formslots, GameServerChar.k_formslots);
	}

	/// <summary>
	/// cts_char_getformat: the three formations' heroes in the reply, then their 3x6 slots.
	/// </summary>
	static void GetFormat(GameServerChar ch, object reply, List<byte[]> extra)
	{
		SetField(reply, "n1Hero", ch.formHeroes[0]);
		SetField(reply, "n2Hero", ch.formHeroes[1]);
		SetField(reply, "n3Hero", ch.formHeroes[2]);
		foreach (format f in ch.forms)
		{
			extra.Add(xd_pack.StructToByte(f));
		}
	}

	/// <summary>
	/// A whisper (cts_map_chat_t.type_whisper): the one whispered to gets it under rst 3 (received,
	/// the speaker's name on the line), the speaker under rst 1 (sent, the addressee's name on it),
	/// or rst 2 (sent, the addressee offline) when no link of the world has that character.
	/// </summary>
	static void Whisper(GameServer server, GameServerSession session, GameServerChar ch, Chat line, byte[] text, string to)
	{
		GameServerSession hearer;
		lock (server.m_lock)
		{
			hearer = server.m_sessions.Find(s => s != session && s.WorldID == ch.nWorldID && s.Char != null && s.Char.szName == to);
		}
		line.qwChannel1 = unchecked((ulong)-1L);
		if (hearer != null)
		{
			hearer.Send(ChatReply(RequestAckResults.Over_Limit, line, text));
		}
		line.szName4 = xd_gameware.StrToBytes(to);
		session.Send(ChatReply(hearer != null ? RequestAckResults.NotInTeam : RequestAckResults.NotOnline, line, text));
	}

	//! stc_map_chat_t under that rst with one Chat and its text.
	internal static byte[] ChatReply(RequestAckResults rst, Chat line, byte[] text)
	{
		stc_map_chat_t r = new stc_map_chat_t();
		r.byCmd1 = (byte)stc.stc_map_chat;
		r.byRst2 = (sbyte)rst;
		r.wNum3 = 1;
		return GameServerSession.Concat(new List<byte[]> {
			new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(r), xd_pack.StructToByte(line), text });
	}
}
