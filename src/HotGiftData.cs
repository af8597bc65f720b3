using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The limited gift packs on sale, by pack, and the check asked of the server before a purchase
/// (tryiap): the purchase goes ahead only when the server allows it.
/// </summary>
public class HotGiftData : MonoBehaviour
{
	public static Dictionary<int, HotGiftSCard> s_HotGiftMap = new Dictionary<int, HotGiftSCard>();

	/// <summary>
	/// One-shot: cleared after each tryiap reply.
	/// </summary>
	static EventDelegate onAckTryIAPRst = new EventDelegate();

	public static void SetOnTryIAPRst(EventDelegate.Callback del)
	{
		onAckTryIAPRst = new EventDelegate(del);
	}

	/// <summary>
	/// Asks whether purchase byID may be made now.
	/// </summary>
	public static void tryiap(int byID)
	{
		cts_char_tryiap_t req;
		req.byCmd1 = 153;
		req.byID2 = (byte)byID;
		M3UIWaiting.AddWaitingCmd(153);
		net.Send(req);
	}

	/// <summary>
	/// On success the listener goes on with the purchase; a refusal (bought the most times,
	/// unknown purchase, event over) is shown and the purchase is not made.
	/// </summary>
	public static void AckTryIAPRst(byte[] data)
	{
		stc_char_tryiap_rst_t rst = xd_pack.ByteToStruct<stc_char_tryiap_rst_t>(data, 1);
		if (rst.byRst2 == (int)stc_char_tryiap_rst_t.rst.rst_ok)
		{
			if (onAckTryIAPRst.isValid)
			{
				onAckTryIAPRst.Execute();
			}
		}
		else
		{
			M3UIAck.GO_ack(mb.GetLangByTag("unknown_error"));
		}
		onAckTryIAPRst.Clear();
		M3Debuger.Log("stc_char_tryiap_rst_t:{0}", GCBetter.X_SByteToString(rst.byRst2));
	}
}
