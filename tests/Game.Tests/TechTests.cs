using Xunit;

/// <summary>Job 8, research: a research finishes when its timer ends.</summary>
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
		RunUntilShown("/UIRoot/M3UITechCenter", 5);
		// the research of tech 1, as a row of the research list asks it (M3TechBuiltin)
		TechData.ReqAddTech(1, 1);
		Assert.True(RunUntil(() => TechData.s_TechTeMap.Count == 1, 5));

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
