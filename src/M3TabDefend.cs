/*
 * Drives a fleet-dispatch panel. It wires the panel's buttons and checkboxes, lays the ship-slot
 * items out in two columns whenever the panel stretches, and rebuilds labels, visibility and hero
 * data from the shared combat state (M3CC_COMBAT.CombatType and the static sSelectState). Init
 * must run before Build or M3UI_SetState, because it caches the labels and checkboxes they read.
 * The set-defense path packs the defense map into a byte buffer, sends it, and on the reply
 * commits the counts, saves and calls Build again. The attack path checks energy, the march queue
 * and the assist limit, then starts the combat either directly or after a gem confirmation; the
 * server reply dismisses the M3UIDefended frame, records the march, and for stage, boss and
 * challenge types waits for combat data before opening the combat UI.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Every handler here reads and writes static game state (M3CC_COMBAT, M3CC_SHIP_DEFIND,
/// ChaID.sData), so the panel shows whatever that state held when Build last ran.
/// </summary>
public class M3TabDefend : MonoBehaviour
{
	/// <summary>
	/// Source of the ship-slot items via GetTab; its root object also carries the StretchedSticker
	/// that triggers M3UI_onSticker.
	/// </summary>
	public DefendList TeRoot;
	public GameObject btnAttack;
	public GameObject btnMaxForces;
	public GameObject btnSetform;
	public GameObject btnSetDefend;
	public GameObject btnScout;
	public GameObject btnKillInfo;
	public GameObject autoDefense;
	public GameObject deckDestroy;
	public GameObject goalOption;
	public GameObject captiveHero;
	/// <summary>
	/// These button labels are looked up once in InitTabBiaoTi. Build rewrites AttackLabel's text
	/// on every call.
	/// </summary>
	private UILabel MaxForcesLabel;
	private UILabel DefendLabel;	
	private UILabel AttackLabel;
	
	private UILabel SetfromLabel;
	private UILabel killButtonLabel;
	public UILabel UseTimeLabel;
	public UILabel TruckLabel;
	public UILabel CmdLabel;
	public UILabel TipLabel;
	public UILabel EnergyLabel;
	public GameObject IntroSects;  // 目标座标框
	public UILabel tbXPosLabel;	// 目标X座标
	public UILabel tbYPosLabel;   	// 目标Y座标
	public UILabel tbPosTiLabel;   	// 目标座标title
	public M3DefendHero heroDefend;  // 武将

	private StretchedSticker SSticker;
	
	// TabFader
	private TabFader SFader = new TabFader();

	/// <summary>
	/// Static, so it is shared by every instance and read by the static GetHeroID. It indexes
	/// five-element hero ID arrays, so it must stay within 0..4; Build's case comments treat 1 as
	/// defend and 2 as combat.
	/// </summary>
	public static int sSelectState = 0; // 当前显示的状态

	// UI autoDefense
	private UICheckbox autoDefenseBox;
	private UILabel autoDefenseLabel;
	// UI deckDestroy
	private UICheckbox deckDestroyBox;
	private UILabel deckDestroyLabel;
	// UI captiveHero
	private UICheckbox autoCaptiveBox;
	private UILabel captiveCheckLabel;
	// UI goalCheck
	private UICheckbox goalCheckBox;
	private UILabel goalCheckLabel;


	public static bool FirstUpdateCFalse = false;// 判断当前状态整理编队数据


	public void	Init()
	{
		// TeRoot.Init runs first because the next line reads TeRoot.root, and M3UI_onSticker later
		// calls TeRoot.GetTab.
		TeRoot.Init();
		
		SSticker = TeRoot.root.GetComponent<StretchedSticker>();
		SSticker.SetOnStretched(M3UI_onSticker,true);

		// InitTabBtnEvents must come before InitTabBiaoTi, since the latter writes text into the
		// four checkbox labels that the former looks up; reversing the order leaves those fields
		// null.
		heroDefend.Init();
		
		InitTabBtnEvents();
		InitTabBiaoTi();
		
		SFader.Init(this.gameObject);
	}
	
	private void InitTabBiaoTi()
	{
		
		// Each button label is found by its child name "Label", given localized text by tag, and
		// scaled to the shared button font.
		MaxForcesLabel = M3CC_LABEL.FindCall_labelX(btnMaxForces,"Label");
		MaxForcesLabel.text = mb.GetLangByTag("autoMaxPower");
		M3CC_LABEL.SetTeLabelScale(MaxForcesLabel,M3CC_LABEL.FONT_BUTTON);
		
		DefendLabel = M3CC_LABEL.FindCall_labelX(btnSetDefend,"Label");
		DefendLabel.text = mb.GetLangByTag("defenceGo");
		M3CC_LABEL.SetTeLabelScale(DefendLabel,M3CC_LABEL.FONT_BUTTON);
		
		AttackLabel = M3CC_LABEL.FindCall_labelX(btnAttack,"Label");
		AttackLabel.text = mb.GetLangByTag("challenge");
		M3CC_LABEL.SetTeLabelScale(AttackLabel,M3CC_LABEL.FONT_BUTTON);
		
		M3CC_LABEL.SetTeLabelScale(CmdLabel,M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(TruckLabel,M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(UseTimeLabel,M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(TipLabel,M3CC_LABEL.FONT_FLEET_LOC);
		
		killButtonLabel = M3CC_LABEL.FindCall_labelX(btnKillInfo,"Label");
		M3CC_LABEL.SetTeLabelScale(killButtonLabel,M3CC_LABEL.FONT_BUTTON);
		killButtonLabel.text = mb.GetLangByTag("gameguide");
		
		SetfromLabel = M3CC_LABEL.FindCall_labelX(btnSetform,"Label");
		SetfromLabel.text = mb.GetLangByTag("set_formation");
		M3CC_LABEL.SetTeLabelScale(SetfromLabel,M3CC_LABEL.FONT_BUTTON);
		
		// The checkbox labels filled below were cached in InitTabBtnEvents, not here.
		M3CC_LABEL.SetTeLabelScale(EnergyLabel,M3CC_LABEL.FONT_MEMO_004);

		// autoDefense
		autoDefenseLabel.text = mb.GetLangByTag("autoDefenseCheck");
		M3CC_LABEL.SetTeLabelScale(autoDefenseLabel, M3CC_LABEL.FONT_MEMO_005);
		deckDestroyLabel.text = mb.GetLangByTag("destroy_deck");
		M3CC_LABEL.SetTeLabelScale(deckDestroyLabel, M3CC_LABEL.FONT_MEMO_005);
		// goalCheck
		goalCheckLabel.text = mb.GetLangByTag("collect_res");
		M3CC_LABEL.SetTeLabelScale(goalCheckLabel, M3CC_LABEL.FONT_MEMO_005);
		// captiveHero
		captiveCheckLabel.text = mb.GetLangByTag("captive_hero");
		M3CC_LABEL.SetTeLabelScale(captiveCheckLabel, M3CC_LABEL.FONT_MEMO_005);
	}

	/// <summary>
	/// Inits the tab button events.
	/// </summary>
	private void InitTabBtnEvents()
	{
		// Each button gets exactly one click delegate, assigned rather than added, so calling Init
		// again replaces the handlers instead of stacking them.
		UIEventListener.Get(btnSetform).onClick = M3UI_onSetformHandler;
		
		UIEventListener.Get(btnSetDefend).onClick = M3UI_onSetDefendHandler;
		UIEventListener.Get(btnAttack).onClick = M3UI_onAttackHandler;
		UIEventListener.Get(btnScout).onClick = M3UI_onScoutHandler;
		UIEventListener.Get(btnKillInfo).onClick = M3UI_onKillInfoHandler;
		UIEventListener.Get(btnMaxForces).onClick = M3UI_onMaxForcesHandler;
		

		M3CC_LABEL.SetButtonIcon(autoDefense, false);
		// Only the goal checkbox gets a change handler. The other checkboxes are polled when their
		// value is needed: autoDefenseBox in the set-defense reply, and deckDestroyBox and
		// autoCaptiveBox when a start-combat request is built.
		autoDefenseBox = autoDefense.GetComponent<UICheckbox>();
		autoDefenseLabel = M3CC_LABEL.FindCall_labelX(autoDefense, "Label");

		deckDestroyBox = deckDestroy.GetComponent<UICheckbox>();
		deckDestroyLabel = M3CC_LABEL.FindCall_labelX(deckDestroy, "Label");
		// Starts unchecked; M3UI_SetState later overwrites isChecked from the stored settings.
		deckDestroyBox.startsChecked = false;

		goalCheckBox = goalOption.GetComponent<UICheckbox>();
		goalCheckLabel = M3CC_LABEL.FindCall_labelX(goalOption, "Label");
		// Toggling the goal checkbox runs M3UI_onFarmHandler, which writes M3CC_COMBAT.byFarm
		// directly.
		EventDelegate.Add(goalCheckBox.onChange, M3UI_onFarmHandler); 

		autoCaptiveBox = captiveHero.GetComponent<UICheckbox>();
		captiveCheckLabel = M3CC_LABEL.FindCall_labelX(captiveHero, "Label");
		autoCaptiveBox.startsChecked = false;
	}

	/// <summary>
	/// Splits the items into two columns: the first len/2 items go at positive x, the rest at
	/// negative x, and each column steps down 62 units per row. With a stretched width of 328, the
	/// half width is 164, the scale is 1.0, and the columns sit at x=82 and x=-82. With 6 items,
	/// items 0-2 and items 3-5 each sit at y 0, -62 and -124. With 5 items, the first column gets 2
	/// and the second gets 3.
	/// </summary>
	public void M3UI_onSticker()
	{
		const float ROW_Y = -62f;
		
		float stretchedWidth = SSticker.StretchedWidth;
		float stretchHalfWidth = stretchedWidth * 0.5f;
		// A half width of 164 gives a scale of exactly 1; wider panels scale the items up
		// proportionally.
		float stretchedScale = stretchHalfWidth / 164f;
		
		M3DefendItem[] subItems = TeRoot.GetTab();
		float[] halfAlign = new float[2]{0.5f,-0.5f};
		int align1 = Mathf.FloorToInt(halfAlign[0] * stretchHalfWidth);
		int align2 = Mathf.FloorToInt(halfAlign[1] * stretchHalfWidth);
		
		int len = subItems.Length;
		int i = 0;
		for (i=0;i<len/2;i++)
		{
			M3DefendItem oItem = subItems[i]; 
			Transform tf = oItem.transform; 
			tf.localPosition = new Vector3(align1,i*ROW_Y,0f);
			oItem.SetOnSticker(stretchedScale);
		}
		
		int x = 0;
		while(i<len)
		{
			M3DefendItem oItem = subItems[i]; 
			Transform tf = oItem.transform; 
			tf.localPosition = new Vector3(align2,x*ROW_Y,0f);
			oItem.SetOnSticker(stretchedScale);
			i++;
			x++;
		}
	}

	/// <summary>
	/// Build this instance.
	/// </summary>
	public void Build()
	{
		// The command capacity is refreshed before the per-state copy. In defend state (1), the
		// defend data is reverted and then copied to the shared buffer; in combat state (2), only
		// the combat copy runs. Any other state copies nothing.
		M3CC_SHIP_AP.RefreshCmd();// 指挥容量
		
		switch(sSelectState)
		{
		case 1:// 防守状态
			M3CC_SHIP_DEFIND.Revert();
			M3CC_SHIP_DEFIND.DEFEND_CopyToShare();
			break;
		case 2:	// COMBAT 进攻状态
			M3CC_SHIP_DEFIND.COMBAT_CopyToShare();			
			break;
		default:
			break;
		}

		SetToEnergyBiaoTi();// 体力值
		
		M3DefendItem[] subItems = TeRoot.GetTab();
		// Loops over DefendList.IDs.Length rather than subItems.Length, so GetTab must return at
		// least that many items.
		int len = DefendList.IDs.Length;		
		for (int i=0;i<len;i++)
		{
			M3DefendItem oItem = subItems[i]; 
			oItem.ToBuild();
		}
		
		// The state picks the hero: 1 gives s_DefendHeroID, 2 gives s_CombatHeroID, and 0, 3 or 4
		// give 0. For example, sSelectState 2 shows the combat hero. A state outside 0..4 would
		// throw an index error.
		int[] byHeroIDState = new int[5]{0,
			M3CC_SHIP_DEFIND.s_DefendHeroID,
			M3CC_SHIP_DEFIND.s_CombatHeroID,
			0, 
			0 };
		
		int byHeroID = byHeroIDState[sSelectState];

		heroDefend.HeroID = byHeroID; // 武将ID
		heroDefend.ToBuild();

		// M3UI_SetState sets visibility first. M3UI_SetCheckHeroDesc then refreshes the hero's
		// command, overload and march values and fills the time and commander labels. The truck
		// label is updated last, so it reads the overload value that was just refreshed.
		M3UI_SetState(sSelectState);
			M3UI_SetCheckHeroDesc(byHeroID);
		M3UI_StatsUpdateTruck_now();// 行军容量刷新
        // The march-assist type and the same-horde alliance-building types relabel the attack
        // button; any other case falls back to "challenge".
        if (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT)
        {
            AttackLabel.text = mb.GetLangByTag("doubleCoverGo");
        }
        else if (M3CC_COMBAT.sameHorde && M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7)
        {
            AttackLabel.text = mb.GetLangByTag("doubleCoverGo");
        }
        else if (M3CC_COMBAT.sameHorde && M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9)
        {
            AttackLabel.text = mb.GetLangByTag("resourceMining");
        }
        else
        {
            AttackLabel.text = mb.GetLangByTag("challenge");
        }
    }
	
	public void LightFader()
	{
		// SFader was bound to this gameObject in Init and is passed by reference, so FadeTo can
		// update its state in place.
		M3CC_LABEL.FadeTo(ref SFader);
	}

	/// <summary>
	/// Sets which buttons, labels and checkboxes are visible, and their checked states, from the
	/// state s and the current CombatType.
	/// </summary>
	private void M3UI_SetState(int s)
	{
		// Level threshold read through GetCmndef (40 is passed as its second argument); it is
		// compared with the player level further down to decide whether the captive checkbox
		// appears.
		int StarPve = (int)xd_gameware.GetCmndef((int)CMDDEF.CMDDEF_NAILVLPVE, (float)40);

		// dwType = 3
		bool r03 = s==(int)EM_IncState.EM_TE_STATS_COMBAT;
		M3CC_LABEL.SetButtonIcon(btnAttack,r03);
        // The energy label appears only in combat state, and only when the type is neither
        // FORMULACLEAN_8 nor ENDLESSGROUPS_6.
        bool pve = (M3CC_COMBAT.CombatType != (int)CombatData.EM_COMBAT_TYPE.EM_FORMULACLEAN_8);
		pve = pve && (M3CC_COMBAT.CombatType != (int)CombatData.EM_COMBAT_TYPE.EM_ENDLESSGROUPS_6);
		M3CC_LABEL.SetTeLabelInst(EnergyLabel,r03 && pve);
		
		// dwType = 1
		bool r01 = s==(int)EM_IncState.EM_TE_STATS_DEFEND;
		M3CC_LABEL.SetButtonIcon(btnSetDefend,r01);

		M3CC_LABEL.SetButtonIcon(autoDefense, false);
		// Mirrors the stored byAutoDefense112 flag; M3UI_onAckSetDefendShipRst writes the checkbox
		// value back into it.
		autoDefenseBox.isChecked = ChaID.sData.byAutoDefense112 == 1;
		
		// dwType = 2
		bool gamelvlPVE = M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2;
		M3CC_LABEL.SetButtonIcon(btnScout,gamelvlPVE);	
		
		// pveBookText
		M3CC_LABEL.SetTeLabelInst(TipLabel,false);
		M3CC_LABEL.SetButtonIcon(btnKillInfo,gamelvlPVE);
		if(r01)
		{
			TipLabel.text = mb.GetLangByTag("showDefenceFleetText");
			M3CC_LABEL.SetTeLabelInst(TipLabel,true);
		}
		else if(gamelvlPVE)
		{
			int meSk = CombatSCard.SID_gamelvl;
			if(mb_gamelvl_sp.gamelvl_map.ContainsKey(meSk))
			{
				mb_gamelvl unit = mb_gamelvl_sp.gamelvl_map[meSk];
				TipLabel.text = mb.GetLangByTag(unit.szDesc);
				M3CC_LABEL.SetTeLabelInst(TipLabel,true);
			}			
		}
		
		// 采集有条件的   
		bool abMine = M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3;
		if(abMine)
		{
			// The mining option appears only for WARBUILD3, and only when byResByAct equals the
			// success result.
			abMine = ((int)M3CC_COMBAT.byResByAct==(int)EM_ACTIONRST.EM_ACTIONRST_SUCCESS)&&abMine;
		}
		
		M3CC_LABEL.SetButtonIcon(goalOption,abMine);
		int re = SettingsData.GetFleetArriveOpen();
		// All three settings-backed checkboxes use the same mapping: they are checked when the
		// stored value equals EM_BTN_STATS_NOT_PRESSED.
		goalCheckBox.isChecked = (re == (int)EM_IncState.EM_BTN_STATS_NOT_PRESSED);


		// 显示云车载量，旅程花费时间和目标座标
		
		bool cldStatus = ((M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2) || // 教团攻打据点、
							(M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARGODCAMP10) ||// 教团攻打主城
							(M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3) ||  // 攻打矿点
						    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9) ||// 采集
                            (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7)||  // 攻城掠地
							(M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1) );// 据点
		
		// The truck, time and coordinate widgets are shown for six types.
		// M3UI_StatsUpdateTruck_now fills the truck text for only four of them, so for NGODCAMP2
		// and WARHORDE7 the truck label is visible but set to an empty string.
		M3CC_LABEL.SetTeLabelInst(TruckLabel,     cldStatus);
		M3CC_LABEL.SetTeLabelInst(UseTimeLabel,   cldStatus);
		M3CC_LABEL.SetButtonIcon(IntroSects,   cldStatus);
		
		if(cldStatus)
		{			
			tbPosTiLabel.text = mb.GetLangByTag("targetPostion");
			
			// The coordinates are written only when the block is shown; otherwise the labels keep
			// their previous values.
			tbXPosLabel.text = GCBetter.X_IntToString(M3CC_COMBAT.PosX);
			tbYPosLabel.text = GCBetter.X_IntToString(M3CC_COMBAT.PosY);
		}

		// True when the player level is below the threshold. For example, with a threshold of 40,
		// level 39 hides the captive checkbox, while level 40 in a PVP or DEMAND1 combat shows it.
		bool bCaptiveOK = (ChaID.sData.byLevel3 < StarPve);
		
		// snatch
		bool bSnatch = (M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1);

		// pvpCom
		bool bPvpCom = (bSnatch || M3CC_COMBAT.CheckIsPVP());

		// The deck-destroy checkbox appears only for DEMAND1, which is also the only type that
		// SetStartCombatDirect turns into deckType 1.
		M3CC_LABEL.SetButtonIcon(deckDestroy, bSnatch);
		M3CC_LABEL.SetButtonIcon(captiveHero, bPvpCom && !bCaptiveOK);


		//deck checkbox
		int deIstate = SettingsData.GetDeckDestroyOpen();
		deckDestroyBox.isChecked = (deIstate == (int)EM_IncState.EM_BTN_STATS_NOT_PRESSED);
		//captive checkBox
		int ciState = SettingsData.GetCaptiveHeroOpen();
		autoCaptiveBox.isChecked = (ciState == (int)EM_IncState.EM_BTN_STATS_NOT_PRESSED);
	}
	
	// CommandTips
	private void StatsSailingCmdDesc()
	{
		// The localized prefix gets a "{0}" slot that the formatted travel duration fills.
		// CopyToMoveSpeed and RefreshToBUFF are called before COMBAT_SeawayTo reads the travel
		// seconds.
		string oA = mb.GetLangByTag("fleetSailingTime") + "{0}";

		M3CC_TECH.CopyToMoveSpeed();
		M3CC_BUFF.RefreshToBUFF();
        int nSecSeaT = M3CC_COMBAT.COMBAT_SeawayTo();

        //旅程
        string oB = StringTime.getStringFromSecs(nSecSeaT);
		UseTimeLabel.text = string.Format(oA,oB);


        // 指挥官
        CmdLabel.text = M3CC_SHIP_AP.GetHeroLeaderShip();
	}

	public void M3UI_SetCheckHeroDesc(int nHeroID)
	{

		// The hero's command, overload and march values are refreshed, in that order, before the
		// labels are written. GetOverload_Val in the truck update depends on the overload refresh.
		M3CC_SHIP_AP.RefreshCmd_hero(nHeroID);


		// 计算超载容量
		M3CC_SHIP_AP.RefreshCmd_overload(nHeroID);

		// 计算行伍容量
		M3CC_SHIP_AP.RefreshCmd_march(nHeroID);
		StatsSailingCmdDesc();
	}


	/// <summary>
	/// The load text is shown only for four march types. For example, with totalTruck 1000 and an
	/// overload of 0.25, extTruck is 250, and the text becomes the base load followed by "+250"
	/// wrapped in a green NGUI color tag. When the floor gives 0 (say 3 * 0.2 = 0.6), the suffix is
	/// omitted.
	/// </summary>
	public void M3UI_StatsUpdateTruck_now()
	{
		// COMBAT攻打城
        bool cldStatus = ((M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARGODCAMP10) ||// 教团攻打主城
                            (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3) ||  // 攻打矿点
                            (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9) ||// 采集
                            (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1));	// 据点
        if (cldStatus)
        {
            float fLoadflt = M3CC_SHIP_AP.GetOverload_Val();
            string oA = mb.GetLangByTag("fleetload");
            int totalTruck = M3CC_SHIP_DEFIND.COMBAT_GetTruckNum();
            int extTruck = Mathf.FloorToInt(totalTruck * fLoadflt);
            string oB = Currency.getCurrencyFormat(totalTruck);
            if (extTruck == 0)
            {
                TruckLabel.text = string.Format(oA, oB);
            }
            else
            {
                string oC = Currency.getCurrencyFormat(extTruck);
                oA += "+[00DD00]{1}[-]";
                TruckLabel.text = string.Format(oA, oB, oC);
            }
        }
        else
        {
            TruckLabel.text = string.Empty;
        }
    }

    private void M3UI_onAckGetFormRst()
	{
		// If the frame cannot be obtained, nothing opens and touch protection is never switched
		// on.
		M3XForm frame = M3UI2DParent.GetOrCreateFrame<M3XForm>();
		if(frame == null)
		{
			return;
		}
		
		// Touch protection is switched on before the popup, and the first finished callback
		// switches it off again; the fader and scaler updates run after that.
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis,true);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader,true);		
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler,true);

		frame.ToBuild();
		
		// The formation frame is placed at a depth near DEPTH_TOP4 relative to M3UIDefended, so it
		// opens above this panel.
		float depth = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
		frame.Popup(depth);
	}
	
	private void M3UI_onSetformHandler(GameObject go)
	{
		// When CombatForm.FirstUpdateCFalse is false, the formation is requested from the server
		// and the frame opens only when the reply callback fires; otherwise it opens immediately.
		if(!CombatForm.FirstUpdateCFalse)   //调用服务端
		{
			CombatForm.SetOnGetFormatRst(M3UI_onAckGetFormRst);
			CombatForm.ReqGetFormat();
		}
		else
		{
			M3UI_onAckGetFormRst();
		}
	}

	private void M3UI_onSetDefendHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3DefendItem[] subItems = TeRoot.GetTab();
		int len = DefendList.IDs.Length;		
		// Each slot's real defense count is staged by position before the whole map is packed and
		// sent.
		for (int i=0;i<len;i++)
		{
			M3DefendItem oItem = subItems[i]; 
			M3DefendItem.StatsRealSetDefense(oItem.byPos);
		}
		SetDefenseFinite_now();
	}
	
	private void SetDefenseFinite_now()
	{
		// CheckDefend_local runs before the map is read, so the buffer is built from the checked
		// local data.
		M3CC_SHIP_DEFIND.CheckDefend_local();
		System.Collections.Generic.Dictionary<int,Defense> defendMap;
		defendMap = ShipData.s_ShipDefenseMap;
		System.Collections.Generic.List<Defense> shipVals;
		shipVals = new System.Collections.Generic.List<Defense>(defendMap.Values);
		
		int bLen = xd_gameware.getsize<SetDefense>();
		// The buffer holds six SetDefense records and is zero-filled, so slots without a map entry
		// are sent as ship 0 with a count of 0. Each record carries the ship ID and the staged
		// wReal3 count.
		byte[] bufVals = new byte[6*bLen];
		System.Array.Clear(bufVals,0,bufVals.Length);
		
		int numship = shipVals.Count;
		for (int i=0;i<numship;i++)
		{
			Defense tmpdefense;
			tmpdefense = shipVals[i];
			
			SetDefense setdefense = new SetDefense();
			setdefense.wShipID1 = (ushort)tmpdefense.wShipID1;
			setdefense.wNum2    = (ushort)tmpdefense.wReal3;
			
			byte[] setBytes = xd_pack.StructToByte<SetDefense>(setdefense);
			System.Array.Copy(setBytes,0,bufVals,i*bLen,bLen);			
		}
		
		byte byUnitNum = 1;
		// The reply callback is assigned before the request is sent, so the response is routed to
		// M3UI_onAckSetDefendShipRst.
		ShipData.onAckSetDefendShipRst = M3UI_onAckSetDefendShipRst;
		ShipData.ReqSetDefenese(byUnitNum,ref bufVals,bufVals.Length);
	}
	
	private void M3UI_onAckSetDefendShipRst()
	{
		// The auto-defense choice is saved into the character data only after the server confirms,
		// not when the box is clicked.
		int nAuto = autoDefenseBox.value ? 1 : 0;
		ChaID.sData.byAutoDefense112 = (byte)nAuto;
		System.Collections.Generic.Dictionary<int,Defense> defendMap;
		defendMap = ShipData.s_ShipDefenseMap;
		System.Collections.Generic.List<int> shipIDs;
		// The keys are copied to a list first, so the map is written back while looping over a
		// separate list rather than over its own key collection.
		shipIDs = new System.Collections.Generic.List<int>(defendMap.Keys);
		
		int numShip = shipIDs.Count;
		for (int i=0;i<numShip;i++)
		{		
			int key = shipIDs[i];
			Defense tmpdefense = defendMap[key];
			// The staged count becomes the committed count; a committed count of 0 also clears the
			// ship ID, leaving that slot empty.
			tmpdefense.wNum2    = tmpdefense.wReal3;
			if(tmpdefense.wNum2==0)
			{
				tmpdefense.wShipID1 = 0;							
			}
			ShipData.s_ShipDefenseMap[key] = tmpdefense;
		}
		
		// The defense and the defend hero are saved, then Build redraws the panel from the
		// committed data.
		M3CC_SHIP_DEFIND.SaveDefend();
		M3CC_SHIP_DEFIND.SaveDefendHero();		
		this.Build();
	} 
	
	private void M3UI_onFarmHandler()
	{
		M3CC_LABEL.PlayButtonSound();
		// Checking the box sets byFarm to 1 with a prompt, but does nothing if byFarm is already
		// 1. Unchecking always prompts and sets byFarm to 0.
		bool state = goalCheckBox.isChecked;
		if(state)
		{
			if(M3CC_COMBAT.byFarm==1)
			{
				return;
			}
			
			string oA = mb.GetLangByTag("promptFleetStateBack");
			M3UIAck.GO_ack(oA,null);
			M3CC_COMBAT.byFarm = 1;
		}
		else
		{
			string oA = mb.GetLangByTag("promptFleetStateAttack");
			M3UIAck.GO_ack(oA,null);
			M3CC_COMBAT.byFarm = 0;
		}
	}
	
	public void M3UI_onAttackHandler(GameObject go)
	{	
		M3CC_LABEL.PlayButtonSound();
		
		// Energy gate: for these eight types, an energy value below 1 shows "energy is 0" and
		// stops the attack.
		if ((M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARGODCAMP10) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9) )
		{	
			if( ChaID.sData.byEnergyRT63 < 1)
			{
				string oS = mb.GetLangByTag("energy is 0");
				M3UIAck.GO_ack(oS, null);
				return;
			}			
		}

		// Queue gate for the march types (GAMELVL2 is not among them). It rejects only when the
		// queue count exceeds vip_MarchTE. For example, with a limit of 2 and 2 queued marches
		// this check passes, and SetStartCombat_now then offers the gem path.
		if ((M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARGODCAMP10) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9) ||
			(M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2) )
		{	// maxEvent
			int num_queue = CombatData.GetMarchTE_num();
			if( M3CC_vip.vip_MarchTE < num_queue)
			{
				string oS = mb.GetLangByTag("fight deque is full");
				M3UIAck.GO_ack(oS,null);
				return;
			}
			// 玩家联盟
			int num_assist = AssistData.GetAssistTeA_num();
			// The assist limit is read through GetCmndef with key 71 (5 is passed as its second
			// argument). The attack is rejected once the assist count reaches the limit; for
			// example, with a limit of 5, 5 existing assists block it.
			int vip_dwAssisRequestMax = (int)xd_gameware.GetCmndef(71, (float)5);
			if(vip_dwAssisRequestMax <= num_assist)
			{
				string oS = mb.GetLangByTag("assist_self_limit");
				M3UIAck.GO_ack(oS,null);
				return;
			}
		}

		// These three types save the checkpoint and start directly, without SetStartCombat_now's
		// queue check. All other types save the default formation and go through the queue and gem
		// logic.
		if ((M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_FORMULACLEAN_8) ||
		    (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_ENDLESSGROUPS_6) )
		{
			M3CC_CHECKPOINT.CHECKPOINT_Save();
			SetStartCombatDirect();
		}
		else
		{
			FormXDefault.Save();
			SetStartCombat_now();
		}
	}
	
	private void SetStartCombatDirect()
	{
		int bLen = xd_gameware.getsize<STShip>();
		byte[] bufVals = new byte[bLen*6];
		System.Array.Clear(bufVals,0,bufVals.Length);
		
		int autoCaptive = 0;
		int deckType = 0;
		// deckType is 1 only for DEMAND1 with the deck-destroy box checked.
		if (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1 && deckDestroyBox.value)
		{
			deckType = 1;
		}
		
		int nStarPve = (int)xd_gameware.GetCmndef((int)CMDDEF.CMDDEF_NAILVLPVE, (float)40);
		// autoCaptive stays 0 below the level threshold. At or above it, it becomes 1 only when
		// CheckIsPVP is true and the captive box is checked.
		if (ChaID.sData.byLevel3 < nStarPve)
		{	//can not captive
			autoCaptive = 0;
		}
		else if( M3CC_COMBAT.CheckIsPVP() && autoCaptiveBox.value)
		{
			autoCaptive = 1;
		}
		
		int selHeroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
		int alHDNum = 0;
		// Exactly six STShip records are packed from s_STShipList while their wNum2 counts are
		// summed. A total below 1 shows "needFleet" and sends nothing.
		for (int i=0;i<6;i++)
		{
			STShip nSTShip = M3CC_SHIP_DEFIND.s_STShipList[i];
			alHDNum += nSTShip.wNum2;
			
			byte[] setBytes = xd_pack.StructToByte<STShip>(nSTShip);
			System.Array.Copy(setBytes,0,bufVals,i*bLen,bLen);
		}
		if(alHDNum < 1)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("needFleet"),null);	
			return;
		}
		// The reply callback is set before the request, so M3UI_onAckStartCombatRst receives the
		// result.
		CombatData.onAckStartCombatRst = M3UI_onAckStartCombatRst;
		CombatData.ReqStartCombat(autoCaptive,
		                          deckType,
		                          selHeroID,
		                          bufVals,
		                          bufVals.Length);		
	}
	
	private void SetStartCombat_now()
	{
		int num_queue = CombatData.GetMarchTE_num();
		// Example: with a limit of 2, 1 queued march starts directly. With 2 queued, the gem
		// confirmation is offered when qwCombatID123 is 0; otherwise "fight deque is full" is
		// shown.
		if( num_queue < M3CC_vip.vip_MarchTE )
		{	// maxEvent
			SetStartCombatDirect();
		}
		else if( ChaID.sData.qwCombatID123 == 0)// CombatID
		{
			M3UI_CostGem_StartCombat();
		}
		else
		{	//fight deque is full
			string oS = mb.GetLangByTag("fight deque is full");
			M3UIAck.GO_ack(oS,null);
		}
	}
	
	private void M3UI_CostGem_StartCombat()
	{
		M3UIConfirm frame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if(frame == null)
		{
			return;
		}
		
		// march_event_costgem_tip
		int costGem = (int)xd_gameware.GetCmndef((int)CMDDEF.CMDDEF_NUMOUTOFMARCH, (float)100);
		string oA = mb.GetLangByTag("march_event_costgem_tip1");
		string oS = string.Format(oA,costGem);
		
		M3GameTe.TouchProtect(true);	
		//pop
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis,true);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader,true);		
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler,true);
		
		frame.M3UC_SetChoice(1);
		frame.Build(oS,M3UI_CostGem_StartCombatCallback);
		float depth = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP3);
		frame.Popup(depth);
	}
	
	/// <summary>
	/// Builds the same flags and ship buffer as SetStartCombatDirect but sends
	/// ReqStartCombatCostGem, so any change to the packing or flags must be made in both methods.
	/// </summary>
	private void M3UI_CostGem_StartCombatCallback() // 花元宝至服务端
	{
		int bLen = xd_gameware.getsize<STShip>();
		byte[] bufVals = new byte[bLen*6];
		System.Array.Clear(bufVals,0,bufVals.Length);
		
		int autoCaptive = 0;
		int deckType = 0;
		if (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1 && deckDestroyBox.value)
		{
			deckType = 1;
		}
		
		int nStarPve = (int)xd_gameware.GetCmndef((int)CMDDEF.CMDDEF_NAILVLPVE, (float)40);
		if (ChaID.sData.byLevel3 < nStarPve)
		{	//can not captive
			autoCaptive = 0;
		}
		else if( M3CC_COMBAT.CheckIsPVP() && autoCaptiveBox.value)
		{
			autoCaptive = 1;
		}
		
		int selHeroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
		int alHDNum = 0;
		for (int i=0;i<6;i++)
		{
			STShip nSTShip = M3CC_SHIP_DEFIND.s_STShipList[i];
			alHDNum += nSTShip.wNum2;
			
			byte[] setBytes = xd_pack.StructToByte<STShip>(nSTShip);
			System.Array.Copy(setBytes,0,bufVals,i*bLen,bLen);
		}
		if(alHDNum < 1)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("needFleet"),null);	
			return;
		}
		CombatData.onAckStartCombatRst = M3UI_onAckStartCombatRst;
		CombatData.ReqStartCombatCostGem(autoCaptive,
		                          deckType,
		                          selHeroID,
		                          bufVals,
		                          bufVals.Length);		
	}

	// 服务端返回至此处
	private void M3UI_onAckStartCombatRst(ulong qwTEID, ulong qwCombatID,int ms)
	{
		// The M3UIDefended frame is dismissed before any per-type handling.
		M3UI2DParent.DismissFrame<M3UIDefended> ();
		
		if (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3 ||
		    M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARGODCAMP10 ||
		    M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1 ||
		    M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7 ||
            M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9 ||
            M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2 ||
            M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT )
		{
			// Only DEMAND1, NGODCAMP2 and MEMBER_ASLIMIT cancel an active protection: when
			// nProtectTe75 is above 0, the protection timer and value are zeroed and the world
			// view is forced to refresh its protected state.
			bool bProtect = (M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1 || 
			                 M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2 || 
			                 M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT);
			if(bProtect && ChaID.sData.nProtectTe75>0)
			{	// 保护取消
				M3CC_BUFF.BUFF_ProtectTeEndTimeSecs = 0;
				ChaID.sData.nProtectTe75 = 0;
				M3UIWorld.ForceBeProtected();
			}
			
			int byHeroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
			HeroSData.SetHeroStatus(byHeroID,M3CC_COMBAT.CombatType);
			{
				string oA = mb.GetLangByTag("promptFleetSetSail");
				string oS = string.Format(oA,M3CC_COMBAT.PosX,M3CC_COMBAT.PosY);
				M3UIAck.GO_ack(oS,null);
			}

			// The march is recorded in a different store per type. WARHORDE7 and WARBUILDYIELD9
			// both go to FortressData, and any other type in this branch goes to CombatData.
			if(M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT)
			{// 联盟驻扎
				AssistData.SetTEAssistA(qwTEID,qwCombatID,M3CC_COMBAT.szName,1,ms);
			}
			else if (M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2)
			{
				KingsData.SetTEKingWar(qwTEID,qwCombatID,M3CC_COMBAT.szName,1,ms);
			}
			else if (M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7)
			{	// 攻城掠地
				FortressData.SetTEHordeBuild(qwTEID,qwCombatID,M3CC_COMBAT.szName,1,ms);
			}
			else if(M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9)
			{	// 进驻据点
				FortressData.SetTEHordeBuild(qwTEID,qwCombatID,M3CC_COMBAT.szName,1,ms);
			}
			else
			{
				CombatData.SetTECombatA(qwTEID,qwCombatID,M3CC_COMBAT.szName,1,ms);
			}
			
			UpgradeData.SetOnChaLoadRst(M3UI_onAckShipDataRst,true);
			// This type list matches the outer condition, so within this branch the war-marker
			// callback is always added after the ship-data callback. Both are registered before
			// ReqShipList is sent.
			if(M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILDYIELD9 || 
			   M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARBUILD3 ||
               M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARGODCAMP10 ||
               M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_WARHORDE7 ||
               M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_DEMAND1 ||
               M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_NGODCAMP2 ||
               M3CC_COMBAT.CombatType == (int)CombatData.EM_COMBAT_TYPE.EM_MEMBER_ASLIMIT )
			{	// 行军驻扎至地图
				UpgradeData.AddOnChaLoadRst(M3UI_onAckCombatWarTeRst,true);
			}
			ShipData.ReqShipList();
			M3GameTe.ToStatsMicro_Tips();
			
			M3UIScout frame = M3UI2DParent.Find<M3UIScout>();
			// The shared combat target is cleared unless a scout frame exists and is not in the
			// background.
			if(frame==null || frame.DepthInBackground)
			{
				M3CC_COMBAT.Clear();
			}
		}
		
		// Combat ships and the combat hero are zeroed after every reply, march and PVE types
		// alike.
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
		if(M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2)
		{	// 侦察 
			StoryData.SetOnCombatDataRst(M3UI_GAMELVL_onAckCombatDataRst,true);
			M3UIWaiting.AddWaitingCmd((int)CHAGUIDE_ENUM.CHAGUIDE_STARTCOMBAT2);
		}
		else if(M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_FORMULACLEAN_8)
		{
			M3BossChannel.StatsBossKilledSetcd120();

			StoryData.SetOnCombatDataRst(M3UI_WORLDBOSS_onAckCombatDataRst,true);
			M3UIWaiting.AddWaitingCmd((int)CHAGUIDE_ENUM.CHAGUIDE_STARTCOMBAT2);
		}
		else if(M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_ENDLESSGROUPS_6)
		{
			int lv1St = HordeChallengeSCard.byChallenge1;
			// The challenge level rises by one and is capped at 5: 4 becomes 5, and 5 stays 5.
			HordeChallengeSCard.byChallenge1 = (byte)Mathf.Min(5,lv1St+1);
			
			StoryData.SetOnCombatDataRst(M3UI_CHEST_onAckCombatDataRst,true);
			M3UIWaiting.AddWaitingCmd((int)CHAGUIDE_ENUM.CHAGUIDE_STARTCOMBAT2);
		}
		
		// Only GAMELVL2 signals the guide that its waiting step has finished.
		if(M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2)
		{
			M3UIGuide.AckOnGuideWaitingRstEvent();
		}
	}
	
	private static void M3UI_GAMELVL_onAckCombatDataRst()
	{
		// Fills the combat card for the stage fight: the attacker is the player, and the defender
		// is a localized "noDefend" name with a fixed level of 14 and no assist.
		CombatSCard.OpFromGUI = 1;
		
		CombatSCard.A_sideName = ChaID.szCharName;
		CombatSCard.A_sideLvl = ChaID.sData.byLevel3;
		CombatSCard.D_sideName = mb.GetLangByTag("noDefend");
		CombatSCard.D_sideLvl = 14;
		CombatSCard.D_sideAssist = string.Empty;
		
		M3UICombat.M3UI_DOCombatUI_canpopo();
	}

	private static void M3UI_CHEST_onAckCombatDataRst()
	{
		// Same card fill as the stage fight, but with OpFromGUI 5 and the defender's name and
		// level taken from the current combat target.
		CombatSCard.OpFromGUI = 5;
		
		CombatSCard.A_sideName = ChaID.szCharName;
		CombatSCard.A_sideLvl = ChaID.sData.byLevel3;
		CombatSCard.D_sideName = M3CC_COMBAT.szName;
		CombatSCard.D_sideLvl = M3CC_COMBAT.byLevel;
		CombatSCard.D_sideAssist = string.Empty;
		
		M3UICombat.M3UI_DOCombatUI_canpopo();
	}

	private static void M3UI_WORLDBOSS_onAckCombatDataRst()
	{
		// The boss is marked as fought once before the card is filled with OpFromGUI 10.
		M3BossChannel.StatsBossKilledGotOnce();

		CombatSCard.OpFromGUI = 10;
		
		CombatSCard.A_sideName = ChaID.szCharName;
		CombatSCard.A_sideLvl = ChaID.sData.byLevel3;
		CombatSCard.D_sideName = M3CC_COMBAT.szName;
		CombatSCard.D_sideLvl = M3CC_COMBAT.byLevel;
		CombatSCard.D_sideAssist = string.Empty;
		
		M3UICombat.M3UI_DOCombatUI_canpopo();
	}
	
	private static void M3UI_onAckShipDataRst()
	{
		// Runs when the ship data reloads after a march starts, refreshing the city's ship count
		// and the world march display.
		M3Cityland.StatsShipCount_now();
		M3UIWorld.StatsMarchUnpack_now();
	}

    private static void M3UI_onAckCombatWarTeRst()
    {
        M3UIDefended frame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
        if (frame == null)
        {
            return;
        }

        // Reopens the defended panel by sliding it in at DEPTH_TOP3. Touch protection is released
        // by the first slide callback, and the panel is built in select state 1 for the war troop
        // view.
        M3GameTe.TouchProtect(true);
        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker, true);

        frame.ToSlide(M3UI2DParent.DEPTH_TOP3);
        frame.SetSelectState(1);
        frame.ToBuild_warte();
    }
    public void M3UI_onMaxForcesHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		// All combat slots are zeroed before auto-fill, whatever the state; the item views and
		// truck text are then rebuilt by SetReformForces.
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_AP.RefreshCmd();
		int tag = sSelectState;
		switch(tag)
		{
		case (int)EM_IncState.EM_TE_STATS_COMBAT:
			CAST_onCombatMaxForces();
			break;
		case (int)EM_IncState.EM_TE_STATS_DEFEND:
			CAST_onDefendMaxForces();
			break;
		default:
			break;
		}

		SetReformForces();
	}
	
	// 刷新武将
	public void SetReformHero()
	{
		// Same state-to-hero mapping as Build; it redraws only the hero view.
		int[] byHeroIDState = new int[5]{0,M3CC_SHIP_DEFIND.s_DefendHeroID,M3CC_SHIP_DEFIND.s_CombatHeroID,0,0};
		heroDefend.HeroID = byHeroIDState[sSelectState];
		heroDefend.ToBuild();
	}
	
	public static int GetHeroID()
	{
		// Static because it reads only static data, so it can be called without a panel instance.
		int[] byHeroIDState = new int[5]{0,M3CC_SHIP_DEFIND.s_DefendHeroID,M3CC_SHIP_DEFIND.s_CombatHeroID,0,0};
		return byHeroIDState[sSelectState];
	}

	
	// --刷新战舰
	public void SetReformForces()
	{
		// Redraws the ship items and the truck text only, leaving the hero and other labels as
		// they are.
		M3DefendItem[] subItems = TeRoot.GetTab();
		int len = DefendList.IDs.Length;		
		for (int i=0;i<len;i++)
		{
			M3DefendItem oItem = subItems[i]; 
			oItem.ToBuild();
		}

		M3UI_StatsUpdateTruck_now();
	}
	
	private void CAST_onCombatMaxForces()
	{	// 自动布阵.Combat
		// Fills at most six slots, numbered from 1. Each pass takes the current GetMaxAP result
		// and marks those ships as used before the next call. The loop stops at the first result
		// with nAP below 1, so later slots keep the zeros set by the handler.
		for(int i=0;i<6;i++)
		{
			MaxAPSCard stSEST = M3CC_SHIP_AP.GetMaxAP();
			if(stSEST.nAP < 1)
			{
				break;
			}
			M3CC_SHIP_DEFIND.COMBAT_SetSTShip(i+1,stSEST.nShipID,stSEST.num);
			M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(stSEST.nShipID,stSEST.num,true);
		}
		M3CC_SHIP_DEFIND.COMBAT_CopyToShare();		
	}
	
	private void CAST_onDefendMaxForces()
	{
		// Unlike the combat fill, this loop never stops early: a result with nAP below 1 writes
		// ship 0 with a count of 0, so all six defend slots are overwritten.
		for(int i=0;i<6;i++)
		{
			MaxAPSCard stSEST = M3CC_SHIP_AP.GetMaxAP();
			if(stSEST.nAP < 1)
			{
				stSEST.nShipID = 0;
				stSEST.num = 0;
			}
			ShipData.SetDefendShip(i+1,stSEST.nShipID,stSEST.num,stSEST.num);
			M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(stSEST.nShipID,stSEST.num,true);
		}
		M3CC_SHIP_DEFIND.DEFEND_CopyToShare();			
	}
	
	private void M3UI_onScoutHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		// Only GAMELVL2 opens the scout dialog, which is built from the target's qwObjID cast to
		// int; other types ignore the click.
		if( M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2)
		{
			M3UIScoutlvl frame = M3UI2DParent.CreateDialogFrame<M3UIScoutlvl>();
			if(frame == null)
			{
				return;
			}
			M3GameTe.TouchProtect(true);
			frame.AddOnFinished(M3GameTe.TouchProtect_dis,true);
			frame.AddOnFinished(frame.M3UI_DOUpdateScaleTo,true);
			frame.AddOnFinished(frame.M3UI_DOUpdateFadeTo,true);
			frame.Build_gamelvl((int)M3CC_COMBAT.qwObjID);
			float depth = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
			frame.Popup(depth);
		}
	}
	
	private void M3UI_onKillInfoHandler(GameObject go)
	{
		// Only GAMELVL2 opens the kill-info frame. Its finished callbacks release touch
		// protection, then run the scaler, fader and M3UI_DOCloseDefended in that order.
		M3CC_LABEL.PlayTankSound();
		if( M3CC_COMBAT.CombatType==(int)CombatData.EM_COMBAT_TYPE.EM_COMBAT_GAMELVL2)
		{
			M3UIKill frame = M3UI2DParent.GetOrCreateFrame<M3UIKill>();
			if(frame == null)
			{
				return;
			}
			M3GameTe.TouchProtect(true);
			frame.Set1stOnFinished(M3GameTe.TouchProtect_dis,true);
			frame.AddOnFinished(frame.M3UI_DOUpdateScaler,true);
			frame.AddOnFinished(frame.M3UI_DOUpdateFader,true);
			frame.AddOnFinished(frame.M3UI_DOCloseDefended,true);
			frame.ToBuild_gamelvl(M3CC_COMBAT.qwObjID);
			float depth = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
			frame.Popup(depth);
		}
	}
	
	public void SetToEnergyBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(EnergyLabel,M3CC_LABEL.FONT_MEMO_004);
		string oA = mb.GetLangByTag("current_energy");
		int num1 = ChaID.sData.byEnergyRT63;
		int num2 = ChaID.sData.byEnergy5;
		// At or above the cap, the text is just "label cur/max". Below the cap, the time left
		// until EnergyEndTimeSecs is appended, clamped at 0. For example, 3 of 5 with 125 seconds
		// left adds that duration in brackets. At 0 energy the whole text is wrapped in a red NGUI
		// color tag.
		if(num1 >= num2)
		{
			EnergyLabel.text = string.Format("{0}{1}/{2}",oA,num1,num2);
		}
		else
		{
			string oB = "{0}{1}/{2}({3})";
			if(num1==0)
			{
				oB = "[FF0000]{0}{1}/{2}({3})[-]";
			}
			int curSecs = xd_gameware.GetCurTime();
			int deltaSecs = Mathf.Max(0,M3GameTe.EnergyEndTimeSecs - curSecs);
			string oC = StringTime.getStringFromSecs(deltaSecs);
			EnergyLabel.text = string.Format(oB,oA,num1,num2,oC);
		}
	}
	
	public Vector3 GUIDE_ScaleDefendHero_1st()
	{
		// Returns the local scale of the "Bgs" child of the hero's box object, or Vector3.zero
		// when the hero view or that child is missing.
		if(heroDefend==null)
		{
			return Vector3.zero;
		}
		
		GameObject go = heroDefend.boxCol;
		GameObject boxA = M3CC_LABEL.FindCall_objX(go,"Bgs");
		if(boxA == null)
		{
			return Vector3.zero;
		}
		return boxA.transform.localScale;
	}
}
