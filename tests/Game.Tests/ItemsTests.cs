using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Items: the props screen's tabs switch its pages, a row of the shop buys its item with the gems a
/// new character starts with, into the bundle; the workshop makes items.</summary>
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

	//! The workshop (its tool on a built workshop) makes as many of an item as its slider gives, in the making queue of
	//! both sides, its price in gold taken.
	[Fact]
	public void TheWorkshopMakesItems()
	{
		GameServerChar ch = EnterAsCharacter("Maker");
		lock (server.m_lock)
		{
			ch.SetBuild((byte)BUILD_ID.eCommandCenter, 1, 5);
			ch.SetBuild((byte)BUILD_ID.eStrongHold, 1, 1);
		}
		LoadAgain();
		TapBuildingTool("zhi_zao_zhong_xin", 3);
		RunUntilShown("/UIRoot/M3UIWorkshop/M3BoardTab3/tabCheck2", 5);
		Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UIWorkshop/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/M3UIWorkshop/M3TabPropList/TeSV/root/Scroll-000/TeCol", 5);
		Tap("/UIRoot/M3UIWorkshop/M3TabPropList/TeSV/root/Scroll-000/TeCol");
		RunUntilShown("/UIRoot/M3UIWorkshop/M3PropBuiltin/madeCountLabel", 5);	// the count its slider gives
		uint gold = ChaID.sData.nGold14;
		Tap("/UIRoot/M3UIWorkshop/M3PropBuiltin/madeButton");
		Assert.True(RunUntil(() => PropData.s_ItemTeMap.Count == 1, 5));
		TEMadeItem made = PropData.s_ItemTeMap.Values.First();
		lock (server.m_lock)
		{
			Assert.Single(ch.timers, t => t.qwTEID == made.qwID1 && t.request is cts_char_madeitem_t);
			Assert.Equal(ch.data.nGold14, ChaID.sData.nGold14);
		}
		Assert.True(ChaID.sData.nGold14 < gold);
		AssertNoScriptException();
	}

	//! A resource item of the bundle used: what it gives is counted on the server as on the screen, so the next load
	//! shows it too.
	[Fact]
	public void AResourceItemUsedIsStillCountedAtTheNextLoad()
	{
		GameServerChar ch = EnterAsCharacter("User");
		lock (server.m_lock)
		{
			ch.AddItems(1, 1);
			ch.data.nMetal15 = 1500;
		}
		LoadAgain();
		M3CC_SHOP_LIST.IDs_item_cate = 0;	// the bundle's items of every kind, as at a new start (an earlier test may have picked one)
		Tap("/UIRoot/M3UIGame/shopButton");
		RunUntilShown("/UIRoot/M3UIProps/M3TabBundle/TeSV/root/Scroll-000/opButton", 5);
		Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UIProps/M3TabBundle/TeSV/root/Scroll-000/opButton");
		Assert.True(RunUntil(() => PropData.s_ItemMap.Count == 0, 5));
		uint metal = 1500 + (uint)mb.item_map[1].giveMetal;
		Assert.Equal(metal, ChaID.sData.nMetal15);
		LoadAgain();
		Assert.Equal(metal, ChaID.sData.nMetal15);
		AssertNoScriptException();
	}
}
