using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The base of the tests of the jobs: the start (player/Scenes) against the server stand-in, in real time.</summary>
public abstract class JobTest : EngineTest
{
	protected readonly GameServer server = new GameServer(0);

	protected JobTest()
	{
		server.Start();
		login.firstconnect = true;	// as in a new process
		Scenes.SetServer(GameServer.k_host, server.Port);
		Scenes.Register();
		M3GlueRoot.Bind(M3GlueRoot.k_lanucher);
		Application.LoadLevel("LoginScene");
	}

	public override void Dispose()
	{
		net.Close();
		Thread.Sleep(200);	// the link's last receive comes back, aborted, before the next test's link is made
		base.Dispose();
		server.Stop();
	}

	//! Frames in real time, as the start runs them (the game's waits are in game time, the server's answers come in
	//! real time), until done, or false after that many seconds.
	protected static bool RunUntil(Func<bool> done, double seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		double due = 0.0;
		while (!done())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Player.Frame();
			due += 1.0 / 30;
			int ms = (int)((due - clock.Elapsed.TotalSeconds) * 1000.0);
			if (ms > 0)
				Thread.Sleep(ms);
		}
		return true;
	}

	//! Into the game as a character the server already keeps in world 1, with a new character's stock (the way a later
	//! start goes), in seconds; made: with what the server's creation gives a character too (SetStart), else no
	//! building and no hero.
	protected GameServerChar EnterAsCharacter(string name, bool made = false)
	{
		GameServerChar ch = new GameServerChar(server.NewID(), name, GameServer.k_account, 1, 1);
		ch.SetStock(server.StockGems, server.StockResources);
		lock (server.m_lock)
			server.m_chars.Add(ch);
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		if (made)
			ch.SetStart();	// once the launcher has read the tables
		ChaID.szAcctName = GameServer.k_account;
		ChaID.szPwd = GameServer.k_password;
		ChaID.sServerId = 1;
		Tap("/UIRoot/M3UIGlue/startButton");
		Assert.True(RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20));
		return ch;
	}

	//! The character's data loaded again, as the next start loads it (what a test set on the server's character
	//! comes to the game).
	protected static void LoadAgain()
	{
		bool loaded = false;
		UpgradeData.AddOnChaLoadRst(() => loaded = true, true);
		M3CC_RC.Init();
		Assert.True(RunUntil(() => loaded, 5));
	}

	//! A tap on a building of the city, then on one of the tools (1 to 4) that come round it once they have.
	protected static void TapBuildingTool(string building, int tool)
	{
		M3BaseTool.BBID = 0;
		Tap("/AreaRoot/M3Cityland/Facl/root/" + building + "/TeCol");
		Assert.True(RunUntil(() => M3BaseTool.BBID != 0, 5));
		Tap("/AreaRoot/M3Cityland/ScrollObject/CityBaseTool/ToolGo/Tool-" + tool);
	}

	//! The activity of that row of the activity list (M3UIActivity) gone to, as its go button does.
	protected static void GoToActivity(int row)
	{
		string go = "/UIRoot/M3UIActivity/TeRoll/Scroll-" + row.ToString("D3") + "/goButton";
		Tap("/UIRoot/M3UIMicro/TipRoot/Micro-01/TeCol");
		RunUntilShown(go, 5);
		Player.Frame();	// the row takes its activity as it starts
		Tap(go);
	}

	//! A fleet slot (its boxCol) tapped, and the first kind of ship of the list that opens put in it, all of that kind;
	//! a slot that holds ships already (the game puts the last fight's fleet back) is emptied first by a tap.
	protected static void PickShips(string slot)
	{
		RunUntilShown(slot, 5);
		Player.Frame();	// the screen starts before it is tapped
		if (Scenes.Show().Contains(slot.Replace("/boxCol", "/StickLeft/Label")))
			Tap(slot);
		Tap(slot);
		RunUntilShown("/UIRoot/M3UIWarship/tabWarshipRoot/root/M3Warship-000", 5);
		Tap("/UIRoot/M3UIWarship/tabWarshipRoot/root/M3Warship-000");
		Tap("/UIRoot/M3UIWarship/okButton");
	}

	//! The fight's screen up with no script exception so far, and its replay ended as the server's simulation did, with
	//! the same check sum (the playback on to the result's screen is CampaignTests').
	protected void AssertFightReplayed()
	{
		RunUntilShown("== M3UICombat", 5);
		AssertNoScriptException();
		Assert.True(RunUntil(() => CombatSCard.combat_allover, 5));
		Assert.Equal((int)CombatSCard.nCheckSum6, CombatSCard.combat_nCheckSum);
	}

	//! Until the screen takes taps again (a frame that opens, or the camera that moves when one closes, holds them).
	protected static void WaitForTouch()
	{
		Assert.True(RunUntil(() => !NGUITools.GetActive(M3GameTe.dummyUI.gameObject), 5));
	}

	//! A tap on the object at that path, as the start's tap; fails when there is none.
	protected static void Tap(string path)
	{
		string failed = Scenes.Tap(path);
		Assert.True(failed == null, failed + "\n" + Scenes.Show());
	}

	//! A tap once the object is shown, the screens have slid in (the taps are let through again) and a frame has
	//! filled the rows, as a person sees them.
	protected static void TapShown(string path)
	{
		RunUntilShown(path, 5);
		Assert.True(RunUntil(() => M3GameTe.dummyUI.DepthInBackground, 5));
		Player.Frame();
		Tap(path);
	}

	//! Frames until the screen shows that text (a path, a label's text), or fails with what it shows.
	protected static void RunUntilShown(string text, double seconds)
	{
		Assert.True(RunUntil(() => Scenes.Show().Contains(text), seconds), "not shown: " + text + "\n" + Scenes.Show());
	}
}

/// <summary>The launcher, the login and the new account through the start.</summary>
public class StartTests : JobTest
{
	[Fact]
	public void LauncherGoesOnToTheLoginScreen()
	{
		Player.Frame();
		M3Lanucher launcher = M3UI2DParent.Find<M3Lanucher>();
		Assert.NotNull(launcher);
		Assert.Contains("M3Lanucher", Scenes.Show());

		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null && launcher == null, 20));
		Assert.Equal(login.status.waitlogin, login.m_s);
		Assert.Contains("/UIRoot/M3UIGlue/startButton", Scenes.Show());
		AssertNoScriptException();
	}

	//! Through the login screen as a new account, its character created under that name, into the game.
	static void EnterAsNewCharacter(string name)
	{
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		UICamera.SimulateClick(GameObject.Find("/UIRoot/M3UIGlue/startButton"));
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3Blackearth>() != null, 20));
		// the story before the creation, its guide steps going on by themselves
		Assert.True(RunUntil(() => GameObject.Find("/UIRoot/M3UICreate/okayButton") != null, 60));
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3UICreate/X"), name, true);
		UICamera.SimulateClick(GameObject.Find("/UIRoot/M3UICreate/okayButton"));

		Assert.True(RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20));
	}

	[Fact]
	public void NewAccountCreatesACharacterAndReachesTheGame()
	{
		EnterAsNewCharacter("Tester");
		Assert.Equal("Tester", ChaID.szCharName);
		Assert.NotNull(server.FindChar("Tester"));
		Assert.True(RunUntil(() => Scenes.Show().Contains("playerNamed  \"Tester\""), 5));
		AssertNoScriptException();
	}

	[Fact]
	public void WhatThePlayerBuildsComesBackOnTheNextLoad()
	{
		EnterAsNewCharacter("Builder");
		bool built = false;
		BuildData.onAckBuildUpgradeRst = (te, timeout) => built = true;
		BuildData.ReqBuildUpgrade(3, 7, 1);	// no higher than the command center
		Assert.True(RunUntil(() => built, 5));

		BuildData.s_BuildingMap.Clear();
		LoadAgain();
		// at the level below while its timer runs, the timer with it
		Assert.Equal(0, BuildData.s_BuildingMap[mb.PosAndIDToU16(3, 7)].byLevel3);
		Assert.Equal(1, BuildData.s_BuildingTeMap[mb.PosAndIDToU16(3, 7)].byLevel4);
		AssertNoScriptException();
	}

	[Fact]
	public void WrongPasswordIsRefusedOnTheLoginScreen()
	{
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		ChaID.szAcctName = GameServer.k_account;
		ChaID.szPwd = "not " + GameServer.k_password;
		UICamera.SimulateClick(GameObject.Find("/UIRoot/M3UIGlue/startButton"));

		Assert.True(RunUntil(() => Scenes.Show().Contains("\"password is wrong\""), 10));
		Assert.False(net.checkConnect());
		Assert.Equal(login.status.waitlogin, login.m_s);
		Assert.Contains("/UIRoot/M3UIGlue/startButton", Scenes.Show());
		AssertNoScriptException();
	}
}
