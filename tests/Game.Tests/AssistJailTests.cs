using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The assists and jail, from a neighbour's city on the world map. Assists: fleets sent to an alliance member's
/// city, listed on the city's side (M3UIAssist, from the HUD's tip) and on the sender's (its marches, M3UIDefended),
/// as the server keeps them; one sent from the city's panel. The jail: the defence hero of a city taken captive when
/// an attack that asked for captives wins, listed in the captor's jail (the hero screen's third tab) and released
/// from its row; the defence's hero picked in the hero picker and taken so, its owner's hero screen naming
/// the captor; the report of such a fight, naming both sides' heroes and the capture; an executed hero's rebirth
/// ended with gems.
/// </summary>
public class AssistJailTests : JobTest
{
	//! A character of world 1 whose city is next to that one's, kept by the server.
	GameServerChar Neighbour(GameServerChar me, string name)
	{
		GameServerChar other = new GameServerChar(server.NewID(), name, name.ToLower(), 1, 2);
		other.data.wPosX1 = (ushort)(me.data.wPosX1 + 1);
		other.data.wPosY2 = me.data.wPosY2;
		lock (server.m_lock)
			server.m_chars.Add(other);
		return other;
	}

	//! The world map from the HUD, the city's tile tapped, its tool's first button: the city's panel.
	static void OpenCityPanel(GameServerChar city)
	{
		string tile = "/AreaRoot/M3UIWorld/GPS/" + city.data.wPosX1 + "," + city.data.wPosY2;
		TapShown("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown(tile + "/cityNameLabel", 10);
		Tap(tile);
		TapShown(tile + "/M3TileTool/ToolGo/Tool-1");
		RunUntilShown("/UIRoot/M3Isle/closeButton", 5);
	}

	[Fact]
	public void AnAssistSentToAnAllysCityIsListedOnBothSides()
	{
		server.TimerSeconds = 1;	// the march
		GameServerChar me = EnterAsCharacter("Helper");
		GameServerChar ally = Neighbour(me, "Ally");
		lock (server.m_lock)
		{
			GameServerWorld.HordeCreate(server, me, new cts_horde_create_t { szHordeName3 = xd_gameware.StrToBytes("Aid"), szHordeNick5 = xd_gameware.StrToBytes("AID"), byOpen9 = 1 }, new stc_horde_create_rst_t());
			GameServerWorld.HordeOp(server, ally, new cts_horde_op_t { byOP2 = (byte)cts_horde_op_t.op.op_join, qwObjID3 = me.data.qwHordeID91 }, new stc_horde_op_rst_t(), new List<byte[]>());
			me.AddShips(1, 50);
		}
		LoadAgain();
		M3CC_RC.RC_ReqGetMyHorde();
		Assert.True(RunUntil(() => HordeAnnounce.byNum == 2, 5));

		// the ally's assist covers this city: the HUD's tip opens the city's list of them
		lock (server.m_lock)
		{
			server.m_assists.Add(new GameServerAssist { qwTEID = server.NewID(), from = ally, to = me, byStatus = (byte)E_MARCH_STATUS.auxiliary });
			GameServerWorld.TellAssisted(server, me);
		}
		TapShown("/UIRoot/M3UIMicro/TipRoot/Micro-02/TeCol");
		RunUntilShown("/UIRoot/M3UIAssist/TeRoll/Scroll-000/assistLabel  \"Ally Lv.1\"", 5);
		WaitForTouch();
		Tap("/UIRoot/M3UIAssist/M3UIBoard/closeButton");
		WaitForTouch();

		// the ally's city on the map, its panel from the tile's tool, its assist button
		OpenCityPanel(ally);
		TapShown("/UIRoot/M3Isle/assistButton");
		PickShips("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-000/boxCol");
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		Assert.True(RunUntil(() => AssistData.s_TEAssistAMap.ContainsKey(ally.qwCharID), 5));

		// it arrives and covers the city, as the sender's marches list it; called back, its ships are home
		string row = "/UIRoot/M3UIDefended/M3TabWarTe/TeTaskRoot/root/M3WarTe-000";
		RunUntilShown(row + "/StickLeft/Label  \"Ally Lv.1 (" + ally.data.wPosX1 + ", " + ally.data.wPosY2 + ")\"", 5);
		Assert.True(RunUntil(() => AssistData.s_TEAssistAMap.ContainsKey(ally.qwCharID)
			&& AssistData.s_TEAssistAMap[ally.qwCharID].byStatus7 == (int)E_MARCH_STATUS.auxiliary, 5));
		lock (server.m_lock)
		{
			Assert.Equal(0, me.ships[1]);
			Assert.Equal(50, server.m_assists.Find(x => x.from == me && x.to == ally).ships[0].wNum2);
		}
		WaitForTouch();
		Tap(row + "/opBackhome");
		Assert.True(RunUntil(() => !Scenes.Show().Contains(row + "/StickLeft/Label"), 5));
		Assert.True(RunUntil(() => ShipData.GetShipCount(1) == 50, 5));
		lock (server.m_lock)
		{
			Assert.Equal(50, me.ships[1]);
			Assert.DoesNotContain(server.m_assists, x => x.from == me);
		}
		AssertNoScriptException();
	}

	[Fact]
	public void AHeroCapturedInACityFightIsListedInTheJailAndReleased()
	{
		server.TimerSeconds = 1;	// the march
		GameServerChar me = EnterAsCharacter("Warden");
		int hero = mb_explore_sp.explore_hero_app_map.Keys.First();
		GameServerChar rival = Neighbour(me, "Rival");
		lock (server.m_lock)
		{
			rival.heroes.Add(hero);
			rival.data.nHeroID100 = hero;	// its defence's hero
			me.AddShips(1, 500);
			me.data.byLevel3 = (byte)xd_gameware.GetCmndef((int)CMDDEF.CMDDEF_NAILVLPVE, 40f);	// the level that takes captives
		}
		LoadAgain();

		// the attack, with the captive box ticked
		OpenCityPanel(rival);
		TapShown("/UIRoot/M3Isle/attackButton");
		PickShips("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-000/boxCol");
		Tap("/UIRoot/M3UIDefended/M3TabDefend/captiveHero");
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		Assert.True(RunUntil(() => HeroSData.s_HeroJailSList.Count == 1, 5));
		Tap("/UIRoot/M3UIDefended/M3BoardTab3/closeButton");
		WaitForTouch();

		// the hero screen's jail tab lists it with its owner; its release, confirmed, frees it
		TapShown("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("/UIRoot/M3UICaptain/M3BoardTab3/tabCheck3", 5);
		WaitForTouch();
		Tap("/UIRoot/M3UICaptain/M3BoardTab3/tabCheck3");
		string row = "/UIRoot/M3UICaptain/M3TabJail/TeSV/root/Scroll-000";
		RunUntilShown(row + "/Intro/charName  \"Rival\"", 5);
		lock (server.m_lock)
			Assert.Same(me, Assert.Single(rival.caught).captor);
		Player.Frame();
		Tap(row + "/JailOpt/JailButton");
		TapShown("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => HeroSData.s_HeroJailSList.Count == 0 && !Scenes.Show().Contains(row + "/Intro/charName"), 5));
		lock (server.m_lock)
		{
			Assert.Empty(me.jail);
			Assert.Empty(rival.caught);
		}
		AssertNoScriptException();
	}

	[Fact]
	public void ADefenceHeroPickedInThePickerIsTakenCaptive()
	{
		GameServerChar me = EnterAsCharacter("Keeper");
		int hero = mb_explore_sp.explore_hero_app_map.Keys.First();
		GameServerChar raider = Neighbour(me, "Raider");
		lock (server.m_lock)
		{
			me.heroes.Add(hero);
			raider.AddShips(1, 50);
		}
		LoadAgain();

		// the defence's hero slot opens the picker; its first row, checked (its details seen), is the defence's hero once saved
		Tap("/UIRoot/M3UIGame/fleetButton");
		TapShown("/UIRoot/M3UIDefended/M3TabDefend/heroDefend/boxCol");
		TapShown("/UIRoot/M3UIPickHero/PickHeroRoot/root/M3Pick-000");
		Tap("/UIRoot/M3UIPickHero/PickHeroRoot/root/M3Pick-000/PickSDev");
		TapShown("/UIRoot/M3UIPickHero/M3DevSOBuiltin/backButton");
		TapShown("/UIRoot/M3UIPickHero/okButton");
		Assert.Equal(hero, M3CC_SHIP_DEFIND.s_DefendHeroID);
		WaitForTouch();
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnSetDefend");
		Assert.True(RunUntil(() => me.data.nHeroID100 == hero, 5));

		// the raider's march on the city, asking for captives, ends in its win: the hero is in its jail
		lock (server.m_lock)
			GameServerWorld.CityFight(server, raider, new cts_combat_start_t { byCombatType2 = (byte)cts_combat_start_t.type.type_pvp_player, qwObjID3 = me.qwCharID, byCaptive12 = 1 },
				new Combat[] { GameServerWorld.Fleet(1, 1, 50, 0, 0), null, null, null, null, null, null, null, null, null, null, null });
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap[hero].byStatus2 == M3CC_HERO.k_hero_status_catch, 5));
		lock (server.m_lock)
			Assert.Same(raider, Assert.Single(me.caught).captor);
		WaitForTouch();
		Tap("/UIRoot/M3UIDefended/M3BoardTab3/closeButton");
		TapShown("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("\"Held by Raider\"", 5);
		AssertNoScriptException();
	}

	[Fact]
	public void AnExecutedHerosRebirthIsEndedWithGems()
	{
		GameServerChar me = EnterAsCharacter("Mourner");
		int hero = mb_explore_sp.explore_hero_app_map.Keys.First();
		lock (server.m_lock)
		{
			me.heroes.Add(hero);
			me.reborn[hero] = GameServer.Now() + GameServerWorld.k_jailsecs;	// executed in a jail
			me.data.nGem13 = 2000;
		}
		LoadAgain();
		TapShown("/UIRoot/M3UIGame/heroButton");
		TapShown("/UIRoot/M3UICaptain/M3TabHero/TeSV/root/Scroll-000/RightUp/RebornButton");
		TapShown("/UIRoot/M3AccelProps/finiButton");
		RunUntilShown("Finish now for 14", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap[hero].byStatus2 == M3CC_HERO.k_hero_status_free, 5));
		lock (server.m_lock)
		{
			Assert.Empty(me.reborn);
			Assert.InRange(2000 - me.data.nGem13, 1439u, 1440u);	// a gem a minute of the day
			Assert.Equal(me.data.nGem13, ChaID.sData.nGem13);
		}
		AssertNoScriptException();
	}

	[Fact]
	public void ACityFightsReportNamesBothHeroesAndTheCapture()
	{
		GameServerChar me = EnterAsCharacter("Keeper");
		int hero = mb_explore_sp.explore_hero_app_map.Keys.First(), theirs = mb_explore_sp.explore_hero_app_map.Keys.Last();
		GameServerChar raider = Neighbour(me, "Raider");
		lock (server.m_lock)
		{
			me.heroes.Add(hero);
			me.data.nHeroID100 = hero;
			raider.heroes.Add(theirs);
			GameServerWorld.CityFight(server, raider, new cts_combat_start_t { byCombatType2 = (byte)cts_combat_start_t.type.type_pvp_player, qwObjID3 = me.qwCharID, nHeroID9 = theirs, byCaptive12 = 1 },
				new Combat[] { GameServerWorld.Fleet(1, 1, 50, 0, 0), null, null, null, null, null, null, null, null, null, null, null });
		}

		// the defender's report, opened from the combat tab: the raider's hero, the city's, and the city's taken captive
		Tap("/UIRoot/M3UIGame/emailButton");
		TapShown("/UIRoot/M3UIMail/M3TabCombat/TeRoll/Scroll-000");
		string name = mb.GetLangByTag(mb_explore_sp.explore_hero_app_map[hero].szName);
		RunUntilShown("/UIRoot/M3MailTe/GotHero/Intro/defendLabel  \"Defender's hero: " + name + "\"", 5);
		Assert.Contains("/UIRoot/M3MailTe/GotHero/Intro/heroName  \"Attacker's hero: " + mb.GetLangByTag(mb_explore_sp.explore_hero_app_map[theirs].szName) + "\"", Scenes.Show());
		Assert.Contains("/UIRoot/M3MailTe/GotReward/TbGots/Got-00/namedLabel  \"Our " + name + " was captured\"", Scenes.Show());
		AssertNoScriptException();
	}
}
