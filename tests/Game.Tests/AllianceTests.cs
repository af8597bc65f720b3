using Xunit;

/// <summary>
/// Job 17, alliance: one made by another character, joined from the alliance list, its members listed (the
/// list's rows and the member screen are not reachable by taps yet: their own requests).
/// </summary>
public class AllianceTests : JobTest
{
	[Fact]
	public void AnAllianceIsJoinedAndListsItsMembers()
	{
		GameServerChar ch = EnterAsCharacter("Joiner");
		GameServerChar founder = new GameServerChar(server.NewID(), "Founder", "another", 1, 2);
		founder.data.nGold14 = (uint)xd_gameware.GetCmndef(_CMNDEF_ID_.ALLIANCE_GONGXIANDU_CREATE, 0f);	// what a founding takes
		server.m_chars.Add(founder);
		cts_horde_create_t create = new cts_horde_create_t
		{
			szHordeName3 = xd_gameware.StrToBytes("Alpha"),
			szHordeNick5 = xd_gameware.StrToBytes("ALP"),
			byOpen9 = 1,
		};
		GameServerWorld.HordeCreate(server, founder, create, new stc_horde_create_rst_t());
		ulong horde = founder.data.qwHordeID91;
		Assert.NotEqual(0ul, horde);

		Tap("/UIRoot/M3UIGame/alliansButton");
		Assert.True(RunUntil(() => HordeData.s_HordeMap.ContainsKey(horde), 5));
		Assert.Equal("Alpha", HordeData.s_HordeMap[horde].name);

		HordeData.SetOnHordeOperateRst(M3UIJoin.BeJoinFromHorde);
		HordeData.ReqOpHordeApply((int)cts_horde_op_t.op.op_join, horde);
		Assert.True(RunUntil(() => HordeAnnounce.qwHordeID1 == horde && HordeAnnounce.byNum == 2, 10));
		Assert.Equal("Founder", HordeAnnounce.szLeaderName);
		Assert.Equal(horde, ch.data.qwHordeID91);

		HordeData.ReqGetHordeMan(0, HordeData.k_hordeman_num_per_page);
		Assert.True(RunUntil(() => HordeData.GotmanMap_per_page.Count == 2, 5));
		Assert.Equal(M3HordeJob.k_post_leader, HordeData.GotmanMap_per_page[founder.qwCharID].byJob5);
		Assert.Equal("Joiner", HordeData.GotmanMap_per_page[ch.qwCharID].name);
		AssertNoScriptException();
	}
}
