/*
 * Sends ship boost requests to the server, turns the result packet into either a one-shot callback
 * or a localized error message, and caches boost entries in a static map keyed by entry ID. A
 * caller sets onAckBoostShipRst, then calls ReqBoostShip; AckBoostDataRst calls that handler once
 * and then clears it whatever the result. SetTEBoostShip writes entries into the map, and
 * GetWorking reads the map back to find the type-0 entry that times out first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BoostData : MonoBehaviour
{
    /// <summary>
    /// The second argument gets 1 when the server result code was 1, and 0 when it was 0.
    /// </summary>
    public delegate void F_AckBoostShipRst(UInt64 qwID, int byTEType, int ms);

    /// <summary>
    /// Keyed by entry ID; SetTEBoostShip replaces an existing entry rather than adding a duplicate.
    /// </summary>
    public static Dictionary<UInt64, TEBoost>        s_TEBoostMap     = new Dictionary<UInt64, TEBoost>();
    /// <summary>
    /// One-shot handler: AckBoostDataRst resets it to null after every ack, so it must be set again
    /// before each request.
    /// </summary>
    public static F_AckBoostShipRst onAckBoostShipRst = null;

    public static void ReqBoostShip(int gID, int num)
    {
        cts_char_boost_t req = new cts_char_boost_t();
        req.byCmd1 = 20;
        req.wShipID2 = (UInt16)gID;
        req.wNum3 = (UInt16)num;
        M3UIWaiting.AddWaitingCmd(req.byCmd1);
        net.Send(req);
    }
    /// <summary>
    /// Turns a negative result code into a localized popup; a code not listed here shows nothing.
    /// </summary>
    static void AckBoostShipRst_err(SByte byRst)
    {
        if (byRst == -2)
        {
            var Des = mb.GetLangByTag("index is null");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -3)
        {
            var Des = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -4)
        {
            var Des = mb.GetLangByTag("eventState is wrong");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -6)
        {
            var Des = mb.GetLangByTag("produce deque is full");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -5)
        {
            var Des = mb.GetLangByTag("level limit produce");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -7)
        {
            var Des = mb.GetLangByTag("produce queue is err");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -8)
        {
            var Des = mb.GetLangByTag("produce is finished");
            M3UIAck.GO_ack(Des);
        }
        else if (byRst == -10)
        {
            var Des = mb.GetLangByTag("ship num max");
            int limitNum = (int)xd_gameware.GetCmndef(59, (float)60000);
            // The localized text is used as a format string, and limitNum fills its placeholder.
            M3UIAck.GO_ack(string.Format(Des, limitNum));
        }
    }

    public static void AckBoostDataRst(byte[] data)
    {
        stc_char_boost_rst_t rsp = xd_pack.ByteToStruct<stc_char_boost_rst_t>(data, 1);
        // Only codes 0 and 1 count as success; every other value goes to the error popup.
        if (rsp.byRst2 == 0 ||
            rsp.byRst2 == 1)
        {
            int unlockFree = 0;
            if (rsp.byRst2 == 1) { unlockFree = 1; }
            if (onAckBoostShipRst != null) onAckBoostShipRst(rsp.qwTEID3, unlockFree, rsp.nTimeout4);
        }
        else
            AckBoostShipRst_err(rsp.byRst2);
        // Cleared on success and on failure alike, so a handler never carries over to a later ack.
        onAckBoostShipRst = null;
        M3Debuger.Log("stc_char_boost_rst_t:{0}", GCBetter.X_SByteToString(rsp.byRst2));
    }

    // 缓存队列展示
    public static void SetTEBoostShip(int gID, int num, UInt64 qwTEID, int byTEType, int ms)
    {
        int curTime = xd_gameware.GetCurTime();
        TEBoost data;
        data.byTEType5 = (byte)byTEType;
        data.wShipID2 = (Int16)gID;
        data.wNum3 = (Int16)num;
        data.qwID1 = qwTEID;
        // Type 1 stores ms as given, while other types store an absolute time: with curTime 1000
        // and ms 5000, type 1 stores 5000 and type 0 stores 6000.
        if (byTEType == 1)
            data.nTimeout4 = ms;
        else
            data.nTimeout4 = ms + curTime;

        var map = s_TEBoostMap;
        // Upsert: an existing key is overwritten, a new key is added.
        if (map.ContainsKey(qwTEID)) { map[qwTEID] = data; }
        else { map.Add(qwTEID, data); }
    }

    public static void ReqTEBoostList()
    {
        cts_char_load_t req = new cts_char_load_t();
        req.byCmd1 = 1;
        req.byMode3 = (byte)cts_char_load_t.mode.boost;
        req.qwCharID2 = ChaID.qwCharID;
        M3UIWaiting.AddWaitingCmd(req.byCmd1);
        net.Send(req);
    }

    /// <summary>
    /// Picks the type-0 entry with the smallest nTimeout4; qwTEID stays 0 when there is none. On
    /// ties, the first one met while enumerating the dictionary wins.
    /// </summary>
    public static void GetWorking(out UInt64 qwTEID)
    {
        qwTEID = 0;
        int minSecs = int.MaxValue;
        foreach (var te in s_TEBoostMap.Values)
        {
            if (te.byTEType5 == 0 &&
                te.nTimeout4 < minSecs)
            {
                qwTEID = te.qwID1;
                minSecs = te.nTimeout4;
            }
        }
    }
}
