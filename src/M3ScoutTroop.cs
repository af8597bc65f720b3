/*
 * Popup that lists one troop's ships in six fleet slots, animated with a scaler on ScoutIntro and
 * a fader on MaskGE. M3UI_ScoutTroop_Build creates the dialog and turns on touch protection. It
 * then queues the scale and fade updates and the release of protection, fills the slots through
 * ToBuild and pops the dialog up at the given depth.
 */
using UnityEngine;

public class M3ScoutTroop : M3UIDialogFrame 
{
	public ScoutFleetList   TeRoot;
    public GameObject       closeButton;
    public UILabel          biaoTi;
	public GameObject       ScoutIntro;
	public GameObject       MaskGE;


    TabScaler SScaler           = new TabScaler();
	TabFader SFader             = new TabFader();


	void Awake() 
	{ 
		Init(); 
	}
	void Init()
	{
		SScaler.Init(ScoutIntro);
		SFader.Init(MaskGE);
        InitTabBiaoTi();
		MSF_FleetInit_now();
        UIEventListener.Get(closeButton).onClick = M3UI_onCloseHandler;
	}
    void M3UI_onCloseHandler(GameObject go)
    {
		M3CC_LABEL.PlayCloseSound();

		// Touch protection stays on until the scale-out finishes, when it is released and the
		// panel is dismissed. The fade runs alongside.
		M3GameTe.TouchProtect(true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader);
    }
    void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        biaoTi.text = mb.GetLangByTag("fleetInfoTitle1");
    }
	void MSF_FleetInit_now()
	{
		float[] io_cols = new float[]{80f, -80f};
		float spacing = -120f;
		TeRoot.Init();
		TeRoot.ToSetCols(ref io_cols, spacing);
	}

	public void M3UI_DOUpdateScale()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	public void M3UI_DOUpdateFade()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader);
	}

	public void ToBuild(ref TECombatAShip[] fleets)
	{
		M3FleetScout[] fltCtrls = TeRoot.GetTab();
		int i = 0;
		int cnt = fltCtrls.Length;
		for(i=1; i<cnt; ++i) 
			ScoutFleetList.SetScoutCtrl(fltCtrls[i], false);
		cnt = fleets.Length;
		// Every entry is shown, with entry i in slot i+1, so fleets may hold at most six entries.
		// Slots past its length stay hidden.
		for(i=0; i<cnt; ++i)
		{
			TECombatAShip pItem = fleets[i];
			M3FleetScout fltCtrl = fltCtrls[i+1];
			ScoutFleetList.SetScoutCtrl(fltCtrl, true);
			fltCtrl.ToBuild_te(pItem);
		}
	}

	public static void M3UI_ScoutTroop_Build(ref TECombatAShip[] fleets, float DEPTH)
	{
		M3ScoutTroop mSF = M3UI2DParent.CreateDialogFrame<M3ScoutTroop>();
		if(mSF==null) return;

		M3GameTe.TouchProtect(true);
		mSF.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		mSF.AddOnFinished(mSF.M3UI_DOUpdateScale, true);
		mSF.AddOnFinished(mSF.M3UI_DOUpdateFade, true);
		mSF.ToBuild(ref fleets);
		mSF.Popup(DEPTH);
	}
}
