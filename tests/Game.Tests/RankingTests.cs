using Xunit;

/// <summary>The characters of the world ranked on M3UIForbes, the asker among them.</summary>
public class RankingTests : JobTest
{
	[Fact]
	public void TheCharactersOfTheWorldAreRankedByPower()
	{
		EnterAsCharacter("Ranker");
		GameServerChar rival = new GameServerChar(server.NewID(), "Rival", "another", 1, 2);
		rival.AddShips(1, 10);
		lock (server.m_lock)
			server.m_chars.Add(rival);

		Tap("/UIRoot/M3UIGame/rankButton");
		Assert.True(RunUntil(() => ForbesData.s_LadsMap_power.Count == 2, 5));
		// 10 ships of the power table's 1300 at level 1 against none
		Assert.Equal("Rival", ForbesData.s_LadsMap_power[1].szName2);
		Assert.Equal(13000u, ForbesData.s_LadsMap_power[1].nVal5);
		Assert.Equal("Ranker", ForbesData.s_LadsMap_power[2].szName2);
		Assert.Equal(2, ForbesData.s_LadSelf_power.byLad1);
		RunUntilShown("ladSelf/namedLabel  \"[00FF00]Ranker[-]\"", 5);
		AssertNoScriptException();
	}
}
