using Xunit;

/// <summary>Job 28: the tutorial's steps (guide_app) on the guide overlay, from the point that the creation keeps.</summary>
public class GuideTests : JobTest
{
	[Fact]
	public void TheTutorialShowsItsStepsAfterTheCreation()
	{
		GuideData.SaveGuidePoint(1);
		EnterAsCharacter("Pupil");
		RunUntilShown("guideText  \"Tap the Command Center.\"", 5);

		Tap("/UIRoot/M3UIGuide/clickSprite");
		RunUntilShown("guideText  \"Tap the build tool of the Command Center.\"", 5);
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
