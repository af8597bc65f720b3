/*
 * Client-side handling of alliance requests and replies. Each Req method fills a fixed-layout
 * request struct, registers a waiting id and sends it; each Ack method unpacks a reply held in a
 * byte array whose first byte is the command and whose result struct starts at index 1. Successful
 * replies refill static caches: the dictionaries and page totals declared here, HordeAnnounce and
 * OtherHorde, and handlers in FortressData, HordeOperate, HordePush, HordeHelpData and
 * HordeGiftData. Failures turn signed result codes into localized messages. A screen registers a
 * one-shot callback through a SetOn method before sending; the Ack handler runs it only on success
 * and clears it after every reply. AckHordeDataRst handles pushed change messages the same way but
 * has no callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HordeData : MonoBehaviour
{
	public const int k_horde_num_per_page = 10;
	public const int k_hordeman_num_per_page = 10;
	public const int k_hordereq_num_per_page = 10;

	/// <summary>
	/// Caches keyed by the server's 64-bit ID. Each reply that fills one clears it first, so a
	/// cache holds one page at a time. A reply that repeated an ID would make Dictionary.Add throw
	/// ArgumentException partway through the page.
	/// </summary>
	public static Dictionary<UInt64,HordeSCard> s_HordeMap = null;
	public static Dictionary<UInt64, HordeManSCard> s_HordeManMap = null;
	public static Dictionary<UInt64, HordeManSCard> s_GongXianMap = null;
	public static Dictionary<UInt64,HordeReqSCard> s_MyInviteMap = null;
	public static Dictionary<UInt64, HordeReqSCard> s_HordeReqMap = null;

	/// <summary>
	/// Current page of member records. Unlike the other maps, a member reply replaces it with a new
	/// dictionary instead of clearing it, so code still holding the earlier reference keeps seeing
	/// the old page.
	/// </summary>
	public static Dictionary<UInt64, HordeManSCard> GotmanMap_per_page = null;

	/// <summary>
	/// Page totals as reported by the server. Every successful list reply clamps them to at least
	/// 1, so a reply of 0 pages still reads as one page.
	/// </summary>
	public static int GotmanMapPageMaxNum = 1;
	public static int HordePageMaxNum = 1;
	public static int HordeManPageMaxNum = 1;
	public static int GongXianPageMaxNum = 1;
	public static int MyReqPageMaxNum = 1;
	public static int HordeReqPageMaxNum = 1;

	/// <summary>
	/// One-shot reply callbacks. A SetOn method replaces the delegate, and the matching Ack handler
	/// executes it only when the result is 0. Clear is called after every reply, including
	/// failures.
	/// </summary>
	static EventDelegate onAckGetHordeListRst = new EventDelegate();
	static EventDelegate onAckGetHordeRst = new EventDelegate();
	static EventDelegate onAckCreateHordeRst = new EventDelegate();
	static EventDelegate onAckHordeOperateRst = new EventDelegate();
	static EventDelegate onAckSetHordeIntroRst = new EventDelegate();
	static EventDelegate onAckSetHordeAnnounceRst = new EventDelegate();

	/// <summary>
	/// Set only by ReqCreateHordeWithSign, to whether its byChg argument was 1. ReqCreateHorde
	/// leaves it unchanged, so it keeps the value from the last signed create request.
	/// </summary>
	public static bool RstCreateHordeWithSignChg = false;

	/// <summary>
	/// Result-code tables read by AckHordeOperateRst_err. Any code found in RST_outhorde shows the
	/// no-alliance message, and any code in RST_grant shows the not-master message. Neither table
	/// is checked against the later single-code branches.
	/// </summary>
	static sbyte [] RST_outhorde = new sbyte[]{-72,-92,-102,-112,-122,-42};
	static sbyte [] RST_grant = new sbyte[]{-2,-12,-52,-62,-82,-43};
	static sbyte [] RST_objhordenull = new sbyte[]{-3,-33};
	static string [] sStrPostJob = new string[]{"alliance_military_0","alliance_military_2","alliance_military_1","alliance_military_0"};

	/// <summary>
	/// Creates every cache before first use, so the Ack handlers can call Clear, Add and
	/// ContainsKey without null checks.
	/// </summary>
	static HordeData()
	{
		s_HordeMap = new Dictionary<UInt64, HordeSCard>(); 
		GotmanMap_per_page = new Dictionary<UInt64, HordeManSCard> ();
		s_HordeManMap = new Dictionary<UInt64, HordeManSCard> (); 
		s_GongXianMap = new Dictionary<UInt64, HordeManSCard> (); 
		s_MyInviteMap = new Dictionary<UInt64, HordeReqSCard> (); 
		s_HordeReqMap = new Dictionary<UInt64, HordeReqSCard> (); 
	}

	/// <summary>
	/// Each setter discards the previous callback. Setting one twice before the reply arrives means
	/// only the last one runs.
	/// </summary>
	public static void SetOnGetHordeListRst(EventDelegate.Callback del)
	{
		onAckGetHordeListRst = new EventDelegate(del);
	}

	public static void SetOnGetHordeRst(EventDelegate.Callback del)
	{
		onAckGetHordeRst = new EventDelegate(del);
	}

	public static void SetOnCreateHordeRst(EventDelegate.Callback del)
	{
		onAckCreateHordeRst = new EventDelegate(del);
	}

	public static void SetOnHordeOperateRst(EventDelegate.Callback del)
	{
		onAckHordeOperateRst = new EventDelegate(del);
	}

	public static void SetOnSetHordeIntro(EventDelegate.Callback del)
	{
		onAckSetHordeIntroRst = new EventDelegate(del);
	}

	public static void SetOnSetHordeAnnounce(EventDelegate.Callback del)
	{
		onAckSetHordeAnnounceRst = new EventDelegate(del);
	}

	//-------------------------------------------------------
	public static void ResetHordeDataMap()
	{
		// Empties five caches. GotmanMap_per_page and the page totals are left as they are.
		s_HordeManMap.Clear();
		s_MyInviteMap.Clear();
		s_HordeReqMap.Clear ();
		s_HordeMap.Clear ();
		s_GongXianMap.Clear();
	}
	
	//-------------------------------------------------------
	public static void ReqSetHordeWord(string szStr,int byType)
	{
		// The packet is the fixed header followed directly by the text bytes, with bySize3 giving
		// their count. For example, a 10-byte text after an n-byte header gives a packet of n+10
		// bytes.
		cts_horde_setword_t st;
		st.byCmd1 = (byte)_GAME_CMD.STC_HORDE_SETWORD;
		st.byType2 = (byte)byType;
		
		byte [] strbs = xd_gameware.SafeStrToBytes(szStr);
		int size = strbs.Length;
		
		st.bySize3 = (byte)size;
		
		byte [] bs = xd_pack.StructToByte(st);
		byte [] h= new byte[bs.Length+ size];
		Array.Copy(bs, 0, h, 0, bs.Length);
		Array.Copy(strbs, 0, h, bs.Length,size);

		// Registers waiting id 120 before sending. Across this file, get requests use 118, the
		// list request 117, create requests 119 and operation requests 121.
		M3UIWaiting.AddWaitingCmd(120);
		net.Send(ref h);
	}
	
	//-------------------------------------------------------
	public static void AckSetHordeWord(byte [] data)
	{
		// The result struct is read from index 1, just past the leading command byte.
		stc_horde_setword_rst_t st =  xd_pack.ByteToStruct<stc_horde_setword_rst_t>(data,1);

		// The handler does not check which kind of text was set. On success, whichever of the
		// intro and announce callbacks is registered runs.
		if(st.byRst2 == 0)
		{
			if(onAckSetHordeIntroRst.isValid)
			{
				onAckSetHordeIntroRst.Execute();
			}
			if(onAckSetHordeAnnounceRst.isValid)
			{
				onAckSetHordeAnnounceRst.Execute();
			}
		}	
		else if(st.byRst2 == -2)
		{
			string text = mb.GetLangByTag("you are not master");
			M3UIAck.GO_ack(text);
		}
		
		// Both callbacks are cleared even on failure, so a screen must register again before
		// retrying.
		onAckSetHordeIntroRst.Clear();
		onAckSetHordeAnnounceRst.Clear();
		M3Debuger.Log("stc_horde_setword_rst_t:{0}", GCBetter.X_SByteToString(st.byRst2));
	}
	
	//-------------------------------------------------------
	public static void ReqGetHordeMan(int byPageIdx, int byPageNum)
	{
		// Requests a member page of the alliance whose ID is cached in HordeAnnounce.qwHordeID1.
		// This file sets that ID from a HORDE_OP_MY reply or a REQ_TO_ADD push.
		cts_horde_get_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_GET;
		req.qwHordeID2 = HordeAnnounce.qwHordeID1;
		req.byType3 = (byte)_HORDE_OP.HORDE_OP_MAN;
		// Page index and count are cast to byte, keeping only the low 8 bits. For example, an
		// index of 300 is sent as 44.
		req.byPageIdx5 = (byte)byPageIdx;
		req.byPageNum4 = (byte)byPageNum;
		M3UIWaiting.AddWaitingCmd(118);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqGetHordeMyInvite(int byPageIdx, int byPageNum)
	{
		cts_horde_get_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_GET;
		// This query sends ID 0 instead of the cached alliance ID. Its reply fills s_MyInviteMap.
		req.qwHordeID2 = 0;
		req.byType3 = (byte)_HORDE_OP.HORDE_OP_REQ;
		req.byPageIdx5 = (byte)byPageIdx;
		req.byPageNum4 = (byte)byPageNum;
		M3UIWaiting.AddWaitingCmd(118);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqGetHordeApply(int byPageIdx, int byPageNum)
	{
		cts_horde_get_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_GET;
		// Applications are requested for the cached alliance ID. The reply refills s_HordeReqMap
		// and HordeReqPageMaxNum.
		req.qwHordeID2 = HordeAnnounce.qwHordeID1;
		req.byType3 = (byte)_HORDE_OP.HORDE_OP_APPLY;
		req.byPageIdx5 = (byte)byPageIdx;
		req.byPageNum4 = (byte)byPageNum;
		M3UIWaiting.AddWaitingCmd(118);
		net.Send( req );
	}

	//-------------------------------------------------------
	public static void ReqGetHordeList(int byPageIdx, int byPageNum, string szKwd)
	{
		cts_horde_getlist_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_GETLIST;
		req.byPageIdx3 = (byte)byPageIdx;
		req.byPageNum2 = (byte)byPageNum;
		
		// The keyword is cut to 32 bytes and zero-padded. A 40-byte keyword loses its last 8
		// bytes, and a 5-byte keyword leaves bytes 5 to 31 at zero.
		byte [] bytes = xd_gameware.SafeStrToBytes(szKwd);
		int len = System.Math.Min(32, bytes.Length);
		req.szKeyword5 = new byte[32];
		Array.Copy(bytes, 0, req.szKeyword5, 0, len);
		
		// The list request uses its own waiting id, 117, which the other get requests do not
		// share.
		M3UIWaiting.AddWaitingCmd(117);
		
		net.Send(req);
	}
	
	//-------------------------------------------------------
	public static void AckGetHordeListRst(byte [] data)
	{
		// Parses the search result into s_HordeMap. The map is refilled only when byRst2 is 0.
		stc_horde_getlist_rst_t st =  xd_pack.ByteToStruct<stc_horde_getlist_rst_t>(data,1);

		if(st.byRst2 == 0)
		{
			// Clamped, so a reply reporting 0 pages gives HordePageMaxNum of 1.
			HordePageMaxNum = Math.Max(1, st.nMaxPageNum3);
			
			// Cleared before refilling, so an empty result page leaves an empty map rather than
			// the previous page.
			s_HordeMap.Clear();
			int num = st.byNum4;
			if(num > 0)
			{
				// The entry array begins right after the result struct, at 1 + size, and holds
				// byNum4 entries.
				int size = xd_gameware.getsize<stc_horde_getlist_rst_t>();
				HordeList [] sts = xd_pack.ByteToStructArray<HordeList>(data, 1+size, num);
				for(int ix = 0; ix < num; ++ix)
				{
					HordeSCard dt = new HordeSCard();
					HordeList o = sts[ix];
					// BySortID records each entry's position in the reply, because Dictionary
					// enumeration order is not guaranteed to match insertion order.
					dt.BySortID = ix;
					dt.qwHordeID1 = o.qwHordeID1;
					dt.name = xd_gameware.BytesToStr(o.szHordeName3);
					dt.byNum4 = o.byNum4;
					dt.Power5 = o.nPower5;
					dt.byOpen = o.byOpen11;
					dt.byIconColor = o.byIconColor8;
					dt.byIconShape = o.byIconShape9;
					dt.byIconPat = o.byIconPat10;
					dt.nick = xd_gameware.BytesToStr(o.szHordeNick7);
					s_HordeMap.Add(o.qwHordeID1, dt);
				}
			}
			// The callback runs only on success. The Clear below runs on every reply.
			if(onAckGetHordeListRst.isValid)
			{
				onAckGetHordeListRst.Execute();						
			}
		}
		onAckGetHordeListRst.Clear();
		M3Debuger.Log("stc_horde_getlist_rst:{0},{1}", GCBetter.X_SByteToString(st.byRst2),
		              GCBetter.X_ByteToString(st.byNum4));
	}

	//-------------------------------------------------------
	public static void ReqGetHordeData(UInt64 qwID, int byType)
	{
		// Single fetch whose meaning is chosen by byType alone. The page fields are sent as zero;
		// the member, invite and apply requests above fill them instead.
		cts_horde_get_t st;
		st.byCmd1 = (byte)_GAME_CMD.STC_HORDE_GET;
		st.qwHordeID2 = qwID;
		st.byType3 = (byte)byType;
		st.byPageNum4 = 0;
		st.byPageIdx5 = 0;
		M3UIWaiting.AddWaitingCmd(118);
		net.Send(st);
	}

	/// <summary>
	/// Codes -2 and -4 share the no-alliance message. Any code other than -2 to -5 shows nothing.
	/// </summary>
	private static void AckGetHordeDataRst_err(int byRst)
	{
		if(byRst == -2 || byRst == -4)
		{
			string text = mb.GetLangByTag("you have no alliance");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -3)
		{
			string text = mb.GetLangByTag("you have alliance");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -5)
		{
			string text = mb.GetLangByTag("you are not master");
			M3UIAck.GO_ack(text);
		}
	}
	
	//-------------------------------------------------------
	public static void AckGetHordeDataRst(byte [] data)
	{			
		stc_horde_get_rst_t st =  xd_pack.ByteToStruct<stc_horde_get_rst_t>(data,1);

		if(st.byRst2 == 0)
		{
			// Any payload after the result struct begins at 1 + size. The branch chosen by byType3
			// decides how that payload is read.
			int size = xd_gameware.getsize<stc_horde_get_rst_t>();
			// Own alliance. The level and ID are written to both ChaID.sData and HordeAnnounce,
			// and the remaining header fields go to HordeAnnounce.
			if(st.byType3 == (int)_HORDE_OP.HORDE_OP_MY)
			{
				int size2 = xd_gameware.getsize<Horde>();
				Horde o = xd_pack.ByteToStruct<Horde>(data,1+size);
				ChaID.sData.byHordeLevel92 = o.byLevel2;
				ChaID.sData.qwHordeID91 = o.qwHordeID1;
				HordeAnnounce.byLevel = o.byLevel2;
				HordeAnnounce.qwHordeID1 = o.qwHordeID1;

				string szHordeName = xd_gameware.BytesToStr(o.szHordeName4);
				string szLeaderName = xd_gameware.BytesToStr(o.szLeaderName6);
				HordeAnnounce.szName = szHordeName;
				HordeAnnounce.szLeaderName = szLeaderName;
				HordeAnnounce.szNick = xd_gameware.BytesToStr(o.szHordeNick14);
				HordeAnnounce.byNum = o.byNum7;
				HordeAnnounce.nPower = o.nPower8;
				HordeAnnounce.MyGongXianZhi = o.nPoint9;
				HordeAnnounce.myJob = o.byJob12;
				// Both texts are reset first, so a reply with a zero length leaves them empty
				// instead of keeping the old text.
				HordeAnnounce.szAnnounce = string.Empty;
				HordeAnnounce.szIntro = string.Empty;
				HordeAnnounce.byIconColor = o.byIconColor15;
				HordeAnnounce.byIconShape = o.byIconShape16;
				HordeAnnounce.byIconPat = o.byIconPat17;
				HordeAnnounce.byOpen = o.byOpen21;
				HordeAnnounce.byImpeachMax = o.byImpeachMax19;
				HordeAnnounce.byImpeachNum = o.byImpeachNum18;
				HordeAnnounce.byImpeachSelf = o.byImpeachSelf20;
				HordeAnnounce.nLeaderLastLoginTime22 = o.nLeaderLastLoginTime22;

				// Variable text follows the Horde struct: the announce bytes (byInSize10 of them),
				// then the intro bytes (byOutSize11). For example, with size 5 and size2 80, a
				// 12-byte announce occupies indexes 86 to 97 and the intro starts at 98.
				int offset = 1+size+size2;

				if(o.byInSize10 > 0)
				{
					byte[] bytes = new byte[o.byInSize10];
					Array.Copy(data, offset, bytes, 0, (int)o.byInSize10);
					HordeAnnounce.szAnnounce = xd_gameware.BytesToStr(bytes);
					// The offset advances only past the announce text. The intro is the last field
					// read, so nothing follows it.
					offset += o.byInSize10;
				}
				if(o.byOutSize11 > 0)
				{
					byte[] bytes = new byte[o.byOutSize11];
					Array.Copy(data, offset, bytes, 0, (int)o.byOutSize11);
					HordeAnnounce.szIntro = xd_gameware.BytesToStr(bytes);
				}
				// After own-alliance data changes, refreshes build zone 18 through M3Cityland and
				// then the world tile view.
				int zoneid = 18;
				M3Cityland.UpdateBuild_now(zoneid, 1);

				M3UIWorld.StatsVisionTiledUpdate();
			}
			else if (st.byType3 == (int)_HORDE_OP.HORDE_OP_OTHER)
			{
				int size2 = xd_gameware.getsize<Horde>();
				Horde o = xd_pack.ByteToStruct<Horde>(data,1+size);

				OtherHorde.byLevel = o.byLevel2;
				OtherHorde.qwHordeID1= o.qwHordeID1;
				OtherHorde.nPower= o.nPower8;
				OtherHorde.szNick = xd_gameware.BytesToStr(o.szHordeNick14);
				OtherHorde.szName = xd_gameware.BytesToStr(o.szHordeName4);
				OtherHorde.szLeaderName = xd_gameware.BytesToStr(o.szLeaderName6);
				OtherHorde.byNum = o.byNum7;
				OtherHorde.szAnnounce = string.Empty;
				OtherHorde.szIntro = string.Empty;
				OtherHorde.byOpen = o.byOpen21;
				OtherHorde.byIconColor = o.byIconColor15;
				OtherHorde.byIconPat = o.byIconPat17;
				OtherHorde.byIconShape = o.byIconShape16;
				
				int offset = 1+size+size2;
				
				if(o.byInSize10 > 0)
				{
					byte[] bytes = new byte[o.byInSize10];
					Array.Copy(data, offset, bytes, 0, (int)o.byInSize10);
					OtherHorde.szAnnounce = xd_gameware.BytesToStr(bytes);
					offset += o.byInSize10;
				}
				if(o.byOutSize11 > 0)
				{
					byte[] bytes = new byte[o.byOutSize11];
					Array.Copy(data, offset, bytes, 0, (int)o.byOutSize11);
					OtherHorde.szIntro = xd_gameware.BytesToStr(bytes);
				}
			}
			//成员信息
			else if (st.byType3 == (int)_HORDE_OP.HORDE_OP_MAN)
			{
				// Member page count, clamped to at least 1.
				GotmanMapPageMaxNum = Math.Max(1, (int)st.byMaxPageNum4);
				// Replaced even when byNum5 is 0, so an empty reply leaves an empty page.
				GotmanMap_per_page = new Dictionary<ulong, HordeManSCard>();
			
				if(st.byNum5 > 0)
				{
					int num = st.byNum5;
					HordeMan [] sts = xd_pack.ByteToStructArray<HordeMan>(data, 1+size, num);
					for(int ix = 0; ix < num; ++ix)
					{
						HordeMan o = sts[ix];
						HordeManSCard dt = new HordeManSCard();
						dt.BySortID = ix;
						dt.qwID1 = o.qwCharID1;
						dt.name = xd_gameware.BytesToStr(o.szCharName3);
						dt.byLevel4 = o.byLevel4;
						dt.byJob5 = o.byJob5;
						dt.nPower6 = o.nPower6;
						dt.nPoint7 = o.nPoint7;
						dt.nLastLoginTime8 = o.nLastLoginTime8;
						dt.nPointToday9 = o.nPointToday9;
						dt.nPointDaily10 = o.nPointDaily10;
						// When a member's name matches the leader, the leader's last login time is
						// refreshed from the member list. This overwrites the value loaded by the
						// HORDE_OP_MY reply.
						if(HordeAnnounce.isHordeLeader(dt.name))
						{
							HordeAnnounce.nLeaderLastLoginTime22 = dt.nLastLoginTime8;
						}
						GotmanMap_per_page.Add(o.qwCharID1, dt);
					}
				}
			}
			//被邀请人信息
			else if (st.byType3 == (int)_HORDE_OP.HORDE_OP_REQ)
			{
				MyReqPageMaxNum = Math.Max(1, (int)st.byMaxPageNum4);

				// Invite entries replace the cached list, even when the reply holds no entry.
				s_MyInviteMap.Clear();
				if(st.byNum5 > 0)
				{

					int num = st.byNum5;
					// Invite entries follow the result struct at 1 + size. Each becomes a card
					// keyed by its qwID1, with BySortID giving its reply position.
					HordeReq [] HordeReqs = xd_pack.ByteToStructArray<HordeReq>(data, 1+size, num);
					for(int ix = 0; ix < num; ++ix)
					{
						HordeReq o = HordeReqs[ix];
						HordeReqSCard dt = new HordeReqSCard();
						dt.BySortID = ix;
						dt.qwID1 = o.qwID1;
						dt.name = xd_gameware.BytesToStr(o.szName3);
						dt.byType4 = o.byType4;
						dt.nPower5 = o.nPower5;
						
						s_MyInviteMap.Add(o.qwID1, dt);
					}
				}
			}
			//ta人申请
			else if (st.byType3 == (int)_HORDE_OP.HORDE_OP_APPLY)
			{
				// Applications to the cached alliance. They are parsed exactly like invites, but
				// into s_HordeReqMap with its own page total, and are cleared even when the reply
				// holds no entry.
				HordeReqPageMaxNum = Math.Max(1, (int)st.byMaxPageNum4);

				s_HordeReqMap.Clear();
				if(st.byNum5 > 0)
				{
					
					int num = st.byNum5;
					HordeReq [] HordeReqs = xd_pack.ByteToStructArray<HordeReq>(data, 1+size, num);
					for(int ix = 0; ix < num; ++ix)
					{
						HordeReq o = HordeReqs[ix];
						HordeReqSCard dt = new HordeReqSCard();
						dt.BySortID = ix;
						dt.qwID1 = o.qwID1;
						dt.name = xd_gameware.BytesToStr(o.szName3);
						dt.byType4 = o.byType4;
						dt.nPower5 = o.nPower5;
						
						s_HordeReqMap.Add(o.qwID1, dt);
					}
				}
			}
			else if(st.byType3 == (int)_HORDE_OP.HORDE_OP_BUILD)
			{
				// Build entries are handed to FortressData together with their count. On an empty
				// reply that handler is not called, so the build map is cleared here directly.
				if(st.byNum5 > 0)
				{
					int num = st.byNum5;
					HordeBuild [] sts = xd_pack.ByteToStructArray<HordeBuild>(data, 1+size, num);
					FortressData.AckHordeBuildDataRst_get(ref sts,st.byNum5);
				}
				else
				{
					FortressData.s_HordeBuildMap.Clear();
				}
			}
			// The callback runs after any of the branches above, including a byType3 that matched
			// none of them.
			if(onAckGetHordeRst.isValid)
			{
				onAckGetHordeRst.Execute();	
			}
		}
		else
		{
			// On failure the error message is shown and the callback is skipped, but the Clear
			// below still runs.
			AckGetHordeDataRst_err(st.byRst2);
		}

		onAckGetHordeRst.Clear();
		M3Debuger.Log("stc_horde_get_rst:{0},{1}", 
		              GCBetter.X_SByteToString(st.byRst2),
		              GCBetter.X_ByteToString(st.byNum5));
	}
	
	//-------------------------------------------------------
	public static void ReqCreateHorde(string szName)
	{
		// default() zeroes every field first, so any field not assigned below goes out as zero.
		cts_horde_create_t req = default(cts_horde_create_t);
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_CREATE;
		
		byte [] bytes = xd_gameware.SafeStrToBytes(szName);
		int len = System.Math.Min(32, bytes.Length);
		req.szHordeName3 = new byte[32];
		Array.Copy(bytes, 0, req.szHordeName3, 0, len);
		
		// The nick is the first three bytes of the encoded name, placed in a 4-byte field whose
		// last byte stays 0. For example, a 6-byte name gives its first 3 bytes followed by a
		// zero.
		req.szHordeNick5 = new byte[4];
		Array.Copy(bytes, 0, req.szHordeNick5, 0, System.Math.Min(3, bytes.Length));

		// Plain creation sends icon colour, shape, pattern, open flag and byChg all as zero.
		req.byIconColor6 = 0;
		req.byIconShape7 = 0;
		req.byIconPat8 = 0;
		req.byOpen9 = 0;
		req.byChg10 = 0;

		M3UIWaiting.AddWaitingCmd(119);
		net.Send(req);
	}

	//-------------------------------------------------------
	public static void ReqCreateHordeWithSign(string szName, string nick, int byIconColor, int byIconShape,
	                                          int byIconPat, int byOpen, int byChg)
	{
		cts_horde_create_t req = default(cts_horde_create_t);
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_CREATE;
		
		byte [] bytes = xd_gameware.SafeStrToBytes(szName);
		int len = System.Math.Min(32, bytes.Length);
		req.szHordeName3 = new byte[32];
		Array.Copy(bytes, 0, req.szHordeName3, 0, len);

		byte [] bytes2 = xd_gameware.SafeStrToBytes(nick);
		req.szHordeNick5 = new byte[4];
		// Up to four nick bytes are copied here, so the whole field can be filled. Each icon and
		// flag argument is cast to byte.
		len = System.Math.Min(4, bytes2.Length);
		Array.Copy(bytes2, 0, req.szHordeNick5, 0, len);

		req.byIconColor6 = (byte)byIconColor;
		req.byIconShape7 = (byte)byIconShape;
		req.byIconPat8 = (byte)byIconPat;
		req.byOpen9 = (byte)byOpen;
		req.byChg10 = (byte)byChg;

		RstCreateHordeWithSignChg = (byChg == 1);

		M3UIWaiting.AddWaitingCmd(119);
		net.Send(req);
	}

	//-------------------------------------------------------
	public static void AckCreateHordeRst(byte [] data)
	{	
		stc_horde_create_rst_t st =  xd_pack.ByteToStruct<stc_horde_create_rst_t>(data,1);

		if(st.byRst2 == 0)
		{

			if(onAckCreateHordeRst.isValid)
			{
				onAckCreateHordeRst.Execute();
			}
		}
		else if(st.byRst2 == -4)
		{
			string text = mb.GetLangByTag("alliance_list_scene_money_require_tip");
			// The default of 500000 is used when the config entry is missing. A configured fVal
			// such as 1234.9 is cut to 1234 by the int cast.
			int sGongXiantToBuild = 500000;
			if(mb.cmndef_map.ContainsKey(_CMNDEF_ID_.ALLIANCE_GONGXIANDU_CREATE))
			{
				mb_cmndef Mbcmn =  mb.cmndef_map[_CMNDEF_ID_.ALLIANCE_GONGXIANDU_CREATE];
				sGongXiantToBuild = (int)Mbcmn.fVal;
			}
			// The threshold is inserted into the localized text through string.Format.
			string sstr = string.Format(text,sGongXiantToBuild);
			M3UIAck.GO_ack(sstr);
		}
		else if(st.byRst2 == -2)
		{
			string text = mb.GetLangByTag("you have alliance");
			M3UIAck.GO_ack(text);
		}
		else if(st.byRst2 == -3)
		{
			string text = mb.GetLangByTag("alliance name has been used");
			M3UIAck.GO_ack(text);
		}
		else if(st.byRst2 == -5)
		{
			string text = mb.GetLangByTag("alliance name length wrong");
			M3UIAck.GO_ack(text);
		}
		else if(st.byRst2 == -6)
		{
			string text = mb.GetLangByTag("alliance nick has been used");
			M3UIAck.GO_ack(text);
		}

		onAckCreateHordeRst.Clear();
		M3Debuger.Log("stc_horde_create_rst_t:{0},{1}", GCBetter.X_SByteToString(st.byRst2),st.qwHordeID3);
	}
	
	//-------------------------------------------------------
	public static void ReqOpHordeApply(int byOP,ulong qwObjID)
	{
		// Generic operation packet: byOP2 picks the operation, and the meaning of qwObjID3, byJob4
		// and wSkillID5 depends on it. Unused fields are sent as JOB_NULL or zero.
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.byOP2 = (byte)byOP;
		req.qwObjID3 = qwObjID;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqOpHordeInvite(int byOP, ulong qwObjID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)byOP;
		req.qwObjID3 = qwObjID;
		req.wSkillID5 = 0;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}

	//-------------------------------------------------------
	public static void ReqOpHordeJob(int byJob, ulong qwObjID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		// Changes a member's job. The new job goes in byJob4 and the target member in qwObjID3,
		// with the operation fixed to HORDE_OP_JOB.
		req.byJob4 = (byte)byJob;
		req.qwObjID3 = qwObjID;
		req.byOP2 = (int)_HORDE_OP.HORDE_OP_JOB;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}

	
	//-------------------------------------------------------
	public static void ReqOpHordeGather(int byResType, int byGem, int bySkillID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_GATHER;
		// Donation reuses the generic fields: resource type in qwObjID3, gem value in byJob4 and
		// skill ID in wSkillID5. For example, a byGem of 256 would be sent as 0.
		req.qwObjID3 = (UInt64)byResType;
		req.wSkillID5 = (UInt16)bySkillID;
		req.byJob4 = (byte)byGem;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqOpResetDonate()
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_DONATE_RESET;
		req.qwObjID3 = 0;
		req.wSkillID5 = 0;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	//-------------------------------------------------------
	public static void ReqOpGetGatherList()
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_GATHER_GET;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.qwObjID3 = 0;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqOpHordeGot(int SID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_GIVE;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;
		// The int-to-UInt64 cast sign-extends, so a SID of -1 is sent as 18446744073709551615.
		req.qwObjID3 = (UInt64)SID;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}

	//-------------------------------------------------------
	public static void ReqOpHordeGetChallenge(UInt64 qwID1)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_CHALLENGE;
		req.qwObjID3 = qwID1;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}

	//-------------------------------------------------------
	public static void ReqHordeSingle(int byOP, UInt64 qwObjID3)
	{
		// Sends any operation code with a single object ID, leaving the job and skill fields
		// empty.
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)byOP;
		req.qwObjID3 = qwObjID3;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	private static void AckHordeOperateRst_err(sbyte byRst)
	{	
		// The two tables are checked first, and the method returns on the first match. Only
		// unmatched codes reach the if-chain below, and codes matched nowhere show no message.
		int len = RST_outhorde.Length;
		for(int ix = 0; ix < len; ++ix)
		{
			if(byRst == RST_outhorde[ix])
			{
				string text = mb.GetLangByTag("you have no alliance");
				M3UIAck.GO_ack(text);
				return;
			}
		}
		
		len = RST_grant.Length;
		for(int ix = 0; ix < len; ++ix)
		{
			if(byRst == RST_grant[ix])
			{
				string text = mb.GetLangByTag("you are not master");
				M3UIAck.GO_ack(text);
				return;
			}
		}
		
		// Each remaining code, or pair of codes, maps to one localized message tag.
		if(byRst == -63)
		{
			string text = mb.GetLangByTag("you can not kick self");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -25 ||
		   byRst == -32)
		{
			string text = mb.GetLangByTag("you have alliance");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -3 ||
		   byRst == -55)
		{
			string text = mb.GetLangByTag("no vplayer");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -23 ||
		   byRst == -33)
		{
			string text = mb.GetLangByTag("alliance is null");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -4 ||
		   byRst == -56)
		{
			string text = mb.GetLangByTag("player already in alliance");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -85)
		{
			string text = mb.GetLangByTag("alliance officer is max");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -24 ||
		   byRst == -34)
		{
			string text = mb.GetLangByTag("alliance is full");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -54)
		{
			string text = mb.GetLangByTag("alliance is full not join");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -35)
		{
			string text = mb.GetLangByTag("alliance_list_have_apply");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -53)
		{
			string text = mb.GetLangByTag("alliance_list_apply_null");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -73)
		{
			string text = mb.GetLangByTag("leader can not quit");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -106)
		{
			string text = mb.GetLangByTag("resource limit");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -104)
		{
			string text = mb.GetLangByTag("allianceSkillDes");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -105)
		{
			string text = mb.GetLangByTag("today typeGive is max");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -126)
		{
			string text = mb.GetLangByTag("has been got award");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -123)
		{
			string text = mb.GetLangByTag("alliance_challenge_successed");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -124)
		{
			string text = mb.GetLangByTag("alliance_challenge_alive");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -125)
		{
			string text = mb.GetLangByTag("alliance_gongxiandu_limit");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -84)
		{
			string text = mb.GetLangByTag("player was in job");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -103)
		{
			string text = mb.GetLangByTag("allianceSkillLevelMax");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -107)
		{
			string text = mb.GetLangByTag("allianceTipDes1");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -64 ||
		   byRst == -83)
		{
			string text = mb.GetLangByTag("not same alliance");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -115)
		{
			string text = mb.GetLangByTag("cannot do alliance help");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -113)
		{
			string text = mb.GetLangByTag("you already send one alliance help");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -114)
		{
			string text = mb.GetLangByTag("you cannot send alliance help");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -116)
		{
			string text = mb.GetLangByTag("not enough gems");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -117)
		{
			string text = mb.GetLangByTag("you had send impeach once");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -118)
		{
			string text = mb.GetLangByTag("leader offline time is not enough");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -119)
		{
			string text = mb.GetLangByTag("troop_in_build");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -109)
		{
			string text = mb.GetLangByTag("donate_multiple");
			M3UIAck.GO_ack(text);
		}
		else if(byRst == -108)
		{
			string text = mb.GetLangByTag("donate_force_cd");
			M3UIAck.GO_ack(text);
		}
	}

	//-------------------------------------------------------
	public static void AckHordeOperateRst(byte [] data)
	{
		// Operation reply. Success is routed to a handler chosen by the echoed operation code,
		// byOP3.
		stc_horde_op_rst_t st =  xd_pack.ByteToStruct<stc_horde_op_rst_t>(data,1);

		if(st.byRst2 == 0)
		{
			// Handlers receive the whole array and the size of the result struct. They are not
			// passed 1 + size as the get reply uses.
			int offset = xd_gameware.getsize<stc_horde_op_rst_t>();
			
			// Operations not listed below run only the shared callback on success.
			if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_GATHER_GET)
			{
				HordeOperate.AckHordeOperateRst_gather_get(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_GATHER)
			{
				HordeOperate.AckHordeOperateRst_donate(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_DONATE_RESET)
			{
				HordeOperate.AckHordeOperateRst_donate_reset(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_QUIT)
			{
				// Leaving the alliance runs the kick handling first and then shows the
				// quit-success text.
				M3UIHorde.BeKickFromHorde();
				string text = mb.GetLangByTag("alliance_scene_quit_sucess");
				M3UIAck.GO_ack(text);
			}

			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_CHALLENGE)
			{
				HordeOperate.AckHordeOperateRst_got_get(data, offset);	
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_HHELP_GIVE_GET)
			{
				HordeHelpData.AckGetHordeOperateRst_help_got(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_HHELP_DO)
			{
				HordeHelpData.AckHordeOperateRst_help_do(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_GIFT_REQ)
			{
				HordeGiftData.AckHordeOperateRst_gift_get(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_IMPEACH)
			{		
				// Marks locally that this player has impeached, the same byImpeachSelf field that
				// a HORDE_OP_MY reply loads.
				HordeAnnounce.byImpeachSelf = 1;
				string text = mb.GetLangByTag("alliance_impeach_sucess");
				M3UIAck.GO_ack(text);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_STORAGE_GET)
			{
				FortressData.AckStorageGetRst_get(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_STORAGE_IN)
			{
				FortressData.AckStorageResInRst_get(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_STORAGE_OUT)
			{
				FortressData.AckStorageResOutRst_get(data, offset);
			}
			else if(st.byOP3 == (int)_HORDE_OP.HORDE_OP_BUILD_BREAK)
			{
				FortressData.AckHordeBuildBreakout_get(data, offset);
			}
		
			if(onAckHordeOperateRst.isValid)
			{
				onAckHordeOperateRst.Execute();	
			}
		}
		else
		{
			AckHordeOperateRst_err(st.byRst2);
		}
		
		onAckHordeOperateRst.Clear();
		M3Debuger.Log("stc_horde_op_rst_t:{0},{1}", GCBetter.X_SByteToString(st.byRst2),
		              GCBetter.X_ByteToString(st.byOP3));
	}

	//-------------------------------------------------------
	public static void AckHordeDataRst(byte [] data)
	{
		// Pushed change message. Here byRst2 carries the change type rather than a result code,
		// and no callback is involved.
		stc_horde_data_rst_t st =  xd_pack.ByteToStruct<stc_horde_data_rst_t>(data,1);

		// Handlers get the header size. The inline cases below read their own payload at 1 +
		// offset, past the command byte.
		int offset = xd_gameware.getsize<stc_horde_data_rst_t>();
		
		if(st.byRst2 ==(int)horde_change_type.MODIFY_APPLY_NEW)
		{
			HordePush.AckHordeDataRst_apply_new(data, offset);					
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_APPLY_CANCEL)
		{		
			HordePush.AckHordeDataRst_apply_cancel(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_APPLY_OPERATE)
		{
			// The ID is read with BitConverter, in machine byte order. The refresh runs only when
			// that ID is on the currently cached application page.
			UInt64 qwOperateID = BitConverter.ToUInt64(data, 1+offset);
			if(s_HordeReqMap.ContainsKey(qwOperateID))
			{
				M3HordeMan.StatsHordeApplyOperateRst(qwOperateID);
			}
		}
		else if(st.byRst2 ==(int)horde_change_type.REQ_TO_ADD)
		{
			// Joining: the alliance name and ID are stored in HordeAnnounce before the join
			// handling runs, so later member and apply requests use this ID.
			HordeReq sTo = xd_pack.ByteToStruct<HordeReq>(data,1+offset);
			HordeAnnounce.szName = xd_gameware.BytesToStr(sTo.szName3);
			HordeAnnounce.qwHordeID1 = sTo.qwID1;
			M3UIJoin.BeJoinFromHorde();
		}
		else if(st.byRst2 == (int)horde_change_type.REQ_FROM_ADD)
		{
			HordeReq sTo = xd_pack.ByteToStruct<HordeReq>(data,1+offset);
			// The entry is removed and the screens refreshed only when that alliance is on the
			// cached invite page; otherwise the push is ignored.
			if(s_MyInviteMap.ContainsKey(sTo.qwID1))
			{
				s_MyInviteMap.Remove(sTo.qwID1);
				M3UIJoin.StatsHordeApply_now();
				M3HordeSmp.StatsApplyButtonBiaoTi_now();
			}
		}
		else if(st.byRst2 == (int)horde_change_type.REQ_FORCE_QUIT)
		{
			string text = mb.GetLangByTag("alliance_scene_force_quit");
			// The message is built from HordeAnnounce.szName before BeKickFromHorde is called.
			string new_text = string.Format(text,HordeAnnounce.szName);
			M3UIAck.GO_ack(new_text);
			M3UIHorde.BeKickFromHorde();
		}
		else if(st.byRst2 ==(int)horde_change_type.REQ_DISMISS)
		{
			string text = mb.GetLangByTag("alliance_scene_dismiss_sucess");
			M3UIAck.GO_ack(text);
			M3UIHorde.BeKickFromHorde();
		}
		else if(st.byRst2 == (int)horde_change_type.REQ_JOB_MODIFY)
		{
			HordePush.AckHordeDataRst_setjob(data, offset);					
		}
		else if(st.byRst2 ==(int)horde_change_type.REQ_MAN_IN)
		{
			HordePush.AckHordeDataRst_manin(data, offset);					
		}
		else if(st.byRst2 ==(int)horde_change_type.REQ_MAN_OUT)
		{
			HordePush.AckHordeDataRst_manout(data, offset);				
		}

		else if(st.byRst2 ==(int)horde_change_type.REQ_MAN_KICK)
		{		
			HordePush.AckHordeDataRst_mankick(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.ORD_MODIFY_GATHER)
		{			
			HordePush.AckHordeDataRst_gather(data, offset);			
		}
		else if(st.byRst2 ==(int)horde_change_type.ORD_MODIFY_CHALLENGE)
		{
			HordePush.AckHordeDataRst_challenge(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.ORD_MODIFY_SetWord)
		{
			HordePush.AckHordeDataRst_setword(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_HHELP)
		{
			HordeHelpData.AckHordeDataRst_help_chg(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_HHELP_NEW)
		{
			HordeHelpData.AckHordeDataRst_help_new(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_HHELP_DEL)
		{
			HordeHelpData.AckHordeDataRst_help_del(data, offset);
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_GIFT_NEW)
		{
			HordeGiftData.AckHordeOperateRst_gift_new(data, offset);	
		}
		else if(st.byRst2 ==(int)horde_change_type.MODIFY_IMPEACH_NOTICE)
		{
			HordeOperate.AckHordeDataRst_impeach(data, offset);
		}
		else if(st.byRst2 == (int)horde_change_type.MODIFY_CANOTCE_CASHIER)
		{
			HordeOperate.AckHordeDataRst_setoffice(data, offset);		
		}

		// Change types not matched above are only logged.
		M3Debuger.Log("stc_horde_data_rst_t:{0}", GCBetter.X_SByteToString(st.byRst2));
	}
	
	//-------------------------------------------------------
	public static void ReqOpHordeHelpGot(int byType, int byPagId, int byPagNum)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		// The help list packs its query into generic fields: type in qwObjID3, page count in
		// byJob4 and page index in wSkillID5. The UInt16 cast keeps only the low 16 bits, so a
		// page index of 65536 is sent as 0.
		req.byOP2 = (int)_HORDE_OP.HORDE_HHELP_GIVE_GET;

		req.qwObjID3 = (UInt64)byType;
		req.byJob4 = (byte)byPagNum;
		req.wSkillID5 = (UInt16)byPagId;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqOpHordeHelp(UInt64 qwTEID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		// Same field layout as ReqOpHordeHelpDo below. Only the operation code differs, and the
		// task ID goes in qwObjID3.
		req.byOP2 = (int)_HORDE_OP.HORDE_HHELP;
		req.qwObjID3 = qwTEID;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
	
	//-------------------------------------------------------
	public static void ReqOpHordeHelpDo(UInt64 qwTEID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (int)_HORDE_OP.HORDE_HHELP_DO;
		req.qwObjID3 = qwTEID;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;
		
		M3UIWaiting.AddWaitingCmd(121);
		net.Send( req );
	}
}
