using System;
using UnityEngine;

/// <summary>
/// The confirm box: a text, OK, and (layout 1, UICC.eConfirm) Cancel. Build gives the text and
/// what OK runs; either button closes the box, and OK then runs that action. The callers queue
/// M3UI_DOUpdateFader / M3UI_DOUpdateScaler on the popup's end to fade the mask in and grow the
/// box.
/// </summary>
public class M3UIConfirm : M3UI2DFrame
{
	//! Layouts of M3UC_SetChoice.
	public const int	k_choice_confirm	= (int)UICC.eConfirm;	// OK and Cancel
	public const int	k_choice_ok			= 2;					// OK only
	
	public UILabel		biaoTi;
	public UILabel		promptLabel;
	
	public GameObject	okButton;
	public UILabel		okLabel;
	public GameObject	cancelButton;
	public UILabel		cancelLabel;
	
	//! The box that scales, and the mask behind it that fades.
	public GameObject	GE;
	public GameObject	MaskGE;
	
	TabScaler	SScaler		= new TabScaler();
	
	Action		mOnOk		= null;
	//! Set while the box scales out; a Build in between keeps the box up.
	bool		mClosing	= false;
	
	//! The reconnect box's delay after the app comes back (M3UC_netconn_1s).
	static te_t	mNetconnTe	= null;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		InitTabBiaoTi();
		
		UIEventListener.Get(okButton).onClick		= M3UI_onOkButtonGUI;
		UIEventListener.Get(cancelButton).onClick	= M3UI_onCancelButtonGUI;
		
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,		M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(promptLabel,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(okLabel,		M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(cancelLabel,	M3CC_LABEL.FONT_BUTTON);
		
		biaoTi.text			= mb.GetLangByTag("dialog_title_prompt");
		okLabel.text		= mb.GetLangByTag("confirm");
		cancelLabel.text	= mb.GetLangByTag("cancel");
	}
	
	//=======================================================================
	//					build
	//=======================================================================
	/// <summary>
	/// The text shown and what OK runs (null: OK only closes); the title and OK caption go back
	/// to the usual ones.
	/// </summary>
	public void	Build(string szText, Action onOk)
	{
		mClosing	= false;
		mOnOk		= onOk;
		
		biaoTi.text			= mb.GetLangByTag("dialog_title_prompt");
		okLabel.text		= mb.GetLangByTag("confirm");
		promptLabel.text	= szText;
	}
	
	//! 1 (UICC.eConfirm): OK and Cancel; 2: OK only.
	public void	M3UC_SetChoice(int choice)
	{
		M3CC_LABEL.SetButtonIcon(cancelButton, choice != k_choice_ok);
	}
	
	public void	M3UI_DOUpdateFader()	//shortcut
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	
	public void	M3UI_DOUpdateScaler()	//shortcut
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	
	//=======================================================================
	//					buttons
	//=======================================================================
	/// <summary>
	/// The box starts to close before the action runs, so an action that opens the box again
	/// (Build) keeps it up.
	/// </summary>
	void	M3UI_onOkButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		Action onOk = mOnOk;
		mOnOk = null;
		
		M3UI_DOClose();
		
		if (onOk != null)
			onOk();
	}
	
	void	M3UI_onCancelButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		mOnOk = null;
		
		M3UI_DOClose();
	}
	
	void	M3UI_DOClose()
	{
		mClosing = true;
		
		FrameOnDismissed();
		
		SScaler.SetOnFinished(M3UI_onClosed, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	
	void	M3UI_onClosed()
	{
		if (!mClosing)
			return;
		
		mClosing = false;
		DismissPanel();
	}
	
	//=======================================================================
	//					boxes
	//=======================================================================
	//! An OK-only box over every screen; OK runs onOk.
	static void	M3UC_PopupOkOnly(string szText, Action onOk, float depth)
	{
		M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (ui == null)
			return;
		
		ui.Set1stOnFinished(ui.M3UI_DOUpdateScaler, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
		ui.Build(szText, onOk);
		ui.M3UC_SetChoice(k_choice_ok);
		ui.Popup(depth);
	}
	
	/// <summary>
	/// The connection is gone: OK connects again and logs in with the same account
	/// (login.startlogin). Called on every send without a connection, so a box already up stays.
	/// </summary>
	public static void	M3UC_netconn()
	{
		M3UIConfirm ui = M3UI2DParent.Find<M3UIConfirm>();
		if (ui != null && !ui.DepthInBackground && !ui.mClosing && ui.mOnOk == (Action)M3UC_onNetconnOk)
			return;
		
		string s = mb.GetLangByTag("net try to connect");
		M3UC_PopupOkOnly(s, M3UC_onNetconnOk, M3UI2DParent.DEPTH_TOP5);
	}
	
	/// <summary>
	/// The same box one second later: the app has just come back to the front and its screens
	/// are not drawn yet. Without a timer the box shows at once.
	/// </summary>
	public static void	M3UC_netconn_1s()
	{
		if (M3GameTe.isTimerNull())
		{
			M3UC_netconn();
			return;
		}
		
		M3GameTe.DelTe(mNetconnTe);
		mNetconnTe = null;
		M3GameTe.AddTe(M3UC_onNetconnTe, 1f, ref mNetconnTe, 0);
	}
	
	static void	M3UC_onNetconnTe(int d)
	{
		mNetconnTe = null;
		M3UC_netconn();
	}
	
	static void	M3UC_onNetconnOk()
	{
		login.startlogin();
	}
	
	/// <summary>
	/// The update could not be fetched (0: the download failed) or did not check out (1: a file
	/// is bad or cannot be stored); OK tries again. The tables are not loaded yet, so the text
	/// comes from the launcher's own texts (M3Glu).
	/// </summary>
	public static void	ToBuild_patcher(int kind, Action onRetry)
	{
		M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (ui == null)
			return;
		
		string s = (kind == 0)
			? M3Glu.GetLangByTag("patcher_download_fail")
			: M3Glu.GetLangByTag("patcher_check_fail");
		
		ui.Set1stOnFinished(ui.M3UI_DOUpdateScaler, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
		ui.Build(s, onRetry);
		ui.biaoTi.text		= M3Glu.GetLangByTag("dialog_title_prompt");
		ui.okLabel.text		= M3Glu.GetLangByTag("retry");
		ui.M3UC_SetChoice(k_choice_ok);
		ui.Popup(M3UI2DParent.DEPTH_TOP4);
	}
}
