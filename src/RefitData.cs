/*
 * Holds refit tasks keyed by TE ID and handles the refit packets. ReqRefitShip sends command 18
 * and registers it as a waiting command. AckRefitShipRst parses the reply, calls the one-shot
 * onAckRefitShipRst on results 0 or 1, shows a localized message for known errors, and clears the
 * callback afterwards. SetTERefitShip inserts or replaces a task, and GetWorking picks the working
 * task with the earliest timeout.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

/**
 * 改造船需要的部分数据模块，以及protocol soliders
 */

public class RefitData : MonoBehaviour
{
    /// special container for this thing
    public static Dictionary<UInt64, TERefit> s_RefitTeMap = new Dictionary<UInt64, TERefit>();

    /// core logical logic
    public delegate void F_AckRefitShipRst(UInt64 qwID, int byTEType, int ms);
    /// <summary>
    /// Must be set before the request is sent. It is cleared after every ack, so it fires at most
    /// once per reply.
    /// </summary>
    public static F_AckRefitShipRst onAckRefitShipRst = null;

    #region protocol

    public static void ReqRefitShip(int nShipID, int num) // ushort shipCID, ushort num
    {
        cts_char_refit_t pkt;
        pkt.byCmd1 = 18;
        // The ship ID and count are narrowed to ushort for the packet.
        pkt.wShipID2 = (ushort)nShipID;
        pkt.wNum3 = (ushort)num;

        M3UIWaiting.AddWaitingCmd(18);
        net.Send<cts_char_refit_t>(pkt);
    }

    private static void AckRefitShipRst_err(sbyte byRst)
    {
        if (byRst == (sbyte)ERR.ERR_INDEX_NULL)
        {
            string tip = mb.GetLangByTag("index is null");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_RESOURCE)
        {
            string tip = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_EVENT)
        {
            string tip = mb.GetLangByTag("eventState is wrong");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_PRODUCE_INDEX)
        {
            string tip = mb.GetLangByTag("produce deque is full");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_PRODUCE_LVLLIMIT)
        {
            string tip = mb.GetLangByTag("level limit produce");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_PRODUCE_QUEUEFULL)
        {
            string tip = mb.GetLangByTag("produce queue is err");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_PRODUCE_FINISHED)
        {
            string tip = mb.GetLangByTag("produce is finished");
            M3UIAck.GO_ack(tip, null);
        }
        else if (byRst == (sbyte)ERR.ERR_ShipNumMax)
        {
            string tip = mb.GetLangByTag("ship num max");
            // The value from GetCmndef(59, 60000) fills {0} in the localized tip.
            int shipNum = (int)xd_gameware.GetCmndef(59, 60000);
            M3UIAck.GO_ack(string.Format(tip, shipNum), null);
        }
    }

    public static void AckRefitShipRst(byte[] data)
    {
        // Parsing starts at byte offset 1 of data.
        stc_char_refit_rst_t pkt = xd_pack.ByteToStruct<stc_char_refit_rst_t>(data, 1);
        // Results 0 and 1 are successes and are passed on as opt 0 or 1. Other codes go to the
        // error handler, and a code it does not list shows nothing.
        if (pkt.byRst2 == 0 || pkt.byRst2 == 1)
        {
            int opt = 0;
            if (pkt.byRst2 == 1)
            {
                opt = 1;
            }
            if (onAckRefitShipRst != null)
            {
                onAckRefitShipRst(pkt.qwTEID3, opt, pkt.nTimeout4);
            }
        }
        else
        {
            AckRefitShipRst_err(pkt.byRst2);
        }
        // Cleared on success and on error alike, so a later ack cannot reach a stale handler.
        onAckRefitShipRst = null;
        
        M3Debuger.Log("stc_char_refit_rst_t:{0}", GCBetter.X_SByteToString(pkt.byRst2));
    }

    /// core logical
    /// class TErefit
    public static void SetTERefitShip(int gID, int num, UInt64 qwTEID, int byTEType, int ms)
    {
        int serverTime = xd_gameware.GetCurTime();
        TERefit newOne;
        newOne.byTEType5 = (byte)byTEType;
        newOne.wShipID2 = (short)gID;
        newOne.wNum3 = (short)num;
        newOne.qwID1 = qwTEID;
        // For byTEType 1 the timeout is kept as given. Otherwise it is made absolute: ms 600 at
        // server time 10000 stores 10600.
        if (byTEType == 1)
        {
            newOne.nTimeout4 = ms;
        }
        else
        {
            newOne.nTimeout4 = ms + serverTime;
        }

        Dictionary<UInt64, TERefit> refitTeMap = s_RefitTeMap;
        // An existing ID is overwritten, so a duplicate ack replaces the earlier task.
        if (refitTeMap.ContainsKey(qwTEID))
        {
            refitTeMap[qwTEID] = newOne;
        }
        else
        {
            refitTeMap.Add(qwTEID, newOne);
        }
    }

    public static void ReqRefitList()
    {
        cts_char_load_t pkt;
        pkt.byCmd1 = 1;
        pkt.byMode3 = (byte)Mode.MODE_REQ_REFIT;
        pkt.qwCharID2 = ChaID.qwCharID;
        M3UIWaiting.AddWaitingCmd(1);
        net.Send<cts_char_load_t>(pkt);
    }

    public static void GetWorking(out UInt64 qwTEID)
    {
        qwTEID = 0;
        // The search starts at Int32.MaxValue, and the strict < keeps the first of equal timeouts.
        // An empty map, or no working task, leaves qwTEID at 0.
        int miniTimeout = Int32.MaxValue;
        Dictionary<UInt64, TERefit>.Enumerator it = s_RefitTeMap.GetEnumerator();
        while (it.MoveNext())
        {
            TERefit t = it.Current.Value;
            if (t.byTEType5 == (int)TEType.TE_WORKING && t.nTimeout4 < miniTimeout)
            {
                qwTEID = t.qwID1;
                miniTimeout = t.nTimeout4;
            }
        }
    }
    #endregion
}
