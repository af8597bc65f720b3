using Xunit;

/// <summary>Job 11, heroes: a hero found exploring and kept (the explore tab is not reachable by taps yet: its own requests).</summary>
public class HeroesTests : JobTest
{
	[Fact]
	public void AnExploreFindKeptJoinsTheHeroes()
	{
		GameServerChar ch = EnterAsCharacter("Finder");
		bool found = false;
		HeroSData.onAckExploreGotRst = () => found = true;
		HeroSData.ReqGetExplore(0);
		Assert.True(RunUntil(() => found, 5));
		int hero = SExplorSCard.LootID;
		Assert.Equal(2, mb_explore_sp.explore_hero_app_map[hero].open);
		Assert.Equal(0, SExplorSCard.nResTimes);

		int kept = -1;
		HeroSData.onAckExploreChoiceRst = (byClass, loots) => kept = byClass;
		HeroSData.ReqExploreChoice(1);
		Assert.True(RunUntil(() => kept >= 0, 5));
		Assert.Equal(mb_explore_sp.explore_hero_app_map[hero].nStars, kept);

		HeroSData.ReqGetHero();
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap.ContainsKey(hero), 5));
		Assert.Contains(hero, ch.heroes);

		// the next exploration counts the one used, and finds a hero not held yet
		found = false;
		HeroSData.onAckExploreGotRst = () => found = true;
		HeroSData.ReqGetExplore(0);
		Assert.True(RunUntil(() => found, 5));
		Assert.Equal(1, SExplorSCard.nResTimes);
		Assert.NotEqual(hero, SExplorSCard.LootID);
		AssertNoScriptException();
	}
}
