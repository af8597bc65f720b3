using Xunit;

/// <summary>Settings (job 27): the settings screen, from the options.</summary>
public class SettingsTests : JobTest
{
	//! Closed, the settings open again and stay (the close's callbacks once ran again as they scaled in).
	[Fact]
	public void SettingsOpenAgainAfterTheyWereClosed()
	{
		EnterAsCharacter("Tuner");
		RunUntilShown("/UIRoot/M3UIGame/settingsButton", 10);
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-03", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntilShown("/UIRoot/M3UISettings/closeButton", 5);
		Tap("/UIRoot/M3UISettings/closeButton");
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UISettings>().DepthInBackground, 5));

		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntil(() => false, 2);	// the scale-in ends
		RunUntilShown("/UIRoot/M3UISettings/closeButton", 0);
		AssertNoScriptException();
	}
}
