/*
 * A rename dialog that lets the player enter, or randomly generate, a character name and submit it
 * through a confirmation popup. ToBuild_char_rename gets or creates the frame, blocks touches
 * until its show callbacks run, and prefills the input through the dice handler. Only then does it
 * pop the frame up. The okay handler runs three checks in order: input validation, the name
 * filter, and rejection of an unchanged name. After that it stores the name in the static
 * S_RenameStr, which the confirm popup's accept callback reads to send OnlineData.ReqRename.
 * Closing scales and fades the panel out and then dismisses it; OnDestroy resets S_RenameStr.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
/// <summary>
/// Awake wires the children under IntroNas, so that object must contain the paths used in
/// InitGUIButtons.
/// </summary>
public class M3XRename : M3UI2DFrame
{
    //===========================================================
    // FIELD ...

    //===========================================================
    //---------------------------------//
    public static string S_RenameStr = string.Empty;

    //===========================================================
    private UIInput nameInputor;
    private UILabel biaoTi;

    private UILabel promptLabel;
    private GameObject BtnOkay;
    private UILabel okayBtnLabel;
    private GameObject BtnCancel;
    private UILabel cancelBtnLabel;
    private GameObject BtnDice;

    //===========================================================
    private Transform mTrans;
    //===========================================================

    //===========================================================
    public GameObject closeBtn;
    //===========================================================
    public GameObject IntroNas;
    public GameObject MaskGE;

    //===========================================================
    private TabScaler SScaler = new TabScaler();

    //-------------------------------------------------//
    static System.Action kc;

    //===========================================================
    //===========================================================
    //===========================================================
    private void Awake()
    {
        mTrans = transform;
        // The scaler and fader are initialised before any show or close handler drives them
        // through ForceScaleTo, ForceScaleOut and the fade calls.
        SScaler.Init(IntroNas);
        SFader_s.Init(MaskGE);

        InitGUIButtons();
        InitTabBiaoTi();
    }

    //===========================================================
    //===========================================================
    void OnDestroy()
    {
        // Clearing the static keeps a name entered in one dialog from carrying over to the next
        // one.
        S_RenameStr = string.Empty;
    }

    //===========================================================
    //===========================================================
    private void InitGUIButtons()
    {
        // Lookup paths are relative to IntroNas.
        BtnDice = M3CC_LABEL.FindCall_objX(IntroNas, "XY/DiceButton");
        BtnOkay = M3CC_LABEL.FindCall_objX(IntroNas, "okayButton");
        BtnCancel = M3CC_LABEL.FindCall_objX(IntroNas, "closeButton");

        biaoTi = M3CC_LABEL.FindCall_labelX(IntroNas, "biaoTi");

        promptLabel = M3CC_LABEL.FindCall_labelX(IntroNas, "XY/promptLabel");

        GameObject ObjX = M3CC_LABEL.FindCall_objX(IntroNas, "XY/X-Input");
        nameInputor = ObjX.GetComponent<UIInput>();

        // The button labels are looked up under the button objects, so the buttons must be found
        // first.
        cancelBtnLabel = M3CC_LABEL.FindCall_labelX(BtnCancel, "Label");
        okayBtnLabel = M3CC_LABEL.FindCall_labelX(BtnOkay, "Label");

        // Both the cancel button and closeBtn route to the same close handler.
        UIEventListener.Get(BtnCancel).onClick = this.M3UI_onCloseGUI;
        UIEventListener.Get(BtnOkay).onClick = this.M3UI_onOkayBtnHandler;
        UIEventListener.Get(BtnDice).onClick = this.M3UI_onDiceBtnHandler;
        UIEventListener.Get(closeBtn).onClick = this.M3UI_onCloseGUI;

        // The dice button's icon state follows whether TidyAutoNamed.IsNull() is false.
        M3CC_LABEL.SetButtonIcon(BtnDice, !TidyAutoNamed.IsNull());
    }

    //===========================================================
    //===========================================================
    void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        biaoTi.text = mb.GetLangByTag("char_setname_title");

        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_TABLABEL);
        promptLabel.text = mb.GetLangByTag("defaultCreateRoleText");
        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_DESC_002);

        okayBtnLabel.text = mb.GetLangByTag("confirm");
        M3CC_LABEL.SetTeLabelScale(okayBtnLabel, M3CC_LABEL.FONT_BUTTON);

        cancelBtnLabel.text = mb.GetLangByTag("cancelText");
        M3CC_LABEL.SetTeLabelScale(cancelBtnLabel, M3CC_LABEL.FONT_BUTTON);
    }

    //===========================================================
    //===========================================================
    private void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        // Touches stay blocked during the close animation; the first finished callback unblocks
        // them, and the second one dismisses the panel.
        M3GameTe.TouchProtect(true);

        SScaler.SetOnFinished(delegate()
            {
                M3GameTe.TouchProtect_dis();
            }, true);
        SScaler.AddOnFinished(delegate()
            {
                DismissPanel();
            }, true);

        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    //===========================================================
    //===========================================================
    private void M3UI_onDiceBtnHandler(GameObject go)
    {
        if (TidyAutoNamed.IsNull())
            return;

        int IconVal = ChaID.sData.byIcon80;
        // Convert.ToInt32 turns the flag into 1 or 0, so Get1 receives true exactly when
        // REGU_WOMEN is false.
        bool REGU_WOMEN = (IconVal == 2 || IconVal == 51 || IconVal == 54);
        string sCharName = TidyAutoNamed.Get1(0 == Convert.ToInt32(REGU_WOMEN));

        // Overwrites whatever the player had typed.
        nameInputor.text = sCharName;
    }

    //===========================================================
    //===========================================================
    private void M3UI_onOkayBtnHandler(GameObject go)
    {
        string charName = nameInputor.text;
        
        // If the input's own validation fails, the player gets an OK-only message and the later
        // checks are skipped.
        if (!nameInputor.isValidateText())
        {
            string langAck0 = mb.GetLangByTag("name is not valid");
            M3CC_LABEL.SimpConfirmOkOnly(langAck0);
            return;
        }

        ///////////////////////////////
        if (!M3UIPrefs.CheckCommonName(charName, M3UIPrefs.k_checkname_charname))
        {//根据屏蔽词库进行检
            // A name rejected by the name filter simply ends the handler here.
            return;
        }
        ///////////////////////////////
        if (0 == string.Compare(ChaID.szCharName, charName))
        {
            string langAck = mb.GetLangByTag("char_setname_same"); //角色名未改动，请重新命名。
            M3UIAck.GO_ack(langAck);
            return;
        }

        // Stored statically so that the confirm callback sends the value as it stands when the
        // player accepts.
        S_RenameStr = charName;

        M3UIConfirm confirmPanes = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (confirmPanes == null) return;

        string confirmHead = mb.GetLangByTag("char_rename_ask_tip1");
        // Follows the same sequence as ToBuild_char_rename: block touches, and on finish unblock
        // them and then refresh the fader and scaler.
        M3GameTe.TouchProtect(true);
        confirmPanes.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        confirmPanes.AddOnFinished(confirmPanes.M3UI_DOUpdateFader, true);
        confirmPanes.AddOnFinished(confirmPanes.M3UI_DOUpdateScaler, true);
        confirmPanes.Build(confirmHead, () =>
        {
            OnlineData.ReqRename(S_RenameStr);
        });
        // Depth is taken relative to M3XRename at DEPTH_TOP4, while this dialog itself opens at a
        // depth from DEPTH_TOP3.
        float popDEPTH = M3UI2DParent.GetNearDEPTH<M3XRename>(M3UI2DParent.DEPTH_TOP4);
        confirmPanes.Popup(popDEPTH);
    }
    //===========================================================
    //===========================================================
    public void M3UI_DOUpdateScaler()
    {
        // Public so that these can be queued as finish callbacks on the frame, both here and on
        // the confirm panel.
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    //===========================================================
    //===========================================================
    public static void ToBuild_char_rename()
    {
        // Static entry point; returns without showing anything if no frame can be obtained.
        M3XRename frame_panel = M3UI2DParent.GetOrCreateFrame<M3XRename>();
        if (frame_panel == null) return;

        M3GameTe.TouchProtect(true);
        frame_panel.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        frame_panel.AddOnFinished(frame_panel.M3UI_DOUpdateFader, true);
        frame_panel.AddOnFinished(frame_panel.M3UI_DOUpdateScaler, true);

        // Calls the dice handler directly to prefill a generated name before the popup; the
        // argument is not read by that handler.
        frame_panel.M3UI_onDiceBtnHandler(frame_panel.BtnDice);

        float popDEPTH = M3UI2DParent.GetNearDEPTH<M3UIProps>(M3UI2DParent.DEPTH_TOP3);
        frame_panel.Popup(popDEPTH);
    }
}
