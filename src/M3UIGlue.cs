using System;
using UnityEngine;

/// <summary>
/// The login screen the launcher hands on to: the server and the account to log in with, the
/// user-agreement line, and the start button. The start button logs in (login.startlogin) once
/// the agreement is accepted; until then it asks for it first (M3Readed). While the login runs the
/// buttons are hidden and TapPrompt shows how far it got (g_rept); a refused or dropped login
/// brings the buttons back.
/// </summary>
public class M3UIGlue : M3UI2DFrame
{
	//! Login progress and errors.
	public UILabel		TapPrompt;
	
	//! Start: logs in with the account and server shown.
	public GameObject	startButton;
	public UILabel		startLabel;
	
	//! Server shown; a tap opens the server list (M3UIBigArea).
	public GameObject	serverButton;
	public UILabel		serverLabel;
	
	//! Account shown; a tap opens the account screen (ACCOUNT_Select).
	public GameObject	acctButton;
	public UILabel		acctLabel;
	
	//! User agreement: the tick shows whether it is accepted; a tap opens the text (M3Protocol).
	public GameObject	protocolButton;
	public UILabel		protocolLabel;
	public GameObject	protocolMark;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		InitTabBiaoTi();
		
		InitGUIButtons();
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(TapPrompt,		M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(startLabel,		M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(serverLabel,		M3CC_LABEL.FONT_SERVER_LOC);
		M3CC_LABEL.SetTeLabelScale(acctLabel,		M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(protocolLabel,	M3CC_LABEL.FONT_MEMO_006);
		
		startLabel.text 	= mb.GetLangByTag("startGame");
		protocolLabel.text	= mb.GetLangByTag("protocolTitle");
		TapPrompt.text		= string.Empty;
	}
	
	void	InitGUIButtons()
	{
		UIEventListener.Get(startButton).onClick	= M3UI_onStartButtonGUI;
		UIEventListener.Get(serverButton).onClick	= M3UI_onSelectServerGUI;
		UIEventListener.Get(acctButton).onClick		= M3UI_onSelectAcctGUI;
		UIEventListener.Get(protocolButton).onClick	= M3UI_onProtocolGUI;
	}
	
	//=======================================================================
	//					build
	//=======================================================================
	/// <summary>
	/// Ready to log in: server, account and agreement shown, the buttons back, the prompt hidden.
	/// </summary>
	public void	Build()
	{
		M3UI_BuildServerName();
		M3UI_BuildAcctName();
		
		SetButtonsInst(true);
		
		TapPrompt.text = string.Empty;
		M3CC_LABEL.SetTeLabelInst(TapPrompt, false);
	}
	
	/// <summary>
	/// Back from the game after the language was changed: the player is still logged in, so the
	/// game scene loads again as soon as the screen is up; if the connection went meanwhile, the
	/// login starts again instead.
	/// </summary>
	public void	ToBuild_nas()
	{
		M3UI_BuildTapProtocol();
		M3UI_BuildServerName();
		M3UI_BuildAcctName();
		BuildWorking();
		
		if (net.checkConnect())
			Set1stOnFinished(M3UI_DOGotoGame, true);
		else
			Set1stOnFinished(M3UI_startlogin, true);
		Popup(M3UI2DParent.DEPTH_TOP1);
	}
	
	//! Into the game scene, as the first login does (login.setstatus).
	void	M3UI_DOGotoGame()
	{
		g_rept("login_ok");
		
		HeroSData.SFistRoll = true;
		Application.LoadLevel("Homeland");
	}
	
	/// <summary>
	/// After the character was made the login goes on by itself, so only the progress shows.
	/// </summary>
	public void	ToBuild_createchar()
	{
		M3UI_BuildServerName();
		M3UI_BuildAcctName();
		
		BuildWorking();
	}
	
	public void	M3UI_BuildServerName()
	{
		int id = ChaID.sServerId;
		if (mb.server_map.ContainsKey(id))
		{
			mb_server srv = mb.server_map[id];
			serverLabel.text = mb.GetLangByTag(srv.szAreaName);
		}
		else
		{
			serverLabel.text = string.Empty;
		}
	}
	
	//! A guest, and a player not logged in yet, show as guest.
	public void	M3UI_BuildAcctName()
	{
		if (ChaID.isGuest || string.IsNullOrEmpty(ChaID.szAcctName))
			acctLabel.text = mb.GetLangByTag("guest");
		else
			acctLabel.text = ChaID.szAcctName;
	}
	
	//! The tick of the agreement line: set once the user agreed.
	public void	M3UI_BuildTapProtocol()
	{
		bool agreed = SettingsData.GetProtocolOpen() == 1;
		M3CC_LABEL.SetButtonIcon(protocolMark, agreed);
	}
	
	void	SetButtonsInst(bool inst)
	{
		M3CC_LABEL.SetButtonIcon(startButton,	inst);
		M3CC_LABEL.SetButtonIcon(serverButton,	inst);
		M3CC_LABEL.SetButtonIcon(acctButton,	inst);
		M3CC_LABEL.SetButtonIcon(protocolButton, inst);
	}
	
	//! Logging in: no button to tap twice, the prompt waits for the first report.
	void	BuildWorking()
	{
		SetButtonsInst(false);
		
		TapPrompt.text = string.Empty;
		M3CC_LABEL.SetTeLabelInst(TapPrompt, true);
	}
	
	//=======================================================================
	//					login
	//=======================================================================
	/// <summary>
	/// Starts the login with the account and server in ChaID (login.startlogin). The account
	/// screen queues it for when this screen is back up.
	/// </summary>
	public void	M3UI_startlogin()
	{
		BuildWorking();
		
		login.startlogin();
	}
	
	void	M3UI_onStartButtonGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		if (SettingsData.GetProtocolOpen() == 1)
		{
			M3UI_startlogin();
			return;
		}
		
		// Not agreed yet: the agreement comes first, and agreeing starts the login.
		M3Readed.SetOnAgree(M3UI_onAgreeStart, true);
		M3Readed.M3UI_DOReaded();
	}
	
	void	M3UI_onAgreeStart()
	{
		M3UI_BuildTapProtocol();
		M3UI_startlogin();
	}
	
	/// <summary>
	/// Progress of the login: the text of that tag, or the text itself when it is no tag.
	/// Nothing happens when the screen is not up (a reconnect in the game).
	/// </summary>
	public static void	g_rept(string sTagID)
	{
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		ui.TapPrompt.text = mb.GetLangByTag(sTagID);
		M3CC_LABEL.SetTeLabelInst(ui.TapPrompt, true);
	}
	
	/// <summary>
	/// The connection dropped during the login: the buttons are back to tap again. A drop the
	/// client made itself (net.call_self_disconn: the login was refused) keeps the reason shown;
	/// any other shows sTagID.
	/// </summary>
	public static void	TouchGame(string sTagID)
	{
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		if (net.call_self_disconn)
		{
			ui.SetButtonsInst(true);
			return;
		}
		
		ui.Build();
		
		ui.TapPrompt.text = mb.GetLangByTag(sTagID);
		M3CC_LABEL.SetTeLabelInst(ui.TapPrompt, true);
	}
	
	/// <summary>
	/// The server refused the account (password, permission, ban): the reason pops up, and the
	/// buttons are back to change the account or try again.
	/// </summary>
	public static void	HandGame(string sTagID)
	{
		string str = mb.GetLangByTag(sTagID);
		M3UIAck.GO_ack(str);
		
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		ui.Build();
		
		ui.TapPrompt.text = str;
		M3CC_LABEL.SetTeLabelInst(ui.TapPrompt, true);
	}
	
	//! The account did not exist (or the device may make no more): ChaID already holds the next one.
	public static void	M3UI_BuildAcctIsNull()
	{
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null)
			return;
		
		ui.M3UI_BuildTapProtocol();
		ui.Build();
	}
	
	//! The device's guest account was taken over by an account: the name shown changes with it.
	public static void	M3UI_BuildAcctIsDevice()
	{
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null)
			return;
		
		ui.M3UI_BuildServerName();
		ui.M3UI_BuildAcctName();
	}
	
	//! The game server refused the login (the account is in use elsewhere): back to tap again.
	public static void	M3UI_BuildAcctIsOtherDevice()
	{
		M3UIGlue ui = M3UI2DParent.Find<M3UIGlue>();
		if (ui == null)
			return;
		
		ui.M3UI_BuildTapProtocol();
		ui.Build();
	}
	
	//=======================================================================
	//					buttons
	//=======================================================================
	void	M3UI_onSelectServerGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		M3UIBigArea ui = M3UI2DParent.GetOrCreateFrame<M3UIBigArea>();
		if (ui == null)
			return;
		
		// The server picked shows here at once.
		M3UIBigArea.SetOnSelected(M3UI_BuildServerName, true);
		
		// 屏蔽touch
		M3GlueRoot.TouchProtect(true);
		ui.Set1stOnSlideTo(M3GlueRoot.TouchProtect_dis, true);
		
		ui.ToSlide(M3UI2DParent.DEPTH_TOP2);
		ui.Build();
	}
	
	void	M3UI_onSelectAcctGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		ACCOUNT_Select ui = M3UI2DParent.GetOrCreateFrame<ACCOUNT_Select>();
		if (ui == null)
			return;
		
		// This screen goes once the account screen is in; the account screen brings it back.
		M3GlueRoot.TouchProtect(true);
		ui.Set1stOnSlideTo(M3GlueRoot.TouchProtect_dis, true);
		ui.AddOnSlideTo(DismissPanel, true);
		
		ui.Build();
		ui.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}
	
	void	M3UI_onProtocolGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		M3Protocol ui = M3UI2DParent.GetOrCreateFrame<M3Protocol>();
		if (ui == null)
			return;
		
		// Agreeing or refusing there shows on the tick once it closes.
		M3GlueRoot.TouchProtect(true);
		ui.Set1stOnSlideTo(M3GlueRoot.TouchProtect_dis, true);
		ui.SetOnDismissed(M3UI_BuildTapProtocol, true);
		
		ui.Build();
		ui.ToSlide(M3UI2DParent.DEPTH_TOP2);
	}
}
