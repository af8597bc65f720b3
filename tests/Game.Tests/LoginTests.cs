using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Logging in: the links to the game's servers, and the world the first login goes to.</summary>
public class LoginTests : JobTest
{
	//! A link whose connect completes at once (a few in a hundred on the loopback) reads the server's settings as one
	//! completed in the handler does, and so goes on to send (its heartbeat, its hello). The links are made here alone,
	//! with no frame of the start, against a link's server end.
	[Fact]
	public void EveryLinkReadsTheServersSettings()
	{
		Thread.Sleep(200);	// the game's link of the test before closes in its own time, on the links' shared state
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// threads that keep the cores busy, as on a loaded machine, where a connect more often completes at once
		CancellationTokenSource busy = new CancellationTokenSource();
		for (int k = 0; k < 2 * System.Environment.ProcessorCount; ++k)
			new Thread(() => { while (!busy.IsCancellationRequested) { } }) { IsBackground = true }.Start();
		try
		{
			for (int i = 0; i < 200; ++i)
			{
				xd_client client = new xd_client();
				client.init();
				client.connect(GameServer.k_host, ((IPEndPoint)listener.LocalEndpoint).Port, GameServer.k_account, GameServer.k_password, 0, "");
				using (Socket sock = listener.AcceptSocket())
				{
					new GameServerLink(sock).SendCfg();
					Assert.True(TickUntil(client, () => sock.Available > 0), "link " + i + " sent nothing");
					// the server ends the link, as its receive sees it, before the next link uses the links' shared state
					sock.Shutdown(SocketShutdown.Send);
					byte[] msg = null;
					Assert.True(TickUntil(client, () => client.dealmsg(ref msg) > 0), "link " + i + " did not end");
				}
			}
		}
		finally
		{
			busy.Cancel();
			listener.Stop();
		}
	}

	//! A link that can't be made, or that the server resets under a pending receive, ends as one the server closes:
	//! its client reports the disconnect, in both of the link's forms.
	[Fact]
	public void ALinkThatFailsOrIsResetEnds()
	{
		byte[] msg = null;
		foreach (bool async in new[] { true, false })
		{
			login.asyncrecv = async;
			xd_client client = new xd_client();
			client.init();
			client.connect("nosuchhost.invalid", 45501, GameServer.k_account, GameServer.k_password, 0, "");
			Assert.True(TickUntil(client, () => client.dealmsg(ref msg) > 0), "a link to no host did not end");
		}

		// the form whose receives end in a callback of their own
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			xd_client client = new xd_client();
			client.init();
			client.connect(GameServer.k_host, ((IPEndPoint)listener.LocalEndpoint).Port, GameServer.k_account, GameServer.k_password, 0, "");
			using (Socket sock = listener.AcceptSocket())
			{
				new GameServerLink(sock).SendCfg();
				Assert.True(TickUntil(client, () => sock.Available > 0), "the link sent nothing");
				sock.LingerState = new LingerOption(true, 0);	// a reset, not an orderly end
				sock.Close();
				Assert.True(TickUntil(client, () => client.dealmsg(ref msg) > 0), "the reset link did not end");
			}
		}
		finally
		{
			listener.Stop();
		}
	}

	static bool TickUntil(xd_client client, System.Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > 2)
				return false;
			client.tick();
			Thread.Sleep(1);
		}
		return true;
	}

	//! With no world picked, the login screen offers the server table's default world, and the login enters it.
	[Fact]
	public void FirstLoginGoesToTheDefaultWorld()
	{
		ChaID.sServerId = 0;	// as in a new process
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		int world = mb.server_goodest_id;
		Assert.Contains("serverLabel  \"" + mb.GetLangByTag(mb.server_map[world].szAreaName) + "\"", Scenes.Show());
		lock (server.m_lock)
			server.m_chars.Add(new GameServerChar(server.NewID(), "Homer", GameServer.k_account, world, 1));
		ChaID.szAcctName = GameServer.k_account;
		ChaID.szPwd = GameServer.k_password;
		Tap("/UIRoot/M3UIGlue/startButton");

		Assert.True(RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20));
		Assert.Equal("Homer", ChaID.szCharName);
		Assert.Equal(world, ChaID.sGuestServerId);
		AssertNoScriptException();
	}

	//! A world picked stays picked when the account is changed in the game, as the login scene and its tables load again.
	[Fact]
	public void ChangingTheAccountKeepsThePickedWorld()
	{
		EnterAsCharacter("Stayer");
		RunUntilShown("/UIRoot/M3UIGame/settingsButton", 10);
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-01", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-01");
		Assert.True(RunUntil(() => Application.loadedLevelName == "LoginScene" && login.m_s == login.status.waitlogin, 20));
		RunUntilShown("/UIRoot/M3UIGlue/startButton", 10);
		ChaID.szAcctName = GameServer.k_account;	// as EnterAsCharacter logged in
		ChaID.szPwd = GameServer.k_password;
		Tap("/UIRoot/M3UIGlue/startButton");

		Assert.True(RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20));
		Assert.Equal(1, ChaID.sGuestServerId);
		Assert.Equal("Stayer", ChaID.szCharName);
		AssertNoScriptException();
	}
}
