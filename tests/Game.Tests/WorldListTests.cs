using Xunit;

/// <summary>Job 4, the world list in the game: from the world map's search bar, the worlds online on their tiles.</summary>
public class WorldListTests : JobTest
{
	[Fact]
	public void TheWorldListShowsTheWorldsOnline()
	{
		EnterAsCharacter("Wanderer");
		RunUntilShown("/UIRoot/M3UIGame/worldButton", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("/UIRoot/M3UISearch/ButtonCard/serverButton", 10);
		Tap("/UIRoot/M3UISearch/ButtonCard/serverButton");
		RunUntilShown("ServerIcon(Clone)/BDserver/serverLabel  \"# 001\"", 5);
		Assert.True(WorldData.CheckServerOpen(1));
		AssertNoScriptException();
	}
}
