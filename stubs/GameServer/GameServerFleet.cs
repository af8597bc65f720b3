// Stand-in for the game's servers: a character's defence fleet (cts_char_setdefense, carried by the
// full and the defence loads), the ships a fight leaves broken and their repair (cts_char_repair).
using System;
using System.Collections.Generic;

/// <summary>
/// The defence fleet's six slots as the character last set them, and how many of each ship are
/// broken (not counted in ships until repaired).
/// </summary>
public partial class GameServerChar
{
	public SetDefense[] defense = new SetDefense[6];
	public SortedDictionary<ushort, int> broken = new SortedDictionary<ushort, int>();	//!< ship ID: count broken
}

public static partial class GameServerWorld
{
	/// <summary>
	/// cts_char_setdefense: the hero, then the six slots that follow the request; rst_ship when
	/// the slots ask more of a ship than the character has.
	/// </summary>
	static void SetDefense(GameServerChar ch, cts_char_setdefense_t req, byte[] msg, int tail, object reply)
	{
		SetDefense[] slots = xd_pack.ByteToStructArray<SetDefense>(msg, tail, Math.Min(ch.defense.Length, Math.Max(0, (msg.Length - tail) / xd_gameware.getsize<SetDefense>())));
		Dictionary<ushort, int> asked = new Dictionary<ushort, int>();
		foreach (SetDefense s in slots)
		{
			int n, have;
			asked.TryGetValue(s.wShipID1, out n);
			asked[s.wShipID1] = n + s.wNum2;
			ch.ships.TryGetValue(s.wShipID1, out have);
			if (s.wNum2 > 0 && n + s.wNum2 > have)
			{
				SetRst(reply, "rst_ship");
				return;
			}
		}
		Array.Clear(ch.defense, 0, ch.defense.Length);
		Array.Copy(slots, ch.defense, slots.Length);
		ch.data.nHeroID100 = req.nHeroID2;
	}

	//! The defence fleet's slots as a load carries them: each slot's count set, and as many of them as the ships left after the slots before it.
	static List<byte[]> DefenseRecords(GameServerChar ch)
	{
		List<byte[]> rst = new List<byte[]>();
		Dictionary<ushort, int> left = new Dictionary<ushort, int>(ch.ships);
		foreach (SetDefense s in ch.defense)
		{
			int have;
			left.TryGetValue(s.wShipID1, out have);
			Defense d = new Defense();
			d.wShipID1 = s.wShipID1;
			d.wNum2 = s.wNum2;
			d.wReal3 = (ushort)Math.Max(0, Math.Min(s.wNum2, have));
			left[s.wShipID1] = have - d.wReal3;
			rst.Add(xd_pack.StructToByte(d));
		}
		return rst;
	}

	/// <summary>
	/// cts_char_repair: the broken ships of wShipID2 (all kinds for 0) come back, as many as the
	/// gold (or with byGem3 the gems) pay for at the ship_repair row's price each, as the client
	/// counts it (M3BrokenItem); the reply has the gold and gems left and the ships repaired.
	/// rst_ok_all when none is left broken, rst_null when none was, rst_goldgem when not one is paid.
	/// </summary>
	static void Repair(GameServerChar ch, cts_char_repair_t req, object reply, List<byte[]> extra)
	{
		bool gems = req.byGem3 != 0;
		long purse = gems ? ch.data.nGem13 : ch.data.nGold14;
		List<ushort> kinds = new List<ushort>(ch.broken.Keys);
		kinds.RemoveAll(k => ch.broken[k] < 1 || (req.wShipID2 != 0 && k != req.wShipID2));
		if (kinds.Count == 0)
		{
			SetRst(reply, "rst_null");
			return;
		}
		foreach (ushort k in kinds)
		{
			mb_ship_repair row;
			if (!mb.ship_repair_map.TryGetValue(k, out row))
			{
				continue;
			}
			Func<int, long> price = m => gems ? (long)Math.Ceiling(row.priceGem * m) : (long)row.priceGold * m;
			int n = ch.broken[k];
			while (n > 0 && price(n) > purse)
			{
				--n;
			}
			if (n == 0)
			{
				continue;
			}
			purse -= price(n);
			ch.broken[k] -= n;
			ch.AddShips(k, n);
			extra.Add(xd_pack.StructToByte(ShipRecord(ch, k)));
		}
		if (extra.Count == 0)
		{
			SetRst(reply, "rst_goldgem");
			return;
		}
		if (gems)
		{
			ch.data.nGem13 = (uint)purse;
		}
		else
		{
			ch.data.nGold14 = (uint)purse;
		}
		SetField(reply, "nGold", ch.data.nGold14);
		SetField(reply, "bGem", ch.data.nGem13);
		SetField(reply, "byNum", extra.Count);
		if (!new List<int>(ch.broken.Values).Exists(b => b > 0))
		{
			SetRst(reply, "rst_ok_all");
		}
	}

	/// <summary>
	/// The ships a character lost in a fight (each of its six slots from that one: the count at
	/// the fight's start less what is left) are broken, as the fight's report lists them (the
	/// combat mail's broken section, M3MailTe.ToSetCombatDesc): off its ships when they are still
	/// counted there, and on its broken ones, to be repaired.
	/// </summary>
	static void BreakLost(GameServerChar c, Combat[] sides, int from, bool counted)
	{
		for (int i = from; i < from + 6; ++i)
		{
			int lost = sides[i] == null ? 0 : sides[i].wNumInit13 - sides[i].wNum2;
			if (sides[i] != null && sides[i].wShipID1 != 0 && lost > 0)
			{
				int broken;
				c.broken.TryGetValue(sides[i].wShipID1, out broken);
				c.broken[sides[i].wShipID1] = broken + lost;
				if (counted)
				{
					c.AddShips(sides[i].wShipID1, -lost);
				}
			}
		}
	}

	//! A kind of the character's ships as a load carries it: how many, and how many broken.
	static Ship ShipRecord(GameServerChar ch, ushort wShipID)
	{
		int n, broken;
		ch.ships.TryGetValue(wShipID, out n);
		ch.broken.TryGetValue(wShipID, out broken);
		Ship ship = new Ship();
		ship.wShipID1 = wShipID;
		ship.wNum2 = (ushort)n;
		ship.wNumBroken3 = (ushort)broken;
		ship.wPower4 = (ushort)ShipPower(ch, wShipID);
		return ship;
	}
}
