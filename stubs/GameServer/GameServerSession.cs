// Stand-in for the game's servers: one client link and the login steps on it (access server,
// queue server, world connection server and game server), in the order xd_client and net.cs take
// them.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Cryptography;

/// <summary>
/// One link. Its first message says the step: cts_gps_hello (login: challenge-response, login
/// result, world list, go to a world), cts_caafs_hello (queue: the world's connection server),
/// cts_cls_hello (the world: game server login result, characters, then the in-world commands,
/// answered by GameServerWorld).
/// </summary>
public class GameServerSession
{
	//! The prefix xd_client.send puts before what goes to the game server, and xd_client.sendlogic
	//! before an in-world command (cts_cls_data, then the game server, then cts_gms_data).
	const byte k_cls_data = (byte)cts.cts_cls_data;
	const byte k_gms = 30;
	const byte k_gms_data = (byte)cts.cts_gms_data;

	GameServer m_server;
	GameServerLink m_link;
	string m_device = string.Empty;
	byte[] m_rand;
	GameServer.Account m_acct;
	GameServer.Ticket m_ticket;
	bool m_inworld;

	public GameServerSession(GameServer server, Socket sock)
	{
		m_server = server;
		m_link = new GameServerLink(sock);
	}

	/// <summary>
	/// The account's character in the world of this link, or in its own world on a visit to another, once it is in
	/// the world; else null.
	/// </summary>
	public GameServerChar Char
	{
		get
		{
			if (!m_inworld)
			{
				return null;
			}
			lock (m_server.m_lock)
			{
				return m_server.m_chars.Find(c => c.szAcct == m_ticket.szAcct && c.nWorldID == m_ticket.byHomeWorldID);
			}
		}
	}

	public int WorldID { get { return m_inworld ? m_ticket.byWorldID : -1; } }

	//! The account of this link was renamed (a guest account bound to a name).
	internal void AcctRenamed(string from, string to)
	{
		if (m_ticket != null && m_ticket.szAcct == from)
		{
			m_ticket.szAcct = to;
		}
	}

	public void Send(byte[] body)
	{
		m_link.Send(body);
	}

	public void Close()
	{
		m_link.Close();
	}

	public void Run()
	{
		try
		{
			m_link.SendCfg();
			byte[] msg;
			while ((msg = m_link.Recv()) != null)
			{
				if (!Handle(msg))
				{
					break;
				}
			}
		}
		catch (SocketException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		m_link.Close();
		m_server.RemoveSession(this);
	}

	//! One message; false closes the link.
	bool Handle(byte[] msg)
	{
		if (m_inworld)
		{
			if (msg.Length < 3 || msg[0] != k_cls_data || msg[1] != k_gms)
			{
				return true;
			}
			HandleGms(msg, 2);
			return true;
		}
		switch (msg[0])
		{
		case (byte)cts.cts_gps_hello: return GpsHello(msg);
		case (byte)cts.cts_gps_cr: return GpsCr(msg);
		case (byte)cts.cts_gps_getallworld: SendWorlds((byte)stc.stc_gps_getallworld_rst); return true;
		case (byte)cts.cts_gps_gotoworld: GotoWorld(msg, 0, (byte)stc.stc_gps_gotoworld_rst); return true;
		case (byte)cts.cts_caafs_hello: return CaafsHello(msg);
		case (byte)cts.cts_cls_hello: return ClsHello(msg);
		}
		return true;
	}

	//---------------------------------------------------
	// the access server (gps)
	bool GpsHello(byte[] msg)
	{
		cts_gps_hello_t hello = Read<cts_gps_hello_t>(msg, 0);
		int at = xd_gameware.getsize<cts_gps_hello_t>();
		int n = Math.Min(hello.bySize3, Math.Max(0, msg.Length - at));
		m_device = System.Text.Encoding.UTF8.GetString(msg, at, n);

		stc_gps_hello_rst_t rst = new stc_gps_hello_rst_t();
		rst.byCmd1 = (byte)stc.stc_gps_hello_rst;
		rst.szRand3 = RandomNumberGenerator.GetBytes(stc_gps_hello_rst_t.nLen2);
		m_rand = rst.szRand3;
		m_link.Send(xd_pack.StructToByte(rst));
		return true;
	}

	//! The answer to the challenge: HMAC-MD5 of the hello's random bytes under MD5 of the password
	//! (xd_challengeresponse_md5, as xd_client.connect makes it). An empty name makes a guest account.
	bool GpsCr(byte[] msg)
	{
		if (m_rand == null)
		{
			return false;
		}
		cts_gps_cr_t cr = Read<cts_gps_cr_t>(msg, 0);
		string name = xd_gameware.BytesToStr(cr.szAcctName3);
		GameServer.Account acct;
		lock (m_server.m_lock)
		{
			if (name.Length == 0)
			{
				acct = m_server.NewGuest(m_device);
			}
			else
			{
				m_server.m_accounts.TryGetValue(name, out acct);
			}
		}

		stc_gps_cr_rst_t crrst = new stc_gps_cr_rst_t();
		crrst.byCmd1 = (byte)stc.stc_gps_cr_rst;
		stc_gps_login_rst_t login = new stc_gps_login_rst_t();
		login.byCmd1 = (byte)stc.stc_gps_login_rst;
		login.szAcctName4 = xd_gameware.StrToBytes(name);

		if (acct == null)
		{
			// the name is not known: the check can't be made, the login says so
			crrst.byRst2 = (byte)stc_gps_cr_rst_t.rst.rst_ok;
			m_link.Send(xd_pack.StructToByte(crrst));
			login.byRst2 = (sbyte)stc_gps_login_rst_t.rst.rst_isnull;
			m_link.Send(xd_pack.StructToByte(login));
			return true;
		}
		byte[] pwd = xd_gameware.StrToBytes(acct.szPassword);
		byte[] key = new xd_md5().digest(ref pwd);
		byte[] expect = new xd_challengeresponse_md5(ref key).digest(ref m_rand);
		if (cr.szDigest5 == null || !CryptographicOperations.FixedTimeEquals(expect, cr.szDigest5))
		{
			crrst.byRst2 = (byte)stc_gps_cr_rst_t.rst.rst_auth;
			m_link.Send(xd_pack.StructToByte(crrst));
			return true;
		}
		crrst.byRst2 = (byte)stc_gps_cr_rst_t.rst.rst_ok;
		m_link.Send(xd_pack.StructToByte(crrst));

		m_acct = acct;
		login.byRst2 = (sbyte)stc_gps_login_rst_t.rst.rst_ok;
		login.szAcctName4 = xd_gameware.StrToBytes(acct.szName);
		login.nLastLoginTime5 = acct.nLastLoginTime;
		login.nLastLoginIP6 = 0x0100007f;	// 127.0.0.1, first byte lowest
		login.byLastWorldID7 = acct.byLastWorldID;
		login.byBind8 = (byte)(acct.bGuest ? 0 : 1);
		acct.nLastLoginTime = GameServer.Now();
		m_link.Send(xd_pack.StructToByte(login));
		return true;
	}

	//! The world list: stc_gps_getallworld_rst_t (or stc_gms_getallworld_rst from inside a world),
	//! then one WorldInfo a world.
	void SendWorlds(byte code)
	{
		string acct = m_acct != null ? m_acct.szName : m_ticket != null ? m_ticket.szAcct : null;
		if (acct == null)
		{
			return;
		}
		List<byte[]> parts = new List<byte[]>();
		lock (m_server.m_lock)
		{
			stc_gps_getallworld_rst_t rst = new stc_gps_getallworld_rst_t();
			rst.byCmd1 = code;
			rst.byWorldNum2 = (byte)m_server.m_worlds.Count;
			parts.Add(xd_pack.StructToByte(rst));
			foreach (int id in m_server.m_worlds)
			{
				WorldInfo wi = new WorldInfo();
				wi.byWOrldID1 = (byte)id;
				wi.szKingName3 = new byte[0];
				wi.byCharNum4 = (byte)m_server.m_chars.FindAll(c => c.szAcct == acct && c.nWorldID == id).Count;
				wi.byOnlineStatus5 = 0;	// online
				wi.byLoadStatus6 = 0;
				wi.szHordeNick8 = new byte[0];
				wi.byFlag9 = 0;
				parts.Add(xd_pack.StructToByte(wi));
			}
		}
		m_link.Send(Concat(parts));
	}

	//! Going to a world: its connection address (this server) and a hello token for the queue step. A visit (mode_guest)
	//! keeps the world of the player's own character; the way back from one is answered at the world's login as
	//! rst_gotoself, on which the client goes home (TiledStorgeCacheData.AckGotoGuestWorldRst).
	void GotoWorld(byte[] msg, int at, byte code)
	{
		string acct = m_acct != null ? m_acct.szName : m_ticket != null ? m_ticket.szAcct : null;
		if (acct == null)
		{
			return;
		}
		cts_gps_gotoworld_t go = Read<cts_gps_gotoworld_t>(msg, at);
		GameServer.Ticket t = new GameServer.Ticket();
		t.szAcct = acct;
		t.byWorldID = go.byWorldID2;
		t.byMode = go.byMode4;
		bool guest = go.byMode4 == (byte)cts_gps_gotoworld_t.mode.mode_guest;
		bool visiting = m_ticket != null && m_ticket.byMode == (byte)cts_gps_gotoworld_t.mode.mode_guest;
		t.byHomeWorldID = guest && m_ticket != null ? m_ticket.byHomeWorldID : go.byWorldID2;
		t.bBack = visiting && !guest;
		lock (m_server.m_lock)
		{
			m_server.m_worlds.Add(go.byWorldID2);
			GameServer.Account a;
			if (!guest && m_server.m_accounts.TryGetValue(acct, out a))
			{
				a.byLastWorldID = go.byWorldID2;
			}
		}
		stc_gps_gotoworld_rst_t rst = new stc_gps_gotoworld_rst_t();
		rst.byCmd1 = code;
		rst.szIP3 = xd_gameware.StrToBytes(GameServer.k_host);
		rst.wPort4 = xd_gameware.NToH((ushort)m_server.Port);
		rst.szHello6 = m_server.NewTicket(t);
		m_link.Send(xd_pack.StructToByte(rst));
	}

	//---------------------------------------------------
	// the queue server (caafs): no queue, straight on to the world's connection server
	bool CaafsHello(byte[] msg)
	{
		cts_caafs_hello_t hello = Read<cts_caafs_hello_t>(msg, 0);
		GameServer.Ticket t = m_server.TakeTicket(hello.szHello3);
		stc_caafs_hello_rst_t rst = new stc_caafs_hello_rst_t();
		rst.byCmd1 = (byte)stc.stc_caafs_hello_rst;
		if (t == null)
		{
			rst.byRst2 = (sbyte)stc_caafs_hello_rst_t.rst.rst_unknown;
			m_link.Send(xd_pack.StructToByte(rst));
			return false;
		}
		rst.byRst2 = (sbyte)stc_caafs_hello_rst_t.rst.rst_ok;
		rst.byQueueID3 = 0;
		rst.nQueueSize4 = 0;
		m_link.Send(xd_pack.StructToByte(rst));

		t.nClientID = (int)m_server.NewID();
		stc_caafs_clsinfo_t info = new stc_caafs_clsinfo_t();
		info.byCmd1 = (byte)stc.stc_caafs_clsinfo;
		info.nClientID2 = t.nClientID;
		info.szIP4 = xd_gameware.StrToBytes(GameServer.k_host);
		info.wPort5 = xd_gameware.NToH((ushort)m_server.Port);
		info.szHello7 = m_server.NewTicket(t);
		m_link.Send(xd_pack.StructToByte(info));
		return true;
	}

	//---------------------------------------------------
	// the world's connection server (cls) and the game server behind it
	bool ClsHello(byte[] msg)
	{
		cts_cls_hello_t hello = Read<cts_cls_hello_t>(msg, 0);
		GameServer.Ticket t = m_server.TakeTicket(hello.szHello4);
		stc_cls_hello_rst_t rst = new stc_cls_hello_rst_t();
		rst.byCmd1 = (byte)stc.stc_cls_hello_rst;
		if (t == null || t.nClientID != hello.nClientID2)
		{
			rst.byRst2 = (sbyte)stc_cls_hello_rst_t.rst.rst_unknown;
			m_link.Send(xd_pack.StructToByte(rst));
			return false;
		}
		rst.byRst2 = (sbyte)stc_cls_hello_rst_t.rst.rst_ok;
		m_link.Send(xd_pack.StructToByte(rst));
		m_ticket = t;
		m_inworld = true;

		// the game server's login result follows by itself
		GameServerChar ch = Char;
		stc_gms_login_rst_t login = new stc_gms_login_rst_t();
		login.byCmd1 = (byte)stc.stc_gms_login_rst;
		login.szVersion5 = xd_gameware.StrToBytes(m_server.GetVersion());
		if (t.byMode == (byte)cts_gps_gotoworld_t.mode.mode_guest)
		{
			login.byRst2 = (sbyte)stc_gms_login_rst_t.rst.rst_guest;
		}
		else if (ch != null && t.bBack)
		{
			login.byRst2 = (sbyte)stc_gms_login_rst_t.rst.rst_gotoself;
		}
		else if (ch == null)
		{
			login.byRst2 = (sbyte)stc_gms_login_rst_t.rst.rst_needchar;
		}
		else
		{
			login.byRst2 = (sbyte)stc_gms_login_rst_t.rst.rst_ok;
			login.qwLastSelectChar3 = ch.qwCharID;
		}
		m_link.Send(xd_pack.StructToByte(login));
		return true;
	}

	//! What xd_client.send puts after its prefix: the game server's own commands, or cts_gms_data
	//! and an in-world command.
	void HandleGms(byte[] msg, int at)
	{
		switch (msg[at])
		{
		case (byte)cts.cts_gms_createchar: CreateChar(msg, at); break;
		case (byte)cts.cts_gms_deletechar: DeleteChar(msg, at); break;
		case (byte)cts.cts_gms_getallchar: SendChars(); break;
		case (byte)cts.cts_gps_getallworld: SendWorlds((byte)stc.stc_gms_getallworld_rst); break;
		case (byte)cts.cts_gps_gotoworld: GotoWorld(msg, at, (byte)stc.stc_gms_gotoworld_rst); break;
		case k_gms_data:
			if (msg.Length > at + 1)
			{
				byte[] req = new byte[msg.Length - at - 1];
				Array.Copy(msg, at + 1, req, 0, req.Length);
				GameServerWorld.Answer(m_server, this, req);
			}
			break;
		}
	}

	//! A new character; a name another character of the world has is refused.
	void CreateChar(byte[] msg, int at)
	{
		cts_gms_createchar_t req = Read<cts_gms_createchar_t>(msg, at);
		string name = xd_gameware.BytesToStr(req.szCharName3);
		stc_gms_createchar_rst_t rst = new stc_gms_createchar_rst_t();
		rst.byCmd1 = (byte)stc.stc_gms_createchar_rst;
		lock (m_server.m_lock)
		{
			if (name.Length == 0)
			{
				rst.byRst2 = (sbyte)stc_gms_createchar_rst_t.rst.rst_nameerr;
			}
			else if (m_server.m_chars.Exists(c => c.nWorldID == m_ticket.byWorldID && c.szName == name))
			{
				rst.byRst2 = (sbyte)stc_gms_createchar_rst_t.rst.rst_namedup;
			}
			else
			{
				GameServerChar ch = new GameServerChar(m_server.NewID(), name, m_ticket.szAcct, m_ticket.byWorldID, req.byIcon4);
				ch.SetStock(m_server.StockGems, m_server.StockResources);
				ch.SetStart();
				m_server.m_chars.Add(ch);
				rst.byRst2 = (sbyte)stc_gms_createchar_rst_t.rst.rst_ok;
				rst.qwCharID3 = ch.qwCharID;
			}
		}
		m_link.Send(xd_pack.StructToByte(rst));
	}

	void DeleteChar(byte[] msg, int at)
	{
		cts_gms_deletechar_t req = Read<cts_gms_deletechar_t>(msg, at);
		stc_gms_deletechar_rst_t rst = new stc_gms_deletechar_rst_t();
		rst.byCmd1 = (byte)stc.stc_gms_deletechar_rst;
		lock (m_server.m_lock)
		{
			int n = m_server.m_chars.RemoveAll(c => c.qwCharID == req.qwCharID2 && c.szAcct == m_ticket.szAcct);
			rst.byRst2 = (sbyte)(n > 0 ? stc_gms_deletechar_rst_t.rst.rst_ok : stc_gms_deletechar_rst_t.rst.rst_unknown);
		}
		m_link.Send(xd_pack.StructToByte(rst));
	}

	//! Each character of the account in this world (stc_gms_getcharinfo_rst_t and a CharInfo), then
	//! the end of the list.
	void SendChars()
	{
		List<GameServerChar> chars;
		lock (m_server.m_lock)
		{
			chars = m_server.m_chars.FindAll(c => c.szAcct == m_ticket.szAcct && c.nWorldID == m_ticket.byWorldID);
		}
		foreach (GameServerChar ch in chars)
		{
			stc_gms_getcharinfo_rst_t rst = new stc_gms_getcharinfo_rst_t();
			rst.byCmd1 = (byte)stc.stc_gms_getcharinfo_rst;
			CharInfo info = new CharInfo();
			info.qwCharID1 = ch.qwCharID;
			info.szCharName3 = xd_gameware.StrToBytes(ch.szName);
			m_link.Send(Concat(new List<byte[]> { xd_pack.StructToByte(rst), xd_pack.StructToByte(info) }));
		}
		stc_gms_getallchar_rst_t end = new stc_gms_getallchar_rst_t();
		end.byCmd1 = (byte)stc.stc_gms_getallchar_end;
		m_link.Send(xd_pack.StructToByte(end));
	}

	//---------------------------------------------------
	//! A T from msg at offset; a message shorter than T is read as if zeros followed it.
	internal static T Read<T>(byte[] msg, int at)
	{
		int size = xd_gameware.getsize<T>();
		if (msg.Length - at < size)
		{
			byte[] buf = new byte[size];
			Array.Copy(msg, at, buf, 0, Math.Max(0, msg.Length - at));
			return xd_pack.ByteToStruct<T>(buf, 0);
		}
		return xd_pack.ByteToStruct<T>(msg, at);
	}

	internal static byte[] Concat(List<byte[]> parts)
	{
		int n = 0;
		foreach (byte[] p in parts)
		{
			n += p.Length;
		}
		byte[] all = new byte[n];
		int at = 0;
		foreach (byte[] p in parts)
		{
			Array.Copy(p, 0, all, at, p.Length);
			at += p.Length;
		}
		return all;
	}
}
