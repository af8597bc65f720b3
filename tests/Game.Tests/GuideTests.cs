using Xunit;

/// <summary>Job 28: the tutorial's steps (guide_app) on the guide overlay, from the point that the creation keeps.</summary>
public class GuideTests : JobTest
{
	//! A new character, as the server makes it (its command center and a hero), goes from the command center through
	//! the shipyard, built, and the campaign's first stage to the hero step, whose list holds its hero.
	[Fact]
	public void TheTutorialTakesANewCharacterToItsHeroStep()
	{
		GuideData.SaveGuidePoint(1);
		GameServerChar ch = EnterAsCharacter("Pupil", true);
		foreach (string step in new[] { "Tap the Command Center.", "Tap the build tool of the Command Center.",
			"Close the upgrade screen.", "Tap the Shipyard.", "Tap the build tool of the Shipyard.",
			"Tap Build to put up the Shipyard.", "Tap the Shipyard to build ships.", "Tap the work tool of the Shipyard.",
			"Tap the Ships tab.", "Tap the first ship.", "Close the Shipyard.", "Tap the Campaign button.",
			"Tap the first chapter.", "Tap the first stage.", "Tap the hero slot of your fleet." })
		{
			if (step == "Tap the Shipyard to build ships.")
			{
				RunUntilShown("guideText  \"The Shipyard is being built. It goes on when the build is done.\"", 5);
				lock (server.m_lock)
					Assert.Single(ch.timers).nEnd = GameServer.Now();
			}
			RunUntilShown("guideText  \"" + step + "\"", 5);
			Tap("/UIRoot/M3UIGuide/clickSprite");
		}
		RunUntilShown("guideText  \"Pick the first hero.\"", 5);
		string hero = mb.GetLangByTag(mb_explore_sp.explore_hero_app_map[ch.heroes.Min].szName);
		Assert.Contains("/UIRoot/M3UIPickHero/PickHeroRoot/root/M3Pick-000/Intro/heroName  \"" + hero + "\"", Scenes.Show());
		AssertNoScriptException();
	}

	//! A step that sets the next step while it runs does not run that one too: with no reward to claim, the task
	//! window's close step shows.
	[Fact]
	public void EachStepOfASeriesShowsInTurn()
	{
		GuideData.SaveGuidePoint(201);
		EnterAsCharacter("Claimer");
		RunUntilShown("guideText  \"Tap the Tasks button.\"", 5);

		Tap("/UIRoot/M3UIGuide/clickSprite");
		RunUntilShown("guideText  \"Close the tasks.\"", 5);
		Assert.Equal("guide_204", GuideData.k_GUIDE_POINT);
		AssertNoScriptException();
	}
}
