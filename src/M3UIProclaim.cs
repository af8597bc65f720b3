/*
 * Horde settings frame for editing two texts, the inner announcement and the outer intro. Build
 * copies both from HordeAnnounce into the inputs and remembers them. Each edit compares the inputs
 * with those copies and enables the save button only when one differs. Save sends each changed
 * text within 240 bytes as its own request; the reply slides the frame out and writes the texts
 * back into HordeAnnounce.
 */
using UnityEngine;

public class M3UIProclaim : M3UI2DFrame {
	public UIInput	innerInput;
	public UIInput	introInput;
	public UILabel	biaoTiIntro;
	public UILabel	biaoTiInner;
	public GameObject 	saveButton;
	/// <summary>
	/// Found among the save button's children in InitTabBiaoTi.
	/// </summary>
	UILabel 	biaoTiSave;
	
	/// <summary>
	/// Values last loaded or accepted; edits are compared against these to decide whether saving is
	/// needed.
	/// </summary>
	string SavedInnerStr;
	string SavedIntroStr;
	
	M3UIBoard	boardUI		= null;
	
	void Awake ()
	{
		Init ();
	}
	
	void Init ()
	{
		InitTabBoard();
		SSlide_s.Init (gameObject);
		InitTabBiaoTi ();
		InitGUIButton ();
	}
	void InitGUIButton ()
	{
		UIEventListener.Get(saveButton).onClick 	= M3UI_onSaveButtonHandler;
		// The save button starts disabled and is enabled only when a text differs.
		M3CC_LABEL.SetTeColDepth (saveButton, -3.75f);
		M3CC_LABEL.SetImageButtonInst (saveButton, false);
		UIEventListener.Get (introInput.gameObject).onInput	= M3UI_onInputChange;
		UIEventListener.Get (innerInput.gameObject).onInput	= M3UI_onInputChange;
	}
	
	void InitTabBoard()
	{
		GameObject tabPrefab 	= M3CC_LABEL.LoadUI ("board/M3UIBoard");
		if (null == tabPrefab ) return;
		GameObject tabGUI 		= NGUITools.AddChild (gameObject, tabPrefab);
		tabGUI.name 	= "M3UIBoard";
		boardUI 		= tabGUI.GetComponent<M3UIBoard> ();
		
		// Closing slides out without saving any edits.
		UIEventListener.Get (boardUI.closeButton).onClick	= delegate (GameObject go) {
			M3CC_LABEL.PlayButtonSound ();	
			M3UI_DOSafeSlideOut (); };	
	
	}
	
	void M3UI_onInputChange (GameObject go, string szStr)
	{
		M3UI_DOCheckChange ();
	}
	void OnSubmit ()
	{
		M3UI_DOCheckChange ();
	}
	void M3UI_DOCheckChange ()
	{
		// Case-sensitive comparison, so changing only letter case enables saving.
		bool onInnerChg		= 0!=string.Compare (SavedInnerStr, innerInput.text, false);
		bool onIntroChg		= 0!=string.Compare (SavedIntroStr, introInput.text, false);
		M3CC_LABEL.SetImageButtonInst (saveButton, onInnerChg || onIntroChg);
	}
	
	void InitTabBiaoTi()
	{
		if (null == boardUI) return;
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTi.text=mb.GetLangByTag ("alliance_setting_tip_1");	//联盟设置
		
		M3CC_LABEL.SetTeLabelScale (biaoTiIntro, M3CC_LABEL.FONT_TABLABEL);
		biaoTiIntro.text	=mb.GetLangByTag ("alliance_setting_tip_3"); //外部宣言
		
		M3CC_LABEL.SetTeLabelScale (biaoTiInner, M3CC_LABEL.FONT_TABLABEL);
		biaoTiInner.text	=mb.GetLangByTag ("alliance_setting_tip_4");	//内部声明
		
		biaoTiSave		= saveButton.GetComponentInChildren<UILabel>();
		biaoTiSave.text	= mb.GetLangByTag ("alliance_setting_tip_2");		//保存
		M3CC_LABEL.SetTeLabelScale (biaoTiSave, M3CC_LABEL.FONT_BUTTON);
		
		M3CC_LABEL.SetTeLabelScale (innerInput.label, M3CC_LABEL.FONT_DESC_002);
		innerInput.label.supportEncoding	= true;	//激活[url=string][/url] [b][/b]　[i][/i] 标记
		
		M3CC_LABEL.SetTeLabelScale (introInput.label, M3CC_LABEL.FONT_DESC_002);
		introInput.label.supportEncoding	= true;	//激活[url=string][/url] [b][/b]　[i][/i] 标记
	}
	
	public void Build ()
	{
		SavedInnerStr			= HordeAnnounce.szAnnounce;
		innerInput.text			= SavedInnerStr;
		SavedIntroStr			= HordeAnnounce.szIntro;
		introInput.text			= SavedIntroStr;
		// Freshly loaded texts match the saved copies, so saving is disabled.
		M3CC_LABEL.SetImageButtonInst (saveButton, false);
	}
	
	/// <summary>
	/// Both saves run independently, so one text may be sent while the other is rejected or
	/// unchanged; both use the same reply handler.
	/// </summary>
	void M3UI_onSaveButtonHandler (GameObject go)
	{
		M3CC_LABEL.PlayButtonSound ();
	
		M3UI_DOSaveInnerIntro 	();
		M3UI_DOSaveOuterIntro 	();		
	}
	void M3UI_DOSaveOuterIntro ()
	{
		string szStr			= introInput.text;
		// The limit is on the byte count from SafeStrToBytes, not on characters, so a text under
		// 240 characters can still fail when its characters take several bytes.
		byte[] bytes			= xd_gameware.SafeStrToBytes (szStr);	
		int utf8length			= bytes.Length;
		//防爆字符串
		if (utf8length > 240)	{	//240字节
			string szContent	= mb.GetLangByTag ("alliance_intro_length_invalid"); 	//外部宣言已超过最大字符数规定，请重新输入
			M3CC_LABEL.SimpConfirmOkOnly (szContent);
			return;
		}		
		//检查是否有改变
		bool noChanges	= 0 == string.Compare (SavedIntroStr, introInput.text, false);
		if (noChanges) return;
		
		//0:外部 1：内部 
		HordeData.SetOnSetHordeIntro (M3UI_onAckSetHordeIntroRst);
		HordeData.ReqSetHordeWord (szStr, 0);				
	}
	void M3UI_DOSaveInnerIntro ()
	{
		string szStr			= innerInput.text;
		byte[] bytes			= xd_gameware.SafeStrToBytes (szStr);	
		int utf8length			= bytes.Length;
		//防爆字符串
		if (utf8length > 240)	{	//240字节
			string szContent	= mb.GetLangByTag ("alliance_intro_length_invalid");
			M3CC_LABEL.SimpConfirmOkOnly (szContent);
			return;
		}
		
		//检查是否有改变
		bool noChanges	= 0 == string.Compare (SavedInnerStr, innerInput.text, false);
		if (noChanges) return;
		
		//0:外部 1：内部 
		HordeData.SetOnSetHordeIntro (M3UI_onAckSetHordeIntroRst);
		HordeData.ReqSetHordeWord (szStr, 1);		
	}
	
	/// <summary>
	/// Touch input stays blocked while the frame slides out; after the slide finishes, protection
	/// is removed and the panel dismissed.
	/// </summary>
	void M3UI_DOSafeSlideOut ()
	{
		M3GameTe.TouchProtect (true);
		SSlide_s.SetOnFinished (new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
		SSlide_s.AddOnFinished (new EventDelegate.Callback(DismissPanel),true);
		FrameSlideOut (SSlide_s);		
	}
	
	void M3UI_onAckSetHordeIntroRst ()
	{
		M3UI_DOSafeSlideOut ();
		// Only a text within the length limit, and so sent, is stored as saved.
		if (xd_gameware.SafeStrToBytes (innerInput.text).Length <= 240) {
			SavedInnerStr 			= innerInput.text;
			HordeAnnounce.szAnnounce= SavedInnerStr;
		}
		if (xd_gameware.SafeStrToBytes (introInput.text).Length <= 240) {
			SavedIntroStr			= introInput.text;
			HordeAnnounce.szIntro	= SavedIntroStr;
		}
		// Refreshes the horde frame if it is open, so it shows the new texts.
		M3UIHorde.StatsHordeAnnounce_now ();
	}
}
