using Xunit;

/// <summary>Job 6, the base: a building goes up, and shows its new level when its timer ends.</summary>
public class BaseTests : JobTest
{
	[Fact]
	public void BuildingGoesUpWhenItsTimerEnds()
	{
		GameServerChar ch = EnterAsCharacter("Builder");
		lock (server.m_lock)
		{
			ch.data.byVIP12 = 1;	// a building queue (VIP 1's row; VIP 0's is the tables')
			ch.SetStock(server.StockGems, server.StockResources);
		}
		LoadAgain();
		TapBuildingTool("commandCenter", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/opCreate", 5);
		Tap("/UIRoot/M3BaseUpgrade/opCreate");
		RunUntilShown("/AreaRoot/M3Cityland/Facl/root/commandCenter/TeTimectrl", 5);

		lock (server.m_lock)
		{
			// as long as the build table's minute at VIP 1's speed; then that time passes
			GameServerTimer t = Assert.Single(ch.timers);
			Assert.InRange((int)(t.nEnd - GameServer.Now()), 57, 58);
			t.nEnd = GameServer.Now();
		}
		RunUntilShown("promptBuildFinish", 5);
		Assert.Equal(1, BuildData.GetBuildLevel(7, 1));
		Assert.False(BuildData.GetBuildOnUpgrade(7, 1));
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.builds.Find(b => b.byBuildID1 == 7).byLevel3);
		}
		AssertNoScriptException();
	}
}
