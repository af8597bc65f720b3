using Xunit;

/// <summary>Job 24 (gifts): the gift of the HUD shows its rewards in the reward popup.</summary>
public class RewardPopupTests : JobTest
{
	[Fact]
	public void TheGiftOpensTheRewardPopupWithItsSlots()
	{
		EnterAsCharacter("Lucky");
		Tap("/UIRoot/M3GiftShake/shake");
		RunUntilShown("/UIRoot/M3GotxxIntro/TeCol", 5);
		M3GotxxIntro popup = M3UI2DParent.Find<M3GotxxIntro>();
		Assert.All(popup.GotList.GetTab(), slot => Assert.NotNull(slot));
		AssertNoScriptException();
	}
}
