// Stand-in for the game's servers: the console program.
using System;
using System.Threading;

/// <summary>
/// dotnet run --project stubs/GameServer -- [--port N] [--account NAME --password PW] [--version V]
///   [--stock GEMS,RESOURCES] [--te-seconds S] [--patch FOLDER]
/// Runs the stand-in servers on 127.0.0.1:N (45501 by default, the player's default server; 0 takes
/// any free port) until stopped (Ctrl+C). --stock: the gems a new character starts with, and as
/// much of each resource (1000,1000000 by default); --te-seconds: how long a timer lasts when the
/// game's tables give it no length (30 by default); --patch: a folder of tables (NAME.txt, plain, as in
/// Resources/mb/) that the update service offers as the patch (none by default).
/// </summary>
public static class GameServerMain
{
	public static int Main(string[] args)
	{
		int port = 45501;
		string account = null;
		string password = null;
		string version = null;
		string stock = null;
		int teseconds = -1;
		string patch = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
			case "--port": port = int.Parse(args[i + 1]); break;
			case "--account": account = args[i + 1]; break;
			case "--password": password = args[i + 1]; break;
			case "--version": version = args[i + 1]; break;
			case "--stock": stock = args[i + 1]; break;
			case "--te-seconds": teseconds = int.Parse(args[i + 1]); break;
			case "--patch": patch = args[i + 1]; break;
			default:
				Console.Error.WriteLine("unknown option " + args[i]);
				return 2;
			}
		}
		GameServer server = new GameServer(port);
		if (account != null)
		{
			server.AddAccount(account, password ?? string.Empty);
		}
		if (stock != null)
		{
			string[] n = stock.Split(',');
			server.StockGems = uint.Parse(n[0]);
			server.StockResources = n.Length > 1 ? uint.Parse(n[1]) : server.StockResources;
		}
		if (teseconds >= 0)
		{
			server.TimerSeconds = teseconds;
		}
		// the game's own tables (the version, the timers' lengths and prices), read the way the
		// client reads them
		GameServerWorld.Tables();
		// the game's remote log started as the client starts it, before a fight is simulated (no address: it sends nothing)
		GM_TOOL.TcpClient.Load(null);
		server.Version = version;
		server.PatchFolder = patch;
		server.Start();
		Console.WriteLine("game servers and update server on " + GameServer.k_host + ":" + server.Port);
		ManualResetEvent quit = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
		quit.WaitOne();
		server.Stop();
		return 0;
	}
}
