// Stand-in for the game's servers: the world bosses of each world (cts_char_bossget) and a boss
// fight (cts_combat_start type_pve_worldboss, played in GameServerCombat.cs). A boss is the boss
// table's row (mb_boss_sp): six slots of ships, their count and the life of each; the table gives
// no kind of ship, so a slot holds the ship table's ship of the slot's number. A boss lives until
// its last ship is destroyed, and does not come back while the stand-in runs.
using System;
using System.Collections.Generic;
using System.Linq;
using EGameSvrCmd;

/// <summary>
/// A boss of one world: the ships left in each slot, the damage done to it by each character and
/// each alliance, and who destroyed its last ship.
/// </summary>
public class GameServerBoss
{
	public int[] left = new int[6];		//!< slot Pos - 1: ships left
	public Dictionary<string, int> men = new Dictionary<string, int>();
	public Dictionary<ulong, int> hordes = new Dictionary<ulong, int>();
	public string szKiller = string.Empty;

	public bool Alive { get { return left.Any(n => n > 0); } }
}

public partial class GameServerChar
{
	public uint nBossCDEnd;		//!< when the character may fight a boss again (GameServer.Now() seconds)
}

public partial class GameServer
{
	internal Dictionary<long, GameServerBoss> m_bosses = new Dictionary<long, GameServerBoss>();	//!< world * 2^32 + boss ID
}

public static partial class GameServerWorld
{
	//! The world's boss of that ID as it stands, met at the table's full strength; null for an ID the table lacks.
	static GameServerBoss Boss(GameServer server, int world, int id)
	{
		mb_boss row;
		if (!mb_boss_sp.boss_map.TryGetValue(id, out row))
		{
			return null;
		}
		GameServerBoss boss;
		long key = ((long)world << 32) + id;
		if (!server.m_bosses.TryGetValue(key, out boss))
		{
			boss = new GameServerBoss();
			foreach (mb_boss_ship s in row.sixShip)
			{
				boss.left[Math.Max(0, s.Pos - 1)] = s.num;
			}
			server.m_bosses[key] = boss;
		}
		return boss;
	}

	static void ApplyBoss(GameServer server, GameServerChar ch, string name, object request, object reply, List<byte[]> extra)
	{
		if (name != "cts_char_bossget")
		{
			return;
		}
		cts_char_bossget_t req = (cts_char_bossget_t)request;
		if (req.byOP2 == (byte)cts_char_bossget_t.op.op_clear)
		{
			uint gems = (uint)xd_gameware.GetCmndef((int)EGameCmdDef.EGameCmdDef_DDBossCost, 1f);
			if (ch.data.nGem13 < gems)
			{
				SetRst(reply, "rst_gem");
				return;
			}
			ch.data.nGem13 -= gems;
			ch.nBossCDEnd = 0;
		}
		else if (req.nBossID3 == 0)
		{
			BossList(server, ch, reply, extra);
		}
		else
		{
			BossRanks(server, ch, req.nBossID3, reply, extra);
		}
	}

	/// <summary>
	/// The bosses of the table, each a Boss record (alive 1 or dead 0, the character's wait
	/// before its next fight, at full strength 100) and the ships left in its six slots.
	/// </summary>
	static void BossList(GameServer server, GameServerChar ch, object reply, List<byte[]> extra)
	{
		int wait = Math.Max(0, (int)ch.nBossCDEnd - (int)GameServer.Now());
		List<int> ids = new List<int>(mb_boss_sp.boss_map.Keys);
		ids.Sort();
		foreach (int id in ids)
		{
			GameServerBoss boss = Boss(server, ch.nWorldID, id);
			Boss b = new Boss();
			b.nBossID1 = id;
			b.byStatus2 = (byte)(boss.Alive ? 1 : 0);
			b.nTimeout3 = wait;
			b.byPct4 = 100;
			extra.Add(xd_pack.StructToByte(b));
			foreach (int n in boss.left)
			{
				extra.Add(BitConverter.GetBytes(n));
			}
		}
		SetField(reply, "byBossNum", ids.Count);
		SetField(reply, "nNextBossID", 0);
	}

	/// <summary>
	/// A boss's damage, the most first: by character (BossKillMan), by alliance (BossKillHorde),
	/// then, when it is dead, the name of who destroyed its last ship; the asker's own damage.
	/// </summary>
	static void BossRanks(GameServer server, GameServerChar ch, int id, object reply, List<byte[]> extra)
	{
		GameServerBoss boss = Boss(server, ch.nWorldID, id);
		if (boss == null)
		{
			SetRst(reply, "rst_kill");
			return;
		}
		foreach (KeyValuePair<string, int> m in boss.men.OrderByDescending(x => x.Value))
		{
			BossKillMan k = new BossKillMan();
			k.szName2 = xd_gameware.StrToBytes(m.Key);
			k.nNum3 = m.Value;
			extra.Add(xd_pack.StructToByte(k));
		}
		int hordes = 0;
		foreach (KeyValuePair<ulong, int> h in boss.hordes.OrderByDescending(x => x.Value))
		{
			GameServerHorde horde = server.m_hordes.Find(x => x.qwHordeID == h.Key);
			if (horde == null)
			{
				continue;
			}
			BossKillHorde k = new BossKillHorde();
			k.szName2 = xd_gameware.StrToBytes(horde.szName);
			k.nNum3 = h.Value;
			k.szNick5 = xd_gameware.StrToBytes(horde.szNick);
			k.byIconColor6 = horde.byIconColor;
			k.byIconShape7 = horde.byIconShape;
			k.byIconPat8 = horde.byIconPat;
			extra.Add(xd_pack.StructToByte(k));
			++hordes;
		}
		byte[] killer = xd_gameware.StrToBytes(boss.szKiller);
		extra.Add(killer);
		int mine;
		boss.men.TryGetValue(ch.szName, out mine);
		SetField(reply, "byManNum", boss.men.Count);
		SetField(reply, "byHordeNum", hordes);
		SetField(reply, "byNameSize", killer.Length);
		SetField(reply, "byLootSize", 0);
		SetField(reply, "nMyNum", mine);
		SetField(reply, "nMyCup", 0);
	}

	//! Why a boss fight can't start: no alliance, no such boss or it is dead, or the character's wait.
	static string BossRefused(GameServer server, GameServerChar ch, cts_combat_start_t req)
	{
		GameServerBoss boss = Boss(server, ch.nWorldID, (int)req.qwObjID3);
		if (ch.data.qwHordeID91 == 0)
		{
			return "rst_horde_null";
		}
		if (boss == null || !boss.Alive)
		{
			return "rst_boss_null";
		}
		return ch.nBossCDEnd > GameServer.Now() ? "rst_boss_cd" : null;
	}

	//! The boss's ships left, in the defending slots.
	static void BossFleets(GameServer server, GameServerChar ch, int id, Combat[] sides)
	{
		GameServerBoss boss = Boss(server, ch.nWorldID, id);
		if (boss == null)
		{
			return;
		}
		foreach (mb_boss_ship s in mb_boss_sp.boss_map[id].sixShip)
		{
			if (s.Pos >= 1 && s.Pos <= 6)
			{
				sides[5 + s.Pos] = Fleet(s.Pos, s.Pos, boss.left[s.Pos - 1], 0, s.nHP);
			}
		}
	}

	/// <summary>
	/// A boss fought: the ships destroyed are gone from it, and their life is the damage done,
	/// counted to the character and its alliance; who destroys the last ship is its killer. The
	/// character waits the cmndef row's seconds (77, as the client counts them) before the next.
	/// </summary>
	static void BossFought(GameServer server, GameServerChar ch, int id, Combat[] sides)
	{
		GameServerBoss boss = Boss(server, ch.nWorldID, id);
		ch.nBossCDEnd = GameServer.Now() + (uint)xd_gameware.GetCmndef(77, 120f);
		int damage = 0;
		foreach (mb_boss_ship s in mb_boss_sp.boss_map[id].sixShip)
		{
			Combat c = s.Pos >= 1 && s.Pos <= 6 ? sides[5 + s.Pos] : null;
			if (c != null && c.wShipID1 != 0)
			{
				int lost = c.wNumInit13 - c.wNum2;
				boss.left[s.Pos - 1] = Math.Max(0, boss.left[s.Pos - 1] - lost);
				damage += lost * s.nHP;
			}
		}
		int had;
		boss.men.TryGetValue(ch.szName, out had);
		boss.men[ch.szName] = had + damage;
		if (ch.data.qwHordeID91 != 0)
		{
			boss.hordes.TryGetValue(ch.data.qwHordeID91, out had);
			boss.hordes[ch.data.qwHordeID91] = had + damage;
		}
		if (!boss.Alive && boss.szKiller.Length == 0)
		{
			boss.szKiller = ch.szName;
		}
	}
}
