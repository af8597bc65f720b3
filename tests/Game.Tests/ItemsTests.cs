using Xunit;

/// <summary>Job 10, items: an item is bought with the gems a new character starts with.</summary>
public class ItemsTests : JobTest
{
	[Fact]
	public void ItemIsBoughtWithTheStartingGems()
	{
		GameServerChar ch = EnterAsCharacter("Shopper");
		lock (server.m_lock)
		{
			ch.SetStock(server.StockGems, server.StockResources);	// as a new character
		}
		LoadAgain();
		// the boosts' list, whose rows buy an item and use it (the shop's rows are the views')
		Tap("/UIRoot/M3UIMicro/DownRoot/Micro-01/TeCol");
		RunUntilShown("/UIRoot/M3IslandCenter/M3TabBuff/TeList/root/TeBuff-000/opButton", 5);
		Tap("/UIRoot/M3IslandCenter/M3TabBuff/TeList/root/TeBuff-000/opButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");

		RunUntilShown("\"Used ", 5);
		lock (server.m_lock)
		{
			Assert.Equal(server.StockGems - (uint)mb.item_map[506].priceDiamond, ch.data.nGem13);
			Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		}
		AssertNoScriptException();
	}
}
