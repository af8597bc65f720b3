/*
 * Drives the character-creation frame: two portrait checkboxes pick a sex, a dice button fills in
 * a generated name, and the okay button checks the name and calls net.CreateChar. Init order
 * matters, because InitTabBiaoTi finds the portrait checkboxes and markers that InitButtonCheck
 * then hooks up. The static methods reach the live frame through M3UI2DParent.Find to hand over to
 * the glue UI after creation or after a server-side disconnect, or to re-enable the okay button.
 */
using UnityEngine;

public class M3UICreate: M3UI2DFrame 
{
	public UIInput X;
	public GameObject okayButton;
	public UILabel TipsNamedLen;
	public GameObject DiceButton;
	public GameObject portait1;
	public GameObject portait2;
	// private
	private GameObject maskSel1;
	private GameObject maskSel2;
	private GameObject highFlag1;
	private GameObject highFlag2;
	private UICheckbox ceCheck1;
	private UICheckbox ceCheck2;
	private UILabel okayButtonLabel;
	private M3UIBoard boardUI;

	void Awake()
	{
		Init();
	}
		
	private void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();
		InitButtonCheck();
		SSlide_s.Init(this.gameObject);
	}
	
	private void InitButtonCheck()
	{
		UIEventListener.Get(okayButton).onClick = M3UI_onOkayButtonHandler;
		UIEventListener.Get(DiceButton).onClick = M3UI_onDiceButtonHandler;
		EventDelegate.Add(ceCheck1.onChange, M3UI_onTabCheck1Handler);
		EventDelegate.Add(ceCheck2.onChange, M3UI_onTabCheck2Handler);
		EventDelegate.Add(ceCheck1.onChange, M3CC_LABEL.CheckBox_onToggle_Sound);
		EventDelegate.Add(ceCheck2.onChange, M3CC_LABEL.CheckBox_onToggle_Sound);
		// The dice button's icon state follows whether TidyAutoNamed.IsNull() is false.
		M3CC_LABEL.SetButtonIcon(DiceButton, !TidyAutoNamed.IsNull());
	}


	private void InitTabBoard()
	{
		GameObject boardPrefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (boardPrefab == null) { return; }
		GameObject boardUIX = NGUITools.AddChild(this.gameObject, boardPrefab);
		boardUIX.name = "M3UIBoard";
		boardUI = boardUIX.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;

	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3UIGlue uiGlue = M3GlueRoot.GLUE_GetOrCreateUI();
		if (uiGlue != null) 
		{
			// Closing disconnects and switches account before the glue UI is shown.
			net.Disconnect();
			M3AnySDK.accountSwitch();
			// FrameDestroyCallback runs once when the glue UI finishes, so this frame is destroyed
			// only after the glue UI has taken over.
			uiGlue.Set1stOnFinished(FrameDestroyCallback, true);
			uiGlue.M3UI_BuildTapProtocol();
			uiGlue.Build();
			uiGlue.Popup(M3UI2DParent.DEPTH_TOP1);
		}
	}

	private static void FrameDestroyCallback()
	{
		M3UI2DParent.DestroyFrame<M3UICreate>();
	}
	static public void M3UI_DOGotoGlue()
	{
		M3UICreate uiFrame = M3UI2DParent.Find<M3UICreate>();
		if (uiFrame == null) { return; }
		// record charName for recent login group
		ChaID.szCharName = uiFrame.X.text;
		M3UIGlue uiGlue = M3GlueRoot.GLUE_GetOrCreateUI();
		if (uiGlue != null) 
		{
			// DismissPanel is queued as a one-shot callback, so this frame closes only when the
			// glue UI finishes its first step.
			uiGlue.Set1stOnFinished(uiFrame.DismissPanel, true);
			uiGlue.M3UI_BuildTapProtocol();
			uiGlue.ToBuild_createchar();
			uiGlue.Popup(M3UI2DParent.DEPTH_TOP1);
		}
	}
	
	static public void M3UI_DOGotoDisconn()
	{
		// not deliberated(server told me)
		if (net.call_self_disconn == false)
		{
			// Only reached when the disconnect was not started by this client; nothing happens if
			// the frame is already gone or sits in the background when the notice arrives.
			M3UICreate uiFrame = M3UI2DParent.Find<M3UICreate>();
			// deal with asynchronous 
			if (uiFrame == null || uiFrame.DepthInBackground) { return; }
			M3UIGlue uiGlue = M3GlueRoot.GLUE_GetOrCreateUI();
			if (uiGlue != null) 
			{
				uiGlue.Set1stOnFinished(uiFrame.DismissPanel, true);
				uiGlue.M3UI_BuildTapProtocol();
				uiGlue.Build();
				uiGlue.Popup(M3UI2DParent.DEPTH_TOP1);
			}		
		}
	}

	private void InitTabBiaoTi()
	{
		if (boardUI == null) { return; }
		boardUI.biaoTi.text = mb.GetLangByTag("createRoleTitle");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		highFlag1 = M3CC_LABEL.FindCall_objX(portait1, "highFlag");
		M3CC_LABEL.SetButtonIcon(highFlag1, false);
		highFlag2 = M3CC_LABEL.FindCall_objX(portait2, "highFlag");
		M3CC_LABEL.SetButtonIcon(highFlag2, false);

		maskSel1 = M3CC_LABEL.FindCall_objX(portait1, "maskBorder");
		M3CC_LABEL.SetButtonIcon(maskSel1, false);
		maskSel2 = M3CC_LABEL.FindCall_objX(portait2, "maskBorder");
		M3CC_LABEL.SetButtonIcon(maskSel2, false);
		// ceCheck1 and ceCheck2 are set here, so this must run before InitButtonCheck adds their
		// onChange handlers.
		ceCheck1 = portait1.GetComponent<UICheckbox>();
		ceCheck2 = portait2.GetComponent<UICheckbox>();

		okayButtonLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label");
		okayButtonLabel.text = mb.GetLangByTag("createRole");
		M3CC_LABEL.SetTeLabelScale(okayButtonLabel, M3CC_LABEL.FONT_BUTTON);

		M3CC_LABEL.SetTeLabelScale(X.label, M3CC_LABEL.FONT_MEMO_004);
		string szPlaceholder = mb.GetLangByTag("defaultCreateRoleText");
		X.defaultText = szPlaceholder;
		// The placeholder is written both as defaultText and as the label's current text, so it
		// shows before any input.
		X.label.text = szPlaceholder;
		
		M3CC_LABEL.SetTeLabelScale(TipsNamedLen, M3CC_LABEL.FONT_DESC_003);
		M3CC_LABEL.SetTeLabelInst(TipsNamedLen, false);
	}
	
	private void M3UI_onTabCheck1Handler()
	{
		Transform ceTab1X = ceCheck1.transform;
		ceTab1X.localScale = Vector3.one;
		// Selecting portrait 1 masks portrait 2 and moves the highlight flag to portrait 1; the
		// second handler mirrors this with the roles swapped.
		M3CC_LABEL.SetButtonIcon(maskSel2, true);
		M3CC_LABEL.SetButtonIcon(highFlag2, false);
		M3CC_LABEL.SetButtonIcon(maskSel1, false);
		M3CC_LABEL.SetButtonIcon(highFlag1, true);
		// randname for male
		M3UI_onDiceButtonHandler(DiceButton);
	}
	private void M3UI_onTabCheck2Handler()
	{
		M3CC_LABEL.SetButtonIcon(maskSel1, true);
		M3CC_LABEL.SetButtonIcon(highFlag1, false);
		M3CC_LABEL.SetButtonIcon(maskSel2, false);
		M3CC_LABEL.SetButtonIcon(highFlag2, true);
		Transform ceTab2X = ceCheck2.transform;
		ceTab2X.localScale = Vector3.one;
		M3UI_onDiceButtonHandler(DiceButton);
	}
	
	private void M3UI_onOkayButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		string name = X.text;
		
		// Checks run in order: a failed input validation shows a message and stops, while a failed
		// CheckCommonName stops without showing a message from here.
		if (X.isValidateText() == false)
		{
			string xx = mb.GetLangByTag("name is not valid");
			M3CC_LABEL.SimpConfirmOkOnly(xx);
			return;
		}
		
		if (M3UIPrefs.CheckCommonName(name, M3UIPrefs.k_checkname_charname) == false)
		{
			return;
		}		
		
		// Sex defaults to 1 and becomes 2 only when the second portrait is checked.
		byte sex = 1;
		
		if (ceCheck2.isChecked)
		{
			sex = 2;
		}	
		// prevent button clicked twice
		M3CC_LABEL.SetImageButtonInst(okayButton, false);
		// The okay button stays disabled until M3UI_Set_CreateButton_no_dis turns it back on.
		net.CreateChar(name, sex);
	}
	
	private void M3UI_onDiceButtonHandler(GameObject go)
	{
		if (TidyAutoNamed.IsNull()) { return; }
		// Passes whether the first portrait is checked to Get1, so the generated name follows the
		// selected portrait.
		string name = TidyAutoNamed.Get1(ceCheck1.isChecked);
		X.text = name;
	}
	
	static public void M3UI_Set_CreateButton_no_dis()
	{
		M3UICreate uiFrame = M3UI2DParent.Find<M3UICreate>();
		if (uiFrame == null) { return; }
		M3CC_LABEL.SetImageButtonInst(uiFrame.okayButton, true);
	}
}
