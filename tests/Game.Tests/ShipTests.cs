using Xunit;

/// <summary>Ships: built from the shipyard's list, refitted, a mech made, all through their factories' rows,
/// and the broken ones repaired from the fleet's repair tab.</summary>
public class ShipTests : JobTest
{
	//! A row of the factory's second tab, then the panel's build button.
	static void MakeFromList(string building, string frame, string list, string panel)
	{
		TapBuildingTool(building, 3);
		RunUntilShown("/UIRoot/" + frame + "/M3BoardTab3/tabCheck2", 5);
		WaitForTouch();
		Tap("/UIRoot/" + frame + "/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/" + frame + "/" + list + "/TeSV/root/Scroll-000/Intro/nameLabel", 5);
		Tap("/UIRoot/" + frame + "/" + list + "/TeSV/root/Scroll-000/TeCol");
		RunUntilShown("/UIRoot/" + frame + "/" + panel + "/madeButton", 5);
		Tap("/UIRoot/" + frame + "/" + panel + "/madeButton");
		RunUntilShown("Te-000/opCancel", 5);
		WaitForTouch();
		Tap("/UIRoot/" + frame + "/M3BoardTab3/closeButton");
		Assert.True(RunUntil(() => !Scenes.Show().Contains("/UIRoot/" + frame), 5));
		WaitForTouch();
	}

	[Fact]
	public void ShipsAreBuiltRefittedRepairedAndAMechMade()
	{
		GameServerChar ch = EnterAsCharacter("Admiral");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 2);	// the command center at the mech factory's level
			ch.SetBuild(6, 1, 1);	// the shipyard
			ch.SetBuild(11, 1, 1);	// the refit factory
			ch.SetBuild(15, 1, 1);	// the mech factory
			ch.AddShips(1, 2);
			ch.broken[1] = 3;
		}
		LoadAgain();

		MakeFromList("shipyard-1", "M3UIShipFactory", "M3TabShipList", "M3ShipBuiltin");
		MakeFromList("upgradeFactory", "M3UIRefitFactory", "M3TabRefitList", "M3ShipBuiltin");
		MakeFromList("mech", "M3UIMechFactory", "M3TabMechList", "M3MechBuiltin");
		lock (server.m_lock)
		{
			Assert.Equal(new[] { typeof(TEMadeShip), typeof(TERefit), typeof(TEMech) }, ch.timers.ConvertAll(t => t.record));
			Assert.Equal(1, ch.ships[1]);	// the mech's ship
			ch.timers.ForEach(t => t.nEnd = GameServer.Now());
		}
		Assert.True(RunUntil(() => ShipData.GetShipCount(101) == 1 && ShipData.GetShipCount(1) == 3, 5));

		// the three broken ones, for the gold of the repair row
		Tap("/UIRoot/M3UIGame/fleetButton");
		RunUntilShown("/UIRoot/M3UIDefended/M3BoardTab3/tabCheck3", 5);
		WaitForTouch();
		Tap("/UIRoot/M3UIDefended/M3BoardTab3/tabCheck3");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabBroken/TeRoll/Scroll-000/goldsButton", 5);
		Tap("/UIRoot/M3UIDefended/M3TabBroken/TeRoll/Scroll-000/goldsButton");
		Assert.True(RunUntil(() => ShipData.GetShipCount(1) == 6, 5));
		lock (server.m_lock)
		{
			Assert.Equal(0, ch.broken[1]);
			long paid = mb.ship_made_map[1].priceGold + mb.ship_lvlup_map[1].priceGold + mb_mech_sp.mech_made_map[101].priceGold + 3 * mb.ship_repair_map[1].priceGold;
			Assert.Equal(server.StockResources - paid, (long)ch.data.nGold14);
			Assert.Equal(ch.data.nGold14, ChaID.sData.nGold14);
		}
		AssertNoScriptException();
	}

	//! At VIP 0 a shipyard makes one order, and the VIP row's one more waits behind it: a second order waits, a third
	//! is refused as the queue is full; the waiting one starts when the first ends, and ends after it.
	[Fact]
	public void ASecondShipOrderWaitsAndAThirdIsRefused()
	{
		GameServerChar ch = EnterAsCharacter("Shipwright");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);
			ch.SetBuild(6, 1, 1);	// the shipyard
		}
		LoadAgain();
		TapBuildingTool("shipyard-1", 3);
		for (int i = 0; i < 3; ++i)
		{
			TapShown("/UIRoot/M3UIShipFactory/M3BoardTab3/tabCheck2");
			TapShown("/UIRoot/M3UIShipFactory/M3TabShipList/TeSV/root/Scroll-000/TeCol");
			TapShown("/UIRoot/M3UIShipFactory/M3ShipBuiltin/madeButton");
			RunUntilShown(i < 2 ? "Te-00" + i + "/opCancel" : "\"produce deque is full\"", 5);
		}
		TapShown("/UIRoot/M3UIShipFactory/M3BoardTab3/tabCheck3");
		RunUntilShown("Te-001/shipCountdown  \"waiting\"", 5);
		GameServerTimer first, second;
		lock (server.m_lock)
		{
			Assert.Equal(2, ch.timers.Count);
			first = ch.timers[0];
			second = ch.timers[1];
			Assert.True(second.bWaiting);
			first.nEnd = GameServer.Now();
		}
		TEMadeShip started;
		Assert.True(RunUntil(() => ShipData.s_ShipTeMap.Count == 1 && ShipData.s_ShipTeMap.TryGetValue(second.qwTEID, out started) && started.byTEType6 == 0, 5));
		lock (server.m_lock)
		{
			Assert.False(second.bWaiting);
			Assert.InRange((int)(second.nEnd - GameServer.Now()), second.nSecs - 1, second.nSecs);
			second.nEnd = GameServer.Now();
		}
		Assert.True(RunUntil(() => ShipData.s_ShipTeMap.Count == 0, 5));
		lock (server.m_lock)
		{
			Assert.Equal(ShipData.GetShipCount(1), ch.ships[1]);
		}
		AssertNoScriptException();
	}

	//! A ship that the shipyard's level doesn't build yet: its panel locks the slider's thumb, and the slider takes no drag.
	[Fact]
	public void ALockedShipsSliderTakesNoDrag()
	{
		GameServerChar ch = EnterAsCharacter("Dragger");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);
			ch.SetBuild(6, 1, 1);	// the shipyard, at a level below the second ship's
		}
		LoadAgain();
		TapBuildingTool("shipyard-1", 3);
		TapShown("/UIRoot/M3UIShipFactory/M3BoardTab3/tabCheck2");
		TapShown("/UIRoot/M3UIShipFactory/M3TabShipList/TeSV/root/Scroll-001/TeCol");
		RunUntilShown("/UIRoot/M3UIShipFactory/M3ShipBuiltin/slider", 5);
		Assert.NotNull(Scenes.Drag("/UIRoot/M3UIShipFactory/M3ShipBuiltin/slider", 0.5f));
		AssertNoScriptException();
	}
}
