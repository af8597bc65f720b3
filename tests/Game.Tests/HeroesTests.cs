using Xunit;

/// <summary>Job 11, heroes: with none, the hero screen's got-hero opens the explore; a hero found exploring and kept
/// joins the heroes of the hero screen.</summary>
public class HeroesTests : JobTest
{
	[Fact]
	public void AHeroFoundExploringAndKeptJoinsTheHeroScreen()
	{
		GameServerChar ch = EnterAsCharacter("Finder");
		Tap("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("/UIRoot/M3UICaptain/M3TabHero/heroGotHero", 5);
		Tap("/UIRoot/M3UICaptain/M3TabHero/heroGotHero");
		RunUntilShown("/UIRoot/M3UILotto/M3TabExplore/exploreButton", 5);
		Tap("/UIRoot/M3UILotto/M3TabExplore/exploreButton");
		// the roll over the cards stops on the find, which waits for the choice
		RunUntilShown("/UIRoot/M3UILotto/M3TabExplore/flashSCard/keepButton", 10);
		int hero = SExplorSCard.LootID;
		Assert.Equal(2, mb_explore_sp.explore_hero_app_map[hero].open);
		Tap("/UIRoot/M3UILotto/M3TabExplore/flashSCard/keepButton");
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap.ContainsKey(hero), 5));
		Assert.Contains(hero, ch.heroes);
		Assert.DoesNotContain("flashSCard/keepButton", Scenes.Show());

		Tap("/UIRoot/M3UILotto/M3BoardTab3/closeButton");
		Tap("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("M3TabHero/TeSV/root/Scroll-000/Intro/heroName  \"" + mb.GetLangByTag(mb_explore_sp.explore_hero_app_map[hero].szName), 5);
		Assert.DoesNotContain("heroGotHero", Scenes.Show());
		AssertNoScriptException();
	}
}
