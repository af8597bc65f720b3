/*
 * Builds a window where the player types a message to the game's support staff and sends it. Awake
 * loads a board prefab as the background and wires its close button and the send button. It then
 * localizes and scales the labels. The board has to load first, because InitTabBiaoTi reads the
 * board's title and returns early when boardUI is null. Send checks the text before passing it to
 * MailData, and Build clears the input so the window can be reused.
 */
using UnityEngine;


public class M3GMMail : M3UI2DFrame
{
	public GameObject	sendButton;
	public UILabel 		sendBtnLabel;
	public UILabel		biaoTiGM;
	public UIInput		txtInputer;

	private M3UIBoard boardUI;
	
	void
	Awake()
	{
		Init();
	}
	void
	Init()
	{
		InitTabBoard();
		InitTabBiaoTi();
		
		SSlide_s.Init(gameObject);
	}
	private void InitTabBoard()
	{
		GameObject bg_prefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if (bg_prefab == null)
        {
            return;
        }

		GameObject bg_go = NGUITools.AddChild(gameObject, bg_prefab);
		bg_go.name = "M3UIBoard";
		boardUI = bg_go.GetComponent<M3UIBoard>();

		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
		UIEventListener.Get(sendButton).onClick = M3UI_onSendToGM;
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		
		// DismissPanel runs only after the slide-out animation finishes, so the frame stays
		// visible while it slides away.
		SSlide_s.SetOnFinished(DismissPanel, true);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
	private void
	InitTabBiaoTi()
	{
		if (boardUI == null)
		{
			return;
		}
		M3CC_LABEL.SetTeLabelScale(biaoTiGM, M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTi.text = mb.GetLangByTag("optContactUs");
		M3CC_LABEL.SetTeLabelScale(txtInputer.label, M3CC_LABEL.FONT_DESC_001);

		M3CC_LABEL.SetTeLabelScale(sendBtnLabel, M3CC_LABEL.FONT_BUTTON);
		sendBtnLabel.text = mb.GetLangByTag("write_email_send");
	}
	private void M3UI_onSendToGM(GameObject go)
	{
		// The checks run in order: empty text, then fewer than 6 characters, then more than 512
		// bytes after conversion. The first failure shows a message and stops. For example,
		// "hello" has 5 characters and is rejected before the byte check.
		string szInput = txtInputer.text;
		if (string.IsNullOrEmpty(szInput))
		{
			// アプリ内で問題を報告してください
			string tip = mb.GetLangByTag("inputToGM");
			M3UIAck.GO_ack(tip);
			return;
		}
		int nLength = szInput.Length;
        if (nLength < 6)
        {
            // 6文字以上入力してください
            string tip = mb.GetLangByTag("input_more_6chars");
            M3UIAck.GO_ack(tip);
            return;
        }
        byte[] Arrbytes = xd_gameware.SafeStrToBytes(szInput);
        int nCanSendLength = Arrbytes.Length;
        // This limit counts the converted bytes, while the check above counts characters.
        if (nCanSendLength > 512)
        {
            // 文字数が超えています
            string tip = mb.GetLangByTag("input_more_chars");
            M3CC_LABEL.SimpConfirmOkOnly(tip);
            return;
        }
        MailData.ReqSendToGM(szInput);
	}
	public void 
	Build()
	{
		txtInputer.defaultText = string.Empty;
		txtInputer.text = string.Empty;
	}
}
