using System.Linq;
using Xunit;

/// <summary>The tutorial's steps (guide_app) on the guide overlay, from the point that the creation keeps.</summary>
public class GuideTests : JobTest
{
	//! A new character, as the server makes it (its command center, a hero and a speed-up), follows the tutorial to its
	//! end: the command center, the shipyard, built, its first ships, built and sped up with the item, the campaign's
	//! first stage with its hero and fleet, fought and won, the tasks, three mines, each built once the one before is
	//! done (one build at a time at VIP 0), the reward of the task that the ships did, and back to the base.
	[Fact]
	public void TheTutorialTakesANewCharacterToItsEnd()
	{
		GuideData.SaveGuidePoint(1);
		GameServerChar ch = EnterAsCharacter("Pupil", true);
		foreach (string step in new[] { "Tap the Command Center.", "Tap the build tool of the Command Center.",
			"Close the upgrade screen.", "Tap the Shipyard.", "Tap the build tool of the Shipyard.",
			"Tap Build to put up the Shipyard.", "Tap the Shipyard to build ships.", "Tap the work tool of the Shipyard.",
			"Tap the Ships tab.", "Tap the first ship.", "Tap Done to build the ships.",
			"Tap Speed Up on the ships being built.", "Tap Use to finish them with the speed-up item.",
			"Close the Shipyard.", "Tap the Campaign button.", "Tap the first chapter.", "Tap the first stage.",
			"Tap the hero slot of your fleet.", "Pick the first hero.", "Tap OK to take the hero.",
			"Tap Max Power to send your strongest ships.", "Tap Start to fight.", "The fight is over. Tap OK.",
			"Close the chapter.", "Close the campaign.", "Tap the Tasks button.", "Close the tasks.",
			"Tap the switch button to go to your mines.", "Tap the empty plot.", "Pick the mine to build.", "Tap Build.",
			"Tap the next empty plot.", "Pick the mine to build.", "Tap Build.", "Tap the last empty plot.",
			"Pick the mine to build.", "Tap Build.", "Your mines produce resources all the time.",
			"Tap the switch button to go back to your base." })
		{
			if (step == "Tap the Shipyard to build ships.")
			{
				RunUntilShown("guideText  \"The Shipyard is being built. It goes on when the build is done.\"", 5);
				lock (server.m_lock)
					Assert.Single(ch.timers).nEnd = GameServer.Now();
			}
			if (step == "Tap Build.")
			{
				lock (server.m_lock)
					ch.timers.ForEach(t => t.nEnd = GameServer.Now());
				Assert.True(RunUntil(() => BuildData.GetBuildTE_num() == 0, 5));
			}
			if (step == "The fight is over. Tap OK.")
			{
				RunUntilShown("button  /UIRoot/M3UICombat/skipButton\n", 5);
				Tap("/UIRoot/M3UICombat/skipButton");	// as a person skips the fight's playback
			}
			if (step == "Your mines produce resources all the time.")
			{
				RunUntilShown("/UIRoot/M3UIGuide/BoonGotButton", 5);
				Tap("/UIRoot/M3UIGuide/BoonGotButton");
			}
			RunUntilShown("guideText  \"" + step + "\"", 5);
			if (step == "Pick the first hero.")
			{
				string hero = mb.GetLangByTag(mb_explore_sp.explore_hero_app_map[ch.heroes.Min].szName);
				Assert.Contains("/M3Pick-000/Intro/heroName  \"" + hero + "\"", Scenes.Show());
			}
			Tap(step == "Your mines produce resources all the time." ? "/UIRoot/M3UIGuide/TeCol" : "/UIRoot/M3UIGuide/clickSprite");
		}
		Assert.True(RunUntil(() => GuideData.GetGuidePoint() == string.Empty, 5));
		lock (server.m_lock)
		{
			Assert.Equal(GameServerChar.k_task_done, ch.tasks[5]);
			Assert.Equal(3, ch.builds.Count(b => b.byBuildID1 <= (byte)BUILD_ID.eUranium));
		}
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

	//! A skip confirmed while a step's wait runs (the Tasks button tapped, the task window coming) ends the tutorial
	//! there: the step that the wait led to ("Close the tasks.") does not show.
	[Fact]
	public void ASkippedTutorialStaysClosed()
	{
		GuideData.SaveGuidePoint(201);
		EnterAsCharacter("Skipper");
		RunUntilShown("guideText  \"Tap the Tasks button.\"", 5);

		Tap("/UIRoot/M3UIGuide/clickSprite");
		TapShown("/UIRoot/M3UIGuide/closeButton");
		TapShown("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => !Scenes.Show().Contains("guideText"), 5), Scenes.Show());
		Assert.False(RunUntil(() => Scenes.Show().Contains("guideText"), 5), Scenes.Show());
		Assert.Equal(string.Empty, GuideData.GetGuidePoint());
		AssertNoScriptException();
	}
}
