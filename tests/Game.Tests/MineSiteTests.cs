using Xunit;

/// <summary>Job 7 (resources and mines): a site of the mine map, opened by the command center, takes a mine from the
/// list of the mines to build, which stands there when its timer ends.</summary>
public class MineSiteTests : JobTest
{
	[Fact]
	public void AMineIsBuiltOnASite()
	{
		GameServerChar ch = EnterAsCharacter("Miner");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);	// the command center at level 1 unlocks the first sites
		}
		LoadAgain();
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("/AreaRoot/M3Mineland/Facl/root/mine-1/TeCol", 5);
		Tap("/AreaRoot/M3Mineland/Facl/root/mine-1/TeCol");
		RunUntilShown("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/TeCol", 5);
		Tap("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/TeCol");
		RunUntilShown("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/Builtin/madeButton", 5);
		Tap("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/Builtin/madeButton");
		RunUntilShown("/AreaRoot/M3Mineland/Facl/root/mine-1/TeTimectrl", 5);
		lock (server.m_lock)
		{
			cts_char_addbuild_t mine = (cts_char_addbuild_t)Assert.Single(ch.timers).request;
			Assert.Equal(1, mine.byBuildID2);
			ch.timers[0].nEnd = GameServer.Now();
		}
		RunUntilShown("build_name_1 has reached level 1", 5);
		Assert.Contains(BuildData.s_BuildingMap.Values, b => b.byBuildID1 == 1 && b.byLevel3 == 1);
		AssertNoScriptException();
	}
}
