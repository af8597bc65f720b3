/*
 * Shows the arena battle-log mailbox: a board with a title and close button, an M3TabMail list of
 * type 5 mails, unread and total counts, and a clear-all button. Until the static TeFirstGetData
 * flag is set by ForceUpdateZhanji_now, Build requests the mail list from the server; after that
 * it rebuilds from the cached list. Static references to the labels and delete button let the
 * static handlers for opening a mail, marking it read and updating counts reach the panel.
 * ReConnUpdateState clears the flag and closes the panels, so the next Build fetches again.
 */
using UnityEngine;

public class M3ArenaWars : M3UI2DFrame
{
	//============================================================
	//---logic
	public GameObject tabMailPrefab;

	private M3TabMail mTabMail;
	private M3UIBoard boardUI;

	public UILabel UnReadedLabel;
	public UILabel TotalLabel;

	public GameObject delButton;
	private static GameObject S_delButton;
	private static UILabel S_UnReadedLabel;
	private static UILabel S_TotalLabel;

	private class MAIL_ARENA_ID
	{
		public int sFlags;
		public M3TabMail sTab;
		public MAIL_ARENA_ID(int n, M3TabMail inst)
		{
			sFlags = n;
			sTab = inst;
		}
	}

	private static bool TeFirstGetData = false;
	/// <summary>
	/// TeFuncs holds a single entry that pairs mail type 5 with the mail tab, and every handler
	/// reads index 0.
	/// </summary>
	private MAIL_ARENA_ID[] TeFuncs = new MAIL_ARENA_ID[0];

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		InitTabBoard();
		InitTabMail();
		InitTabBiaoTi();

		//---onArenaMails
		TeFuncs = new MAIL_ARENA_ID[] 
		{ 			
			new MAIL_ARENA_ID(5, mTabMail)
		};

		// These static copies point to the panel that last ran Init, and the static callbacks
		// below write through them.
		S_UnReadedLabel = UnReadedLabel;
		S_TotalLabel = TotalLabel;
		S_delButton = delButton;

		UIEventListener.Get(delButton).onClick = M3UI_onDelButtonHandler;
	}

	private void InitTabBoard()
	{
		GameObject objFab = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (objFab == null)
			return;

		GameObject go = NGUITools.AddChild(gameObject, objFab);
		boardUI = go.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick = delegate(GameObject ff)
		{
			M3CC_LABEL.PlayButtonSound();
			DismissPanel();
		};
	}

	private void InitTabMail()
	{
		// The mail tab and the title both depend on the board loading; if it failed, neither is
		// set up.
		if (boardUI == null)
			return;

		GameObject go = NGUITools.AddChild(gameObject, tabMailPrefab);
		go.name = "M3TabMail";

		mTabMail = go.GetComponent<M3TabMail>();
		mTabMail.Init_arena();
	}

	private void InitTabBiaoTi()
	{
		if (boardUI == null)
			return;

		//---biaoTi
		boardUI.biaoTi.text = mb.GetLangByTag("challenge_info_scene_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		//---button-del
		UILabel ulb = delButton.GetComponentInChildren<UILabel>();
		if (ulb != null)
		{
			M3CC_LABEL.SetTeLabelScale(ulb, M3CC_LABEL.FONT_BUTTON);
			ulb.text = mb.GetLangByTag("email_clear");
		}
	}

	private void M3UI_onDelButtonHandler(GameObject go)
	{
		//---need
		M3UIConfirm inst = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (inst == null)
			return;

		var sMemo = mb.GetLangByTag("email_clear_confirm");
		
		M3GameTe.TouchProtect(true);
		inst.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateFader, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateScaler, true);

		inst.Build(sMemo, M3UI_GotoRemoveMail_callback);
		// The confirm dialog is placed at this panel's depth minus DEPTH_OFFSET.
		float TopDepth = GetDepth() - M3UI2DParent.DEPTH_OFFSET;
		inst.Popup(TopDepth);
	}

	void M3UI_GotoRemoveMail_callback()
	{
		MailData.onAckOpMailRst = M3UI_onAckDeleteAllMailRst;
		MailData.ReqDeleteMail_all(5);
	}

	private void M3UI_onAckDeleteAllMailRst()
	{
		// Once the server confirms, the local type 5 cache and both counters are cleared, and the
		// tab either rebuilds from the empty cache or refetches if no data has arrived yet.
		M3CC_MAIL_LIST.DeleteAll(5);

		MailData.ArenaMail_Count = 0;
		MailData.ArenaMail_Count_UnReaded = 0;

		M3ASF_onTabCheck1Handler();
	}

	public void Build()
	{
		M3ASF_onTabCheck1Handler();
	}

	void ArenaMailData_Init(int bySrcType)
	{
		mTabMail.UpdateFader(0);
		MailData.ReqGetMailList(bySrcType, 0, 10);
	}

	void M3ASF_onTabCheck1Handler()
	{
		if (!TeFirstGetData)
		{
			MAIL_ARENA_ID m0 = TeFuncs[0];
			ArenaMailData_Init(m0.sFlags);
		}
		else
		{
			MAIL_ARENA_ID m0 = TeFuncs[0];
			M3CC_MAIL_LIST.CopyMailToList(m0.sFlags);
			
			M3UI_UpdateUnReaded_now(m0.sFlags);

			m0.sTab.WalkFader();
			m0.sTab.Build();
		}
	}
	
	/// <summary>
	/// Holds the mail ID between the read request and its acknowledgement, because the
	/// acknowledgement callback takes no arguments.
	/// </summary>
	static ulong SavedOpMailID = 0;
	
	private static void ToMail_onAckGetMailDataRst(ulong qwMailID)
	{
		//---first-read-mail
		var pMaps = MailData.s_MailMap;
		// Runs after a mail's body has been fetched. A type 5 mail is unpacked at a depth near
		// this panel, and an unread mail is then marked read on the server.
		if (pMaps.ContainsKey(qwMailID))
		{
			MailSCard mrow76 = pMaps[qwMailID];
			if (mrow76.byPageType == 5)
			{
				float ToDepth = M3UI2DParent.GetNearDEPTH<M3ArenaWars>(M3UI2DParent.DEPTH_TOP4);
				MailData.UnpackMail_combat_arena(mrow76, ToDepth);
			}

			//---send-unread
			if (mrow76.byReaded4 == 0)
			{
				SavedOpMailID = mrow76.qwMailID1;
				MailData.onAckOpMailRst = ToMail_onAckSetMailReadedRst;
				MailData.ReqSetMailReaded(mrow76.qwMailID1, mrow76.byType3);
			}
		}
	}

	static void ToMail_onAckSetMailReadedRst()
	{
		var qwMailID = SavedOpMailID;

		// local mail-set
		if (MailData.s_MailMap.ContainsKey(qwMailID))
		{
			MailSCard mrow74 = MailData.s_MailMap[qwMailID];
			mrow74.byReaded4 = 1;
			MailData.s_MailMap[qwMailID] = mrow74; //---copyFaster

			//---sliderZone
			M3TabMail.UpdateSetReaded_now(mrow74.qwMailID1);

			//---arena-mail
			if (mrow74.byPageType == 5)
			{
				// Max keeps the unread count from going below zero, so 0 stays 0.
				int nUnReaded = Mathf.Max(0, MailData.ArenaMail_Count_UnReaded - 1);
				MailData.ArenaMail_Count_UnReaded = nUnReaded;
				M3UI_UpdateUnReaded_now(mrow74.byPageType);
			}
		}
	}

	private static void M3UI_UpdateUnReaded_now(int sFlags)
	{
		string sMemo = mb.GetLangByTag("email_unread_num");
		string sMemo2 = mb.GetLangByTag("email_total_num");

		// Only type 5 updates the labels, and the delete button appears only when at least one
		// mail exists.
		if (sFlags == 5)
		{
			S_UnReadedLabel.text = string.Format(sMemo, MailData.ArenaMail_Count_UnReaded);
			M3CC_LABEL.SetTeLabelInst(S_UnReadedLabel, true);

			S_TotalLabel.text = string.Format(sMemo2, MailData.ArenaMail_Count);
			M3CC_LABEL.SetImageButtonInst(S_delButton, MailData.ArenaMail_Count > 0);
		}
	}

	public static void M3UI_onLookUpHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		M3MailItem item = GCBetter.X_GetComponent<M3MailItem>(go);
		if (item == null)
			return;

		var rdict = MailData.s_MailMap;
		if (rdict.ContainsKey(item.UID))
		{
			MailSCard mrow = rdict[item.UID];

			//---onLock
			if (mrow.byDataLoaded == 0)
			{
				MailData.onAckGetMailDataRst = ToMail_onAckGetMailDataRst;
				MailData.ReqGetMailData(mrow.byPageType, 0, 0, mrow.qwMailID1);
			}
			else if (mrow.byDataLoaded == 1 && mrow.byPageType == 5)
			{
				float ToDepth = M3UI2DParent.GetNearDEPTH<M3ArenaWars>(M3UI2DParent.DEPTH_TOP4);
				MailData.UnpackMail_combat_arena(mrow, ToDepth);
			}
		}
	}

	public static void ForceUpdateZhanji_now()
	{
		M3ArenaWars sUI = M3UI2DParent.Find<M3ArenaWars>();
		if (sUI == null || sUI.DepthInBackground)
			return;

		//---install-mail
		bool bRefr = !TeFirstGetData;
		TeFirstGetData = true;

		MAIL_ARENA_ID m0 = sUI.TeFuncs[0];
		M3CC_MAIL_LIST.CopyMailToList(m0.sFlags);

		M3UI_UpdateUnReaded_now(m0.sFlags);

		//---tell-true
		if (bRefr)
			m0.sTab.WalkFader();
		
		m0.sTab.Build();
	}

	public static void ReConnUpdateState()
	{
		TeFirstGetData = false;

		M3UI2DParent.DismissFrame<M3ArenaWars>();
		M3UI2DParent.DismissFrame<M3MailArena>();
	}
}
