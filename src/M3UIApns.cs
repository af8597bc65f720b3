/*
 * Shows a popup with two push-notification switches, production and combat, each an NGUI checkbox
 * with a caption, an on/off label and a moving knob. Awake localizes the texts, binds the close
 * and checkbox handlers, and sets up the scale and fade animations. Build loads the stored flags
 * from ChaID.sData into the checkboxes. Each change handler updates the label and knob position,
 * and sends SettingsData.ReqApns only when the new value differs from the stored flag. Closing
 * scales and fades the panel out, then dismisses it.
 */
using DG.Tweening;
using UnityEngine;

public class M3UIApns : M3UI2DFrame {
    public GameObject closeButton;
    public UILabel biaoTi;
    public GameObject GE;
    public UICheckbox produceChecked;
    public UICheckbox combatChecked;
    public GameObject MaskGE;
    /// <summary>
    /// Indexed by the switch value: 0 is closed and 1 is open.
    /// </summary>
    private static string[] open_sets = new string[] { "close_setting", "open_setting" };
    private UILabel produceLabel;
    private UILabel combatLabel;
    private UILabel produceSetLabel;
    private UILabel combatSetLabel;
    private UISprite produceHot;
    private UISprite combatHot;
    /// <summary>
    /// Knob x positions by switch value: -24 when off and 24 when on. PX2 holds the matching label
    /// positions, 12 and -12, so the knob and label swap sides.
    /// </summary>
    private int[] PX1;
    private int[] PX2;
    private TabScaler SScaler;

    /// <summary>
    /// These fields are set when the component is constructed, so they are ready before Awake runs
    /// Init.
    /// </summary>
    public M3UIApns() {
        this.PX1 = new int[] { -24, 24 };
        this.PX2 = new int[] { 12, -12 };
        this.SScaler = new TabScaler();
    }

    private void Awake() {
        this.Init();
    }

    private void Init() {
        this.InitTabBiaoTi();
        this.InitGUIButtons();
        this.SScaler.Init(this.GE);
        base.SFader_s.Init(this.MaskGE);
    }

    private void InitGUIButtons() {
        UIEventListener.Get(this.closeButton).onClick = new UIEventListener.VoidDelegate(this.M3UI_onCloseGUI);
    }

    private void InitTabBiaoTi() {
        this.produceLabel = M3CC_LABEL.FindCall_labelX(this.produceChecked.gameObject, "biaoTi");
        M3CC_LABEL.SetTeLabelScale(this.produceLabel, M3CC_LABEL.FONT_DESC_LOC);
        this.produceLabel.text = mb.GetLangByTag("apns_made");
        this.combatLabel = M3CC_LABEL.FindCall_labelX(this.combatChecked.gameObject, "biaoTi");
        M3CC_LABEL.SetTeLabelScale(this.combatLabel, M3CC_LABEL.FONT_DESC_LOC);
        this.combatLabel.text = mb.GetLangByTag("apns_combat");
        M3CC_LABEL.SetTeLabelScale(this.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        this.biaoTi.text = mb.GetLangByTag("optApns");
        this.produceSetLabel = M3CC_LABEL.FindCall_labelX(this.produceChecked.gameObject, "Label");
        M3CC_LABEL.SetTeLabelScale(this.produceSetLabel, M3CC_LABEL.FONT_DESC_001);
        this.combatSetLabel = M3CC_LABEL.FindCall_labelX(this.combatChecked.gameObject, "Label");
        M3CC_LABEL.SetTeLabelScale(this.combatSetLabel, M3CC_LABEL.FONT_DESC_001);
        this.produceHot = M3CC_LABEL.FindCall_imgX(this.produceChecked.gameObject, "circle");
        this.combatHot = M3CC_LABEL.FindCall_imgX(this.combatChecked.gameObject, "circle");
        EventDelegate.Set(this.produceChecked.onChange, new EventDelegate.Callback(this.M3UI_onProduceChange));
        EventDelegate.Set(this.combatChecked.onChange, new EventDelegate.Callback(this.M3UI_onCombatChange));
    }

    public void M3UI_DOUpdateFader() {
        M3CC_LABEL.ForceFadeTo(ref base.SFader_s);
    }

    public void M3UI_DOUpdateScaler() {
        M3CC_LABEL.ForceScaleTo(this.SScaler);
    }

    private void M3UI_onCloseGUI(GameObject go) {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        this.SScaler.SetOnFinished(new EventDelegate.Callback(this.DismissPanel), true);
        this.SScaler.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        M3CC_LABEL.ForceScaleOut(this.SScaler);
        M3CC_LABEL.ForceFadeOut(ref base.SFader_s);
    }

    public static void ReConnUpdateState() {
        // Dismisses the frame by type, so no instance reference is needed.
        M3UI2DParent.DismissFrame<M3UIApns>();
    }

    private void M3UI_onProduceChange() {
        int i = this.produceChecked.value ? 1 : 0;
        this.produceSetLabel.text = mb.GetLangByTag(open_sets[i]);
        this.produceHot.transform.localPosition = new Vector3(this.PX1[i], 0f, 0f);
        this.produceSetLabel.transform.localPosition = new Vector3(this.PX2[i], 0f, 0f);
        int num2 = ChaID.sData.byApnsMade102;
        // Comparing with the stored flag means no request is sent when the checkbox is set to the
        // value already stored. Type 1 marks the production switch.
        if (i != num2) {
            SettingsData.ReqApns(1, i);
        }
    }

    private void M3UI_onCombatChange() {
        int i = this.combatChecked.value ? 1 : 0;
        this.combatSetLabel.text = mb.GetLangByTag(open_sets[i]);
        this.combatHot.transform.localPosition = new Vector3(this.PX1[i], 0f, 0f);
        this.combatSetLabel.transform.localPosition = new Vector3(this.PX2[i], 0f, 0f);
        int num2 = ChaID.sData.byApnsCombat103;
        if (i != num2) {
            // Type 2 marks the combat switch.
            SettingsData.ReqApns(2, i);
        }
    }

    public void Build() {
        int i = ChaID.sData.byApnsMade102;
        this.produceChecked.isChecked = i == 1;
        // The stored flag indexes open_sets directly, so it must be 0 or 1.
        this.produceSetLabel.text = mb.GetLangByTag(open_sets[i]);
        i = ChaID.sData.byApnsCombat103;
        this.combatChecked.isChecked = i == 1;
        this.combatSetLabel.text = mb.GetLangByTag(open_sets[i]);
    }
}
