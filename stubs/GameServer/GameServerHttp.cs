// Stand-in for the game's update server (and the chat translation server it names): HTTP on
// 127.0.0.1, with no files to patch.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Answers what patcher asks, in its order:
/// - login.url ("/update?clitype=..&amp;cliver=..&amp;platform=.."): the base URL of the patch files;
/// - base + "index.txt.md5" and base + "index.txt": an index with its version line and no file
///   (the index goes through xd_gameware.Cipher as the client undoes it; the md5 is of the plain
///   text, which the client checks after undoing it);
/// - login.url + "&amp;gps=1": "host:port" of the access server (GameServer.Port);
/// - login.url + "&amp;trans=1": "host:port" of the translation server, this one;
/// - "/trans?to=..&amp;q=..": the text back as it came (no translation is made).
/// </summary>
public class GameServerHttp
{
	const string k_patch = "/patch/";

	GameServer m_server;
	HttpListener m_listener;
	Thread m_thread;
	int m_port;
	byte[] m_index;
	string m_indexmd5;

	public int Port { get { return m_port; } }

	public GameServerHttp(GameServer server, int port)
	{
		m_server = server;
		m_port = port;
		string plain = DateTime.UtcNow.ToString("yyyy-M-d HH:mm:ss") + "\r\n";
		byte[] index = Encoding.UTF8.GetBytes(plain);
		m_indexmd5 = new xd_md5().digest_str(index);
		xd_gameware.Cipher(ref index, true);
		m_index = index;
	}

	public void Start()
	{
		if (m_port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		m_listener = new HttpListener();
		m_listener.Prefixes.Add("http://" + GameServer.k_host + ":" + m_port + "/");
		m_listener.Start();
		m_thread = new Thread(Loop);
		m_thread.IsBackground = true;
		m_thread.Name = "GameServer http";
		m_thread.Start();
	}

	public void Stop()
	{
		if (m_listener != null)
		{
			m_listener.Close();
		}
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try
			{
				ctx = m_listener.GetContext();
			}
			catch (Exception)
			{
				break;
			}
			try
			{
				Answer(ctx);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer http: " + e.Message);
			}
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		var query = ctx.Request.QueryString;
		byte[] body = null;
		string host = GameServer.k_host;
		if (path == "/update")
		{
			if (query["gps"] != null)
			{
				body = Encoding.UTF8.GetBytes(host + ":" + m_server.Port);
			}
			else if (query["trans"] != null)
			{
				body = Encoding.UTF8.GetBytes(host + ":" + m_port);
			}
			else
			{
				body = Encoding.UTF8.GetBytes("http://" + host + ":" + m_port + k_patch);
			}
		}
		else if (path == k_patch + "index.txt.md5")
		{
			body = Encoding.UTF8.GetBytes(m_indexmd5);
		}
		else if (path == k_patch + "index.txt")
		{
			body = m_index;
		}
		else if (path == "/trans")
		{
			body = Encoding.UTF8.GetBytes(query["q"] ?? string.Empty);
		}

		HttpListenerResponse rsp = ctx.Response;
		if (body == null)
		{
			rsp.StatusCode = 404;
			body = new byte[0];
		}
		rsp.ContentType = "text/plain; charset=utf-8";
		rsp.ContentLength64 = body.Length;
		rsp.OutputStream.Write(body, 0, body.Length);
		rsp.Close();
	}
}
