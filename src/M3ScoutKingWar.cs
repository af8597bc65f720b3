/*
 * Dialog for one king-war march, found by AutoKingWarTEID in KingsData.s_TEKingWarMap, showing its
 * hero, ships, status and elapsed time. Awake builds the board, atlases, labels and six fleet
 * slots once. Build re-reads the record, refills the hero and fleet sections and then stacks them,
 * so the ID must be set before each Build. Closing fades out under touch protection and dismisses
 * the panel when the fade ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


// 王战出征
public class M3ScoutKingWar : M3UIDialogFrame
{
	public const int        k_kingwar_march = 1;
	public const int        k_kingwar_assist = 2;
	public ScoutFleetList   TeRoot;
	public Transform        TbBase;
	public Transform        TbHero;
	public Transform        TbFleet;
	public GameObject       heroGE;
	public UILabel          biaoTiTab1;
	public UILabel          biaoTiTab2;
	public UILabel          biaoTiTab3;
	public UILabel          biaoTiStatus;
	public UILabel          biaoTiTime;
	public UILabel          biaoTiLoad;

    M3UIBoard               boardUI;
	public M3SV_cr          TeSV;
    public M3UIScrollObjects    TeScroll;
	IconAtlasList               STabAtlas;
	M3HeroIcon                  mHeroIcon;
	public UInt64               AutoKingWarTEID;


	TabFader SFader             = new TabFader();
	Vector3  SavedFleetPos      = Vector3.zero;
	Vector3  SDepth             = new Vector3(50.0f, 0, 0);


	void Awake() 
	{ 
		Init(); 
	}
	void Init()
	{
        // InitTabBiaoTi needs boardUI and InitTabHeroIcon needs the atlas, so these calls must
        // keep this order.
        InitTabBoard();
		InitTabAtlas();
		InitTabHeroIcon();
		SFader.Init(gameObject);
        TeSV.Init((byte)19);
        TeScroll.Init();
		InitTabBiaoTi();
        FleetInit_now();
	}

	void InitTabAtlas()
	{
		GameObject preGO = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		if(preGO==null) return;
		GameObject IntroGO = NGUITools.AddChild(TbHero.gameObject, preGO);
		IntroGO.name = "IconAtlas";
		STabAtlas = IntroGO.GetComponent<IconAtlasList>();
	}
	void InitTabHeroIcon()
	{
		GameObject preGO = M3CC_LABEL.LoadUI("preload/M3HeroIcon");
		if(preGO==null) return;
		GameObject IntroGO = NGUITools.AddChild(heroGE, preGO);
		IntroGO.name = "HeroIcon";
		UIEventListener.Get(IntroGO).onClick = M3UI_onHeroIntroHandler;

		Transform Ts = IntroGO.transform;
		Ts.localPosition = new Vector3(30.0f, 0, 0);
		mHeroIcon = IntroGO.GetComponent<M3HeroIcon>();
		mHeroIcon.BindAtlas(STabAtlas);
		mHeroIcon.Init();
	}
	void InitTabBiaoTi()
	{
        if(boardUI==null) return;
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_TABLABEL);
        boardUI.biaoTi.text = mb.GetLangByTag("fleetInfoTitle1");

		biaoTiTab1.text = mb.GetLangByTag("fleetInfoTitle2");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab1, M3CC_LABEL.FONT_HEAD_002);

		biaoTiTab2.text = mb.GetLangByTag("fleetInfoTitle1");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);

		biaoTiTab3.text = mb.GetLangByTag("mainHero2");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);

		M3CC_LABEL.SetTeLabelScale(biaoTiStatus, M3CC_LABEL.FONT_STATUS);
		M3CC_LABEL.SetTeLabelScale(biaoTiTime, M3CC_LABEL.FONT_STATUS);
		M3CC_LABEL.SetTeLabelScale(biaoTiLoad, M3CC_LABEL.FONT_STATUS);
	}
    void InitTabBoard()
    {
        GameObject preGO = M3CC_LABEL.LoadUI("board/M3UIBoard");
        if(preGO==null) return;
        GameObject PopupGE = NGUITools.AddChild(gameObject, preGO);
        PopupGE.name = "M3UIBoard";
		boardUI = PopupGE.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;

    }
	void FleetInit_now()
	{
		float[] io_cols = new float[]{80f, -80f};
		float spacing = -120f;
		TeRoot.Init();
		TeRoot.ToSetCols(ref io_cols, spacing);
		// This is the fallback position for the fleet section when the march record is missing.
		SavedFleetPos = TbFleet.localPosition;
	}



	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader);
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();

		M3GameTe.TouchProtect(true);
		// The touch protection set above is released by the fade's finished callbacks, along with
		// the panel dismissal.
		SFader.SetOnFinished(DismissPanel, true);
		SFader.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceFadeOut(ref SFader);
	}

	static void M3UI_onHeroIntroHandler(GameObject go)
	{
		M3HeroIcon heroIcon = go.GetComponent<M3HeroIcon>();
		if(heroIcon==null) return;
		float depth = M3UI2DParent.DEPTH_TOP4;
		heroIcon.M3UI_X1_DOIntro(depth);
	}

	public void Build()
	{
		TeScroll.ResetPosition(false);

		// ToPutPosition runs last because it reads the HeroID chosen here and measures the filled
		// sections.
		ToBuildHeroIcon_kingwar();
        ToUpdateFleet_now();
        ToPutPosition();
	}
	void ToBuildHeroIcon_kingwar()
	{
		float XLabelOff = -30.0f;
		float YLabelOff = -20.0f;
		// -30 + (-20 * 0.5) = -40, so the icon goes 40 below the hero label, and SDepth then moves
		// it 50 to the right.
		float yoff = XLabelOff + YLabelOff*0.5f;
		Transform tXLab = biaoTiTab3.transform;
		Vector3 vt = tXLab.localPosition;
		vt += new Vector3(0, yoff, 0);

		Dictionary<UInt64, TEKingWarSCard> buildMap = KingsData.s_TEKingWarMap;

		Transform Ts = heroGE.transform;
		mHeroIcon.HeroID = 0;
		bool inst = false;
		int data_cnt = 0;
		if(buildMap.ContainsKey(AutoKingWarTEID))
		{
			TEKingWarSCard vmap = buildMap[AutoKingWarTEID];
			data_cnt = vmap.heroData.Length;
			if(data_cnt>0) 
            {
                // A hero is shown only if the first heroData entry is in explore_hero_map.
                inst = mb_explore_sp.explore_hero_map.ContainsKey(vmap.heroData[0]);
                if(inst) 
		        {
			        Ts.localPosition = (vt + SDepth);
			        mHeroIcon.HeroID = vmap.heroData[0];
			        mHeroIcon.heroData = vmap.heroData;
			        mHeroIcon.ToBuild();
                }
			}
			// The heroGE icon flag is on only when heroData has exactly 7 entries.
			M3CC_LABEL.SetButtonIcon(heroGE, data_cnt==7);
		}
		// This branch is also reached with no record. The icon returns to the origin and the label
		// reads the mainHero2 text plus the fight_content_null text.
		if(!inst)
		{
			Ts.localPosition = Vector3.zero;
			M3CC_LABEL.SetButtonIcon(heroGE, inst);

			string xtitle2 = mb.GetLangByTag("mainHero2");
			string xnull03 = mb.GetLangByTag("fight_content_null");
			biaoTiTab3.text = string.Format("{0}{1}", xtitle2, xnull03);
		}
	}
	void ToUpdateFleet_now()
	{
		M3FleetScout[] fleets = TeRoot.GetTab();
		int i = 0;
		int cnt = fleets.Length;
		// Slots 1 to 6 are all hidden before filling, so an earlier Build leaves nothing behind.
		for(i=1; i<cnt; ++i) 
			ScoutFleetList.SetScoutCtrl(fleets[i], false);
		int curStamp=0, old_secs=0, secs=0, times=0;
		int byStatus = 0;
		int nCurTime = xd_gameware.GetCurTime();

		Dictionary<UInt64, TEKingWarSCard> buildMap = KingsData.s_TEKingWarMap;
		if(buildMap.ContainsKey(AutoKingWarTEID))
		{
			TEKingWarSCard vmap = buildMap[AutoKingWarTEID];
			byStatus = vmap.byStatus6;
			old_secs= vmap.nTotalTime8;

            curStamp = vmap.nTimeout7 - nCurTime;
            // Elapsed seconds = total time + now - timeout. For example, total 300, timeout 2000
            // and now 1950 give 250.
            secs = old_secs+ nCurTime - vmap.nTimeout7;

			cnt = vmap.TEShip.Length;
			for(i=0; i<cnt; ++i)
			{
				TECombatAShip pItem = vmap.TEShip[i];
				// Ship i goes to slot i+1 unless its wShipID1 is 0. TEShip may hold at most six
				// entries.
				if(pItem.wShipID1==0) continue;
				M3FleetScout fltCtrl = fleets[i+1];
				ScoutFleetList.SetScoutCtrl(fltCtrl, true);
				fltCtrl.ToBuild_te(pItem);
			}
		}
      	// Statuses not handled here leave biaoTiTime unchanged.
      	if(byStatus==(int)E_MarchStatus.MS_GO || 
       		byStatus==(int)E_MarchStatus.MS_BACK || 
       		byStatus==(int)E_MarchStatus.MS_ASSIST_BACK)
       	{
			string ftemp = mb.GetLangByTag("costTime2");
			string timeStr = StringTime.getStringFromSecs(secs);
			biaoTiTime.text = string.Format(ftemp, timeStr);
       	}
       	else if(byStatus==(int)E_MarchStatus.MS_ASSIST_OK)
       	{
       		biaoTiTime.text = mb.GetLangByTag("coverFleet");
       	}
       	else if(byStatus==(int)E_MarchStatus.MS_KWAR_STAY)
       	{
       		biaoTiTime.text = mb.GetLangByTag("attack_stay");
       	}

		M3CC_LABEL.SetTeLabelInst(biaoTiLoad, false);
		string _statusLang = MarchTeStatus.GetMarchStatus(byStatus);
		biaoTiStatus.text = mb.GetLangByTag(_statusLang);
		// byStatus stays 0 when there is no record, which hides the status label.
		M3CC_LABEL.SetTeLabelInst(biaoTiStatus, byStatus>0);
	}
    /// <summary>
    /// Returns the point 10 below a section, using its scaled widget bounds. For example, y -50
    /// with height 60 and scale 1 gives -120.
    /// </summary>
    Vector3 GetSectTailPos(Transform Ts)
    {
        Vector3 vLocal = Ts.localPosition;
        Bounds vBnd = NGUIMath.CalculateRelativeWidgetBounds(Ts);
        Vector3 vScale = Ts.localScale;
        vBnd.min = Vector3.Scale(vBnd.min, vScale);
        vBnd.max = Vector3.Scale(vBnd.max, vScale);
		vLocal += new Vector3(0, -vBnd.size.y-10, 0);
        return vLocal;
    }
    void ToPutPosition()
    {
        Vector3 vLocal = SavedFleetPos;
		Dictionary<UInt64, TEKingWarSCard> buildMap = KingsData.s_TEKingWarMap;
		// With a record, the hero section always sits under the base section. Without one, it
		// keeps its current position.
		if(buildMap.ContainsKey(AutoKingWarTEID))
		{
            TEKingWarSCard vmap = buildMap[AutoKingWarTEID];
            vLocal = GetSectTailPos(TbBase);
            TbHero.localPosition = vLocal;
        }

		// With no hero, the fleet section goes 30 below that point, which is SavedFleetPos when
		// there is no record. Otherwise it goes below the hero section.
		if(mHeroIcon.HeroID==0) 
			vLocal += new Vector3(0, -30, 0);
		else vLocal = GetSectTailPos(TbHero);
		TbFleet.localPosition = vLocal;

    }
}
