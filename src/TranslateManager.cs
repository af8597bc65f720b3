/*
 * Caches chat translations. Trans returns a stored result, or returns the original text and queues
 * a fetch. MyTrans asks the translation server over HTTP and saves the reply, and FixedUpdate
 * shrinks the cache every two minutes. Awake stores the instance that Trans uses to start fetches,
 * so that component must exist before Trans is called.
 */
using UnityEngine;
using System.Collections;
using BestHTTP;
using ArabicSupport;

public class TranslateManager : MonoBehaviour
{
	static TranslateManager instTranslator;

	#region Translate
	static int SLastKickTime = 0;
	void Awake()
	{
		SLastKickTime = xd_gameware.GetCurTime();
		
		instTranslator = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public static bool CheckGotoTrans(string s1)
	{
		foreach (ChatSTrans sDe in ChatData.s_ChatSTrans)
		{
			if (string.Compare(s1, sDe.sFrom) == 0)
			{
				if (sDe.status == ChatSTrans.k_status_ok ||
				    sDe.status == ChatSTrans.k_status_wait)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public IEnumerator MyTrans(string to, string q)
	{
		if (string.IsNullOrEmpty(to))
			to = xd_gameware.GetCurLang();
		
		HTTPRequest req = null;
		yield return StartCoroutine( req = patcher.http_req_bh("http://" + login.trans_host + ":" + login.trans_port + "/trans?to=" + to + "&q=" + xd_gameware.UrlEncode(q)) );
		
		if (patcher.check_bh(ref req))
		{
			byte[] tmp = req.Response.Data;
			string rst = xd_gameware.BytesToStr(tmp);
			// Compared after an empty target has been replaced by the current language, so Arabic
			// users get shaped text either way.
			if (string.Compare(to, "ara") == 0)
			{
				rst = ArabicFixer.Fix(rst);
			}
			
			ChatData.SaveTrans(q, rst);
		}
		else
		yield break;
	}
	
	public static string Trans(string s1, out int opStatus)
	{
		foreach (ChatSTrans sDe in ChatData.s_ChatSTrans)
		{
			if (string.Compare(s1, sDe.sFrom) == 0)
			{
				sDe.hit = xd_gameware.GetCurTime();
				opStatus = sDe.status;
				
				if (sDe.status == ChatSTrans.k_status_ok)
				{
					return sDe.sTo;
				}
				else if (sDe.status == ChatSTrans.k_status_wait)
				{
					return s1;
				}
				// A found entry whose status is neither ok nor wait falls through and is queued
				// again, like text never seen before.
				break;
			}
		}
		
		opStatus = ChatSTrans.k_status_wait;
		ChatData.AddTrans(s1);
		instTranslator.StartCoroutine(instTranslator.MyTrans(string.Empty, s1));
		
		return s1;
	}

	void FixedUpdate()
	{
		int now = xd_gameware.GetCurTime();
		int expl = now - SLastKickTime;
		
		if (expl > 120)
		{
			ChatData.ShrinkTrans();
			SLastKickTime = xd_gameware.GetCurTime();
		}
	}
	#endregion
}
