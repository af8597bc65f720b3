using UnityEngine;
using Xunit;

/// <summary>Lotto: a draw from the lotto tab, paid in gems, its prize in the bag and on the reward popup.</summary>
public class LottoTests : JobTest
{
	[Fact]
	public void ADrawOfTheLottoTabPutsItsPrizeInTheBag()
	{
		GameServerChar ch = EnterAsCharacter("Drawer");
		Tap("/UIRoot/M3UIMicro/TipRoot/Micro-00/TeCol");
		RunUntilShown("/UIRoot/M3UILotto/M3BoardTab3/tabCheck1", 5);
		Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UILotto/M3BoardTab3/tabCheck1");
		// the luxury pool: no limit a day, its price from the lotto table
		int price = mb.lotto_map[3].priceGem;
		RunUntilShown("Lotto-002/lottoButtonLabel  \"" + price + " (G)\"", 5);
		Tap("/UIRoot/M3UILotto/M3TabLotto/LottoRoot/Lotto-002/lottoButton");
		RunUntilShown("/UIRoot/M3GotxxIntro/GotList/TbGots/Got-00/namedLabel", 5);
		lock (server.m_lock)
		{
			int prize = Assert.Single(ch.items).Key;
			Assert.Equal(1, PropData.s_ItemMap[prize].wNum2);
			Assert.Equal(server.StockGems - (uint)price, ch.data.nGem13);
			Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		}
		AssertNoScriptException();
	}

	//! Today's free draw, once used, is locked: its button takes no tap.
	[Fact]
	public void TheFreeDrawUsedTakesNoTap()
	{
		EnterAsCharacter("Drawn");
		Tap("/UIRoot/M3UIMicro/TipRoot/Micro-00/TeCol");
		TapShown("/UIRoot/M3UILotto/M3BoardTab3/tabCheck1");
		RunUntilShown("Lotto-000/lottoButtonLabel", 5);
		Tap("/UIRoot/M3UILotto/M3TabLotto/LottoRoot/Lotto-000/lottoButton");
		Assert.True(RunUntil(() => SLottoSCard.byLotFree3 == mb.lotto_map[1].nTimes, 5));
		Assert.NotNull(Scenes.Tap("/UIRoot/M3UILotto/M3TabLotto/LottoRoot/Lotto-000/lottoButton"));
		AssertNoScriptException();
	}
}
