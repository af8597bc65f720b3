/*
 * Keeps the client's chat state and the messages that fill it. There are three lists of pooled
 * ChatSCard entries: all chat, whispers and team. A fourth list caches translation records.
 * Requests build a fixed struct and append any body bytes. Each ack skips its first byte, reads a
 * result struct, then walks Chat records that each carry bySize5 body bytes after them. Entries
 * come from free lists through GetChat and GetTranslate and go back through RecycleChat and
 * RecycleTranslate when a list passes its cap. The static callbacks are cleared at the end of each
 * ack, so a caller must set one again before each request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChatData : MonoBehaviour
{
    /// <summary>
    /// Invoked with no arguments after a successful character description ack has filled
    /// ChaChatSCard.
    /// </summary>
    public delegate void F_AckGetChaChatRst();

    public delegate void F_AckSendChatRst();

    #region cache/fix rst list var
    /// <summary>
    /// One ChatSCard instance can sit in this list and in the whisper or team list at once.
    /// Recycling therefore checks references before an entry is reused.
    /// </summary>
    public static List<ChatSCard> s_ChatList = new List<ChatSCard>(20);

    //密语 
    public static List<ChatSCard> s_ChatWhisper = new List<ChatSCard>(20);

    //队伍 
    public static List<ChatSCard> s_ChatTeam = new List<ChatSCard>(20);

    /// <summary>
    /// Translation records keyed by the source text in sFrom. New records are inserted at index 0,
    /// and ShrinkTrans keeps the count under 100.
    /// </summary>
    public static List<ChatSTrans> s_ChatSTrans = new List<ChatSTrans>(10);

    /// <summary>
    /// Free list of reset chat cards. GetChat takes from its end.
    /// </summary>
    private static List<ChatSCard> cachedChatSCard = new List<ChatSCard>(20);

    /// <summary>
    /// Free list of reset translation records, filled by RecycleTranslate and drained by
    /// GetTranslate.
    /// </summary>
    private static List<ChatSTrans> cachedChatSTrans = new List<ChatSTrans>(20);

    private class HighToLowChatSTransComparer : IComparer<ChatSTrans>
    {
        /// <summary>
        /// Sorts by hit in descending order. For example, hits 5, 9, 7 become 9, 7, 5, so
        /// RecycleTranslate, which removes from the tail, drops the smallest hit values. AddTrans
        /// sets hit to the current time.
        /// </summary>
        public int Compare(ChatSTrans x, ChatSTrans y)
        {
            var a = x;
            var b = y;
            return b.hit - a.hit;
        }
    }
    #endregion

    public static F_AckGetChaChatRst onAckGetChaChatRst;
    public static F_AckSendChatRst onAckSendChatRst;

    /// <summary>
    /// Pops from the end of the free list so the removal shifts no elements, and allocates only
    /// when the list is empty. The caller must set every field, as AddTrans does.
    /// </summary>
    public static ChatSTrans GetTranslate()
    {
        ChatSTrans retObj;
        var count = cachedChatSTrans.Count;
        if (count > 0)
        {
            var lastIndex = count - 1;
            retObj = cachedChatSTrans[lastIndex];
            cachedChatSTrans.RemoveAt(lastIndex);
            return retObj;
        }
        retObj = new ChatSTrans();
        return retObj;
    }

    /// <summary>
    /// Pops a card that SetDefault has already reset, or allocates a new one when the free list is
    /// empty.
    /// </summary>
    public static ChatSCard GetChat()
    {
        ChatSCard retObj;
        var count = cachedChatSCard.Count;
        if (count > 0)
        {
            var lastIndex = count - 1;
            retObj = cachedChatSCard[lastIndex];
            cachedChatSCard.RemoveAt(lastIndex);
            return retObj;
        }
        retObj = new ChatSCard();
        return retObj;
    }

    /// <summary>
    /// Updates only the first record whose sFrom compares equal to s1. The chat, game and boss
    /// views are refreshed only when a record matched; with no match the result is dropped.
    /// </summary>
    public static void SaveTrans(string s1, string rst)
    {
        var b = false;
        foreach (var item in s_ChatSTrans)
        {
            if (string.Compare(s1, item.sFrom) == 0)
            {
                b = true;
                item.status = (int)TranslateStatus.TranslatedSucceed;
                item.sTo = rst;
                break;
            }
        }
        if (b)
        {
            M3UIChat.StatsUpdateChatTrans();
            M3UIGame.ToSetGameChatLast();
            M3BossChannel.ToSetBossChatLast();
        }
    }

    /// <summary>
    /// Adds a pending record stamped with the current time. It does not check for an existing
    /// record with the same text, and it does not limit the list size.
    /// </summary>
    public static void AddTrans(string s1)
    {
        var st = GetTranslate();
        st.sFrom = s1;
        st.sTo = string.Empty;
        st.hit = xd_gameware.GetCurTime();
        st.status = (int)TranslateStatus.ToBeTranslated;
        s_ChatSTrans.Insert(0, st);
    }

    public static void ShrinkTrans()
    {
        // Below 100 entries nothing happens. At 100 or more the list is sorted, and
        // RecycleTranslate trims it to 99, so 100 entries lose 1.
        if (s_ChatSTrans.Count < 100) { return; }
        s_ChatSTrans.Sort(new HighToLowChatSTransComparer());
        RecycleTranslate();
    }

    private static void RecycleTranslate()
    {
        var num = s_ChatSTrans.Count;
        // RecycleTranslate is called only once the count is at least 100, so remove is at least 1.
        // num is captured before the loop, so num - i - 1 is always the current last index. For
        // example, with 102 entries the loop removes indices 101, 100 and 99.
        var remove = num - 99;
        for (var i = 0; i < remove; ++i)
        {
            var st = s_ChatSTrans[num - i - 1];
            st.hit = 0;
            st.status = 0;
            st.sFrom = string.Empty;
            st.sTo = string.Empty;
            cachedChatSTrans.Add(st);
            s_ChatSTrans.RemoveAt(num - i - 1);
        }
    }

    /// <summary>
    /// The name is encoded into a zeroed 32-byte field, so longer names are cut to 32 bytes and
    /// shorter ones are zero-padded. AckGetChaDescRst reads the reply.
    /// </summary>
    public static void ReqGetChaInChat(string szCharName)
    {
        var cs = new cts_map_chardesc_t();
        cs.byCmd1 = (int)ProtoIndexes.CTS_MAP_CHARDESC;
        var bytes = xd_gameware.SafeStrToBytes(szCharName);
        var minL = Mathf.Min(32, bytes.Length);
        cs.szCharName3 = new byte[32];
        Array.Copy(bytes, 0, cs.szCharName3, 0, minL);
        M3UIWaiting.AddWaitingCmd((int)ProtoIndexes.CTS_MAP_CHARDESC);
        net.Send(cs);
    }

    //请求角色信息返回
    public static void AckGetChaDescRst(byte[] data)
    {
        // Byte 0 is skipped, and the result struct is read from offset 1.
        var rst = xd_pack.ByteToStruct<stc_map_chardesc_rst_t>(data, 1);
        if (rst.byRst2 == (int)RequestAckResults.Success)
        {
            var curPos = xd_gameware.getsize<stc_map_chardesc_rst_t>();
            // The CharDesc follows the result struct, so it starts at the struct size plus the
            // skipped first byte.
            var charDesc = xd_pack.ByteToStruct<CharDesc>(data, curPos + 1);
            ChaChatSCard.szCharName2 = xd_gameware.BytesToStr(charDesc.szCharName2);
            ChaChatSCard.byIcon3 = charDesc.byIcon3;
            ChaChatSCard.byLevel4 = charDesc.byLevel4;
            ChaChatSCard.byRank5 = charDesc.byRank5;
            ChaChatSCard.nPower6 = charDesc.nPower6;
            ChaChatSCard.byIconColor = charDesc.byIconColor11;
            ChaChatSCard.byIconShape = charDesc.byIconShape12;
            ChaChatSCard.byIconPat = charDesc.byIconPat13;
            ChaChatSCard.szHordeName8 = xd_gameware.BytesToStr(charDesc.szHordeName8);
            ChaChatSCard.szHordeNick = xd_gameware.BytesToStr(charDesc.szHordeNick10);
            if (onAckGetChaChatRst != null)
            {
                onAckGetChaChatRst();
            }
        }
        else
        {
            // On failure a localized "whisper_not_exist" tip is shown, and the callback is not
            // invoked.
            var tip = mb.GetLangByTag("whisper_not_exist");
            M3UIAck.GO_ack(tip, null);
        }
        // Cleared on both paths, so the callback fires at most once for each request.
        onAckGetChaChatRst = null;
        M3Debuger.Log("stc_map_chardesc_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
    }

    //聊天
    public static void ReqGetChat()
    {
        // A fetch request carries no name and no body, so bySize5 is 0 and nothing is appended
        // after the struct.
        var cs = new cts_map_chat_t();
        cs.byCmd1 = (int)ProtoIndexes.CTS_MAP_CHAT;
        cs.byType2 = (int)CHAT_TYPE.CHAT_TYPE_GET;
        cs.szName4 = new byte[0];
        cs.bySize5 = 0;
        M3UIWaiting.AddWaitingCmd((int)ProtoIndexes.CTS_MAP_CHAT);
        net.Send(cs);
    }

    public static void ReqSendChat(int channel, string szSubstance)
    {
        var cs = new cts_map_chat_t();
        cs.byCmd1 = (int)ProtoIndexes.CTS_MAP_CHAT;
        cs.byType2 = (byte)channel;
        cs.szName4 = new byte[0];
        // The struct is serialized first, and up to 255 body bytes are appended after it. The size
        // header is a byte.
        var content = xd_gameware.SafeStrToBytes(szSubstance);
        var length = Mathf.Min(255, content.Length);
        // The size field is a byte, so a body over 255 bytes is cut to 255 bytes to match the
        // size written in the header.
        cs.bySize5 = (byte)length;
        var pMsg = xd_pack.StructToByte(cs);
        var sendData = new byte[pMsg.Length + length];
        Array.Copy(pMsg, 0, sendData, 0, pMsg.Length);
        Array.Copy(content, 0, sendData, pMsg.Length, length);
        M3UIWaiting.AddWaitingCmd((int)ProtoIndexes.CTS_MAP_CHAT);
        net.Send(ref sendData);
    }

    public static void ReqWhisperChat(string szName, string szSubstance)
    {
        cts_map_chat_t cs = new cts_map_chat_t();
        cs.byCmd1 = (int)ProtoIndexes.CTS_MAP_CHAT;
        cs.byType2 = (int)CHAT_TYPE.CHAT_TYPE_WHISPER;
        // The target name is handled like ReqGetChaInChat's name: cut or zero-padded to 32 bytes.
        // The body is built as in ReqSendChat.
        var nameBytes = xd_gameware.SafeStrToBytes(szName);
        var nameLen = Mathf.Min(32, nameBytes.Length);
        cs.szName4 = new byte[32];
        Array.Copy(nameBytes, 0, cs.szName4, 0, nameLen);
        var content = xd_gameware.SafeStrToBytes(szSubstance);
        var length = Mathf.Min(255, content.Length);
        cs.bySize5 = (byte)length;
        var pMsg = xd_pack.StructToByte(cs);
        var sendData = new byte[pMsg.Length + length];
        Array.Copy(pMsg, 0, sendData, 0, pMsg.Length);
        Array.Copy(content, 0, sendData, pMsg.Length, length);
        M3UIWaiting.AddWaitingCmd((int)ProtoIndexes.CTS_MAP_CHAT);
        net.Send(ref sendData);
    }

    /// <summary>
    /// Reads one Chat record only for its time and channel. It stores a local notice with the
    /// localized "whisper_not_online" text, an empty name and To = 3, which ChatList shows with the
    /// system icon. A buffer too short for one record adds nothing.
    /// </summary>
    private static void AckChatData_not_online(byte[] data, int n_offset)
    {
        if (n_offset + xd_gameware.getsize<Chat>() > data.Length)
        {
            return;
        }
        var itb = xd_pack.ByteToStruct<Chat>(data, n_offset);
        var sdata = GetChat();
        sdata.nTime2 = itb.nTime2;
        sdata.szName3 = string.Empty;
        sdata.qwChannel1 = itb.qwChannel1;
        sdata.To = 3;

        var tip = mb.GetLangByTag("whisper_not_online");
        sdata.szSubstance = tip;
        // The notice goes only into the whisper list, never into s_ChatList, so RecycleChat never
        // returns it to the free list.
        s_ChatWhisper.Add(sdata);
        s_ChatWhisper.Sort();

        var max = M3CC_CHAT_LIST.CHAT_LIST_NUM;
        var remove = Mathf.Max(0, s_ChatWhisper.Count - max);
        s_ChatWhisper.RemoveRange(0, remove);
    }

    /// <summary>
    /// Parses up to num records starting at n_offset, each a Chat struct followed by its body. Each
    /// entry is added to both the whisper list and s_ChatList. To comes from the caller: 1 for
    /// not-in-team or not-online acks, 2 for over-limit acks.
    /// </summary>
    private static void AckChatData_whisper(byte[] data, int To, int n_offset, int num, bool canBeTrans)
    {
        var curPos = xd_gameware.getsize<Chat>();
        for (int i = 0; i < num; i++)
        {
            if (n_offset + curPos > data.Length)
            {
                break;
            }
            var itb = xd_pack.ByteToStruct<Chat>(data, n_offset);
            // Stops before reading a body that would run past the buffer. For example, a length of
            // 100, an offset of 40 and a header size of 20 leave 40 bytes, so a bySize5 of 50
            // breaks the loop.
            if (itb.bySize5 > data.Length - n_offset - curPos)
            {
                break;
            }
            var sdata = GetChat();
            sdata.nTime2 = itb.nTime2;
            sdata.szName3 = xd_gameware.BytesToStr(itb.szName4);
            sdata.qwChannel1 = itb.qwChannel1;
            sdata.To = To;
            n_offset += curPos;

            var substance = new byte[itb.bySize5];
            Array.Copy(data, n_offset, substance, 0, itb.bySize5);
            sdata.szSubstance = xd_gameware.BytesToStr(substance);
            // Both callers pass false. When true, the Trans result is discarded and only the call
            // itself is made.
            if (canBeTrans)
            {
                int st;
                TranslateManager.Trans(sdata.szSubstance, out st);
            }
            n_offset += itb.bySize5;
            s_ChatWhisper.Add(sdata);
            s_ChatList.Add(sdata);
        }
        s_ChatWhisper.Sort();
        s_ChatList.Sort();

        // Whisper entries trimmed here are not recycled. The same instances are recycled later,
        // when RecycleChat drops them from s_ChatList and no other list holds them.
        var max = M3CC_CHAT_LIST.CHAT_LIST_NUM;
        var remove = Mathf.Max(0, s_ChatWhisper.Count - max);
        s_ChatWhisper.RemoveRange(0, remove);
        RecycleChat();
    }

    /// <summary>
    /// Drops the oldest entries from the front of s_ChatList and returns them, reset, to the free
    /// list unless the whisper or team list still holds them. The whisper and team lists are
    /// trimmed without recycling.
    /// </summary>
    private static void RecycleChat()
    {
        var max = M3CC_CHAT_LIST.CHAT_LIST_NUM;
        var remove = Mathf.Max(0, s_ChatList.Count - max);
        for (var i = 0; i < remove; ++i)
        {
            var sData = s_ChatList[0];
            s_ChatList.RemoveAt(0);
            // Each removed entry costs a linear reference scan of both lists.
            if (s_ChatWhisper.Exists(c => ReferenceEquals(c, sData)) || s_ChatTeam.Exists(c => ReferenceEquals(c, sData)))
            {
                continue;
            }
            // Reset before pooling, so GetChat never hands out stale text.
            sData.SetDefault();
            cachedChatSCard.Add(sData);
        }
    }

    /// <summary>
    /// True only when GetCmndef(116, 0f), cast to int, equals 1.
    /// </summary>
    public static bool CheckAutoTrans()
    {
        var val = (int)xd_gameware.GetCmndef(116, 0f);
        var b0 = (val == 1);
        var b1 = true;
        return b1 && b0;
    }

    public static void AckChatDataRst(byte[] data)
    {
        var rst = xd_pack.ByteToStruct<stc_map_chat_t>(data, 1);
        if (rst.byRst2 == (int)RequestAckResults.Success)
        {
            var autoTrans = false;
            var curPos = xd_gameware.getsize<stc_map_chat_t>();
            var num = rst.wNum3;
            if (num > 0)
            {
                // Records start right after the result struct plus the skipped first byte.
                var n_offset = curPos + 1;
                var singleSize = xd_gameware.getsize<Chat>();

                for (var i = 0; i < num; i++)
                {
                    if (n_offset + singleSize > data.Length)
                    {
                        break;
                    }
                    var itb = xd_pack.ByteToStruct<Chat>(data, n_offset);
                    if (itb.bySize5 > data.Length - n_offset - singleSize)
                    {
                        break;
                    }
                    var sdata = GetChat();
                    sdata.nTime2 = itb.nTime2;
                    sdata.szName3 = xd_gameware.BytesToStr(itb.szName4);
                    sdata.qwChannel1 = itb.qwChannel1;
                    n_offset += singleSize;
                    var chat_data = new byte[itb.bySize5];
                    Array.Copy(data, n_offset, chat_data, 0, itb.bySize5);
                    var contents = xd_gameware.BytesToStr(chat_data);
                    sdata.szSubstance = contents;

                    // A shared message has the form "share:" + payload + '*' + text. For
                    // "share:abc*hello", '*' is at index 9, so szShare4 becomes "abc" and the
                    // substance becomes "hello". With no '*' the index is -1, and with "share:*x"
                    // the payload is empty; both keep the full text and set szShare4 to null.
                    if (contents.StartsWith("share:"))
                    {
                        var i_highspliter = sdata.szSubstance.IndexOfAny(new char[] { '*' });
                        var sz_highlist = i_highspliter < 6 ? null :
                            sdata.szSubstance.Substring(6, i_highspliter - 6);
                        if (!string.IsNullOrEmpty(sz_highlist))
                        {
                            sdata.szShare4 = sz_highlist;
                            sdata.szSubstance = contents.Substring(i_highspliter + 1);
                        }
                        else
                        {
                            sdata.szShare4 = null;
                        }
                    }
                    else
                    {                 
                        if (autoTrans)
                        {
                            int st;
                            string sTo = TranslateManager.Trans(contents, out st);
                        }
                    }


                    n_offset += itb.bySize5;
                    s_ChatList.Add(sdata);

                    // Records with a positive channel also go into the team list as the same
                    // instance.
                    if (itb.qwChannel1 > 0)
                    {
                        s_ChatTeam.Add(sdata);
                    }
                }
                s_ChatTeam.Sort();

                s_ChatList.Sort();

                var max = M3CC_CHAT_LIST.CHAT_LIST_NUM;
                var remove = Mathf.Max(0, s_ChatTeam.Count - max);
                // The team list is trimmed without recycling, then RecycleChat trims s_ChatList
                // and pools entries no longer held elsewhere.
                s_ChatTeam.RemoveRange(0, remove);
                RecycleChat();
            }
            // A pending callback takes the place of the chat news refresh. The game and boss last
            // lines refresh either way.
            if (onAckSendChatRst != null)
            {
                onAckSendChatRst();
            }
            else
            {
                M3UIChat.StatsUpdateChatNews();
            }
            M3UIGame.ToSetGameChatLast();
            M3BossChannel.ToSetBossChatLast();
        }
        else if (rst.byRst2 == (int)RequestAckResults.NotInTeam || rst.byRst2 == (int)RequestAckResults.NotOnline)
        {
            var num = rst.wNum3;
            var curPos = xd_gameware.getsize<stc_map_chat_t>();
            var n_offset = curPos + 1;
            // For NotOnline, the notice and the whisper parse both start at the same n_offset, so
            // the first record is read by both.
            if (rst.byRst2 == (int)RequestAckResults.NotOnline)
            {
                AckChatData_not_online(data, n_offset);
            }
            if (num > 0)
            {
                AckChatData_whisper(data,
                    1, n_offset, rst.wNum3, false);
                if (onAckSendChatRst != null)
                {
                    onAckSendChatRst();
                }
                else
                {

                    M3UIChat.StatsUpdateChatNews();
                }
                M3UIGame.ToSetGameChatLast();
                M3BossChannel.ToSetBossChatLast();
            }
        }
        else if (rst.byRst2 == (int)RequestAckResults.Over_Limit)
        {
            var num = rst.wNum3;
            if (num > 0)
            {
                var curPos = xd_gameware.getsize<stc_map_chat_t>();
                var n_offset = curPos + 1;
                AckChatData_whisper(data,
                    2, n_offset, rst.wNum3, false);
                if (onAckSendChatRst != null)
                {
                    onAckSendChatRst();
                }
                else
                {

                    M3UIChat.StatsUpdateChatNews();
                }
                M3UIGame.ToSetGameChatLast();
                M3BossChannel.ToSetBossChatLast();
            }
        }
        else if (rst.byRst2 == (int)RequestAckResults.NotEnough_items)
        {
            // This result shows only the localized mute tip. No records are parsed.
            string tip = mb.GetLangByTag("muteTime");//禁言
            M3UIAck.GO_ack(tip, null);
        }
        // Cleared whatever the result, so a callback never carries over to a later ack.
        onAckSendChatRst = null;
        M3Debuger.Log("stc_map_chat_t:{0},{1}", GCBetter.X_SByteToString(rst.byRst2), GCBetter.X_UShortToString(rst.wNum3));
    }
}
