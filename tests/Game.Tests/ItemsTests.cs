using UnityEngine;
using Xunit;

/// <summary>Job 10, items: the props screen's tabs switch its pages, and a row of the shop buys its item with the gems a
/// new character starts with, into the bundle.</summary>
public class ItemsTests : JobTest
{
	[Fact]
	public void ARowOfTheShopBuysItsItemWithTheStartingGems()
	{
		GameServerChar ch = EnterAsCharacter("Shopper");
		Tap("/UIRoot/M3UIGame/shopButton");
		RunUntilShown("/UIRoot/M3UIProps/M3BoardTab2/tabCheck2", 5);
		Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UIProps/M3BoardTab2/tabCheck2");
		RunUntilShown("/UIRoot/M3UIProps/M3TabShop/TeSV/root/Scroll-000/propctrl/namedLabel", 5);
		Assert.Null(GameObject.Find("/UIRoot/M3UIProps/M3TabBundle"));

		Tap("/UIRoot/M3UIProps/M3TabShop/TeSV/root/Scroll-000/payButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => PropData.s_ItemMap.Count == 1, 5));
		lock (server.m_lock)
		{
			int item = Assert.Single(ch.items).Key;
			Assert.Equal(server.StockGems - (uint)mb.item_map[item].priceDiamond, ch.data.nGem13);
			Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		}
		Tap("/UIRoot/M3UIProps/M3BoardTab2/tabCheck1");
		RunUntilShown("/UIRoot/M3UIProps/M3TabBundle/TeSV/root/Scroll-000/opButton", 5);
		Assert.Null(GameObject.Find("/UIRoot/M3UIProps/M3TabShop"));
		AssertNoScriptException();
	}
}
