// Stand-in for the game's servers: an assist (cts_combat_start type_pvp_assist), a fleet that
// marches to an alliance member's city and stays there; the assists a load carries on both sides
// (TEAssist, the sent ones and the received ones), and what cts_char_assist asks of them.
using System;
using System.Collections.Generic;

/// <summary>
/// One assist: who sent it to whom, its six fleets, its state (E_MARCH_STATUS: move while it
/// marches, auxiliary once at the city) and when its march ends.
/// </summary>
public class GameServerAssist
{
	public ulong qwTEID;
	public ulong qwCombatID;
	public GameServerChar from;
	public GameServerChar to;
	public TECombatAShip[] ships = new TECombatAShip[6];
	public byte byStatus = (byte)E_MARCH_STATUS.move;
	public uint nEnd;
	public int nTotalTime;
}

public partial class GameServer
{
	internal List<GameServerAssist> m_assists = new List<GameServerAssist>();
}

public static partial class GameServerWorld
{
	//! Why the assist can't start: the city not in the world, the character's own, not of the same alliance, or already assisted by it.
	static string AssistRefused(GameServer server, GameServerChar ch, cts_combat_start_t req)
	{
		GameServerChar other = server.m_chars.Find(c => c.qwCharID == req.qwObjID3 && c.nWorldID == ch.nWorldID);
		if (other == null)
		{
			return "rst_assist_obj";
		}
		if (other == ch)
		{
			return "rst_assist_self";
		}
		if (HordeOf(server, ch) == null || HordeOf(server, ch) != HordeOf(server, other))
		{
			return "rst_assist_horde";
		}
		return server.m_assists.Exists(a => a.from == ch && a.to == other) ? "rst_assist_yet" : null;
	}

	/// <summary>
	/// An assist sets off as a march does (March); the city's owner is told (stc_char_dealte
	/// type_assist, on which its client loads its assists again), and told again when it arrives.
	/// </summary>
	static void AssistMarch(GameServer server, GameServerChar ch, cts_combat_start_t req, object reply, Combat[] sides)
	{
		GameServerAssist a = new GameServerAssist();
		a.from = ch;
		a.to = server.m_chars.Find(c => c.qwCharID == req.qwObjID3 && c.nWorldID == ch.nWorldID);
		GameServerTimer t = March(server, ch, req, reply, sides, () =>
		{
			a.byStatus = (byte)E_MARCH_STATUS.auxiliary;
			a.nEnd = GameServer.Now();	// arrived, maybe early (a speed-up)
			TellAssisted(server, a.to);
		});
		if (t == null)
		{
			return;
		}
		a.qwTEID = t.qwTEID;
		a.qwCombatID = System.Convert.ToUInt64(Stems(reply.GetType())["qwCombatID"].GetValue(reply));
		a.nEnd = t.nEnd;
		a.nTotalTime = (int)(t.nEnd - GameServer.Now());
		for (int i = 0; i < 6; ++i)
		{
			if (sides[i] != null)
			{
				a.ships[i].wShipID1 = sides[i].wShipID1;
				a.ships[i].wNum2 = sides[i].wNum2;
			}
		}
		server.m_assists.Add(a);
		TellAssisted(server, a.to);
	}

	//! stc_char_dealte type_assist to the character's link, if it is in the world.
	internal static void TellAssisted(GameServer server, GameServerChar c)
	{
		stc_char_dealte_t msg = new stc_char_dealte_t();
		msg.nType3 = (int)stc_char_dealte_t.type.type_assist;
		msg.byCombatType4 = (byte)cts_combat_start_t.type.type_pvp_assist;
		Tell(server, null, c, msg);
	}

	//! A stc_char_dealte to the character's link, if it is in the world: after the reply when it is the asker's own.
	static void Tell(GameServer server, GameServerChar asker, GameServerChar c, stc_char_dealte_t msg)
	{
		msg.byCmd1 = (byte)stc.stc_char_dealte;
		byte[] data = GameServerSession.Concat(new List<byte[]> { new byte[] { (byte)stc.stc_gms_data }, xd_pack.StructToByte(msg) });
		GameServerSession s = server.m_sessions.Find(l => l.Char == c);
		if (c == asker)
		{
			AfterReply(data);
		}
		else if (s != null)
		{
			s.Send(data);
		}
	}

	/// <summary>
	/// The assists of a load: the ones the character sent (by the city's owner, its place) or the
	/// ones its city received (by the sender, the sender's place), each a TEAssist, its six fleets
	/// and no hero's text.
	/// </summary>
	static List<byte[]> AssistRecords(GameServer server, GameServerChar ch, bool sent)
	{
		List<byte[]> rst = new List<byte[]>();
		foreach (GameServerAssist a in server.m_assists.FindAll(x => (sent ? x.from : x.to) == ch))
		{
			GameServerChar other = sent ? a.to : a.from;
			TEAssist r = new TEAssist();
			r.qwID1 = a.qwTEID;
			r.qwCharID2 = other.qwCharID;
			r.szCharName4 = xd_gameware.StrToBytes(other.szName);
			r.wPosX5 = other.data.wPosX1;
			r.wPosY6 = other.data.wPosY2;
			r.byStatus7 = a.byStatus;
			r.nTimeout8 = Math.Max(0, (int)a.nEnd - (int)GameServer.Now());
			r.nTotalTime9 = a.nTotalTime;
			r.byLevel10 = other.data.byLevel3;
			r.qwCombatID12 = a.qwCombatID;
			rst.Add(xd_pack.StructToByte(r));
			foreach (TECombatAShip s in a.ships)
			{
				rst.Add(xd_pack.StructToByte(s));
			}
		}
		return rst;
	}

	/// <summary>
	/// cts_char_assist: the sender calls its fleet back (type 1, the city's owner's ID), the city's
	/// owner sends one back (type 2, the sender's ID): the assist ends and its ships are home at
	/// once (a plain choice: no march back), both sides told; the city's owner takes one in to
	/// cover it (type 3) or lets it go (type 4), CharData.qwAssistID104. rst_assist: no such
	/// assist. Its other types (a march of the king's war or to a fortress) are left to the plain
	/// reply.
	/// </summary>
	static void AssistOp(GameServer server, GameServerChar ch, cts_char_assist_t req, object reply)
	{
		if (req.byType2 < 1 || req.byType2 > 4)
		{
			return;
		}
		GameServerAssist a = server.m_assists.Find(x => req.byType2 == 1 ? x.from == ch && x.to.qwCharID == req.qwObjID3 : x.to == ch && x.from.qwCharID == req.qwObjID3);
		if (a == null)
		{
			SetRst(reply, "rst_assist");
			return;
		}
		if (req.byType2 == 3 || req.byType2 == 4)
		{
			ch.data.qwAssistID104 = req.byType2 == 3 ? req.qwObjID3 : 0;
			return;
		}
		server.m_assists.Remove(a);
		a.from.timers.RemoveAll(t => t.qwTEID == a.qwTEID);
		foreach (TECombatAShip s in a.ships)
		{
			if (s.wShipID1 != 0)
			{
				a.from.AddShips(s.wShipID1, s.wNum2);
			}
		}
		if (a.to.data.qwAssistID104 == a.from.qwCharID)
		{
			a.to.data.qwAssistID104 = 0;
		}
		// the sender's march is over (its client, told, loads its ships and assists again), the city's owner told
		stc_char_dealte_t end = new stc_char_dealte_t();
		end.qwID2 = a.qwTEID;
		end.nType3 = (int)stc_char_dealte_t.type.type_combat;
		end.byCombatType4 = (byte)cts_combat_start_t.type.type_pvp_assist;
		Tell(server, ch, a.from, end);
		if (a.to != ch)
		{
			TellAssisted(server, a.to);
		}
	}
}
