using Xunit;

/// <summary>Job 27, settings: the settings screen, from the options.</summary>
public class SettingsTests : JobTest
{
	//! The allies' gift switch is kept for the next load; closed, the settings open again and stay (the close's
	//! callbacks once ran again as they scaled in).
	[Fact]
	public void AlliesGiftSwitchIsKeptAndTheSettingsOpenAgain()
	{
		GameServerChar ch = EnterAsCharacter("Giver");
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-03", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntilShown("/UIRoot/M3UISettings/alliesGiftChecked", 5);
		Tap("/UIRoot/M3UISettings/alliesGiftChecked");
		RunUntilShown("alliesGiftChecked/Label  \"open_setting\"", 5);

		Tap("/UIRoot/M3UISettings/closeButton");
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UISettings>().DepthInBackground, 5));
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntil(() => false, 2);	// the scale-in ends
		RunUntilShown("/UIRoot/M3UISettings/closeButton", 0);

		ChaID.sData.byGift116 = 0;
		LoadAgain();
		Assert.Equal(1, ChaID.sData.byGift116);
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.data.byGift116);
		}
		AssertNoScriptException();
	}
}
