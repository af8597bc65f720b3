/*
 * Drives a scout-report panel: it fills labels, tabs, a hero icon, a resource list and a
 * defending-fleet grid from ScoutData and M3CC_COMBAT, then hands off to the attack flow. Awake
 * runs Init, which loads child prefabs and records tabDefense's starting position in BasedOnPos.
 * One of Build_player, Build_island or Build_npc must run after that, because island and NPC
 * layouts reuse BasedOnPos. Each Build_* stacks the sections vertically, toggles the tabs for its
 * target kind and finishes by saving M3CC_COMBAT into mSavedScout. The attack path later restores
 * that snapshot before it opens the defended-fleet frame.
 */
using System;
using UnityEngine;

public class M3UIScout : M3UI2DFrame
{
	public GrabTeList TeGrab;
	public ScoutFleetList TeRoot;

	public GameObject attackButton;

	private M3UIBoard boardUI;
	public M3UIScrollObjects TeScroll  = null;
	public Transform tabBase   =  null;
	public Transform tabRes    =  null;
	public Transform tabGrab   =  null;
	public Transform tabDefense    =  null;
	public Transform tabHero    =  null;
	public M3SV_cr TeSV        =  null;

	public UILabel biaoTiTab1  =  null;
	public UILabel biaoTiTab2  =  null;
	public UILabel biaoTiTab3  =  null;
	public UILabel biaoTiTab4  =  null;
	public UILabel biaoTiHero     =  null;

	public UILabel teDeckLabel =  null;
	public UILabel tePointLabel=  null;
	public UILabel teFleetLabel=  null;
	public UILabel teTimeLabel =  null;
	public GameObject TbHeroGE =  null;

	IconAtlasList STabAtlas  =  null;
	M3HeroIcon mHeroIcon     =  null;

	UILabel sAttackLabel     =  null;

	public UILabel teCapasLabel =  null;
	public UILabel tbStayLabel  =  null;

	/// <summary>
	/// Starting local position of tabDefense, captured once in MSF_FleetInit_now before any Build_*
	/// moves that tab; Build_island and Build_npc place tabHero here.
	/// </summary>
	Vector3 BasedOnPos  = Vector3.zero;
	/// <summary>
	/// Sideways offset added to the hero icon's position when a hero is shown.
	/// </summary>
	Vector3 SDepth  =  new Vector3(50f, 0f, 0f);
	/// <summary>
	/// Snapshot of M3CC_COMBAT written at the end of every Build_* and read back in
	/// M3UI_FleetToIsleCallback.
	/// </summary>
	SavedScout mSavedScout    = new SavedScout();

	void 	Awake() { Init(); }
	void 	Init()
	{
		// InitTabBoard must come before MSF_UpdateBiaoTi_now, which returns early and skips all
		// label setup while boardUI is null. InitTabAtlas must come before InitTabHeroIcon, which
		// binds STabAtlas to the icon.
		InitTabBoard();
		InitTabAtlas();
		InitTabHeroIcon();
		/* fader */
		SFader_s.Init(gameObject);

		TeSV.Init(17);
		TeScroll.Init();

		MSF_UpdateBiaoTi_now();

		// Must run before any Build_* so BasedOnPos holds tabDefense's design-time position rather
		// than one a build has already moved.
		MSF_FleetInit_now();
		TeGrab.Init();
		/* button */
		UIEventListener.Get(attackButton).onClick = M3UI_onAttackHandler;
	}

	void InitTabBoard()
	{
		GameObject ContainerObj = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if(null==ContainerObj)
			return;
		GameObject obj = NGUITools.AddChild(gameObject, ContainerObj);
		obj.name = "M3UIBoard";
		boardUI = obj.GetComponent<M3UIBoard>();
		// The board's close button starts the fade-out and dismiss sequence in M3UI_onCloseGUI.
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabAtlas()
	{
		GameObject container = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		if(null==container)
			return;
		GameObject obj = NGUITools.AddChild(tabHero.gameObject, container);
		obj.name = "IconAtlas";
		STabAtlas = obj.GetComponent<IconAtlasList>();
	}

	void InitTabHeroIcon()
	{
		GameObject container = M3CC_LABEL.LoadUI("preload/M3HeroIcon");
		if(null==container)
			return;
		GameObject obj = NGUITools.AddChild(TbHeroGE, container);
		obj.name = "HeroIcon";
		// Clicking the icon opens the hero intro above this panel through M3UI_onHeroIntroHandler.
		UIEventListener.Get(obj).onClick = M3UI_onHeroIntroHandler;

		Transform container_tr = obj.transform;
		container_tr.localPosition = new Vector3(30f, 0f, 0f);

		mHeroIcon = obj.GetComponent<M3HeroIcon>();
		mHeroIcon.BindAtlas(STabAtlas);
		mHeroIcon.Init();
	}

	void MSF_FleetInit_now()
	{
		// Fleet grid has two columns at x = -80 and x = 80, with rows spaced 120 units downward.
		float[] cols_cr = new float[]{ -80f, 80f };
		float rows_cr = -120f;
		BasedOnPos = tabDefense.localPosition;

		TeRoot.Init();
		TeRoot.ToSetCols(ref cols_cr, rows_cr);
	}

	/// <summary>
	/// Returns Ts's local position moved down by its scaled widget height plus a 10-unit gap, which
	/// is where the next section starts. Example: y = 100 with a 60-unit-tall bounds at scale 1
	/// gives y = 100 - 60 - 10 = 30.
	/// </summary>
	Vector3 GetSectTailPos(Transform Ts)
	{
		Vector3 pos1 = Ts.localPosition;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(Ts);
		Vector3 scale_tr = Ts.localScale;
		bounds.min = Vector3.Scale(bounds.min, scale_tr);
		bounds.max = Vector3.Scale(bounds.max, scale_tr);
		pos1 += new Vector3(0f, -bounds.size.y-10f, 0f);

		return pos1;
	}

	void ToBuildHeroIcon_s()
	{
		float posIcon_y = -30f;
		float posIcon_height = -20f;
		// -30 + (-20 * 0.5) = -40, so the icon row sits 40 units below the hero title.
		float posIcon_over = posIcon_y + posIcon_height*0.5f;

		Transform txx = biaoTiHero.transform;
		Vector3 oldpos1 = txx.localPosition;
		oldpos1 += new Vector3(0f, posIcon_over, 0f);
		biaoTiHero.text = mb.GetLangByTag("mainHero2");

		Transform heroicon_tr = TbHeroGE.transform;
		// Cleared first so that callers can test HeroID == 0 afterwards to learn whether a hero
		// was shown.
		mHeroIcon.HeroID = 0;
		bool beHero = false;
		ScoutDefense_hero tefocdefdlht = ScoutData.s_ScoutHero;
		if(null!=tefocdefdlht)
		{
			// Fewer than 8 entries show "no hero"; the icon button is only turned on when exactly 8
			// entries are present.
			int tenDLHTemp = tefocdefdlht.heroData.Length;
			if(8<=tenDLHTemp)
			{
				// Entry 1 is the hero id; the icon is built only if that id is a key of
				// explore_hero_map.
				int heroid1 = tefocdefdlht.heroData[1];
				beHero = mb_explore_sp.explore_hero_map.ContainsKey(heroid1);
				if(beHero)
				{
					heroicon_tr.localPosition = oldpos1 + SDepth;

					mHeroIcon.HeroID = heroid1;
					// Entry 0 goes to byHeroAnti and entries 1 through 7 become the icon's
					// heroData.
					mHeroIcon.byHeroAnti = tefocdefdlht.heroData[0];
					int[] hdTe = new int[]{
						tefocdefdlht.heroData[1], tefocdefdlht.heroData[2], 
						tefocdefdlht.heroData[3], tefocdefdlht.heroData[4],
						tefocdefdlht.heroData[5], tefocdefdlht.heroData[6],
						tefocdefdlht.heroData[7]
					};
					mHeroIcon.heroData = hdTe;
					mHeroIcon.ToBuild();
				}
			}
			M3CC_LABEL.SetButtonIcon(TbHeroGE, tenDLHTemp==8);
		}
		// Covers no hero data, fewer than 8 entries and an unknown hero id: the icon goes back to
		// the origin, the button is turned off and the title gets the "none" suffix.
		if(!beHero)
		{
			heroicon_tr.localPosition = Vector3.zero;
			M3CC_LABEL.SetButtonIcon(TbHeroGE, false);

			string sHero = mb.GetLangByTag("mainHero2");
			string sNull = mb.GetLangByTag("fight_content_null");
			biaoTiHero.text = String.Format("{0}{1}", sHero, sNull);
		}
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	void MSF_UpdateBiaoTi_now()
	{
		if(null==boardUI)
			return;
		boardUI.biaoTi.text = mb.GetLangByTag("scout_content_scout_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		biaoTiTab1.text = mb.GetLangByTag("scout_content_target_info");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab1, M3CC_LABEL.FONT_TABLABEL);
		biaoTiTab2.text = mb.GetLangByTag("fight_content_resource_info");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab2, M3CC_LABEL.FONT_TABLABEL);
		biaoTiTab3.text = mb.GetLangByTag("alliance_challenge_enemy_info");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab3, M3CC_LABEL.FONT_TABLABEL);
		biaoTiTab4.text = mb.GetLangByTag("fight_content_resource_info");
		M3CC_LABEL.SetTeLabelScale(biaoTiTab4, M3CC_LABEL.FONT_TABLABEL);
		biaoTiHero.text = mb.GetLangByTag("mainHero2");
		M3CC_LABEL.SetTeLabelScale(biaoTiHero, M3CC_LABEL.FONT_TABLABEL);

		// Looks up the child named "Label" under attackButton, so the button prefab must contain
		// one.
		sAttackLabel = M3CC_LABEL.FindCall_labelX(attackButton, "Label");
		sAttackLabel.text = mb.GetLangByTag("city_info_attack");
		M3CC_LABEL.SetTeLabelScale(sAttackLabel, M3CC_LABEL.FONT_BUTTON);

		M3CC_LABEL.SetTeLabelScale(teDeckLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(tePointLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(teFleetLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(teTimeLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(teCapasLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(tbStayLabel, M3CC_LABEL.FONT_DESC_002);
		// Hidden by default; only Build_island shows it, and only when byAct3 is 1.
		M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// Touch input stays blocked until the fade finishes; DismissPanel runs first and
		// TouchProtect_dis then unblocks input.
		M3GameTe.TouchProtect(true);
		SFader_s.SetOnFinished(DismissPanel, true);
		SFader_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	void M3UI_onAttackHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		bool beAssist = false;
		// Type 2 always counts as an assist. For type 1 it depends on byResByAct, which
		// Build_island copies from the scouted resource and Build_npc sets to 0. Type 3 and any
		// other value leave it false.
		if(2==ScoutData.s_ScoutType)
			beAssist = true;
		else if(1==ScoutData.s_ScoutType)
			beAssist = (1==M3CC_COMBAT.byResByAct);
		else if(3==ScoutData.s_ScoutType)
			beAssist = false;

		bool beAttack = true;
		if(beAssist)
		{
			if(0<ChaID.sData.nProtectTe75)
			{
				int nCur = xd_gameware.GetCurTime();
				// Seconds left on the ProtectTe buff. Example: end time 1000 with current time 940
				// leaves 60, so the confirm dialog appears instead of attacking at once.
				int nAssistSecs = M3CC_BUFF.BUFF_ProtectTeEndTimeSecs-nCur;
				if(0<nAssistSecs)
				{
					M3UIConfirm SNCW = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
					if(null==SNCW) return;

					M3GameTe.TouchProtect(true);
					SNCW.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
					SNCW.AddOnFinished(SNCW.M3UI_DOUpdateFader, true);
					SNCW.AddOnFinished(SNCW.M3UI_DOUpdateScaler, true);
					string assist_warning = mb.GetLangByTag("attack_warning");
					SNCW.M3UC_SetChoice(1);
					// Confirming in the dialog calls M3UI_FleetToIsleCallback, the same step the
					// direct path takes.
					SNCW.Build(assist_warning, M3UI_FleetToIsleCallback);
					float NearDepth = M3UI2DParent.GetNearDEPTH<M3UIScout>(M3UI2DParent.DEPTH_TOP3);
					SNCW.ToSlide(NearDepth);
					beAttack = false;
					return;
				}
			}
		}
		if(beAttack)
			M3UI_FleetToIsleCallback();
	}

	void M3UI_FleetToIsleCallback()
	{
		// Restores the combat target saved by the last Build_* call, so the defended frame sees
		// this panel's target even if M3CC_COMBAT changed in between. Ship and hero selections are
		// then reset to zero.
		M3CC_COMBAT.Load(mSavedScout);
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();

		M3UIDefended obj = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if(null==obj) return;

		M3GameTe.TouchProtect(true);
		FormXDefault.STLast();
		// Input stays blocked from here until the defended frame finishes sliding in.
		obj.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		obj.AddOnSlideTo(obj.M3UI_DOUpdateMarker, true);
		obj.SetSelectState( 2 );
		obj.Build();
		float NearDepth = M3UI2DParent.GetNearDEPTH<M3UIScout>(M3UI2DParent.DEPTH_TOP3);
		obj.ToSlide(NearDepth);
	}

	static void SetResPXRobCtrl(Transform s, bool inst)
	{
		M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
	}

	void MSF_UpdateFleet_now()
	{
		M3FleetScout[] fleetList_scout = TeRoot.GetTab();
		ScoutDefense_pvp[] sFleet = ScoutData.s_ScoutFleets;
		int flen = sFleet.Length;
		int iPos = 1;
		// Starts at index 1, so entry 0 of s_ScoutFleets is never drawn. Each remaining entry goes
		// to the grid slot named by its byPos, not by its position in the array.
		for(; iPos<flen; iPos++)
		{
			ScoutDefense_pvp TeTemp = sFleet[iPos];
			M3FleetScout fleet = fleetList_scout[TeTemp.byPos];
			fleet.ToBuild_pvp(TeTemp);
		}

		bool beCharIsle = M3CC_COMBAT.qwObjID==ChaID.qwCharID;
		bool beAssist = AssistData.s_TEAssistAMap.ContainsKey(M3CC_COMBAT.qwObjID);
		bool beStayIsle = M3Isle.IsBeStayIsle(M3CC_COMBAT.PosX, M3CC_COMBAT.PosY);
		bool beExplore = beStayIsle || beCharIsle || beAssist;
	
		// The second call is made after this one and uses beExplore, which includes beStayIsle.
		// The button is left in the state computed from beExplore: off for a stay isle, the
		// player's own island or an assisted island.
		M3CC_LABEL.SetImageButtonInst(attackButton, !beStayIsle);
		M3CC_LABEL.SetImageButtonInst(attackButton, !beExplore);
	}

	void MSF_UpdateGrab_now()
	{
		M3GrabItem[] grabList_scout = TeGrab.GetTab();
		// Slot 0 holds a 0 placeholder so that array indices 1 to 5 match grab items 1 to 5.
		int[] iResArray = new int[]{0, (int)ScoutData.s_ScoutPlayer.nMetal1, 
									(int)ScoutData.s_ScoutPlayer.nOil2,
									(int)ScoutData.s_ScoutPlayer.nSilicon3,
									(int)ScoutData.s_ScoutPlayer.nUranium4,
									(int)ScoutData.s_ScoutPlayer.nGold5};

		int iCnt = 1;
		int len = iResArray.Length;
		for(; iCnt<len; iCnt++)
		{
			M3GrabItem itemTe = grabList_scout[iCnt];
			itemTe.ToBuild(iCnt, ref iResArray);
		}
		len = grabList_scout.Length;
		// iCnt continues from the first loop, at 6 for a six-element array, so every later grab
		// item is hidden and item 0 is left untouched.
		for(; iCnt<len; ++iCnt)
		{
			M3GrabItem itemTe = grabList_scout[iCnt];
			M3GrabItem.SetGrabTeCtrl(itemTe, false);
		}
	}

	void M3UI_onHeroIntroHandler(GameObject go)
	{
		M3HeroIcon icoHero = go.GetComponent<M3HeroIcon>();
		if(null==icoHero)
			return;
		float NearDepth = M3UI2DParent.GetNearDEPTH<M3UIScout>(M3UI2DParent.DEPTH_TOP3);
		icoHero.M3UI_X1_DOIntro(NearDepth);
	}

	/// <summary>
	/// Language tags indexed by ScoutData.s_ScoutRes.byType1 in Build_island; valid types are 0 to
	/// 5.
	/// </summary>
	static string[] sNamed = new string[]
	{
		"gem", "metal", "oil", "silicon", "uranium", "money",
	};
	public void Build_player()
	{
		TeScroll.ResetPosition(false);
		SetResPXRobCtrl(tabRes, false);
		// Player targets show the grab list and hide the resource tab.
		SetResPXRobCtrl(tabGrab, true);
		string sTitle = mb.GetLangByTag("scout_content_player");
		tePointLabel.text = String.Format(sTitle, M3CC_COMBAT.szName, M3CC_COMBAT.PosX, M3CC_COMBAT.PosY);
		M3CC_LABEL.SetTeLabelInst(teDeckLabel, true);
		string sDeck1 = mb.GetLangByTag("scout_deck_tip1");
		teDeckLabel.text = String.Format(sDeck1, ScoutData.s_ScoutPlayer.wDeckRT12);
		string sAssist = xd_gameware.BytesToStr(ScoutData.s_ScoutPlayer.szAssistName10);
		if(!string.IsNullOrEmpty(sAssist))
		{
			string sAssistTemp = mb.GetLangByTag("fight_content_fight_type_8_1");
			teFleetLabel.text = String.Format(sAssistTemp, sAssist);
		}
		else
			teFleetLabel.text = mb.GetLangByTag("fight_content_fight_type_8_2");
		sTitle = mb.GetLangByTag("scout_content_time");
		int nTimeSec = ChaID.sData.nServerTick81;
		string sHMS = xd_gameware.HMS_TimeIntToStr(nTimeSec);
		teTimeLabel.text = String.Format(sTitle, sHMS);

		M3CC_LABEL.SetButtonIcon(tabHero.gameObject, true);
		Vector3 oldpos1 = tabGrab.localPosition;
		// The hero section starts at the grab tab plus the grab list's own offset, so it sits
		// directly beneath that list.
		oldpos1 += TeGrab.GetBasedOnPos();
		tabHero.localPosition = oldpos1;
		ToBuildHeroIcon_s();

		Vector3 Vnz = Vector3.zero;
		// With no hero the defense section moves only 27 units below the hero title. Otherwise it
		// goes below the measured hero section.
		if(0==mHeroIcon.HeroID)
			oldpos1 += new Vector3(0f, -27f, 0f);
		else
			oldpos1 = GetSectTailPos(tabHero);
		tabDefense.localPosition = oldpos1;

		MSF_UpdateGrab_now();
		MSF_UpdateFleet_now();
		M3CC_COMBAT.Save(ref mSavedScout);
	}

	public void Build_island()
	{
		TeScroll.ResetPosition(false);
		SetResPXRobCtrl(tabRes, true);
		SetResPXRobCtrl(tabGrab, false);
		string sTitle = mb.GetLangByTag("scout_content_island");
		tePointLabel.text = String.Format(sTitle, M3CC_COMBAT.szName, M3CC_COMBAT.byLevel,
											M3CC_COMBAT.PosX, M3CC_COMBAT.PosY);
		// Stored for M3UI_onAttackHandler, where scout type 1 counts as an assist only when this
		// value is 1.
		M3CC_COMBAT.byResByAct = ScoutData.s_ScoutRes.byAct3;
		string sType = mb.GetLangByTag(sNamed[ScoutData.s_ScoutRes.byType1]);
		M3CC_LABEL.SetTeLabelInst(teDeckLabel, false);

		string snTitle = mb.GetLangByTag("scout_content_defend_name");
		if(1==ScoutData.s_ScoutRes.byAct3)
		{
			//collect defend
			string sDef1Name = xd_gameware.BytesToStr(ScoutData.s_ScoutRes.szCharName5);
			// Wraps the title in an NGUI color tag before the defender's name is filled in.
			string sNameTitle = "[FFFF00]"+snTitle+"[-]";
			teFleetLabel.text = String.Format(sNameTitle, sDef1Name);
			sTitle = mb.GetLangByTag("scout_content_collect_num");
			// Collected amount and resource type appear in tbStayLabel only in this branch; the
			// else branch hides that label.
			string sCol1 = Currency.get_dot_2(ScoutData.s_ScoutRes.nActRes6);
			tbStayLabel.text = string.Format(sTitle, sCol1, sType);
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, true);
		}
		else
		{
			string sNull = mb.GetLangByTag("fight_content_null");
			teFleetLabel.text = String.Format(snTitle, sNull);
			M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);
		}
		sTitle = mb.GetLangByTag("scout_content_time");
		int nTimeSec = ChaID.sData.nServerTick81;
		string sHMS = xd_gameware.HMS_TimeIntToStr(nTimeSec);
		teTimeLabel.text = String.Format(sTitle, sHMS);

		sTitle = mb.GetLangByTag("scout_content_defend");
		string sNearNum = Currency.getCurrencyFormat(ScoutData.s_ScoutRes.nRes2);
		teCapasLabel.text = string.Format(sTitle, sNearNum, sType);
		M3CC_LABEL.SetTeLabelInst(teCapasLabel, true);

		M3CC_LABEL.SetButtonIcon(tabHero.gameObject, true);
		// Island layout has no grab list, so the hero section starts at tabDefense's original
		// position.
		Vector3 oldpos1 = BasedOnPos;
		tabHero.localPosition = oldpos1;
		ToBuildHeroIcon_s();

		Vector3 Vnz = Vector3.zero;
		if(0==mHeroIcon.HeroID)
			oldpos1 += new Vector3(0f, -27f, 0f);
		else
			oldpos1 = GetSectTailPos(tabHero);
		tabDefense.localPosition = oldpos1;

		MSF_UpdateFleet_now();
		M3CC_COMBAT.Save(ref mSavedScout);
	}

	public void Build_npc()
	{
		TeScroll.ResetPosition(false);
		SetResPXRobCtrl(tabRes, false);
		SetResPXRobCtrl(tabGrab, false);
		string sTitle = mb.GetLangByTag("scout_content_island");
		tePointLabel.text = String.Format(sTitle, M3CC_COMBAT.szName, M3CC_COMBAT.byLevel,
											M3CC_COMBAT.PosX, M3CC_COMBAT.PosY);
		// Ensures an NPC target never counts as an assist in the attack handler.
		M3CC_COMBAT.byResByAct = 0;
		M3CC_LABEL.SetTeLabelInst(teDeckLabel, false);
		M3CC_LABEL.SetTeLabelInst(tbStayLabel, false);
		M3CC_LABEL.SetTeLabelInst(teCapasLabel, false);

		string snTitle = mb.GetLangByTag("scout_content_defend_name");
		string sNull = mb.GetLangByTag("fight_content_null");
		teFleetLabel.text = String.Format(snTitle, sNull);
		sTitle = mb.GetLangByTag("scout_content_time");
		int nTimeSec = ChaID.sData.nServerTick81;
		string sHMS = xd_gameware.HMS_TimeIntToStr(nTimeSec);
		teTimeLabel.text = String.Format(sTitle, sHMS);

		tabHero.localPosition = BasedOnPos;
		// NPC targets get no hero section. The defense section is placed 30 units below the tail
		// of the base tab rather than below the hero tab.
		M3CC_LABEL.SetButtonIcon(tabHero.gameObject, false);
		Vector3 defenseOffset = new Vector3(0f, -30f, 0f);
		Vector3 oldpos1 = GetSectTailPos(tabBase);
		tabDefense.localPosition = oldpos1+defenseOffset;

		MSF_UpdateFleet_now();
		M3CC_COMBAT.Save(ref mSavedScout);
	}
}
