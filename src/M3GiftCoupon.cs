/*
 * Runs a gift-code redemption popup. Awake sets up the scale and fade animations, finds the title,
 * prompt, input field and two buttons under GE, and then fills their localized text. Confirm
 * checks the typed code locally with xd_csm.chkGiftCoupon: a failing code gets an invalid-code
 * ack, and a passing code is sent through OnlineData.ReqGiftCoupon. Cancel animates the panel out
 * and dismisses it. Build empties the input so a reopened popup starts blank.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class M3GiftCoupon : M3UI2DFrame
{
    private UILabel biaoTi;
    private UILabel promptLabel;
    private UIInput GiftCode;
    private UILabel gotGiftLabel;
    private UILabel cancelBtnLabel;
    private GameObject BtnGotGift;
    private GameObject BtnCancel;
    private Transform mTrans;
    public GameObject GE;
    public GameObject MaskGE;
    private TabScaler SScaler = new TabScaler();

    #region Unity frame function
    private void Awake()
    {
        mTrans = transform;
        SScaler.Init(GE);
        SFader_s.Init(MaskGE);
        // Controls must be found before InitTabBiaoTi, because it writes text into the labels
        // cached by InitGUIButtons. Swapping the two calls would leave those labels null.
        InitGUIButtons();
		InitTabBiaoTi();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
    #endregion Unity frame function
    #region 界面组件的Find和回调设置
    private void InitGUIButtons()
    {
        // button
        BtnGotGift         = M3CC_LABEL.FindCall_obj(mTrans, "GE/GotGiftButton");
        BtnCancel        = M3CC_LABEL.FindCall_obj(mTrans, "GE/closeButton");
        biaoTi = M3CC_LABEL.FindCall_label(mTrans, "GE/biaoTi");
        promptLabel = M3CC_LABEL.FindCall_label(mTrans, "GE/XY/promptLabel");
        GameObject Input = M3CC_LABEL.FindCall_obj(mTrans, "GE/XY/X-Input");
        GiftCode = Input.GetComponent<UIInput>();
        gotGiftLabel = M3CC_LABEL.FindCall_labelX(BtnGotGift, "Label");
        cancelBtnLabel = M3CC_LABEL.FindCall_labelX(BtnCancel, "Label");
        UIEventListener.Get(BtnCancel).onClick         = M3UI_onCloseGUI;
        UIEventListener.Get(BtnGotGift).onClick 	   = M3UI_onGotGiftHandler;
    }
    #endregion 界面组件的Find和回调设置
	
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    #region 中文化请求
    private void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        biaoTi.text = mb.GetLangByTag("firstCharge_Button2");
        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_TABLABEL);
        promptLabel.text = mb.GetLangByTag("award_redemption_title");
        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_DESC_002);
        gotGiftLabel.text = mb.GetLangByTag("confirm");
        M3CC_LABEL.SetTeLabelScale(gotGiftLabel, M3CC_LABEL.FONT_BUTTON);
        cancelBtnLabel.text = mb.GetLangByTag("cancelText");
        M3CC_LABEL.SetTeLabelScale(cancelBtnLabel, M3CC_LABEL.FONT_BUTTON);
    }
    #endregion 中文化请求
    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        // Touch input stays blocked while the close animation runs.
        M3GameTe.TouchProtect(true);
        // SetOnFinished registers the touch re-enable first and AddOnFinished appends
        // DismissPanel, so both are attached to the scale-out started below.
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    private void M3UI_onGotGiftHandler(GameObject go)
    {
        string stmCoupon = GiftCode.text;
        // A code that fails the local check is never sent to the server, and the ack is shown with
        // a null callback.
        if (!xd_csm.chkGiftCoupon(stmCoupon, 3))
        {
            //非法编码
            string ackMessage = mb.GetLangByTag("xchg_code_invalid");
            M3UIAck.GO_ack(ackMessage, null);
        }
        else
        {
            OnlineData.ReqGiftCoupon(stmCoupon);
        }
    }
    public void Build()
    {
        // Only the input is reset; the labels keep the text set in Awake.
        GiftCode.text = string.Empty;
    }
}
