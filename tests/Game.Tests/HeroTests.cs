using Xunit;

/// <summary>Heroes (job 11): a hero is got through the explore.</summary>
public class HeroTests : JobTest
{
	[Fact]
	public void GotHeroOpensTheExplore()
	{
		EnterAsCharacter("Captain");
		RunUntilShown("/UIRoot/M3UIGame/heroButton", 10);
		Tap("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("/UIRoot/M3UICaptain/M3TabHero/heroGotHero", 5);
		Tap("/UIRoot/M3UICaptain/M3TabHero/heroGotHero");

		RunUntilShown("/UIRoot/M3UILotto/M3TabExplore/exploreButton", 5);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UICaptain>().DepthInBackground, 5));
		AssertNoScriptException();
	}
}
