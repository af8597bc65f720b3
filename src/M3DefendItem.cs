/*
 * Shows one ship position, keyed by byPos, with its ship icon, name, count and an X icon taken
 * from M3CC_SHIP_DEFIND.s_ShipShareMap. Init must run first because it finds the labels that
 * ToBuild and SetOnSticker write to. A click on an empty slot opens the M3UIWarship picker for
 * byPos. A click on a filled slot clears it in the way the static sSelectState selects, for
 * defense, combat or arena. sSaurusVal is static, so every slot shares it.
 */
using UnityEngine;
using System.Collections.Generic;

//-- M3DefendItem
public class M3DefendItem : MonoBehaviour
{
	[HideInInspector] public int byPos;
	public GameObject StickLeft;
	
	UILabel shipCountLabel;
	UILabel namedLabel;
	UISprite shipIcon;
	public GameObject boxCol;
	
	public UISprite XIcon;
	public GameObject imgBorder;
	
	bool hasShipSettings = false;
	int   mShipID;
	int   mShipCount;
	int   mShipRealCount;
	
	DragDropCf ddcf;
	public static int sSelectState;    // when defense, == 1; when combat, == 2, 3 for arena
	
	/// <summary>
	/// Also routes boxCol clicks to MDF_onShipDefendHandler. Nothing else in this file sets that
	/// handler.
	/// </summary>
	public void Init()
	{
		ddcf = GetComponent<DragDropCf>();

		UIEventListener.Get(boxCol).onClick = MDF_onShipDefendHandler;
		shipCountLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "shipCount");
		M3CC_LABEL.SetTeLabelScale(shipCountLabel, M3CC_LABEL.FONT_MEMO_005);
		shipIcon = M3CC_LABEL.FindCall_imgX(StickLeft, "shipIcon");
		namedLabel = M3CC_LABEL.FindCall_labelX(StickLeft, "Label");
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_FLEET_LOC);

	}

	/// <summary>
	/// Each call to ToBuild or M3UI_DOSetXIcon_ByArena overwrites this with the ship ID of the slot
	/// it last looked up.
	/// </summary>
	static int sSaurusVal = 0;

	static bool EndsWithSaurus(int s)
	{
		return s == sSaurusVal;
	}

	public static void StatsRealSetDefense(int byWarshipPos)
	{
		Dictionary<int, SetDefense> ds = M3CC_SHIP_DEFIND.s_ShipShareMap;

		// A position with no share-map entry is written to ShipData as all zeros.
		if (ds.ContainsKey(byWarshipPos) ){
			SetDefense set = ds[byWarshipPos];
			
			ShipData.SetDefendShip(byWarshipPos, set.wShipID1, set.wNum2, set.wNum2);
		}
		else{
			ShipData.SetDefendShip(byWarshipPos, 0, 0, 0);
		}
	}

	public void ToBuild()
	{
		// Everything is hidden first. A slot with no entry, or whose ship ID is missing from
		// ship_app_map, stays blank and keeps hasShipSettings false.
		ForceNoMatch();
		
		Dictionary<int, SetDefense> ds = M3CC_SHIP_DEFIND.s_ShipShareMap;

		if (ds.ContainsKey(byPos) ){
			SetDefense set = ds[byPos];
				
			mShipID = set.wShipID1;
			mShipCount= set.wNum2;
			
			sSaurusVal = set.wShipID1;
			
			if (mb.ship_app_map.ContainsKey(sSaurusVal)){
				mb_ship_app ship = mb.ship_app_map[sSaurusVal];
				namedLabel.text = mb.GetLangByTag(ship.szName);
				M3CC_LABEL.SetTeLabelInst(namedLabel, true);
				shipIcon.spriteName = ship.szIconAddr;
				M3CC_LABEL.SetTeIconInst(shipIcon, true);
				shipCountLabel.text = GCBetter.X_IntToString(set.wNum2);
				M3CC_LABEL.SetTeLabelInst(shipCountLabel, true);
				// isCard is a constant false, so a found ship always shows XIcon and marks the
				// slot as set. The next click then clears the slot instead of opening the picker.
				bool isCard = false;
				
				M3CC_LABEL.SetTeIconInst(XIcon, (isCard == false));
				hasShipSettings = (isCard == false);
			}
		}
		
	}
	
	/// <summary>
	/// Shows XIcon only when state is 1 and this position holds a ship found in ship_app_map. Every
	/// other case hides it.
	/// </summary>
	public void M3UI_DOSetXIcon_ByArena(int state)
	{
		Dictionary<int, SetDefense> ds = M3CC_SHIP_DEFIND.s_ShipShareMap;
		
		if (ds.ContainsKey(byPos)){
			sSaurusVal = ds[byPos].wShipID1;
			
			if (mb.ship_app_map.ContainsKey(sSaurusVal)){
				
				M3CC_LABEL.SetTeIconInst(XIcon, (state == 1));
				return;
			}
		}
		
		M3CC_LABEL.SetTeIconInst(XIcon, false);
	}
	
	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeIconInst(shipIcon, false);
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetTeLabelInst(shipCountLabel, false);
		M3CC_LABEL.SetTeIconInst(XIcon, false);
		
		hasShipSettings = false;
	}

	#region .Combat Modes
	public void MDF_onArenaSetHandler(GameObject o)
	{
		M3CC_LABEL.PlayButtonSound();

		int keep5Msg = sSelectState;

		// Only state 3 opens the picker. Every other state just plays the click sound.
		switch (keep5Msg) {
		case 3:
		//arena - allow direct select

			M3UIWarship dia0 = M3UI2DParent.CreateDialogFrame<M3UIWarship>();
			if (dia0 == null) {
				break;
			}

			dia0.Popup(M3UI2DParent.DEPTH_TOP4);
			dia0.Build(byPos);
			break;
		default:
			break;
		}
	}
	public void MDF_onShipDefendHandler(GameObject o)
	{
		M3CC_LABEL.PlayButtonSound();
		
		if (hasShipSettings == false) {
			M3UIWarship dia0 = M3UI2DParent.CreateDialogFrame<M3UIWarship>();
			if (dia0 == null){
				return;
			}

			dia0.Build(byPos);
			// The picker's depth is taken near that of M3UIDefended, so it opens above that
			// dialog.
			float newTop = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
			dia0.Popup(newTop);


		} else {
			int keep5Msg = sSelectState;
			switch (keep5Msg) {
				case 2:
					ToDropSetCombat();
					break;
				case 1:
					ToDropSetDefend();
					break;
				case 3:
					ToDropSetArena();
					break;
				default:
					break;
			}
		}
	}

	void ToDropSetDefend()
	{
		// Does nothing unless s_ShipDefenseMap has byPos.
		Dictionary<int, Defense> ds = ShipData.s_ShipDefenseMap;
		if (ds.ContainsKey(byPos)) {
			Defense def = ds[byPos];

			// This must come before the fields are zeroed, because it reads the old ship ID and
			// wReal3.
			M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(def.wShipID1, def.wReal3, false);

			def.wNum2 = 0;
			def.wReal3 = 0;
			def.wShipID1 = 0;
			ds[byPos] = def;
			
			Dictionary<int, SetDefense> shareMap = M3CC_SHIP_DEFIND.s_ShipShareMap;
			if (shareMap.ContainsKey(byPos)){
				SetDefense set = shareMap[byPos];
					
				set.wNum2 = 0;
				set.wShipID1 = 0;
				
				M3CC_SHIP_DEFIND.s_ShipShareMap[byPos] = set;
			}
			
			mShipID = 0;
			mShipCount= 0;
			
			
			ForceNoMatch();
		}
	}

	void ToDropSetCombat()
	{
		M3CC_SHIP_DEFIND.COMBAT_SetSTShip(byPos, 0, 0);
		M3CC_SHIP_DEFIND.COMBAT_CopyToShare();
		
		// Runs after COMBAT_CopyToShare, so the refresh reads the cleared share state.
		M3UIDefended.StatsCombatTruck_now();
		
		mShipID = 0;
		mShipCount= 0;
				
		ForceNoMatch();

		}

	void ToDropSetArena()
	{
		M3CC_ARENA.ARENA_SetMirror(byPos, 0, 0);
		
		// Uses mShipID and mShipCount as cached by the last ToBuild, so they are zeroed only after
		// this call.
		M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(mShipID, mShipCount, false);
		
		mShipID = 0;
		mShipCount= 0;
				
		ForceNoMatch();
	}
	#endregion
	
	
	public void SetOnSticker(float s1)
	{
		Transform tf = imgBorder.transform;
		Vector3 vs = tf.localScale;
		// Takes the width from a base of 160 and keeps it even by clearing the low bit. For
		// example, s1 = 1.005 gives ceil(160.8) = 161, which becomes 160.
		int newWidth = Mathf.CeilToInt(160f * s1);
		
		vs.x = newWidth & 0xFFFFFFFE;
		tf.localScale = vs;
		TabSticker[] all = GetComponentsInChildren<TabSticker>();

		for (int m = all.Length, n = 0; n < m; n++){
			TabSticker ts = all[n];
			ts.DoSticker();
		}
		namedLabel.lineWidth = Mathf.FloorToInt(87f * s1);
		
		namedLabel.MarkAsChangedLite();
		
		// ddcf is whatever GetComponent found in Init, so it may be absent.
		if (ddcf != null){
			ddcf.StickCf(this);
		}
	}
}
