// Stand-in for the game's servers: the kingdom of a world as the game server keeps it (the king's
// war for its capital, its king, the offices the king gives, the flag, the king's gifts and the
// kings so far), with the game server's answers to the palace's commands (cts_char_getoffice,
// setoffice, getkinggift, setkinggift, getkingwarlog), the king's war's march (cts_combat_start
// type_kingwar), the war's activity and the capital on the map.
using System;
using System.Collections.Generic;

/// <summary>
/// One world's kingdom. The king's war (activity M3CC_ACTId.k_goto_kingswar) is fought while no
/// alliance holds the capital: the first alliance whose march reaches it holds it, and the war is
/// over (the capital protected). The leader of the alliance holding it names the king, who holds
/// office 1 (gofficer.king) and gives the other offices of the office table and the king's gifts
/// (KingsGiftSCard's), each gift as many times a reign as giftsMax allows (nothing in the tables
/// gives a count: once each). Tests may read and set all of it.
/// </summary>
public class GameServerKingdom
{
	public const byte k_king = (byte)gofficer.king;
	public const byte k_flag = 100;		//!< the office record that carries the kingdom's flag

	public int nWorldID;
	public GameServerHorde holder;		//!< the alliance holding the capital; none while the king's war is fought
	public GameServerChar king;
	public byte byFlag;
	public SortedDictionary<byte, GameServerChar> offices = new SortedDictionary<byte, GameServerChar>();
	public SortedDictionary<int, int> giftsMax = new SortedDictionary<int, int>();	//!< gift ID: times the king may give it
	public SortedDictionary<int, List<GameServerChar>> giftsGiven = new SortedDictionary<int, List<GameServerChar>>();
	public List<KingwarLog> kings = new List<KingwarLog>();

	/// <summary>
	/// The character becomes the king (the king's war's end): the offices and gifts of the last
	/// reign end, and the kings' log takes the new one with its alliance.
	/// </summary>
	public void Crown(GameServer server, GameServerChar ch)
	{
		lock (server.m_lock)
		{
			if (king != null)
			{
				king.data.byOffice113 = 0;
			}
			foreach (GameServerChar c in offices.Values)
			{
				c.data.byOffice113 = 0;
			}
			offices.Clear();
			giftsGiven.Clear();
			foreach (int gift in GameServerWorld.k_kinggifts)
			{
				giftsMax[gift] = 1;
			}
			king = ch;
			ch.data.byOffice113 = k_king;
			GameServerHorde h = server.m_hordes.Find(x => x.qwHordeID == ch.data.qwHordeID91);
			KingwarLog log = new KingwarLog();
			log.nID1 = kings.Count + 1;
			log.szHordeName3 = xd_gameware.StrToBytes(h == null ? string.Empty : h.szName);
			log.szHordeNick5 = xd_gameware.StrToBytes(h == null ? string.Empty : h.szNick);
			log.byIconColor6 = h == null ? (byte)0 : h.byIconColor;
			log.byIconShape7 = h == null ? (byte)0 : h.byIconShape;
			log.byIconPat8 = h == null ? (byte)0 : h.byIconPat;
			log.szKingName10 = xd_gameware.StrToBytes(ch.szName);
			log.byKingIcon11 = ch.data.byIcon80;
			log.nKingTime12 = (int)GameServer.Now();
			kings.Insert(0, log);
		}
	}

	//! The king's war's status (TiledConst.k_status_*): fought while no alliance holds the capital.
	public byte WarStatus
	{
		get { return (byte)(holder == null ? TiledConst.k_status_fighting : TiledConst.k_status_protecting); }
	}
}

public partial class GameServer
{
	internal Dictionary<int, GameServerKingdom> m_kingdoms = new Dictionary<int, GameServerKingdom>();

	/// <summary>
	/// The kingdom of that world (one with no king until someone is crowned).
	/// </summary>
	public GameServerKingdom Kingdom(int nWorldID)
	{
		lock (m_lock)
		{
			GameServerKingdom k;
			if (!m_kingdoms.TryGetValue(nWorldID, out k))
			{
				k = new GameServerKingdom();
				k.nWorldID = nWorldID;
				m_kingdoms[nWorldID] = k;
			}
			return k;
		}
	}
}

public static partial class GameServerWorld
{
	static Office OfficeRecord(byte byOffice, GameServerChar ch, byte byIcon)
	{
		Office o = new Office();
		o.byOffice1 = byOffice;
		o.szName3 = xd_gameware.StrToBytes(ch == null ? string.Empty : ch.szName);
		o.byIcon4 = byIcon;
		return o;
	}

	//! The offices held: the king's, the others, and the flag once the king has set one.
	static void GetOffice(GameServer server, int world, object reply, List<byte[]> extra)
	{
		GameServerKingdom k = server.Kingdom(world);
		List<Office> list = new List<Office>();
		if (k.king != null)
		{
			list.Add(OfficeRecord(GameServerKingdom.k_king, k.king, k.king.data.byIcon80));
		}
		foreach (KeyValuePair<byte, GameServerChar> o in k.offices)
		{
			list.Add(OfficeRecord(o.Key, o.Value, o.Value.data.byIcon80));
		}
		if (k.byFlag != 0)
		{
			list.Add(OfficeRecord(GameServerKingdom.k_flag, null, k.byFlag));
		}
		SetField(reply, "byNum", list.Count);
		list.ForEach(o => extra.Add(xd_pack.StructToByte(o)));
	}

	/// <summary>
	/// The king sets the flag (office 100) or gives an office of the office table to a character of
	/// the world who holds none; the appointee's alliance hears of it.
	/// </summary>
	static void SetOffice(GameServer server, GameServerChar ch, cts_char_setoffice_t req, object reply)
	{
		GameServerKingdom k = server.Kingdom(ch.nWorldID);
		string name = xd_gameware.BytesToStr(req.szName4);
		GameServerChar to = server.m_chars.Find(c => c.nWorldID == ch.nWorldID && c.szName == name);
		if (req.byOffice2 == GameServerKingdom.k_king)
		{
			NameKing(server, k, ch, to, reply);
		}
		else if (k.king != ch)
		{
			SetRst(reply, "rst_noper");
		}
		else if (req.byOffice2 == GameServerKingdom.k_flag)
		{
			k.byFlag = req.byFlag5;
		}
		else if (!mb_kingwar_sp.office_map.ContainsKey(req.byOffice2) || k.offices.ContainsKey(req.byOffice2))
		{
			SetRst(reply, "rst_office");
		}
		else if (to == null)
		{
			SetRst(reply, "rst_nochar");
		}
		else if (to.data.byOffice113 != 0)
		{
			SetRst(reply, "rst_char");
		}
		else
		{
			k.offices[req.byOffice2] = to;
			to.data.byOffice113 = req.byOffice2;
			OfficeNotice(server, req.byOffice2, to, reply);
		}
	}

	//! The appointee's icon in the reply; the appointee's alliance (or the appointee) hears of it.
	static void OfficeNotice(GameServer server, byte byOffice, GameServerChar to, object reply)
	{
		SetField(reply, "byIcon", to.data.byIcon80);
		byte[] rec = xd_pack.StructToByte(OfficeRecord(byOffice, to, to.data.byIcon80));
		GameServerHorde h = HordeOf(server, to);
		if (h == null)
		{
			HordeNotice(server, to, horde_change_type.MODIFY_CANOTCE_CASHIER, rec);
		}
		else
		{
			HordeNotice(server, h, null, horde_change_type.MODIFY_CANOTCE_CASHIER, rec);
		}
	}

	/// <summary>
	/// The king named by the leader of the alliance holding the capital, while it has none: a member
	/// of that alliance who holds no office.
	/// </summary>
	static void NameKing(GameServer server, GameServerKingdom k, GameServerChar ch, GameServerChar to, object reply)
	{
		GameServerHorde h = HordeOf(server, ch);
		if (h == null || h.Leader == null || h.Leader.ch != ch)
		{
			SetRst(reply, "rst_noper");
		}
		else if (k.holder != h)
		{
			SetRst(reply, "rst_horde");
		}
		else if (k.king != null)
		{
			SetRst(reply, "rst_office");
		}
		else if (to == null)
		{
			SetRst(reply, "rst_nochar");
		}
		else if (h.Find(to) == null)
		{
			SetRst(reply, "rst_nohorde");
		}
		else if (to.data.byOffice113 != 0)
		{
			SetRst(reply, "rst_char");
		}
		else
		{
			k.Crown(server, to);
			OfficeNotice(server, GameServerKingdom.k_king, to, reply);
		}
	}

	/// <summary>
	/// The king's war's march (cts_combat_start type_kingwar) to the capital: while no alliance holds
	/// it, the marcher's alliance does, and every character of the world hears that the war is over.
	/// </summary>
	static void KingWarMarch(GameServer server, GameServerChar ch, cts_combat_start_t req, object reply)
	{
		GameServerKingdom k = server.Kingdom(ch.nWorldID);
		GameServerHorde h = HordeOf(server, ch);
		if (h == null)
		{
			SetRst(reply, "rst_horde_null");
		}
		else if (req.wPosX4 != TiledConst.map_ccp || req.wPosY5 != TiledConst.map_ccp)
		{
			SetRst(reply, "rst_null");
		}
		else if (k.holder != null && k.holder != h)
		{
			SetRst(reply, "rst_capital_protect");
		}
		else if (k.holder == null)
		{
			k.holder = h;
			foreach (GameServerSession s in server.m_sessions)
			{
				if (s.Char != null && s.Char.nWorldID == ch.nWorldID)
				{
					s.Send(ActPush(server, s.Char, M3CC_ACTId.k_goto_kingswar));
				}
			}
		}
	}

	//! The king's war's activity (id M3CC_ACTId.k_goto_kingswar, open for the character's level): its status is the war's.
	static byte KingWarStatus(GameServer server, GameServerChar ch, int id, byte status)
	{
		return id == M3CC_ACTId.k_goto_kingswar && status == ActivityItem.k_status_open ? server.Kingdom(ch.nWorldID).WarStatus : status;
	}

	//! The capital on the map: the alliance holding it, its king and the kingdom's flag.
	static void CapitalRecord(GameServer server, int nWorldID, ref KingCityDesc d)
	{
		GameServerKingdom k = server.Kingdom(nWorldID);
		if (k.holder != null)
		{
			d.qwHordeID10 = k.holder.qwHordeID;
			d.szHordeName12 = xd_gameware.StrToBytes(k.holder.szName);
			d.szHordeNick6 = xd_gameware.StrToBytes(k.holder.szNick);
			d.byIconColor7 = k.holder.byIconColor;
			d.byIconShape8 = k.holder.byIconShape;
			d.byIconPat9 = k.holder.byIconPat;
		}
		if (k.king != null)
		{
			d.szKingName14 = xd_gameware.StrToBytes(k.king.szName);
			d.byKingIcon15 = k.king.data.byIcon80;
		}
		d.byFlag16 = k.byFlag;
	}

	internal static readonly int[] k_kinggifts = { KingsGiftSCard.nGiftId1, KingsGiftSCard.nGiftId2, KingsGiftSCard.nGiftId3 };

	static int GiftsGiven(GameServerKingdom k, int nGiftID)
	{
		List<GameServerChar> given;
		return k.giftsGiven.TryGetValue(nGiftID, out given) ? given.Count : 0;
	}

	//! The king's gifts given so far and how many of each may be given.
	static void GetKingGift(GameServer server, GameServerChar ch, object reply)
	{
		GameServerKingdom k = server.Kingdom(ch.nWorldID);
		string[] stems = { "by1", "by2", "by3" };
		for (int i = 0; i < k_kinggifts.Length; ++i)
		{
			int max;
			k.giftsMax.TryGetValue(k_kinggifts[i], out max);
			SetField(reply, stems[i] + "Cur", GiftsGiven(k, k_kinggifts[i]));
			SetField(reply, stems[i] + "Max", max);
		}
	}

	/// <summary>
	/// The king gives a gift of the gift table, once to a character, as many times as the kingdom
	/// allows; what the gift holds is the character's.
	/// </summary>
	static void SetKingGift(GameServer server, GameServerChar ch, cts_char_setkinggift_t req, object reply)
	{
		GameServerKingdom k = server.Kingdom(ch.nWorldID);
		string name = xd_gameware.BytesToStr(req.szName4);
		GameServerChar to = server.m_chars.Find(c => c.nWorldID == ch.nWorldID && c.szName == name);
		mb_gift row;
		int max;
		k.giftsMax.TryGetValue(req.nGiftID2, out max);
		List<GameServerChar> given;
		if (!k.giftsGiven.TryGetValue(req.nGiftID2, out given))
		{
			given = new List<GameServerChar>();
		}
		if (k.king != ch)
		{
			SetRst(reply, "rst_noper");
		}
		else if (!mb.gift_map.TryGetValue(req.nGiftID2, out row))
		{
			SetRst(reply, "rst_gift");
		}
		else if (given.Count >= max)
		{
			SetRst(reply, "rst_max");
		}
		else if (to == null)
		{
			SetRst(reply, "rst_nochar");
		}
		else if (given.Contains(to))
		{
			SetRst(reply, "rst_char");
		}
		else
		{
			given.Add(to);
			k.giftsGiven[req.nGiftID2] = given;
			GiveLoot(to, row.szGift);
		}
	}

	//! A page of the kings so far, the newest first.
	static void GetKingWarLog(GameServer server, GameServerChar ch, cts_char_getkingwarlog_t req, object reply, List<byte[]> extra)
	{
		Page(server.Kingdom(ch.nWorldID).kings, Math.Max(1, (int)req.byPageNum2), req.byPageIdx3, reply, extra);
	}
}
