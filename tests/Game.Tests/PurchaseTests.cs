using Xunit;

/// <summary>Purchases: a pack of gems bought from the gem shop is never paid by the store; the wait of cmndef 604
/// ends in the failed purchase's notice, and the gems stay as they were.</summary>
public class PurchaseTests : JobTest
{
	[Fact]
	public void APurchaseTheStoreNeverPaysEndsInItsNotice()
	{
		EnterAsCharacter("Buyer");
		uint gems = ChaID.sData.nGem13;
		Tap("/UIRoot/M3InfoBar/payButton");
		RunUntilShown("/UIRoot/M3UIGem/TabMonth/SvPayGem/root/Gem-01", 5);
		Tap("/UIRoot/M3UIGem/TabMonth/SvPayGem/root/Gem-01");
		RunUntilShown("== IAPWaiting", 5);
		RunUntilShown("promptLabel  \"cost_fail\"", xd_gameware.GetCmndef(604, 60) + 5);
		Assert.Equal(gems, ChaID.sData.nGem13);
		AssertNoScriptException();
	}
}
