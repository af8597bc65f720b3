/*
 * Tracks which fund-plan, level-gift and daily-recharge rewards the player has claimed, and
 * handles the fund request and reply. ReqFundID sends a request. AckGetFundData parses the reply:
 * it either records one claim through AckGetFundData_fund_op or replaces a whole map from a list
 * payload, then tells the matching frame to refresh. M3FundItem reads the three maps to decide
 * whether a row shows as claimed. A caller sets onAckFundGotRst before sending, and the reply
 * handler clears it after any reply.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 协议: CTS_CHAR_FUND
 * */
public static class FundSData
{
	public delegate void F_onAckFundGotRst();
	
	/// <summary>
	/// Keyed by fund ID; readers only test ContainsKey, so the stored struct's other fields do not
	/// affect the claimed state.
	/// </summary>
	public static Dictionary<int,fund> s_FundMap;
	public static Dictionary<int,levelgift> s_LevelGiftMap;
	public static Dictionary<int,recharge> s_RechargeMap;
	
	/// <summary>
	/// A single slot, not a list, so a newer assignment replaces a pending one; it is invoked only
	/// on a successful reply.
	/// </summary>
	public static F_onAckFundGotRst onAckFundGotRst;
	
	static FundSData()
	{
		s_FundMap = new Dictionary<int, fund>(10);
		s_LevelGiftMap = new Dictionary<int, levelgift>(5);
		s_RechargeMap = new Dictionary<int, recharge>(8);
	}
	
	/**
	 * 请求获取
	 * */
	public static void ReqFundID(int nID, int byType)
	{
		cts_char_fund_t pkgAsk;
		pkgAsk.byCmd1 = 144;
		pkgAsk.byOP2 = (byte)byType;
		pkgAsk.nID3 = nID;
		
		// Marks command 144 as awaited before sending; this matches the byCmd1 value set above.
		M3UIWaiting.AddWaitingCmd(144);
		net.Send(pkgAsk);
	}
	
	/// <summary>
	/// Op 1 records whether the fund plan is started (a positive gem count) and deducts that many
	/// gems. Ops 2, 11 and 21 grant the configured reward, show it and mark the ID claimed, and IDs
	/// missing from the config tables are ignored. For op 2 with nGems 500, the reward string is
	/// "2*500*0".
	/// </summary>
	private static void AckGetFundData_fund_op(int byOP3, int nID4, int nGem5)
	{
		switch (byOP3)
		{
			case 1: M3CC_FUNDIN.SFundIsStarted = (0<nGem5); if (0<nGem5){M3GameTe.Deduct_buyxx(nGem5);} break;
			case 2://CTS_FUND_0_FUNDPLAN
			if (mb_fund_sp.fund_map.ContainsKey(nID4))
			{
				mb_fund fd = mb_fund_sp.fund_map[nID4];
				string szChest = string.Format("{0}*{1}*0", 2, fd.nGems);
				M3CC_LOOTS.StatsLootToBundle_x2(szChest);
				
				string szLang = mb.GetLangByTag("daily_lotto_tip_10");
				M3GotxxIntro.g_rept(szLang, szChest);
				
				fund fd1;
				fd1.nID1 = nID4;
				// Guarded because Dictionary.Add throws on a duplicate key, for example when the
				// ID is already loaded from a list reply.
				if (!s_FundMap.ContainsKey(nID4)){s_FundMap.Add(nID4,fd1);}
			}break;
			case 11://CTS_FUND_2_LEVELGIFT
			if (mb_fund_sp.level_gift_map.ContainsKey(nID4))
			{
				mb_level_gift lg0 = mb_fund_sp.level_gift_map[nID4];
				M3CC_LOOTS.StatsLootToBundle_x2(lg0.szGifts);
				
				string szLang = mb.GetLangByTag("daily_lotto_tip_10");
				M3GotxxIntro.g_rept(szLang, lg0.szGifts);
				
				levelgift lg1;
				lg1.nID1 = nID4;
				if (!s_LevelGiftMap.ContainsKey(nID4)){s_LevelGiftMap.Add(nID4,lg1);}
			}break;
			case 21://CTS_FUNDIN_21_DAILYRECHARGE
			if (mb_fund_sp.recharge_map.ContainsKey(nID4))
			{
				mb_recharge rg0 = mb_fund_sp.recharge_map[nID4];
				M3CC_LOOTS.StatsLootToBundle_x2(rg0.szGifts);
				
				string szLang = mb.GetLangByTag("daily_lotto_tip_10");
				M3GotxxIntro.g_rept(szLang, rg0.szGifts);
				
				recharge rg1;
				rg1.nID1 = nID4;
				if (!s_RechargeMap.ContainsKey(nID4)){s_RechargeMap.Add(nID4,rg1);}
			}break;
		}
	}
	
	/**
	 * 获取成长基金
	 * */
	public static void AckGetFundData(byte[] data)
	{
		// The header struct starts at byte offset 1, and any list entries follow right after it,
		// at 1 + its size.
		stc_char_fund_rst_t rst0 = xd_pack.ByteToStruct<stc_char_fund_rst_t>(data, 1);
		if (0x00 == rst0.byRst2)
		{
			AckGetFundData_fund_op(rst0.byOP3, rst0.nID4, rst0.nGem5);
			
			int nGotNum = (int)rst0.byNum6;
			int nSizeOf = xd_gameware.getsize<stc_char_fund_rst_t>();
			
			if (0x00 == rst0.byOP3) //CTS_FUND_0_FUNDPLAN			fund
			{				
				// A list reply replaces the whole map instead of merging. A duplicate ID inside
				// the payload would make Add throw.
				s_FundMap.Clear();
				fund[] fd0 = (fund[])xd_pack.ByteToStructArray<fund>(data, 1+nSizeOf, nGotNum);
				for (int istab = 0; istab < nGotNum; ++istab)
				{
					fund fd1 = fd0[istab];
					s_FundMap.Add(fd1.nID1, fd1);
				}
				
				M3CC_FUNDIN.SFundIsStarted = (0<rst0.nGem5);
				M3Fundin.StatsFundinState();
			}
			else if (10 == rst0.byOP3) //CTS_FUN_2_LEVELGIFT			fund
			{
				s_LevelGiftMap.Clear();
				levelgift[] lg0 = (levelgift[])xd_pack.ByteToStructArray<levelgift>(data, 1+nSizeOf, nGotNum);
				for (int istab = 0; istab < nGotNum; ++istab)
				{
					levelgift lg1 = lg0[istab];
					s_LevelGiftMap.Add(lg1.nID1, lg1);
				}
				
				M3FundLvlup.StatsFundLvlupState();
			}
			else if (20 == rst0.byOP3) //CTS_FUNDIN_21_DAILYRECHARGE	fund
			{
				s_RechargeMap.Clear();
				recharge[] rg0 = (recharge[])xd_pack.ByteToStructArray<recharge>(data, 1+nSizeOf, nGotNum);
				for (int istab = 0; istab < nGotNum; ++istab)
				{
					recharge rg1 = rg0[istab];
					s_RechargeMap.Add(rg1.nID1, rg1);
				}
				
				M3FundDailybuy.StatsFundDailybuyState();
			}
			
			// Error replies skip this and show a localized message instead.
			if (null != onAckFundGotRst)
			{
				onAckFundGotRst();
			}
		}
		else if (-5 == rst0.byRst2) //(-5 == byRst2)
		{
			string szLang = mb.GetLangByTag("fund_null");
			M3UIAck.GO_ack(szLang, null);
		}
		else if (-3 == rst0.byRst2) //(-3 == byRst2)
		{
			string szLang = mb.GetLangByTag("not enough gems");
			M3UIAck.GO_ack(szLang, null);
		}
		else if (-6 == rst0.byRst2) //(-6 == byRst2)
		{
			string szLang = mb.GetLangByTag("fund_level");
			M3UIAck.GO_ack(szLang, null);
		}
		else if (-4 == rst0.byRst2) //(-4 == byRst2)
		{
			string szLang = mb.GetLangByTag("fund_get");
			M3UIAck.GO_ack(szLang, null);
		}
		else if (-2 == rst0.byRst2) //(-2 == byRst2)
		{
			string szLang = mb.GetLangByTag("fund_start");
			M3UIAck.GO_ack(szLang, null);
		}
		
		// Cleared on every reply, success or error, so a row's callback cannot fire for a later
		// response.
		onAckFundGotRst = null;
		M3Debuger.Log("stc_char_fund_rst_t:{0},{1}", GCBetter.X_ByteToString(rst0.byOP3), GCBetter.X_SByteToString(rst0.byRst2));
	}
}
