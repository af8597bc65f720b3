using Xunit;

/// <summary>Research: a research started from a row of the research list finishes when its timer ends.</summary>
public class TechTests : JobTest
{
	[Fact]
	public void ResearchFinishesWhenItsTimerEnds()
	{
		GameServerChar ch = EnterAsCharacter("Scholar");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);
			ch.SetBuild(8, 1, 2);	// the research center, at the level that tech 9 needs
		}
		LoadAgain();
		TapBuildingTool("yanjiuyuan", 3);
		RunUntilShown("/UIRoot/M3UITechCenter/M3BoardTab2/tabCheck2", 5);
		WaitForTouch();
		Tap("/UIRoot/M3UITechCenter/M3BoardTab2/tabCheck2");
		// the first row of the research list, then its panel's button
		RunUntilShown("/UIRoot/M3UITechCenter/M3TabTech/TeRoll/Scroll-000/Intro/nameLabel  \"tech_name_1 Lv.0\"", 5);
		Tap("/UIRoot/M3UITechCenter/M3TabTech/TeRoll/Scroll-000/TeCol");
		RunUntilShown("/UIRoot/M3UITechCenter/M3TechBuiltin/madeButton", 5);
		Tap("/UIRoot/M3UITechCenter/M3TechBuiltin/madeButton");
		RunUntilShown("/UIRoot/M3UITechCenter/M3TabTech/TeRoll/Scroll-000/opGE/techCountdown", 5);
		Assert.Single(TechData.s_TechTeMap);

		lock (server.m_lock)
		{
			GameServerTimer t = Assert.Single(ch.timers);
			Assert.Equal(mb.tech_map[mb.PosAndIDToU16(1, 1)].nTimeCount, (int)(t.nEnd - GameServer.Now()), 1.0);
			t.nEnd = GameServer.Now();
		}
		RunUntilShown("Research finished: ", 5);
		Assert.Equal(1, TechData.s_TechMap[1].nLevel);
		Assert.Empty(TechData.s_TechTeMap);
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.data.byTechZLAttack45);
		}

		// tech 9, which the loads don't list: its row, past the list's first screen, opens its panel as a tap would
		M3UI2DParent.Find<M3UITechCenter>().UpdateInfeedTo(9);
		RunUntilShown("/UIRoot/M3UITechCenter/M3TechBuiltin/madeButton", 5);
		Tap("/UIRoot/M3UITechCenter/M3TechBuiltin/madeButton");
		Assert.True(RunUntil(() => TechData.s_TechTeMap.Count == 1, 5));
		lock (server.m_lock)
		{
			Assert.Single(ch.timers).nEnd = GameServer.Now();
		}
		Assert.True(RunUntil(() => TechData.s_TechMap.ContainsKey(9) && TechData.s_TechMap[9].nLevel == 1, 5));
		AssertNoScriptException();
	}
}
