// Stand-in for the game's servers: the world map's answers (cts_map_getdesc, cts_map_scout, cts_map_collect_get and
// cts_map_collect_set), from the characters kept, the kingdom's sites (TiledConst.MySite) and the alliances'
// buildings; the map holds no resources or mechs here.
using System;
using System.Collections.Generic;

public static partial class GameServerWorld
{
	//! The map's object ID of the kingdom's site i (0 the capital, then its airports) is i + 1; -1 for another ID.
	static int SiteOf(ulong qwID)
	{
		return qwID >= 1 && qwID <= (ulong)TiledConst.capital_maxnum ? (int)qwID - 1 : -1;
	}

	//! The characters of the world whose cities lie in the area, x - dx .. x + dx, y - dy .. y + dy.
	static List<GameServerChar> CitiesIn(GameServer server, int world, int x, int y, int dx, int dy)
	{
		return server.m_chars.FindAll(c => c.nWorldID == world
			&& Math.Abs(c.data.wPosX1 - x) <= dx && Math.Abs(c.data.wPosY2 - y) <= dy);
	}

	//! Whether the world's tile holds a city, a site of the kingdom (the capital, an airport) or an alliance's building.
	static bool Held(GameServer server, int world, int x, int y)
	{
		return CitiesIn(server, world, x, y, 0, 0).Count > 0 || Array.Exists(TiledConst.MySite, p => p.x == x && p.y == y)
			|| HordeBuildsIn(server, world, x, y, 0, 0, new List<byte[]>()) > 0;
	}

	/// <summary>
	/// The tiles of the area asked for: the cities of the world's characters (PlayerDesc), then the kingdom's capital
	/// and airports (KingCityDesc, type 100 and up), then the alliances' buildings (BuildDesc), the records in the
	/// reply's order.
	/// </summary>
	static void MapDesc(GameServer server, int world, cts_map_getdesc_t req, object reply, List<byte[]> extra)
	{
		List<GameServerChar> cities = CitiesIn(server, world, req.wPosX2, req.wPosY3, req.byX4, req.byY5);
		foreach (GameServerChar c in cities)
		{
			PlayerDesc d = new PlayerDesc();
			d.wPosX1 = c.data.wPosX1;
			d.wPosY2 = c.data.wPosY2;
			d.byLevel3 = c.data.byLevel3;
			d.szName5 = xd_gameware.StrToBytes(c.szName);
			d.qwID6 = c.qwCharID;
			d.byRank8 = c.data.byRank8;
			d.szHordeName10 = xd_gameware.StrToBytes(c.szHordeName);
			d.nProtectTe11 = c.data.nProtectTe75;
			d.byHead17 = c.data.byIcon80;
			extra.Add(xd_pack.StructToByte(d));
		}
		int sites = 0;
		for (int i = 0; i < TiledConst.capital_maxnum; i++)
		{
			TiledPoint p = TiledConst.MySite[i];
			if (Math.Abs(p.x - req.wPosX2) <= req.byX4 && Math.Abs(p.y - req.wPosY3) <= req.byY5)
			{
				KingCityDesc k = new KingCityDesc();
				k.wPosX1 = (ushort)p.x;
				k.wPosY2 = (ushort)p.y;
				k.byType3 = (byte)(100 + i);
				k.qwID4 = (ulong)(i + 1);
				if (i == 0)
				{
					CapitalRecord(server, world, ref k);
				}
				extra.Add(xd_pack.StructToByte(k));
				++sites;
			}
		}
		SetField(reply, "wPlayerNum", cities.Count);
		SetField(reply, "wKingCityNum", sites);
		SetField(reply, "wBuildNum", HordeBuildsIn(server, world, req.wPosX2, req.wPosY3, req.byX4, req.byY5, extra));
	}

	/// <summary>
	/// A scout of the city at the place asked for: its stock, its name, and its ships as the fleets of its six
	/// places (by kind, the first six). -2 (no such player) for anything else there.
	/// </summary>
	static void Scout(GameServer server, GameServerChar ch, cts_map_scout_t req, object reply, List<byte[]> extra)
	{
		List<GameServerChar> there = CitiesIn(server, ch.nWorldID, req.wPosX3, req.wPosY4, 0, 0);
		if (req.byType2 != (sbyte)cts_map_scout_t.type.type_player || there.Count == 0)
		{
			SetField(reply, "byRst", -2);
			return;
		}
		GameServerChar target = there[0];
		ScoutPlayer s = new ScoutPlayer();
		s.nMetal1 = target.data.nMetal15;
		s.nOil2 = target.data.nOil16;
		s.nSilicon3 = target.data.nSilicon17;
		s.nUranium4 = target.data.nUranium18;
		s.nGold5 = target.data.nGold14;
		s.qwCharID6 = target.qwCharID;
		s.szCharName8 = xd_gameware.StrToBytes(target.szName);
		extra.Add(xd_pack.StructToByte(s));
		List<KeyValuePair<ushort, int>> ships = new List<KeyValuePair<ushort, int>>(target.ships);
		for (int i = 0; i < 6; i++)
		{
			ScoutDefense d = new ScoutDefense();
			if (i < ships.Count)
			{
				d.wShipID1 = ships[i].Key;
				d.wNum2 = (ushort)ships[i].Value;
			}
			extra.Add(xd_pack.StructToByte(d));
		}
		SetField(reply, "byType", (byte)cts_map_scout_t.type.type_player);
	}

	/// <summary>
	/// A bookmark set on a city (type_player) or a site of the kingdom (type_npc), kept by the character with its
	/// name, place and level; tag 0 takes it away. -3 when there is no such object.
	/// </summary>
	static void CollectSet(GameServer server, GameServerChar ch, cts_map_collect_set_t req, object reply)
	{
		ch.collects.RemoveAll(c => c.Key == req.bySrcType2 && c.Value.qwID7 == req.qwObjID3 && c.Value.byType8 == req.byObjType4);
		SetField(reply, "nTime", GameServer.Now());
		if (req.byTag5 == 0)
		{
			return;
		}
		Collect b = new Collect();
		GameServerChar city = req.byObjType4 == (byte)cts_map_collect_set_t.objtype.type_player
			? server.m_chars.Find(c => c.qwCharID == req.qwObjID3 && c.nWorldID == ch.nWorldID) : null;
		int site = req.byObjType4 == (byte)cts_map_collect_set_t.objtype.type_npc ? SiteOf(req.qwObjID3) : -1;
		if (city != null)
		{
			b.szName2 = xd_gameware.StrToBytes(city.szName);
			b.byLevel3 = city.data.byLevel3;
			b.wPosX4 = city.data.wPosX1;
			b.wPosY5 = city.data.wPosY2;
		}
		else if (site >= 0)
		{
			b.szName2 = xd_gameware.StrToBytes(string.Empty);
			b.wPosX4 = (ushort)TiledConst.MySite[site].x;
			b.wPosY5 = (ushort)TiledConst.MySite[site].y;
		}
		else
		{
			SetField(reply, "byRst", -3);
			return;
		}
		b.byTag6 = req.byTag5;
		b.qwID7 = req.qwObjID3;
		b.byType8 = req.byObjType4;
		b.nTime9 = (int)GameServer.Now();
		ch.collects.Add(new KeyValuePair<byte, Collect>(req.bySrcType2, b));
	}

	/// <summary>
	/// The character's bookmarks of the list asked for (1 its own, 2 its alliance's), as Collect records.
	/// </summary>
	static void CollectGet(GameServerChar ch, cts_map_collect_get_t req, object reply, List<byte[]> extra)
	{
		List<KeyValuePair<byte, Collect>> list = ch.collects.FindAll(c => c.Key == req.bySrcType2);
		foreach (KeyValuePair<byte, Collect> c in list)
		{
			extra.Add(xd_pack.StructToByte(c.Value));
		}
		SetField(reply, "byNum", list.Count);
	}
}
