using Xunit;

/// <summary>The activities of the activity table, listed for the character on entering and on M3UIActivity; the
/// funds open from their rows; the growth fund is bought at its price and pays each step reached once.</summary>
public class ActivityTests : JobTest
{
	[Fact]
	public void TheActivityTableIsOpenToTheCharacter()
	{
		EnterAsCharacter("Actor");
		Assert.True(RunUntil(() => ArenaData.s_ActMap.Count == mb.activity_map.Count, 5));
		Assert.True(ArenaData.IsOpen(M3CC_ACTId.k_goto_arena));
		Assert.True(ArenaData.IsOpen(M3CC_ACTId.k_goto_lotto));
		Assert.Equal(mb.activity_map[M3CC_ACTId.k_sale_discount].byData, ArenaData.s_ActMap[M3CC_ACTId.k_sale_discount].byData3);

		Tap("/UIRoot/M3UIMicro/TipRoot/Micro-01/TeCol");
		RunUntilShown("\"activity_scene_title\"", 5);
		// all but the sign-in and the first recharge, which open elsewhere
		Assert.Equal(mb.activity_map.Count - 2, M3CC_ACTId.IDs.Count);

		// the fund plan, from its row's go button, with the rows of the fund table
		int row = 0;
		while (M3CC_ACTId.Get(row).byID1 != M3CC_ACTId.k_goto_fundplan)
			++row;
		Assert.True(RunUntil(() => !Scenes.Show().Contains("== M3Dummy"), 5));	// the list has popped up
		Tap("/UIRoot/M3UIActivity/TeRoll/Scroll-" + row.ToString("D3") + "/goButton");
		RunUntilShown("/UIRoot/M3Fundin/fundTab/Tab/Scroll-000/GotButton", 5);
		AssertNoScriptException();
	}

	[Fact]
	public void TheGrowthFundIsBoughtAtItsPriceAndPaysAStepReachedOnce()
	{
		GameServerChar ch = EnterAsCharacter("Funder");
		uint gems = ChaID.sData.nGem13;
		lock (server.m_lock)
		{
			ch.SetBuild((byte)BUILD_ID.eCommandCenter, 1, (byte)mb_fund_sp.fund_map[1].nGrade);
			ch.data.nGem13 = gems = gems + GameServerWorld.k_fund_price;
		}
		LoadAgain();
		GoToActivity(10);	// the fund plan's row
		TapShown("/UIRoot/M3Fundin/buyButton");
		TapShown("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => M3CC_FUNDIN.SFundIsStarted, 5));
		TapShown("/UIRoot/M3Fundin/fundTab/Tab/Scroll-000/GotButton");
		Assert.True(RunUntil(() => FundSData.s_FundMap.ContainsKey(1), 5));
		gems = gems - GameServerWorld.k_fund_price + (uint)mb_fund_sp.fund_map[1].nGems;
		Assert.Equal(gems, ChaID.sData.nGem13);

		// the next step is not reached, and the first is claimed once
		FundSData.ReqFundID(2, 2);
		RunUntilShown("\"fund_level\"", 5);
		FundSData.ReqFundID(1, 2);
		RunUntilShown("\"fund_get\"", 5);
		lock (server.m_lock)
		{
			Assert.Equal(gems, ch.data.nGem13);
		}

		// the list asked for again, as the next start asks for it
		M3CC_FUNDIN.SFundIsStarted = false;
		FundSData.s_FundMap.Clear();
		FundSData.ReqFundID(0, 0);
		Assert.True(RunUntil(() => M3CC_FUNDIN.SFundIsStarted, 5));
		Assert.Equal(new[] { 1 }, FundSData.s_FundMap.Keys);
		AssertNoScriptException();
	}
}
