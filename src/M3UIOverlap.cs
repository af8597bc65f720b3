using System;
using UnityEngine;

/// <summary>
/// Asks before a buff item replaces a buff that is running: the text names both, OK uses the new
/// one (the action given), Cancel keeps the running one. Either button closes the box.
/// </summary>
public class M3UIOverlap : M3UI2DFrame
{
	public UILabel		biaoTi;
	public UILabel		promptLabel;
	
	public GameObject	okButton;
	public UILabel		okLabel;
	public GameObject	cancelButton;
	public UILabel		cancelLabel;
	
	//! The box that scales, and the mask behind it that fades.
	public GameObject	GE;
	public GameObject	MaskGE;
	
	TabScaler	SScaler	= new TabScaler();
	
	Action		mOnOk	= null;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,		M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(promptLabel,	M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(okLabel,		M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(cancelLabel,	M3CC_LABEL.FONT_BUTTON);
		
		biaoTi.text			= mb.GetLangByTag("buff_overlap_title");
		okLabel.text		= mb.GetLangByTag("confirm");
		cancelLabel.text	= mb.GetLangByTag("cancel");
		
		UIEventListener.Get(okButton).onClick		= M3UI_onOkButtonGUI;
		UIEventListener.Get(cancelButton).onClick	= M3UI_onCancelButtonGUI;
		
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
	}
	
	//! The text shown and what OK runs.
	public void	Build(string szText, Action onOk)
	{
		mOnOk = onOk;
		promptLabel.text = szText;
	}
	
	public void	M3UI_DOUpdateFader()	//shortcut
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	
	public void	M3UI_DOUpdateScaler()	//shortcut
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	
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
	
	//! Touches wait while the box scales out; then it goes.
	void	M3UI_DOClose()
	{
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
}
