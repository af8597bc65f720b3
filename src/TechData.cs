/*
 * Holds the client's tech state and exchanges it with the server. s_TechMap keeps one card per
 * tech id, and s_TechTeMap keeps timed records keyed by record id. ReqAddTech sends an upgrade
 * request. AckAddTechRst decodes the reply, stores the record through SetTETech and runs the
 * callback set by SetAckTechUpgradeRst, or shows a message for a known error code. GetWorking
 * picks the type 0 record that ends first.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechData : MonoBehaviour
{
    public static Dictionary<int, TechSCard> s_TechMap = new Dictionary<int, TechSCard>();

    public static Dictionary<ulong, TETech> s_TechTeMap = new Dictionary<ulong, TETech>();

    private static List<EventDelegate> onAckTechUpgradeRst = new List<EventDelegate>();

    /// <summary>
    /// The callback list is cleared at the end of every AckAddTechRst, so a callback set here runs
    /// at most once, and only for a success reply.
    /// </summary>
    public static void SetAckTechUpgradeRst(EventDelegate.Callback del)
    {
        EventDelegate.Set(TechData.onAckTechUpgradeRst, del, true);
    }

    /// <summary>
    /// Returns 0 when building 8 is not in the building map.
    /// </summary>
    public static int getTechCenterLevel()
    {
        int nID = 8;
        int key = mb.PosAndIDToU16(nID, 1);
        Dictionary<int, Build> s_BuildingMap = BuildData.s_BuildingMap;
        if (s_BuildingMap.ContainsKey(key))
        {
            return (int)s_BuildingMap[key].byLevel3;
        }
        return 0;
    }

    public static void ReqTETechList()
    {
        cts_char_load_t cts_char_load_t;
        cts_char_load_t.byCmd1 = 1;
        cts_char_load_t.qwCharID2 = ChaID.qwCharID;
        cts_char_load_t.byMode3 = 6;
        // The waiting entry uses the same command code as the message being sent.
        M3UIWaiting.AddWaitingCmd(1);
        net.Send<cts_char_load_t>(cts_char_load_t);
    }

    public static void ReqAddTech(int byTechID, int byLevel)
    {
        cts_char_addtech_t cts_char_addtech_t;
        cts_char_addtech_t.byCmd1 = 12;
        cts_char_addtech_t.nTechID2 = byTechID;
        cts_char_addtech_t.byLevel3 = (byte)byLevel;
        M3UIWaiting.AddWaitingCmd(12);
        net.Send<cts_char_addtech_t>(cts_char_addtech_t);
    }

    public static void AckAddTechRst(byte[] data)
    {
        stc_char_addtech_rst_t stc_char_addtech_rst_t = xd_pack.ByteToStruct<stc_char_addtech_rst_t>(data, 1);
        // Only results 0 and 1 count as success: result 1 stores the record with type 1, and
        // result 0 with type 0. Unlisted codes show nothing but still clear the callback.
        if (stc_char_addtech_rst_t.byRst2 == 0 || stc_char_addtech_rst_t.byRst2 == 1)
        {
            int num = 0;
            if (stc_char_addtech_rst_t.byRst2 == 1)
            {
                num = 1;
            }
            M3GameTe.Deduct_tech(stc_char_addtech_rst_t.nTechID3, (int)stc_char_addtech_rst_t.byLevel4);
            TechData.SetTETech(stc_char_addtech_rst_t.nTechID3, stc_char_addtech_rst_t.qwTEID5, (int)stc_char_addtech_rst_t.byLevel4, num, stc_char_addtech_rst_t.nTimeout6);
            if (EventDelegate.IsValid(TechData.onAckTechUpgradeRst))
            {
                EventDelegate.Execute(TechData.onAckTechUpgradeRst);
            }
        }
        else if (stc_char_addtech_rst_t.byRst2 == -6)
        {
            string langByTag = mb.GetLangByTag("produce deque is full");
            M3UIAck.GO_ack(langByTag, null);
        }
        else if (stc_char_addtech_rst_t.byRst2 == -5)
        {
            string langByTag2 = mb.GetLangByTag("science is levelUp");
            M3UIAck.GO_ack(langByTag2, null);
        }
        else if (stc_char_addtech_rst_t.byRst2 == -2)
        {
            string langByTag3 = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(langByTag3, null);
        }
        else if (stc_char_addtech_rst_t.byRst2 == -7)
        {
            string langByTag4 = mb.GetLangByTag("produce deque is err");
            M3UIAck.GO_ack(langByTag4, null);
        }
        else if (stc_char_addtech_rst_t.byRst2 == -3)
        {
            string langByTag5 = mb.GetLangByTag("science can not levelUp");
            M3UIAck.GO_ack(langByTag5, null);
        }
        TechData.onAckTechUpgradeRst.Clear();
        M3Debuger.Log("stc_char_addtech_rst_t:{0}", new object[]
        {
            GCBetter.X_IntToString((int)stc_char_addtech_rst_t.byRst2)
        });
    }

    /// <summary>
    /// gID and nLevel are cut to bytes, so an id of 300 would be stored as 44. Type 1 keeps ms as
    /// given, while other types add the current time: ms 60 at time 1000 gives a deadline of 1060.
    /// An existing record with the same id is overwritten.
    /// </summary>
    public static void SetTETech(int gID, ulong qwTEID, int nLevel, int byTEType, int ms)
    {
        int curTime = xd_gameware.GetCurTime();
        TETech item = default(TETech);
        item.qwID1 = qwTEID;
        item.nTechID2 = (byte)gID;
        item.byLevel3 = (byte)nLevel;
        item.byTEType5 = (byte)byTEType;
        if (byTEType == 1)
        {
            item.nTimeout4 = ms;
        }
        else
        {
            item.nTimeout4 = ms + curTime;
        }
        if (TechData.s_TechTeMap.ContainsKey(qwTEID))
        {
            TechData.s_TechTeMap[qwTEID] = item;
        }
        else
        {
            TechData.s_TechTeMap.Add(qwTEID, item);
        }
    }

    /// <summary>
    /// Only type 0 records count, and the one with the smallest nTimeout4 wins. On a tie the first
    /// one found stays, and a timeout of int.MaxValue is never picked. With no such record, qwTEID
    /// stays 0.
    /// </summary>
    public static void GetWorking(out ulong qwTEID)
    {
        qwTEID = 0uL;
        int num = 2147483647;
        foreach (TETech current in TechData.s_TechTeMap.Values)
        {
            if (current.byTEType5 == 0)
            {
                if (current.nTimeout4 < num)
                {
                    num = current.nTimeout4;
                    qwTEID = current.qwID1;
                }
            }
        }
    }
}
