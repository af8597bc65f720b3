// Stand-in for the game's servers: the heroes a fight on a city captures (cts_combat_start
// byCaptive), the jail that holds them (the jailed heroes of cts_char_heroget, HeroJail), what
// the jail does with them (cts_char_herokill: release, execute) and an executed hero's rebirth
// sped up.
using System;
using System.Collections.Generic;

/// <summary>
/// A hero held in a jail: its owner's, the captor's, and when its time there is over
/// (GameServer.Now() seconds).
/// </summary>
public class GameServerCaptive
{
	public GameServerChar owner;
	public GameServerChar captor;
	public int nHeroID;
	public uint nEnd;
}

/// <summary>
/// The heroes of others a character's jail holds, its own heroes held in others' jails (the
/// same records), and its executed heroes with when they are back.
/// </summary>
public partial class GameServerChar
{
	public List<GameServerCaptive> jail = new List<GameServerCaptive>();
	public List<GameServerCaptive> caught = new List<GameServerCaptive>();
	public Dictionary<int, uint> reborn = new Dictionary<int, uint>();
}

public static partial class GameServerWorld
{
	//! How long a hero stays in a jail, and an executed one is away: a day (no table gives a time).
	public const int k_jailsecs = 86400;

	/// <summary>
	/// A city's fight won by an attacker who asked for captives (byCaptive12, which the client
	/// sends from the player level of cmndef CMDDEF_NAILVLPVE): the defence hero of the city
	/// (CharData.nHeroID100), if its owner holds it and it is free, goes to the attacker's jail for
	/// k_jailsecs; both sides are told (stc_char_dealte type_hero, on which the client asks for
	/// its heroes).
	/// </summary>
	static void Capture(GameServer server, GameServerChar ch, GameServerChar other, cts_combat_start_t req, GameServerFight f)
	{
		int hero = other.data.nHeroID100;
		if (req.byCaptive12 != 1 || f.byRst != 1 || hero == 0 || !other.heroes.Contains(hero) || HeroStatus(other, hero) != M3CC_HERO.k_hero_status_free)
		{
			return;
		}
		GameServerCaptive c = new GameServerCaptive { owner = other, captor = ch, nHeroID = hero, nEnd = GameServer.Now() + k_jailsecs };
		ch.jail.Add(c);
		other.caught.Add(c);
		TellHeroes(server, ch);
		TellHeroes(server, other);
	}

	//! A hero's status (M3CC_HERO.k_hero_status_*) once the ended jail times and rebirths are over.
	static int HeroStatus(GameServerChar ch, int hero)
	{
		uint now = GameServer.Now();
		foreach (GameServerCaptive c in ch.caught.FindAll(x => x.nEnd <= now))
		{
			c.owner.caught.Remove(c);
			c.captor.jail.Remove(c);
		}
		uint back;
		if (ch.reborn.TryGetValue(hero, out back) && back <= now)
		{
			ch.reborn.Remove(hero);
		}
		return ch.caught.Exists(x => x.nHeroID == hero) ? M3CC_HERO.k_hero_status_catch : ch.reborn.ContainsKey(hero) ? M3CC_HERO.k_hero_status_reborn : M3CC_HERO.k_hero_status_free;
	}

	//! A hero held as cts_char_heroget sends it: its status, its captor's name, and the seconds left in a jail or until it is back.
	static Hero HeroRecord(GameServerChar ch, int hero)
	{
		Hero h = new Hero();
		h.nHeroID1 = hero;
		h.byStatus2 = (byte)HeroStatus(ch, hero);
		GameServerCaptive c = ch.caught.Find(x => x.nHeroID == hero);
		uint back;
		h.szCharName4 = c == null ? null : xd_gameware.StrToBytes(c.captor.szName);
		h.nJailTimeout5 = c == null ? 0 : (int)(c.nEnd - GameServer.Now());
		h.nRebornTimeout6 = ch.reborn.TryGetValue(hero, out back) ? (int)(back - GameServer.Now()) : 0;
		return h;
	}

	//! The heroes the character's jail holds, as cts_char_heroget sends them (HeroJail: the owner, its name, the seconds left).
	static List<byte[]> JailRecords(GameServerChar ch)
	{
		List<byte[]> rst = new List<byte[]>();
		foreach (GameServerCaptive c in ch.jail.ToArray())
		{
			if (HeroStatus(c.owner, c.nHeroID) == M3CC_HERO.k_hero_status_catch)
			{
				HeroJail j = new HeroJail();
				j.qwCharID1 = c.owner.qwCharID;
				j.nHeroID2 = c.nHeroID;
				j.szCharName4 = xd_gameware.StrToBytes(c.owner.szName);
				j.nJailTimeout5 = (int)(c.nEnd - GameServer.Now());
				rst.Add(xd_pack.StructToByte(j));
			}
		}
		return rst;
	}

	/// <summary>
	/// cts_char_herokill from the jail (M3JailItem): a hero of another character that the jail
	/// holds is released (op_release: free again) or executed (op_kill: its owner has it back
	/// after k_jailsecs, as a hero to be reborn); the owner is told. rst_hero: the jail holds no
	/// such hero. Its other op is a rebirth sped up (Reborn).
	/// </summary>
	static void HeroKill(GameServer server, GameServerChar ch, cts_char_herokill_t req, object reply)
	{
		if (req.byOP2 == (byte)cts_char_herokill_t.op.op_reborn)
		{
			Reborn(ch, req, reply);
			return;
		}
		bool kill = req.byOP2 == (byte)cts_char_herokill_t.op.op_kill;
		if (!kill && req.byOP2 != (byte)cts_char_herokill_t.op.op_release)
		{
			return;
		}
		GameServerCaptive c = ch.jail.Find(x => x.owner.qwCharID == req.qwCharID3 && x.nHeroID == req.nHeroID4);
		if (c == null || HeroStatus(c.owner, c.nHeroID) != M3CC_HERO.k_hero_status_catch)
		{
			SetRst(reply, "rst_hero");
			return;
		}
		ch.jail.Remove(c);
		c.owner.caught.Remove(c);
		if (kill)
		{
			c.owner.reborn[c.nHeroID] = GameServer.Now() + k_jailsecs;
			SetField(reply, "nTimeout", k_jailsecs);
		}
		SetField(reply, "byStatus", HeroStatus(c.owner, c.nHeroID));
		TellHeroes(server, c.owner);
	}

	/// <summary>
	/// cts_char_herokill op_reborn from M3AccelProps: the character's hero being reborn is back
	/// sooner by the giveData1 seconds of the item qwCharID3 (one held is used up, one not held is
	/// bought at its priceDiamond, as the client's buy-and-use sends it:
	/// M3AccelPropInfo.M3UI_PayAndUseDelegateRst), or with none (0) at once for the gems that the
	/// client counts (GetGemsFiniteNoFree); rst_ok_finte, with its status, the seconds left and the
	/// gems taken. rst_hero: no such hero being reborn, or no such item; rst_gem: the gems short,
	/// nothing taken.
	/// </summary>
	static void Reborn(GameServerChar ch, cts_char_herokill_t req, object reply)
	{
		uint back;
		mb_item item = null;
		int nItemID = (int)req.qwCharID3;
		if (HeroStatus(ch, req.nHeroID4) != M3CC_HERO.k_hero_status_reborn || !ch.reborn.TryGetValue(req.nHeroID4, out back)
			|| nItemID != 0 && !mb.item_map.TryGetValue(nItemID, out item))
		{
			SetRst(reply, "rst_hero");
			return;
		}
		bool held = item != null && ch.ItemCount(nItemID) > 0;
		int gems = item == null ? xd_gameware.GetGemsFiniteNoFree((int)back) : held ? 0 : item.priceDiamond;
		if (ch.data.nGem13 < gems)
		{
			SetRst(reply, "rst_gem");
			return;
		}
		ch.data.nGem13 -= (uint)gems;
		if (held)
		{
			ch.AddItems(nItemID, -1);
		}
		back = item == null ? GameServer.Now() : (uint)Math.Max(0L, (long)back - item.giveData1);
		ch.reborn[req.nHeroID4] = back;
		SetRst(reply, "rst_ok_finte");
		SetField(reply, "nTimeout", Math.Max(0, (int)back - (int)GameServer.Now()));
		SetField(reply, "byStatus", HeroStatus(ch, req.nHeroID4));
		SetField(reply, "nGem", gems);
	}

	//! stc_char_dealte type_hero to the character's link, if it is in the world.
	static void TellHeroes(GameServer server, GameServerChar c)
	{
		stc_char_dealte_t msg = new stc_char_dealte_t();
		msg.nType3 = (int)stc_char_dealte_t.type.type_hero;
		Tell(server, null, c, msg);
	}
}
