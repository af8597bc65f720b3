// Stand-in for the game's servers: an attack on another character's city (cts_combat_start
// type_pvp_player), a march that lasts as a timer does (GameServerTimer.cs) and ends in a fight
// played by the game's own simulation, and the combat reports that fights leave in the mailboxes
// of both sides.
using System;
using System.Collections.Generic;

public static partial class GameServerWorld
{
	/// <summary>
	/// The fleets set off (they are off the character's count while they march); the timer of the
	/// march starts, and when it ends, what it arrives for comes about (by default the city is
	/// fought, CityFight). Gives the march's timer, null when it didn't start.
	/// </summary>
	static GameServerTimer March(GameServer server, GameServerChar ch, cts_combat_start_t req, object reply, Combat[] sides, Action arrive = null)
	{
		object request = req;
		Timers(server, ch, "cts_combat_start", request, reply);
		GameServerTimer t = ch.timers.Find(x => x.request == request);
		if (t != null)
		{
			AddFleets(ch, sides, 0, -1);
			t.onEnd = arrive ?? (() => CityFight(server, ch, req, sides));
		}
		return t;
	}

	/// <summary>
	/// A march arrived: the city's ships (its first six kinds, as a scout sees them) defend, the
	/// defender striking first as the client replays such a report (MailData.UnpackMail_combat_sim).
	/// The ships each side lost are broken (BreakLost); the attacker's survivors come home. Each
	/// side gets its report (mail type 1 for the attacker, 2 for the defender, each with its own
	/// result, the attacker's hero and the city's defence hero, if it is held and free). An attacker
	/// who wins may take the city's defence hero captive (Capture), which both reports' loot tells.
	/// </summary>
	internal static void CityFight(GameServer server, GameServerChar ch, cts_combat_start_t req, Combat[] sides)
	{
		GameServerChar other = server.m_chars.Find(c => c.qwCharID == req.qwObjID3 && c.nWorldID == ch.nWorldID);
		if (other != null)
		{
			Defenders(sides, other.ships);
			GameServerFight f = Simulate(sides, 0, req.w1UseItem7, req.w2UseItem8);
			int hero = other.heroes.Contains(other.data.nHeroID100) && HeroStatus(other, other.data.nHeroID100) == M3CC_HERO.k_hero_status_free ? other.data.nHeroID100 : 0;
			Capture(server, ch, other, req, f);
			string loot = hero != 0 && HeroStatus(other, hero) == M3CC_HERO.k_hero_status_catch ? "16*" + hero + "*1" : "";
			BreakLost(other, sides, 6, true);
			FileReport(server, ch, 1, f, f.byRst, ch, other, req.wPosX4, req.wPosY5, loot, req.nHeroID9, hero);
			FileReport(server, other, 2, f, (byte)(1 - f.byRst), ch, other, req.wPosX4, req.wPosY5, loot, req.nHeroID9, hero);
		}
		AddFleets(ch, sides, 0, 1);
		BreakLost(ch, sides, 0, false);
	}

	//! Adds the ships of six slots from that one (times sign), as they stand.
	static void AddFleets(GameServerChar c, Combat[] sides, int from, int sign)
	{
		for (int i = from; i < from + 6; ++i)
		{
			if (sides[i] != null && sides[i].wShipID1 != 0)
			{
				c.AddShips(sides[i].wShipID1, sign * sides[i].wNum2);
			}
		}
	}

	/// <summary>
	/// A combat report in the owner's mailbox: the mail's record names the attacker (szName6, its
	/// level and place) and the defender (szObjName18, its level), carries the fight's seed, check
	/// sum and the owner's result, x and y (the place fought at, or an arena report's places before
	/// and after); its words are the fight's 12 records, then its loot text and each side's hero
	/// (HeroText). The owner is told of it (TellMail).
	/// </summary>
	static void FileReport(GameServer server, GameServerChar owner, byte byType, GameServerFight f, byte byRst, GameServerChar attacker, GameServerChar defender, int x, int y,
		string loot = "", int heroA = 0, int heroD = 0)
	{
		GameServerMail m = new GameServerMail();
		m.qwMailID = server.NewID();
		m.nTime = (int)GameServer.Now();
		m.byType = byType;
		m.szName = attacker.szName;
		m.title = new byte[0];
		m.words = f.combats;
		m.report.nSeed7 = f.nSeed;
		m.report.nCheckSum20 = f.nCheckSum;
		m.report.byRst8 = byRst;
		m.report.wPosX15 = (ushort)x;
		m.report.wPosY16 = (ushort)y;
		m.report.szObjName18 = xd_gameware.StrToBytes(defender.szName);
		m.report.byObjLvl19 = defender.data.byLevel3;
		m.report.byLvl21 = attacker.data.byLevel3;
		m.report.wPosXA22 = attacker.data.wPosX1;
		m.report.wPosYA23 = attacker.data.wPosY2;
		m.loot = xd_gameware.StrToBytes(loot);
		m.heroA = HeroText(attacker, heroA);
		m.heroD = HeroText(defender, heroD);
		owner.mails.Add(m);
		TellMail(server, owner, m.qwMailID, byType, byRst);
	}

	//! A hero as a report carries it (MailData.UnpackMail_combat_sim): its id, then the devices of its slots 1 to 3 and 11 to 13; nothing for no hero.
	static byte[] HeroText(GameServerChar c, int hero)
	{
		if (hero == 0)
		{
			return new byte[0];
		}
		List<int> v = new List<int> { hero };
		foreach (int slot in new[] { 1, 2, 3, 11, 12, 13 })
		{
			v.Add(c.devs.Find(d => d.nHeroID1 == hero && d.byIdx2 == slot).nItemID3);
		}
		return xd_gameware.StrToBytes(string.Join(",", v));
	}

	//! stc_char_dealte (type_mail) with a new mail's type and result to its owner's link, if it is in the world: the client asks for that mailbox again.
	static void TellMail(GameServer server, GameServerChar owner, ulong qwMailID, byte byType, byte byRst)
	{
		GameServerSession s = server.m_sessions.Find(l => l.Char == owner);
		if (s == null)
		{
			return;
		}
		stc_char_dealte_t msg = new stc_char_dealte_t();
		msg.byCmd1 = (byte)stc.stc_char_dealte;
		msg.qwID2 = qwMailID;
		msg.nType3 = (int)stc_char_dealte_t.type.type_mail;
		MailLoot loot = new MailLoot();
		loot.byMailType1 = byType;
		loot.byCombatRst2 = byRst;
		s.Send(GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(msg), xd_pack.StructToByte(loot) }));
	}
}
