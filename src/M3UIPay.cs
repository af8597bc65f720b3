/*
 * Implements a payment panel. Awake wires the close, submit and link buttons, and Build prefills
 * the amount with 99. Submit sends a positive whole number to the IAP object's BuyDiamond message,
 * while the link button only starts an IAP wait whose timeout shows a confirm box.
 */
using UnityEngine;

public class M3UIPay : M3UI2DFrame
{
    public UIInput Inputer;
    public GameObject SubmitButton;
    public GameObject closeButton;
    public GameObject UrlButton;

    void Awake() { Init(); }

    void Init()
    {
        UIEventListener.Get(closeButton).onClick = M3Pay_onCloseHandler;
        UIEventListener.Get(SubmitButton).onClick = M3Pay_onSubmitHandler;
        UIEventListener.Get(UrlButton).onClick = M3Pay_UrlButtonGUI;
    }

    public void Build()
    {
        Inputer.text = "99";
    }

    void M3Pay_onSubmitHandler(GameObject go)
    {
        string test = Inputer.text;
        if (string.IsNullOrEmpty(test))
            return;
        int num = 0;
        // TryParse leaves num at 0 for text such as "abc" or "1.5", and the next check rejects
        // that just as it rejects "0" or "-3".
        int.TryParse(test, out num);
        if (num < 1)
            return;
        xd_gameware.SendMessage("IAP", "BuyDiamond", num);
    }
    void M3Pay_onCloseHandler(GameObject go){ DismissPanel(); }
    void M3Pay_UrlButtonGUI(GameObject go)
    {
        IAPWaiting.SetOnIAPTimeOut(M3UI_OnAckIAPTimeOutRst);
        IAPWaiting.StartWaiting(1,3);
    }
    static void M3UI_OnAckIAPTimeOutRst()
    {
        string s = "M3UI_OnAckIAPTimeOutRst";
        M3CC_LABEL.SimpConfirmOkOnly(s);
    }
}
