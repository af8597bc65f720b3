using UnityEngine;

/// <summary>
/// The mail box, three tabs of one mail list each (M3TabMail): the battle reports
/// (MailData.k_type_combat), the mails (k_type_txt) and the mails sent (k_type_txt_send). A tab's
/// list is asked of the server the first time it opens; later it is drawn from the mails kept.
/// A tap on a mail opens it (MailData.UnpackMail_*) and marks it read. The board shows the
/// unread and total counts of the tab, a bouncing marker on the tabs with unread mail, and the
/// buttons to write a mail and to delete every mail of the tab.
/// </summary>
public class M3UIMail : M3UI2DFrame
{
	public GameObject	tabMailPrefab;
	
	public UILabel		UnReadedLabel;
	public UILabel		TotalLabel;
	
	public GameObject	writeButton;
	public UILabel		writeLabel;
	public GameObject	delButton;
	public UILabel		delLabel;
	
	M3UIBoard			boardUI;
	
	/// <summary>
	/// One tab: its page type, its list, whether its list came from the server since the last
	/// reconnect, and its unread marker.
	/// </summary>
	class MAIL_TAB_ID
	{
		public int				sFlags;
		public M3TabMail		sTab;
		public GameObject		sMark;
		public TabSlider		sUpdown	= new TabSlider();
		
		public MAIL_TAB_ID(int n, M3TabMail inst)
		{
			sFlags	= n;
			sTab	= inst;
		}
	}
	
	MAIL_TAB_ID[]	TeFuncs		= new MAIL_TAB_ID[0];
	
	//! Static, as the lists kept outlive the frame.
	static bool[]	TeFirstGetData	= new bool[3];
	
	//! The tab shown (index of TeFuncs).
	int				mCurTab		= 0;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		InitTabBoard();
		InitTabMail();
		InitTabBiaoTi();
		InitTabMarker();
		
		UIEventListener.Get(writeButton).onClick	= M3UI_onWriteHandler;
		UIEventListener.Get(delButton).onClick		= M3UI_onDelButtonHandler;
		
		SSlide_s.Init(gameObject);
	}
	
	void	InitTabBoard()
	{
		GameObject goUIRoot = M3CC_LABEL.LoadUI("board/M3BoardTab3");
		if (goUIRoot == null)
			return;
		
		GameObject goUI = NGUITools.AddChild(gameObject, goUIRoot);
		goUI.name = "M3BoardTab3";
		boardUI = goUI.GetComponent<M3UIBoard>();
		
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3UI_onTabCheck1Handler);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3UI_onTabCheck2Handler);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3UI_onTabCheck3Handler);
		EventDelegate.Add(boardUI.tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(boardUI.tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound);
		
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	
	void	InitTabMail()
	{
		// Without the board there are no tabs to switch: the screen shows its buttons only.
		if (boardUI == null)
			return;
		
		TeFuncs = new MAIL_TAB_ID[]
		{
			new MAIL_TAB_ID(MailData.k_type_combat,		NewTabMail("M3TabCombat",	boardUI.tabCheck1)),
			new MAIL_TAB_ID(MailData.k_type_txt,		NewTabMail("M3TabSys",		boardUI.tabCheck2)),
			new MAIL_TAB_ID(MailData.k_type_txt_send,	NewTabMail("M3TabSend",		boardUI.tabCheck3)),
		};
	}
	
	M3TabMail	NewTabMail(string name, UIToggledObjects check)
	{
		GameObject goTab = NGUITools.AddChild(gameObject, tabMailPrefab);
		goTab.name = name;
		check.target = goTab;
		
		M3TabMail tab = goTab.GetComponent<M3TabMail>();
		tab.Init();
		
		// Tabs start hidden; a check shows its tab and the handler builds it.
		NGUITools.SetActive(goTab, false);
		return tab;
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(UnReadedLabel,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(TotalLabel,		M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(writeLabel,		M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(delLabel,		M3CC_LABEL.FONT_BUTTON);
		
		writeLabel.text	= mb.GetLangByTag("email_write");
		delLabel.text	= mb.GetLangByTag("email_clear");
		
		if (boardUI == null)
			return;
		
		boardUI.biaoTi.text = mb.GetLangByTag("email_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		boardUI.biaoTiTab1.text = mb.GetLangByTag("email_combat");
		boardUI.biaoTiTab2.text = mb.GetLangByTag("email_sys");
		boardUI.biaoTiTab3.text = mb.GetLangByTag("email_send");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
	}
	
	//! Markers on the two tabs that count unread mail.
	void	InitTabMarker()
	{
		if (boardUI == null)
			return;
		
		GameObject goItemRoot = M3CC_LABEL.LoadUI("board/SpriteMarker");
		if (goItemRoot == null)
			return;
		
		NewTabMarker(TeFuncs[0], boardUI.tabCheck1.gameObject, goItemRoot);
		NewTabMarker(TeFuncs[1], boardUI.tabCheck2.gameObject, goItemRoot);
	}
	
	static void	NewTabMarker(MAIL_TAB_ID m, GameObject check, GameObject prefab)
	{
		m.sMark = NGUITools.AddChild(check, prefab);
		m.sMark.name = "Marker";
		m.sMark.transform.localPosition = new Vector3(35f, 5f, 0f);
		m.sUpdown.Init(m.sMark);
		M3CC_LABEL.SetButtonIcon(m.sMark, false);
	}
	
	//=======================================================================
	//					build
	//=======================================================================
	//! Opens on the battle reports.
	public void	ToBuild()
	{
		SetTabActivate(0);
	}
	
	//! For the guide: opens on the mails, where its first mail waits.
	public void	GUIDE_ToBuild_sys_1st()
	{
		SetTabActivate(1);
	}
	
	//! Unread mail bounces the marker of its tab.
	public void	M3UI_DOUpdateMarker()
	{
		if (TeFuncs.Length == 0)
			return;
		
		M3UIPrefs.UpdownTweener(TeFuncs[0].sMark, ref TeFuncs[0].sUpdown, MailData.TeMail_Count_UnReaded > 0);
		M3UIPrefs.UpdownTweener(TeFuncs[1].sMark, ref TeFuncs[1].sUpdown, MailData.SysMail_Count_UnReaded > 0);
	}
	
	/// <summary>
	/// Shows tab i; a check already on raises no toggle, so that tab is built here.
	/// </summary>
	void	SetTabActivate(int i)
	{
		if (boardUI == null)
			return;
		
		UIToggledObjects[] checks = { boardUI.tabCheck1, boardUI.tabCheck2, boardUI.tabCheck3 };
		UIToggledObjects check = checks[i];
		if (NGUITools.GetActive(check.target))
			M3UI_DOBuildTab(i);
		else
			check.Activate();
	}
	
	void	M3UI_onTabCheck1Handler()	{	M3UI_onTabCheckHandler(boardUI.tabCheck1, 0);	}
	void	M3UI_onTabCheck2Handler()	{	M3UI_onTabCheckHandler(boardUI.tabCheck2, 1);	}
	void	M3UI_onTabCheck3Handler()	{	M3UI_onTabCheckHandler(boardUI.tabCheck3, 2);	}
	
	//! A toggle fires for the check turned off too: only the tab shown is built.
	void	M3UI_onTabCheckHandler(UIToggledObjects check, int i)
	{
		if (NGUITools.GetActive(check.target))
			M3UI_DOBuildTab(i);
	}
	
	void	M3UI_DOBuildTab(int i)
	{
		mCurTab = i;
		MAIL_TAB_ID m = TeFuncs[i];
		
		if (!TeFirstGetData[i])
		{
			// Hidden until the list comes (ForceSetMailUpdate_now).
			m.sTab.UpdateFader(0);
			MailData.ReqGetMailList(m.sFlags, 0, MailData.k_num_per_page);
			return;
		}
		
		M3CC_MAIL_LIST.CopyMailToList(m.sFlags);
		M3UI_UpdateUnReaded_now();
		
		m.sTab.WalkFader();
		m.sTab.Build();
	}
	
	/// <summary>
	/// The counts of the tab shown; the sent mails have no unread count. The delete button
	/// lights while the tab holds mail.
	/// </summary>
	void	M3UI_UpdateUnReaded_now()
	{
		if (TeFuncs.Length == 0)
			return;
		
		int flags = TeFuncs[mCurTab].sFlags;
		int total = 0;
		int unread = 0;
		if (flags == MailData.k_type_combat)
		{
			total	= MailData.TeMail_Count;
			unread	= MailData.TeMail_Count_UnReaded;
		}
		else if (flags == MailData.k_type_txt)
		{
			total	= MailData.SysMail_Count;
			unread	= MailData.SysMail_Count_UnReaded;
		}
		else
		{
			total	= MailData.SendMail_Count;
		}
		
		string sMemo	= mb.GetLangByTag("email_unread_num");
		string sMemo2	= mb.GetLangByTag("email_total_num");
		
		UnReadedLabel.text = string.Format(sMemo, unread);
		M3CC_LABEL.SetTeLabelInst(UnReadedLabel, flags != MailData.k_type_txt_send);
		
		TotalLabel.text = string.Format(sMemo2, total);
		M3CC_LABEL.SetImageButtonInst(delButton, total > 0);
		
		M3UI_DOUpdateMarker();
	}
	
	/// <summary>
	/// The mails of page type byPageType changed (a list or a page came, a mail went): the tab
	/// of that type is drawn anew while the screen is up and it is the tab shown.
	/// </summary>
	public static void	ForceSetMailUpdate_now(int byPageType)
	{
		M3UIMail ui = M3UI2DParent.Find<M3UIMail>();
		if (ui == null || ui.DepthInBackground || ui.TeFuncs.Length == 0)
			return;
		
		for (int i = 0; i < ui.TeFuncs.Length; ++i)
		{
			MAIL_TAB_ID m = ui.TeFuncs[i];
			if (m.sFlags != byPageType)
				continue;
			
			bool bRefr = !TeFirstGetData[i];
			TeFirstGetData[i] = true;
			
			if (i != ui.mCurTab)
				return;
			
			M3CC_MAIL_LIST.CopyMailToList(m.sFlags);
			ui.M3UI_UpdateUnReaded_now();
			
			if (bRefr)
				m.sTab.WalkFader();
			m.sTab.Build();
			return;
		}
	}
	
	//=======================================================================
	//					mails
	//=======================================================================
	/// <summary>
	/// Only one mark-read request is tracked at a time; a second one before the answer takes
	/// its place.
	/// </summary>
	static ulong	SavedOpMailID	= 0;
	
	/// <summary>
	/// A tap on a mail of the list: a mail not loaded yet is asked of the server first, then it
	/// opens over the screen.
	/// </summary>
	public static void	M3UI_onLookUpHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		M3MailItem item = GCBetter.X_GetComponent<M3MailItem>(go);
		if (item == null)
			return;
		
		var rdict = MailData.s_MailMap;
		if (!rdict.ContainsKey(item.UID))
			return;
		
		MailSCard mrow = rdict[item.UID];
		if (mrow.byDataLoaded == 0)
		{
			MailData.onAckGetMailDataRst = ToMail_onAckGetMailDataRst;
			MailData.ReqGetMailData(mrow.byPageType, 0, 0, mrow.qwMailID1);
		}
		else
		{
			ToMail_Unpack(mrow);
		}
	}
	
	static void	ToMail_onAckGetMailDataRst(ulong qwMailID)
	{
		var pMaps = MailData.s_MailMap;
		if (pMaps.ContainsKey(qwMailID))
		{
			ToMail_Unpack(pMaps[qwMailID]);
		}
	}
	
	//! Opens the mail by its page type, and tells the server it was read.
	static void	ToMail_Unpack(MailSCard mrow)
	{
		float ToDepth = M3UI2DParent.GetNearDEPTH<M3UIMail>(M3UI2DParent.DEPTH_TOP3);
		
		if (mrow.byPageType == MailData.k_type_combat)
			MailData.UnpackMail_combat_te(mrow, ToDepth);
		else if (mrow.byPageType == MailData.k_type_txt)
			MailData.UnpackMail_sys(mrow, ToDepth);
		else if (mrow.byPageType == MailData.k_type_txt_send)
			MailData.UnpackMail_send(mrow, ToDepth);
		
		if (mrow.byReaded4 == 0)
		{
			SavedOpMailID = mrow.qwMailID1;
			MailData.onAckOpMailRst = ToMail_onAckSetMailReadedRst;
			MailData.ReqSetMailReaded(mrow.qwMailID1, mrow.byType3);
		}
	}
	
	static void	ToMail_onAckSetMailReadedRst()
	{
		ulong qwMailID = SavedOpMailID;
		if (!MailData.s_MailMap.ContainsKey(qwMailID))
			return;
		
		MailSCard mrow = MailData.s_MailMap[qwMailID];
		mrow.byReaded4 = 1;
		
		M3TabMail.UpdateSetReaded_now(mrow.qwMailID1);
		
		// Unread counts never go below zero.
		if (mrow.byPageType == MailData.k_type_combat)
			MailData.TeMail_Count_UnReaded = Mathf.Max(0, MailData.TeMail_Count_UnReaded - 1);
		else if (mrow.byPageType == MailData.k_type_txt)
			MailData.SysMail_Count_UnReaded = Mathf.Max(0, MailData.SysMail_Count_UnReaded - 1);
		
		M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_mail, MailData.UnReaded_num() > 0);
		
		M3UIMail ui = M3UI2DParent.Find<M3UIMail>();
		if (ui == null || ui.DepthInBackground)
			return;
		ui.M3UI_UpdateUnReaded_now();
	}
	
	//=======================================================================
	//					buttons
	//=======================================================================
	void	M3UI_onWriteHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		M3MailWriter newPanel = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
		if (newPanel == null)
			return;
		
		M3GameTe.TouchProtect(true);
		newPanel.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		
		// A mail to a player, no one filled in yet.
		newPanel.Build(MailData.k_send_txt_0, string.Empty);
		
		float newDepth = M3UI2DParent.GetNearDEPTH<M3UIMail>(M3UI2DParent.DEPTH_TOP3);
		newPanel.Popup(newDepth);
	}
	
	void	M3UI_onDelButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		if (TeFuncs.Length == 0)
			return;
		
		M3UIConfirm inst = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (inst == null)
			return;
		
		string sMemo = mb.GetLangByTag("email_clear_confirm");
		
		M3GameTe.TouchProtect(true);
		inst.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateFader, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateScaler, true);
		inst.M3UC_SetChoice((int)UICC.eConfirm);
		
		inst.Build(sMemo, M3UI_GotoRemoveMail_callback);
		// The box comes one step in front of this screen.
		float TopDepth = GetDepth() - M3UI2DParent.DEPTH_OFFSET;
		inst.Popup(TopDepth);
	}
	
	//! The tab that asked stays the one emptied, whatever is shown when the answer comes.
	int		mDelFlags	= 0;
	
	void	M3UI_GotoRemoveMail_callback()
	{
		mDelFlags = TeFuncs[mCurTab].sFlags;
		
		MailData.onAckOpMailRst = M3UI_onAckDeleteAllMailRst;
		MailData.ReqDeleteMail_all(mDelFlags);
	}
	
	void	M3UI_onAckDeleteAllMailRst()
	{
		// The kept mails and the counts go only once the server deleted them.
		M3CC_MAIL_LIST.CopyMailToList(mDelFlags);
		M3CC_MAIL_LIST.DeleteAll(mDelFlags);
		
		if (mDelFlags == MailData.k_type_combat)
		{
			MailData.TeMail_Count = 0;
			MailData.TeMail_Count_UnReaded = 0;
		}
		else if (mDelFlags == MailData.k_type_txt)
		{
			MailData.SysMail_Count = 0;
			MailData.SysMail_Count_UnReaded = 0;
		}
		else if (mDelFlags == MailData.k_type_txt_send)
		{
			MailData.SendMail_Count = 0;
		}
		
		M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_mail, MailData.UnReaded_num() > 0);
		
		M3UI_DOBuildTab(mCurTab);
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		M3UI_DOClose();
	}
	
	void	M3UI_DOClose()
	{
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
	
	//! The guide closes the screen as its close button does (the report led to the map).
	public static void	GUIDE_DOMail_Close()
	{
		M3UIMail ui = M3UI2DParent.Find<M3UIMail>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		ui.M3UI_DOClose();
	}
}
