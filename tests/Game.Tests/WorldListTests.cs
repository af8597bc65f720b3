using Xunit;

/// <summary>Job 4, the world list in the game: the worlds come online.</summary>
public class WorldListTests : JobTest
{
	[Fact]
	public void WorldsComeOnline()
	{
		EnterAsCharacter("Wanderer");
		bool got = false;
		WorldData.SetOnGetAllWorldRst(() => got = true);
		WorldData.ReqGetAllWorld();
		Assert.True(RunUntil(() => got, 5));
		Assert.True(WorldData.CheckServerOpen(1));
		AssertNoScriptException();
	}
}
