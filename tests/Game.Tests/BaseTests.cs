using Xunit;

/// <summary>Job 6, the base: a building goes up at VIP 0 (the build queue of the vip table's VIP-0 row, no gem offer),
/// and shows its new level when its timer ends.</summary>
public class BaseTests : JobTest
{
	[Fact]
	public void BuildingGoesUpWhenItsTimerEnds()
	{
		GameServerChar ch = EnterAsCharacter("Builder");
		TapBuildingTool("commandCenter", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/opCreate", 5);
		RunUntilShown("Micro-02/propLabel  \"0/1\"", 5);
		Tap("/UIRoot/M3BaseUpgrade/opCreate");
		RunUntilShown("/AreaRoot/M3Cityland/Facl/root/commandCenter/TeTimectrl", 5);
		Assert.DoesNotContain("M3UIConfirm", Scenes.Show());

		lock (server.m_lock)
		{
			// as long as the build table's minute; then that time passes
			GameServerTimer t = Assert.Single(ch.timers);
			Assert.InRange((int)(t.nEnd - GameServer.Now()), 59, 60);
			t.nEnd = GameServer.Now();
		}
		RunUntilShown("has reached level 1", 5);
		Assert.Equal(1, BuildData.GetBuildLevel(7, 1));
		Assert.False(BuildData.GetBuildOnUpgrade(7, 1));
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.builds.Find(b => b.byBuildID1 == 7).byLevel3);
		}
		AssertNoScriptException();
	}
}
