/*
 * Keeps the client's mail state and exchanges mail commands with the server. Each Req method packs
 * a command struct, with trailing variable-length bytes for GM and player mail, registers the
 * command with M3UIWaiting and sends it; the matching Ack method reads the reply struct from byte
 * 1 onward. List replies add header-only cards to s_MailMap and update the per-type totals.
 * Mail-data replies either replace the map with a page of full cards or load one card's body,
 * using s_MailShare when the ID is not in the map. Ack methods that own a callback invoke it only
 * on success and clear it afterwards, and the Unpack and loot helpers then display loaded cards or
 * subtract reported losses from local player data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailData : MonoBehaviour 
{
	
	/// <summary>
	/// Page type for arena combat reports; its list replies update the ArenaMail counters and
	/// refresh the arena frame instead of the mail frame.
	/// </summary>
	public const int k_type_combat_arena	= 5;		// 战斗报表
	public const int k_type_combat = 99;		// 战斗报表
	public const int k_type_txt = 10;		// 普通邮件
	/// <summary>
	/// Page type for sent mail; only a total count is kept for it, no unread count. The value 11
	/// also sizes the deduction table in SafeDeduct_onLoot (slots 0 to 10).
	/// </summary>
	public const int k_type_txt_send = 11;	// 发送邮件
    public const int k_send_txt_horde = 1;  //发送邮件类型:军团
    public const int k_send_txt_0 = 0;      //发送邮件类型:玩家

    public const int k_num_per_page = 10;    // 每页个数，行数
    public const int k_num_max_got_mail = 100;
    public const int k_num_max_arena_mail = 10;

    /// <summary>
    /// Cards keyed by mail ID. List replies add header-only cards without clearing it; paged data
    /// replies clear it and refill it with fully loaded cards.
    /// </summary>
    public static Dictionary<ulong, MailSCard> s_MailMap = null;
    /// <summary>
    /// Holds one fully loaded card whose ID was not in s_MailMap; AckGetMailDataRst sets it to null
    /// first, so after a reply it is non-null only in that case.
    /// </summary>
    public static MailSCard s_MailShare = null;

    /// <summary>
    /// Totals and unread counts are overwritten by each list reply for the matching page type;
    /// IsReachTail compares indices against the totals.
    /// </summary>
    public static int SysMail_Count_UnReaded = 0;
    public static int TeMail_Count_UnReaded = 0;
    public static int SysMail_Count = 0;
    public static int TeMail_Count = 0;
    public static int SendMail_Count = 0;
    public static int ArenaMail_Count_UnReaded = 0;
    public static int ArenaMail_Count = 0;

    /// <summary>
    /// One-shot callbacks: each Ack clears its own after handling the reply, whatever the result,
    /// so it has to be set again before every request.
    /// </summary>
    public static F_AckGetMailDataRst onAckGetMailDataRst = null;
    public delegate void F_AckGetMailDataRst(ulong qwMailID);

    public static F_AckOpMailRst onAckOpMailRst = null;
    public delegate void F_AckOpMailRst();

    public static F_AckSendMailRst onAckSendMailRst = null;
    public delegate void F_AckSendMailRst(ulong qwMailID);

    public static F_AckGetMailListRst onAckGetMailListRst = null;
    public delegate void F_AckGetMailListRst();

    /// <summary>
    /// Listener list run by UnpackMail_combat_sim before the combat frame is built; SetOnCombatRst
    /// replaces the listeners, AddOnCombatRst appends one.
    /// </summary>
    public static List<EventDelegate> onAckCombatRst = new List<EventDelegate>();

    static MailData()
    {
        s_MailMap = new Dictionary<ulong, MailSCard>(k_num_per_page);
        s_MailShare = new MailSCard();
    }

    public static void SetOnCombatRst(EventDelegate.Callback del, bool oneShot)
    {
        EventDelegate.Set(onAckCombatRst, del, oneShot);
    }

    public static void AddOnCombatRst(EventDelegate.Callback del, bool oneShot)
    {
        EventDelegate.Add(onAckCombatRst, del, oneShot);
    }

    // 请求发送给GM的邮件
    public static void ReqSendToGM(string szMail)
    {
		// The packet is the fixed struct followed directly by the raw mail bytes; wSize2 gives the
		// receiver the number of trailing bytes.
		cts_char_sendtogm_t req;
		req.byCmd1 = (byte)cmd_char.cts_char_sendtogm_cmd;
		
        byte[] szMailB = xd_gameware.SafeStrToBytes(szMail);
		int nMailLen = szMailB.Length;
		req.wSize2 = (ushort)nMailLen; 
		byte[] sendbuff = xd_pack.StructToByte(req);
		
		byte[] netsendbuff = new byte[sendbuff.Length + nMailLen];
		int offset = 0;
		System.Array.Copy(sendbuff, 0, netsendbuff, 0, sendbuff.Length);
		offset += sendbuff.Length;
		System.Array.Copy(szMailB, 0, netsendbuff, offset, nMailLen);
		// Marks the command as awaiting its reply, then sends the combined buffer; every Req
		// method in this class follows the same order.
		M3UIWaiting.AddWaitingCmd(req.byCmd1);
		net.Send(ref netsendbuff);
    }

    public static void AckSendToGMRst(byte[] data)
    {
		stc_char_sendtogm_rst_t rst = xd_pack.ByteToStruct<stc_char_sendtogm_rst_t>(data, 1);
		
		// Only result 0 shows the success text and closes the GM mail frame; any other result is
		// only logged.
		if(rst.byRst2 == 0)
		{ 
			string szDefaultLan = mb.GetLangByTag("email_sendtogm_sucess"); 
			M3UIAck.GO_ack(szDefaultLan);
			M3UI2DParent.DismissFrame<M3GMMail>(); 
		}
		M3Debuger.Log("stc_char_sendtogm_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
    }

    /// <summary>
    /// Sums unread system and combat mail only; the arena unread count is kept apart and is not
    /// part of this total, so the mail badge ignores it.
    /// </summary>
    public static int UnReaded_num() 
    {
        return SysMail_Count_UnReaded + TeMail_Count_UnReaded; 
    }

    /// <summary>
    /// Tells whether index item is the last entry, or past it, for the page type. With TeMail_Count
    /// 10, item 9 gives 9 &lt;= 9 and returns true, while item 8 returns false. Combat pages use
    /// TeMail_Count and text pages use SysMail_Count. An unknown page type returns true.
    /// </summary>
    public static bool IsReachTail(int byPageType, int item)
    {
        if (byPageType == k_type_combat)
        {
            return TeMail_Count - 1 <= item;	
        }
        else if (byPageType == (int)MailData.k_type_txt)
        {
            return SysMail_Count - 1 <= item;
        }
        else if (byPageType == (int)MailData.k_type_combat_arena)
        {
            return ArenaMail_Count - 1 <= item;
        }
        else if (byPageType == MailData.k_type_txt_send)
        {
            return SendMail_Count - 1 <= item;
        }
        return true;
    }


    /// <summary>
    /// Packet layout: the fixed struct, then the theme bytes, then the body bytes, with their
    /// lengths in byTitleSize4 and byWordSize5.
    /// </summary>
    public static void ReqSendMail(int byMode, string sTo, string szTheme, string szMail)
    {
		cts_char_addmail_t req = new cts_char_addmail_t();
		req.byCmd1 = (byte)cmd_char.cts_char_addmail_cmd;
        req.byMode6 = (byte)byMode;
		// The receiver name goes in a fixed 32-byte field. Longer names are cut to 32 bytes, and
		// shorter ones leave the rest at zero, so a 10-byte name fills 0..9 and leaves 10..31 as
		// 0.
		int maxtrg = 32;
		req.szName3 = new byte[maxtrg];
		byte[] szSendToB = xd_gameware.SafeStrToBytes(sTo);
		maxtrg = Mathf.Min(szSendToB.Length, maxtrg);
		System.Array.Copy(szSendToB, 0, req.szName3, 0, maxtrg);

        byte[] szThemeB = xd_gameware.SafeStrToBytes(szTheme);
        byte[] szMailB = xd_gameware.SafeStrToBytes(szMail);
        int nMailLen = szMailB.Length;
        // Both size fields are single bytes and receive the byte lengths of the encoded strings,
        // not their character counts.
        req.byWordSize5 = (byte)nMailLen;
        int nThemeLen = szThemeB.Length;
        req.byTitleSize4 = (byte)nThemeLen;

		byte[] sendbuff = xd_pack.StructToByte(req);

        // For example, a 40-byte header, a 6-byte theme and a 20-byte body give a 66-byte buffer,
        // with the theme at 40 and the body at 46.
        byte[] netsendbuff = new byte[sendbuff.Length + nThemeLen + nMailLen];
		int offset = 0;
		System.Array.Copy(sendbuff, 0, netsendbuff, 0, sendbuff.Length);
		offset += sendbuff.Length;
        System.Array.Copy(szThemeB, 0, netsendbuff, offset, nThemeLen);
        offset += nThemeLen;
		System.Array.Copy(szMailB, 0, netsendbuff, offset, nMailLen);
		M3UIWaiting.AddWaitingCmd(req.byCmd1);
		net.Send(ref netsendbuff);

    }

    public static void AckSendMailRst(byte[] data)
    {
        stc_char_addmail_rst_t rst = xd_pack.ByteToStruct<stc_char_addmail_rst_t>(data, 1);

        // Result 0 is success, and the callback gets the new mail ID. Codes -2, -3, -4 and -5 each
        // show their own localized message, and any other value shows the generic error text.
        if (rst.byRst2 == 0)
        {
            if (onAckSendMailRst != null)
            {
                onAckSendMailRst(rst.qwMailID3);
            }
            
            string szDefaultLan = mb.GetLangByTag("email_send_sucess");
            M3UIAck.GO_ack(szDefaultLan);

        }
        else if (rst.byRst2 == -2)
        {
            string szDefaultLan = mb.GetLangByTag("email_receiver_null");
            M3UIAck.GO_ack(szDefaultLan);
        }
		else if (rst.byRst2 == -3)
        {
            string szDefaultLan = mb.GetLangByTag("email_cant_send_self");
            M3UIAck.GO_ack(szDefaultLan);
        }
        else if (rst.byRst2 == -4)
        {
            string szDefaultLan = mb.GetLangByTag("you have no alliance");
            M3UIAck.GO_ack(szDefaultLan);
        }
        else if (rst.byRst2 == -5)
        {
            string szDefaultLan = mb.GetLangByTag("you are not master");
            M3UIAck.GO_ack(szDefaultLan);
        }
        else
        {
            string szDefaultLan = mb.GetLangByTag("unknown_error");
            M3UIAck.GO_ack(szDefaultLan);
        }
        // Cleared on every result, so a failed send drops the callback too.
        onAckSendMailRst = null;
        M3Debuger.Log("stc_char_addmail_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
    }


    public static void ReqGetMailList(int byType, int byPageIdx, int byPageNum) 
    {
		cts_char_getmaillist_t ope;
		ope.byCmd1 = (byte)cmd_char.cts_char_getmaillist_cmd;
		ope.byType2 = (byte)byType;
		ope.byPageNum3 = (byte)byPageNum;
		ope.byPageIdx4 = (byte)byPageIdx;
		M3UIWaiting.AddWaitingCmd(ope.byCmd1);
        net.Send(ope);
	}

    public static void AckGetMailListRst(byte[] data)
    {
		stc_char_getmaillist_rst_t rst = xd_pack.ByteToStruct<stc_char_getmaillist_rst_t>(data, 1);
		
		if (rst.byRst2 == 0) 
		{ 
			// oldMailMap refers to the same dictionary as s_MailMap, not a copy. The map is not
			// cleared here, so cards from earlier list pages stay, and IDs already present keep
			// their existing card object, including any loaded body.
			Dictionary<ulong, MailSCard> oldMailMap = s_MailMap;
			int offset = 0;
			// rcv list head	
			int lenHeadList = xd_gameware.getsize<stc_char_getmaillist_rst_t>();
			int lenMail = xd_gameware.getsize<MailList>();
			// Only the counters for the reply's page type change; send pages carry no unread
			// count.
			if (rst.byType5 == (int)MailData.k_type_combat)
			{
                TeMail_Count = rst.wTotalNum6;
                TeMail_Count_UnReaded = rst.wUnreadedNum7;
			}
			else if (rst.byType5 == (int)MailData.k_type_txt)
			{
                SysMail_Count = rst.wTotalNum6;
                SysMail_Count_UnReaded = rst.wUnreadedNum7;
			}
            else if (rst.byType5 == (int)MailData.k_type_txt_send)
            {
                SendMail_Count = rst.wTotalNum6;
            }
            else if (rst.byType5 == (int)MailData.k_type_combat_arena)
            {
                ArenaMail_Count = rst.wTotalNum6;
                ArenaMail_Count_UnReaded = rst.wUnreadedNum7;
            }



			// Records start after the leading byte and the header, and each is a fixed MailList
			// followed by wTitleSize8 title bytes. With a 20-byte header and 40-byte records, the
			// first record is at 21. If its title is 12 bytes, the title sits at 61 and the next
			// record starts at 73.
			offset = 1 + lenHeadList;
			for (int i=0; i<rst.byNum4; i++) 
			{
				MailList Maillist = xd_pack.ByteToStruct<MailList>(data, offset);
				// A repeated ID, whether from an earlier page or from earlier in this packet, only
				// skips past its record, so the Add below never sees a duplicate key.
				if (oldMailMap.ContainsKey(Maillist.qwMailID1))
				{
                    // 直接替换的方式别的地方很多引用到s_MailMap的对象，
                    // m_UImailList.reloaded()之后会出错，所以我们只替换保存的地址就行了
                    MailSCard mDt = oldMailMap[Maillist.qwMailID1];
                    s_MailMap[Maillist.qwMailID1] = mDt;


					// The skip must still add the title length, or every later record would be
					// read from the wrong offset.
					offset = offset + lenMail + Maillist.wTitleSize8;
					continue;
				}

                MailSCard newMail = new MailSCard();
                newMail.qwMailID1 = Maillist.qwMailID1;
                newMail.nTime2 = Maillist.nTime2;
                newMail.byType3 = Maillist.byType3;
                newMail.byReaded4 = Maillist.byReaded4;
                newMail.szName6 = xd_gameware.BytesToStr(Maillist.szName6);
                newMail.byRst7 = Maillist.byRst7;
                newMail.wTitleSize8 = Maillist.wTitleSize8;
                newMail.byGM9 = Maillist.byGM9;
                newMail.byGet10 = Maillist.byGet10;

                newMail.byLootSize14 = Maillist.byLootSize11;
                newMail.byPageType = rst.byType5;
                // List entries carry header fields only; byDataLoaded 0 marks that the body still
                // has to be fetched with ReqGetMailData.
                newMail.byDataLoaded = 0;
                offset = offset + lenMail;
                // A title that would run past the buffer is left empty, but offset still moves by
                // the declared size.
                if (Maillist.wTitleSize8 > 0 && HasBytes(data, offset, Maillist.wTitleSize8))
                {
                    byte[] szMailTitleB = new byte[Maillist.wTitleSize8];
                    Array.Copy(data, offset, szMailTitleB, 0, Maillist.wTitleSize8);
                    newMail.szMailTitle = xd_gameware.BytesToStr(szMailTitleB);
                }
                else
                {
                    newMail.szMailTitle = string.Empty;
                }
                offset += Maillist.wTitleSize8;

                s_MailMap.Add(newMail.qwMailID1, newMail);
			}

            if (onAckGetMailListRst != null)
            {
                onAckGetMailListRst();
            }

            // The mail badge depends on UnReaded_num, so it is refreshed only for combat and text
            // pages, whose unread counters make up that sum.
            if (rst.byType5 == (int)MailData.k_type_combat || rst.byType5 == (int)MailData.k_type_txt)
            {
                M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_mail, UnReaded_num() > 0);
                M3UIMail.ForceSetMailUpdate_now(rst.byType5);
            }
            else if (rst.byType5 == (int)MailData.k_type_txt_send)
            {
                M3UIMail.ForceSetMailUpdate_now(rst.byType5);
            }
            else if (rst.byType5 == (int)MailData.k_type_combat_arena)
            {
                M3ArenaWars.ForceUpdateZhanji_now(); 
            }
		} 
        // Cleared even when byRst2 is not 0, so a failed list request also drops the callback.
        onAckGetMailListRst = null;
        M3Debuger.Log("stc_char_getmail_rst_t:{0},{1},{2}", GCBetter.X_SByteToString(rst.byRst2), GCBetter.X_ByteToString(rst.byNum4),GCBetter.X_ByteToString(rst.byType5));
    }
	
	/// <summary>
	/// Operation codes in byOP3 are 1 to mark as read, 2 to delete one mail, 3 to delete all mail
	/// of a type (sent with mail ID 0) and 4 to claim the reward. AckOpMailRst handles the reply
	/// for all of them.
	/// </summary>
	public static void ReqDeleteMail(ulong qwMailID, int byType) 
	{
		cts_char_opmail_t ope;
		ope.qwMailID2 = qwMailID;
        ope.byCmd1 = (byte)cmd_char.cts_char_opmail_cmd;
		ope.byOP3 = 2; // 2删除，3全部删，4要求奖励
		ope.byType4 = (byte)byType;
		M3UIWaiting.AddWaitingCmd(ope.byCmd1);
        net.Send(ope);
	}
	
	public static void ReqDeleteMail_all(int byType) 
	{
		cts_char_opmail_t ope;
		ope.qwMailID2 = 0;
        ope.byCmd1 = (byte)cmd_char.cts_char_opmail_cmd;
		ope.byOP3 = 3; // 2删除，3全部删，4要求奖励
		ope.byType4 = (byte)byType; 
		M3UIWaiting.AddWaitingCmd(ope.byCmd1);
        net.Send(ope);
	}
	
	public static void ReqGetMail_award(ulong qwMailID, int byType) 
	{
		cts_char_opmail_t ope;
		ope.qwMailID2 = qwMailID;
        ope.byCmd1 = (byte)cmd_char.cts_char_opmail_cmd;
		ope.byOP3 = 4; // 2删除，3全部删，4要求奖励
		ope.byType4 = (byte)byType; 
		M3UIWaiting.AddWaitingCmd(ope.byCmd1);
        net.Send(ope);
	}

    public static void ReqSetMailReaded(ulong qwMailID, int byType)
    {
		cts_char_opmail_t ope;
		ope.qwMailID2 = qwMailID;
        ope.byCmd1 = (byte)cmd_char.cts_char_opmail_cmd;
		ope.byOP3 = 1;
		ope.byType4 = (byte)byType;
        M3UIWaiting.AddWaitingCmd(ope.byCmd1);
        net.Send(ope);
    }

    public static void AckOpMailRst(byte[] data)
    {
		stc_char_opmail_rst_t rst = xd_pack.ByteToStruct<stc_char_opmail_rst_t>(data, 1);
		
		// Success is 1 here, unlike the other replies in this class, which use 0.
		if(rst.byRst2 == 1) 
		{ 
			if (onAckOpMailRst != null)
			{
				onAckOpMailRst();
			}
		}
        onAckOpMailRst = null;
		M3Debuger.Log("stc_char_opmail_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
    }
	

    /// <summary>
    /// A reply with mail ID 0 is handled as a page of full mails, and a nonzero ID with one record
    /// loads just that mail.
    /// </summary>
    public static void ReqGetMailData(int byType, int byPageIdx, int byPageNum, ulong qwMailID) 
    {
		cts_char_getmail_t req;
		req.byCmd1 = (byte)cmd_char.cts_char_getmail_cmd;
		req.byPageIdx4 = (byte)byPageIdx;
		req.byPageNum3 = (byte)byPageNum;
		req.byType2 = (byte)byType;
		req.qwMailID5 = qwMailID;
		M3UIWaiting.AddWaitingCmd(req.byCmd1);
        net.Send(req);
	}
    static void AckGetMailDataRst_onPaging(byte[] data, int num, int byPageType)
    {
        // A page replaces the whole map, dropping header-only cards from list replies. Each ID
        // within a page must be distinct, because Dictionary.Add throws on a repeated key.
        s_MailMap.Clear();
        int offset = 0;
        int lenHead = xd_gameware.getsize<stc_char_getmail_rst_t>();
        // Paged records are stepped by the Mail struct size, while single-mail replies use the
        // larger of that size and the configured head size.
        int lenMail = xd_gameware.getsize<Mail>();

        offset = 1 + lenHead;
        for (int i = 0; i < num; i++)
        {
            MailSCard newMail = new MailSCard();
            // copyToMail moves offset past the whole record, the head plus all its variable
            // blocks, so the next iteration starts at the next mail.
            AckGetMailDataRst_copyToMail(data, lenMail, ref offset, ref newMail);

            newMail.byPageType = (byte)byPageType;
            newMail.byDataLoaded = 1;
            s_MailMap.Add(newMail.qwMailID1, newMail);
        }
    }

    /// <summary>
    /// Reads the head size from config entry 503, rounded down. It returns 0 when the entry is
    /// absent, which makes the Max in AckGetMailDataRst_onMail fall back to the struct size.
    /// </summary>
    private static int g_MAIL_HEAD_SIZE()
    {
        int fVal = 0;
        if (mb.cmndef_map.ContainsKey(503))
        {
            mb_cmndef d = mb.cmndef_map[503];
            fVal = Mathf.FloorToInt(d.fVal);
        }
        return fVal;
    }

    /// <summary>
    /// Checks that count bytes starting at offset lie inside data. Comparing count with Length -
    /// offset avoids the overflow that offset + count could hit: with length 100 and offset 90,
    /// count 10 passes and 11 fails. Null data or negative values give false.
    /// </summary>
    private static bool HasBytes(byte[] data, int offset, int count)
    {
        return data != null && offset >= 0 && count >= 0
            && offset <= data.Length && count <= data.Length - offset;
    }
    /// <summary>
    /// Fills newMail from one record at n_offset and leaves n_offset just past it. The record is a
    /// head of mailhead_len bytes, then the title, body, rob, loot, attacker hero and defender hero
    /// blocks, each of the size the head declares. A block that would overrun data is skipped but
    /// its size is still added, so n_offset follows the declared layout.
    /// </summary>
    public static void AckGetMailDataRst_copyToMail(byte[] data, int mailhead_len, ref int n_offset, ref MailSCard newMail)
    {
        Mail Maildata1 = xd_pack.ByteToStruct<Mail>(data, n_offset);

        newMail.qwMailID1 = Maildata1.qwMailID1;
        newMail.nTime2 = Maildata1.nTime2;
        newMail.byType3 = Maildata1.byType3;
        newMail.byReaded4 = Maildata1.byReaded4;
        newMail.szName6 = xd_gameware.BytesToStr(Maildata1.szName6);
        newMail.nSeed = Maildata1.nSeed7;
        newMail.nCheckSum20 = Maildata1.nCheckSum20;
        newMail.byRst7 = Maildata1.byRst8;
        newMail.wTitleSize8 = Maildata1.wTitleSize9;
        newMail.wDataSize = Maildata1.wDataSize10;
        newMail.byGM9 = Maildata1.byGM11;
        newMail.byRobSize13 = Maildata1.byRobSize13;
        newMail.byLootSize14 = Maildata1.byLootSize14;
        newMail.wPosX15 = Maildata1.wPosX15;
        newMail.wPosY16 = Maildata1.wPosY16;
        newMail.szObjName18 = xd_gameware.BytesToStr(Maildata1.szObjName18);
        newMail.byObjLvl19 = Maildata1.byObjLvl19;
        newMail.byLvl21 = Maildata1.byLvl21;
        newMail.wPosXA22 = Maildata1.wPosXA22;	// 进攻方所在坐标
        newMail.wPosYA23 = Maildata1.wPosYA23;
        newMail.byHeroDataASize24 = Maildata1.byHeroDataASize24;
        newMail.byHeroDataDSize25 = Maildata1.byHeroDataDSize25;

        // Byte arrays start empty rather than null, so consumers get a zero-length array when a
        // block is absent or out of range.
        newMail.MailBytes = new byte[0];
        newMail.RobBytes = new byte[0];
        newMail.LootBytes = new byte[0];
        newMail.HeroDataABytes = new byte[0];
        newMail.HeroDataDBytes = new byte[0];

        newMail.szAssistName27 = xd_gameware.BytesToStr(Maildata1.szAssistName27);
        newMail.byCannon28 = Maildata1.byCannon28;
        // Advances by mailhead_len, not by the struct size, so a head padded beyond the struct is
        // stepped over whole.
        n_offset = n_offset + mailhead_len;
        if (Maildata1.wTitleSize9 > 0 && HasBytes(data, n_offset, Maildata1.wTitleSize9))
        {
            byte[] szMailTitleB = new byte[Maildata1.wTitleSize9];
            Array.Copy(data, n_offset, szMailTitleB, 0, Maildata1.wTitleSize9);
            newMail.szMailTitle = xd_gameware.BytesToStr(szMailTitleB);
        }
        else
        {
            newMail.szMailTitle = string.Empty;
        }
        n_offset = n_offset + Maildata1.wTitleSize9;
        if (Maildata1.wDataSize10 > 0 && HasBytes(data, n_offset, Maildata1.wDataSize10))
        {
            // receive body
            newMail.MailBytes = new byte[Maildata1.wDataSize10];
            Array.Copy(data, n_offset, newMail.MailBytes, 0, Maildata1.wDataSize10);
        }
        n_offset = n_offset + Maildata1.wDataSize10;

        if (Maildata1.byRobSize13 > 0 && HasBytes(data, n_offset, Maildata1.byRobSize13))
        {
            newMail.RobBytes = new byte[Maildata1.byRobSize13];
            Array.Copy(data, n_offset, newMail.RobBytes, 0, Maildata1.byRobSize13);
        }
        n_offset = n_offset + Maildata1.byRobSize13;

        if (Maildata1.byLootSize14 > 0 && HasBytes(data, n_offset, Maildata1.byLootSize14))
        {
            newMail.LootBytes = new byte[Maildata1.byLootSize14];
            Array.Copy(data, n_offset, newMail.LootBytes, 0, Maildata1.byLootSize14);
        }
        n_offset = n_offset + Maildata1.byLootSize14;

        if (Maildata1.byHeroDataASize24 > 0 && HasBytes(data, n_offset, Maildata1.byHeroDataASize24))
        {
            newMail.HeroDataABytes = new byte[Maildata1.byHeroDataASize24];
            Array.Copy(data, n_offset, newMail.HeroDataABytes, 0, Maildata1.byHeroDataASize24);
        }
        n_offset = n_offset + Maildata1.byHeroDataASize24;

        if (Maildata1.byHeroDataDSize25 > 0 && HasBytes(data, n_offset, Maildata1.byHeroDataDSize25))
        {
            newMail.HeroDataDBytes = new byte[Maildata1.byHeroDataDSize25];
            Array.Copy(data, n_offset, newMail.HeroDataDBytes, 0, Maildata1.byHeroDataDSize25);
        }
        n_offset = n_offset + Maildata1.byHeroDataDSize25;
    }

    static void AckGetMailDataRst_onMail(byte[] data, ulong qwMailID, int byPageType)
    {
        int offset = 0;
        int lenHead = xd_gameware.getsize<stc_char_getmail_rst_t>();
        int fMailHeadSize = g_MAIL_HEAD_SIZE();
        int lenMail = xd_gameware.getsize<Mail>();

        // Taking the max means the step is never shorter than the struct that was read at the
        // record's start.
        int mailhead_len = Mathf.Max(fMailHeadSize, lenMail);
        offset = 1 + lenHead;
        // A mail missing from the current map goes into a fresh s_MailShare and is not added to
        // s_MailMap. A known mail has its existing card filled in and stored back under its ID.
        if (!s_MailMap.ContainsKey(qwMailID))
        {
            s_MailShare = new MailSCard();

            AckGetMailDataRst_copyToMail(data, mailhead_len, ref offset, ref s_MailShare);

            s_MailShare.byPageType = (byte)byPageType;
            s_MailShare.byDataLoaded = 1;
        }
        else
        {
            MailSCard oldMailM = s_MailMap[qwMailID];
            AckGetMailDataRst_copyToMail(data, mailhead_len, ref offset, ref oldMailM);

            oldMailM.byPageType = (byte)byPageType;
            oldMailM.byDataLoaded = 1;
            s_MailMap[oldMailM.qwMailID1] = oldMailM;
        }
    }

    public static void AckGetMailDataRst(byte[] data)
    {
		stc_char_getmail_rst_t rst = xd_pack.ByteToStruct<stc_char_getmail_rst_t>(data, 1);

        if (rst.byRst2 == 0)
        {
            // Reset first, so s_MailShare is non-null after this reply only when onMail loaded a
            // mail absent from s_MailMap.
            s_MailShare = null;

            // Mail ID 0 means a page, and a nonzero ID with exactly one record means that single
            // mail. Any other count is reported as a missing combat report on combat pages and as
            // a type error on other pages.
            if (rst.qwMailID6 == 0)
            {
                AckGetMailDataRst_onPaging(data, rst.byNum4, rst.byType5);
                M3UIMail.ForceSetMailUpdate_now(rst.byType5);
            }
            else if (rst.byNum4 == 1)
            {
                AckGetMailDataRst_onMail(data, rst.qwMailID6, rst.byType5);
                if (onAckGetMailDataRst != null)
                {
                    onAckGetMailDataRst(rst.qwMailID6);
                }
            }
            else if (rst.byType5 == (int)MailData.k_type_combat)
            {
                string szDefaultLan = mb.GetLangByTag("fight_report_not_exists");
                M3UIAck.GO_ack(szDefaultLan);
            }
            else
            {
                string szDefaultLan = mb.GetLangByTag("mail_type_error");
                M3UIAck.GO_ack(szDefaultLan);
            }
        }
        else
        {
            s_MailShare = null;
        }
        // Cleared on every outcome; the callback runs only in the single-mail branch.
        onAckGetMailDataRst = null;
        M3Debuger.Log("stc_char_getmail_rst_t:{0},{1},{2}", GCBetter.X_SByteToString(rst.byRst2), GCBetter.X_ByteToString(rst.byNum4),GCBetter.X_ByteToString(rst.byType5));
    }

    /// <summary>
    /// Each Unpack method gets or creates its frame and returns quietly if none is available.
    /// Otherwise it configures the frame and calls Popup at DEPTH last, so the frame appears
    /// already built.
    /// </summary>
    public static void UnpackMail_sys(MailSCard newMail, float DEPTH)
    {
        M3MailSys frame_mail = M3UI2DParent.GetOrCreateFrame<M3MailSys>();
        if (frame_mail == null)
        {
            return;
        }
        frame_mail.Set1stOnFinished(GuideMail.AckOnGuideMailEvent, true);
        frame_mail.ToSetTop();
        frame_mail.Build(newMail);
        frame_mail.Popup(DEPTH);
    }
    
    public static void UnpackMail_send(MailSCard newMail, float DEPTH)
    {
        M3MailWriter frame_mail = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
        if (frame_mail == null)
        {
            return;
        }
        frame_mail.ToBuild_send(newMail);
        frame_mail.Popup(DEPTH);
    }

    /// <summary>
    /// Empty handler used as the first finish callback for the arena and combat report frames,
    /// ahead of each frame's fader update.
    /// </summary>
    private static void completeCallback_s()
    {

    }
    public static void UnpackMail_combat_arena(MailSCard newMail, float DEPTH)
	{
        M3MailArena frame_mail = M3UI2DParent.GetOrCreateFrame<M3MailArena>();
        if (frame_mail == null)
        {
            return;
        }

        frame_mail.Set1stOnFinished(completeCallback_s, true);
        frame_mail.AddOnFinished(frame_mail.M3UI_DOUpdateFader, true);
        frame_mail.ToSetTop();


        frame_mail.ToSetBaseDesc(newMail);
        frame_mail.ToSetLootDesc(newMail);
        frame_mail.ToSetHeroData(newMail);
        frame_mail.ToSetCombatDesc(newMail);

        frame_mail.BindFromGUI(4);
        frame_mail.Popup(DEPTH);
	}

    public static void UnpackMail_combat_te(MailSCard newMail, float DEPTH)
    {
        M3MailTe frame_mail = M3UI2DParent.GetOrCreateFrame<M3MailTe>();
        if (frame_mail == null)
        {
            return;
        }
        frame_mail.Set1stOnFinished(completeCallback_s, true);
        frame_mail.AddOnFinished(frame_mail.M3UI_DOUpdateFader, true);
        frame_mail.ToSetTop();

        frame_mail.ToSetBaseDesc(newMail);
        frame_mail.ToSetLootDesc(newMail);

        // Mail types 1, 2, 6 and 7 open the grab section with its details; every other type hides
        // it.
        if(newMail.byType3 == 1 || newMail.byType3 == 6
            || newMail.byType3 == 2 || newMail.byType3 == 7)
        {
            frame_mail.ToSetGrabUnpack(true);
            frame_mail.ToSetGrabDesc(newMail);
        }
        else
        {
            frame_mail.ToSetGrabUnpack(false);
        }

        // Type 14 hides the hero section and shows the airstrike breakdown instead; every other
        // type shows hero icons and combat text.
        if(newMail.byType3 == 14)
        { 
            frame_mail.ToSetHeroUnpack(false);
            frame_mail.ToSetBroken_airstrike(newMail);
        }
        else
        {
            frame_mail.ToSetHeroUnpack(true);
            frame_mail.ToSetHeroIcon(newMail);
            frame_mail.ToSetCombatDesc(newMail);
        }

        frame_mail.BindFromGUI(newMail, 2);
        frame_mail.Popup(DEPTH);
    }

    /// <summary>
    /// Maps a combat type to the value stored in M3CC_shift.IDs_ShiftMap before the combat frame
    /// opens. Mine battles give 2, the two simulation types give 1, bat_t0 and occupation give 3,
    /// and any other type falls back to 2.
    /// </summary>
    public static int GetBattle_IDs_ShiftMap(int byType)
    {
        if (byType == (int)GlobalCmd.CombatType.bat_crystal_mine
            || byType == (int)GlobalCmd.CombatType.bat_gold_mine)
        {
            return 2;
        }
        else if (byType == (int)GlobalCmd.CombatType.bat_simu_sd
            || byType == (int)GlobalCmd.CombatType.bat_simu_a)
        {
            return 1;
        }
        else if (byType == (int)GlobalCmd.CombatType.bat_t0
            || byType == (int)GlobalCmd.CombatType.bat_occupy)
        {
            return 3;
        }
        return 2; // 默认矿脉消息
    }

    public static void UnpackMail_combat_sim(MailSCard newMail)
    {
        // The loops below index 12 Combat records from MailBytes. Slots 0-5 form the attacking
        // side and slots 6-11 the defending side.
        Combat[] CombatArray = xd_pack.ByteToStructArray<Combat>(newMail.MailBytes, 0, 12);

        // Types 1, 2, 6, 7, 12 and 13 set byXianShou to 0, and every other type sets it to 1.
        if (newMail.byType3 == 2
            || newMail.byType3 == 1
            || newMail.byType3 == 6
            || newMail.byType3 == 7
            || newMail.byType3 == 12
            || newMail.byType3 == 13)
        {
            CombatSCard.byXianShou = 0; // 矿脉
        }
        else
        {
            CombatSCard.byXianShou = 1;
        }
        
        CombatSCard.sFleets.Clear();
        CombatSCard.A_sideName =  newMail.szName6;
        CombatSCard.A_sideLvl = newMail.byLvl21;

        CombatSCard.D_sideName = newMail.szObjName18;
        CombatSCard.D_sideLvl = newMail.byObjLvl19;

        // When CheckCaptiveHero returns the captive-hero code, the defender's assist name stays
        // empty instead of being taken from the mail.
        int nCaptiveHeroErr = M3MailTe.CheckCaptiveHero(newMail);
        if (nCaptiveHeroErr == (int)cmd_stream_et.stc_airstrike_hero_captive) // 基地被扣押
        {
            CombatSCard.D_sideAssist = string.Empty;
        }
        else
        {
            CombatSCard.D_sideAssist = newMail.szAssistName27;
        }


        CombatHero HeroDataA = null;
        // The hero text is parsed into integers, with index 0 as the hero ID and 1-6 as the six
        // devices, so the array is read up to index 6. An empty block leaves HeroDataA null.
        if(newMail.byHeroDataASize24 > 0)
        {
            string szHeroDataA = xd_gameware.BytesToStr(newMail.HeroDataABytes);
            int[] arrHeroDataA = xd_gameware.load_int_dot(szHeroDataA);
            HeroDataA = new CombatHero();
            HeroDataA.nHeroID = arrHeroDataA[0];
            HeroDataA.device1 = arrHeroDataA[1];
            HeroDataA.device2 = arrHeroDataA[2];
            HeroDataA.device3 = arrHeroDataA[3];
            HeroDataA.device4 = arrHeroDataA[4];
            HeroDataA.device5 = arrHeroDataA[5];
            HeroDataA.device6 = arrHeroDataA[6];
        }
        CombatSCard.HeroDataA = HeroDataA;

        CombatHero HeroDataD = null;
        if(newMail.byHeroDataDSize25 > 0)
        {
            string szHeroDataD = xd_gameware.BytesToStr(newMail.HeroDataDBytes);
            int[] arrHeroDataD = xd_gameware.load_int_dot(szHeroDataD);
            HeroDataD = new CombatHero();
            HeroDataD.nHeroID = arrHeroDataD[0];
            HeroDataD.device1 = arrHeroDataD[1];
            HeroDataD.device2 = arrHeroDataD[2];
            HeroDataD.device3 = arrHeroDataD[3];
            HeroDataD.device4 = arrHeroDataD[4];
            HeroDataD.device5 = arrHeroDataD[5];
            HeroDataD.device6 = arrHeroDataD[6];
        }
        CombatSCard.HeroDataD = HeroDataD;

        // Slots whose wShipID1 is 0 are empty and skipped. The rest go to sFleets, attackers first
        // and then defenders, and byNumA and byNumD count each side. For example, ships in slots
        // 0, 2 and 7 give byNumA 2 and byNumD 1.
        byte byAttackNum = 0;
        byte byDefendNum = 0;
        int lineup = 0;
        for (lineup = 0; lineup < 6; lineup++)
        {
            if (CombatArray[lineup].wShipID1 == 0)
            {
                continue;
            }
            byAttackNum++;
			CombatSCard.sFleets.Add(CombatArray[lineup]);
        }
        for (; lineup < 12; lineup++)
        {
            if (CombatArray[lineup].wShipID1 == 0)
            {
                continue;
            }
            byDefendNum++;
			CombatSCard.sFleets.Add(CombatArray[lineup]);
        }

        CombatSCard.byNumA = byAttackNum;
        CombatSCard.byNumD = byDefendNum;
        CombatSCard.byCannon11 = newMail.byCannon28;
        CombatSCard.wUseItem7 = new int[2];
        CombatSCard.nCheckSum6 = (uint)newMail.nCheckSum20;
        CombatSCard.nSeed = (int)newMail.nSeed;
        CombatSCard.SID_gamelvl = 0;

        CombatSCard.Clear();

        // Listeners run after CombatSCard is filled and before the shift map and the frame are set
        // up.
        if (EventDelegate.IsValid(onAckCombatRst))
        {
            EventDelegate.Execute(onAckCombatRst); // M3UIBonusDisp.action_onSet 根据战斗类型分配相应的AssetBundle
        }
        
        M3CC_shift.IDs_ShiftMap = GetBattle_IDs_ShiftMap(newMail.byType3);

        M3UICombat frame_mail = M3UI2DParent.CreateDialogFrame<M3UICombat>();
        // Touch input is blocked while the combat frame runs, and the one-shot finish callback
        // lifts the block.
        M3GameTe.TouchProtect(true);
        frame_mail.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        frame_mail.Build();
        frame_mail.Popup(M3UI2DParent.DEPTH_TOP2);
	}

    /// <summary>
    /// Parses the loot text into entries and skips any with fewer than three integers. Type 1
    /// entries queue an item deduction, and types 0-10 record curSet[1] in byDecArr, where a later
    /// entry of the same type overwrites an earlier one. Items are deducted through PropData, then
    /// resource slots 2-10 are subtracted from the player's stored values, clamped at zero and
    /// written back.
    /// </summary>
    public static void SafeDeduct_onLoot(byte[] byLootBytes) 
    {
        string szRobStr = xd_gameware.BytesToStr(byLootBytes);
		string[] arrRobS = xd_gameware.load_string_dot(szRobStr);
		if (arrRobS.Length < 1)
		{
			return;	
		}

        List<int> lstPropLoot = new List<int>(); // 奖品

        // Eleven slots, indexed by resource type 0-10 to line up with familyMaxStorage below.
        int[] byDecArr = new int[k_type_txt_send]; // 扣除
        for (int i = 0, maxRob = arrRobS.Length; i < maxRob; ++i)
        {
            int[] curSet = xd_gameware.load_int(arrRobS[i]);
            if (curSet.Length < 3)
            {
                continue;
            }
            int byType = curSet[0];
            if (byType == 1)  // 道具 type, objSid, num (type 1) : 1, 4, 3 =>  有3个4种道具被抢
            {
                // Each type-1 entry appends curSet[2] and then curSet[1]; the loop below reads
                // every pair back in that order as nSID and nNum.
                lstPropLoot.Add(curSet[2]);
                lstPropLoot.Add(curSet[1]);
            }
            else if (byType >= 0 && byType < byDecArr.Length)
            {
                byDecArr[byType] = curSet[1];
            }
        }

        // 道具扣除 
        int[] lootPropsArr = lstPropLoot.ToArray(); // #id, #num, #id, #num ...
        int max = lootPropsArr.Length / 2;
        for (int i = 0; i < max; ++i)
        {
            int nSID = lootPropsArr[i * 2 + 0];
            int nNum = lootPropsArr[i * 2 + 1];
            // Pairs with a count of 0 or less are skipped.
            if (nNum > 0)
            {
                PropData.SetPropCount_deduct(nSID, nNum, true);
            }
        }

        // 非道具类扣除
        int[] familyMaxStorage = { 
            // 0无意义
            0,
            0, // 1 道具 // 
            (int)ChaID.sData.nGem13, // 2 水晶  
            (int)ChaID.sData.nGold14, // 3 金  
            (int)ChaID.sData.nMetal15, // 4 金属  
            (int)ChaID.sData.nOil16, // 5 石油  
            (int)ChaID.sData.nSilicon17, // 6 原矿  
            (int)ChaID.sData.nUranium18, // 7 铀矿  
            (int)ChaID.sData.nExp4, // 8 经验  
            ChaID.sData.wHonor11, // 9 军功 
            (int)ChaID.sData.nPVP7// 10 竞技币   
        };

        // Starts at 2 because slot 0 is unused and slot 1 holds items. For example, gold 500 with
        // a deduction of 800 gives -300, which is clamped to 0.
        for (int i = 2; i < k_type_txt_send; ++i)
        {
            int newFamilyMaxStorage = familyMaxStorage[i] - byDecArr[i];
            familyMaxStorage[i] = Mathf.Max(0, newFamilyMaxStorage);
        }

        // Honor is stored as ushort and the other values as uint; the values were clamped at 0
        // above, so no negative number is cast.
        ChaID.sData.wHonor11 = (ushort)familyMaxStorage[9];
        ChaID.sData.nGem13 = (uint)familyMaxStorage[2];
        ChaID.sData.nGold14 = (uint)familyMaxStorage[3];
        ChaID.sData.nMetal15 = (uint)familyMaxStorage[4];
        ChaID.sData.nOil16 = (uint)familyMaxStorage[5];
        ChaID.sData.nSilicon17 = (uint)familyMaxStorage[6];
        ChaID.sData.nUranium18 = (uint)familyMaxStorage[7];
        ChaID.sData.nExp4 = (uint)familyMaxStorage[8];
        ChaID.sData.nPVP7 = (uint)familyMaxStorage[10];

        M3GameTe.ForceUpdateData_now();
        M3UIPlayer.ForceUpdateExp_now();

        // The honor display refreshes only when some honor remains after the deduction.
        if (familyMaxStorage[9] > 0)
        {
            M3GameTe.Game_UpdateHonor_now();
        }
	}

    /// <summary>
    /// Needs at least five integers in the rob text. The first five are copied into slots 1-5 of
    /// arrStorage, leaving slot 0 at zero, and then the player data view is refreshed.
    /// </summary>
    public static void Print_SafeDeduct_onRob(byte[] byRobBytes)
    {
        // J1 = Rob bytes = 金属，矿晶，石油，原矿，铀矿 [金属│矿晶│石油│原矿│铀矿 │] => 5种，每种7位数
        string szRobStr = xd_gameware.BytesToStr(byRobBytes);
        int[] arrRob = xd_gameware.load_int_dot(szRobStr);
        if (arrRob.Length < 5)
        {
            return;
        }
        int[] arrStorage = new int[5+1]; // 5 + zero
        // arrRob[0] => 金属
        // arrRob[1] => 矿晶
        // arrRob[2] => 石油
        // arrRob[3] => 原矿
        // arrRob[4] => 铀矿
        System.Array.Copy(arrRob, 0, arrStorage, 1, 5);

        M3GameTe.ForceUpdateData_now();
    }
    /// <summary>
    /// Uses the same parsing as SafeDeduct_onLoot with a 20-slot table, but only the item entries
    /// are deducted. It passes false as the third argument where SafeDeduct_onLoot passes true, and
    /// it writes no resource totals back.
    /// </summary>
    public static void SetLootToBundle(byte[] byLootBytes)
    {
        string szRobStr = xd_gameware.BytesToStr(byLootBytes);
        string[] arrRobS = xd_gameware.load_string_dot(szRobStr);
        if (arrRobS.Length < 1)
        {
            return;
        }

        List<int> lstPropLoot = new List<int>(); // 奖品

        int[] byDecArr = new int[20]; // 扣除
        for (int i = 0, maxRob = arrRobS.Length; i < maxRob; ++i)
        {
            int[] curSet = xd_gameware.load_int(arrRobS[i]);
            if (curSet.Length < 3)
            {
                continue;
            }
            int byType = curSet[0];
            if (byType == 1)  // 道具 type, objSid, num (type 1) : 1, 4, 3 =>  有3个4种道具被抢
            {
                lstPropLoot.Add(curSet[2]);
                lstPropLoot.Add(curSet[1]);
            }
            else if (byType >= 0 && byType < byDecArr.Length)
            {
                byDecArr[byType] = curSet[1];
            }
        }

        // 道具扣除 
        int[] lootPropsArr = lstPropLoot.ToArray(); // #id, #num, #id, #num ...
        int max = lootPropsArr.Length / 2;
        for (int i = 0; i < max; ++i)
        {
            int nSID = lootPropsArr[i * 2 + 0];
            int nNum = lootPropsArr[i * 2 + 1];
            if (nNum > 0)
            {
                PropData.SetPropCount_deduct(nSID, nNum, false);
            }
        }


        M3GameTe.ForceUpdateData_now();
        M3UIPlayer.ForceUpdateExp_now();
    }
}
