/*
 * Popup that explains honor with three localized tip labels, a scaler on GE and a fader on the
 * MaskGE mask. Tapping TeCol plays the close sound, blocks touches, and scales and fades the popup
 * out. When the scale finishes, touches are re-enabled and the panel is dismissed. Whoever opens
 * it calls the two M3UI_DOUpdate methods to play the opening animations.
 */
using UnityEngine;

public class M3HonorIntro : M3UI2DFrame
{
	public UILabel descLabel;
	public UILabel desc1;
	public UILabel desc2;

	public GameObject TeCol;
	public GameObject GE;
	public GameObject MaskGE;

	TabScaler SScaler = new TabScaler();
	
	void Awake()
	{
		Init();
	}
	
	void Init()
	{
		descLabel.text = mb.GetLangByTag("player_honor_tip_1");
		desc1.text = mb.GetLangByTag("player_honor_tip_2");
		desc2.text = mb.GetLangByTag("tip_honorInfo2");

		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(desc2, M3CC_LABEL.FONT_DESC_002);

		SScaler.Init(GE);
		SFader_s.Init(MaskGE);

		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}
	
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();

		// Touch protection is switched on before the animation starts and is released only by the
		// scaler's finish callback, so taps cannot land while the popup is closing.
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);

		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
}
