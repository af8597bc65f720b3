using Xunit;

/// <summary>Job 29, speed-ups: the gems end a building's running upgrade at once.</summary>
public class SpeedUpTests : JobTest
{
	[Fact]
	public void GemsEndARunningUpgrade()
	{
		GameServerChar ch = EnterAsCharacter("Hasty");
		cts_char_addbuild_t upgrade = new cts_char_addbuild_t();
		upgrade.byBuildID2 = 7;
		upgrade.byPos3 = 1;
		upgrade.byLevel4 = 2;
		lock (server.m_lock)
		{
			// the command center on its way to level 2, ten minutes left: past the free minutes of VIP 0
			ch.SetBuild(7, 1, 1);
			ch.timers.Add(new GameServerTimer { qwTEID = server.NewID(), nType = (int)stc_char_dealte_t.type.type_build, nEnd = GameServer.Now() + 600, request = upgrade, record = typeof(TEBuild) });
		}
		LoadAgain();
		TapBuildingTool("commandCenter", 2);
		RunUntilShown("/UIRoot/M3AccelProps/finiButton", 5);
		Tap("/UIRoot/M3AccelProps/finiButton");
		RunUntilShown("Finish now for ", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");

		RunUntilShown("has reached level 2", 5);
		Assert.Equal(2, BuildData.GetBuildLevel(7, 1));
		lock (server.m_lock)
		{
			Assert.Empty(ch.timers);
			Assert.Equal(2, ch.builds.Find(b => b.byBuildID1 == 7).byLevel3);
			Assert.InRange(server.StockGems - ch.data.nGem13, 9u, 10u);	// a gem a minute left
			Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		}
		AssertNoScriptException();
	}
}
