using Xunit;

/// <summary>Job 7 (resources and mines): a site of the mine map opens the list of the mines to build on it.</summary>
public class MineSiteTests : JobTest
{
	[Fact]
	public void AMineSiteOpensTheMinesToBuild()
	{
		EnterAsCharacter("Miner");
		// the command center at level 1 unlocks the first sites
		BuildData.s_BuildingMap[mb.PosAndIDToU16((int)BUILD_ID.eCommandCenter, 1)] = new Build { byBuildID1 = 7, byPos2 = 1, byLevel3 = 1 };
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("/AreaRoot/M3Mineland/Facl/root/mine-1/TeCol", 5);
		Tap("/AreaRoot/M3Mineland/Facl/root/mine-1/TeCol");
		RunUntilShown("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/TeCol", 5);
		Tap("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/TeCol");
		RunUntilShown("/UIRoot/M3UIBuildable/M3TabBuild/tabRoot/M3MineTe-0/Builtin/madeButton", 5);
		AssertNoScriptException();
	}
}
