using Xunit;

/// <summary>Gifts: the timed gift of the HUD, its reward on the reward popup and in the bag.</summary>
public class RewardPopupTests : JobTest
{
	[Fact]
	public void TheGiftShowsItsRewardOnThePopup()
	{
		GameServerChar ch = EnterAsCharacter("Lucky");
		Tap("/UIRoot/M3GiftShake/shake");
		RunUntilShown("/UIRoot/M3GotxxIntro/TeCol", 5);
		M3GotxxIntro popup = M3UI2DParent.Find<M3GotxxIntro>();
		Assert.All(popup.GotList.GetTab(), slot => Assert.NotNull(slot));
		// the first gift of the day: one item (got_gift's first row, "1*1*item")
		int item = xd_gameware.load_int(mb_fund_sp.got_gift_map[mb_fund_sp.IDs_got_gift[0]].szGifts)[2];
		Assert.Contains("Got-00/namedLabel  \"" + mb.GetLangByTag(mb.item_app_map[item].szName) + "*1\"", Scenes.Show());
		Assert.Equal(1, PropData.s_ItemMap[item].wNum2);
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.items[item]);
			Assert.Equal((uint)mb_fund_sp.IDs_got_gift[1], ch.data.nGotToday109);
		}
		AssertNoScriptException();
	}
}
