using Xunit;

/// <summary>Job 11, heroes: with none, the hero screen's got-hero opens the explore; a hero found exploring and kept
/// joins the heroes (the explore's own requests).</summary>
public class HeroesTests : JobTest
{
	[Fact]
	public void GotHeroOpensTheExploreAndAFindKeptJoinsTheHeroes()
	{
		GameServerChar ch = EnterAsCharacter("Finder");
		RunUntilShown("/UIRoot/M3UIGame/heroButton", 10);
		Tap("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("/UIRoot/M3UICaptain/M3TabHero/heroGotHero", 5);
		Tap("/UIRoot/M3UICaptain/M3TabHero/heroGotHero");
		RunUntilShown("/UIRoot/M3UILotto/M3TabExplore/exploreButton", 5);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UICaptain>().DepthInBackground, 5));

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
