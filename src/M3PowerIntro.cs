/*
 * Popup explaining power and honor. In Awake it finds its four labels by child name under Intro,
 * fills them with localized text and font scales, and hooks the close tap on TeCol. Closing blocks
 * touches, then scales and fades the popup out; the scaler's finish callbacks dismiss the panel
 * and release touches. M3StatusExp opens it and runs the two update methods as opening animations.
 */
using UnityEngine;

public class M3PowerIntro : M3UI2DFrame
{
	public GameObject Intro;

	UILabel biaoTiTab2;
	UILabel biaoTiTab1;
	UILabel desc1;
	UILabel desc2;
	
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
		InitTabBiaoTi();
		
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
		
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}
	
	void InitTabBiaoTi()
	{
		// These labels are not assigned in the inspector; each named child must exist under Intro
		// before Awake runs.
		biaoTiTab2 = M3CC_LABEL.FindCall_labelX(Intro, "biaoTiTab2");
		biaoTiTab2.text = mb.GetLangByTag("player_info_honor");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab2, M3CC_LABEL.FONT_HEAD_003);
		
		biaoTiTab1 = M3CC_LABEL.FindCall_labelX(Intro, "biaoTiTab1");
		biaoTiTab1.text = mb.GetLangByTag("player_message_info_power");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab1, M3CC_LABEL.FONT_HEAD_003);
		
		desc1 = M3CC_LABEL.FindCall_labelX(Intro, "desc1");
		desc1.text = mb.GetLangByTag("power_intro");
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_002);
		
		desc2 = M3CC_LABEL.FindCall_labelX(Intro, "desc2");
		desc2.text = mb.GetLangByTag("honor_intro");
		M3CC_LABEL.SetTeLabelScale(desc2, M3CC_LABEL.FONT_DESC_002);
	}
	
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		M3GameTe.TouchProtect(true);
		// The callback order is the reverse of the other intro popups: dismissal is registered
		// first and the touch release is appended after it.
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		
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
