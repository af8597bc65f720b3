using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The kingdoms (game servers) as the world list reply tells them: king, player count, state and
/// flag of each, keyed by server id, for the server map and the kingdom belt.
/// </summary>
public class WorldData : MonoBehaviour
{
	public static Dictionary<int, WorldKingSCard> s_WorldAreaMap = new Dictionary<int, WorldKingSCard>();

	/// <summary>
	/// Set once the world screen got its first world list; M3UIWorld clears it when the world
	/// screen goes, so the next one asks again.
	/// </summary>
	public static bool WorldDataFirstUpdateCFalse = false;

	static List<EventDelegate> onGetAllWorldRst = new List<EventDelegate>();

	/// <summary>
	/// One-shot: the listener set last runs once, on the next world list reply.
	/// </summary>
	public static void SetOnGetAllWorldRst(EventDelegate.Callback del)
	{
		EventDelegate.Set(onGetAllWorldRst, del, true);
	}

	/// <summary>
	/// Asks for the list of every world; the reply comes as GPC_GETALLWORLD_RST_OF_SERVELIST while
	/// in the game.
	/// </summary>
	public static void ReqGetAllWorld()
	{
		cts_gps_getallworld_t pkg;
		pkg.byCmd1 = (byte)cts.cts_gps_getallworld;
		M3UIWaiting.AddWaitingCmd(xd_cmd.GPC_GETALLWORLD_RST_OF_SERVELIST);
		net.SendRaw(pkg);
	}

	/// <summary>
	/// The world list reply: every world it names replaces its entry; the listeners run after.
	/// </summary>
	public static void AckWorldDataRst(ref WorldInfo[] info, int num)
	{
		for (int i = 0; i < num && i < info.Length; ++i)
		{
			WorldInfo w = info[i];
			WorldKingSCard card = new WorldKingSCard();
			card.byWorldID = w.byWOrldID1;
			card.szKingName = xd_gameware.BytesToStr(w.szKingName3);
			card.byCharNum = w.byCharNum4;
			card.byOnlineStatus5 = w.byOnlineStatus5;
			card.byLoadStatus6 = w.byLoadStatus6;
			card.szHordeNick = xd_gameware.BytesToStr(w.szHordeNick8);
			card.byFlag = w.byFlag9;
			s_WorldAreaMap[card.byWorldID] = card;
		}

		if (EventDelegate.IsValid(onGetAllWorldRst))
		{
			EventDelegate.Execute(onGetAllWorldRst);
		}
	}

	/// <summary>
	/// A server is open when the world list named it and it is online (byOnlineStatus5 0).
	/// </summary>
	public static bool CheckServerOpen(int sID)
	{
		WorldKingSCard card;
		if (!s_WorldAreaMap.TryGetValue(sID, out card))
		{
			return false;
		}
		return card.byOnlineStatus5 == 0;
	}

	/// <summary>
	/// Changes the flag shown for a kingdom (the king picked another, or lost the throne: 0).
	/// </summary>
	public static void SetWorldFlag(int sID, int byFlag)
	{
		WorldKingSCard card;
		if (s_WorldAreaMap.TryGetValue(sID, out card))
		{
			card.byFlag = byFlag;
		}
	}
}
