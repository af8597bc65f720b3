using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The alliance gifts the player owns, by gift id, and the requests to list and open them. Both
/// requests are the alliance gift operation: object id 0 asks for the whole list, a gift id opens
/// one of that gift. Handlers get the raw packet and the size of the reply header, so records start
/// at 1 + offset (byte 0 is the command).
/// </summary>
public class HordeGiftData : MonoBehaviour
{
	public static Dictionary<int, HordeGiftSCard> s_HordeGiftMap = new Dictionary<int, HordeGiftSCard>();

	/// <summary>
	/// The gifts the gift window lists, by gift id.
	/// </summary>
	public static List<HordeGiftSCard> IDs = new List<HordeGiftSCard>();

	/// <summary>
	/// The gift the last request opened, 0 when it asked for the whole list; the reply is read
	/// accordingly.
	/// </summary>
	static int s_ReqGiftID = 0;

	public static void ReqHordeGiftGot()
	{
		ReqHordeGift(0);
	}

	public static void ReqHordeGiftGotxx(int nGiftID)
	{
		ReqHordeGift(nGiftID);
	}

	private static void ReqHordeGift(int nGiftID)
	{
		cts_horde_op_t req;
		req.byCmd1 = (byte)_GAME_CMD.STC_HORDE_OP;
		req.byOP2 = (byte)_HORDE_OP.HORDE_OP_GIFT_REQ;
		req.qwObjID3 = (UInt64)nGiftID;
		req.byJob4 = (int)_HORDE_JOB.JOB_NULL;
		req.wSkillID5 = 0;
		s_ReqGiftID = nGiftID;

		M3UIWaiting.AddWaitingCmd(121);
		net.Send(req);
	}

	/// <summary>
	/// Reply to a gift request: HordeGetGift (a count) and that many HordeGift records. The list
	/// reply replaces what is known; an open reply carries the gifts that changed.
	/// </summary>
	public static void AckHordeOperateRst_gift_get(byte[] data, int offset)
	{
		HordeGetGift st = xd_pack.ByteToStruct<HordeGetGift>(data, 1 + offset);
		int size = xd_gameware.getsize<HordeGetGift>();
		if (s_ReqGiftID == 0)
		{
			s_HordeGiftMap.Clear();
		}
		HordeGift[] sts = xd_pack.ByteToStructArray<HordeGift>(data, 1 + offset + size, st.nNum1);
		for (int i = 0; i < st.nNum1; ++i)
		{
			SetGift(sts[i].nGiftID1, sts[i].nNum2);
		}
		if (s_ReqGiftID == 0)
		{
			M3HordeGift.SetOnHordeGiftGotTrue();
		}
		else
		{
			M3HordeGift.StatsHordeGiftUpdateOnSCard(s_ReqGiftID);
		}
		s_ReqGiftID = 0;
		M3UIHorde.StatsHordeGiftMarker();
	}

	/// <summary>
	/// The alliance gave the player a gift (a HordeGift record with the count now owned).
	/// </summary>
	public static void AckHordeOperateRst_gift_new(byte[] data, int offset)
	{
		HordeGift o = xd_pack.ByteToStruct<HordeGift>(data, 1 + offset);
		SetGift(o.nGiftID1, o.nNum2);
		M3HordeGift.StatsHordeGiftUpdateOnSCard(o.nGiftID1);
		M3UIHorde.StatsHordeGiftMarker();
	}

	private static void SetGift(int nGiftID, int num)
	{
		HordeGiftSCard card;
		if (!s_HordeGiftMap.TryGetValue(nGiftID, out card))
		{
			card = new HordeGiftSCard();
			card.nGiftID = nGiftID;
			s_HordeGiftMap.Add(nGiftID, card);
		}
		card.num = num;
	}

	/// <summary>
	/// Gifts waiting to be opened, of every kind.
	/// </summary>
	public static int GetHordeGiftNum()
	{
		int num = 0;
		foreach (HordeGiftSCard card in s_HordeGiftMap.Values)
		{
			num += card.num;
		}
		return num;
	}

	public static void CopyHordeGiftToList()
	{
		IDs.Clear();
		IDs.AddRange(s_HordeGiftMap.Values);
		IDs.Sort(GiftLowToHigh);
	}

	private static int GiftLowToHigh(HordeGiftSCard x, HordeGiftSCard y)
	{
		return x.nGiftID.CompareTo(y.nGiftID);
	}

	public static int GetMAX()
	{
		return IDs.Count;
	}

	/// <summary>
	/// The gift at item, or null when item is outside the list.
	/// </summary>
	public static HordeGiftSCard GetGift(int item)
	{
		if (item < 0 || item >= IDs.Count)
		{
			return null;
		}
		return IDs[item];
	}
}
