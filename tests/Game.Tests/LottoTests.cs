using System.Linq;
using Xunit;

/// <summary>
/// Job 23, lotto: a draw (the lotto tab is not reachable by taps yet: its own requests; the reward popup's view
/// lacks its slots yet, so the draw's own callback is not waited for).
/// </summary>
public class LottoTests : JobTest
{
	[Fact]
	public void ADrawPutsItsPrizeInTheBagAndCountsForTheDay()
	{
		GameServerChar ch = EnterAsCharacter("Drawer");
		ch.data.nGem13 = 100;
		LottoData.ReqLottoStart(1);
		int prize = 0;
		Assert.True(RunUntil(() => ch.items.Count > 0 && PropData.s_ItemMap.ContainsKey(prize = ch.items.Keys.First()), 5));
		Assert.Equal(1, PropData.s_ItemMap[prize].wNum2);
		Assert.Equal(100u - (uint)mb.lotto_map[1].priceGem, ch.data.nGem13);

		bool counted = false;
		LottoData.SetOnLottoGetRst(() => counted = true, true);
		LottoData.ReqGetLotto();
		Assert.True(RunUntil(() => counted, 5));
		Assert.Equal(1, SLottoSCard.byLotFree3);
	}
}
