// Stand-in for the game's servers: the alliances of a world as the game server keeps them (members,
// applications, help requests, gifts, buildings), with the game server's answers to the alliance
// commands (cts_horde_*, cts_char_hordebuild, the alliance shop's purchases; the storage's in
// GameServerStorage.cs) and its notices
// (stc_horde_data_rst_t) to the members.
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// One alliance: its name, nick and flag, whether anyone may join at once (byOpen), its members with
/// their posts, the characters waiting on their application, the members' help requests, the gifts
/// each member holds and keeps in its storage, and its buildings. Tests may read and set all of it.
/// </summary>
public class GameServerHorde
{
	//! A member and what the alliance keeps of it.
	public class Member
	{
		public GameServerChar ch;
		public byte byJob;										//!< M3HordeJob.k_post_*
		public int nPoint;										//!< contribution
		public int nLastSeen;									//!< last time it asked something of the alliance
		public SortedDictionary<int, int> gifts = new SortedDictionary<int, int>();	//!< gift ID: count held
		public int[] stored = new int[6];						//!< by resource type 1-5: what it keeps in the alliance's storage
		public int[] storedToday = new int[6];					//!< by resource type: what it put in on nStoreDay
		public long nStoreDay;									//!< the day (days since 1970) that storedToday counts
	}

	//! A member's call for help with one of its timers, and the members who helped.
	public class Help
	{
		public ulong qwTEID;
		public GameServerChar owner;
		public byte byType;										//!< ghordehelp.k_hordehelp_*
		public HashSet<ulong> helpers = new HashSet<ulong>();
	}

	public ulong qwHordeID;
	public int nWorldID;
	public string szName;
	public string szNick;
	public byte byIconColor;
	public byte byIconShape;
	public byte byIconPat;
	public byte byOpen;
	public byte byLevel = 1;
	public string szAnnounce = string.Empty;
	public string szIntro = string.Empty;
	public List<Member> members = new List<Member>();
	public List<GameServerChar> applies = new List<GameServerChar>();
	public List<Help> helps = new List<Help>();
	public List<HordeBuild> builds = new List<HordeBuild>();

	public Member Find(GameServerChar ch)
	{
		return members.Find(m => m.ch == ch);
	}

	public Member Leader
	{
		get { return members.Find(m => m.byJob == M3HordeJob.k_post_leader); }
	}
}

public partial class GameServer
{
	internal List<GameServerHorde> m_hordes = new List<GameServerHorde>();

	/// <summary>
	/// The alliance of that ID; null when there is none.
	/// </summary>
	public GameServerHorde FindHorde(ulong qwHordeID)
	{
		lock (m_lock)
		{
			return qwHordeID == 0 ? null : m_hordes.Find(h => h.qwHordeID == qwHordeID);
		}
	}
}

public static partial class GameServerWorld
{
	const int k_applies_max = 5;	//!< applications a character may have waiting, as M3HordeSmp counts them
	const int k_help_seconds = 60;	//!< what a member's help takes off a timer (nothing in the tables gives it)
	const int k_build_value = 10000;	//!< a building's full value, whole when built (nothing in the tables gives it)

	//! The alliances' and the kingdom's commands (from Apply).
	static void ApplyAlliances(GameServer server, GameServerChar ch, string name, object request, byte[] req, int tail, object reply, List<byte[]> extra)
	{
		switch (name)
		{
		case "cts_horde_create":
			HordeCreate(server, ch, (cts_horde_create_t)request, reply);
			break;
		case "cts_horde_getlist":
			HordeGetList(server, ch, (cts_horde_getlist_t)request, reply, extra);
			break;
		case "cts_horde_get":
			HordeGet(server, ch, (cts_horde_get_t)request, reply, extra);
			break;
		case "cts_horde_setword":
			HordeSetWord(server, ch, (cts_horde_setword_t)request, req, tail, reply);
			break;
		case "cts_horde_op":
			HordeOp(server, ch, (cts_horde_op_t)request, reply, extra);
			break;
		case "cts_char_hordebuild":
			HordeBuildUp(server, ch, (cts_char_hordebuild_t)request, reply);
			break;
		case "cts_char_getoffice":
			GetOffice(server, ch.nWorldID, reply, extra);
			break;
		case "cts_char_setoffice":
			SetOffice(server, ch, (cts_char_setoffice_t)request, reply);
			break;
		case "cts_char_getkinggift":
			GetKingGift(server, ch, reply);
			break;
		case "cts_char_setkinggift":
			SetKingGift(server, ch, (cts_char_setkinggift_t)request, reply);
			break;
		case "cts_char_getkingwarlog":
			GetKingWarLog(server, ch, (cts_char_getkingwarlog_t)request, reply, extra);
			break;
		}
	}

	//---------------------------------------------------
	// the alliance's records
	static int Power(GameServerHorde h)
	{
		int power = 0;
		foreach (GameServerHorde.Member m in h.members)
		{
			power += Power(m.ch);
		}
		return power;
	}

	//! The members an alliance of its level takes (alliance table); the members it has when the table has no such level.
	static int MembersMax(GameServerHorde h)
	{
		mb_horde row;
		return mb_horde_sp.horde_map.TryGetValue(h.byLevel, out row) ? row.memberNum : h.members.Count;
	}

	static byte[] Text(string s)
	{
		return Encoding.UTF8.GetBytes(s ?? string.Empty);
	}

	//! The alliance (Horde) as the asker sees it, then its announce and intro.
	static void HordeRecord(GameServerHorde h, GameServerChar asker, List<byte[]> extra)
	{
		GameServerHorde.Member me = h.Find(asker);
		GameServerHorde.Member leader = h.Leader;
		byte[] announce = Text(h.szAnnounce);
		byte[] intro = Text(h.szIntro);
		Horde o = new Horde();
		o.qwHordeID1 = h.qwHordeID;
		o.byLevel2 = h.byLevel;
		o.szHordeName4 = xd_gameware.StrToBytes(h.szName);
		o.szLeaderName6 = xd_gameware.StrToBytes(leader == null ? string.Empty : leader.ch.szName);
		o.byNum7 = (byte)h.members.Count;
		o.nPower8 = Power(h);
		o.nPoint9 = me == null ? 0 : me.nPoint;
		o.byInSize10 = (byte)announce.Length;
		o.byOutSize11 = (byte)intro.Length;
		o.byJob12 = me == null ? (byte)0 : me.byJob;
		o.szHordeNick14 = xd_gameware.StrToBytes(h.szNick);
		o.byIconColor15 = h.byIconColor;
		o.byIconShape16 = h.byIconShape;
		o.byIconPat17 = h.byIconPat;
		o.byOpen21 = h.byOpen;
		o.nLeaderLastLoginTime22 = leader == null ? 0 : leader.nLastSeen;
		extra.Add(xd_pack.StructToByte(o));
		extra.Add(announce);
		extra.Add(intro);
	}

	static HordeMan ManRecord(GameServerHorde.Member m)
	{
		HordeMan o = new HordeMan();
		o.qwCharID1 = m.ch.qwCharID;
		o.szCharName3 = xd_gameware.StrToBytes(m.ch.szName);
		o.byLevel4 = m.ch.data.byLevel3;
		o.byJob5 = m.byJob;
		o.nPower6 = Power(m.ch);
		o.nPoint7 = m.nPoint;
		o.nLastLoginTime8 = m.nLastSeen;
		return o;
	}

	//! An application, as the alliance's officers see it (the applicant) or as the applicant sees it (the alliance).
	static HordeReq ReqRecord(GameServerChar ch)
	{
		HordeReq o = new HordeReq();
		o.qwID1 = ch.qwCharID;
		o.szName3 = xd_gameware.StrToBytes(ch.szName);
		o.byType4 = ch.data.byLevel3;
		o.nPower5 = Power(ch);
		return o;
	}

	static HordeReq ReqRecord(GameServerHorde h)
	{
		HordeReq o = new HordeReq();
		o.qwID1 = h.qwHordeID;
		o.szName3 = xd_gameware.StrToBytes(h.szName);
		o.byType4 = 1;
		o.nPower5 = Power(h);
		o.szNick7 = xd_gameware.StrToBytes(h.szNick);
		o.byIconColor8 = h.byIconColor;
		o.byIconShape9 = h.byIconShape;
		o.byIconPat10 = h.byIconPat;
		return o;
	}

	//! The owner's timer that a help request is for; null once it has ended.
	static GameServerTimer HelpTimer(GameServerHorde.Help help)
	{
		return help.owner.timers.Find(t => t.qwTEID == help.qwTEID);
	}

	//! A help request as the members see it: its timer's seconds left, and the building or research with its level.
	static HordeHelp HelpRecord(GameServerHorde.Help help)
	{
		HordeHelp o = new HordeHelp();
		o.qwID1 = help.qwTEID;
		o.byType2 = help.byType;
		o.szCharName7 = xd_gameware.StrToBytes(help.owner.szName);
		GameServerTimer t = HelpTimer(help);
		if (t != null)
		{
			o.nTime3 = Math.Max(0, (int)t.nEnd - (int)GameServer.Now());
		}
		if (t != null && t.request is cts_char_addbuild_t)
		{
			o.nID4 = ((cts_char_addbuild_t)t.request).byBuildID2;
			o.nData5 = ((cts_char_addbuild_t)t.request).byLevel4;
		}
		else if (t != null && t.request is cts_char_addtech_t)
		{
			o.nID4 = ((cts_char_addtech_t)t.request).nTechID2;
			o.nData5 = ((cts_char_addtech_t)t.request).byLevel3;
		}
		return o;
	}

	//! The alliance notice of that kind, with its record, to the character's links.
	static void HordeNotice(GameServer server, GameServerChar to, horde_change_type kind, params byte[][] body)
	{
		stc_horde_data_rst_t n = new stc_horde_data_rst_t();
		n.byCmd1 = (byte)stc.stc_horde_data_rst;
		n.byRst2 = (sbyte)kind;
		List<byte[]> parts = new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(n) };
		parts.AddRange(body);
		byte[] msg = GameServerSession.Concat(parts);
		foreach (GameServerSession s in server.m_sessions)
		{
			if (s.Char == to)
			{
				s.Send(msg);
			}
		}
	}

	//! The notice to every member but one.
	static void HordeNotice(GameServer server, GameServerHorde h, GameServerChar but, horde_change_type kind, params byte[][] body)
	{
		foreach (GameServerHorde.Member m in h.members)
		{
			if (m.ch != but)
			{
				HordeNotice(server, m.ch, kind, body);
			}
		}
	}

	static GameServerHorde HordeOf(GameServer server, GameServerChar ch)
	{
		return ch.data.qwHordeID91 == 0 ? null : server.m_hordes.Find(h => h.qwHordeID == ch.data.qwHordeID91);
	}

	//! Whether the member may manage the alliance's members and buildings (the leader and the officers).
	static bool Manages(GameServerHorde.Member m)
	{
		return m != null && (m.byJob == M3HordeJob.k_post_leader || m.byJob == M3HordeJob.k_post_officer);
	}

	//---------------------------------------------------
	// the commands

	/// <summary>
	/// A new alliance with the asker as its leader: the name and nick unused in the world, the
	/// name not empty, the asker in none; the gold that the common definition
	/// ALLIANCE_GONGXIANDU_CREATE names, when it names one, is paid.
	/// </summary>
	internal static void HordeCreate(GameServer server, GameServerChar ch, cts_horde_create_t req, object reply)
	{
		string name = xd_gameware.BytesToStr(req.szHordeName3);
		string nick = xd_gameware.BytesToStr(req.szHordeNick5);
		uint gold = (uint)xd_gameware.GetCmndef(_CMNDEF_ID_.ALLIANCE_GONGXIANDU_CREATE, 0f);
		List<GameServerHorde> world = server.m_hordes.FindAll(x => x.nWorldID == ch.nWorldID);
		if (ch.data.qwHordeID91 != 0)
		{
			SetRst(reply, "rst_horde");
		}
		else if (name.Length == 0)
		{
			SetRst(reply, "rst_namelen");
		}
		else if (world.Exists(x => x.szName == name))
		{
			SetRst(reply, "rst_name");
		}
		else if (nick.Length > 0 && world.Exists(x => x.szNick == nick))
		{
			SetRst(reply, "rst_nick");
		}
		else if (ch.data.nGold14 < gold)
		{
			SetRst(reply, "rst_gold");
		}
		else
		{
			ch.data.nGold14 -= gold;
			GameServerHorde h = new GameServerHorde();
			h.qwHordeID = server.NewID();
			h.nWorldID = ch.nWorldID;
			h.szName = name;
			h.szNick = nick;
			h.byIconColor = req.byIconColor6;
			h.byIconShape = req.byIconShape7;
			h.byIconPat = req.byIconPat8;
			h.byOpen = req.byOpen9;
			server.m_hordes.Add(h);
			Join(server, h, ch, M3HordeJob.k_post_leader);
			SetField(reply, "qwHordeID", h.qwHordeID);
		}
	}

	//! The character joins the alliance (its applications elsewhere go); the other members hear of it.
	static void Join(GameServer server, GameServerHorde h, GameServerChar ch, int byJob)
	{
		foreach (GameServerHorde other in server.m_hordes)
		{
			other.applies.Remove(ch);
		}
		GameServerHorde.Member m = new GameServerHorde.Member();
		m.ch = ch;
		m.byJob = (byte)byJob;
		m.nLastSeen = (int)GameServer.Now();
		h.members.Add(m);
		ch.data.qwHordeID91 = h.qwHordeID;
		ch.data.byHordeLevel92 = h.byLevel;
		ch.szHordeName = h.szName;
		HordeNotice(server, h, ch, horde_change_type.REQ_MAN_IN, xd_pack.StructToByte(ManRecord(m)));
	}

	//! The member leaves the alliance (its help requests go with it); the others hear of it by that notice.
	static void Leave(GameServer server, GameServerHorde h, GameServerHorde.Member m, horde_change_type kind)
	{
		int at = h.members.IndexOf(m);
		h.members.Remove(m);
		h.helps.RemoveAll(x => x.owner == m.ch);
		m.ch.data.qwHordeID91 = 0;
		m.ch.data.byHordeLevel92 = 0;
		m.ch.data.qwHordeHelpID106 = 0;
		m.ch.szHordeName = string.Empty;
		HordeNotice(server, h, null, kind, BitConverter.GetBytes(m.ch.qwCharID), BitConverter.GetBytes(at));
	}

	/// <summary>
	/// The alliances of the world whose name or nick holds the keyword, a page of them.
	/// </summary>
	static void HordeGetList(GameServer server, GameServerChar ch, cts_horde_getlist_t req, object reply, List<byte[]> extra)
	{
		string key = xd_gameware.BytesToStr(req.szKeyword5);
		List<GameServerHorde> found = server.m_hordes.FindAll(h => h.nWorldID == ch.nWorldID
			&& (key.Length == 0 || h.szName.Contains(key) || h.szNick.Contains(key)));
		Page(found.ConvertAll(h => new HordeList
		{
			qwHordeID1 = h.qwHordeID,
			szHordeName3 = xd_gameware.StrToBytes(h.szName),
			byNum4 = (byte)h.members.Count,
			nPower5 = Power(h),
			szHordeNick7 = xd_gameware.StrToBytes(h.szNick),
			byIconColor8 = h.byIconColor,
			byIconShape9 = h.byIconShape,
			byIconPat10 = h.byIconPat,
			byOpen11 = h.byOpen,
		}), Math.Max(1, (int)req.byPageNum2), req.byPageIdx3, reply, extra);
	}

	/// <summary>
	/// One page of the records (pagenum of them, all when 0) into the reply: its page count and
	/// count, then the records.
	/// </summary>
	static void Page<T>(List<T> all, int pagenum, int pageidx, object reply, List<byte[]> extra)
	{
		int per = pagenum > 0 ? pagenum : Math.Max(1, all.Count);
		int first = pageidx * per;
		int n = Math.Max(0, Math.Min(per, all.Count - first));
		SetField(reply, "byMaxPageNum", (all.Count + per - 1) / per);
		SetField(reply, "nMaxPageNum", (all.Count + per - 1) / per);
		SetField(reply, "byNum", n);
		for (int i = first; i < first + n; ++i)
		{
			extra.Add(xd_pack.StructToByte(all[i]));
		}
	}

	/// <summary>
	/// The asker's alliance, another alliance, the members, the asker's applications, the
	/// applications to the asker's alliance, or its buildings (cts_horde_get_t.type).
	/// </summary>
	static void HordeGet(GameServer server, GameServerChar ch, cts_horde_get_t req, object reply, List<byte[]> extra)
	{
		GameServerHorde mine = HordeOf(server, ch);
		GameServerHorde.Member me = mine == null ? null : mine.Find(ch);
		if (me != null)
		{
			me.nLastSeen = (int)GameServer.Now();
		}
		SetField(reply, "byNum", 0);
		SetField(reply, "byMaxPageNum", 0);
		switch (req.byType3)
		{
		case (byte)cts_horde_get_t.type.type_other:
			{
				GameServerHorde h = server.m_hordes.Find(x => x.qwHordeID == req.qwHordeID2);
				if (h == null)
				{
					SetRst(reply, "rst_horde2");
					return;
				}
				HordeRecord(h, ch, extra);
			}
			return;
		case (byte)cts_horde_get_t.type.type_myreq:
			Page(server.m_hordes.FindAll(h => h.applies.Contains(ch)).ConvertAll(h => ReqRecord(h)), req.byPageNum4, req.byPageIdx5, reply, extra);
			return;
		}
		if (mine == null)
		{
			SetRst(reply, "rst_horde");
			return;
		}
		switch (req.byType3)
		{
		case (byte)cts_horde_get_t.type.type_my:
			HordeRecord(mine, ch, extra);
			break;
		case (byte)cts_horde_get_t.type.type_man:
			Page(mine.members.ConvertAll(m => ManRecord(m)), req.byPageNum4, req.byPageIdx5, reply, extra);
			break;
		case (byte)cts_horde_get_t.type.type_hordereq:
			if (!Manages(me))
			{
				SetRst(reply, "rst_horde3");
				return;
			}
			Page(mine.applies.ConvertAll(c => ReqRecord(c)), req.byPageNum4, req.byPageIdx5, reply, extra);
			break;
		case (byte)cts_horde_get_t.type.type_hordebuild:
			Page(mine.builds, 0, 0, reply, extra);
			break;
		}
	}

	//! The announce (type 1) or the intro (type 0), set by the leader or an officer; the members hear of it.
	static void HordeSetWord(GameServer server, GameServerChar ch, cts_horde_setword_t req, byte[] msg, int tail, object reply)
	{
		GameServerHorde h = HordeOf(server, ch);
		if (h == null || !Manages(h.Find(ch)))
		{
			SetField(reply, "byRst", -2);
			return;
		}
		byte[] word = Slice(msg, tail, req.bySize3);
		if (req.byType2 == 1)
		{
			h.szAnnounce = Encoding.UTF8.GetString(word);
		}
		else
		{
			h.szIntro = Encoding.UTF8.GetString(word);
		}
		HordeWord w = new HordeWord();
		w.byType1 = req.byType2;
		w.bySize2 = (byte)word.Length;
		HordeNotice(server, h, null, horde_change_type.ORD_MODIFY_SetWord, xd_pack.StructToByte(w), word);
	}

	/// <summary>
	/// An alliance operation (cts_horde_op_t.op); a failure answers the code the client shows for
	/// it (HordeData.AckHordeOperateRst_err), an operation the stand-in keeps nothing for answers -1.
	/// </summary>
	internal static void HordeOp(GameServer server, GameServerChar ch, cts_horde_op_t req, object reply, List<byte[]> extra)
	{
		GameServerHorde mine = HordeOf(server, ch);
		GameServerHorde.Member me = mine == null ? null : mine.Find(ch);
		if (me != null)
		{
			me.nLastSeen = (int)GameServer.Now();
			mine.helps.RemoveAll(x => HelpTimer(x) == null);	// the requests whose timers have ended are over
		}
		SetField(reply, "byRst", HordeOpRst(server, ch, mine, me, req, extra));
	}

	static int HordeOpRst(GameServer server, GameServerChar ch, GameServerHorde mine, GameServerHorde.Member me, cts_horde_op_t req, List<byte[]> extra)
	{
		GameServerHorde target = server.m_hordes.Find(x => x.qwHordeID == req.qwObjID3);
		GameServerChar obj = server.m_chars.Find(c => c.qwCharID == req.qwObjID3);
		GameServerHorde.Member objm = mine == null || obj == null ? null : mine.Find(obj);
		switch ((cts_horde_op_t.op)req.byOP2)
		{
		case cts_horde_op_t.op.op_join:
		case cts_horde_op_t.op.op_apply:
			if (mine != null)
				return -32;
			if (target == null || target.nWorldID != ch.nWorldID)
				return -33;
			if (target.members.Count >= MembersMax(target))
				return -54;
			if (req.byOP2 == (byte)cts_horde_op_t.op.op_join && target.byOpen == 1)
			{
				Join(server, target, ch, M3HordeJob.k_post_member);
				return 0;
			}
			if (target.applies.Contains(ch))
				return -35;
			if (server.m_hordes.FindAll(x => x.applies.Contains(ch)).Count >= k_applies_max)
				return -53;
			target.applies.Add(ch);
			foreach (GameServerHorde.Member m in target.members)
			{
				if (Manages(m))
				{
					HordeNotice(server, m.ch, horde_change_type.MODIFY_APPLY_NEW, xd_pack.StructToByte(ReqRecord(ch)));
				}
			}
			return 0;
		case cts_horde_op_t.op.op_apply_cancel:
			if (target == null || !target.applies.Remove(ch))
				return -53;
			HordeNotice(server, target, null, horde_change_type.MODIFY_APPLY_CANCEL, xd_pack.StructToByte(ReqRecord(ch)));
			return 0;
		case cts_horde_op_t.op.op_apply_agree:
		case cts_horde_op_t.op.op_apply_refuse:
			{
				if (mine == null)
					return -72;
				if (!Manages(me))
					return -52;
				List<GameServerChar> asked = req.qwObjID3 == 0 && req.byOP2 == (byte)cts_horde_op_t.op.op_apply_refuse
					? new List<GameServerChar>(mine.applies) : mine.applies.FindAll(c => c == obj);
				if (asked.Count == 0)
					return -53;
				foreach (GameServerChar c in asked)
				{
					mine.applies.Remove(c);
					HordeNotice(server, mine, ch, horde_change_type.MODIFY_APPLY_OPERATE, BitConverter.GetBytes(c.qwCharID));
					if (req.byOP2 == (byte)cts_horde_op_t.op.op_apply_refuse)
					{
						HordeNotice(server, c, horde_change_type.REQ_FROM_ADD, xd_pack.StructToByte(ReqRecord(mine)));
						continue;
					}
					if (c.data.qwHordeID91 != 0)
						return -56;
					if (mine.members.Count >= MembersMax(mine))
						return -54;
					Join(server, mine, c, M3HordeJob.k_post_member);
					HordeNotice(server, c, horde_change_type.REQ_TO_ADD, xd_pack.StructToByte(ReqRecord(mine)));
				}
			}
			return 0;
		case cts_horde_op_t.op.op_kick:
			if (mine == null)
				return -72;
			if (!Manages(me))
				return -62;
			if (obj == ch)
				return -63;
			if (objm == null)
				return -64;
			if (objm.byJob == M3HordeJob.k_post_leader)
				return -62;
			Leave(server, mine, objm, horde_change_type.REQ_MAN_KICK);
			HordeNotice(server, obj, horde_change_type.REQ_FORCE_QUIT);
			return 0;
		case cts_horde_op_t.op.op_quit:
			if (mine == null)
				return -72;
			if (me.byJob == M3HordeJob.k_post_leader && mine.members.Count > 1)
				return -73;
			Leave(server, mine, me, horde_change_type.REQ_MAN_OUT);
			if (mine.members.Count == 0)
			{
				server.m_hordes.Remove(mine);
			}
			return 0;
		case cts_horde_op_t.op.op_destroy:
			if (mine == null)
				return -72;
			if (me.byJob != M3HordeJob.k_post_leader)
				return -2;
			foreach (GameServerHorde.Member m in mine.members.ToArray())
			{
				if (m != me)
				{
					Leave(server, mine, m, horde_change_type.REQ_MAN_OUT);
					HordeNotice(server, m.ch, horde_change_type.REQ_DISMISS);
				}
			}
			Leave(server, mine, me, horde_change_type.REQ_MAN_OUT);
			server.m_hordes.Remove(mine);
			return 0;
		case cts_horde_op_t.op.op_job:
			if (mine == null)
				return -92;
			if (me.byJob != M3HordeJob.k_post_leader)
				return -82;
			if (objm == null)
				return -83;
			if (objm.byJob == req.byJob4)
				return -84;
			if (req.byJob4 == M3HordeJob.k_post_leader)
			{
				me.byJob = M3HordeJob.k_post_member;
			}
			objm.byJob = req.byJob4;
			HordeJob job = new HordeJob();
			job.qwCharID1 = obj.qwCharID;
			job.szName3 = xd_gameware.StrToBytes(obj.szName);
			job.byJob4 = req.byJob4;
			HordeNotice(server, mine, null, horde_change_type.REQ_JOB_MODIFY, xd_pack.StructToByte(job));
			return 0;
		case cts_horde_op_t.op.op_open:
			if (!Manages(me))
				return -2;
			mine.byOpen = (byte)(req.qwObjID3 != 0 ? 1 : 0);
			return 0;
		case cts_horde_op_t.op.op_help_add:
			{
				GameServerTimer t = ch.timers.Find(x => x.qwTEID == req.qwObjID3 && (x.request is cts_char_addbuild_t || x.request is cts_char_addtech_t));
				if (mine == null || t == null)
					return -114;
				if (mine.helps.Exists(x => x.owner == ch))
					return -113;
				GameServerHorde.Help help = new GameServerHorde.Help();
				help.qwTEID = req.qwObjID3;
				help.owner = ch;
				help.byType = (byte)(t.request is cts_char_addbuild_t ? ghordehelp.k_hordehelp_build : ghordehelp.k_hordehelp_tech);
				mine.helps.Add(help);
				ch.data.qwHordeHelpID106 = help.qwTEID;
				HordeNotice(server, mine, ch, horde_change_type.MODIFY_HHELP_NEW, xd_pack.StructToByte(HelpRecord(help)));
			}
			return 0;
		case cts_horde_op_t.op.op_help_get:
			{
				if (mine == null)
					return -115;
				List<GameServerHorde.Help> open = mine.helps.FindAll(x => x.byType == (byte)req.qwObjID3 && x.owner != ch && !x.helpers.Contains(ch.qwCharID));
				int first = Math.Min(req.wSkillID5 * req.byJob4, open.Count);	// a page index, pages of byJob4
				int n = Math.Min(req.byJob4, open.Count - first);
				HordeGetHelp got = new HordeGetHelp();
				got.byType1 = (byte)req.qwObjID3;
				got.byNum2 = (byte)n;
				got.byMaxNum3 = (byte)open.Count;
				extra.Add(xd_pack.StructToByte(got));
				for (int i = first; i < first + n; ++i)
				{
					extra.Add(xd_pack.StructToByte(HelpRecord(open[i])));
				}
			}
			return 0;
		case cts_horde_op_t.op.op_help_do:
			{
				GameServerHorde.Help help = mine == null ? null : mine.helps.Find(x => x.qwTEID == req.qwObjID3);
				GameServerTimer t = help == null ? null : HelpTimer(help);
				if (t == null || help.owner == ch || !help.helpers.Add(ch.qwCharID))
					return -115;
				// the timer is shorter by a help's seconds; the helper gets a cup, up to the count of
				// today's cups that the client shows (cmndef 80)
				t.nEnd = Math.Max(GameServer.Now(), t.nEnd - k_help_seconds);
				if (ch.data.byHordeCupToday107 < (int)xd_gameware.GetCmndef(80, 10f))
				{
					++ch.data.byHordeCupToday107;
					++ch.data.nHordeHonor105;
				}
				HordeDoHelp done = new HordeDoHelp();
				done.qwID1 = help.qwTEID;
				extra.Add(xd_pack.StructToByte(done));
				HordeNotice(server, mine, ch, horde_change_type.MODIFY_HHELP, xd_pack.StructToByte(HelpRecord(help)));
				// a request is over once its timer is, or every other member helped
				if (t.nEnd <= GameServer.Now() || help.helpers.Count >= mine.members.Count - 1)
				{
					mine.helps.Remove(help);
					help.owner.data.qwHordeHelpID106 = 0;
					HordeNotice(server, mine, ch, horde_change_type.MODIFY_HHELP_DEL, BitConverter.GetBytes(help.qwTEID));
				}
			}
			return 0;
		case cts_horde_op_t.op.op_gift:
			return HordeGift(ch, me, (int)req.qwObjID3, extra);
		case cts_horde_op_t.op.op_store_get:
		case cts_horde_op_t.op.op_store_in:
		case cts_horde_op_t.op.op_store_out:
			return HordeStorage(mine, me, req, extra);
		case cts_horde_op_t.op.op_got_get:
			if (mine == null)
				return -72;
			HordeChallenges(extra);
			return 0;
		case cts_horde_op_t.op.op_gather_get:
			if (mine == null)
				return -72;
			// the donation screen's state: no cooldown, and the alliance's own entry (skill 0) at its level; the
			// stand-in keeps no donated points or alliance skills
			extra.Add(xd_pack.StructToByte(new HordeGather { byNum4 = 1 }));
			extra.Add(xd_pack.StructToByte(new HordeSkill { byLevel2 = mine.byLevel }));
			return 0;
		case cts_horde_op_t.op.op_build_del:
			if (mine == null)
				return -72;
			if (!Manages(me))
				return -2;
			int at = mine.builds.FindIndex(b => b.byBuildID1 == req.qwObjID3 && b.byPos2 == req.byJob4);
			if (at < 0)
				return -3;
			HordeBuildGone(server, mine, mine.builds[at]);
			mine.builds.RemoveAt(at);
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// The alliance's challenges (the elite fleets of the challenge table), none fought yet today: each row's fleet,
	/// its spec in fives (slot, ship, count, ...), as six slots of ship and count.
	/// </summary>
	static void HordeChallenges(List<byte[]> extra)
	{
		extra.Add(xd_pack.StructToByte(new HordeChallenge { byNumChallenge2 = (byte)mb_horde_sp.horde_challenge_map.Count }));
		foreach (mb_horde_challenge row in mb_horde_sp.horde_challenge_map.Values)
		{
			extra.Add(xd_pack.StructToByte(new HordeChallengeShip { wID1 = (ushort)row.nID }));
			for (int slot = 1; slot <= 6; slot++)
			{
				HordeChallengeShipDesc desc = new HordeChallengeShipDesc();
				for (int i = 0; i + 2 < row.fleets.Length; i += 5)
				{
					if (row.fleets[i] == slot)
					{
						desc.wShipID1 = (ushort)row.fleets[i + 1];
						desc.wNum2 = (ushort)row.fleets[i + 2];
					}
				}
				extra.Add(xd_pack.StructToByte(desc));
			}
		}
	}

	/// <summary>
	/// The member's gifts (nGiftID 0), or one of a gift opened: what the gift table gives is the
	/// character's, and the reply has the count left.
	/// </summary>
	static int HordeGift(GameServerChar ch, GameServerHorde.Member me, int nGiftID, List<byte[]> extra)
	{
		if (me == null)
			return -42;
		List<HordeGift> list = new List<HordeGift>();
		if (nGiftID == 0)
		{
			foreach (KeyValuePair<int, int> g in me.gifts)
			{
				list.Add(new HordeGift { nGiftID1 = g.Key, nNum2 = g.Value });
			}
		}
		else
		{
			int have;
			mb_gift row;
			if (!me.gifts.TryGetValue(nGiftID, out have) || !mb.gift_map.TryGetValue(nGiftID, out row))
				return -126;
			GiveLoot(ch, row.szGift);
			if (--have > 0)
			{
				me.gifts[nGiftID] = have;
			}
			else
			{
				me.gifts.Remove(nGiftID);
			}
			list.Add(new HordeGift { nGiftID1 = nGiftID, nNum2 = have });
		}
		extra.Add(xd_pack.StructToByte(new HordeGetGift { nNum1 = list.Count }));
		foreach (HordeGift g in list)
		{
			extra.Add(xd_pack.StructToByte(g));
		}
		return 0;
	}

	/// <summary>
	/// Gives the character a loot list of the tables ("kind*count*item,..."): items, gems,
	/// resources, gold and alliance cups (the kinds the stand-in keeps).
	/// </summary>
	static void GiveLoot(GameServerChar ch, string loot)
	{
		foreach (string one in xd_gameware.load_string_dot(loot))
		{
			string[] p = one.Split('*');
			int kind, n, id;
			if (p.Length < 3 || !int.TryParse(p[0], out kind) || !int.TryParse(p[1], out n) || !int.TryParse(p[2], out id))
			{
				continue;
			}
			switch (kind)
			{
			case gloot.loot_prop: ch.AddItems(id, n); break;
			case gloot.loot_gem: ch.data.nGem13 += (uint)n; break;
			case gloot.loot_metal: ch.data.nMetal15 += (uint)n; break;
			case gloot.loot_oil: ch.data.nOil16 += (uint)n; break;
			case gloot.loot_silicon: ch.data.nSilicon17 += (uint)n; break;
			case gloot.loot_uranium: ch.data.nUranium18 += (uint)n; break;
			case gloot.loot_gold: ch.data.nGold14 += (uint)n; break;
			case gloot.loot_cup: ch.data.nHordeHonor105 += n; break;
			}
		}
	}

	/// <summary>
	/// A purchase in the alliance shop, paid in alliance cups: an item of the shop's table
	/// (byCup), at its price in cups (item table), or a hero of the shop's hero table (byHero), at
	/// its price; each as the alliance's level allows.
	/// </summary>
	static void HordeShopBuy(GameServer server, GameServerChar ch, cts_char_buyitem_t req, object reply)
	{
		GameServerHorde h = HordeOf(server, ch);
		int level;
		int price;
		if (req.byHero5 != 0)
		{
			mb_horde_hero_limit hero;
			if (!mb_horde_shop_sp.horde_hero_map.TryGetValue(req.nItemID2, out hero))
			{
				SetRst(reply, "rst_heronull");
				return;
			}
			if (ch.heroes.Contains(req.nItemID2))
			{
				SetRst(reply, "rst_herohas");
				return;
			}
			level = hero.nLimitLevel;
			price = hero.nCostCups;
		}
		else
		{
			mb_horde_item_limit item;
			mb_item row;
			if (!mb_horde_shop_sp.horde_item_map.TryGetValue(req.nItemID2, out item) || !mb.item_map.TryGetValue(req.nItemID2, out row))
			{
				SetRst(reply, "rst_null");
				return;
			}
			level = item.nLimitLevel;
			price = row.priceCup * req.wNum3;
		}
		if (h == null)
		{
			SetRst(reply, "rst_horde");
		}
		else if (h.byLevel < level)
		{
			SetRst(reply, "rst_hordelevel");
		}
		else if (ch.data.nHordeHonor105 < price)
		{
			SetRst(reply, "rst_cup");
		}
		else
		{
			ch.data.nHordeHonor105 -= price;
			if (req.byHero5 != 0)
			{
				ch.heroes.Add(req.nItemID2);
			}
			else
			{
				ch.AddItems(req.nItemID2, req.wNum3);
			}
		}
	}

	/// <summary>
	/// An alliance building built (level 1, on a free site of the building table, at the tile
	/// given, its value whole) or raised one level, by the leader or an officer: the fortress as the alliance's
	/// members and power reach the level's (building table), the others as its fortress's level
	/// reaches the level's and the site's.
	/// </summary>
	static void HordeBuildUp(GameServer server, GameServerChar ch, cts_char_hordebuild_t req, object reply)
	{
		GameServerHorde h = HordeOf(server, ch);
		mb_horde_build row;
		mb_horde_build_limit site;
		int at = h == null ? -1 : h.builds.FindIndex(b => b.byBuildID1 == req.byBuildID2 && b.byPos2 == req.byPos3);
		int fortress = 0;
		if (h != null)
		{
			h.builds.ForEach(b => fortress = b.byBuildID1 == 1 ? Math.Max(fortress, b.byLevel3) : fortress);
		}
		if (h == null || !Manages(h.Find(ch)))
		{
			SetRst(reply, "rst_noper");
		}
		else if (!mb_fortress.horde_build_limit.TryGetValue(mb.PosAndIDToU16(req.byBuildID2, req.byPos3), out site))
		{
			SetRst(reply, "rst_pos");
		}
		else if (!mb_fortress.horde_build_map.TryGetValue(mb.LvAndIDToInt32(req.byBuildID2, req.byLevel4), out row))
		{
			SetRst(reply, "rst_null");
		}
		else if (at < 0 && req.byLevel4 != 1)
		{
			SetRst(reply, "rst_isnull");
		}
		else if (at >= 0 && req.byLevel4 != h.builds[at].byLevel3 + 1)
		{
			SetRst(reply, req.byLevel4 == 1 ? "rst_exist" : "rst_lvl");
		}
		else if (req.byBuildID2 == 1 && (h.members.Count < row.MemberNum || Power(h) < row.Power))
		{
			SetRst(reply, "rst_cant");
		}
		else if (req.byBuildID2 != 1 && (fortress < row.nLevel || fortress < site.nLimitLevel))
		{
			SetRst(reply, "rst_corelvl");
		}
		else
		{
			HordeBuild b = at >= 0 ? h.builds[at] : new HordeBuild();
			b.byBuildID1 = req.byBuildID2;
			b.byPos2 = req.byPos3;
			b.byLevel3 = req.byLevel4;
			b.byType9 = req.byType7;
			if (at < 0)
			{
				b.wPosX4 = (ushort)req.wPosX5;
				b.wPosY5 = (ushort)req.wPosY6;
				b.nVal6 = k_build_value;
				b.nCurVal7 = k_build_value;
				h.builds.Add(b);
			}
			else
			{
				h.builds[at] = b;
			}
		}
	}

	/// <summary>
	/// The buildings of the world's alliances in the area x - dx .. x + dx, y - dy .. y + dy, as the world map's
	/// BuildDesc records with their alliance's name, nick and flag; returns how many were added.
	/// </summary>
	static int HordeBuildsIn(GameServer server, int world, int x, int y, int dx, int dy, List<byte[]> extra)
	{
		int n = 0;
		foreach (GameServerHorde h in server.m_hordes.FindAll(o => o.nWorldID == world))
		{
			foreach (HordeBuild b in h.builds.FindAll(o => Math.Abs(o.wPosX4 - x) <= dx && Math.Abs(o.wPosY5 - y) <= dy))
			{
				BuildDesc d = new BuildDesc();
				d.wPosX1 = b.wPosX4;
				d.wPosY2 = b.wPosY5;
				d.byBuildID3 = b.byBuildID1;
				d.byPos4 = b.byPos2;
				d.byLevel5 = b.byLevel3;
				d.byStatus6 = b.byStatus8;
				d.nVal7 = b.nVal6;
				d.nCurVal8 = b.nCurVal7;
				d.nSpeed9 = b.nSpeed10;
				d.byType10 = b.byType9;
				d.qwHordeID11 = h.qwHordeID;
				d.szHordeName13 = xd_gameware.StrToBytes(h.szName);
				d.szHordeNick15 = xd_gameware.StrToBytes(h.szNick);
				d.byIconColor16 = h.byIconColor;
				d.byIconShape17 = h.byIconShape;
				d.byIconPat18 = h.byIconPat;
				extra.Add(xd_pack.StructToByte(d));
				++n;
			}
		}
		return n;
	}

	/// <summary>
	/// A building removed, as its members' games learn of one whose value is gone (stc_char_hordebuild_data with
	/// nothing left): off their lists and the world map.
	/// </summary>
	static void HordeBuildGone(GameServer server, GameServerHorde h, HordeBuild b)
	{
		stc_char_hordebuild_data_t d = new stc_char_hordebuild_data_t();
		d.byCmd1 = (byte)stc.stc_char_hordebuild_data;
		d.qwHordeID2 = h.qwHordeID;
		d.byBuildID3 = b.byBuildID1;
		d.byPos4 = b.byPos2;
		d.byLevel5 = b.byLevel3;
		d.nVal7 = b.nVal6;
		d.wPosX11 = b.wPosX4;
		d.wPosY12 = b.wPosY5;
		d.byType13 = b.byType9;
		byte[] msg = GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(d) });
		foreach (GameServerSession s in server.m_sessions)
		{
			if (h.Find(s.Char) != null)
			{
				s.Send(msg);
			}
		}
	}
}
