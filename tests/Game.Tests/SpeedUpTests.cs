using Xunit;

/// <summary>Speed-ups and boosts: the gems end a building's running upgrade at once through its speed-up panel;
/// a boost of the island's state tab is bought and used, and runs for its time.</summary>
public class SpeedUpTests : JobTest
{
	[Fact]
	public void GemsEndARunningUpgradeAndABoostIsUsed()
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

		// a boost of the island's state tab, bought and used at once
		uint gems = ChaID.sData.nGem13;
		WaitForTouch();
		Tap("/UIRoot/M3InfoBar/islandCenter");
		RunUntilShown("/UIRoot/M3IslandCenter/M3BoardTab3/tabCheck3", 5);
		WaitForTouch();
		Tap("/UIRoot/M3IslandCenter/M3BoardTab3/tabCheck3");
		RunUntilShown("/UIRoot/M3IslandCenter/M3TabBuff/TeList/root/TeBuff-000/propUseLabel  \"buyAndUse\"", 5);
		Tap("/UIRoot/M3IslandCenter/M3TabBuff/TeList/root/TeBuff-000/opButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		RunUntilShown("Used [77D966]item_name_506[-]", 5);
		// the damage reduction of the item's row, for the item's hour
		RunUntilShown("/UIRoot/M3IslandCenter/M3TabBuff/TeList/root/TeBuff-000/propCountdown  \"+20% 00:59:5", 5);
		lock (server.m_lock)
		{
			Assert.Equal(gems - (uint)mb.item_map[506].priceDiamond, ch.data.nGem13);
			Assert.Equal(0, ch.ItemCount(506));
			Assert.Equal(20, ch.data.wAntiDmg31);
		}
		AssertNoScriptException();
	}
}
