/*
 * Drives a mail window that works either as a composer or as a read-only viewer of a stored mail.
 * Build prepares compose mode with a preset receiver. ToBuild_send fills the fields from a
 * MailSCard, locks them and remembers its ID for the copy and delete buttons. Sending checks the
 * receiver, title and content before calling MailData.ReqSendMail, and deleting calls
 * MailData.ReqDeleteMail. In both cases a MailData callback slot is pointed at this window just
 * before the request, so the reply closes the window and updates the shared mail state.
 */
using UnityEngine;

public class M3MailWriter : M3UI2DFrame
{
    /// <summary>
    /// Byte limits that CheckCommonMail applies to the title and the body when sending.
    /// </summary>
    const int kf_mail_title_len = 60;
    const int kf_mail_content_len = 250;

    public UILabel  biaoTiRe;
    public UILabel  biaoTiTitle;
    M3UIBoard       boardUI;

    public UIInput  inputRecv;
    public UIInput  inputTitle;
    public UIInput  inputContent;

    public GameObject sendButton;  
    public GameObject delButton;
    public GameObject copyButton;

    UILabel delButtonLabel;
    UILabel sendButtonLabel;

    /// <summary>
    /// ID of the mail shown by ToBuild_send. The clipboard and delete handlers look it up in
    /// MailData.s_MailMap, so they do nothing until a mail present in that map has been shown.
    /// </summary>
    ulong SaveSendMailID = 0;
    /// <summary>
    /// Mode passed to Build and forwarded to ReqSendMail; the send reply shows a message only for
    /// modes 0 and 1.
    /// </summary>
    int bySendMailMode = 0;

    // Use this for initialization
    void Awake()
    {
        Init ();
    }

    void Init()
    {
        // The board must be created first, because InitTabBiaoTi writes its title label and
        // returns early when boardUI is null.
        InitTabBoard ();
        InitTabBiaoTi ();

        UIEventListener.Get(this.delButton) .onClick = this.M3UI_onDelHandler;
        UIEventListener.Get(this.sendButton).onClick = this.M3UI_onSendHandler;
        UIEventListener.Get(this.copyButton).onClick = this.M3UI_onClipboardHandler;
    }

    void M3UI_onClipboardHandler( GameObject go )
    {
        if( MailData.s_MailMap.ContainsKey(this.SaveSendMailID) )
        {
            MailSCard sMail = MailData.s_MailMap[this.SaveSendMailID];
            // Nothing is copied when the stored mail has an empty szName6, the field that
            // ToBuild_send shows as the receiver.
            if( string.IsNullOrEmpty(sMail.szName6) )
                return;
            ClipboardManager.CopyToClipboard(sMail.szName6);
        }        
    }

    void InitTabBoard()
    {
        GameObject goChild = M3CC_LABEL.LoadUI("board/M3UIBoard");
        // If the board prefab cannot be loaded, the window has no board and its close button is
        // never hooked.
        if (null == goChild)
            return;

        GameObject go = NGUITools.AddChild(gameObject, goChild);
        go.name = "M3UIBoard";
        this.boardUI = go.GetComponent<M3UIBoard>();

        UIEventListener.Get(this.boardUI.closeButton).onClick = this.M3UI_onCloseGUI;
    }

    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        DismissPanel();
    }

    public void InitTabBiaoTi()
    {
        if (null == boardUI)
        {
            return;
        }

        boardUI.biaoTi.text = mb.GetLangByTag("email_write");            M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi,      M3CC_LABEL.FONT_HEAD_002);

        biaoTiRe.text       = mb.GetLangByTag("email_receiver");         M3CC_LABEL.SetTeLabelScale(biaoTiRe,            M3CC_LABEL.FONT_MEMO_004);
        biaoTiTitle.text    = mb.GetLangByTag("email_theme");           M3CC_LABEL.SetTeLabelScale(biaoTiTitle,         M3CC_LABEL.FONT_MEMO_004);

        sendButtonLabel = sendButton.GetComponentInChildren<UILabel>();
        sendButtonLabel.text = mb.GetLangByTag("report_email_to");        M3CC_LABEL.SetTeLabelScale(sendButtonLabel,   M3CC_LABEL.FONT_BUTTON);

        delButtonLabel = delButton.GetComponentInChildren<UILabel>();
        delButtonLabel.text = mb.GetLangByTag("email_delete");    M3CC_LABEL.SetTeLabelScale(delButtonLabel, M3CC_LABEL.FONT_BUTTON);

        M3CC_LABEL.SetTeLabelScale(inputRecv.label, M3CC_LABEL.FONT_HEAD_004);
        inputRecv.label.supportEncoding = true;

        M3CC_LABEL.SetTeLabelScale(inputTitle.label, M3CC_LABEL.FONT_HEAD_004);
        inputTitle.label.supportEncoding = true;

        M3CC_LABEL.SetTeLabelScale(inputContent.label, M3CC_LABEL.FONT_MEMO_004);
        inputContent.label.supportEncoding = true;
    }

    /// <summary>
    /// Compose mode: the receiver is prefilled from sTo, the title and content are cleared, every
    /// input is enabled, and only the send button is switched on.
    /// </summary>
    public void Build( int byMode, string sTo )
    {
        inputRecv.text   = sTo;
        inputTitle.text  = string.Empty;
        inputContent.text= string.Empty;

        SetInputInst(inputRecv,   true);
        SetInputInst(inputTitle,  true);
        SetInputInst(inputContent,true);

        this.bySendMailMode = byMode;

        M3CC_LABEL.SetButtonIcon( this.delButton,  false );
        M3CC_LABEL.SetButtonIcon( this.sendButton, true  );
        M3CC_LABEL.SetButtonIcon( this.copyButton, false );
    }

    static void SetInputInst( UIInput s, bool inst )
    {
        s.enabled = inst;
    }

    /// <summary>
    /// Read mode: the inputs are disabled, the board heading switches to the read text, and the
    /// body is turned from MailBytes into a string. Delete and copy are switched on and send is
    /// switched off.
    /// </summary>
    public void ToBuild_send(MailSCard newMail)
    {
        SetInputInst(inputRecv,   false);
        SetInputInst(inputTitle,  false);
        SetInputInst(inputContent,false);

        this.SaveSendMailID = newMail.qwMailID1;
        boardUI.biaoTi.text = mb.GetLangByTag("email_read");
        inputRecv.text      = newMail.szName6;
        inputTitle.text     = newMail.szMailTitle;
        inputContent.text   = xd_gameware.BytesToStr(newMail.MailBytes);

        M3CC_LABEL.SetButtonIcon( this.delButton,  true  );
        M3CC_LABEL.SetButtonIcon( this.sendButton, false );
        M3CC_LABEL.SetButtonIcon( this.copyButton, true  );
    }

    /// <summary>
    /// Compares the byte count from xd_gameware.SafeStrToBytes, not the character count, against
    /// len. With len 60, a title that converts to 60 bytes passes and one of 61 bytes fails.
    /// </summary>
    static bool CheckCommonMail( int len, string n )
    {
        byte[] bNameUTF8 = xd_gameware.SafeStrToBytes(n);
        int    bNameLen  = bNameUTF8.Length;

        if (bNameLen > len)
        {
            return false;   
        }

        return true;
    }

    void M3UI_onSendHandler(GameObject go)
    {
        // send
        M3CC_LABEL.PlayButtonSound();

        string name = this.inputRecv.text;

        // The checks run in order and stop at the first failure, each showing its own message,
        // except the name-rule check below, which returns here without a message.
        if( false == this.inputRecv.isValidateText() )
        {
            string s = mb.GetLangByTag("name is not valid");
            M3CC_LABEL.SimpConfirmOkOnly(s);
            return;
        }

        if (false == this.inputTitle.isValidateText())
        {
            string s = mb.GetLangByTag("email title is not valid");
            M3CC_LABEL.SimpConfirmOkOnly(s);
            return;
        }

        bool isPass = M3UIPrefs.CheckCommonName(name, M3UIPrefs.k_checkname_charname);
        if (false == isPass)
            return;

        if (false == CheckCommonMail(kf_mail_title_len, this.inputTitle.text))
        {
            string s = mb.GetLangByTag("email_title_len_invalid");
            M3CC_LABEL.SimpConfirmOkOnly(s);
            return;
        }

        if (false == CheckCommonMail(kf_mail_content_len, this.inputContent.text))
        {
            string s = mb.GetLangByTag("email_content_len_invalid");
            M3CC_LABEL.SimpConfirmOkOnly(s);
            return;
        }

        // Registered right before the request so the reply is routed to this window's handler.
        MailData.onAckSendMailRst = this.M3UI_onAckSendMailRst;
        MailData.ReqSendMail(this.bySendMailMode, name, this.inputTitle.text, this.inputContent.text);
    }

    void M3UI_onAckSendMailRst(ulong qwMailID)
    {
        // close and show ack text
        M3UI2DParent.DismissFrame<M3MailWriter>();
        // Any mode other than 0 or 1 just closes the window with no acknowledgement.
        if (0 == this.bySendMailMode)
        {
            string s = mb.GetLangByTag("email_send_sucess");
            M3UIAck.GO_ack(s);
        }
        else if (1 == this.bySendMailMode)
        {
            string s = mb.GetLangByTag("alliance_scene_email_send_success");
            M3UIAck.GO_ack(s);
        }
    }

    void M3UI_onDelHandler(GameObject go)
    {
        // delete
        M3CC_LABEL.PlayCloseSound();

        if( MailData.s_MailMap.ContainsKey(this.SaveSendMailID) )
        {
            MailSCard sMail = MailData.s_MailMap[this.SaveSendMailID];

            MailData.onAckOpMailRst = this.ToMailSend_onAckDeleteMailRst;
            // The stored mail's type is sent along with the delete request.
            MailData.ReqDeleteMail( this.SaveSendMailID, sMail.byType3 );
        }
    }

    void ToMailSend_onAckDeleteMailRst()
    {
        if( MailData.s_MailMap.ContainsKey(this.SaveSendMailID) )
        {
            MailSCard sMail = MailData.s_MailMap[this.SaveSendMailID];
            MailData.s_MailMap.Remove(this.SaveSendMailID);

            // When MailData.SendMail_Count is above 10 and the list shows at most 10 items, page 0
            // of size 10 is fetched again; otherwise the count is only lowered. For example, with
            // a count of 15 and 8 items shown, page 0 is requested, and with a count of 0 the
            // count stays 0 through Mathf.Max.
            bool bHasMoreMail = MailData.SendMail_Count > 10;

            int cntView = M3CC_MAIL_LIST.IDs.Count;
            if (cntView <= 10 && bHasMoreMail)
            {
                MailData.ReqGetMailList(sMail.byPageType, 0, 10);
            }
            else
            {
                int sum = MailData.SendMail_Count;
                MailData.SendMail_Count = Mathf.Max(0, sum - 1);

                M3UIMail.ForceSetMailUpdate_now(sMail.byPageType);
            }

            // The window closes only when the mail was still in the map; otherwise it stays open.
            DismissPanel();
        }
    }
}
