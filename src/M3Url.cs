/*
 * A popup frame that shows a prompt with an OK button that opens a web address and a button that
 * closes the frame. OpenUrlWindow gets the frame from M3UI2DParent, registers the scaler refresh,
 * fills the labels through ToBuild from a six-string array in a fixed order, then pops it up.
 * Awake runs Init, which caches the button labels, applies font scales and wires the click
 * handlers. Both buttons end in the close path, which plays a sound and scales the frame out, then
 * dismisses it.
 */
using System;
using UnityEngine;

public class M3Url : M3UI2DFrame
{
    public UILabel biaoTi;
    public UILabel promptLabel;
    public UnityEngine.GameObject okButton;
    public UnityEngine.GameObject closeButton;
    UILabel okBtnLabel;
    UILabel closeBtnLabel;
    string onCloseBtnAct;
    string onURLBtnAct;
    TabScaler SScaler = new TabScaler();
	void Awake()
	{
		Init();
	}
	/// <summary>
	/// Must run before ToBuild, because ToBuild writes into the button labels that are cached here.
	/// </summary>
	void Init()
	{
		//button widget
        okBtnLabel = okButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(okBtnLabel, M3CC_LABEL.FONT_BUTTON);
        closeBtnLabel = closeButton.GetComponentInChildren<UILabel>();
        M3CC_LABEL.SetTeLabelScale(closeBtnLabel, M3CC_LABEL.FONT_BUTTON);

        biaoTi.text = mb.GetLangByTag("Url");
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_DESC_001);
        UIEventListener.Get(closeButton).onClick = M3UI_CancelButtonGUI;
        UIEventListener.Get(okButton).onClick = M3UI_okButtonGUI;
        SScaler.Init(gameObject);
    }

    void M3UI_okButtonGUI(GameObject go)
    {
        OpenURL();
    }
    void OpenURL()
    {
        string url = onURLBtnAct;

        if (!url.StartsWith("_msg://", StringComparison.Ordinal))
        {
            if (!url.StartsWith("http://", StringComparison.Ordinal) && !url.StartsWith("https://", StringComparison.Ordinal))
            {
                url = "http://" + url;
            }
            Application.OpenURL(url);
        }

        // The frame closes after the OK click whether or not a browser was opened.
        M3UI_CancelButtonGUI(closeButton);
    }



    void M3UI_CancelButtonGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        // DismissPanel is set as the finish callback before the scale-out starts, so the panel
        // goes away only after the animation ends.
        SScaler.SetOnFinished(DismissPanel);
        M3CC_LABEL.ForceScaleOut(SScaler);  
    }

    /// <summary>
    /// Entries 0, 1 and 3 are language tags translated through mb.GetLangByTag. Entries 2 and 4 are
    /// stored raw. The title at 5 is used as given and replaces the localized title set in Init.
    /// The array needs at least six entries.
    /// </summary>
    public void ToBuild(string[] mys)
    {
        promptLabel.text = mb.GetLangByTag(mys [0]);
        closeBtnLabel.text = mb.GetLangByTag(mys [1]);
        onCloseBtnAct = mys [2];
        okBtnLabel.text = mb.GetLangByTag(mys [3]);
        onURLBtnAct = mys [4];
        biaoTi.text = mys [5];
    }

    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }

    public static void OpenUrlWindow(string content, string closeBtnTxt, string closeBtnAction,string szUrlBtnTxt,string szUrl,string szTitle)
    {
        M3Url url = M3UI2DParent.GetOrCreateFrame<M3Url>();
        // With no frame available, the call does nothing.
        if (url == null)
            return;
        url.AddOnFinished(url.M3UI_DOUpdateScaler);
        string[] context = { content, closeBtnTxt, closeBtnAction , szUrlBtnTxt,szUrl,szTitle};
        url.ToBuild(context);
        url.Popup(M3UI2DParent.DEPTH_TOP5);
    }
}
