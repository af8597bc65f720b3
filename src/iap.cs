using System.Collections.Generic;
using UnityEngine;

// Stands in for the phone's store and SDK bridge (native iOS/Android code behind the "IAP" scene
// object): push token, the AnySDK login, native commands and in-app purchases. There is no phone
// and no store here, so nothing is ever paid: a purchase answers unpaid and no bill comes from
// it. Only AddBill, which the game never calls (a test may), hands over a paid bill.

/// <summary>
/// The bridge to the phone's store and SDK, on the scene object "IAP" (xd_gameware.SendMessage).
/// </summary>
public class iap : MonoBehaviour
{
	static iap s_instance;
	Queue<byte[]> m_bills = new Queue<byte[]>();

	/// <summary>
	/// The bridge; made on the scene object "IAP" the first time it is asked for.
	/// </summary>
	public static iap instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("IAP");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<iap>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
	}

	/// <summary>
	/// The device's push-notification token, null while it has none (here always: no push
	/// service).
	/// </summary>
	public static string GetDevToken()
	{
		return null;
	}

	/// <summary>
	/// Starts the AnySDK login SDK. There is no SDK here.
	/// </summary>
	public void AnySDK_Init()
	{
	}

	/// <summary>
	/// A command to the phone. "lang": the device's language, 1 other, 2 simplified Chinese, 3
	/// traditional Chinese. Commands the phone would act on ("share"...) or ask its store about
	/// ("govapp": review mode) answer 0, as no phone or store is here.
	/// </summary>
	public int do_cmd(string cmd, string arg)
	{
		if (cmd == "lang")
		{
			switch (Application.systemLanguage.ToString())
			{
			case "Chinese":
			case "ChineseSimplified":
				return 2;
			case "ChineseTraditional":
				return 3;
			default:
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Buys gems (sent as a message with the store's item). No store: the purchase is not paid
	/// and leaves no bill.
	/// </summary>
	public void BuyDiamond(object item)
	{
		M3Debuger.Log("iap: no store, purchase {0} not paid", item);
	}

	/// <summary>
	/// A bill (receipt) of a paid purchase, for CheckBill to send to the server. The game never
	/// calls this.
	/// </summary>
	public void AddBill(byte[] bill)
	{
		m_bills.Enqueue(bill);
	}

	/// <summary>
	/// The next bill not yet sent to the server, null when there is none.
	/// </summary>
	public byte[] TakeBill()
	{
		return m_bills.Count > 0 ? m_bills.Dequeue() : null;
	}
}
