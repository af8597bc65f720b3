/*
 * Drives the account login form. It fills button and title labels from language tags, wires the
 * guest, retrieve-password, login and close buttons, and pre-fills the account and password inputs
 * from the saved history list login.m_acct. The login and guest paths both write the chosen
 * credentials into ChaID and then pop up the M3UIGlue frame. Its finish callbacks are ordered so
 * M3UI_startlogin runs before this frame is dismissed. Static helpers let other code fill the
 * inputs or drop an account from the history list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renrelor;

public class ACCOUNT_Select : M3UI2DFrame
{
	public GameObject	VisitorButton;
	private UILabel		visitorBtnLabel;
	
	public GameObject	gotPwdButton;
	private UILabel		gotPwdBtnLabel;
	
	public GameObject	loginButton;
	private UILabel		loginBtnLabel;
	
	public GameObject	closeButton;
	
	// input
	public GameObject	emailInputObj;
	private UIInput		emailInputer;
	
	public GameObject	pwdInputObj;
	private UIInput		pwdInputer;
	
	private GameObject	selectObj;
	
	// title
	public UILabel		biaoTiPwdLabel;
	public UILabel		biaoTiMail;
	public UILabel		biaoTi;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		// InitTabInputer must run before Build, because Build reads selectObj, which is found
		// there.
		InitTabBiaoTi();
		
		InitTabInputer();
		
		InitTabButtonStatus();
	}
	
	void	InitTabButtonStatus()
	{
		UIEventListener.Get(VisitorButton).onClick 	= M3UI_onVisitorButtonHandler;
		UIEventListener.Get(gotPwdButton).onClick 	= M3UI_onGotPwdButtonHandler;
		UIEventListener.Get(loginButton).onClick 	= M3UI_onLoginButtonHandler;
		UIEventListener.Get(closeButton).onClick 	= M3UI_onCloseGUI;
	}
	
	void	InitTabBiaoTi()
	{
		visitorBtnLabel 		= VisitorButton.GetComponentInChildren<UILabel>();
		visitorBtnLabel.text 	= M3Glu.GetLangByTag("guest");
		
		gotPwdBtnLabel 			= gotPwdButton.GetComponentInChildren<UILabel>();
		gotPwdBtnLabel.text 	= M3Glu.GetLangByTag("retrieve password");
		
		loginBtnLabel 			= loginButton.GetComponentInChildren<UILabel>();
		loginBtnLabel.text 		= M3Glu.GetLangByTag("login");
		
		M3CC_LABEL.SetTeLabelScale(visitorBtnLabel, 	M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(gotPwdBtnLabel, 		M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(loginBtnLabel, 		M3CC_LABEL.FONT_BUTTON);
		
		M3CC_LABEL.SetTeLabelScale(biaoTiPwdLabel, 		M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(biaoTiMail, 			M3CC_LABEL.FONT_DESC_001);
		
		biaoTiPwdLabel.text = M3Glu.GetLangByTag("password");
		biaoTiMail.text 	= M3Glu.GetLangByTag("account");
		
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = M3Glu.GetLangByTag("login");
	}
	
	void	InitTabInputer()
	{
		// emailInputer
		emailInputer 	= emailInputObj.GetComponent<UIInput>();
		String lang		= mb.GetLangByTag("inputId");
		// The placeholder and the visible label get the same prompt, so an empty field shows the
		// prompt either way.
		emailInputer.defaultText = lang;
		emailInputer.label.text  = lang;
		
		// The child named "arrow" under the email input opens the saved-account list.
		selectObj 		= M3CC_LABEL.FindCall_objX(emailInputObj, "arrow");
		UIEventListener.Get(selectObj).onClick = M3UI_onAcctListGUI;
		
		// pwdInputer
		pwdInputer    	= pwdInputObj.GetComponent<UIInput>();
		String pwd   	= mb.GetLangByTag("inputPw");
		pwdInputer.defaultText = pwd;
		pwdInputer.label.text  = pwd;
	}
	
	void	M3UI_onAcctListGUI(GameObject go)
	{
		ACCOUNT_List ui = M3UI2DParent.GetOrCreateFrame<ACCOUNT_List>();
		if (ui == null)
			return;
		
		// Input stays blocked until the list's first finish callback clears it; the fader and
		// scaler then run in that order.
		M3GameTe.TouchProtect(true);
		
		ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
		
		String acc = emailInputer.text;
		// The list receives whatever is typed now, so it can build around the current account.
		ui.Build(acc);
		
		ui.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	
	static bool	CheckHistoryAcct(String acct)
	{
		// Each entry is an array whose element 0 is the account name; the match is exact and
		// case-sensitive string equality.
		int count = login.m_acct.Count;
		for (int i = 0; i < count; i++)
		{
			if (acct == login.m_acct[i][0])
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void	Build()
	{
		int count = login.m_acct.Count;
		// The arrow icon is enabled only when at least one saved account exists.
		M3CC_LABEL.SetButtonIcon(selectObj, (count > 0));
		
		// The inputs are pre-filled only when the current ChaID account is in the history;
		// otherwise both are cleared, so a stale password is never shown for an unknown account.
		bool ok = CheckHistoryAcct(ChaID.szAcctName);
		if (ok)
		{
			emailInputer.text	= ChaID.szAcctName;
			pwdInputer.text		= ChaID.szPwd;
		}
		else
		{
			emailInputer.text	= String.Empty;
			pwdInputer.text		= String.Empty;
		}
		
		// Only the exact value 1 enables the guest button icon; any other value, including the 0f
		// default, disables it.
		int visitor = (int)xd_gameware.GetCmndef(96, 0f);
		if (visitor == 1)
			M3CC_LABEL.SetButtonIcon(VisitorButton, true);
		else
			M3CC_LABEL.SetButtonIcon(VisitorButton, false);
	}
	
	void	M3UI_onSelectServerGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		M3UIBigArea ui = M3UI2DParent.GetOrCreateFrame<M3UIBigArea>();
		if (ui == null)
			return;
		
		// Build is registered as the selection callback, so the form refreshes its inputs after a
		// server is picked.
		M3UIBigArea.SetOnSelected(Build, true);
		
		// 屏蔽touch
		M3GlueRoot.TouchProtect(true);
		
		ui.Set1stOnSlideTo(M3GlueRoot.TouchProtect_dis, true);
		
		// 移动
		ui.ToSlide(M3UI2DParent.DEPTH_TOP4);
		
		// 初始化
		ui.Build();
	}
	
	void	BuildAcctName(String s1, String Pwd)
	{
		emailInputer.text	= s1;
		pwdInputer.text		= Pwd;
	}
	
	public static void	StatsBuildAcctName(String s1, String Pwd)
	{
		// Static entry point for filling the inputs; it does nothing if this frame is not
		// currently present.
		ACCOUNT_Select ui = M3UI2DParent.Find<ACCOUNT_Select>();
		if (ui == null)
			return;
		
		ui.BuildAcctName(s1, Pwd);
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		// destroy login
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null)
			return;
		
		ui.Set1stOnFinished(DismissPanel, true);
		ui.M3UI_BuildServerName();
		ui.M3UI_BuildAcctName();
		ui.M3UI_BuildTapProtocol();
		ui.Build();
		ui.Popup(M3UI2DParent.DEPTH_TOP1);
	}
	
	void	M3UI_onGotPwdButtonHandler(GameObject go)
	{
		StartCoroutine(GetIforgot());
	}
	
	IEnumerator GetIforgot()
	{
		BestHTTP.HTTPRequest req = null;
		// The yield waits for the request coroutine to complete before req is checked.
		yield return StartCoroutine(req = patcher.http_req_bh(login.url + "&iforgot=1"));
		// Only on a successful response is the body converted to text and opened as the URL; on
		// failure no window appears.
		if (patcher.check_bh(ref req))
		{
			byte[] tmp = req.Response.Data;
			string szUrl = xd_gameware.BytesToStr(tmp);
			string szText = mb.GetLangByTag("iforgot");
			string szCancel = mb.GetLangByTag("cancel");
			string szConfirm = mb.GetLangByTag("confirm");
			string szTitle = mb.GetLangByTag("iforgot_title");
			M3Url.OpenUrlWindow(szText, szCancel, string.Empty, szConfirm, szUrl, szTitle);
		}
	}
	
	private void	GetAcctConf()
	{
		xd_gameware.EnsureUserPath();
		// load text
		bool exist = xd_gameware.CacheFileIsExists("user/guest.txt");
		// Guest mode is set in every branch, but the account name comes from the first regex-split
		// field of guest.txt, and the password is always cleared.
		ChaID.isGuest = true;
		if (!exist)
		{
			ChaID.szAcctName = string.Empty;
			ChaID.szPwd = string.Empty;
		}
		else
		{
			string str = xd_gameware.ReadFile("user/guest.txt", false, true);
			if (string.IsNullOrEmpty(str))
			{
				ChaID.szAcctName = string.Empty;
				ChaID.szPwd = string.Empty;
			}
			else
			{
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(login.m_tag_regex);
				string[] splitStr = regex.Split(str);
				
				// 读文件信息
				int num = splitStr.Length;
				if (num > 0)
				{
					ChaID.szAcctName = splitStr[0];
					ChaID.szPwd = string.Empty;
				}
			}
			// Whenever guest.txt exists, the saved account history and its file are wiped, even if
			// guest.txt is empty.
			login.m_acct.Clear();
			xd_gameware.DeleteFile("user/acct.txt");
		}
	}
	
	void	M3UI_onVisitorButtonHandler(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		M3UIGlue ui = M3GlueRoot.GLUE_GetOrCreateUI();
		if (ui == null)
			return;
		
		// The guest credentials must be loaded into ChaID before the glue frame builds its account
		// name.
		GetAcctConf();
		
		ui.Set1stOnFinished(ui.M3UI_startlogin, true);
		ui.AddOnFinished(DismissPanel, true);
		ui.M3UI_BuildServerName();
		ui.M3UI_BuildAcctName();
		ui.M3UI_BuildTapProtocol();
		ui.Build();
		ui.Popup(M3UI2DParent.DEPTH_TOP1);
	}
	
	void	M3UI_onLoginButtonHandler(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		String email = emailInputer.text;
		// An empty account shows the input prompt as an error; the two CheckCommonName failures
		// below just return without proceeding.
		if (string.IsNullOrEmpty(email))
		{
			String err = mb.GetLangByTag("inputId");
			M3CC_LABEL.SimpConfirmOkOnly(err);
			return ;
		}
		
		if (!M3UIPrefs.CheckCommonName(email, M3UIPrefs.k_checkname_account))
			return;
		
		String pass = pwdInputer.text;
		if (!M3UIPrefs.CheckCommonName(pass, M3UIPrefs.k_checkname_password))
			return;
		
		// The credentials are committed to ChaID before the glue frame is fetched, so they are
		// stored even if that frame cannot be created.
		ChaID.isGuest 			= false;
		ChaID.szAcctName 		= email;
		ChaID.szPwd 			= pass;
		
		M3UIGlue ui = M3GlueRoot.GLUE_GetOrCreateUI();
		if (ui == null)
			return;
			
		// M3UI_startlogin is set as the first finish callback, so it runs before this frame is
		// dismissed.
		ui.Set1stOnFinished(ui.M3UI_startlogin, true);
		ui.AddOnFinished(DismissPanel, true);
		ui.M3UI_BuildServerName();
		ui.M3UI_BuildAcctName();
		ui.M3UI_BuildTapProtocol();
		ui.Build();
		ui.Popup(M3UI2DParent.DEPTH_TOP1);
	}
	
	public static void	RemoveAcct(String szAcctName)
	{
		int count = login.m_acct.Count;
		for (int i = 0; i < count; i++)
		{
			String acc = login.m_acct[i][0];
			int ok = String.Compare(szAcctName, acc);
			if (ok == 0)
			{
				login.m_acct.RemoveAt(i);
				// Only the first match is removed; breaking right away also keeps the cached count
				// from indexing past the shortened list.
				break;
			}
		}
	}
}
