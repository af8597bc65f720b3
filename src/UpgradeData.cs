using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Requests that act on any running timer (finish now, finish with an item, cancel), the reload of
/// the character data, and the daily claims (month card and the like). Reply callbacks of
/// finish and cancel are one-shot: the Ack clears them after every reply, success or not.
/// </summary>
public class UpgradeData : MonoBehaviour
{
	public delegate void F_AckTEBuildFiniteRst();
	public delegate void F_AckTEBuildCancelRst();
	public static F_AckTEBuildFiniteRst onAckTEBuildFiniteRst;
	public static F_AckTEBuildCancelRst onAckTEBuildCancelRst;

	/// <summary>
	/// Run when the character data reply (stc_char_load_rst) has been taken in.
	/// </summary>
	static List<EventDelegate> onChaLoadRst = new List<EventDelegate>();

	/// <summary>
	/// Set replaces the listeners of the load reply by this one.
	/// </summary>
	public static void SetOnChaLoadRst(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Set(onChaLoadRst, del, oneShot);
	}

	/// <summary>
	/// Add chains this listener after those already set.
	/// </summary>
	public static void AddOnChaLoadRst(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Add(onChaLoadRst, del, oneShot);
	}

	/// <summary>
	/// Runs the load-reply listeners; called once the reply's data is in place.
	/// </summary>
	public static void AckOnChaLoadRstEvent()
	{
		if (EventDelegate.IsValid(onChaLoadRst))
		{
			EventDelegate.Execute(onChaLoadRst);
		}
	}

	/// <summary>
	/// Asks the server again for the character's data (the lite load).
	/// </summary>
	public static void ReqGetSmpData_now()
	{
		cts_char_load_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_load;
		pkt.qwCharID2 = ChaID.qwCharID;
		pkt.byMode3 = (byte)cts_char_load_t.mode.lite;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_load);
		net.Send(pkt);
	}

	#region 完成 (finish a timer now)
	/// <summary>
	/// Finishes the timer at once, paid in gems (or free under the VIP free time).
	/// </summary>
	public static void ReqTEBuildFinite(ulong qwTEID)
	{
		ReqTEBuildFiniteByProp(qwTEID, 0);
	}

	/// <summary>
	/// Finishes the timer with a speed-up item; nItemID 0 pays with gems instead.
	/// </summary>
	public static void ReqTEBuildFiniteByProp(ulong qwTEID, int nItemID)
	{
		cts_char_finte_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_finte;
		pkt.qwTEID2 = qwTEID;
		pkt.nItemID3 = nItemID;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_finte);
		net.Send(pkt);
	}

	/// <summary>
	/// rst_ok (1) and rst_te (0, the timer had ended already) both leave the timer finished: the
	/// gems wGem3 are taken off and the callback runs; rst_gem (-2): not enough gems.
	/// </summary>
	public static void AckTEBuildFiniteRst(byte[] data)
	{
		stc_char_finte_rst_t rst = xd_pack.ByteToStruct<stc_char_finte_rst_t>(data, 1);
		if (rst.byRst2 >= (sbyte)stc_char_finte_rst_t.rst.rst_te)
		{
			if (rst.wGem3 > 0)
			{
				M3GameTe.Deduct_buyxx(rst.wGem3);
			}
			if (onAckTEBuildFiniteRst != null)
			{
				onAckTEBuildFiniteRst();
			}
		}
		else if (rst.byRst2 == (sbyte)stc_char_finte_rst_t.rst.rst_gem)
		{
			string title = mb.GetLangByTag("no enough gems");
			M3UIAck.GO_ack(title, null);
		}
		onAckTEBuildFiniteRst = null;
		M3Debuger.Log("stc_char_finte_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion

	#region 取消 (cancel a timer)
	/// <summary>
	/// byTEType: 0 a running timer, 1 one waiting in the queue (cts_char_cancelte_t.type).
	/// </summary>
	public static void ReqTEBuildCancel(ulong qwTEID, int byTEType)
	{
		cts_char_cancelte_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_cancelte;
		pkt.qwTEID2 = qwTEID;
		pkt.byTEType3 = (byte)byTEType;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_cancelte);
		net.Send(pkt);
	}

	/// <summary>
	/// rst_ok (1) and rst_te (0, the timer was gone already) both leave the timer gone, so the
	/// callback runs; rst_lock (-2): it can not be cancelled any more.
	/// </summary>
	public static void AckTEBuildCancelRst(byte[] data)
	{
		stc_char_cancelte_rst_t rst = xd_pack.ByteToStruct<stc_char_cancelte_rst_t>(data, 1);
		if (rst.byRst2 >= (sbyte)stc_char_cancelte_rst_t.rst.rst_te)
		{
			if (onAckTEBuildCancelRst != null)
			{
				onAckTEBuildCancelRst();
			}
		}
		else if (rst.byRst2 == (sbyte)stc_char_cancelte_rst_t.rst.rst_lock)
		{
			string title = mb.GetLangByTag("unknown_error");
			M3UIAck.GO_ack(title, null);
		}
		onAckTEBuildCancelRst = null;
		M3Debuger.Log("stc_char_cancelte_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion

	#region 领取 (daily claims)
	/// <summary>
	/// Claims what mode byMode (cts_char_gotxx_t.mode) gives: 1 the month card's daily gems, 3 the
	/// timed gift, 101.. the gift tiers.
	/// </summary>
	public static void ReqGotxx(int byMode)
	{
		cts_char_gotxx_t pkt;
		pkt.byCmd1 = (byte)cts.cts_char_gotxx;
		pkt.byMode2 = (byte)byMode;
		M3UIWaiting.AddWaitingCmd((int)cts.cts_char_gotxx);
		net.Send(pkt);
	}

	/// <summary>
	/// The loot (bySize4 bytes of loot text) follows the result struct. The timed gift goes to
	/// OnlineData; any other mode is added to the player and shown; the month card is marked as
	/// taken for today.
	/// </summary>
	public static void AckGotxxRst(byte[] data)
	{
		stc_char_gotxx_rst_t rst = xd_pack.ByteToStruct<stc_char_gotxx_rst_t>(data, 1);
		if (rst.byRst2 == 0)
		{
			int baseSize = xd_gameware.getsize<stc_char_gotxx_rst_t>();
			byte[] lootBytes = new byte[rst.bySize4];
			Array.Copy(data, baseSize + 1, lootBytes, 0, rst.bySize4);

			if (rst.byMode3 == (byte)cts_char_gotxx_t.mode.timegot)
			{
				OnlineData.AckGiftTimeRst_gotxx(lootBytes);
			}
			else
			{
				if (rst.byMode3 == (byte)cts_char_gotxx_t.mode.monthcard)
				{
					ChaID.sData.byMonthCardGot90 = 1;
				}
				string lootR = M3CC_LOOTS.StatsLootToBundle_x1(lootBytes);
				if (!string.IsNullOrEmpty(lootR))
				{
					string notes = mb.GetLangByTag("daily_lotto_tip_10");
					M3GotxxIntro.g_rept(notes, lootR);
				}
				M3UIGem.ForceUpdateMonth_now();
			}
		}
		else if (rst.byRst2 == (sbyte)stc_char_gotxx_rst_t.rst.rst_null)
		{
			string title = mb.GetLangByTag("unknown_error");
			M3UIAck.GO_ack(title, null);
		}
		M3Debuger.Log("stc_char_gotxx_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
	#endregion
}
