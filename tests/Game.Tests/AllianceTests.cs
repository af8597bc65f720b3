using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Alliance, through its screens: one founded from the create tab with the starting gold, joined by a second
/// character, its members listed, help asked for a building's timer and given by the other; a gift opened, the shop's
/// item bought with cups, the fortress and a building put on tiles of the world map; the fortress found from the
/// alliance's buildings on its tile, its panel, and removed; the storage built, resources put in it and taken back.
/// </summary>
public class AllianceTests : JobTest
{
	//! An operation of the alliance asked by a character the test plays on the server side.
	void Op(GameServerChar ch, cts_horde_op_t.op op, ulong qwObjID)
	{
		lock (server.m_lock)
		{
			stc_horde_op_rst_t reply = new stc_horde_op_rst_t();
			object boxed = reply;
			GameServerWorld.HordeOp(server, ch, new cts_horde_op_t { byOP2 = (byte)op, qwObjID3 = qwObjID }, boxed, new List<byte[]>());
			Assert.Equal(0, ((stc_horde_op_rst_t)boxed).byRst2);
		}
	}

	//! Into the game as the founder of Alpha, founded from the create tab, with a second member; returns the member.
	GameServerChar FoundAndBeJoined(GameServerChar me)
	{
		FortressData.ResetHordeBuildData();	// as in a new process: no buildings of an earlier test's alliance
		Tap("/UIRoot/M3UIGame/alliansButton");
		RunUntilShown("/UIRoot/M3UIJoin/M3HordeList/Pag/nextButton", 5);	// the list's tab first
		TapShown("/UIRoot/M3UIJoin/M3BoardTab2/tabCheck2");
		RunUntilShown("/UIRoot/M3UIJoin/M3HordeCreate/createButton", 5);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3UIJoin/M3HordeCreate/nameInputor"), "Alpha", true);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3UIJoin/M3HordeCreate/sTagInputor"), "ALP", true);
		Tap("/UIRoot/M3UIJoin/M3HordeCreate/createButton");
		RunUntilShown("\"Alliance Alpha has been founded\"", 5);
		Assert.Equal(server.StockResources - (uint)xd_gameware.GetCmndef(_CMNDEF_ID_.ALLIANCE_GONGXIANDU_CREATE, 0f), me.data.nGold14);

		// the other character joins it from the list (open: at once)
		GameServerChar mate = new GameServerChar(server.NewID(), "Mate", "mate", 1, 2);
		lock (server.m_lock)
			server.m_chars.Add(mate);
		Op(mate, cts_horde_op_t.op.op_join, me.data.qwHordeID91);
		Assert.True(RunUntil(() => HordeAnnounce.qwHordeID1 == me.data.qwHordeID91 && HordeAnnounce.byNum == 2, 5));
		return mate;
	}

	[Fact]
	public void AnAllianceIsFoundedJoinedAndHelps()
	{
		GameServerChar me = EnterAsCharacter("Founder");
		GameServerChar mate = FoundAndBeJoined(me);

		Tap("/UIRoot/M3UIGame/alliansButton");
		TapShown("/UIRoot/M3UIHorde/M3TabHorde/memberButton");
		RunUntilShown("/UIRoot/M3HordeMan/M3HordeMember/TeRoll/Scroll-001/chaname  \"Mate\"", 5);
		Assert.Contains("/UIRoot/M3HordeMan/M3HordeMember/TeRoll/Scroll-000/chaname  \"Founder\"", Scenes.Show());
		Tap("/UIRoot/M3HordeMan/M3BoardTab3/closeButton");
		Tap("/UIRoot/M3UIHorde/M3BoardTab/closeButton");

		// a building's minute, help asked from its row of the island center, given by the mate
		TapBuildingTool("commandCenter", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/opCreate", 5);
		Tap("/UIRoot/M3BaseUpgrade/opCreate");
		Assert.True(RunUntil(() => BuildData.s_BuildTeMap.Count == 1, 5));
		Tap("/UIRoot/M3InfoBar/islandCenter");
		TapShown("/UIRoot/M3IslandCenter/M3BoardTab3/tabCheck2");
		string help = "/UIRoot/M3IslandCenter/M3TabSUpgrade/TeTabRoll/Scroll-000/teUpgrade/opHordeHelp";
		TapShown(help);
		Assert.True(RunUntil(() => ChaID.sData.qwHordeHelpID106 != 0, 5));
		Op(mate, cts_horde_op_t.op.op_help_do, ChaID.sData.qwHordeHelpID106);
		Assert.True(RunUntil(() => BuildData.GetBuildLevel(7, 1) == 1, 5));	// a minute less: done
		Assert.Equal(0ul, ChaID.sData.qwHordeHelpID106);
		Assert.Equal(1, mate.data.nHordeHonor105);	// the helper's cup
		AssertNoScriptException();
	}

	//! The world map's tile that far right of the character's city tapped (a free one), then the check floor's
	//! fortress button: the alliance's sites to build on there; the site's create button.
	void BuildOnATile(GameServerChar me, int right, string site)
	{
		string tile = "/AreaRoot/M3UIWorld/GPS/" + (me.data.wPosX1 + right) + "," + me.data.wPosY2;
		RunUntilShown(tile, 10);
		Tap(tile);
		TapShown("/UIRoot/M3CheckFloor/IntroTop/FortButton");
		TapShown("/UIRoot/M3HordeBuildable/TeRoll/" + site + "/Intro/createButton");
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3HordeBuildable>() == null, 5));
	}

	//! The donation and challenge screens get the alliance's state from the server (the growth row at the alliance's
	//! level, the challenge table's fleets) and let the screen take taps again.
	[Fact]
	public void TheDonationAndChallengeScreensGetTheAlliancesState()
	{
		FoundAndBeJoined(EnterAsCharacter("Donor"));
		Tap("/UIRoot/M3UIGame/alliansButton");
		TapShown("/UIRoot/M3UIHorde/M3TabHorde/donatedButton");
		RunUntilShown("/UIRoot/M3UIDonate/hordeItem/DonateIntro/nameLabel  \"Alpha Lv.1\"", 5);
		WaitForTouch();
		Tap("/UIRoot/M3UIDonate/M3UIBoard/closeButton");
		TapShown("/UIRoot/M3UIHorde/M3TabHorde/bossButton");
		TapShown("/UIRoot/M3HordeChallenge/TeSects/Elite-000");
		RunUntilShown("/UIRoot/M3UIScoutElite/tabRoot/root/M3Fleet-001/teShipCount  \"(10)\"", 5);
		AssertNoScriptException();
	}

	[Fact]
	public void AGiftIsOpenedTheShopSellsForCupsAndTheFortressGoesUpAndIsRemoved()
	{
		GameServerChar me = EnterAsCharacter("Founder");
		FoundAndBeJoined(me);
		GameServerHorde h = server.FindHorde(me.data.qwHordeID91);
		lock (server.m_lock)
		{
			h.Find(me).gifts[1] = 1;	// as an ally's purchase gives one
			me.data.nHordeHonor105 = 10;	// ten helps' cups
		}
		LoadAgain();

		Tap("/UIRoot/M3UIGame/alliansButton");
		TapShown("/UIRoot/M3UIHorde/M3TabHorde/giftButton");
		TapShown("/UIRoot/M3HordeGift/TeRoll/Scroll-000/gotButton");
		Assert.True(RunUntil(() => HordeGiftData.GetHordeGiftNum() == 0, 5));
		lock (server.m_lock)
		{
			Assert.Equal(1, me.ItemCount(1001));	// what the gift table's gift 1 holds
			Assert.Equal(server.StockGems + 100, me.data.nGem13);
		}
		Tap("/UIRoot/M3HordeGift/M3BoardTab/closeButton");

		TapShown("/UIRoot/M3UIHorde/M3TabHorde/shopButton");
		TapShown("/UIRoot/M3HordeShop/tabProp/root/Scroll-000/payButton");
		TapShown("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => ChaID.sData.nHordeHonor105 == 0, 5));
		lock (server.m_lock)
		{
			Assert.Equal(1, me.ItemCount(2001));
			Assert.Equal(0, me.data.nHordeHonor105);
		}
		Tap("/UIRoot/M3HordeShop/M3BoardTab2/closeButton");
		Tap("/UIRoot/M3UIHorde/M3BoardTab/closeButton");

		// the fortress on a free tile, then the alliance's building that the fortress allows
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		BuildOnATile(me, 2, "Scroll-000/BD-00");
		BuildOnATile(me, 3, "Scroll-001/BD-00");
		lock (server.m_lock)
		{
			Assert.Equal(new[] { "1:1@" + (me.data.wPosX1 + 2), "2:1@" + (me.data.wPosX1 + 3) },
				h.builds.ConvertAll(b => b.byBuildID1 + ":" + b.byLevel3 + "@" + b.wPosX4));
		}

		// the alliance's buildings: the fortress's row, whose place goes to its tile on the world map
		int x = me.data.wPosX1 + 2, y = me.data.wPosY2;
		WaitForTouch();
		Tap("/UIRoot/M3UIGame/alliansButton");
		TapShown("/UIRoot/M3UIHorde/M3TabHorde/fortressButton");
		string place = "/UIRoot/M3HordeBuildable/TeRoll/Scroll-000/BD-00/Intro/Position";
		RunUntilShown(place + "/Label  \"X:" + x + " Y:" + y + "\"", 5);
		TapShown(place);
		string tile = "/AreaRoot/M3UIWorld/GPS/" + x + "," + y;
		RunUntilShown(tile + "/cityGrade/Label  \"1\"", 10);

		// its panel from the tile's info: the alliance and the building's value; removed from there
		RunUntil(() => false, 1);	// the map slides on to the fortress first
		Tap(tile);
		TapShown(tile + "/M3TileTool/ToolGo/Tool-3");
		RunUntilShown("/UIRoot/M3SIDFort/AlliesGo/alliesName  \"Alpha\"", 5);
		Assert.Contains("/UIRoot/M3SIDFort/BaseTop/BuildValue  \"building_value 10.00K\"", Scenes.Show());
		TapShown("/UIRoot/M3SIDFort/breakButton");
		TapShown("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => TiledStorgeCacheData.GetTiled(x, y) == null, 5));
		lock (server.m_lock)
			Assert.Equal(2, Assert.Single(h.builds).byBuildID1);
		AssertNoScriptException();
	}

	//! The storage's row of that tab (tabStore, tabTake) of resource row i (0 metal): its slider dragged to that
	//! share and its button tapped.
	void StorageSlideAndTap(string tab, int i, string button, float share)
	{
		string row = "/UIRoot/M3HordeStorage/" + tab + "/root/Scroll-00" + i;
		RunUntilShown(row + "/" + button, 5);
		Assert.Null(Scenes.Drag(row + "/SliderValue/todayValue", share));
		Tap(row + "/" + button);
	}

	[Fact]
	public void ResourcesGoIntoTheAllianceStorageAndComeBack()
	{
		GameServerChar me = EnterAsCharacter("Keeper");
		FoundAndBeJoined(me);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		BuildOnATile(me, -2, "Scroll-000/BD-00");	// the fortress, then the storage it allows
		BuildOnATile(me, -3, "Scroll-001/BD-01");
		string tile = "/AreaRoot/M3UIWorld/GPS/" + (me.data.wPosX1 - 3) + "," + me.data.wPosY2;
		WaitForTouch();
		Tap("/UIRoot/M3UIGame/alliansButton");	// the storage's place in the alliance's buildings, to its tile
		TapShown("/UIRoot/M3UIHorde/M3TabHorde/fortressButton");
		TapShown("/UIRoot/M3HordeBuildable/TeRoll/Scroll-001/BD-01/Intro/Position");
		RunUntilShown(tile + "/cityGrade", 10);
		RunUntil(() => false, 1);	// the map slides on to it first
		Tap(tile);
		TapShown(tile + "/M3TileTool/ToolGo/Tool-2");

		// a fifth of the day's room of metal put in, then half of it taken back
		uint metal = ChaID.sData.nMetal15;
		StorageSlideAndTap("tabStore", 0, "StoreButton", 0.2f);
		int today = (int)(0.2f * FortressData.s_HordeStore.nTodayMax2);
		Assert.True(RunUntil(() => ChaID.sData.nMetal15 == metal - today, 5));
		Assert.Equal(today, FortressData.s_HordeStore.nTodayMetal8);
		Tap("/UIRoot/M3HordeStorage/M3BoardTab2/tabCheck2");
		StorageSlideAndTap("tabTake", 0, "TakeButton", 0.5f);
		Assert.True(RunUntil(() => ChaID.sData.nMetal15 == metal - today / 2, 5));
		lock (server.m_lock)
		{
			Assert.Equal(today / 2, server.FindHorde(me.data.qwHordeID91).Find(me).stored[1]);
			Assert.Equal(ChaID.sData.nMetal15, me.data.nMetal15);
		}
		AssertNoScriptException();
	}
}
