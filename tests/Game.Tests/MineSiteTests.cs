using Xunit;

/// <summary>Resources and mines: a site of the mine map, opened by the command center, takes a mine from the
/// list of the mines to build, which stands there when its timer ends; what it makes is still there after a
/// restart, and goes on growing on the screen.</summary>
public class MineSiteTests : JobTest
{
	[Fact]
	public void AMineIsBuiltOnASiteAndWhatItMakesIsKept()
	{
		GameServerChar ch = EnterAsCharacter("Miner");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);	// the command center at level 1 unlocks the first sites
			ch.data.nMetal15 = 1000;	// below the capacity, once the mine is paid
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

		M3CC_BUFF_post.Clear();	// no office's percent, as at a new start (an earlier test's king may have given one)
		// two minutes of the screen's count (the mine's and the command center's res rows a minute), and on the server
		M3InfoBar.GameTe_callback(0);
		M3InfoBar.GameTe_callback(0);
		uint shown = ChaID.sData.nMetal15;
		int minute = mb.res_map[mb.PosAndIDToU16(1, 1)].nVal + mb.res_map[mb.PosAndIDToU16(7, 1)].nVal;
		Assert.Equal(500 + 2 * minute, (int)shown);
		lock (server.m_lock)
		{
			ch.nGrownAt -= 120;
		}
		RESOURCE_GrowTe.SetZeroGrowPoint();	// no growth counted yet, as at a new start
		RESOURCE_GrowTe.ccResAddition = 0;
		LoadAgain();
		Assert.Equal(shown, ChaID.sData.nMetal15);
		M3InfoBar.GameTe_callback(0);	// and it goes on growing on the screen
		Assert.Equal(shown + minute, ChaID.sData.nMetal15);
		lock (server.m_lock)
		{
			Assert.Equal(shown, ch.data.nMetal15);
		}
		AssertNoScriptException();
	}
}
