/*
 * Notice-settings popup with seven toggles. Music, sound effect, captive and deck flags are kept
 * locally through SettingsData keys, fleet arrival uses its own SettingsData accessors, and allies
 * gift and auto-trans mirror server values in ChaID.sData. Awake wires up labels, knob sprites and
 * change handlers; the opener calls Build to load stored values into the checkboxes. The change
 * handlers relabel a toggle, slide its knob and text, then save the value or send a request.
 * Closing scales the popup out while fading its mask, and the panel is dismissed when the scale
 * ends.
 */
using System;
using UnityEngine;

public class M3UISettings : M3UI2DFrame
{
	/// <summary>
	/// Drives the open and close scale animation on GE, while the inherited SFader_s fades MaskGE
	/// alongside it.
	/// </summary>
	TabScaler SScaler = new TabScaler();
	/// <summary>
	/// Indexed by the 0/1 toggle state: the circle knob sits at x -24 when off and at 24 when on.
	/// </summary>
	int[] PX1 = {-24, 24};					//in label
	/// <summary>
	/// Also indexed by state, this moves the on/off text to the side opposite the knob: 12 when
	/// off, -12 when on.
	/// </summary>
	int[] PX2 = {12, -12};   				//outside label

	public GameObject closeButton;
	public UILabel biaoTi;
	
	public UICheckbox musicChecked;
	public UICheckbox soundChecked;
	public UICheckbox fleetArriveChecked;
	public UICheckbox alliesGiftChecked;
	public UICheckbox autoTransChecked;

	public UICheckbox autoDeckChecked;
	public UICheckbox captiveChecked;

	UILabel musicLabel;
	UILabel soundLabel;
	UILabel fleetArriveLabel;
	UILabel alliesGiftLabel;
	UILabel autoTransLabel;
	UILabel deckDestroyLabel;
	UILabel captiveLabel;

	UILabel musicSetLabel;
	UILabel soundSetLabel;
	UILabel fleetArriveSetLabel;
	UILabel alliesGiftSetLabel;
	UILabel autoTransSetLabel;
	UILabel deckDestroySetLabel;
	UILabel captiveSetLabel;

	UISprite musicHot;
	UISprite soundHot;
	UISprite fleetArriveHot;
	UISprite alliesGiftHot;
	UISprite autoTransHot;
	UISprite deckDestroyHot;
	UISprite captiveHot;

	public GameObject GE;
	public GameObject MaskGE;

	/// <summary>
	/// Build and the handlers index this array by state, so every state value must be 0 or 1.
	/// </summary>
	static string[] open_sets = new string[]{"close_setting","open_setting"};

	void Awake()
	{
		Init();
	}


	
	/// <summary>
	/// Labels and handlers are wired here before the scaler and fader are set up. Build must still
	/// be called separately to load stored values.
	/// </summary>
	void Init()
	{
		InitTabBiaoTi();
		InitGUIButtons();
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
	}

	void InitTabBiaoTi()
	{
		// In each checkbox, the child "biaoTi" holds the caption, "Label" holds the on/off text
		// and "circle" is the knob sprite. Each is looked up once here and cached.
		musicLabel = M3CC_LABEL.FindCall_labelX(musicChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(musicLabel, M3CC_LABEL.FONT_DESC_LOC);
		musicLabel.text = mb.GetLangByTag("musicSetting");

		soundLabel = M3CC_LABEL.FindCall_labelX(soundChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(soundLabel, M3CC_LABEL.FONT_DESC_LOC);
		soundLabel.text = mb.GetLangByTag("effectSetting");

		fleetArriveLabel = M3CC_LABEL.FindCall_labelX(fleetArriveChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(fleetArriveLabel, M3CC_LABEL.FONT_DESC_LOC);
		fleetArriveLabel.text = mb.GetLangByTag("fleetArrive");

		alliesGiftLabel = M3CC_LABEL.FindCall_labelX(alliesGiftChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(alliesGiftLabel, M3CC_LABEL.FONT_DESC_LOC);
		alliesGiftLabel.text = mb.GetLangByTag("apns_allies_gift");

		autoTransLabel = M3CC_LABEL.FindCall_labelX(autoTransChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(autoTransLabel, M3CC_LABEL.FONT_DESC_LOC);
		autoTransLabel.text = mb.GetLangByTag("apns_auto_trans");

		captiveLabel = M3CC_LABEL.FindCall_labelX(captiveChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(captiveLabel, M3CC_LABEL.FONT_DESC_LOC);
		captiveLabel.text = mb.GetLangByTag("captive_hero");

		deckDestroyLabel = M3CC_LABEL.FindCall_labelX(autoDeckChecked.gameObject, "biaoTi");
		M3CC_LABEL.SetTeLabelScale(deckDestroyLabel, M3CC_LABEL.FONT_DESC_LOC);
		deckDestroyLabel.text = mb.GetLangByTag("destroy_deck");

		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = mb.GetLangByTag("noticeOpt");

		musicSetLabel = M3CC_LABEL.FindCall_labelX(musicChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(musicSetLabel, M3CC_LABEL.FONT_DESC_001);
		soundSetLabel = M3CC_LABEL.FindCall_labelX(soundChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(soundSetLabel, M3CC_LABEL.FONT_DESC_001);
		fleetArriveSetLabel = M3CC_LABEL.FindCall_labelX(fleetArriveChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(fleetArriveSetLabel, M3CC_LABEL.FONT_DESC_001);
		alliesGiftSetLabel = M3CC_LABEL.FindCall_labelX(alliesGiftChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(alliesGiftSetLabel, M3CC_LABEL.FONT_DESC_001);
		autoTransSetLabel = M3CC_LABEL.FindCall_labelX(autoTransChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(autoTransSetLabel, M3CC_LABEL.FONT_DESC_001);
		deckDestroySetLabel = M3CC_LABEL.FindCall_labelX(autoDeckChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(deckDestroySetLabel, M3CC_LABEL.FONT_DESC_001);
		captiveSetLabel = M3CC_LABEL.FindCall_labelX(captiveChecked.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(captiveSetLabel, M3CC_LABEL.FONT_DESC_001);

		musicHot = M3CC_LABEL.FindCall_imgX(musicChecked.gameObject, "circle");
		soundHot = M3CC_LABEL.FindCall_imgX(soundChecked.gameObject, "circle");
		fleetArriveHot = M3CC_LABEL.FindCall_imgX(fleetArriveChecked.gameObject, "circle");
		alliesGiftHot = M3CC_LABEL.FindCall_imgX(alliesGiftChecked.gameObject, "circle");
		autoTransHot = M3CC_LABEL.FindCall_imgX(autoTransChecked.gameObject, "circle");
		deckDestroyHot = M3CC_LABEL.FindCall_imgX(autoDeckChecked.gameObject, "circle");
		captiveHot = M3CC_LABEL.FindCall_imgX(captiveChecked.gameObject, "circle");

		// EventDelegate.Set replaces any existing onChange delegates, so each checkbox runs
		// exactly one handler.
		EventDelegate.Set(musicChecked.onChange, M3UI_onMusicChange);
		EventDelegate.Set(soundChecked.onChange, M3UI_onSoundChange);
		EventDelegate.Set(fleetArriveChecked.onChange, M3UI_onFleetArriveChange);
		EventDelegate.Set(alliesGiftChecked.onChange, M3UI_onAlliesGiftChange);
		EventDelegate.Set(captiveChecked.onChange, M3UI_onHeroCaptiveChange);
		EventDelegate.Set(autoDeckChecked.onChange, M3UI_onDeckDestroyChange);

        M3CC_LABEL.SetButtonIcon(autoTransChecked.gameObject, false);
        EventDelegate.Set(autoTransChecked.onChange, 
            delegate(){
            }
        );

	}

	void InitGUIButtons()
	{
        UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
	}
	
	/// <summary>
	/// SetOnFinished clears earlier scale callbacks before DismissPanel is queued. The panel is
	/// therefore dismissed and touches released only after the scale-out ends, while the fade runs
	/// at the same time.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();

		M3GameTe.TouchProtect();
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	/// <summary>
	/// On reconnect the popup is dismissed rather than refreshed.
	/// </summary>
	public static void ReConnUpdateState()
	{
		M3UI2DParent.DismissFrame<M3UISettings>();
	}

	/// <summary>
	/// The options panel queues this as a popup finish callback to bring the mask fade to its shown
	/// state.
	/// </summary>
	public void M3UI_DOUpdateFader()     //shortcut
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	public void M3UI_DOUpdateScaler()     //shortcut
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	void M3UI_onMusicChange()
	{
		// The old value is read before saving, so music restarts only when it was stored as off.
		// Checking a toggle that is already on leaves playing music alone.
		int oldV = SettingsData.GetSettingsOpen("settings:music");
		int open = musicChecked.value ? 1 : 0;
        musicSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = musicHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = musicSetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);

		SettingsData.SaveSettingsOpen("settings:music", open);

		if(musicChecked.value){
			if (oldV != open) {  // others state changed music closed
				M3GameTe.InitMusic();
			}
		} else {
		    // Unchecking stops the music at once, whatever value was stored.
		    M3GameTe.StopMusic_now();
		}
	}
	
	void M3UI_onSoundChange()
	{
		int open = soundChecked.value ? 1 : 0;
        soundSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = soundHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = soundSetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);
		// The value is only stored; no sound is started or stopped here.
		SettingsData.SaveSettingsOpen("settings:effect", open);
	}

	void M3UI_onFleetArriveChange()
	{
		int open = fleetArriveChecked.value ? 1 : 0;
        fleetArriveSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = fleetArriveHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = fleetArriveSetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);
		SettingsData.SaveFleetArriveOpen(open);
	}

	void M3UI_onAutoTransChange()
	{
		int open = autoTransChecked.value ? 1 : 0;
        autoTransSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = autoTransHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = autoTransSetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);
		// A request is sent only when the new state differs from the server-held value, so setting
		// the box to the value it already has sends nothing.
		int oldV = ChaID.sData.byAutoTrans118;
		if (oldV != open) {
			SettingsData.ReqApns(4, open);
		}
	}

	void M3UI_onAlliesGiftChange()
	{
		int open = alliesGiftChecked.value ? 1 : 0;
        alliesGiftSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = alliesGiftHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = alliesGiftSetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);
		// Follows the same rule as auto-trans, using request type 3 and the byGift116 field.
		int oldV = ChaID.sData.byGift116;
		if (oldV != open) {
			SettingsData.ReqApns(3, open);
		}
	}

	void M3UI_onHeroCaptiveChange()
	{
		int open = captiveChecked.value ? 1 : 0;
        captiveSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = captiveHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = captiveSetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);
		// Kept locally only, like the deck flag below.
		SettingsData.SaveSettingsOpen("settings:captive", open);
	}

	void M3UI_onDeckDestroyChange()
	{
		int open = autoDeckChecked.value ? 1 : 0;
        deckDestroySetLabel.text = mb.GetLangByTag(open_sets[open]);	
		Transform trans = deckDestroyHot.transform;
		trans.localPosition = new Vector3(PX1[open], 0, 0);
		Transform trans0 = deckDestroySetLabel.transform;
		trans0.localPosition = new Vector3(PX2[open], 0, 0);
		SettingsData.SaveSettingsOpen("settings:deck", open);
	}

	/// <summary>
	/// Loads each toggle from its source: local settings for music, effect, fleet arrival, deck and
	/// captive, and server data for gift and auto-trans. Each value must be 0 or 1; 1 checks the
	/// box, and the value picks the open_sets tag. Knob and label positions are moved only by the
	/// change handlers.
	/// </summary>
	public void Build()
	{
		int open = 0;
		String key = "settings:music";
		open=SettingsData.GetSettingsOpen(key);
		musicChecked.isChecked = open == 1;
        musicSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		
		key="settings:effect";
		open=SettingsData.GetSettingsOpen(key);
		soundChecked.isChecked = open == 1;
        soundSetLabel.text = mb.GetLangByTag(open_sets[open]);	
		
		open=SettingsData.GetFleetArriveOpen();
		fleetArriveChecked.isChecked = open == 1;
        fleetArriveSetLabel.text = mb.GetLangByTag(open_sets[open]);	

		open=ChaID.sData.byGift116;
		alliesGiftChecked.isChecked = open == 1;
        alliesGiftSetLabel.text = mb.GetLangByTag(open_sets[open]);	

		open=ChaID.sData.byAutoTrans118;
		autoTransChecked.isChecked = open == 1;
        autoTransSetLabel.text = mb.GetLangByTag(open_sets[open]);	

		open=SettingsData.GetDeckDestroyOpen();
		autoDeckChecked.isChecked = open == 1;
        deckDestroySetLabel.text = mb.GetLangByTag(open_sets[open]);	

		open=SettingsData.GetCaptiveHeroOpen();
		captiveChecked.isChecked = open == 1;
        captiveSetLabel.text = mb.GetLangByTag(open_sets[open]);	
	}
}
