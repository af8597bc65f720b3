using Xunit;

/// <summary>Job 27, settings: the allies' gift switch is kept for the next start.</summary>
public class SettingsTests : JobTest
{
	[Fact]
	public void AlliesGiftSwitchIsKept()
	{
		GameServerChar ch = EnterAsCharacter("Giver");
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-03", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntilShown("/UIRoot/M3UISettings/alliesGiftChecked", 5);
		Tap("/UIRoot/M3UISettings/alliesGiftChecked");
		RunUntilShown("alliesGiftChecked/Label  \"open_setting\"", 5);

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
