using Xunit;

/// <summary>Job 8, research: a research started from a row of the research list finishes when its timer ends.</summary>
public class TechTests : JobTest
{
	[Fact]
	public void ResearchFinishesWhenItsTimerEnds()
	{
		GameServerChar ch = EnterAsCharacter("Scholar");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);
			ch.SetBuild(8, 1, 1);	// the research center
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
		AssertNoScriptException();
	}
}
