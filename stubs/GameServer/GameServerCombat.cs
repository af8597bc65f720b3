// Stand-in for the game's servers: the campaign's stars (cts_task_star) and stone stages won
// (cts_char_gamelvllog), the daily sign-in (cts_task_daily), the fights started with cts_combat_start
// (their stc_combat_data) and the kill records of a campaign level (cts_char_combatlog). The fights are decided by the game's own
// simulation (CombatSim) over the game's own tables (mb), as the client replays them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// A character's sign-in and stars, kept between its requests.
/// </summary>
public partial class GameServerChar
{
	public SortedDictionary<ushort, byte> stars = new SortedDictionary<ushort, byte>();	//!< campaign level: best score (1 to 3)
	public ushort wSignin;				//!< days signed in
	public uint nSigninDay;				//!< the day (since 1970) of the last sign-in
	public byte[] bySigninBonus = new byte[3];	//!< 1 once the 7, 15 and 26 day bonus is claimed
}

/// <summary>
/// The kill records of a campaign level in one world: the first win, the best (fewest rounds) and
/// the last three, newest first. Each section keeps its own copy under its own ID, as the client
/// keys them all in one map.
/// </summary>
public class GameServerKills
{
	public GameServerKill first;
	public GameServerKill best;
	public List<GameServerKill> recent = new List<GameServerKill>();

	//! The records in the order the list sends them: best, first, recent.
	public IEnumerable<GameServerKill> All()
	{
		List<GameServerKill> all = new List<GameServerKill>();
		if (best != null) all.Add(best);
		if (first != null) all.Add(first);
		all.AddRange(recent);
		return all;
	}
}

/// <summary>
/// One fight as the game's simulation played it: the 12 Combat records as they stood at its
/// start, its seed, check sum, result (1 when the defenders were all destroyed), rounds and score.
/// </summary>
public class GameServerFight
{
	public byte[] combats;
	public int nSeed;
	public uint nCheckSum;
	public byte byRst;
	public byte byRound;
	public int nScore;
}

/// <summary>
/// One kill record: who won, and the fight.
/// </summary>
public class GameServerKill
{
	public ulong qwID;
	public string szName;
	public byte byLevel;
	public GameServerFight fight;

	public GameServerKill Copy(ulong id)
	{
		GameServerKill k = (GameServerKill)MemberwiseClone();
		k.qwID = id;
		return k;
	}
}

public partial class GameServer
{
	internal Dictionary<long, GameServerKills> m_kills = new Dictionary<long, GameServerKills>();	//!< world * 2^32 + level
}

public static partial class GameServerWorld
{
	static readonly object s_simlock = new object();
	static readonly Random s_seeds = new Random();

	//---------------------------------------------------
	// stars: one Star a level played
	static void TaskStar(GameServerChar ch, object reply, List<byte[]> extra)
	{
		SetField(reply, "wNum", ch.stars.Count);
		foreach (KeyValuePair<ushort, byte> s in ch.stars)
		{
			Star st = new Star();
			st.wID1 = s.Key;
			st.byStar2 = s.Value;
			extra.Add(xd_pack.StructToByte(st));
		}
	}

	//! cts_char_gamelvllog (type_stone): the stone stages won (the levels above 14000, as M3CheckPoint numbers them), a
	//! GamelvlStone each.
	static void StoneLog(GameServerChar ch, object reply, List<byte[]> extra)
	{
		foreach (ushort lvl in ch.stars.Keys)
		{
			if (lvl > 14000)
			{
				GamelvlStone s = new GamelvlStone();
				s.nID1 = lvl;
				extra.Add(xd_pack.StructToByte(s));
			}
		}
		SetField(reply, "byNum", extra.Count);
	}

	//---------------------------------------------------
	// the daily sign-in: the ordinary days are the daily table's rows below 7, taken in turn, one a
	// day; rows 7, 15 and 26 are the bonuses for that many days signed in
	static void TaskDaily(GameServerChar ch, cts_task_daily_t req, object reply)
	{
		List<int> days = new List<int>();
		foreach (int id in mb.daily_map.Keys)
		{
			if (id < 7)
			{
				days.Add(id);
			}
		}
		days.Sort();
		uint today = GameServer.Now() / 86400;
		bool signed = ch.wSignin > 0 && ch.nSigninDay == today;
		int got = 0;
		if (req.byOP2 == (byte)cts_task_daily_t.op.op_got && !signed && days.Count > 0)
		{
			got = days[ch.wSignin % days.Count];
			ch.wSignin++;
			ch.nSigninDay = today;
			signed = true;
		}
		else if (req.byOP2 != (byte)cts_task_daily_t.op.op_flush)
		{
			int bonus = Array.IndexOf(new int[] { 7, 15, 26 }, (int)req.byOP2);
			if (bonus >= 0 && ch.wSignin >= req.byOP2 && ch.bySigninBonus[bonus] == 0)
			{
				ch.bySigninBonus[bonus] = 1;
				got = req.byOP2;
			}
			else
			{
				SetRst(reply, "rst_got");
			}
		}
		mb_daily row;
		if (mb.daily_map.TryGetValue(got, out row))
		{
			ch.data.nVIPPoint117 += row.nVipPoint;
			ch.data.nGem13 += (uint)row.nDiamond;
			for (int i = 0; i + 1 < row.propList.Length; i += 2)
			{
				if (mb.ship_map.ContainsKey(row.propList[i]))
				{
					ch.AddShips((ushort)row.propList[i], row.propList[i + 1]);
				}
				else
				{
					ch.AddItems(row.propList[i], row.propList[i + 1]);
				}
			}
		}
		if (days.Count > 0)
		{
			int n = signed ? ch.wSignin - 1 : ch.wSignin;
			SetField(reply, "byBoonCurID", days[n % days.Count]);
			SetField(reply, "byBoonNextID", days[(n + 1) % days.Count]);
		}
		SetField(reply, "byGot", signed ? 1 : 0);
		SetField(reply, "wSignin", ch.wSignin);
		SetField(reply, "bySignin7d", ch.bySigninBonus[0]);
		SetField(reply, "bySignin15d", ch.bySigninBonus[1]);
		SetField(reply, "bySignin26d", ch.bySigninBonus[2]);
	}

	//---------------------------------------------------
	// a fight: the start's reply, then, for the fights played at once (a campaign level, an arena
	// match, the alliance challenge, a boss), stc_combat_data with the two sides and the result of
	// the game's own simulation of them; an attack on a city sets off a march (a timer), and the
	// fight is played when it arrives (GameServerMarch.cs)
	static void CombatStart(GameServer server, GameServerSession session, GameServerChar ch, cts_combat_start_t req, byte[] msg, int tail)
	{
		object reply = Fill(server, ch, req, typeof(stc_combat_start_rst_t));
		SetField(reply, "nTimeout", 0);
		byte[] data = null;
		lock (server.m_lock)
		{
			Combat[] sides = new Combat[12];
			Mirror[] own = xd_pack.ByteToStructArray<Mirror>(msg, tail, Math.Max(0, Math.Min(6, (msg.Length - tail) / xd_gameware.getsize<Mirror>())));
			for (int i = 0; i < own.Length; ++i)
			{
				int have;
				ch.ships.TryGetValue(own[i].wShipID1, out have);
				sides[i] = Fleet(i + 1, own[i].wShipID1, Math.Min(own[i].wNum2, have), 0, 0);
			}
			string refused = Refused(server, ch, req);
			bool fought = Enemy(server, ch, req, sides);
			if (Array.TrueForAll(sides, c => c == null || c.nLife6 <= 0 || Array.IndexOf(sides, c) >= 6))
			{
				SetRst(reply, "rst_ship");
			}
			else if (refused != null)
			{
				SetRst(reply, refused);
			}
			else if (fought)
			{
				data = Fight(server, ch, req, sides);
			}
			else if (req.byCombatType2 == (byte)cts_combat_start_t.type.type_kingwar)
			{
				KingWarMarch(server, ch, req, reply);
			}
			else if (req.byCombatType2 == (byte)cts_combat_start_t.type.type_pvp_player)
			{
				March(server, ch, req, reply, sides);
			}
			else if (req.byCombatType2 == (byte)cts_combat_start_t.type.type_pvp_assist)
			{
				AssistMarch(server, ch, req, reply, sides);
			}
		}
		session.Send(GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, Pack(typeof(stc_combat_start_rst_t), reply) }));
		if (data != null)
		{
			session.Send(data);
		}
	}

	//! Why the fight can't start (the rst member of stc_combat_start_rst_t), null when it can.
	static string Refused(GameServer server, GameServerChar ch, cts_combat_start_t req)
	{
		switch ((cts_combat_start_t.type)req.byCombatType2)
		{
		case cts_combat_start_t.type.type_pve_gamelvl:
			return ch.data.byEnergyRT63 < 1 ? "rst_energy" : null;
		case cts_combat_start_t.type.type_pvp_arena:
			return ArenaRefused(server, ch, req);
		case cts_combat_start_t.type.type_pve_worldboss:
			return BossRefused(server, ch, req);
		case cts_combat_start_t.type.type_pvp_player:
			if (req.qwObjID3 == ch.qwCharID)
			{
				return "rst_self";
			}
			return server.m_chars.Exists(c => c.qwCharID == req.qwObjID3 && c.nWorldID == ch.nWorldID) ? null : "rst_null";
		case cts_combat_start_t.type.type_pvp_assist:
			return AssistRefused(server, ch, req);
		}
		return null;
	}

	//! One fleet slot from the ship table: attack and life are a ship's (or the given ones, when not 0) times the count.
	internal static Combat Fleet(int slot, int wShipID, int n, int nAP, int nHP)
	{
		Combat c = new Combat();
		mb_ship ship;
		if (n < 1 || !mb.ship_map.TryGetValue(wShipID, out ship))
		{
			return c;
		}
		c.wShipID1 = (ushort)wShipID;
		c.wNum2 = c.wNumInit13 = (ushort)n;
		c.byType3 = (byte)ship.nSubtype;
		c.bySlot4 = (byte)slot;
		c.nAttack5 = (uint)((nAP > 0 ? nAP : ship.nAP) * n);
		c.nLife6 = (nHP > 0 ? nHP : ship.nHP) * n;
		c.byHit7 = (byte)ship.nHit;
		c.byDodge8 = (byte)ship.nDodge;
		c.byCrit9 = (byte)ship.nCrit;
		return c;
	}

	//! The defending slots (6 to 11) from a character's fleets (ship, count), in turn, the empty ones left out.
	static void Defenders(Combat[] sides, IEnumerable<KeyValuePair<ushort, int>> fleets)
	{
		int slot = 0;
		foreach (KeyValuePair<ushort, int> s in fleets)
		{
			if (slot < 6 && s.Value > 0)
			{
				sides[6 + slot] = Fleet(slot + 1, s.Key, s.Value, 0, 0);
				++slot;
			}
		}
	}

	//! The defending side (slots 6 to 11): the level's, the challenge's or the boss's fleets, or the other character's arena defence; false for the fights that are not played at once.
	internal static bool Enemy(GameServer server, GameServerChar ch, cts_combat_start_t req, Combat[] sides)
	{
		int[] fleets = null;
		switch ((cts_combat_start_t.type)req.byCombatType2)
		{
		case cts_combat_start_t.type.type_pve_gamelvl:
			mb_gamelvl lvl;
			if (mb_gamelvl_sp.gamelvl_map.TryGetValue((int)req.qwObjID3, out lvl))
			{
				fleets = lvl.fleets;
			}
			break;
		case cts_combat_start_t.type.type_pvp_horde:
			mb_horde_challenge cha;
			if (mb_horde_sp.horde_challenge_map.TryGetValue((int)req.qwObjID3, out cha))
			{
				fleets = cha.fleets;
			}
			break;
		case cts_combat_start_t.type.type_pvp_arena:
			GameServerChar other = server.m_chars.Find(c => c.qwCharID == req.qwObjID3 && c.nWorldID == ch.nWorldID);
			if (other != null)
			{
				Defenders(sides, ArenaFleets(other));
			}
			return true;
		case cts_combat_start_t.type.type_pve_worldboss:
			BossFleets(server, ch, (int)req.qwObjID3, sides);
			return true;
		default:
			return false;
		}
		foreach (SetDefense_gamelvl f in StoryData.ToSetDefense(ref fleets))
		{
			if (f.byPos >= 1 && f.byPos <= 6)
			{
				sides[5 + f.byPos] = Fleet(f.byPos, f.nShipID, f.n, f.nAP, f.nHealth);
			}
		}
		return true;
	}

	/// <summary>
	/// Plays the fight with the game's own simulation (CombatSim over CombatSCard, as the client
	/// replays it) from a new seed: byXianShou says who moves first, as the client's replay of that
	/// kind of fight sets it. The slots' counts and lives are left as the fight left them; the
	/// result is 1 when the defenders are all destroyed.
	/// </summary>
	static GameServerFight Simulate(Combat[] sides, byte byXianShou, int item1, int item2)
	{
		GameServerFight f = new GameServerFight();
		List<byte[]> records = new List<byte[]>();
		for (int i = 0; i < 12; ++i)
		{
			if (sides[i] == null)
			{
				sides[i] = new Combat();
			}
			records.Add(xd_pack.StructToByte(sides[i]));
		}
		f.combats = GameServerSession.Concat(records);
		lock (s_seeds)
		{
			f.nSeed = s_seeds.Next();
		}
		lock (s_simlock)
		{
			CombatSCard.sFleets.Clear();
			CombatSCard.byNumA = CombatSCard.byNumD = 0;
			for (int i = 0; i < 12; ++i)
			{
				if (sides[i].wShipID1 != 0)
				{
					CombatSCard.sFleets.Add(sides[i]);
					if (i < 6) CombatSCard.byNumA++; else CombatSCard.byNumD++;
				}
			}
			CombatSCard.byXianShou = byXianShou;
			CombatSCard.nSeed = f.nSeed;
			CombatSCard.wUseItem7 = new int[] { item1, item2 };
			CombatSCard.byCannon11 = 0;
			CombatSCard.Clear();
			System.Collections.IEnumerator perf = (System.Collections.IEnumerator)typeof(CombatSim)
				.GetMethod("Combat_perf", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new CombatSim(), null);
			while (perf.MoveNext())
			{
			}
			f.nCheckSum = (uint)CombatSCard.combat_nCheckSum;
			f.byRst = (byte)(Array.TrueForAll(sides, c => Array.IndexOf(sides, c) < 6 || c.nLife6 <= 0) ? 1 : 0);
			f.byRound = CombatSCard.byRound;
			f.nScore = (int)typeof(M3UICombat).GetMethod("M3CF_GetScore", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			CombatSCard.sFleets.Clear();
			CombatSCard.Clear();
		}
		return f;
	}

	/// <summary>
	/// A fight played at once: the simulation's result as stc_combat_data (the header with the
	/// result and the check sum, then the 12 records), and what it changes. A campaign level won
	/// keeps its stars, moves the character's progress on and is filed in the level's kill
	/// records; a level fought costs one energy. An arena match and a boss fight are kept as
	/// GameServerArena.cs and GameServerBoss.cs tell.
	/// </summary>
	internal static byte[] Fight(GameServer server, GameServerChar ch, cts_combat_start_t req, Combat[] sides)
	{
		GameServerFight f = Simulate(sides, 1, req.w1UseItem7, req.w2UseItem8);
		stc_combat_data_t rst = new stc_combat_data_t();
		rst.byCmd1 = (byte)stc.stc_combat_data;
		rst.nCombatSeed2 = f.nSeed;
		rst.byCombatRst3 = f.byRst;
		rst.wDataSize4 = (ushort)f.combats.Length;
		rst.nCheckSum6 = f.nCheckSum;
		rst.w1UseItem7 = req.w1UseItem7;
		rst.w2UseItem8 = req.w2UseItem8;
		switch ((cts_combat_start_t.type)req.byCombatType2)
		{
		case cts_combat_start_t.type.type_pve_gamelvl:
			ch.data.byEnergyRT63--;
			ch.Regain();
			int lvl = (int)req.qwObjID3;
			if (f.byRst == 1)
			{
				byte had;
				ch.stars.TryGetValue((ushort)lvl, out had);
				ch.stars[(ushort)lvl] = (byte)Math.Max(had, f.nScore);
				if (lvl == ch.data.nGameLvl62 + 1)
				{
					ch.data.nGameLvl62 = lvl;
				}
				GameServerKill k = new GameServerKill();
				k.szName = ch.szName;
				k.byLevel = ch.data.byLevel3;
				k.fight = f;
				FileKill(server, ch.nWorldID, lvl, k);
			}
			break;
		case cts_combat_start_t.type.type_pvp_arena:
			ArenaFought(server, ch, req, f);
			break;
		case cts_combat_start_t.type.type_pve_worldboss:
			BossFought(server, ch, (int)req.qwObjID3, sides);
			break;
		}
		return GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(rst), f.combats });
	}

	//! Files a level's win: the first one, the best one (fewest rounds), and the last three.
	static void FileKill(GameServer server, int world, int lvl, GameServerKill k)
	{
		long key = ((long)world << 32) + lvl;
		GameServerKills kills;
		if (!server.m_kills.TryGetValue(key, out kills))
		{
			kills = new GameServerKills();
			server.m_kills[key] = kills;
		}
		if (kills.first == null)
		{
			kills.first = k.Copy(server.NewID());
		}
		if (kills.best == null || k.fight.byRound < kills.best.fight.byRound)
		{
			kills.best = k.Copy(server.NewID());
		}
		kills.recent.Insert(0, k.Copy(server.NewID()));
		if (kills.recent.Count > 3)
		{
			kills.recent.RemoveAt(3);
		}
	}

	//---------------------------------------------------
	// a level's kill records: with qwID4 0 the level's list (best, first, recent), else the record
	// of that ID to replay (CombatLogData, the 12 records), which the client asks for by its ID
	// alone (M3UIKill.M3UI_onGetKillData sends level 0)
	static void CombatLog(GameServer server, GameServerChar ch, cts_char_combatlog_t req, object reply, List<byte[]> extra)
	{
		if (req.qwID4 != 0)
		{
			GameServerKill k = server.m_kills.Where(w => (w.Key >> 32) == ch.nWorldID)
				.SelectMany(w => w.Value.All()).FirstOrDefault(x => x.qwID == req.qwID4);
			CombatLogData d = new CombatLogData();
			if (k != null)
			{
				d.szName2 = xd_gameware.StrToBytes(k.szName);
				d.byLevel3 = k.byLevel;
				d.nCombatSeed4 = k.fight.nSeed;
				d.byCombatRst5 = k.fight.byRst;
				d.nCheckSum6 = (int)k.fight.nCheckSum;
				d.wDataSize7 = (ushort)k.fight.combats.Length;
			}
			extra.Add(xd_pack.StructToByte(d));
			extra.Add(k != null ? k.fight.combats : new byte[0]);
			return;
		}
		GameServerKills kills;
		if (!server.m_kills.TryGetValue(((long)ch.nWorldID << 32) + (long)req.qwSubID2, out kills))
		{
			kills = new GameServerKills();
		}
		SetField(reply, "byBestNum", kills.best != null ? 1 : 0);
		SetField(reply, "byInitNum", kills.first != null ? 1 : 0);
		SetField(reply, "byLastNum", kills.recent.Count);
		foreach (GameServerKill k in kills.All())
		{
			CombatLog e = new CombatLog();
			e.qwID1 = k.qwID;
			e.szName3 = xd_gameware.StrToBytes(k.szName);
			e.byLevel4 = k.byLevel;
			extra.Add(xd_pack.StructToByte(e));
		}
	}
}
