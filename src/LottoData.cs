using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lottery (how many draws of each pool are used today, and a draw) and the daily sign-in
/// rewards. The state itself is kept in SLottoSCard; the replies fill it and call the listeners.
/// </summary>
public class LottoData : MonoBehaviour
{
	public delegate void F_AckLottoStartRst();
	public delegate void F_AckBoonGotRst();

	/// <summary>
	/// One-shot reply callbacks: each is cleared after its reply, whether the request succeeded or
	/// not, so a caller sets it again before every request.
	/// </summary>
	public static F_AckLottoStartRst onAckLottoStartRst;
	public static F_AckBoonGotRst onAckBoonGotRst;

	static List<EventDelegate> onAckLottoGetRst = new List<EventDelegate>();

	/// <summary>
	/// Replaces the listeners of the draw counts reply with del; oneShot drops it after one reply.
	/// </summary>
	public static void SetOnLottoGetRst(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Set(onAckLottoGetRst, del, oneShot);
	}

	/// <summary>
	/// Asks for today's draw counts of each pool.
	/// </summary>
	public static void ReqGetLotto()
	{
		cts_char_lotget_t req;
		req.byCmd1 = 111;
		M3UIWaiting.AddWaitingCmd(111);
		net.Send(req);
	}

	public static void AckGetLottoRst(byte[] data)
	{
		stc_char_lotget_rst_t rst = xd_pack.ByteToStruct<stc_char_lotget_rst_t>(data, 1);
		if (rst.byRst2 == (int)stc_char_lotget_rst_t.rst.rst_ok)
		{
			SLottoSCard.byLotFree3 = rst.byLotFree3;
			SLottoSCard.byLotAdv4 = rst.byLotAdv4;
			SLottoSCard.wLotAct6 = rst.wLotAct6;
			if (EventDelegate.IsValid(onAckLottoGetRst))
			{
				EventDelegate.Execute(onAckLottoGetRst);
			}
		}
		M3Debuger.Log("stc_char_lotget_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}

	/// <summary>
	/// Draws once from pool byID (cts_char_lotstart_t.id: 1 normal, 2 advanced, 3 luxury, 10 the
	/// event pool).
	/// </summary>
	public static void ReqLottoStart(int byID)
	{
		cts_char_lotstart_t req;
		req.byCmd1 = 112;
		req.byID2 = (byte)byID;
		M3UIWaiting.AddWaitingCmd(112);
		net.Send(req);
	}

	/// <summary>
	/// The draw's prize is put in the bag and shown; the caller's callback then takes the price
	/// and counts the draw.
	/// </summary>
	public static void AckLottoStartRst(byte[] data)
	{
		stc_char_lotstart_rst_t rst = xd_pack.ByteToStruct<stc_char_lotstart_rst_t>(data, 1);
		if (rst.byRst2 == (int)stc_char_lotstart_rst_t.rst.rst_ok)
		{
			if (rst.nItemID3 > 0 && rst.wItemNum4 > 0)
			{
				PropData.SetPropCount_deduct(rst.nItemID3, rst.wItemNum4, false);
				string szLoot = string.Format("{0}*{1}*{2}", 1, rst.wItemNum4, rst.nItemID3);
				M3GotxxIntro.g_rept(mb.GetLangByTag("daily_lotto_tip_10"), szLoot);
			}
			if (onAckLottoStartRst != null)
			{
				onAckLottoStartRst();
			}
		}
		else if (rst.byRst2 == (int)stc_char_lotstart_rst_t.rst.rst_gem)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("pleaseBuyGem"));
		}
		else
		{
			M3UIAck.GO_ack(mb.GetLangByTag("unknown_error"));
		}
		onAckLottoStartRst = null;
		M3Debuger.Log("stc_char_lotstart_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}

	/// <summary>
	/// The sign-in request (cts_task_daily_t): byOP 0 asks for the sign-in state, 1 claims today's
	/// reward, 7, 15 and 26 the bonus for that many days signed in.
	/// </summary>
	public static void ReqGetDayAward(int byOP)
	{
		cts_task_daily_t req;
		req.byCmd1 = 35;
		req.byOP2 = (byte)byOP;
		M3UIWaiting.AddWaitingCmd(35);
		net.Send(req);
	}

	/// <summary>
	/// The sign-in state goes into SLottoSCard; a claim (byOP3 not 0) also adds that day's reward
	/// (its daily table row: today's for op_got, else the day-count row) to the player. The claim's
	/// callback, else the sign-in tab, then shows it.
	/// </summary>
	public static void AckGetDayAwardRst(byte[] data)
	{
		stc_task_daily_rst_t rst = xd_pack.ByteToStruct<stc_task_daily_rst_t>(data, 1);
		if (rst.byRst2 == (int)stc_task_daily_rst_t.rst.rst_ok)
		{
			int got = rst.byOP3 == (byte)cts_task_daily_t.op.op_got ? rst.byBoonCurID4 : rst.byOP3;
			SLottoSCard.byBoonCurID = rst.byBoonCurID4;
			SLottoSCard.byBoonNextID = rst.byBoonNextID5;
			SLottoSCard.byGot = rst.byGot6;
			SLottoSCard.wSignin7 = rst.wSignin7;
			SLottoSCard.bySignin7d = rst.bySignin7d8;
			SLottoSCard.bySignin15d = rst.bySignin15d9;
			SLottoSCard.bySignin26d = rst.bySignin26d10;
			mb_daily row;
			if (rst.byOP3 != (byte)cts_task_daily_t.op.op_flush && mb.daily_map.TryGetValue(got, out row))
			{
				// the row as a loot text: VIP points (14), gems (2), then items and ships (1)
				string szLoot = string.Format("14*{0}*0,2*{1}*0", row.nVipPoint, row.nDiamond);
				for (int i = 0; i + 1 < row.propList.Length; i += 2)
				{
					szLoot += string.Format(",1*{0}*{1}", row.propList[i + 1], row.propList[i]);
				}
				M3CC_LOOTS.StatsLootToBundle_x2(szLoot);
			}
			if (onAckBoonGotRst != null)
			{
				onAckBoonGotRst();
			}
			else
			{
				M3UILotto.StatsGetDayAward_now();
			}
		}
		else
		{
			M3UIAck.GO_ack(mb.GetLangByTag("unknown_error"));
		}
		onAckBoonGotRst = null;
		M3Debuger.Log("stc_task_daily_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}

	/// <summary>
	/// VIP points changed: the VIP level is the highest one whose price (mb_vip.payGem) the gems
	/// bought and the VIP points reach, as the VIP page counts them.
	/// </summary>
	public static void StatsUpdateVipLevel()
	{
		int tPurchased = ChaID.sData.nTotalGem79 + ChaID.sData.nVIPPoint117;
		int level = ChaID.sData.byVIP12;
		foreach (mb_vip row in mb.vip_map.Values)
		{
			if (row.nID > level && row.payGem <= tPurchased)
			{
				level = row.nID;
			}
		}
		ChaID.sData.byVIP12 = (byte)level;
	}
}
