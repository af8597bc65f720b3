/*
 * Dialog for one alliance-war march, found by AutoAlliesWarTEID in FortressData.s_TEHordeBuildMap,
 * showing its hero, grab results, ships, status and elapsed time. Awake builds the fixed parts
 * once. Build reads the record again and refills every section, so the ID must be set before each
 * Build. ToPutPosition stacks the sections last, once their contents are known.
 */
using System;
using UnityEngine;


// 集结出征
public class M3ScoutAlliesWar : M3UIDialogFrame
{
	public GrabTeList       TeGrab;
	public ScoutFleetList   TeRoot;
	public Transform        TbBase;
	public Transform        TbGrab;
	public Transform        TbHero;
	public Transform        TbFleet;
	public GameObject       heroGE; 
	public UILabel          biaoTiTab1;
	public UILabel          biaoTiTab2;
	public UILabel          biaoTiTab3;
	public UILabel          biaoTiTab4;
	public UILabel          biaoTiStatus;
	public UILabel          biaoTiTime;
	public UILabel          biaoTiLoad;

    M3UIBoard               boardUI;
	public M3SV_cr          TeSV;
    public M3UIScrollObjects    TeScroll;
	IconAtlasList               STabAtlas;
	M3HeroIcon                  mHeroIcon;
    /// <summary>
    /// This is the key into FortressData.s_TEHordeBuildMap. When no record matches, Build shows no
    /// hero and no grab rows, and every ship slot is hidden.
    /// </summary>
    [HideInInspector] public UInt64 AutoAlliesWarTEID;


	TabFader SFader             = new TabFader();
	Vector3  SavedFleetPos      = Vector3.zero;
	Vector3  SDepth             = new Vector3(50.0f, 0, 0);


	void Awake() 
	{ 
		Init(); 
	}
	void Init()
	{
        // The board comes first because InitTabBiaoTi returns early without boardUI. The hero
        // atlas must load before InitTabHeroIcon binds it.
        InitTabBoard();
		InitTabAtlas();
		InitTabHeroIcon();
		SFader.Init(gameObject);
        TeSV.Init((byte)19);
        TeScroll.Init();
		InitTabBiaoTi();
        TeGrab.Init();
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

		biaoTiTab4.text = mb.GetLangByTag("fight_content_resource_info");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab4, M3CC_LABEL.FONT_TABLABEL);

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
		// This is stored after the slot layout so that ToPutPosition can fall back to it when no
		// record exists.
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
		// Order matters here. ToPutPosition reads the HeroID set by ToBuildHeroIcon_allieswar and
		// measures the sections after they are filled.
		TeScroll.ResetPosition(false);

		ToBuildHeroIcon_allieswar();
		ToSetGrabDesc();
        ToUpdateFleet_now();
        ToPutPosition();
	}
	void ToBuildHeroIcon_allieswar()
	{
		float XLabelOff = -30.0f;
		float YLabelOff = -20.0f;
		// yoff = -30 + (-20 * 0.5) = -40, so the icon sits 40 below the hero label, and SDepth
		// then moves it 50 to the right.
		float yoff = XLabelOff + YLabelOff*0.5f;
		Transform tXLab = biaoTiTab3.transform;
		Vector3 vt = tXLab.localPosition;
		vt += new Vector3(0, yoff, 0);

		int heroID = 0;

		Transform Ts = heroGE.transform;
		// HeroID is cleared first so that ToPutPosition sees 0 whenever no valid hero is shown.
		mHeroIcon.HeroID = 0;
		int data_cnt = 0;
		bool inst = false;
		TEHordeBuildSCard vmap = null;
		FortressData.s_TEHordeBuildMap.TryGetValue(AutoAlliesWarTEID, out vmap);
		if(vmap!=null)
		{
			data_cnt = vmap.heroData.Length;
			if(data_cnt>0) 
            {
                heroID = vmap.heroData[0];
                // The icon is built only when the first hero ID is in explore_hero_map. Otherwise
                // inst stays false and the empty state below applies.
                inst = mb_explore_sp.explore_hero_map.ContainsKey(heroID);
                if(inst) 
		        {
			        Ts.localPosition = (vt + SDepth);
			        mHeroIcon.HeroID = heroID;
			        mHeroIcon.heroData = vmap.heroData;
			        mHeroIcon.ToBuild();
                }
        	}
			// The heroGE icon flag is on only when heroData has exactly 7 entries.
			M3CC_LABEL.SetButtonIcon(heroGE, data_cnt==7);
		}
		// This branch is also reached when the record is missing. The label then reads the
		// mainHero2 text followed by the fight_content_null text.
		if(!inst) 
		{
			Ts.localPosition = Vector3.zero;
			M3CC_LABEL.SetButtonIcon(heroGE, inst);

			string xtitle2 = mb.GetLangByTag("mainHero2");
			string xnull03 = mb.GetLangByTag("fight_content_null");
			biaoTiTab3.text = string.Format("{0}{1}", xtitle2, xnull03);
			return;
		}
	}
	void ToUpdateFleet_now()
	{
		M3FleetScout[] fleets = TeRoot.GetTab();
		int i = 0;
		int cnt = fleets.Length;
		// Slots 1 to 6 are all hidden first, so slots filled by an earlier Build do not linger.
		for(i=1; i<cnt; ++i) 
			ScoutFleetList.SetScoutCtrl(fleets[i], false);
		int curStamp = 0, old_secs = 0; 
		int secs = 0;
		int byStatus = 0;
		int nCurTime = xd_gameware.GetCurTime();
		TEHordeBuildSCard vmap = null;
		FortressData.s_TEHordeBuildMap.TryGetValue(AutoAlliesWarTEID, out vmap);
		if(vmap!=null) 
		{
			byStatus = vmap.byStatus6;
			old_secs= vmap.nTotalTime8;
            curStamp = vmap.nTimeout7 - nCurTime;

            // Elapsed seconds: nTotalTime8 600, nTimeout7 1000 and current time 900 give 600 + 900
            // - 1000 = 500.
            secs = old_secs + nCurTime - vmap.nTimeout7;

			cnt = vmap.TEShip.Length;
			for(i=0; i<cnt; ++i)
			{
				TECombatAShip pItem = vmap.TEShip[i];
				// Ship entry i fills slot i+1, and entries with wShipID1 0 leave their slot
				// hidden. TEShip may hold at most six entries.
				if(pItem.wShipID1==0) continue;
				M3FleetScout fltCtrl = fleets[i+1];
				ScoutFleetList.SetScoutCtrl(fltCtrl, true);
				fltCtrl.ToBuild_te(pItem);
			}
		}
      	// Only these statuses show the formatted elapsed time. Statuses not listed below leave
      	// biaoTiTime with its previous text.
      	if(byStatus==(int)E_MarchStatus.MS_GO || 
       		byStatus==(int)E_MarchStatus.MS_BACK || 
       		byStatus==(int)E_MarchStatus.MS_ASSIST_BACK)
       	{
			string ftemp = mb.GetLangByTag("costTime2");
			string timeStr = StringTime.getStringFromSecs(secs);
			biaoTiTime.text = string.Format(ftemp, timeStr);
       	}
       	else if(byStatus==(int)E_MarchStatus.MS_AWAR_ASSIST_OK)
       	{
       		biaoTiTime.text = mb.GetLangByTag("coverFleet");
       	}
       	else if(byStatus==(int)E_MarchStatus.MS_OCCUPY_OK)
       	{
       		biaoTiTime.text = string.Empty;
       	}
       	else if(byStatus==(int)E_MarchStatus.MS_HEAL)
       	{
       		biaoTiTime.text = string.Empty;
       	}
		M3CC_LABEL.SetTeLabelInst(biaoTiLoad, false);

		string _statusLang = MarchTeStatus.GetMarchStatus(byStatus);
		biaoTiStatus.text = mb.GetLangByTag(_statusLang);

		// With no record, byStatus stays 0 and the status label is hidden.
		M3CC_LABEL.SetTeLabelInst(biaoTiStatus, byStatus>0);
	}
    /// <summary>
    /// Returns the point 10 below a section, using its widget bounds scaled first. For example, a
    /// section at y -100 with bounds height 80 and scale 1 gives -190.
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
        TEHordeBuildSCard vmap = null;
        FortressData.s_TEHordeBuildMap.TryGetValue(AutoAlliesWarTEID, out vmap);
        if(vmap!=null) 
        {
			// The hero section goes under the grab section only when ToSetGrabDesc shows it
			// (CT_ALLIES_WAR_GRAB in MS_BACK). Otherwise it goes under the base section.
			if(vmap.byCombatType == (byte)E_CombatType.CT_ALLIES_WAR_GRAB
			&& vmap.byStatus6 == (byte)E_MarchStatus.MS_BACK) 
			{
                vLocal = GetSectTailPos(TbGrab);
			}
			else vLocal = GetSectTailPos(TbBase);
            TbHero.localPosition = vLocal;
        }

		// With no hero, the fleet section sits 30 below vLocal, which is SavedFleetPos when there
		// is no record. Otherwise it goes below the hero section.
		if(mHeroIcon.HeroID==0) 
			vLocal += new Vector3(0, -30, 0);
		else vLocal = GetSectTailPos(TbHero);
		TbFleet.localPosition = vLocal;

    }

    void ToSetGrabDesc()
    {
    	if(!FortressData.s_TEHordeBuildMap.ContainsKey(AutoAlliesWarTEID))
    	{
			M3CC_LABEL.SetButtonIcon(TbGrab.gameObject, false);
    		return;
    	}
    	TEHordeBuildSCard vmap = null;
		FortressData.s_TEHordeBuildMap.TryGetValue(AutoAlliesWarTEID, out vmap);
		if(vmap.byCombatType == (byte)E_CombatType.CT_ALLIES_WAR_GRAB
 		&& vmap.byStatus6 == (byte)E_MarchStatus.MS_BACK)
		{
			M3CC_LABEL.SetButtonIcon(TbGrab.gameObject, true);
			int[] userdata = vmap.FarmData;
			int cnt = userdata.Length;
			M3GrabItem[] fleets = TeGrab.GetTab();
			// FarmData entry i fills grab row i, starting at 1, so index 0 is skipped. FarmData
			// may hold at most six entries, since the tab has slots 0 to 5.
			for(int i=1; i<cnt; ++i) 
				fleets[i].ToBuild_fight_te(i, ref userdata);
    	}
    	else
    	{
			M3CC_LABEL.SetButtonIcon(TbGrab.gameObject, false);
    	}
    }
}
