using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The world map, and a fight on one of its tiles: a tile tapped through the start as a finger would, its
/// tool, the city's panel (scout, bookmark, attack); the capital's palace is KingdomTests'.
/// </summary>
public class WorldMapTests : JobTest
{
	//! Into the game as Mapper, with a neighbour's city next to Mapper's; the world map shown. Returns the neighbour.
	GameServerChar EnterBesideANeighbour()
	{
		GameServerChar me = EnterAsCharacter("Mapper");
		GameServerChar rival = new GameServerChar(server.NewID(), "Rival", "rival", 1, 1);
		rival.data.wPosX1 = (ushort)(me.data.wPosX1 + 1);
		rival.data.wPosY2 = me.data.wPosY2;
		rival.AddShips(101, 5);
		lock (server.m_lock)
			server.m_chars.Add(rival);
		RunUntilShown("/UIRoot/M3UIGame/worldButton", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown(TileOf(me) + "/cityNameLabel  \"[77D966]Mapper[-]\"", 10);	// the tiles around have come
		return rival;
	}

	static string TileOf(GameServerChar ch)
	{
		return "/AreaRoot/M3UIWorld/GPS/" + ch.data.wPosX1 + "," + ch.data.wPosY2;
	}

	//! The neighbour's city tapped on the map, then its tool's first button: the city's panel.
	void OpenTheCityPanel(GameServerChar city)
	{
		Assert.Contains(TileOf(city) + "/cityNameLabel  \"[C0504A]Rival[-]\"", Scenes.Show());
		Tap(TileOf(city));
		RunUntilShown(TileOf(city) + "/M3TileTool/ToolGo/Tool-1", 5);
		Tap(TileOf(city) + "/M3TileTool/ToolGo/Tool-1");
		RunUntilShown("/UIRoot/M3Isle/scoutButton", 5);
	}

	[Fact]
	public void TapOnACityOpensItsTool()
	{
		GameServerChar rival = EnterBesideANeighbour();
		Assert.Contains("  tile    " + TileOf(rival) + "\n", Scenes.Show());

		OpenTheCityPanel(rival);
		Assert.Equal(rival.qwCharID, M3CC_COMBAT.qwObjID);
		Assert.Contains("/UIRoot/M3Isle/collectButton", Scenes.Show());
		AssertNoScriptException();
	}

	[Fact]
	public void ScoutOfACityShowsItsFleet()
	{
		GameServerChar rival = EnterBesideANeighbour();
		ChaID.sData.nGold14 = 100000;	// what the scout costs
		OpenTheCityPanel(rival);

		Tap("/UIRoot/M3Isle/scoutButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		RunUntilShown("== M3UIScout", 5);
		Assert.Equal(rival.qwCharID, ScoutData.s_ScoutPlayer.qwCharID6);
		RunUntilShown("\"ship_name_101(5)\"", 5);
		AssertNoScriptException();
	}

	[Fact]
	public void BookmarkOfACityIsKeptForTheListAndRemovedFromIt()
	{
		GameServerChar rival = EnterBesideANeighbour();
		OpenTheCityPanel(rival);

		Tap("/UIRoot/M3Isle/collectButton");
		RunUntilShown("\"add bookMark success\"", 5);
		GameServerChar me = server.FindChar("Mapper");
		Assert.Equal(rival.qwCharID, Assert.Single(me.collects).Value.qwID7);

		// the list, asked of the server again, holds it under the city's name
		CollectData.s_CollectMap_private.Clear();
		M3UIBookmark.FirstGetData_private = false;
		Tap("/UIRoot/M3UISearch/collectButton");
		Assert.True(RunUntil(() => CollectData.s_CollectMap_private.Count == 1, 5));
		foreach (CollectSCard card in CollectData.s_CollectMap_private.Values)
			Assert.Equal("Rival", card.name2);

		// its row's delete takes it off the list and off the server
		TapShown("/UIRoot/M3UIBookmark/M3TabPrivate/TeRoll/Scroll-000/deleteMe");
		Assert.True(RunUntil(() => CollectData.s_CollectMap_private.Count == 0
			&& !Scenes.Show().Contains("/M3TabPrivate/TeRoll/Scroll-000/namedLabel"), 5));
		lock (server.m_lock)
			Assert.Empty(me.collects);
		AssertNoScriptException();
	}

	[Fact]
	public void AnAttackedCityFightsWhenTheMarchArrivesAndTheReportIsReadInTheMail()
	{
		server.TimerSeconds = 1;	// the march
		GameServerChar rival = EnterBesideANeighbour();
		GameServerChar me = server.FindChar("Mapper");
		lock (server.m_lock)
		{
			me.AddShips(1, 500);
			me.data.byEnergyRT63 = 1;	// an attack takes some
			rival.ships.Clear();
			rival.AddShips(2, 20);
		}
		LoadAgain();
		OpenTheCityPanel(rival);
		Tap("/UIRoot/M3Isle/attackButton");
		PickShips("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-000/boxCol");
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");

		// the march arrives: a report for each side, the defender's result the other way round
		Assert.True(RunUntil(() => { lock (server.m_lock) return me.mails.Count == 1; }, 5));
		lock (server.m_lock)
		{
			Assert.Equal(1, me.mails[0].byType);
			Assert.Equal(2, Assert.Single(rival.mails).byType);
			Assert.Equal(1, me.mails[0].report.byRst8 + rival.mails[0].report.byRst8);
			// what each side lost is broken, the attacker's as its fleet comes home
			Assert.Equal(20, rival.ships[2] + rival.broken.GetValueOrDefault((ushort)2));
			Assert.Equal(500, me.ships[1] + me.broken.GetValueOrDefault((ushort)1));
		}
		Assert.True(RunUntil(() => ShipData.s_ShipMap[1].wNumBroken3 == me.broken.GetValueOrDefault((ushort)1) && ShipData.GetShipCount(1) == me.ships[1], 5));
		Tap("/UIRoot/M3UIGame/emailButton");
		RunUntilShown("/UIRoot/M3UIMail/M3TabCombat/TeRoll/Scroll-000", 5);
		Player.Frame();
		Tap("/UIRoot/M3UIMail/M3TabCombat/TeRoll/Scroll-000");
		RunUntilShown("/UIRoot/M3MailTe/TitleLabel  \"You attacked Rival\"", 5);
		Tap("/UIRoot/M3MailTe/playButton");
		AssertFightReplayed();
		AssertNoScriptException();
	}

	//! An empty tile tapped offers the move there, the item bought with gems when none is held: a tile that a city has
	//! taken since is refused and keeps the item; one still empty takes the city there, on both sides.
	[Fact]
	public void TheCityMovesToAnEmptyTileAndNotOntoACity()
	{
		GameServerChar rival = EnterBesideANeighbour();
		GameServerChar me = server.FindChar("Mapper");
		int x = me.data.wPosX1, y = me.data.wPosY2;
		Tap("/AreaRoot/M3UIWorld/GPS/" + (x + 2) + "," + y);
		RunUntilShown("/UIRoot/M3UIMigrate/okButton", 5);
		lock (server.m_lock)
			rival.data.wPosX1 = (ushort)(x + 2);
		Tap("/UIRoot/M3UIMigrate/okButton");
		RunUntilShown("islandMoveInputError", 5);
		uint gems;
		lock (server.m_lock)
		{
			Assert.Equal(1, me.ItemCount(M3CC_UID.ITEM_MIGRATE));
			gems = me.data.nGem13;
		}
		Assert.Equal(server.StockGems - (uint)mb.item_map[M3CC_UID.ITEM_MIGRATE].priceDiamond, gems);
		WaitForTouch();
		Tap("/AreaRoot/M3UIWorld/GPS/" + x + "," + (y + 2));
		RunUntilShown("/UIRoot/M3UIMigrate/okButton", 5);
		Tap("/UIRoot/M3UIMigrate/okButton");
		RunUntilShown("Your base has moved to (" + x + ", " + (y + 2) + ")", 5);
		lock (server.m_lock)
		{
			Assert.Equal(new[] { x, y + 2 }, new int[] { me.data.wPosX1, me.data.wPosY2 });
			Assert.Empty(me.items);
			Assert.Equal(gems, me.data.nGem13);
		}
		LoadAgain();
		Assert.Equal(y + 2, ChaID.sData.wPosY2);
		AssertNoScriptException();
	}
}
