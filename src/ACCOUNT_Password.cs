using System;
using UnityEngine;

/// <summary>
/// Changes the account's password (SettingsData.ReqRepassAccout): the old one, the new one twice.
/// Once the server agrees the new password is saved for the next login and the screen slides out.
/// </summary>
public class ACCOUNT_Password : M3UI2DFrame
{
	public UILabel		biaoTi;
	public GameObject	closeButton;
	
	public UILabel		biaoTiOld;
	public UIInput		oldInputer;
	public UILabel		biaoTiNew;
	public UIInput		newInputer;
	public UILabel		biaoTiAgain;
	public UIInput		againInputer;
	
	public GameObject	okButton;
	public UILabel		okLabel;
	
	//! The part that slides out on close.
	public GameObject	GE;
	
	//! The new password sent, kept for the answer.
	String	mNewPwd	= String.Empty;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		InitTabBiaoTi();
		
		UIEventListener.Get(okButton).onClick		= M3UI_onOkButtonGUI;
		UIEventListener.Get(closeButton).onClick	= M3UI_onCloseGUI;
		
		SSlide_s.Init(GE);
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,		M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(biaoTiOld,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(biaoTiNew,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(biaoTiAgain,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(okLabel,		M3CC_LABEL.FONT_BUTTON);
		
		biaoTi.text			= mb.GetLangByTag("changePassword");
		biaoTiOld.text		= mb.GetLangByTag("oldPassword");
		biaoTiNew.text		= mb.GetLangByTag("newPassword");
		biaoTiAgain.text	= mb.GetLangByTag("confirmPassword");
		okLabel.text		= mb.GetLangByTag("confirm");
	}
	
	void	M3UI_onOkButtonGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		String oldPwd = oldInputer.text;
		if (!M3UIPrefs.CheckCommonName(oldPwd, M3UIPrefs.k_checkname_password))
			return;
		
		String newPwd = newInputer.text;
		if (!M3UIPrefs.CheckCommonName(newPwd, M3UIPrefs.k_checkname_password))
			return;
		
		// The new one typed twice must be the same.
		if (newPwd != againInputer.text)
		{
			M3CC_LABEL.SimpConfirmOkOnly(mb.GetLangByTag("passwordNotSame"));
			return;
		}
		
		mNewPwd = newPwd;
		
		SettingsData.onAckRepassAccountRst = M3UI_onRepassAccountRst;
		SettingsData.ReqRepassAccout(oldPwd, newPwd);
	}
	
	//! The server took the new password.
	void	M3UI_onRepassAccountRst()
	{
		ChaID.szPwd = mNewPwd;
		
		xd_gameware.EnsureUserPath();
		xd_gameware.WriteAcct("user/acct.txt", ChaID.szAcctName, mNewPwd);
		
		M3UIAck.GO_ack(mb.GetLangByTag("changePasswordOk"));
		
		M3UI_onCloseGUI(closeButton);
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		// An answer that comes after the screen closed changes nothing here.
		SettingsData.onAckRepassAccountRst = null;
		
		// The passwords typed are not kept for the next time.
		oldInputer.text		= String.Empty;
		newInputer.text		= String.Empty;
		againInputer.text	= String.Empty;
		
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
}
