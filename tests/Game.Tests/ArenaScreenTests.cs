using Xunit;

/// <summary>Job 19 (arena): the arena screen lists its opponents and switches to the defence.</summary>
public class ArenaScreenTests : JobTest
{
	[Fact]
	public void TheArenaListsItsOpponentsAndSwitchesToTheDefence()
	{
		EnterAsCharacter("Gladiator");
		ArenaData.s_ArenaMap[12] = new ArenaSCard { nID1 = 12, qwChaID2 = 99, szName3 = "Rival", byLevel5 = 3 };
		// as the arena's activity opens it on the arena's reply
		M3UIArena arena = M3UI2DParent.GetOrCreateFrame<M3UIArena>();
		arena.ToSlide(M3UI2DParent.DEPTH_TOP2);
		arena.Build();
		RunUntilShown("/UIRoot/M3UIArena/M3TabMatch/TeRoll/Scroll-000/namedLabel  \"Rival\"", 5);

		Tap("/UIRoot/M3UIArena/M3BoardTab3/tabCheck3");
		RunUntilShown("/UIRoot/M3UIArena/M3TabArena/TeDefendRoot/root/M3Defend-000/boxCol", 5);
		Assert.DoesNotContain("Rival", Scenes.Show());
		AssertNoScriptException();
	}
}
