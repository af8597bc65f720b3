using Xunit;

/// <summary>Job 20, kingdom: the king's offices (the palace is not reachable by taps yet: its own requests).</summary>
public class KingdomTests : JobTest
{
	[Fact]
	public void TheKingAppointsAnOfficeAndThePalaceListsIt()
	{
		GameServerChar duke = new GameServerChar(server.NewID(), "Duke", "another", 1, 3);
		server.m_chars.Add(duke);
		GameServerChar king = EnterAsCharacter("Rex");
		server.Kingdom(1).Crown(server, king);
		bool set = false;
		KingsData.SetOnSetOfficeRst(() => set = true);
		KingsData.ReqSetOffice(2, "Duke");
		Assert.True(RunUntil(() => set, 5));
		Assert.Equal(2, duke.data.byOffice113);

		bool got = false;
		KingsData.SetOnGetOfficeRst(() => got = true);
		KingsData.ReqGetOffice();
		Assert.True(RunUntil(() => got, 5));
		Assert.Equal("Rex", KingsData.s_KingsPostMap[1].szName);
		Assert.Equal("Duke", KingsData.s_KingsPostMap[2].szName);
		Assert.Equal(3, KingsData.s_KingsPostMap[2].byIcon4);
		AssertNoScriptException();
	}
}
