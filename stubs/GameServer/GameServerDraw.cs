// Stand-in for the game's servers: the game server's explore finds, the heroes a character holds and
// the lotto's draws, drawn from the game's own tables (read through mb, as the client reads them).
using System;
using System.Collections.Generic;

/// <summary>
/// What a character keeps of its finds and draws: the heroes it holds, the find waiting for its
/// choice, and how many times it explored and drew from each lotto pool today.
/// </summary>
public partial class GameServerChar
{
	public SortedSet<int> heroes = new SortedSet<int>();			//!< hero IDs held
	public int nExploreFind;										//!< the hero found and not yet kept or let go, 0 none
	public Dictionary<int, int> draws = new Dictionary<int, int>();	//!< today's draws: k_draw_explore, or a lotto pool ID
	public long nDrawDay;											//!< the day (days since 1970) that draws counts

	public const int k_draw_explore = 0;

	/// <summary>
	/// Today's draws of that kind; the counts start again each day.
	/// </summary>
	public int Draws(int kind)
	{
		long today = GameServer.Now() / 86400;
		if (today != nDrawDay)
		{
			nDrawDay = today;
			draws.Clear();
		}
		int n;
		draws.TryGetValue(kind, out n);
		return n;
	}
}

public static partial class GameServerWorld
{
	static readonly Random s_draw = new Random();

	//! The finds' and draws' commands (from Apply).
	static void ApplyDraws(GameServerChar ch, string name, object request, object reply, List<byte[]> extra)
	{
		switch (name)
		{
		case "cts_char_exploreget":
			ExploreGet(ch, (cts_char_exploreget_t)request, reply);
			break;
		case "cts_char_explorerst":
			ExploreChoice(ch, (cts_char_explorerst_t)request, reply);
			break;
		case "cts_char_heroget":
			HeroGet(ch, reply, extra);
			break;
		case "cts_char_lotget":
			LotGet(ch, reply);
			break;
		case "cts_char_lotstart":
			LotStart(ch, (cts_char_lotstart_t)request, reply);
			break;
		}
	}

	//! One of the list, drawn at random; 0 from an empty list.
	static int DrawOne(List<int> ids)
	{
		lock (s_draw)
		{
			return ids.Count == 0 ? 0 : ids[s_draw.Next(ids.Count)];
		}
	}

	/// <summary>
	/// An exploration: the find waiting for the character's choice, else a new one, a hero of
	/// those the explore table sends exploring (open 2), one not held when there is such; a new
	/// find is drawn only while the day's explorations (the common definition EXPLORE_LIMIT) are
	/// not all used, or when paid in gems (byFlush), which draws anew over a waiting find.
	/// </summary>
	static void ExploreGet(GameServerChar ch, cts_char_exploreget_t req, object reply)
	{
		int times = ch.Draws(GameServerChar.k_draw_explore);
		int limit = (int)xd_gameware.GetCmndef((int)CMD_DEF.EXPLORE_LIMIT, 5f);
		SetField(reply, "byResTimes", times);
		if (req.byFlush2 == 0 && ch.nExploreFind == 0 && times >= limit)
		{
			SetRst(reply, "rst_restimes");
			return;
		}
		if (req.byFlush2 != 0 || ch.nExploreFind == 0)
		{
			List<int> all = new List<int>();
			List<int> unheld = new List<int>();
			foreach (mb_explore_hero_app app in mb_explore_sp.explore_hero_app_map.Values)
			{
				if (app.open == 2)
				{
					all.Add(app.nID);
					if (!ch.heroes.Contains(app.nID))
					{
						unheld.Add(app.nID);
					}
				}
			}
			ch.nExploreFind = DrawOne(unheld.Count > 0 ? unheld : all);
		}
		SetField(reply, "nLootID", ch.nExploreFind);
	}

	/// <summary>
	/// The choice on the find, which uses one of the day's explorations: kept (byOption 1), the
	/// hero joins the character, the reply's class being its stars; let go, nothing is given.
	/// </summary>
	static void ExploreChoice(GameServerChar ch, cts_char_explorerst_t req, object reply)
	{
		int find = ch.nExploreFind;
		if (find == 0)
		{
			SetRst(reply, "rst_explore");
			return;
		}
		ch.nExploreFind = 0;
		ch.draws[GameServerChar.k_draw_explore] = ch.Draws(GameServerChar.k_draw_explore) + 1;
		SetField(reply, "byClass", 0);
		SetField(reply, "bySize", 0);
		if (req.byOption2 != 1)
		{
			return;
		}
		mb_explore_hero_app app;
		if (ch.heroes.Contains(find) || !mb_explore_sp.explore_hero_app_map.TryGetValue(find, out app))
		{
			SetRst(reply, "rst_hero");
			return;
		}
		ch.heroes.Add(find);
		SetField(reply, "byClass", Math.Max(1, app.nStars));
	}

	//! The heroes held, one Hero record each with its status (GameServerJail.cs); their devices (GameServerHero.cs); the heroes its jail holds.
	static void HeroGet(GameServerChar ch, object reply, List<byte[]> extra)
	{
		List<HeroDev> devs = ch.devs.FindAll(d => ch.heroes.Contains(d.nHeroID1));
		SetField(reply, "byHeroNum", ch.heroes.Count);
		SetField(reply, "byDevNum", devs.Count);
		foreach (int id in ch.heroes)
		{
			extra.Add(xd_pack.StructToByte(HeroRecord(ch, id)));
		}
		foreach (HeroDev d in devs)
		{
			extra.Add(xd_pack.StructToByte(d));
		}
		List<byte[]> jail = JailRecords(ch);
		SetField(reply, "byJailNum", jail.Count);
		extra.AddRange(jail);
	}

	//! Today's draws of each lotto pool.
	static void LotGet(GameServerChar ch, object reply)
	{
		SetField(reply, "byLotFree", ch.Draws((int)cts_char_lotstart_t.id.id_normal));
		SetField(reply, "byLotAdv", ch.Draws((int)cts_char_lotstart_t.id.id_adv));
		SetField(reply, "byLotLux", ch.Draws((int)cts_char_lotstart_t.id.id_lux));
		SetField(reply, "wLotAct", ch.Draws((int)cts_char_lotstart_t.id.id_act));
	}

	/// <summary>
	/// A draw from a lotto pool: the pool's row of the lotto table gives its price in gems and
	/// its draws a day (the luxury pool has no limit, as its row shows); the prize is one item of
	/// the item table, put in the character's bag.
	/// </summary>
	static void LotStart(GameServerChar ch, cts_char_lotstart_t req, object reply)
	{
		mb_lotto row;
		if (!mb.lotto_map.TryGetValue(req.byID2, out row))
		{
			SetRst(reply, "rst_act");
			return;
		}
		int times = ch.Draws(req.byID2);
		if (req.byID2 != (int)cts_char_lotstart_t.id.id_lux && times >= row.nTimes)
		{
			SetRst(reply, "rst_times");
			return;
		}
		if (ch.data.nGem13 < row.priceGem)
		{
			SetRst(reply, "rst_gem");
			return;
		}
		int prize = DrawOne(new List<int>(mb.item_map.Keys));
		if (prize == 0)
		{
			SetRst(reply, "rst_act");
			return;
		}
		ch.data.nGem13 -= (uint)row.priceGem;
		ch.draws[req.byID2] = times + 1;
		ch.AddItems(prize, 1);
		SetField(reply, "nItemID", prize);
		SetField(reply, "wItemNum", 1);
	}
}
