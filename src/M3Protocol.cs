/*
 * Scrollable user-agreement frame. It builds its title, buttons and text from language tags,
 * joining the '|'-separated agreement into lines. Agree and refuse record the choice through
 * SettingsData, then slide the frame out under touch protection.
 */
using System;
using UnityEngine;
using renrelor;

public class M3Protocol : M3UI2DFrame
{
	private M3UIBoard boardUI;
	public 	UILabel		protocol;
	
	public	M3SV_cr		TeSV;
	private M3UIScrollObjects TeScroll;
	
	// agree
	public  GameObject 	agreeButton;
	public	GameObject 	refuseButton;
	
	// beautify
	public GameObject GE;
	
	void	Awake()
	{
		Init();
	}
	
	void Init()
	{
		// The board must load first; if its prefab is missing, boardUI stays null and
		// InitTabBiaoTi skips all labels, including the button texts.
		InitTabBoard();
		InitTabBiaoTi();
		InitTabProtocol();
		
		TeSV.Init(41);
		TeScroll = TeSV.root.GetComponent<M3UIScrollObjects>();
		TeScroll.Init();
		
		SSlide_s.Init(GE);
		
		InitGUIButton();
	}
	
	void	InitTabBoard()
	{
		GameObject prefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (prefab == null)	return;
		GameObject board = NGUITools.AddChild(gameObject, prefab);
		boardUI = board.GetComponent<M3UIBoard>();
		
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	
	void	InitTabBiaoTi()
	{
		if (boardUI == null)
			return;
		
		boardUI.biaoTi.text = mb.GetLangByTag("protocolTitle");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		UILabel refT = refuseButton.GetComponentInChildren<UILabel>();
		refT.text = mb.GetLangByTag("disagreeTTF");
		M3CC_LABEL.SetTeLabelScale(refT, M3CC_LABEL.FONT_BUTTON);
		
		UILabel agrT = agreeButton.GetComponentInChildren<UILabel>();
		agrT.text = mb.GetLangByTag("agreeTTF");
		M3CC_LABEL.SetTeLabelScale(agrT, M3CC_LABEL.FONT_BUTTON);
	}
	
	void	InitTabProtocol()
	{
		M3CC_LABEL.SetTeLabelScale(protocol, M3CC_LABEL.FONT_MEMO_004);
		
		String[] proto = mb.k_proto.proto.Split(new char[]{'|'});
		if (proto.Length < 1)
			return ;
		
		// join tag
		String buffer = proto[0];
		int count = proto.Length;
		// Each '|' becomes a line break; for example, "A|B|C" becomes "A\nB\nC".
		for (int i = 1; i < count; i++)
		{
			buffer += "\n";
			buffer += proto[i];
		}
		
		protocol.text = buffer;
	}
	
	void	InitGUIButton()
	{
		UIEventListener.Get(agreeButton).onClick = M3UI_onAgreeButtonGUI;
		UIEventListener.Get(refuseButton).onClick = M3UI_onRefuseButtonGUI;
	}
	
	void M3UI_onCloseGUI(GameObject go)
	{
		// 按音效
		M3CC_LABEL.PlayButtonSound();
		
		// Input is blocked during the slide-out; once it finishes, the frame is dismissed first
		// and then touch protection is lifted.
		FrameOnDismissed();
		
		M3GlueRoot.TouchProtect(true);
		
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GlueRoot.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
	
	public void	Build()
	{
		// Before Init assigns TeScroll, Build does nothing; afterwards it scrolls the text back to
		// its start.
		if (TeScroll == null)
			return ;
		
		TeScroll.ResetPosition(false);
	}
	
	void M3UI_onAgreeButtonGUI(GameObject go)
	{
		// Agreeing stores 1 and refusing stores 0; both then close the same way.
		SettingsData.SaveProtocolOpen(1);
		
		M3UI_onCloseGUI(go);
	}
	
	void M3UI_onRefuseButtonGUI(GameObject go)
	{
		SettingsData.SaveProtocolOpen(0);
		
		M3UI_onCloseGUI(go);
	}
}
