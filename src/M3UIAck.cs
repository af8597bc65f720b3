/*
 * Shows a short acknowledgement text that fades out on its own and can run a callback when done.
 * GO_ack finds the active M3UIAck, shows the text at full alpha and starts a DOTween fade.
 * OnFadingFinished then hides the text and runs the stored callback. The object survives scene
 * loads, and a running fade is killed before a new one starts or when the object is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class M3UIAck : MonoBehaviour
{
    public GameObject ackGo;
    private System.Action onDoneFunc;

    UILabel promptLabel;

    TabFader SFader = new TabFader();

	void Awake () 
    {
        Init();
	}

    void OnDestroy()
    {
        if(null != SFader.Fader)
        {
            SFader.Fader.Kill();
            SFader.Fader = null;
        }
    }

    void Init()
    {
        promptLabel = M3CC_LABEL.FindCall_labelX(this.ackGo, "StickerMid/Label");        M3CC_LABEL.SetTeLabelScale(promptLabel, M3CC_LABEL.FONT_HEAD_B002);
        M3CC_LABEL.SetButtonIcon(this.ackGo, false);

        Object.DontDestroyOnLoad(this.gameObject);

        SFader.Init(this.ackGo);

        // @Fixed for auto scale 480x800, the bg case
        UIRoot kUIRoot = this.gameObject.X_GetComponent<UIRoot>();
        if( null != kUIRoot )
        {
            M3UIRoot.AdaptiveManualHeight(kUIRoot);
        }
    }

    private void OnFadingFinished()
    {
        System.Action done = onDoneFunc;
        // Cleared before the call, so a callback runs at most once.
        onDoneFunc = null;

        M3CC_LABEL.SetButtonIcon(ackGo, false);

        if(null != done)
        {
            done();
        }
    }

    private void SetReceipt(string s)
    {
        M3CC_LABEL.SetButtonIcon(ackGo, true);
        promptLabel.text = s;
        // Alpha is reset and the old tween killed, so a second prompt restarts the full display
        // time instead of finishing the earlier fade.
        SFader.alpha = 1f;

        if(SFader.Fader != null)
        {
            SFader.Fader.Kill();
            SFader.Fader = null;
        }

        //
        // Create DOTween for fading out the prompt
        //
        SFader.Fader = 
        DOTween.To(this.SFader.AlphaGetter, this.SFader.AlphaSetter, 0.0f, 1.67f);
             // The fade waits 1.15 seconds, then runs linearly from 1 to 0 over 1.67 seconds,
             // about 2.82 seconds in all. It runs on fixed update with independent update set, so
             // time scale does not slow it.
             this.SFader.Fader.SetDelay  ( 1.15f );
             this.SFader.Fader.SetAutoKill();
             this.SFader.Fader.OnComplete( this.OnFadingFinished );
             this.SFader.Fader.SetEase   ( Ease.Linear );
             this.SFader.Fader.SetUpdate ( UpdateType.Fixed, true );
             this.SFader.Fader.Play      ();
    }

    public static void DOFadingOut()
    {
        M3UIAck m3ui = M3UI2DParent.FindActive<M3UIAck>();
        if (null == m3ui)
            return;
        // Hides the prompt at once; the running tween and its callback are left as they are.
        M3CC_LABEL.SetButtonIcon(m3ui.ackGo, false);
    }

    public static void GO_ack(string s, System.Action onDone=null)
    {
        M3UIAck m3ui = M3UI2DParent.FindActive<M3UIAck>();
        // With no active M3UIAck the text is not shown and onDone is never called.
        if(null != m3ui)
        {
            m3ui.SetReceipt(s);
            // Setting the callback after the tween starts is fine, because the 1.15-second delay
            // comes before completion.
            m3ui.onDoneFunc = onDone;
        }
    }
	
}
