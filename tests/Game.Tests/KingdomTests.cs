using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Kingdom, through the palace of the world map's capital: the king's war won by an alliance's march, the
/// king named by its leader, who gives an office and a gift.
/// </summary>
public class KingdomTests : JobTest
{
	//! A search for the tile (x, y): the map moves there and asks for the tiles around.
	static void Search(int x, int y)
	{
		RunUntilShown("/UIRoot/M3UISearch/searchButton", 10);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3UISearch/X"), x.ToString(), true);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3UISearch/Y"), y.ToString(), true);
		Tap("/UIRoot/M3UISearch/searchButton");
	}

	//! The capital's tile found by a search (from the character's city, so that its tiles come again), tapped, then its
	//! tool's palace button.
	static void OpenThePalace(GameServerChar ch)
	{
		Search(ch.data.wPosX1, ch.data.wPosY2);
		RunUntil(() => false, 1);	// the map slides on to the city first
		Search(TiledConst.map_ccp, TiledConst.map_ccp);
		RunUntilShown("/AreaRoot/M3UIWorld/GPS/450,450/", 5);
		Tap("/AreaRoot/M3UIWorld/TiledCol");	// the middle of the screen, where the search put the capital
		TapShown("/AreaRoot/M3UIWorld/GPS/450,450/M3TileTool/ToolGo/Tool-1");
		RunUntilShown("== M3UIPalace", 5);
	}

	[Fact]
	public void TheKingsWarCrownsAKingWhoAppointsAndGives()
	{
		GameServerChar rex = EnterAsCharacter("Rex");
		GameServerChar duke = new GameServerChar(server.NewID(), "Duke", "another", 1, 3);
		lock (server.m_lock)
		{
			server.m_chars.Add(duke);
			GameServerWorld.HordeCreate(server, rex, new cts_horde_create_t { szHordeName3 = xd_gameware.StrToBytes("Alpha"), szHordeNick5 = xd_gameware.StrToBytes("ALP"), byOpen9 = 1 }, new stc_horde_create_rst_t());
			GameServerWorld.HordeOp(server, duke, new cts_horde_op_t { byOP2 = (byte)cts_horde_op_t.op.op_join, qwObjID3 = rex.data.qwHordeID91 }, new stc_horde_op_rst_t(), new List<byte[]>());
			rex.AddShips(1, 50);
			rex.data.byEnergyRT63 = 5;
		}
		LoadAgain();
		M3CC_RC.RC_ReqGetMyHorde();
		Assert.True(RunUntil(() => HordeAnnounce.byNum == 2, 5));
		Assert.Equal(TiledConst.k_status_fighting, TiledConst.getCapitalStatus());

		// the king's war: the fleet marches to the capital, which the alliance then holds
		RunUntilShown("/UIRoot/M3UIGame/worldButton", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("/cityNameLabel  \"[77D966]Rex[-]\"", 10);	// the tiles around have come
		OpenThePalace(rex);
		TapShown("/UIRoot/M3UIPalace/marchToButton");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/btnAttack", 5);
		M3CC_SHIP_DEFIND.s_STShipList[0].wShipID1 = 1;	// the slot as the formation picks it
		M3CC_SHIP_DEFIND.s_STShipList[0].wNum2 = 50;
		TapShown("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		Assert.True(RunUntil(() => TiledConst.getCapitalStatus() == TiledConst.k_status_protecting, 5));
		Assert.Equal(rex.data.qwHordeID91, server.Kingdom(1).holder.qwHordeID);

		// its leader names the king
		OpenThePalace(rex);
		TapShown("/UIRoot/M3UIPalace/kingsSetButton");
		RunUntilShown("/UIRoot/M3XAppoint/okayButton", 5);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3XAppoint/kInputor"), "Rex", true);
		TapShown("/UIRoot/M3XAppoint/okayButton");
		Assert.True(RunUntil(() => ChaID.sData.byOffice113 == GameServerKingdom.k_king, 5));
		Assert.Equal(rex, server.Kingdom(1).king);

		// the king gives an office and a gift, in the palace of the capital found again
		TapShown("/UIRoot/M3UIPalace/M3UIBoard/closeButton");
		OpenThePalace(rex);
		TapShown("/UIRoot/M3UIPalace/kingsPostButton");
		TapShown("/UIRoot/M3KingsPost/tabOfficer/Root/PostIcon-00");	// office 2, the first after the king's
		RunUntilShown("/UIRoot/M3XAppoint/okayButton", 5);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3XAppoint/kInputor"), "Duke", true);
		TapShown("/UIRoot/M3XAppoint/okayButton");
		RunUntilShown("/UIRoot/M3KingsPost/tabOfficer/Root/PostIcon-00/nameLabel  \"Duke\"", 5);
		Assert.Equal(2, duke.data.byOffice113);
		Tap("/UIRoot/M3KingsPost/M3UIBoard/closeButton");

		TapShown("/UIRoot/M3UIPalace/giftToButton");
		RunUntilShown("/UIRoot/M3KingsGift/okayButton", 5);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3KingsGift/kInputor"), "Duke", true);
		TapShown("/UIRoot/M3KingsGift/okayButton");	// the first gift, checked
		RunUntilShown("\"Gifts sent: [FF0000]1/1[-]\"", 5);
		lock (server.m_lock)
		{
			Assert.Equal(1, duke.ItemCount(1001));	// what the gift table's gift 4 holds
		}
		AssertNoScriptException();
	}
}
