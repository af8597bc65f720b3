/*
 * Keeps the client-side leaderboard state for four ranking types, numbered 1 to 4, and moves it
 * between server packets and the UI. ReqGetLad sends a page request and registers it with the
 * waiting indicator. AckGetLadRst parses the reply, stores that type's page count, fills its
 * rank-keyed dictionary and the player's own card, then fires and clears the one-shot
 * onAckGetLadRst callback. GetLadsMap and GetLadSelf index arrays by the type constant, with slot
 * 0 left null. IsReachTail uses the stored page count to decide whether an item index sits in the
 * last page.
 */
using System;
using System.Collections.Generic;


public class ForbesData : UnityEngine.MonoBehaviour
{
    public delegate void F_onAckGetLadRst(int flags);
    /// <summary>
    /// Works as a one-shot listener. A successful reply with at least one entry calls it with the
    /// ranking type, and every reply resets it to null, so it must be assigned again before each
    /// request.
    /// </summary>
    public static F_onAckGetLadRst onAckGetLadRst = null;

    /// <summary>
    /// Page size that IsReachTail uses to map an item index to its page.
    /// </summary>
    public const int k_num_per_page = 20;
    /// <summary>
    /// The type values also serve as array indexes in GetLadsMap, GetLadSelf and AckGetLadRst,
    /// where index 0 is a null slot.
    /// </summary>
    public const int k_type_power = 1;
    public const int k_type_gamelvl = 2;
    public const int k_type_pvp = 3;
    public const int k_type_arena = 4;
    /// <summary>
    /// Keyed by rank (byLad1). Entries are added or replaced as pages arrive and are never removed
    /// here.
    /// </summary>
    static public Dictionary<int, STLadSCard> s_LadsMap_power = null;
    static public Dictionary<int, STLadSCard> s_LadsMap_gamelvl = null;
    static public Dictionary<int, STLadSCard> s_LadsMap_pvp = null;
    static public Dictionary<int, STLadSCard> s_LadsMap_arena = null;
    static public STLadSCard s_LadSelf_power = new STLadSCard();
    static public STLadSCard s_LadSelf_gamelvl = new STLadSCard();
    static public STLadSCard s_LadSelf_pvp = new STLadSCard();
    static public STLadSCard s_LadSelf_arena = new STLadSCard();

    /// <summary>
    /// Page counts start at 1, so before any reply arrives, page 0 counts as the last page.
    /// </summary>
    static int LadsMap_maxpage_power = 1;
    static int LadsMap_maxpage_gamelvl = 1;
    static int LadsMap_maxpage_pvp = 1;
    static int LadsMap_maxpage_arena = 1;
    /// <summary>
    /// Creates the four dictionaries up front, so callers get an empty map rather than null before
    /// the first reply.
    /// </summary>
    static ForbesData()
    {
        ForbesData.s_LadsMap_power = new Dictionary<int, STLadSCard>();
        ForbesData.s_LadsMap_gamelvl = new Dictionary<int, STLadSCard>();
        ForbesData.s_LadsMap_pvp = new Dictionary<int, STLadSCard>();
        ForbesData.s_LadsMap_arena = new Dictionary<int, STLadSCard>();
    }

    // 主动CMD
    static public void ReqGetLad(int byType, int pageIdx, int num)
    {
        cts_char_getlad_t pkt;
        pkt.byCmd1 = (byte)SgameCmdID.cts_char_getlad;
        // All three values are cast to byte, so anything above 255 wraps, for example 256 becomes
        // 0.
        pkt.byType2 = (byte)byType;
        pkt.byPageIdx4 = (byte)pageIdx;
        pkt.byPageNum3 = (byte)num;
        // The command is registered with the waiting UI before sending, so the wait is already
        // active when the reply comes back.
        M3UIWaiting.AddWaitingCmd((int)SgameCmdID.cts_char_getlad);
        net.Send<cts_char_getlad_t>(pkt);
    }

    // 主动函数

    public static bool IsReachTail(int byPageType, int item)
    {
        // Integer division gives the page. For example, item 45 falls on page 2, and with a stored
        // page count of 3 that is the tail (3 - 1).
        int pageIdx = (int)(item / ForbesData.k_num_per_page);
        if (byPageType == ForbesData.k_type_power)
        {
            return pageIdx == ForbesData.LadsMap_maxpage_power - 1;
        }
        else if (byPageType == ForbesData.k_type_gamelvl)
        {
            return pageIdx == ForbesData.LadsMap_maxpage_gamelvl - 1;
        }
        else if (byPageType == ForbesData.k_type_pvp)
        {
            return pageIdx == ForbesData.LadsMap_maxpage_pvp - 1;
        }
        else if (byPageType == ForbesData.k_type_arena)
        {
            return pageIdx == ForbesData.LadsMap_maxpage_arena - 1;
        }
        // An unrecognised type is reported as the tail.
        return true;
    }

    public static Dictionary<int, STLadSCard> GetLadsMap(int byType)
    {
        Dictionary<int, STLadSCard>[] tabMaps = {
                                                    null,
                                                    ForbesData.s_LadsMap_power,
                                                    ForbesData.s_LadsMap_gamelvl,
                                                    ForbesData.s_LadsMap_pvp,
                                                    ForbesData.s_LadsMap_arena,
                                                };
        // Type 0 returns null, and values outside 0 to 4 throw IndexOutOfRangeException.
        return tabMaps[byType];
    }

    public static STLadSCard GetLadSelf(int byType)
    {
        STLadSCard[] ladSelfs = {
                                    null,
                                    ForbesData.s_LadSelf_power,
                                    ForbesData.s_LadSelf_gamelvl,
                                    ForbesData.s_LadSelf_pvp,
                                    ForbesData.s_LadSelf_arena,
                                };
        return ladSelfs[byType];
    }

    /// <summary>
    /// Refreshes only the name and level. Rank and value keep whatever the last reply set.
    /// </summary>
    public static void StatsSelfLad_now()
    {
        {
            ForbesData.s_LadSelf_pvp.szName2 = ChaID.szCharName;
            ForbesData.s_LadSelf_pvp.byLevel4 = ChaID.sData.byLevel3;
        }
        {
            ForbesData.s_LadSelf_gamelvl.szName2 = ChaID.szCharName;
            ForbesData.s_LadSelf_gamelvl.byLevel4 = ChaID.sData.byLevel3;
        }
        {
            ForbesData.s_LadSelf_power.szName2 = ChaID.szCharName;
            ForbesData.s_LadSelf_power.byLevel4 = ChaID.sData.byLevel3;
        }
        {
            ForbesData.s_LadSelf_arena.szName2 = ChaID.szCharName;
            ForbesData.s_LadSelf_arena.byLevel4 = ChaID.sData.byLevel3;
        }
    }

    // 被动CMD

    public static void AckGetLadRst(Byte[] data)
    {
        // Parsing starts at offset 1, past the packet's first byte. The entry array is read from
        // the same offset base further down.
        stc_char_getlad_rst_t rqst = xd_pack.ByteToStruct<stc_char_getlad_rst_t>(data, 1);
        // Only a result of zero is handled. Any other result goes straight to clearing the
        // callback and logging.
        if (rqst.byRst2 == 0)
        {
            // The header size locates the entry array, which starts at structsz + 1.
            int structsz = xd_gameware.getsize<stc_char_getlad_rst_t>();
            if (rqst.byType3 == ForbesData.k_type_power)
            {
                ForbesData.LadsMap_maxpage_power = rqst.nMaxPageNum6;
            }
            else if (rqst.byType3 == ForbesData.k_type_gamelvl)
            {
                ForbesData.LadsMap_maxpage_gamelvl = rqst.nMaxPageNum6;
            }
            else if (rqst.byType3 == ForbesData.k_type_pvp)
            {
                ForbesData.LadsMap_maxpage_pvp = rqst.nMaxPageNum6;
            }
            else if (rqst.byType3 == ForbesData.k_type_arena)
            {
                ForbesData.LadsMap_maxpage_arena = rqst.nMaxPageNum6;
            }

            // With zero entries, the page count is still updated, but the self card, the map and
            // the callback are all skipped.
            if (rqst.byNum7 > 0)
            {
                Dictionary<int, STLadSCard>[] tabMaps = {
                                                    null,
                                                    ForbesData.s_LadsMap_power,
                                                    ForbesData.s_LadsMap_gamelvl,
                                                    ForbesData.s_LadsMap_pvp,
                                                    ForbesData.s_LadsMap_arena,
                                                };
                STLadSCard[] ladSelfs = {
                                    null,
                                    ForbesData.s_LadSelf_power,
                                    ForbesData.s_LadSelf_gamelvl,
                                    ForbesData.s_LadSelf_pvp,
                                    ForbesData.s_LadSelf_arena,
                                };
                // byType3 must be 1 to 4. Type 0 selects the null slots, and values above 4 throw.
                Dictionary<int, STLadSCard> ladsMap = tabMaps[rqst.byType3];
                STLadSCard ladSelf = ladSelfs[rqst.byType3];
                              
                // The self card mixes sources: rank and value come from the reply header, while
                // name and level come from the local character.
                ladSelf.szName2 = ChaID.szCharName;
                ladSelf.byLad1 = rqst.nLad4;
                ladSelf.byLevel4 = ChaID.sData.byLevel3;
                ladSelf.nVal5 = (uint)rqst.nVal5;
                ladSelf.byPageType = rqst.byType3;

                {
                    int num = rqst.byNum7;
                    Lad[] pkts = xd_pack.ByteToStructArray<Lad>(data, structsz + 1, rqst.byNum7);

                    for (int ix = 0; ix < num; ix++)
                    {
                        STLadSCard card = new STLadSCard();

                        card.byLad1 = pkts[ix].byLad1;
                        card.szName2 = xd_gameware.BytesToStr(pkts[ix].szName3);
                        card.byLevel4 = pkts[ix].byLevel4;
                        card.nVal5 = pkts[ix].nVal5;
                        card.byPageType = rqst.byType3;
                        {
                            int icard = pkts[ix].byLad1;

                            // Indexing by rank keeps one card per rank, so a refreshed page
                            // overwrites the same ranks rather than duplicating them.
                            if (ladsMap.ContainsKey(icard))
                            {
                                ladsMap[icard] = card;
                            }
                            else
                            {
                                ladsMap.Add(icard, card);
                            }
                        }
                    }

                    // Fires only after the map has been filled, so a listener can read the new
                    // entries straight away.
                    if (ForbesData.onAckGetLadRst != null)
                    {
                        ForbesData.onAckGetLadRst(rqst.byType3);
                    }
                }
            }
        }

        // Cleared after every reply, including failed or empty ones.
        ForbesData.onAckGetLadRst = null;
        
        M3Debuger.Log("stc_char_getlad_rst_t:{0},{1}",
            GCBetter.X_SByteToString(rqst.byRst2),
            GCBetter.X_ByteToString(rqst.byNum7));
    }
}
