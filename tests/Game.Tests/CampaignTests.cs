using System;
using UnityEngine;
using Xunit;

/// <summary>The campaign (job 14) and its fights (job 13) through the start.</summary>
public class CampaignTests : JobTest
{
	[Fact]
	public void Explore()
	{
		GameServerChar ch = new GameServerChar(server.NewID(), "Admiral", GameServer.k_account, 1, 1);
		ch.data.nGameLvl62 = 100;
		ch.data.byEnergyRT63 = 5;
		ch.AddShips(1, 50);
		lock (server.m_lock)
			server.m_chars.Add(ch);
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		ChaID.szAcctName = GameServer.k_account;
		ChaID.szPwd = GameServer.k_password;
		ChaID.sServerId = 1;
		Tap("/UIRoot/M3UIGlue/startButton");
		bool ok = RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20);
		Console.WriteLine("=====0 " + login.m_s + " " + Application.loadedLevelName + "\n" + Scenes.Show());
		lock (server.m_lock)
		{
			ch.stars[101] = 2;
			ch.AddShips(1, 50);
			ch.data.byEnergyRT63 = 5;
		}
		RunUntil(() => false, 2);
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntil(() => false, 4);
		Console.WriteLine("=====1\n" + Scenes.Show());
		Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000");
		RunUntil(() => false, 3);
		Console.WriteLine("=====2\n" + Scenes.Show());
		Tap("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol");
		RunUntil(() => false, 3);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnMaxForces");
		RunUntil(() => false, 1);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		RunUntil(() => false, 8);
		Console.WriteLine("=====3\n" + Scenes.Show());
		AssertNoScriptException();
	}
}
