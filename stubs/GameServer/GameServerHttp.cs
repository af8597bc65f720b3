// Stand-in for the game's update server (and the chat translation server and the forgotten-password
// page it names): plain HTTP on the stand-in's own port of 127.0.0.1, offering as the patch the tables of
// its patch folder (none without one); and the portal's UDP ping answer.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

/// <summary>
/// The update server shares GameServer's port: a peer that speaks first is an HTTP client (the
/// game's own links wait for the server's waitcfg_t). It answers what patcher asks, in its order:
/// - login.url ("/update?clitype=..&amp;cliver=..&amp;platform=.."): the base URL of the patch files;
/// - base + "index.txt.md5" and base + "index.txt": an index with its version line and a row for
///   each table of the patch folder (GameServer.PatchFolder, --patch; no row without one): a file
///   NAME.txt there, a plain table as in Resources/mb/ ("item.txt", "en/text_app.txt"), is the
///   patch file NAME, of type client, its checksum the md5 of its plain bytes (the index goes
///   through xd_gameware.Cipher as the client undoes it; the md5 is of the plain text, which the
///   client checks after undoing it);
/// - base + NAME + ".txt": that table through xd_gameware.Cipher, as the client keeps it in its
///   cache folder and reads it (mb.getstr_encrypt);
/// - login.url + "&amp;gps=1": "host:port" of the access server (this port);
/// - login.url + "&amp;trans=1": "host:port" of the translation server (this port);
/// - login.url + "&amp;iforgot=1": the address of the forgotten-password page, "/iforgot" here: a
///   plain page saying how a password is set on this stand-in;
/// - "/trans?to=..&amp;q=..": the text back as it came (no translation is made).
/// A UDP datagram to the same port (xd_gameware.MyPingByUDP, the patcher's portal ping) gets one
/// byte back.
/// </summary>
public class GameServerHttp
{
	const string k_patch = "/patch/";
	const string k_iforgot = "/iforgot";
	const string k_iforgotpage = "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Forgotten password</title></head><body>\n"
		+ "<h1>Forgotten password</h1>\n"
		+ "<p>This game server is a stand-in on this machine: it sends no mail and keeps its accounts only while it runs.</p>\n"
		+ "<p>To give an account a new password, start it again with <code>--account NAME --password PASSWORD</code>.</p>\n"
		+ "</body></html>\n";
	const int k_sniffms = 300;	//!< how long a new link is given to show it is HTTP

	GameServer m_server;
	UdpClient m_ping;
	Thread m_pingthread;
	string m_version;	//!< the index's version line

	public GameServerHttp(GameServer server)
	{
		m_server = server;
		m_version = DateTime.UtcNow.ToString("yyyy-M-d HH:mm:ss") + "\r\n";
	}

	//! The patch files the stand-in holds, by name (a table's path in the patch folder, less ".txt"): their plain
	//! bytes; none without a patch folder.
	SortedDictionary<string, byte[]> PatchFiles()
	{
		SortedDictionary<string, byte[]> files = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
		string folder = m_server.PatchFolder;
		if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
		{
			return files;
		}
		foreach (string file in Directory.GetFiles(folder, "*.txt", SearchOption.AllDirectories))
		{
			string name = Path.GetRelativePath(folder, file).Replace(Path.DirectorySeparatorChar, '/');
			files[name.Substring(0, name.Length - 4)] = File.ReadAllBytes(file);
		}
		return files;
	}

	//! The plain index: the version line, then a row a patch file (name, path, type, def, table, checksum, size).
	byte[] Index()
	{
		StringBuilder sb = new StringBuilder(m_version);
		xd_md5 md5 = new xd_md5();
		foreach (KeyValuePair<string, byte[]> f in PatchFiles())
		{
			sb.Append(f.Key + "\t" + f.Key + "\t2\t\t" + f.Key + "\t" + md5.digest_str(f.Value) + "\t" + f.Value.Length + "\r\n");
		}
		return Encoding.UTF8.GetBytes(sb.ToString());
	}

	//! Bytes through xd_gameware.Cipher, as the client stores them.
	static byte[] Ciphered(byte[] plain)
	{
		byte[] b = (byte[])plain.Clone();
		xd_gameware.Cipher(ref b, true);
		return b;
	}

	/// <summary>
	/// Starts answering the portal's UDP ping on the port.
	/// </summary>
	public void StartPing(int port)
	{
		m_ping = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
		m_pingthread = new Thread(PingLoop);
		m_pingthread.IsBackground = true;
		m_pingthread.Name = "GameServer ping";
		m_pingthread.Start();
	}

	public void Stop()
	{
		if (m_ping != null)
		{
			lock (m_ping)
			{
				m_ping.Close();
			}
		}
	}

	/// <summary>
	/// True when the peer of a new link sends something before the server has said anything: an
	/// HTTP request.
	/// </summary>
	public static bool IsHttp(Socket sock)
	{
		return sock.Poll(k_sniffms * 1000, SelectMode.SelectRead) && sock.Available > 0;
	}

	/// <summary>
	/// Answers the HTTP requests of one link, then closes it.
	/// </summary>
	public void Serve(Socket sock)
	{
		try
		{
			string head = ReadHead(sock);
			if (head != null)
			{
				string[] line = head.Split(new string[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
				int status;
				string target = line.Length > 1 ? line[1] : "/";
				byte[] body = Answer(target, out status);
				string reason = status == 200 ? "OK" : "Not Found";
				string type = target == k_iforgot ? "text/html" : "text/plain";
				byte[] rsp = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + reason + "\r\n"
					+ "Content-Type: " + type + "; charset=utf-8\r\n"
					+ "Content-Length: " + body.Length + "\r\n"
					+ "Connection: close\r\n\r\n");
				sock.Send(rsp);
				sock.Send(body);
				sock.Shutdown(SocketShutdown.Send);
			}
		}
		catch (SocketException)
		{
		}
		sock.Close();
	}

	//! The body for a request target ("/update?..."), and its status.
	byte[] Answer(string target, out int status)
	{
		status = 200;
		int q = target.IndexOf('?');
		string path = q < 0 ? target : target.Substring(0, q);
		NameValueCollection query = HttpUtility.ParseQueryString(q < 0 ? string.Empty : target.Substring(q + 1));
		string here = GameServer.k_host + ":" + m_server.Port;
		if (path == "/update")
		{
			if (query["gps"] != null || query["trans"] != null)
			{
				return Encoding.UTF8.GetBytes(here);
			}
			if (query["iforgot"] != null)
			{
				return Encoding.UTF8.GetBytes("http://" + here + k_iforgot);
			}
			return Encoding.UTF8.GetBytes("http://" + here + k_patch);
		}
		if (path == k_patch + "index.txt.md5")
		{
			return Encoding.UTF8.GetBytes(new xd_md5().digest_str(Index()));
		}
		if (path == k_patch + "index.txt")
		{
			return Ciphered(Index());
		}
		byte[] file;
		if (path.StartsWith(k_patch) && path.EndsWith(".txt")
			&& PatchFiles().TryGetValue(path.Substring(k_patch.Length, path.Length - k_patch.Length - 4), out file))
		{
			return Ciphered(file);
		}
		if (path == k_iforgot)
		{
			return Encoding.UTF8.GetBytes(k_iforgotpage);
		}
		if (path == "/trans")
		{
			return Encoding.UTF8.GetBytes(query["q"] ?? string.Empty);
		}
		status = 404;
		return new byte[0];
	}

	//! The request line and headers, up to the empty line; null when the peer went away first.
	static string ReadHead(Socket sock)
	{
		StringBuilder sb = new StringBuilder();
		byte[] one = new byte[1];
		while (sb.Length < 16384)
		{
			if (sock.Receive(one) <= 0)
			{
				return null;
			}
			sb.Append((char)one[0]);
			int n = sb.Length;
			if (n >= 4 && sb[n - 4] == '\r' && sb[n - 3] == '\n' && sb[n - 2] == '\r' && sb[n - 1] == '\n')
			{
				return sb.ToString();
			}
		}
		return null;
	}

	void PingLoop()
	{
		while (true)
		{
			try
			{
				IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
				m_ping.Receive(ref from);
				lock (m_ping)	// not while Stop closes it
				{
					if (m_ping.Client == null)
					{
						break;
					}
					m_ping.Send(new byte[] { 0 }, 1, from);
				}
			}
			catch (SocketException)
			{
				// a peer gone away (ICMP port unreachable) fails the next receive: go on
				if (m_ping.Client == null)
				{
					break;
				}
			}
			catch (Exception e) when (e is ObjectDisposedException || e is NullReferenceException)
			{
				break;	// closed by Stop (a receive begun as it closed finds no socket)
			}
		}
	}
}
