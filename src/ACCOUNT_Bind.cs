using System;
using UnityEngine;

/// <summary>
/// Binds the guest account to a mail and a password (SettingsData.ReqBindAccount). Once the
/// server agrees the player is no guest any more: the account is saved as the one to log in with,
/// the options show it, and the screen slides out.
/// </summary>
public class ACCOUNT_Bind : M3UI2DFrame
{
	public UILabel		biaoTi;
	public GameObject	closeButton;
	
	public UILabel		biaoTiMail;
	public UIInput		mailInputer;
	public UILabel		biaoTiPwd;
	public UIInput		pwdInputer;
	
	public GameObject	bindButton;
	public UILabel		bindLabel;
	
	//! The part that slides out on close.
	public GameObject	GE;
	
	//! The mail and password sent, kept for the answer.
	String	mMail	= String.Empty;
	String	mPwd	= String.Empty;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		InitTabBiaoTi();
		
		UIEventListener.Get(bindButton).onClick		= M3UI_onBindButtonGUI;
		UIEventListener.Get(closeButton).onClick	= M3UI_onCloseGUI;
		
		SSlide_s.Init(GE);
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,		M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(biaoTiMail,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(biaoTiPwd,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(bindLabel,	M3CC_LABEL.FONT_BUTTON);
		
		biaoTi.text		= mb.GetLangByTag("bindAccount");
		biaoTiMail.text	= mb.GetLangByTag("account");
		biaoTiPwd.text	= mb.GetLangByTag("password");
		bindLabel.text	= mb.GetLangByTag("bindAccount");
		
		mailInputer.defaultText	= mb.GetLangByTag("inputId");
		pwdInputer.defaultText	= mb.GetLangByTag("inputPw");
	}
	
	void	M3UI_onBindButtonGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		String mail = mailInputer.text;
		if (string.IsNullOrEmpty(mail))
		{
			M3CC_LABEL.SimpConfirmOkOnly(mb.GetLangByTag("inputId"));
			return;
		}
		
		// Each check reports its own error.
		if (!M3UIPrefs.CheckCommonName(mail, M3UIPrefs.k_checkname_account))
			return;
		
		String pwd = pwdInputer.text;
		if (!M3UIPrefs.CheckCommonName(pwd, M3UIPrefs.k_checkname_password))
			return;
		
		mMail	= mail;
		mPwd	= pwd;
		
		SettingsData.onAckBindAccountRst = M3UI_onBindAccountRst;
		SettingsData.ReqBindAccount(mail, pwd);
	}
	
	//! The server bound the account.
	void	M3UI_onBindAccountRst()
	{
		ChaID.isGuest		= false;
		ChaID.szAcctName	= mMail;
		ChaID.szPwd			= mPwd;
		
		// The next login uses the account, no more the guest one.
		xd_gameware.EnsureUserPath();
		xd_gameware.WriteAcct("user/guest.txt", string.Empty, string.Empty);
		xd_gameware.WriteAcct("user/acct.txt", mMail, mPwd);
		
		M3UIAck.GO_ack(mb.GetLangByTag("bindAccountOk"));
		
		M3UIOption.StatsUpdateOptState_now();
		
		M3UI_onCloseGUI(closeButton);
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		// An answer that comes after the screen closed changes nothing here.
		SettingsData.onAckBindAccountRst = null;
		
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
}
