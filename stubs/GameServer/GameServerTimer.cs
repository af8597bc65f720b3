// Stand-in for the game's servers: a character's timers (a building's upgrade, a research, ships,
// items, refits, boosts and mechs being made, a march), how long they last, their end
// (stc_char_dealte) and what ends one early (cts_char_finte, a speed-up item) or takes it back
// (cts_char_cancelte), and the items used.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// One running timer of a character: the request that started it, the kind it ends as
/// (stc_char_dealte_t.type) and when it ends (GameServer.Now() seconds). What the request asked
/// for comes about at its end.
/// </summary>
public class GameServerTimer
{
	public ulong qwTEID;
	public int nType;
	public byte byCombatType;
	public uint nEnd;
	public object request;
	public Type record;		//!< the record a load carries it in (TEBuild, TETech, ...), null for none
	public Action onEnd;	//!< what else its end brings about (a march's fight), under m_lock
	public Action giveBack;	//!< gives back all that its order took (Pay), when it is taken back
	public bool bWaiting;	//!< waits behind the order its maker runs (its nEnd uint.MaxValue until it starts)
	public int nSecs;		//!< how long it lasts once it starts
}

/// <summary>
/// When each boost a character used ends, by its seconds-left field of CharData (less its number).
/// </summary>
public partial class GameServerChar
{
	public Dictionary<string, uint> boostEnds = new Dictionary<string, uint>();
}

/// <summary>
/// The timers' part of the in-world answers. A request of a kind in k_timerkinds that is answered
/// with success starts a timer: its length is what the game's tables give for it (the build, tech,
/// ship_made, item, ship_lvlup and mech_made rows, faster by the VIP row's percent where the client
/// counts one), else GameServer.TimerSeconds; its price in resources (the same rows) is taken off
/// as the client takes it off its own, and an order that the character can't pay is refused
/// (rst_res) with nothing taken, and so is a building's level that the game's rule doesn't allow
/// (Unmet); a queue bought with gems (byGem) costs the cmndef row's gems; an order taken back
/// (cts_char_cancelte) gives back all that it took. Each
/// maker (Maker) runs one order at a time; up to the VIP row's nWaitForTE more wait behind it
/// (rst_ok_wait) and start in turn, past that an order is refused (rst_wait). When a timer ends
/// (EndTimers, run by GameServer every k_tickms), its effect is kept and the character's link gets
/// stc_char_dealte. A load carries the running and the waiting ones as their records.
/// </summary>
public static partial class GameServerWorld
{
	public const int k_tickms = 250;

	//! The requests that start a timer: the stc_char_dealte_t type it ends as, and the record
	//! a load carries it in (none for a march).
	static readonly Dictionary<string, KeyValuePair<stc_char_dealte_t.type, Type>> k_timerkinds = new Dictionary<string, KeyValuePair<stc_char_dealte_t.type, Type>>
	{
		{ "cts_char_addbuild", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_build, typeof(TEBuild)) },
		{ "cts_char_addtech", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_tech, typeof(TETech)) },
		{ "cts_char_madeship", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_madeship, typeof(TEMadeShip)) },
		{ "cts_char_madeitem", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_madeitem, typeof(TEMadeItem)) },
		{ "cts_char_refit", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_refit, typeof(TERefit)) },
		{ "cts_char_boost", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_boost, typeof(TEBoost)) },
		{ "cts_char_mech", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_mech, typeof(TEMech)) },
		{ "cts_combat_start", new KeyValuePair<stc_char_dealte_t.type, Type>(stc_char_dealte_t.type.type_combat, null) },
	};

	//! The ends that go out after the reply being answered on this thread (a speed-up's).
	[ThreadStatic]
	static List<byte[]> s_after;

	/// <summary>
	/// What a request does to the timers (under m_lock, once its reply is filled): starts one,
	/// ends one early (cts_char_finte), takes one back (cts_char_cancelte).
	/// </summary>
	static void Timers(GameServer server, GameServerChar ch, string name, object request, object reply)
	{
		if (name == "cts_char_finte")
		{
			Finish(ch, (cts_char_finte_t)request, reply);
			return;
		}
		if (name == "cts_char_cancelte")
		{
			GameServerTimer gone = ch.timers.Find(x => x.qwTEID == ((cts_char_cancelte_t)request).qwTEID2);
			if (gone == null)
			{
				SetRst(reply, "rst_te");
				return;
			}
			if (gone.giveBack != null)
			{
				gone.giveBack();
			}
			FreeQueue(ch, gone);
			return;
		}
		KeyValuePair<stc_char_dealte_t.type, Type> kind;
		if (!k_timerkinds.TryGetValue(name, out kind) || System.Convert.ToInt64(Stems(reply.GetType())["byRst"].GetValue(reply)) < 0)
		{
			return;
		}
		GameServerTimer t = new GameServerTimer();
		t.qwTEID = System.Convert.ToUInt64(Stems(reply.GetType())["qwTEID"].GetValue(reply));
		t.nType = (int)kind.Key;
		t.request = request;
		t.record = kind.Value;
		if (request is cts_combat_start_t)
		{
			t.byCombatType = ((cts_combat_start_t)request).byCombatType2;
		}
		string maker = Maker(request);
		int ahead = maker == null ? 0 : ch.timers.FindAll(x => Maker(x.request) == maker).Count;
		if (ahead > Vip(ch).nWaitForTE)
		{
			SetRst(reply, "rst_wait");
			return;
		}
		object row;
		int num;
		t.nSecs = TimerLength(server, ch, request, out row, out num);
		string refused = (request is cts_char_addbuild_t ? Unmet(ch, (cts_char_addbuild_t)request) : null) ?? Pay(ch, t, row, num);
		if (refused != null)
		{
			SetRst(reply, refused);
			return;
		}
		if (request is cts_char_addbuild_t)
		{
			// a new building stands at the level below the one asked for while it is built
			cts_char_addbuild_t r = (cts_char_addbuild_t)request;
			if (!ch.builds.Exists(x => x.byBuildID1 == r.byBuildID2 && x.byPos2 == r.byPos3))
			{
				ch.SetBuild(r.byBuildID2, r.byPos3, (byte)Math.Max(0, r.byLevel4 - 1));
			}
		}
		t.bWaiting = ahead > 0;
		t.nEnd = t.bWaiting ? uint.MaxValue : GameServer.Now() + (uint)t.nSecs;
		ch.timers.Add(t);
		if (t.bWaiting)
		{
			SetRst(reply, "rst_ok_wait");
		}
		SetField(reply, "nTimeout", t.nSecs);
	}

	//! The maker an order is made in, one order at a time (Timers): its kind, and a shipyard's site
	//! for ships; null for one that runs at once (a building, a march, an item in the queue bought
	//! with gems).
	static string Maker(object request)
	{
		if (request is cts_char_addbuild_t || request is cts_combat_start_t || (request is cts_char_madeitem_t && ((cts_char_madeitem_t)request).byGem4 == 1))
		{
			return null;
		}
		return request is cts_char_madeship_t ? "cts_char_madeship" + ((cts_char_madeship_t)request).byPos2 : request.GetType().Name;
	}

	//! The character's row of the vip table (an empty one for a level it lacks).
	static mb_vip Vip(GameServerChar ch)
	{
		mb_vip vip;
		return mb.vip_map.TryGetValue(ch.data.byVIP12, out vip) ? vip : new mb_vip();
	}

	//! What the game's rule (M3CC_UNLOCKED.RetryToUpgrade) on the character's buildings refuses a
	//! building's level for: none in the build table (rst_max), the command center short of the
	//! building and its level that its core row names (rst_lvl), any other building above the
	//! command center's level (rst_core); null when it allows it.
	static string Unmet(GameServerChar ch, cts_char_addbuild_t r)
	{
		mb_build_core core;
		if (!mb.build_map.ContainsKey(mb.PosAndIDToU16(r.byBuildID2, r.byLevel4)))
		{
			return "rst_max";
		}
		if (r.byBuildID2 == (byte)BUILD_ID.eCommandCenter)
		{
			bool lacks = mb_build_sp.build_core_map.TryGetValue(r.byLevel4, out core) && core.nBuildID >= 1
				&& ch.builds.Where(b => b.byBuildID1 == core.nBuildID).Select(b => (int)b.byLevel3).DefaultIfEmpty(0).Max() < core.nBuildLv;
			return lacks ? "rst_lvl" : null;
		}
		return ch.builds.Exists(b => b.byBuildID1 == (byte)BUILD_ID.eCommandCenter && b.byPos2 == 1 && b.byLevel3 >= r.byLevel4) ? null : "rst_core";
	}

	//! The seconds a timer lasts, as the game's tables give it (row: the table's row, num: how
	//! many it makes), else the server's TimerSeconds.
	static int TimerLength(GameServer server, GameServerChar ch, object request, out object row, out int num)
	{
		mb_vip vip = Vip(ch);
		Dictionary<string, FieldInfo> asked = Stems(request.GetType());
		num = 1;
		row = null;
		if (request is cts_char_addbuild_t)
		{
			cts_char_addbuild_t r = (cts_char_addbuild_t)request;
			row = Row(mb.build_map, mb.PosAndIDToU16(r.byBuildID2, r.byLevel4));
		}
		else if (request is cts_char_addtech_t)
		{
			cts_char_addtech_t r = (cts_char_addtech_t)request;
			row = Row(mb.tech_map, mb.PosAndIDToU16(r.nTechID2, r.byLevel3));
		}
		else if (request is cts_char_madeship_t)
		{
			cts_char_madeship_t r = (cts_char_madeship_t)request;
			num = r.wNum4;
			row = Row(mb.ship_made_map, r.wShipID3);
		}
		else if (request is cts_char_madeitem_t)
		{
			cts_char_madeitem_t r = (cts_char_madeitem_t)request;
			num = r.byNum3;
			row = Row(mb.item_map, r.nItemID2);
		}
		else if (asked.ContainsKey("wShipID"))
		{
			// a refit, a boost, a mech: a ship and how many
			num = (ushort)asked["wNum"].GetValue(request);
			int ship = (ushort)asked["wShipID"].GetValue(request);
			row = request is cts_char_mech_t ? Row(mb_mech_sp.mech_made_map, ship) : Row(mb.ship_lvlup_map, ship);
		}
		if (row is mb_build)
		{
			return Faster(((mb_build)row).nTime, vip.nBuildSpeedUp);
		}
		if (row is mb_tech)
		{
			return Faster(((mb_tech)row).nTimeCount, vip.nTechDevUp);
		}
		if (row is mb_ship_made)
		{
			return Faster(((mb_ship_made)row).nTime * num, vip.nShipMadeUp);
		}
		if (row is mb_item)
		{
			return ((mb_item)row).nMadeTime * num;
		}
		if (row is mb_ship_lvlup)
		{
			return ((mb_ship_lvlup)row).nTimeCount * num;
		}
		if (row is mb_mech_made)
		{
			return ((mb_mech_made)row).nTimeCount * num;
		}
		return server.TimerSeconds;
	}

	//! A table's row of that key, null when it has none.
	static object Row<T>(Dictionary<int, T> map, int key)
	{
		T row;
		return map.TryGetValue(key, out row) ? (object)row : null;
	}

	//! Seconds shortened by a percent of speed, as the client counts them (M3CC_UNLOCKED.ACCEL_UpgradeTime).
	static int Faster(int secs, int pct)
	{
		return (int)((double)secs / (1.0 + (double)pct * 0.01));
	}

	//! Pays an order: its table row's price (its columns priceMetal, priceOil, priceSilicon,
	//! priceU.., priceGold, num times, and the ships or items of its pairs of ID and count,
	//! priceItem), and for a queue bought with gems (byGem 1) the cmndef row's gems (118, 139), each
	//! taken as the client takes it off its own (M3GameTe.SafeDeduct_mine, Deduct_Refit,
	//! Deduct_buyxx); the character keeps the timer as the one in the bought queue, and the timer
	//! what gives it all back (giveBack). Gives the reply's result when any of it is short
	//! (rst_gem, rst_res), with nothing taken; else null.
	static string Pay(GameServerChar ch, GameServerTimer t, object row, int num)
	{
		object request = t.request;
		bool build = request is cts_char_addbuild_t && ((cts_char_addbuild_t)request).byGem5 == 1;
		bool item = request is cts_char_madeitem_t && ((cts_char_madeitem_t)request).byGem4 == 1;
		uint gems = build ? (uint)xd_gameware.GetCmndef(118, 50f) : item ? (uint)xd_gameware.GetCmndef((int)en_id_def.id_item_made_gem, 50f) : 0;
		if (ch.data.nGem13 < gems)
		{
			return "rst_gem";
		}
		string[] prices = { "priceMetal", "priceOil", "priceSilicon", "priceU", "priceGold" };
		long[] price = new long[prices.Length];
		Dictionary<int, int> things = new Dictionary<int, int>();	// ship or item ID: how many it takes
		foreach (FieldInfo f in row == null ? new FieldInfo[0] : row.GetType().GetFields())
		{
			int i = Array.FindIndex(prices, p => f.Name.StartsWith(p));
			if (i >= 0 && f.FieldType == typeof(int))
			{
				price[i] += (long)(int)f.GetValue(row) * num;
			}
			int[] pairs = f.Name == "priceItem" ? (int[])f.GetValue(row) : new int[0];
			for (int j = 0; j + 1 < pairs.Length; j += 2)
			{
				int n;
				things.TryGetValue(pairs[j], out n);
				things[pairs[j]] = n + pairs[j + 1] * num;
			}
		}
		long[] have = Resources(ch);
		if (Enumerable.Range(0, price.Length).Any(i => have[i] < price[i]) || things.Any(x => (mb.ship_app_map.ContainsKey(x.Key) ? ch.ships.GetValueOrDefault((ushort)x.Key) : ch.ItemCount(x.Key)) < x.Value))
		{
			return "rst_res";
		}
		Action<int> take = sign =>
		{
			SetResources(ch, Resources(ch).Select((x, i) => x - sign * price[i]).ToArray());
			foreach (KeyValuePair<int, int> x in things)
			{
				if (mb.ship_app_map.ContainsKey(x.Key))
				{
					ch.AddShips((ushort)x.Key, -sign * x.Value);
				}
				else
				{
					ch.AddItems(x.Key, -sign * x.Value);
				}
			}
			ch.data.nGem13 = (uint)(ch.data.nGem13 - sign * gems);
		};
		take(1);
		t.giveBack = () => take(-1);
		if (build)
		{
			ch.data.qwBuildTEID122 = t.qwTEID;
		}
		if (item)
		{
			ch.data.qwItemTEID128 = t.qwTEID;
		}
		return null;
	}

	//! A timer gone (ended or taken back): the queue bought with gems is free again, and the next
	//! order waiting in its maker starts.
	static void FreeQueue(GameServerChar ch, GameServerTimer t)
	{
		ch.timers.Remove(t);
		if (ch.data.qwBuildTEID122 == t.qwTEID)
		{
			ch.data.qwBuildTEID122 = 0;
		}
		if (ch.data.qwItemTEID128 == t.qwTEID)
		{
			ch.data.qwItemTEID128 = 0;
		}
		string maker = Maker(t.request);
		GameServerTimer next = t.bWaiting || maker == null ? null : ch.timers.Find(x => x.bWaiting && Maker(x.request) == maker);
		if (next != null)
		{
			next.bWaiting = false;
			next.nEnd = GameServer.Now() + (uint)next.nSecs;
		}
	}

	//---------------------------------------------------
	// the speed-ups
	/// <summary>
	/// cts_char_finte: with an item the character has (nItemID3), one is used and the timer is
	/// shorter by the item's seconds (its giveData1); without, it ends now for the gems the client
	/// asks (xd_gameware.GetGemsFiniteNoFree), none for a building, a research or an item under
	/// the VIP row's free seconds (nSpeedUpFree). rst_te: no such timer (it has ended); rst_gem:
	/// the gems are short. A timer that ends so ends after the reply.
	/// </summary>
	static void Finish(GameServerChar ch, cts_char_finte_t req, object reply)
	{
		GameServerTimer t = ch.timers.Find(x => x.qwTEID == req.qwTEID2);
		if (t == null)
		{
			SetRst(reply, "rst_te");
			return;
		}
		uint now = GameServer.Now();
		if (req.nItemID3 != 0)
		{
			if (ch.ItemCount(req.nItemID3) > 0)
			{
				ch.AddItems(req.nItemID3, -1);
				SpeedUp(t, req.nItemID3);
			}
		}
		else
		{
			int secs = (int)t.nEnd - (int)now;
			mb_vip vip;
			bool free = (t.nType == (int)stc_char_dealte_t.type.type_build || t.nType == (int)stc_char_dealte_t.type.type_tech || t.nType == (int)stc_char_dealte_t.type.type_madeitem)
				&& mb.vip_map.TryGetValue(ch.data.byVIP12, out vip) && secs <= vip.nSpeedUpFree;
			int gems = free ? 0 : xd_gameware.GetGemsFiniteNoFree((int)t.nEnd);
			if (ch.data.nGem13 < gems)
			{
				SetRst(reply, "rst_gem");
				return;
			}
			ch.data.nGem13 -= (uint)gems;
			SetField(reply, "wGem", gems);
			t.nEnd = Math.Min(t.nEnd, now);
		}
		EndAfterReply(ch, t, reply);
	}

	//! A speed-up item used on the timer: shorter by the item's seconds (giveData1).
	static void SpeedUp(GameServerTimer t, int nItemID)
	{
		mb_item item;
		if (mb.item_map.TryGetValue(nItemID, out item))
		{
			t.nEnd = (uint)Math.Max(0L, (long)t.nEnd - item.giveData1);
		}
	}

	//! The reply's seconds left of the timer; one that has ended ends after the reply.
	static void EndAfterReply(GameServerChar ch, GameServerTimer t, object reply)
	{
		int left = Math.Max(0, (int)t.nEnd - (int)GameServer.Now());
		SetField(reply, "nTimeout", left);
		if (left == 0)
		{
			AfterReply(EndTimer(ch, t));
		}
	}

	//! Keeps a message to go out after the reply being answered on this thread.
	static void AfterReply(byte[] msg)
	{
		if (s_after == null)
		{
			s_after = new List<byte[]>();
		}
		s_after.Add(msg);
	}

	/// <summary>
	/// cts_char_buyitem: an item bought with gems costs its row's priceDiamond each (the
	/// character's gems short: rst_gem); one bought to be used on a timer (qwID6) speeds it up,
	/// one used at once otherwise is a boost (UseBoost); any other is kept.
	/// </summary>
	static void BuyItem(GameServerChar ch, cts_char_buyitem_t req, object reply)
	{
		mb_item item;
		if (req.byCup7 == 0 && req.byHero5 == 0 && mb.item_map.TryGetValue(req.nItemID2, out item))
		{
			long price = (long)item.priceDiamond * req.wNum3;
			if (ch.data.nGem13 < price)
			{
				SetRst(reply, "rst_gem");
				return;
			}
			ch.data.nGem13 -= (uint)price;
		}
		GameServerTimer t = ch.timers.Find(x => x.qwTEID == req.qwID6);
		if (req.byUse4 == 0)
		{
			ch.AddItems(req.nItemID2, req.wNum3);
		}
		else if (t != null)
		{
			SpeedUp(t, req.nItemID2);
			EndAfterReply(ch, t, reply);
		}
		else
		{
			UseBoost(ch, req.nItemID2);
			Give(ch, req.nItemID2);
		}
	}

	/// <summary>
	/// cts_char_useitem: a held item used is taken and gives what the client adds on its side (PropData.AckUsePropRst):
	/// its boost (UseBoost) or what it holds (Give), the energy items their energy, the leader book the next command
	/// row. A move (1006 to the X and Y after the request, 1005 to a free tile off the capital's ground) takes the city
	/// there and sends its X and Y after the reply; onto a held tile it is refused with rst_thatbusy. An item not held:
	/// rst_null. Either refusal takes nothing.
	/// </summary>
	static void UseItem(GameServer server, GameServerChar ch, int nItemID, byte[] req, int tail, object reply, List<byte[]> extra)
	{
		if (ch.ItemCount(nItemID) < 1)
		{
			SetRst(reply, "rst_null");
			return;
		}
		if (nItemID == 1005 || nItemID == M3CC_UID.ITEM_MIGRATE)
		{
			int x, y;
			if (nItemID == M3CC_UID.ITEM_MIGRATE)
			{
				x = BitConverter.ToUInt16(req, tail);
				y = BitConverter.ToUInt16(req, tail + 2);
				if (Held(server, ch.nWorldID, x, y))
				{
					SetRst(reply, "rst_thatbusy");
					return;
				}
			}
			else
			{
				do
				{
					x = s_seeds.Next(TiledConst.map_maxnum);
					y = s_seeds.Next(TiledConst.map_maxnum);
				} while (Held(server, ch.nWorldID, x, y) || TiledConst.CapitalEarth(x, y));
			}
			ch.data.wPosX1 = (ushort)x;
			ch.data.wPosY2 = (ushort)y;
			extra.Add(BitConverter.GetBytes(ch.data.wPosX1));
			extra.Add(BitConverter.GetBytes(ch.data.wPosY2));
		}
		ch.AddItems(nItemID, -1);
		UseBoost(ch, nItemID);
		Give(ch, nItemID);
		if (nItemID == M3CC_UID.ITEM_ENERGY_1 || nItemID == M3CC_UID.ITEM_ENERGY_2)
		{
			ch.data.byEnergyRT63 += (byte)(nItemID == M3CC_UID.ITEM_ENERGY_1 ? 5 : 20);
			ch.Regain();
		}
		else if (nItemID == M3CC_UID.ITEM_LEADERBOOK && mb.cmd_map.ContainsKey(ch.data.byCmd9 + 1))
		{
			ch.data.byCmd9++;
			ch.data.wFortune101 = 0;
		}
	}

	/// <summary>
	/// What an item with no time of its own holds, added as the client adds it (M3GameTe.CanUseProp_now): its give*
	/// gems and resources, and the items of its giveProps pairs.
	/// </summary>
	static void Give(GameServerChar ch, int nItemID)
	{
		mb_item item;
		if (!mb.item_map.TryGetValue(nItemID, out item) || item.nTimeout > 0)
		{
			return;
		}
		ch.data.nGem13 += (uint)item.giveDiamond;
		ch.data.nMetal15 += (uint)item.giveMetal;
		ch.data.nOil16 += (uint)item.giveOil;
		ch.data.nSilicon17 += (uint)item.giveSilicon;
		ch.data.nUranium18 += (uint)item.giveUnranium;
		ch.data.nGold14 += (uint)item.giveGold;
		for (int i = 0; i + 1 < item.giveProps.Length; i += 2)
		{
			ch.AddItems(item.giveProps[i], item.giveProps[i + 1]);
		}
	}

	/// <summary>
	/// A boost of the island's boost tab used (M3TabBuff.IDs: its item and kind): the kind's amount in
	/// CharData becomes the item's giveData1 for its nTimeout seconds (the shield, kind 8, has its
	/// time alone).
	/// </summary>
	static void UseBoost(GameServerChar ch, int nItemID)
	{
		M3TabBuff.BUFF_SID kind = Array.Find(M3TabBuff.IDs, b => b.id == nItemID);
		mb_item item;
		if (kind == null || !mb.item_map.TryGetValue(nItemID, out item))
		{
			return;
		}
		string[] stems = { null, "Hit", "Dodge", "Crit", "Resist", "Dmg", "AntiDmg", "March", "Protect" };
		string stem = stems[kind.s % 10];
		FieldInfo amount;
		object d = ch.data;
		if (Stems(typeof(CharData)).TryGetValue("w" + stem, out amount))
		{
			amount.SetValue(d, (ushort)item.giveData1);
		}
		ch.data = (CharData)d;
		ch.boostEnds["n" + stem + "Te"] = GameServer.Now() + (uint)item.nTimeout;
	}

	//! The boosts' seconds left in CharData, as a load carries them.
	static void BoostsLeft(GameServerChar ch)
	{
		object d = ch.data;
		foreach (KeyValuePair<string, uint> b in ch.boostEnds)
		{
			Stems(typeof(CharData))[b.Key].SetValue(d, Math.Max(0, (int)b.Value - (int)GameServer.Now()));
		}
		ch.data = (CharData)d;
	}

	//---------------------------------------------------
	// the ends
	/// <summary>
	/// Ends the timers whose time has come (GameServer runs it every k_tickms): each one's effect
	/// is kept, and the character's link, if it is in the world, gets stc_char_dealte.
	/// </summary>
	internal static void EndTimers(GameServer server)
	{
		List<KeyValuePair<GameServerSession, byte[]>> sends = new List<KeyValuePair<GameServerSession, byte[]>>();
		lock (server.m_lock)
		{
			uint now = GameServer.Now();
			foreach (GameServerChar ch in server.m_chars)
			{
				foreach (GameServerTimer t in ch.timers.FindAll(x => x.nEnd <= now))
				{
					byte[] msg = EndTimer(ch, t);
					GameServerSession s = server.m_sessions.Find(x => x.Char == ch);
					if (s != null)
					{
						sends.Add(new KeyValuePair<GameServerSession, byte[]>(s, msg));
					}
				}
			}
		}
		foreach (KeyValuePair<GameServerSession, byte[]> send in sends)
		{
			send.Key.Send(send.Value);
		}
	}

	//! Sends the ends that wait for the reply just sent on this thread.
	static void SendAfterReply(GameServerSession session)
	{
		if (s_after == null)
		{
			return;
		}
		foreach (byte[] msg in s_after)
		{
			session.Send(msg);
		}
		s_after = null;
	}

	//! Ends a timer (under m_lock): what it was for comes about; gives its stc_char_dealte message.
	static byte[] EndTimer(GameServerChar ch, GameServerTimer t)
	{
		Grow(ch);	// what the mines made until the end changes their rates
		FreeQueue(ch, t);
		if (t.onEnd != null)
		{
			t.onEnd();
		}
		object r = t.request;
		if (r is cts_char_addbuild_t)
		{
			ch.SetBuild(((cts_char_addbuild_t)r).byBuildID2, ((cts_char_addbuild_t)r).byPos3, ((cts_char_addbuild_t)r).byLevel4);
		}
		else if (r is cts_char_addtech_t)
		{
			ch.SetTech(((cts_char_addtech_t)r).nTechID2, ((cts_char_addtech_t)r).byLevel3);
		}
		else if (r is cts_char_madeship_t)
		{
			ch.AddShips(((cts_char_madeship_t)r).wShipID3, ((cts_char_madeship_t)r).wNum4);
		}
		else if (r is cts_char_madeitem_t)
		{
			ch.AddItems(((cts_char_madeitem_t)r).nItemID2, ((cts_char_madeitem_t)r).byNum3);
		}
		else if (r is cts_char_refit_t || r is cts_char_boost_t || r is cts_char_mech_t)
		{
			// the ships come, as the client counts them in (ShipData.SetMadeShipCount)
			ch.AddShips((ushort)Stems(r.GetType())["wShipID"].GetValue(r), (ushort)Stems(r.GetType())["wNum"].GetValue(r));
		}
		CountDaily(ch, t.nType, t.byCombatType);
		stc_char_dealte_t msg = new stc_char_dealte_t();
		msg.byCmd1 = (byte)stc.stc_char_dealte;
		msg.qwID2 = t.qwTEID;
		msg.nType3 = t.nType;
		msg.byCombatType4 = t.byCombatType;
		return GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(msg) });
	}

	//---------------------------------------------------
	/// <summary>
	/// The running timers of that record's kind (TEBuild, TETech, ...) as a load carries them:
	/// the request's fields of the same name, the TE ID and the seconds left.
	/// </summary>
	static List<byte[]> TimerRecords(GameServerChar ch, Type record)
	{
		List<byte[]> rst = new List<byte[]>();
		uint now = GameServer.Now();
		foreach (GameServerTimer t in ch.timers)
		{
			if (t.record != record)
			{
				continue;
			}
			object rec = Activator.CreateInstance(record);
			Dictionary<string, FieldInfo> from = Stems(t.request.GetType());
			foreach (FieldInfo f in Fields(record))
			{
				string stem = Stem(f.Name);
				FieldInfo r;
				if (stem == "qwID")
				{
					f.SetValue(rec, t.qwTEID);
				}
				else if (stem == "nTimeout")
				{
					f.SetValue(rec, t.bWaiting ? t.nSecs : Math.Max(0, (int)t.nEnd - (int)now));
				}
				else if (stem == "byTEType")
				{
					f.SetValue(rec, (byte)(t.bWaiting ? 1 : 0));
				}
				else if (from.TryGetValue(stem, out r) && Copyable(r.FieldType, f.FieldType))
				{
					f.SetValue(rec, Convert(r.GetValue(t.request), f.FieldType));
				}
			}
			rst.Add(Pack(record, rec));
		}
		return rst;
	}
}
