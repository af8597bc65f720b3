using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mech factory (building eArmy, site 1): its build timers by timer id, and the request to
/// build mechs.
/// </summary>
public class MechSData : MonoBehaviour
{
	/// <summary>
	/// Called on a build reply with the new timer, its type (0 running, 1 waiting in the queue)
	/// and its seconds.
	/// </summary>
	public delegate void F_AckMadeMechRst(ulong qwTEID, int byTEType, int ms);

	public static Dictionary<ulong, TEMech> s_TEMechSMap = new Dictionary<ulong, TEMech>();

	/// <summary>
	/// One-shot: cleared after each build reply, whether it succeeded or not.
	/// </summary>
	public static F_AckMadeMechRst onAckMadeMechRst;

	public static int getMechshopLevel()
	{
		return BuildData.GetBuildLevel((int)BUILD_ID.eArmy, 1);
	}

	/// <summary>
	/// Builds wNum mechs of ship template wShipID.
	/// </summary>
	public static void ReqMadeMech(int wShipID, int wNum)
	{
		cts_char_mech_t req;
		req.byCmd1 = 158;
		req.wShipID2 = (ushort)wShipID;
		req.wNum3 = (ushort)wNum;
		M3UIWaiting.AddWaitingCmd(158);
		net.Send(req);
	}

	public static void AckMadeMechRst(byte[] data)
	{
		stc_char_mech_rst_t rst = xd_pack.ByteToStruct<stc_char_mech_rst_t>(data, 1);
		// 0 and 1 are both success; 1 is a build put in the queue behind the running one.
		if (rst.byRst2 == (int)stc_char_mech_rst_t.rst.rst_ok || rst.byRst2 == (int)stc_char_mech_rst_t.rst.rst_ok_wait)
		{
			int byTEType = rst.byRst2 == (int)stc_char_mech_rst_t.rst.rst_ok_wait ? 1 : 0;
			if (onAckMadeMechRst != null)
			{
				onAckMadeMechRst(rst.qwTEID3, byTEType, rst.nTimeout4);
			}
		}
		else if (rst.byRst2 == (int)stc_char_mech_rst_t.rst.rst_wait || rst.byRst2 == (int)stc_char_mech_rst_t.rst.rst_te)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("produce deque is full"));
		}
		else if (rst.byRst2 == (int)stc_char_mech_rst_t.rst.rst_res)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("resource limit"));
		}
		else
		{
			M3UIAck.GO_ack(mb.GetLangByTag("unknown_error"));
		}
		onAckMadeMechRst = null;
		M3Debuger.Log("stc_char_mech_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}

	/// <summary>
	/// Asks the server for the mech build timers again (the character load of the mech part).
	/// </summary>
	public static void ReqTEMechList()
	{
		cts_char_load_t req;
		req.byCmd1 = 1;
		req.qwCharID2 = ChaID.qwCharID;
		req.byMode3 = (byte)cts_char_load_t.mode.mech;
		M3UIWaiting.AddWaitingCmd(1);
		net.Send(req);
	}

	/// <summary>
	/// Records a build timer. A queued build (type 1) keeps ms as given; a running one ends ms
	/// seconds from now. A timer with the same id is replaced.
	/// </summary>
	public static void SetTEMech(int wShipID, int wNum, ulong qwTEID, int byTEType, int ms)
	{
		TEMech te = default(TEMech);
		te.qwID1 = qwTEID;
		te.wShipID2 = (short)wShipID;
		te.wNum3 = (short)wNum;
		te.byTEType5 = (byte)byTEType;
		if (byTEType == 1)
		{
			te.nTimeout4 = ms;
		}
		else
		{
			te.nTimeout4 = ms + xd_gameware.GetCurTime();
		}
		s_TEMechSMap[qwTEID] = te;
	}

	/// <summary>
	/// The running build that ends first, 0 when none runs.
	/// </summary>
	public static void GetWorking(out ulong qwTEID)
	{
		qwTEID = 0;
		int nMin = int.MaxValue;
		foreach (TEMech te in s_TEMechSMap.Values)
		{
			if (te.byTEType5 == 0 && te.nTimeout4 < nMin)
			{
				nMin = te.nTimeout4;
				qwTEID = te.qwID1;
			}
		}
	}
}
