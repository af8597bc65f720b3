// Stand-in for the game's servers: the access server (gps), the queue server (caafs), the world's
// connection server (cls) with the game server behind it, and the update server, all in one
// program on 127.0.0.1. It never contacts any other address.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

/// <summary>
/// Listens on 127.0.0.1:Port, TCP and UDP. The game's links (the login, queue and world steps) all
/// come to this one port, the first message of a link says which step it is; an HTTP request on it
/// goes to the update server (GameServerHttp), and a UDP datagram gets the portal's ping answer.
/// Keeps the accounts, the characters of each world and the chat lines in memory. Port 0 takes any
/// free port; Port gives the port taken once started.
/// </summary>
public partial class GameServer
{
	//! An account: a name and its password (empty for a guest account the server made).
	public class Account
	{
		public string szName;
		public string szPassword;
		public bool bGuest;
		public string szDevice = string.Empty;
		public uint nLastLoginTime;
		public byte byLastWorldID;
	}

	//! What a hello token stands for, from the login step to the queue and the world steps.
	public class Ticket
	{
		public string szAcct;
		public byte byWorldID;
		public byte byHomeWorldID;		//!< the world of the account's own character; another on a visit (mode_guest)
		public bool bBack;				//!< home from a visit (a mode_player goto from a guest's link)
		public byte byMode;
		public int nClientID;
	}

	public const string k_host = "127.0.0.1";
	public const string k_account = "player";
	public const string k_password = "secret";

	/// <summary>
	/// The version sent in the game server's login reply (stc_gms_login_rst_t.szVersion5), which
	/// the client compares with its own tables' (mb.k_gameversion); null sends mb.k_gameversion
	/// as this process has it: the client's own when both run in one process, what the tables
	/// give when the console program started (it reads them as the client does).
	/// </summary>
	public string Version = null;

	//! What a new character starts with (--stock): its gems, and as much of each resource (enough
	//! gold to found an alliance, cmndef 57, and to build on).
	public uint StockGems = 1000;
	public uint StockResources = 1000000;

	//! How long a timer lasts when the game's tables give no length for it (--te-seconds), in
	//! seconds (see GameServerTimer.cs).
	public int TimerSeconds = 30;

	//! The folder whose tables the update service offers as the patch (--patch; see GameServerHttp); null offers
	//! none.
	public string PatchFolder = null;

	public int Port { get { return m_port; } }

	internal readonly object m_lock = new object();
	internal Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
	internal Dictionary<string, Ticket> m_tickets = new Dictionary<string, Ticket>();
	internal List<GameServerChar> m_chars = new List<GameServerChar>();
	internal List<GameServerSession> m_sessions = new List<GameServerSession>();
	internal SortedSet<int> m_worlds = new SortedSet<int>();
	internal Dictionary<int, List<KeyValuePair<Chat, byte[]>>> m_chat = new Dictionary<int, List<KeyValuePair<Chat, byte[]>>>();
	public const int k_chatkept = 50;

	int m_port;
	TcpListener m_listener;
	Thread m_accept;
	GameServerHttp m_http;
	Timer m_ticker;
	volatile bool m_running;
	long m_nextid = 1000 + 1000000L * Interlocked.Increment(ref s_servers);	//!< IDs no other server of this process gives (a real server's never repeat), so a client kept from one server holds nothing under another's ID; a multiple of 1000000 leaves the cities' places (from their IDs) as they were
	static long s_servers = -1;
	int m_guests = 0;

	public GameServer(int port)
	{
		m_port = port;
		m_http = new GameServerHttp(this);
		m_worlds.Add(1);
		AddAccount(k_account, k_password);
	}

	/// <summary>
	/// Adds an account (or sets the password of one already kept).
	/// </summary>
	public void AddAccount(string name, string password)
	{
		lock (m_lock)
		{
			Account a;
			if (!m_accounts.TryGetValue(name, out a))
			{
				a = new Account();
				a.szName = name;
				m_accounts[name] = a;
			}
			a.szPassword = password;
			a.bGuest = false;
		}
	}

	public void Start()
	{
		m_listener = new TcpListener(IPAddress.Loopback, m_port);
		m_listener.Start();
		m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
		m_running = true;
		m_accept = new Thread(AcceptLoop);
		m_accept.IsBackground = true;
		m_accept.Name = "GameServer accept";
		m_accept.Start();
		m_http.StartPing(m_port);
		m_ticker = new Timer(s => GameServerWorld.EndTimers(this), null, GameServerWorld.k_tickms, GameServerWorld.k_tickms);
	}

	public void Stop()
	{
		m_running = false;
		m_ticker.Dispose();
		m_listener.Stop();
		m_http.Stop();
		GameServerSession[] sessions;
		lock (m_lock)
		{
			sessions = m_sessions.ToArray();
		}
		foreach (GameServerSession s in sessions)
		{
			s.Close();
		}
		m_accept.Join(2000);
	}

	/// <summary>
	/// The character of that name, in any world; null when there is none.
	/// </summary>
	public GameServerChar FindChar(string name)
	{
		lock (m_lock)
		{
			return m_chars.Find(c => c.szName == name);
		}
	}

	//---------------------------------------------------
	void AcceptLoop()
	{
		while (m_running)
		{
			Socket sock;
			try
			{
				sock = m_listener.AcceptSocket();
			}
			catch (SocketException)
			{
				break;
			}
			catch (ObjectDisposedException)
			{
				break;
			}
			Thread t = new Thread(() => Serve(sock));
			t.IsBackground = true;
			t.Name = "GameServer link";
			t.Start();
		}
	}

	//! One link: HTTP when the peer speaks first, else a game link.
	void Serve(Socket sock)
	{
		try
		{
			if (GameServerHttp.IsHttp(sock))
			{
				m_http.Serve(sock);
				return;
			}
		}
		catch (SocketException)
		{
			sock.Close();
			return;
		}
		GameServerSession s = new GameServerSession(this, sock);
		lock (m_lock)
		{
			m_sessions.Add(s);
		}
		s.Run();
	}

	internal void RemoveSession(GameServerSession s)
	{
		lock (m_lock)
		{
			m_sessions.Remove(s);
		}
	}

	//! A new ID for a character, a mail, a timer, an alliance (under m_lock).
	internal ulong NewID()
	{
		return (ulong)Interlocked.Increment(ref m_nextid);
	}

	//! Makes a guest account for the device (under m_lock).
	internal Account NewGuest(string device)
	{
		string name;
		do
		{
			++m_guests;
			name = "guest" + m_guests;
		}
		while (m_accounts.ContainsKey(name));
		Account a = new Account();
		a.szName = name;
		a.szPassword = string.Empty;
		a.bGuest = true;
		a.szDevice = device;
		m_accounts[name] = a;
		return a;
	}

	//! Keeps a ticket under a new hello token and gives the token.
	internal byte[] NewTicket(Ticket t)
	{
		byte[] token = RandomNumberGenerator.GetBytes(32);
		lock (m_lock)
		{
			m_tickets[Convert.ToHexString(token)] = t;
		}
		return token;
	}

	//! Takes the ticket of a hello token (a token serves once); null for an unknown token.
	internal Ticket TakeTicket(byte[] token)
	{
		string key = Convert.ToHexString(token);
		lock (m_lock)
		{
			Ticket t;
			if (m_tickets.TryGetValue(key, out t))
			{
				m_tickets.Remove(key);
			}
			return t;
		}
	}

	internal string GetVersion()
	{
		return Version ?? mb.k_gameversion ?? string.Empty;
	}

	internal static uint Now()
	{
		return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
