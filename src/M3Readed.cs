/*
 * Popup asking the player to accept the agreement or read it first. Agreeing records consent and
 * runs callbacks registered through SetOnAgree. Reading opens M3Protocol instead and discards
 * those callbacks.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using renrelor;

public class M3Readed : M3UI2DFrame
{
	/// <summary>
	/// Static list, so callbacks registered before the frame exists survive until agree, read or a
	/// failed open clears them.
	/// </summary>
	private static List<EventDelegate> F_ReadedOnAgreeRst = new List<EventDelegate>();
	public static void	SetOnAgree(EventDelegate.Callback del, bool oneShot)
	{
		EventDelegate.Set(F_ReadedOnAgreeRst, del, oneShot);
	}
	
	public UILabel	biaoTi;
	public UILabel	Readed;
	public GameObject 	agreeButton;
	public GameObject 	readButton;
	
	public GameObject GE;
	private TabScaler SScale = new TabScaler();
	
	//! init
	void	Awake()
	{
		Init();
	}
	
	void	Init()
	{
		InitTabBiaoTi();
		
		SScale.Init(GE);
		
		InitGUIButton();
	}
	
	void	InitTabBiaoTi()
	{
		biaoTi.text = mb.GetLangByTag("dialog_title_prompt");
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		Readed.text = mb.GetLangByTag("read_agree");
		M3CC_LABEL.SetTeLabelScale(Readed, M3CC_LABEL.FONT_HEAD_002);
		
		UILabel agreeTTF = agreeButton.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(agreeTTF, M3CC_LABEL.FONT_BUTTON);
		agreeTTF.text = mb.GetLangByTag("agreeTTF");
		
		UILabel readTTF = readButton.GetComponentInChildren<UILabel>();
		readTTF.text = mb.GetLangByTag("readTTF");
		M3CC_LABEL.SetTeLabelScale(readTTF, M3CC_LABEL.FONT_BUTTON);
	}
	
	void	InitGUIButton()
	{
		UIEventListener.Get(agreeButton).onClick = M3UI_onAgreeButtonGUI;
		UIEventListener.Get(readButton).onClick = M3UI_onReadButtonGUI;
	}
	
	void M3UI_onCloseGUI()
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		SScale.SetOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScale);
	}
	
	void M3UI_onAgreeButtonGUI(GameObject go)
	{
		SettingsData.SaveProtocolOpen(1);
		
		// The callbacks run only if at least one valid delegate is registered, and they run before
		// the scale-out.
		if (EventDelegate.IsValid(F_ReadedOnAgreeRst))
		{
			EventDelegate.Execute(F_ReadedOnAgreeRst);
		}
		
		M3UI_onCloseGUI();
	}
	
	void M3UI_onReadButtonGUI(GameObject go)
	{
		// Callbacks are dropped here, so agreeing later from the protocol screen will not fire
		// them.
		F_ReadedOnAgreeRst.Clear();
		
		M3Protocol ui = M3UI2DParent.GetOrCreateFrame<M3Protocol>();
		if (ui == null)
			return;
		
		M3GlueRoot.TouchProtect(true);
		ui.AddOnSlideTo(M3GlueRoot.TouchProtect_dis, true);
		ui.AddOnSlideTo(DismissPanel, true);
		
		ui.Build();
		// The protocol depth comes from this frame's depth relative to DEPTH_TOP3; this frame is
		// dismissed once the slide completes.
		float depth = M3UI2DParent.GetNearDEPTH<M3Readed>(M3UI2DParent.DEPTH_TOP3);
		ui.ToSlide(depth);
	}
	
	public	void	M3UI_DOUpdateScaler()
	{
		if (SScale == null)
			return;
		
		M3CC_LABEL.ForceScaleTo(SScale);
	}
	
	public static void	M3UI_DOReaded()
	{
		M3Readed ui = M3UI2DParent.GetOrCreateFrame<M3Readed>();
		if (ui == null)
		{
			// If the frame cannot be created, pending callbacks are cleared so they do not fire on
			// a later popup.
			F_ReadedOnAgreeRst.Clear();
			return;
		}
		
		M3GlueRoot.TouchProtect(true);
		ui.AddOnFinished(M3GlueRoot.TouchProtect_dis, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
		ui.Popup(M3UI2DParent.DEPTH_TOP2);
	}
}
