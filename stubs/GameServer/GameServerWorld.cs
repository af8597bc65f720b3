// Stand-in for the game's servers: the game server's answers to the in-world commands (cts_char_*,
// cts_map_*, cts_task_*, cts_horde_*, cts_combat_*), plain answers with no game rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

/// <summary>
/// One dispatcher for the in-world commands. Each answer goes out as stc_gms_data followed by the
/// reply struct of the same name as the request (cts_X_t: stc_X_rst_t, else stc_X_t) and, for some,
/// the records it announces. A reply is filled the generic way: its command code, its rst_ok, then
/// every field whose name (less its number) the request has, else CharData has; timers are new IDs
/// that run as GameServerTimer.cs tells. The commands that change something (buildings, ships,
/// techs, items, mails, chat, tasks, name, icon, settings, alliance, account) change the
/// character's state first, so that later replies and the next load show it.
/// </summary>
public static partial class GameServerWorld
{
	static Dictionary<byte, Type> s_requests;			//!< command code: cts_X_t
	static Dictionary<Type, Type> s_replies = new Dictionary<Type, Type>();	//!< cts_X_t: stc_X_rst_t / stc_X_t
	static Dictionary<Type, byte> s_replycodes = new Dictionary<Type, byte>();
	static readonly string[] k_groups = { "cts_char_", "cts_map_", "cts_task_", "cts_horde_", "cts_combat_" };
	static readonly object s_typelock = new object();

	/// <summary>
	/// Answers one in-world request (req starts with its cts command byte).
	/// </summary>
	public static void Answer(GameServer server, GameServerSession session, byte[] req)
	{
		GameServerChar ch = session.Char;
		if (ch == null)
		{
			return;
		}
		Type reqtype = RequestType(req[0]);
		if (reqtype == null)
		{
			return;
		}
		Type rsttype = ReplyType(reqtype);
		object request = ReadBoxed(reqtype, req, 0);
		int tail = SizeOf(reqtype);		// where the request's own trailing bytes start
		string name = reqtype.Name.Substring(0, reqtype.Name.Length - 2);
		lock (server.m_lock)
		{
			Grow(ch);	// what the mines made since the last count, before a reply reads or takes it
			ch.Regain();
		}

		if (name == "cts_char_load")
		{
			SendLoad(server, session, ch, (cts_char_load_t)request);
			return;
		}
		if (name == "cts_map_chat")
		{
			MapChat(server, session, ch, (cts_map_chat_t)request, req, tail);
			return;
		}
		if (name == "cts_combat_start")
		{
			CombatStart(server, session, ch, (cts_combat_start_t)request, req, tail);
			return;
		}
		if (rsttype == null)
		{
			return;
		}
		object reply = Fill(server, ch, request, rsttype);
		List<byte[]> extra = new List<byte[]>();
		lock (server.m_lock)
		{
			if (session.WorldID == ch.nWorldID || !Visit(server, session.WorldID, name, request, reply, extra))
			{
				Apply(server, ch, name, request, req, tail, reply, extra);
				Timers(server, ch, name, request, reply);
			}
		}
		List<byte[]> parts = new List<byte[]>();
		parts.Add(new byte[] { (byte)stc.stc_gms_data });
		parts.Add(Pack(rsttype, reply));
		parts.AddRange(extra);
		session.Send(GameServerSession.Concat(parts));
		SendAfterReply(session);
	}

	//---------------------------------------------------
	// what the commands change
	static void Apply(GameServer server, GameServerChar ch, string name, object request, byte[] req, int tail, object reply, List<byte[]> extra)
	{
		switch (name)
		{
		case "cts_char_delbuild":
			{
				cts_char_delbuild_t r = (cts_char_delbuild_t)request;
				if (!ch.DelBuild(r.byBuildID2, r.byPos3))
				{
					SetRst(reply, "rst_null");
				}
			}
			break;
		case "cts_char_buyitem":
			{
				cts_char_buyitem_t r = (cts_char_buyitem_t)request;
				if (r.byCup7 != 0 || r.byHero5 != 0)
				{
					HordeShopBuy(server, ch, r, reply);
					break;
				}
				BuyItem(ch, r, reply);
			}
			break;
		case "cts_char_useitem":
			UseItem(server, ch, ((cts_char_useitem_t)request).nItemID2, req, tail, reply, extra);
			break;
		case "cts_char_seticon":
			ch.data.byIcon80 = ((cts_char_seticon_t)request).byIcon2;
			break;
		case "cts_char_apns":
			ch.SetApns(((cts_char_apns_t)request).byType2, ((cts_char_apns_t)request).byOpen3);
			break;
		case "cts_char_rename":
			{
				string newname = xd_gameware.BytesToStr(((cts_char_rename_t)request).szName3);
				if (newname == ch.szName)
				{
					SetRst(reply, "rst_same");
				}
				else if (newname.Length == 0)
				{
					SetRst(reply, "rst_err");
				}
				else if (server.m_chars.Exists(c => c.nWorldID == ch.nWorldID && c.szName == newname))
				{
					SetRst(reply, "rst_used");
				}
				else if (ch.ItemCount(M3CC_UID.ITEM_RENAME_601) == 0)
				{
					SetRst(reply, "rst_item");
				}
				else
				{
					// the rename item is used up, as the client counts it (PropData.AckUsePropRst_prop)
					ch.AddItems(M3CC_UID.ITEM_RENAME_601, -1);
					ch.szName = newname;
				}
			}
			break;
		case "cts_task_start":
			{
				cts_task_start_t r = (cts_task_start_t)request;
				ch.nDailyTaskVal = 0;
				if (r.byOP2 == (byte)cts_task_start_t.op.op_start)
				{
					ch.tasks[r.nTaskID3] = GameServerChar.k_task_started;
				}
				else
				{
					ch.tasks.Remove(r.nTaskID3);
				}
			}
			break;
		case "cts_task_star":
			TaskStar(ch, reply, extra);
			break;
		case "cts_char_gamelvllog":
			StoneLog(ch, reply, extra);
			break;
		case "cts_task_daily":
			TaskDaily(ch, (cts_task_daily_t)request, reply);
			break;
		case "cts_char_gotxx":
			Gotxx(ch, (cts_char_gotxx_t)request, reply, extra);
			break;
		case "cts_char_fund":
			Fund(ch, (cts_char_fund_t)request, reply, extra);
			break;
		case "cts_char_combatlog":
			CombatLog(server, ch, (cts_char_combatlog_t)request, reply, extra);
			break;
		case "cts_task_fin":
			TaskFin(ch, (cts_task_fin_t)request, reply);
			break;
		case "cts_task_recv":
			TaskList(ch, (cts_task_recv_t)request, reply, extra);
			break;
		case "cts_task_done":
			TasksDone(ch, reply, extra);
			break;
		case "cts_char_actget":
			ActList(server, ch, reply, extra);
			break;
		case "cts_char_getlad":
			LadList(server, ch, (cts_char_getlad_t)request, reply, extra);
			break;
		case "cts_map_chardesc":
			CharCard(server, ch, (cts_map_chardesc_t)request, reply, extra);
			break;
		case "cts_char_setdefense":
			SetDefense(ch, (cts_char_setdefense_t)request, req, tail, reply);
			break;
		case "cts_char_herokill":
			HeroKill(server, ch, (cts_char_herokill_t)request, reply);
			break;
		case "cts_char_herodev":
			HeroDevice(ch, (cts_char_herodev_t)request, reply);
			break;
		case "cts_char_addskill":
			AddSkill(ch, (cts_char_addskill_t)request, reply);
			break;
		case "cts_char_resetskill":
			ResetSkill(ch, reply);
			break;
		case "cts_char_assist":
			AssistOp(server, ch, (cts_char_assist_t)request, reply);
			break;
		case "cts_char_repair":
			Repair(ch, (cts_char_repair_t)request, reply, extra);
			break;
		case "cts_char_setformat":
			SetFormat(ch, (cts_char_setformat_t)request, req, tail, reply);
			break;
		case "cts_char_getformat":
			GetFormat(ch, reply, extra);
			break;
		case "cts_char_xchg":
			// the stand-in keeps no gift codes
			SetRst(reply, "rst_null");
			SetField(reply, "bySize", 0);
			break;
		case "cts_char_uploadbill":
			// a bill is never taken as paid here (no store is asked)
			SetField(reply, "byRst", -1);
			break;
		case "cts_map_getdesc":
			MapDesc(server, ch.nWorldID, (cts_map_getdesc_t)request, reply, extra);
			break;
		case "cts_map_scout":
			Scout(server, ch, (cts_map_scout_t)request, reply, extra);
			break;
		case "cts_map_collect_set":
			CollectSet(server, ch, (cts_map_collect_set_t)request, reply);
			break;
		case "cts_map_collect_get":
			CollectGet(ch, (cts_map_collect_get_t)request, reply, extra);
			break;
		case "cts_char_addmail":
			AddMail(server, ch, (cts_char_addmail_t)request, req, tail, reply);
			break;
		case "cts_char_opmail":
			{
				cts_char_opmail_t r = (cts_char_opmail_t)request;
				GameServerMail m = ch.mails.Find(x => x.qwMailID == r.qwMailID2);
				switch (r.byOP3)
				{
				case (byte)cts_char_opmail_t.op.op_read:
					if (m != null)
					{
						m.bReaded = true;
					}
					break;
				case (byte)cts_char_opmail_t.op.op_del:
					ch.mails.Remove(m);
					break;
				case (byte)cts_char_opmail_t.op.op_delall:
					List<GameServerMail> gone = MailsOfType(ch, r.byType4);
					ch.mails.RemoveAll(x => gone.Contains(x));
					break;
				}
			}
			break;
		case "cts_char_getmaillist":
			MailList(ch, (cts_char_getmaillist_t)request, reply, extra);
			break;
		case "cts_char_getmail":
			GetMail(ch, (cts_char_getmail_t)request, reply, extra);
			break;
		case "cts_char_bindmail":
			{
				cts_char_bindmail_t r = (cts_char_bindmail_t)request;
				string mail = Encoding.UTF8.GetString(req, tail, Math.Min(r.bySize4, Math.Max(0, req.Length - tail)));
				string pass = xd_gameware.BytesToStr(r.szPass3);
				GameServer.Account a;
				server.m_accounts.TryGetValue(ch.szAcct, out a);
				if (a == null || !a.bGuest)
				{
					SetRst(reply, "rst_bind");
				}
				else if (mail.Length == 0 || server.m_accounts.ContainsKey(mail))
				{
					SetRst(reply, "rst_mail");
				}
				else
				{
					// the guest account becomes the named one, with its characters
					server.m_accounts.Remove(a.szName);
					foreach (GameServerChar c in server.m_chars)
					{
						if (c.szAcct == a.szName)
						{
							c.szAcct = mail;
						}
					}
					foreach (GameServerSession s in server.m_sessions)
					{
						s.AcctRenamed(a.szName, mail);
					}
					a.szName = mail;
					a.szPassword = pass;
					a.bGuest = false;
					server.m_accounts[mail] = a;
				}
			}
			break;
		case "cts_char_repass":
			{
				cts_char_repass_t r = (cts_char_repass_t)request;
				GameServer.Account a;
				server.m_accounts.TryGetValue(ch.szAcct, out a);
				string newpass = xd_gameware.BytesToStr(r.szNewPass5);
				if (newpass.Length == 0)
				{
					SetRst(reply, "rst_passnull");
				}
				else if (a == null || a.szPassword != xd_gameware.BytesToStr(r.szOldPass3))
				{
					SetRst(reply, "rst_passerr");
				}
				else
				{
					a.szPassword = newpass;
				}
			}
			break;
		}
		ApplyDraws(ch, name, request, reply, extra);
		ApplyAlliances(server, ch, name, request, req, tail, reply, extra);
		ApplyArena(server, ch, name, request, req, tail, reply, extra);
		ApplyBoss(server, ch, name, request, reply, extra);
	}

	//---------------------------------------------------
	// the character load: stc_char_load_rst_t, the CharData, then the records its counts announce,
	// in the order of the counts (the kinds kept here: buildings, ships, items, the timers and the
	// assists), and in the full and the defence loads the defence fleet's six slots after the ships
	static void SendLoad(GameServer server, GameServerSession session, GameServerChar ch, cts_char_load_t req)
	{
		List<byte[]> parts = new List<byte[]>();
		stc_char_load_rst_t rst = new stc_char_load_rst_t();
		rst.byCmd1 = (byte)stc.stc_char_load_rst;
		rst.byRst2 = (sbyte)stc_char_load_rst_t.rst.rst_ok;
		rst.byMode3 = req.byMode3;
		parts.Add(new byte[] { (byte)stc.stc_gms_data });
		lock (server.m_lock)
		{
			rst.nClientID4 = (int)ch.qwCharID;
			rst.byBuildNum5 = (byte)ch.builds.Count;
			SortedSet<ushort> kinds = new SortedSet<ushort>(ch.ships.Keys);
			kinds.UnionWith(ch.broken.Keys);
			rst.byShipNum7 = (byte)kinds.Count;
			rst.byItemNum12 = (byte)ch.items.Count;
			List<byte[]> tebuild = TimerRecords(ch, typeof(TEBuild));
			List<byte[]> teship = TimerRecords(ch, typeof(TEMadeShip));
			List<byte[]> tetech = TimerRecords(ch, typeof(TETech));
			List<byte[]> teitem = TimerRecords(ch, typeof(TEMadeItem));
			List<byte[]> terefit = TimerRecords(ch, typeof(TERefit));
			List<byte[]> teboost = TimerRecords(ch, typeof(TEBoost));
			List<byte[]> temech = TimerRecords(ch, typeof(TEMech));
			rst.byTEBuildNum6 = (byte)tebuild.Count;
			rst.byTEMadeShipNum8 = (byte)teship.Count;
			rst.byTETechNum11 = (byte)tetech.Count;
			rst.byTEMadeItemNum13 = (byte)teitem.Count;
			rst.byTERefitNum15 = (byte)terefit.Count;
			rst.byTEBoostNum17 = (byte)teboost.Count;
			rst.byTEMechNum21 = (byte)temech.Count;
			List<byte[]> assistA = AssistRecords(server, ch, true);
			List<byte[]> assistD = AssistRecords(server, ch, false);
			rst.byTEAssistANum18 = (byte)(assistA.Count / 7);
			rst.byTEAssistDNum19 = (byte)(assistD.Count / 7);
			ch.data.nServerTick81 = (int)GameServer.Now();
			BoostsLeft(ch);
			parts.Add(xd_pack.StructToByte(rst));
			parts.Add(xd_pack.StructToByte(ch.data));
			foreach (Build b in ch.builds)
			{
				parts.Add(xd_pack.StructToByte(b));
			}
			parts.AddRange(tebuild);
			foreach (ushort k in kinds)
			{
				parts.Add(xd_pack.StructToByte(ShipRecord(ch, k)));
			}
			parts.AddRange(teship);
			if (req.byMode3 == (byte)cts_char_load_t.mode.full || req.byMode3 == (byte)cts_char_load_t.mode.defense)
			{
				parts.AddRange(DefenseRecords(ch));
			}
			parts.AddRange(tetech);
			foreach (KeyValuePair<int, int> i in ch.items)
			{
				Item item = new Item();
				item.nItemID1 = i.Key;
				item.wNum2 = (ushort)i.Value;
				parts.Add(xd_pack.StructToByte(item));
			}
			parts.AddRange(teitem);
			parts.AddRange(terefit);
			parts.AddRange(teboost);
			parts.AddRange(assistA);
			parts.AddRange(assistD);
			parts.AddRange(temech);
		}
		session.Send(GameServerSession.Concat(parts));
		if (req.byMode3 == (byte)cts_char_load_t.mode.full)
		{
			SendAfterLoad(server, session);
		}
	}

	//---------------------------------------------------
	// chat: type_getlast gives the world's last lines to the asker; a line said goes to the world,
	// to the alliance, or to the one whispered to (and back to the speaker), as stc_map_chat_t with
	// one Chat and its text
	static void MapChat(GameServer server, GameServerSession session, GameServerChar ch, cts_map_chat_t req, byte[] msg, int tail)
	{
		stc_map_chat_t rst = new stc_map_chat_t();
		rst.byCmd1 = (byte)stc.stc_map_chat;
		rst.byRst2 = 0;
		if (req.byType2 == (byte)cts_map_chat_t.type.type_getlast)
		{
			List<byte[]> parts = new List<byte[]>();
			lock (server.m_lock)
			{
				List<KeyValuePair<Chat, byte[]>> lines;
				server.m_chat.TryGetValue(ch.nWorldID, out lines);
				rst.wNum3 = (ushort)(lines == null ? 0 : lines.Count);
				parts.Add(new byte[] { (byte)stc.stc_gms_data });
				parts.Add(xd_pack.StructToByte(rst));
				if (lines != null)
				{
					foreach (KeyValuePair<Chat, byte[]> l in lines)
					{
						parts.Add(xd_pack.StructToByte(l.Key));
						parts.Add(l.Value);
					}
				}
			}
			session.Send(GameServerSession.Concat(parts));
			return;
		}
		int n = Math.Min(req.bySize5, Math.Max(0, msg.Length - tail));
		byte[] text = new byte[n];
		Array.Copy(msg, tail, text, 0, n);
		Chat line = new Chat();
		line.nTime2 = (int)GameServer.Now();
		line.szName4 = xd_gameware.StrToBytes(ch.szName);
		line.bySize5 = (byte)n;
		if (req.byType2 == (byte)cts_map_chat_t.type.type_whisper)
		{
			Whisper(server, session, ch, line, text, xd_gameware.BytesToStr(req.szName4));
			return;
		}
		if (req.byType2 == (byte)cts_map_chat_t.type.type_horde)
		{
			line.qwChannel1 = ch.data.qwHordeID91;
		}
		byte[] body = ChatReply(RequestAckResults.Success, line, text);

		List<GameServerSession> hearers = new List<GameServerSession>();
		lock (server.m_lock)
		{
			if (req.byType2 == (byte)cts_map_chat_t.type.type_world)
			{
				List<KeyValuePair<Chat, byte[]>> lines;
				if (!server.m_chat.TryGetValue(ch.nWorldID, out lines))
				{
					lines = new List<KeyValuePair<Chat, byte[]>>();
					server.m_chat[ch.nWorldID] = lines;
				}
				lines.Add(new KeyValuePair<Chat, byte[]>(line, text));
				if (lines.Count > GameServer.k_chatkept)
				{
					lines.RemoveAt(0);
				}
			}
			foreach (GameServerSession s in server.m_sessions)
			{
				if (s == session)
				{
					hearers.Add(s);
					continue;
				}
				if (s.WorldID != ch.nWorldID)
				{
					continue;
				}
				GameServerChar other = s.Char;
				if (other == null)
				{
					continue;
				}
				bool hears = req.byType2 == (byte)cts_map_chat_t.type.type_world
					|| (req.byType2 == (byte)cts_map_chat_t.type.type_horde && other.data.qwHordeID91 != 0 && other.data.qwHordeID91 == ch.data.qwHordeID91);
				if (hears)
				{
					hearers.Add(s);
				}
			}
		}
		foreach (GameServerSession s in hearers)
		{
			s.Send(body);
		}
	}

	//---------------------------------------------------
	// mail: a text mail lands in the addressee's box (type_txt), who is told if in the world, and in the sender's (type_txt_send)
	internal static void AddMail(GameServer server, GameServerChar ch, cts_char_addmail_t req, byte[] msg, int tail, object reply)
	{
		string to = xd_gameware.BytesToStr(req.szName3);
		GameServerChar other = server.m_chars.Find(c => c.nWorldID == ch.nWorldID && c.szName == to);
		if (other == null)
		{
			SetRst(reply, "rst_null");
			return;
		}
		if (other == ch)
		{
			SetRst(reply, "rst_self");
			return;
		}
		byte[] title = Slice(msg, tail, req.byTitleSize4);
		byte[] words = Slice(msg, tail + title.Length, req.byWordSize5);
		GameServerMail got = new GameServerMail();
		got.qwMailID = server.NewID();
		got.nTime = (int)GameServer.Now();
		got.byType = (byte)cts_char_getmail_t.type.type_txt;
		got.szName = ch.szName;
		got.title = title;
		got.words = words;
		other.mails.Add(got);
		TellMail(server, other, got.qwMailID, got.byType, 0);
		GameServerMail sent = new GameServerMail();
		sent.qwMailID = server.NewID();
		sent.nTime = got.nTime;
		sent.byType = (byte)cts_char_getmail_t.type.type_txt_send;
		sent.bReaded = true;
		sent.szName = other.szName;
		sent.title = title;
		sent.words = words;
		ch.mails.Add(sent);
		SetField(reply, "qwMailID", sent.qwMailID);
	}

	//! The mails a list of that type holds: the arena's reports in the arena's list, the other reports in type_combat's.
	static List<GameServerMail> MailsOfType(GameServerChar ch, byte byType)
	{
		return ch.mails.FindAll(m => IsArenaReport(m.byType) ? byType == (byte)cts_char_getmaillist_t.type.type_combat_arena : (m.byType == byType
			|| (byType == (byte)cts_char_getmaillist_t.type.type_combat && m.byType < (byte)cts_char_getmaillist_t.type.type_txt)));
	}

	static void MailList(GameServerChar ch, cts_char_getmaillist_t req, object reply, List<byte[]> extra)
	{
		List<GameServerMail> all = MailsOfType(ch, req.byType2);
		all.Reverse();	// newest first
		int per = Math.Max(1, (int)req.byPageNum3);
		int first = req.byPageIdx4 * per;
		int n = Math.Max(0, Math.Min(per, all.Count - first));
		SetField(reply, "nMaxPageNum", (all.Count + per - 1) / per);
		SetField(reply, "byNum", n);
		SetField(reply, "byType", req.byType2);
		SetField(reply, "wTotalNum", all.Count);
		SetField(reply, "wUnreadedNum", all.FindAll(m => !m.bReaded).Count);
		for (int i = first; i < first + n; ++i)
		{
			GameServerMail m = all[i];
			MailList e = new MailList();
			e.qwMailID1 = m.qwMailID;
			e.nTime2 = m.nTime;
			e.byType3 = m.byType;
			e.byReaded4 = (byte)(m.bReaded ? 1 : 0);
			e.szName6 = xd_gameware.StrToBytes(m.szName);
			e.byRst7 = m.report.byRst8;
			e.wTitleSize8 = (ushort)m.title.Length;
			extra.Add(xd_pack.StructToByte(e));
			extra.Add(m.title);
		}
	}

	static void GetMail(GameServerChar ch, cts_char_getmail_t req, object reply, List<byte[]> extra)
	{
		GameServerMail m = ch.mails.Find(x => x.qwMailID == req.qwMailID5);
		SetField(reply, "byType", req.byType2);
		SetField(reply, "qwMailID", req.qwMailID5);
		if (m == null)
		{
			SetField(reply, "byNum", 0);
			SetField(reply, "nMaxPageNum", 0);
			return;
		}
		SetField(reply, "byNum", 1);
		SetField(reply, "nMaxPageNum", 1);
		Mail e = m.report;
		e.qwMailID1 = m.qwMailID;
		e.nTime2 = m.nTime;
		e.byType3 = m.byType;
		e.byReaded4 = (byte)(m.bReaded ? 1 : 0);	// as it stands: the client's mark-read (cts_char_opmail) marks it
		e.szName6 = xd_gameware.StrToBytes(m.szName);
		e.wTitleSize9 = (ushort)m.title.Length;
		e.wDataSize10 = (ushort)m.words.Length;
		e.byLootSize14 = (byte)m.loot.Length;
		e.byHeroDataASize24 = (byte)m.heroA.Length;
		e.byHeroDataDSize25 = (byte)m.heroD.Length;
		extra.Add(xd_pack.StructToByte(e));
		extra.Add(m.title);
		extra.Add(m.words);
		extra.Add(m.loot);
		extra.Add(m.heroA);
		extra.Add(m.heroD);
	}

	//---------------------------------------------------
	// the generic reply
	static object Fill(GameServer server, GameServerChar ch, object request, Type rsttype)
	{
		object reply = Activator.CreateInstance(rsttype);
		Dictionary<string, FieldInfo> reqfields = Stems(request.GetType());
		Dictionary<string, FieldInfo> charfields = Stems(typeof(CharData));
		object chardata;
		lock (server.m_lock)
		{
			chardata = ch.data;
		}
		foreach (FieldInfo f in Fields(rsttype))
		{
			string stem = Stem(f.Name);
			FieldInfo from;
			if (stem == "byCmd")
			{
				f.SetValue(reply, s_replycodes[rsttype]);
			}
			else if (stem == "byRst")
			{
				f.SetValue(reply, Convert(RstValue(rsttype, "rst_ok"), f.FieldType));
			}
			else if (reqfields.TryGetValue(stem, out from) && Copyable(from.FieldType, f.FieldType))
			{
				f.SetValue(reply, Convert(from.GetValue(request), f.FieldType));
			}
			else if (charfields.TryGetValue(stem, out from) && Copyable(from.FieldType, f.FieldType))
			{
				f.SetValue(reply, Convert(from.GetValue(chardata), f.FieldType));
			}
			else if (stem == "qwTEID" || stem == "qwCombatID")
			{
				f.SetValue(reply, Convert(server.NewID(), f.FieldType));
			}
		}
		return reply;
	}

	//! The value of a member of the reply's rst enum; 0 when it has no such member.
	static long RstValue(Type rsttype, string member)
	{
		Type e = rsttype.GetNestedType("rst");
		if (e != null && Enum.IsDefined(e, member))
		{
			return System.Convert.ToInt64(Enum.Parse(e, member));
		}
		return 0;
	}

	static void SetRst(object reply, string member)
	{
		SetField(reply, "byRst", RstValue(reply.GetType(), member));
	}

	//! Sets the field of that name (less its number) of a boxed reply.
	static void SetField(object reply, string stem, object value)
	{
		FieldInfo f;
		if (Stems(reply.GetType()).TryGetValue(stem, out f))
		{
			f.SetValue(reply, Convert(value, f.FieldType));
		}
	}

	static bool Copyable(Type from, Type to)
	{
		if (from.IsArray || to.IsArray)
		{
			return from == to;
		}
		return from.IsPrimitive && to.IsPrimitive;
	}

	//! A number to the field's type, keeping its low bytes (as a cast in the game's code does).
	static object Convert(object v, Type t)
	{
		if (v == null || v.GetType() == t || t.IsArray)
		{
			return v;
		}
		long l = v is ulong ? unchecked((long)(ulong)v) : System.Convert.ToInt64(v);
		switch (Type.GetTypeCode(t))
		{
		case TypeCode.Byte: return unchecked((byte)l);
		case TypeCode.SByte: return unchecked((sbyte)l);
		case TypeCode.Int16: return unchecked((short)l);
		case TypeCode.UInt16: return unchecked((ushort)l);
		case TypeCode.Int32: return unchecked((int)l);
		case TypeCode.UInt32: return unchecked((uint)l);
		case TypeCode.Int64: return l;
		case TypeCode.UInt64: return unchecked((ulong)l);
		case TypeCode.Boolean: return l != 0;
		case TypeCode.Single: return (float)l;
		case TypeCode.Double: return (double)l;
		}
		return v;
	}

	static FieldInfo[] Fields(Type t)
	{
		FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
		Array.Sort(fs, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
		return fs;
	}

	static Dictionary<string, FieldInfo> Stems(Type t)
	{
		Dictionary<string, FieldInfo> d = new Dictionary<string, FieldInfo>();
		foreach (FieldInfo f in Fields(t))
		{
			d[Stem(f.Name)] = f;
		}
		return d;
	}

	//! A field's name less the number that ends it (nItemID3 -> nItemID).
	static string Stem(string name)
	{
		int i = name.Length;
		while (i > 0 && char.IsDigit(name[i - 1]))
		{
			--i;
		}
		return name.Substring(0, i);
	}

	//---------------------------------------------------
	// the game's own types, found by name
	static Type RequestType(byte code)
	{
		lock (s_typelock)
		{
			if (s_requests == null)
			{
				s_requests = new Dictionary<byte, Type>();
				Assembly game = typeof(cts_char_load_t).Assembly;
				foreach (string n in Enum.GetNames(typeof(cts)))
				{
					if (!Array.Exists(k_groups, g => n.StartsWith(g)))
					{
						continue;
					}
					Type t = game.GetType(n + "_t");
					if (t != null)
					{
						s_requests[(byte)(int)Enum.Parse(typeof(cts), n)] = t;
					}
				}
			}
			Type found;
			s_requests.TryGetValue(code, out found);
			return found;
		}
	}

	static Type ReplyType(Type reqtype)
	{
		lock (s_typelock)
		{
			Type found;
			if (s_replies.TryGetValue(reqtype, out found))
			{
				return found;
			}
			Assembly game = reqtype.Assembly;
			string stem = "stc_" + reqtype.Name.Substring(4, reqtype.Name.Length - 6);	// cts_X_t -> stc_X
			found = game.GetType(stem + "_rst_t") ?? game.GetType(stem + "_t");
			object code;
			if (found != null && (Enum.TryParse(typeof(stc), stem + "_rst", out code) || Enum.TryParse(typeof(stc), stem, out code)))
			{
				s_replycodes[found] = (byte)(int)code;
			}
			else
			{
				found = null;
			}
			s_replies[reqtype] = found;
			return found;
		}
	}

	static int SizeOf(Type t)
	{
		return (int)typeof(xd_gameware).GetMethod("getsize").MakeGenericMethod(t).Invoke(null, null);
	}

	static object ReadBoxed(Type t, byte[] msg, int at)
	{
		MethodInfo m = typeof(GameServerSession).GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(t);
		return m.Invoke(null, new object[] { msg, at });
	}

	static byte[] Pack(Type t, object obj)
	{
		return (byte[])typeof(xd_pack).GetMethod("StructToByte").MakeGenericMethod(t).Invoke(null, new object[] { obj });
	}

	static byte[] Slice(byte[] msg, int at, int n)
	{
		n = Math.Max(0, Math.Min(n, msg.Length - at));
		byte[] rst = new byte[n];
		if (n > 0)
		{
			Array.Copy(msg, at, rst, 0, n);
		}
		return rst;
	}
}
