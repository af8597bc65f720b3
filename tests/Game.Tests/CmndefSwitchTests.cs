using Xunit;

/// <summary>The parts that cmndef rows switch on: the gift coupon option in the settings (84), the guest
/// login on the account screen (96).</summary>
public class CmndefSwitchTests : JobTest
{
	[Fact]
	public void TheCouponOptionAndTheGuestLoginShow()
	{
		EnterAsCharacter("Switcher");
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-10", 5);

		Tap("/UIRoot/M3UIOption/TbRoot/Opt-01");
		RunUntilShown("/UIRoot/M3UIGlue/acctButton", 10);
		Tap("/UIRoot/M3UIGlue/acctButton");
		RunUntilShown("/UIRoot/ACCOUNT_Select/VisitorButton", 5);
		AssertNoScriptException();
	}
}
