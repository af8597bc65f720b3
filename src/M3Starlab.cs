/*
 * Builds and drives a Starlab upgrade screen with five tabs of upgradeable stones, plus a shop row
 * for buying honor items. M3UIStarlab creates one M3TabStone page per lab type; each page owns a
 * StarlabStone list of seven M3StoneTech rows, and M3CC_STONE supplies the stone IDs shown on each
 * page. A row reads its level from the shared StarlabData.s_StoneMap and looks up price, bonuses
 * and lock state in the mb tables. Its upgrade button sends a request through StarlabData, whose
 * acknowledgement calls back into the row. The row then bumps the stored level, deducts cost and
 * rebuilds the visible page through M3UIStarlab.UpdateStarlab_now.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One upgrade row: shows a stone's level, AP/HP bonus, ship icon and next-level price, and sends
/// the upgrade request. Init must run before BindAtlas or ToBuild, because it resolves every child
/// widget those methods use.
/// </summary>
public class M3StoneTech : MonoBehaviour
{
	public GameObject Starline;
	public GameObject StickLeft;
	private UILabel StoneLevel;
	private M3TraitAni teProAP;
	private M3TraitAni teProHP;
	private UISprite shipImage;
	private GameObject UpButton;
	private UILabel StonePrice;
	private GameObject StoneKnock; 
	private GameObject GrayMask;
	private UISprite sStarLine;
	private UISprite sStarCircle;
	/// <summary>
	/// Stone ID this row displays; M3TabStone.Build sets it before calling ToBuild.
	/// </summary>
	[HideInInspector] public int AutoStoneTechID;
	/// <summary>
	/// Lab type of the page holding this row, used to pick which page to rebuild after an upgrade.
	/// </summary>
	[HideInInspector] public int AutoWhichStarlab;
	/// <summary>
	/// Sprite names for the link graphic to the previous stone: entries 0 and 2 are used when the
	/// row is locked, 1 and 3 when it is unlocked.
	/// </summary>
	private static string[] r_vertical_sp = new string[]{
		"r_vertical_disabled",
		"r_vertical_highlit", 
		"r_corner_disabled", 
		"r_corner_highlit", 
	}; 
	
	/// <summary>
	/// Resolves child objects by path under this object, StickLeft and Starline. It hides the lock
	/// icon and link graphic by default, scales the labels and wires the upgrade click.
	/// </summary>
	public void Init()
	{
		GrayMask = M3CC_LABEL.FindCall_objX(gameObject, "MaskDis");
		UpButton = M3CC_LABEL.FindCall_objX(StickLeft, "UpButton");
		StoneKnock = M3CC_LABEL.FindCall_objX(StickLeft, "StoneNas/IconKnock");
		M3CC_LABEL.SetButtonIcon(StoneKnock, false); 
		StoneLevel = M3CC_LABEL.FindCall_labelX(StickLeft, "StoneNas/Label");
		M3CC_LABEL.SetTeLabelScale(StoneLevel, M3CC_LABEL.FONT_HEAD_003); 
		StonePrice = M3CC_LABEL.FindCall_labelX(UpButton, "StoneNum");
		M3CC_LABEL.SetTeLabelScale(StonePrice, M3CC_LABEL.FONT_MEMO_004); 
		
		teProAP = FindCall_trait(StickLeft, "teProAP"); 
		teProHP = FindCall_trait(StickLeft, "teProHP"); 
		
		shipImage = M3CC_LABEL.FindCall_imgX(StickLeft, "shipImage"); 
		
		sStarLine = M3CC_LABEL.FindCall_imgX(Starline, "line"); 
		sStarCircle = M3CC_LABEL.FindCall_imgX(Starline, "cp"); 
		M3CC_LABEL.SetButtonIcon(Starline, false); 
		UIEventListener.Get(UpButton).onClick = this.M3UI_onUpButtonHandler; 
	}
	
	/// <summary>
	/// Hands the shared icon atlas to both trait widgets before initialising them, so the atlas is
	/// bound when their Init runs.
	/// </summary>
	public void BindAtlas(IconAtlasList atlas)
	{
		teProAP.BindAtlas(atlas); 
		teProAP.Init(); 
		
		teProHP.BindAtlas(atlas); 
		teProHP.Init(); 
	}
	
	private static M3TraitAni FindCall_trait(GameObject parent, string n)
	{
		GameObject obj = M3CC_LABEL.FindCall_objX(parent, n); 
		return obj.GetComponent< M3TraitAni >(); 
	} 
	
	private static tk2dSprite FindCall_shipX(GameObject parent, string n)
	{
		GameObject obj = M3CC_LABEL.FindCall_objX(parent, n); 
		return obj.GetComponent<tk2dSprite>(); 
	}
	
	/// <summary>
	/// Rebuilds the row from the stored level of AutoStoneTechID and does nothing when that ID is
	/// not in s_StoneMap. The bonuses come from the entry for the current level, while the price
	/// comes from the entry for the next level. When there is no next-level entry the row shows the
	/// max-level text and the button stays disabled.
	/// </summary>
	public void ToBuild()
	{
		Dictionary< int, Stone > stoneMap = StarlabData.s_StoneMap;
		if (stoneMap.ContainsKey(AutoStoneTechID))
		{
			Stone stone = stoneMap[AutoStoneTechID];
			
			float apPct = 0f; 
			float hpPct = 0f; 
			// Key for the current level's table entry; when it is missing, both bonuses stay at 0.
			int apPctKey = mb.PosAndIDToU16(stone.nStoneID1, stone.byStoneLvl2); 
			if (mb.stone_map.ContainsKey(apPctKey))
			{
				mb_stone stone_map = mb.stone_map[apPctKey]; 
				apPct = stone_map.UpAP; 
				hpPct = stone_map.UpHP; 
			}
			teProAP.ToBuild_AP_star(apPct);
			teProHP.ToBuild_HP_star(hpPct);
			
			string langTagFormat = mb.GetLangByTag( "gradeDesc1" ); 
			StoneLevel.text = string.Format(langTagFormat, stone.byStoneLvl2);
			
			if (mb.ship_app_map.ContainsKey(AutoStoneTechID))
			{
				mb_ship_app ship_app = mb.ship_app_map[AutoStoneTechID]; 
				shipImage.spriteName = ship_app.szIconAddr;
			}
			
			int PreStoneLevel = 0; 
			
			// Target level of the next upgrade; for a stone at level 2 this is 3.
			int shouldStoneLevel = 1 + stone.byStoneLvl2; 
			bool nextButtonEnabled = false; 
			// GetPreStoneLevel returns true only when the previous ID has stone_app data; only
			// then is the link to the previous stone shown and the lock rule applied.
			if (M3StoneTech.GetPreStoneLevel(AutoStoneTechID, out PreStoneLevel))
			{
				M3CC_LABEL.SetButtonIcon(Starline, true); 
				
				// Locked when the previous stone's level is below the target. Example: target 3
				// with the previous stone at 2 locks the row, while the previous stone at 3 or
				// higher unlocks it.
				if (shouldStoneLevel > PreStoneLevel)
				{
					M3CC_LABEL.SetButtonIcon(StoneKnock, true);
					M3CC_LABEL.SetButtonIcon(GrayMask, true); 
					M3CC_LABEL.SetImageButtonInst(UpButton, false); 
					
					sStarLine.spriteName = r_vertical_sp[0];
					sStarCircle.spriteName = r_vertical_sp[2];
				}
				else
				{
					M3CC_LABEL.SetButtonIcon(StoneKnock, false);
					M3CC_LABEL.SetButtonIcon(GrayMask, false); 
					nextButtonEnabled = true; 
					
					sStarLine.spriteName = r_vertical_sp[1];
					sStarCircle.spriteName = r_vertical_sp[3];
				}
			}
			else
			{
				// With no previous stone, the row is always unlocked and the link graphic is
				// hidden.
				nextButtonEnabled = true; 
				M3CC_LABEL.SetButtonIcon(StoneKnock, false);
				M3CC_LABEL.SetButtonIcon(GrayMask, false); 
				
				M3CC_LABEL.SetButtonIcon(Starline, false); 
			}
			
			int priceKey = mb.PosAndIDToU16(stone.nStoneID1, shouldStoneLevel); 
			if (mb.stone_map.ContainsKey(priceKey))
			{
				mb_stone stone_map = mb.stone_map[priceKey]; 
				string langTagSkillUpgradeConsume = mb.GetLangByTag("lab_skill_upgrade_consume"); 
				
				// The cost is checked against the star-stone count cached by M3CC_STONE.Refresh.
				// If the player cannot afford it, the price is wrapped in NGUI color markup and
				// the button is disabled even when the row is unlocked.
				if (stone_map.priceStone > M3CC_STONE.sStarStoneCount)
				{
					string langTagFormat0 = "[FF0000]" + langTagSkillUpgradeConsume + "[-](Q)"; 
					StonePrice.text = string.Format(langTagFormat0, stone_map.priceStone);
					M3CC_LABEL.SetImageButtonInst(UpButton, false); 
				}
				else
				{
					string langTagFormat1 = langTagSkillUpgradeConsume + "(Q)"; 
					StonePrice.text = string.Format(langTagFormat1, stone_map.priceStone);
					// Affordable: the button follows the lock state worked out above.
					M3CC_LABEL.SetImageButtonInst(UpButton, nextButtonEnabled); 
				}
			}
			else
			{
				string langTagMax = mb.GetLangByTag( "lab_skill_max_level" ); 
				StonePrice.text = "[FF0000]" + langTagMax + "[-]";
				M3CC_LABEL.SetImageButtonInst(UpButton, false); 
			}
		}
	}
	
	/// <summary>
	/// Reports the level of the stone whose ID is one below StoneTechID; for 10003 it checks 10002.
	/// PreStoneLevel is 0 when that ID is absent from s_StoneMap. The return value depends only on
	/// mb.stone_app_map and not on s_StoneMap. For the first ID of each list the previous ID does
	/// not appear in the ID arrays.
	/// </summary>
	private static bool GetPreStoneLevel(int StoneTechID, out int PreStoneLevel)
	{
		int preStoneID = StoneTechID - 1; 
		PreStoneLevel = 0; 
		
		Dictionary< int, Stone > stoneMap = StarlabData.s_StoneMap;

		if (stoneMap.ContainsKey(preStoneID))
		{
			Stone stone = stoneMap[preStoneID];
			PreStoneLevel = stone.byStoneLvl2;
		}
		
		if (mb.stone_app_map.ContainsKey(preStoneID))
		{
			return true; 
		}
		return false; 
	}
	
	/// <summary>
	/// Registers this row as the single static acknowledgement callback and then requests the next
	/// level. If another row clicks before the reply arrives, the callback is overwritten.
	/// </summary>
	private void M3UI_onUpButtonHandler(GameObject o)
	{
		M3CC_LABEL.PlayButtonSound(); 
		
		Dictionary< int, Stone > stoneMap = StarlabData.s_StoneMap;
		if (stoneMap.ContainsKey(AutoStoneTechID))
		{
			Stone stone = stoneMap[AutoStoneTechID];
			int nextByStoneLvl2 = stone.byStoneLvl2 + 1; 
			
			StarlabData.onAckStoneShiftRst = this.M3UI_onAckStarlabShiftRst; 
			StarlabData.ReqStoneShift(AutoStoneTechID, nextByStoneLvl2); 
		}
	}
	
	/// <summary>
	/// Runs when the server accepts the upgrade. Stone is a struct, so the level is raised on a
	/// local copy and written back into s_StoneMap. It then deducts star stones, rebuilds the open
	/// page and requests the ship list.
	/// </summary>
	private void M3UI_onAckStarlabShiftRst()
	{
		// Stays 1 when the stone is missing from the map, so the prompt below then reports level
		// 1.
		int toBeStoneLvl = 1; 
		
		Dictionary< int, Stone > stoneMap = StarlabData.s_StoneMap;
		if (stoneMap.ContainsKey(AutoStoneTechID))
		{
			Stone stone = stoneMap[AutoStoneTechID];
			toBeStoneLvl = 1 + stone.byStoneLvl2; 
			
			stone.byStoneLvl2 = (byte)toBeStoneLvl; 
			StarlabData.s_StoneMap[AutoStoneTechID] = stone; 
			
			M3GameTe.Deduct_starstone(AutoStoneTechID, toBeStoneLvl); 
			
			M3UIStarlab.UpdateStarlab_now(AutoWhichStarlab); 
			ShipData.ReqShipList(); 
		}
		
		if (mb.stone_app_map.ContainsKey(AutoStoneTechID))
		{
			mb_stone_app stone_app = mb.stone_app_map[AutoStoneTechID]; 
			
			string langTagFormat = mb.GetLangByTag("promptSkillLevelUp"); 
			string langTagName = mb.GetLangByTag(stone_app.szName); 
			
			string ackString = string.Format(langTagFormat, langTagName, toBeStoneLvl); 
			M3UIAck.GO_ack(ackString, null); 
		} 
	}
}

/// <summary>
/// Holds the seven row instances of one page, created from a prefab under root.
/// </summary>
[Serializable]
public class StarlabStone
{
	public const int lab_maxnum = 7; 
	public Transform root; 
	public GameObject prefab; 
	
	/// <summary>
	/// Shared atlas loaded once per list and bound into every row.
	/// </summary>
	IconAtlasList STabAtlas; 
	M3StoneTech[] sStoneItem = new M3StoneTech[lab_maxnum]; 
	
	/// <summary>
	/// Loads the atlas first so each row can bind it. Each row runs its own Init before BindAtlas,
	/// because BindAtlas uses widgets that Init finds.
	/// </summary>
	public void Init()
	{
		InitTabAtlas();
		// Rows stack downward 162 units apart: row 0 sits at y 0 and row 3 at y -486.
		float Height = -162.0f; 
		for (int i=0; i<lab_maxnum; ++i)
		{
			GameObject prefabTe = NGUITools.AddChild(root.gameObject, prefab); 
			prefabTe.name = "M3Stone-" + i.ToString("D3"); 
			Transform root_te = prefabTe.transform; 
			root_te.localPosition = new Vector3(0, i*Height, 0); 
			
			M3StoneTech IT = prefabTe.GetComponent<M3StoneTech>(); 
			IT.Init(); 
			IT.BindAtlas(STabAtlas); 
			sStoneItem[i] = IT; 
		}
	}
	
	/// <summary>
	/// If the atlas prefab fails to load, the method returns early and STabAtlas is left unset.
	/// </summary>
	void InitTabAtlas()
	{
		GameObject newChild = M3CC_LABEL.LoadUI("Icon/TraitIconAtlas"); 
		if (newChild == null)
		{
			return; 
		}
		GameObject tabIconAtlasTabBattle = NGUITools.AddChild(root.gameObject, newChild); 
		STabAtlas = tabIconAtlasTabBattle.GetComponent<IconAtlasList >(); 
	}
	
	public M3StoneTech[] GetTab()
	{
		return sStoneItem; 
	}
}



/// <summary>
/// One tab page: picks its stone ID list by StarlabType and fills its rows from that list.
/// StarlabType must be set before Init, because the switch reads it there.
/// </summary>
public class M3TabStone : MonoBehaviour
{
	public M3SV_cr TeSV;
	public StarlabStone StarlabList; 
	public int StarlabType; 
	/// <summary>
	/// An unmatched StarlabType leaves this empty, and Build then hides all rows.
	/// </summary>
	int[] IDs = new int[0];
	
	TabFader SFader = new TabFader(); 

	public void Init()
	{
		TeSV.Init(M3UIStarlab.kID);
		StarlabList.Init();
		switch (StarlabType)
		{
		case StarLab.StarlabType_zl:
			IDs = M3CC_STONE.IDs_zl;
			break; 
		case StarLab.StarlabType_qt:
			IDs = M3CC_STONE.IDs_qt;
			break; 
		case StarLab.StarlabType_xy:
			IDs = M3CC_STONE.IDs_xy;
			break; 
		case StarLab.StarlabType_hm:
			IDs = M3CC_STONE.IDs_hm;
			break; 
		case StarLab.StarlabType_mech:
			IDs = M3CC_STONE.IDs_mech;
			break; 
		}
		
		SFader.InitTk2dSprite(gameObject); 
	}
	
	/// <summary>
	/// Shows and builds the first min(7, IDs.Length) rows and hides the rest. For the mech page,
	/// with 3 IDs, rows 0–2 are shown and rows 3–6 are hidden.
	/// </summary>
	public void Build()
	{
		int num = Mathf.Min(StarlabStone.lab_maxnum, IDs.Length);
		M3StoneTech[] SL = StarlabList.GetTab();
		for (int i=0; i<num;++i)
		{
			M3StoneTech ST = SL[i];
			M3CC_LABEL.SetButtonIcon(ST.gameObject, true);
			ST.AutoStoneTechID = IDs[i];
			ST.AutoWhichStarlab = StarlabType; 
			ST.ToBuild();
		}
		
		for (int i=num; i<StarlabStone.lab_maxnum; ++i)
		{
			M3StoneTech ST = SL[i];
			M3CC_LABEL.SetButtonIcon(ST.gameObject, false);
		}
	}
	
	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}
}

/// <summary>
/// The Starlab frame: a board with title and close button, five lab tabs, a buy button and an info
/// button. The frame ID is passed to every page's scroll view.
/// </summary>
public class M3UIStarlab : M3UI2DFrame
{
	public const int kID = 13;
	
	public GameObject tabStarlabPrefab;
	
	private M3TabStone mTabStarlab1;
	private M3TabStone mTabStarlab2;
	private M3TabStone mTabStarlab3;
	private M3TabStone mTabStarlab4;
	private M3TabStone mTabStarlab8;

	public UIToggledObjects tabCheck1; 
	public UIToggledObjects tabCheck2; 
	public UIToggledObjects tabCheck3; 
	public UIToggledObjects tabCheck4; 
	public UIToggledObjects tabCheck8; 
	
	public UILabel biaoTiPay; 
	public UILabel biaoTiStone; 
	/// <summary>
	/// Static so that the static update methods can set the star-stone text on whichever frame
	/// instance exists.
	/// </summary>
	static UILabel sBiaoTiStar; 
	
	//button
	public GameObject infoButton;
	public GameObject buyButton;
	
	private M3UIBoard boardUI; 
	/// <summary>
	/// Glow objects indexed by the StarLab type constants; the size of 10 fits every index used
	/// here.
	/// </summary>
	GameObject[] sSelectGlow = new GameObject[10]; 

	void Awake()
	{
		Init(); 
	}
	
	/// <summary>
	/// InitTabBoard must come before InitTabBiaoTi, because InitTabBiaoTi needs boardUI. Each tab
	/// handler is set first, and the toggle sound is then added alongside it.
	/// </summary>
	private void Init()
	{
		InitTabBoard(); 
		InitTabStarlab1(); 
		InitTabStarlab2(); 
		InitTabStarlab3(); 
		InitTabStarlab4();
		InitTabStarlab8();
		InitTabBiaoTi(); 
		
		SSlide_s.Init(gameObject); 
		
		EventDelegate.Set(tabCheck1.onToggle, this.M3SF_onTabCheck1Handler); 
		EventDelegate.Set(tabCheck2.onToggle, this.M3SF_onTabCheck2Handler); 
		EventDelegate.Set(tabCheck3.onToggle, this.M3SF_onTabCheck3Handler); 
		EventDelegate.Set(tabCheck4.onToggle, this.M3SF_onTabCheck4Handler); 
		EventDelegate.Set(tabCheck8.onToggle, this.M3SF_onTabCheck8Handler); 
		
		EventDelegate.Add(tabCheck1.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound); 
		EventDelegate.Add(tabCheck2.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound); 
		EventDelegate.Add(tabCheck3.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound); 
		EventDelegate.Add(tabCheck4.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound); 
		EventDelegate.Add(tabCheck8.onToggle, M3CC_LABEL.CheckBox_onToggle_Sound); 
		
		UIEventListener.Get(buyButton).onClick = this.M3UI_onBuyHandler;
		UIEventListener.Get(infoButton).onClick = this.M3UI_onInfoHandler;
	}
	
	/// <summary>
	/// Loads the board prefab, hooks its close button and collects each tab's Glow child. On a
	/// failed load it returns early, leaving boardUI null and the glow slots empty.
	/// </summary>
	void InitTabBoard()
	{
		GameObject newChild = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (newChild == null)
		{
			return; 
		}
		GameObject boardMessageBoxL = NGUITools.AddChild(gameObject, newChild);
		boardMessageBoxL.name = "M3UIBoard"; 
		boardUI = boardMessageBoxL.GetComponent<M3UIBoard>(); 
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI; 
		
		sSelectGlow[StarLab.StarlabType_zl] = M3CC_LABEL.FindCall_objX(tabCheck1.gameObject, "Glow"); 
		sSelectGlow[StarLab.StarlabType_qt] = M3CC_LABEL.FindCall_objX(tabCheck2.gameObject, "Glow"); 
		sSelectGlow[StarLab.StarlabType_xy] = M3CC_LABEL.FindCall_objX(tabCheck3.gameObject, "Glow"); 
		sSelectGlow[StarLab.StarlabType_hm] = M3CC_LABEL.FindCall_objX(tabCheck4.gameObject, "Glow"); 
		sSelectGlow[StarLab.StarlabType_mech] = M3CC_LABEL.FindCall_objX(tabCheck8.gameObject, "Glow"); 
	}
	
	/// <summary>
	/// Turns on only the glow at index SIdx and skips null slots.
	/// </summary>
	void SetSelectOnGlow(int SIdx)
	{
		for (int i=0; i<10; ++i)
		{
			GameObject toBeShow = sSelectGlow[i]; 
			if (toBeShow == null)
			{
				continue; 
			}
			M3CC_LABEL.SetButtonIcon(toBeShow, SIdx == i); 
		}
	}
	
	/// <summary>
	/// Opens the props frame on its shop view above this frame. Input is blocked until its first
	/// slide-in finishes.
	/// </summary>
	void M3UI_onBuyHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound(); 

		M3UIProps moduleUI = M3UI2DParent.GetOrCreateFrame<M3UIProps>(); 
		if (moduleUI == null)
		{
			return; 
		}

		M3GameTe.TouchProtect(true); 
		moduleUI.Set1stOnSlideTo( M3GameTe.TouchProtect_dis, true ); 

		moduleUI.ToBuild_shop(); 
		
		float DP = M3UI2DParent.GetNearDEPTH<M3UIStarlab>(M3UI2DParent.DEPTH_TOP3); 
		moduleUI.ToSlide(DP); 
	}
	
	/// <summary>
	/// Opens the intro popup above this frame. Input is blocked until the popup finishes, at which
	/// point its fader and scaler updates also run.
	/// </summary>
	void M3UI_onInfoHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound(); 
		
		M3StarlabIntro starlabIntroUI = M3UI2DParent.GetOrCreateFrame<M3StarlabIntro>(); 
		if (starlabIntroUI == null)
		{
			return; 
		}

		M3GameTe.TouchProtect(true); 
		starlabIntroUI.AddOnFinished( M3GameTe.TouchProtect_dis, true ); 
		starlabIntroUI.AddOnFinished( starlabIntroUI.M3UI_DOUpdateFader, true ); 
		starlabIntroUI.AddOnFinished( starlabIntroUI.M3UI_DOUpdateScaler, true ); 
		
		starlabIntroUI.Build(); 
		
		float DP = M3UI2DParent.GetNearDEPTH<M3UIStarlab>(M3UI2DParent.DEPTH_TOP3); 
		starlabIntroUI.Popup(DP); 
	}
	
	void InitTabBiaoTi()
	{
		if (boardUI == null)
		{
			return; 
		}
		boardUI.biaoTi.text = mb.GetLangByTag("lab_scene_title"); 
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002); 
		
		sBiaoTiStar = biaoTiStone; 
		biaoTiPay.text = mb.GetLangByTag("buy"); 
		M3CC_LABEL.SetTeLabelScale(biaoTiPay, M3CC_LABEL.FONT_BUTTON); 
	}
	/// <summary>
	/// Each InitTabStarlabN creates a page from the shared prefab and makes it the target of its
	/// toggle. It sets the lab type before Init, because Init reads it, and then hides the page
	/// until its tab is chosen.
	/// </summary>
	void InitTabStarlab1()
	{
		GameObject prefabTe = NGUITools.AddChild(gameObject, tabStarlabPrefab);
		prefabTe.name = "M3TabStarlab1";
		tabCheck1.target = prefabTe;
		mTabStarlab1 = prefabTe.GetComponent< M3TabStone >();
		mTabStarlab1.StarlabType = StarLab.StarlabType_zl;
		mTabStarlab1.Init();
		NGUITools.SetActive(prefabTe, false); 
	}
	
	void InitTabStarlab2()
	{
		GameObject prefabTe = NGUITools.AddChild(gameObject, tabStarlabPrefab);
		prefabTe.name = "M3TabStarlab2";
		tabCheck2.target = prefabTe;
		mTabStarlab2 = prefabTe.GetComponent< M3TabStone >();
		mTabStarlab2.StarlabType = StarLab.StarlabType_qt;
		mTabStarlab2.Init();
		NGUITools.SetActive(prefabTe, false); 
	}
		
	void InitTabStarlab3()
	{
		GameObject prefabTe = NGUITools.AddChild(gameObject, tabStarlabPrefab);
		prefabTe.name = "M3TabStarlab3";
		tabCheck3.target = prefabTe;	
		mTabStarlab3 = prefabTe.GetComponent< M3TabStone >();
		mTabStarlab3.StarlabType = StarLab.StarlabType_xy;
		mTabStarlab3.Init();
		NGUITools.SetActive(prefabTe, false); 
	}
	
	void InitTabStarlab4()
	{
		GameObject prefabTe = NGUITools.AddChild(gameObject, tabStarlabPrefab);
		prefabTe.name = "M3TabStarlab4";
		tabCheck4.target = prefabTe;	
		mTabStarlab4 = prefabTe.GetComponent< M3TabStone >();
		mTabStarlab4.StarlabType = StarLab.StarlabType_hm;
		mTabStarlab4.Init();
		NGUITools.SetActive(prefabTe, false); 
	}
	
	void InitTabStarlab8()
	{
		GameObject prefabTe = NGUITools.AddChild(gameObject, tabStarlabPrefab);
		prefabTe.name = "M3TabStarlab8";
		tabCheck8.target = prefabTe;	
		mTabStarlab8 = prefabTe.GetComponent< M3TabStone >();
		mTabStarlab8.StarlabType = StarLab.StarlabType_mech;
		mTabStarlab8.Init();
		NGUITools.SetActive(prefabTe, false); 
	}
	
	/// <summary>
	/// Refreshes the star-stone count and title. If the first tab's page is already shown it is
	/// rebuilt directly; otherwise tabCheck1.Activate() is called rather than building a hidden
	/// page.
	/// </summary>
	public void Refresh()
	{
		M3CC_STONE.Refresh(); 
		string myStarAmount = Currency.get_dot_2(M3CC_STONE.sStarStoneCount);
		sBiaoTiStar.text = string.Format("(Q) {0}", myStarAmount);
		
		if (NGUITools.GetActive(tabCheck1.target))
		{
			mTabStarlab1.Build();
		}
		else
		{
			tabCheck1.Activate(); 
		}
	}
	
		
	/// <summary>
	/// Each tab handler moves the glow to its tab every time. It builds and fades the page only
	/// when the page is active, so a hidden page is not rebuilt.
	/// </summary>
	void M3SF_onTabCheck1Handler()
	{
		SetSelectOnGlow(StarLab.StarlabType_zl); 
		
		if (NGUITools.GetActive(tabCheck1.target))
		{
			mTabStarlab1.Build();
			mTabStarlab1.LightFader();
		}
	}
	
	void M3SF_onTabCheck2Handler()
	{
		SetSelectOnGlow(StarLab.StarlabType_qt); 

		if (NGUITools.GetActive(tabCheck2.target))
		{
			mTabStarlab2.Build();
			mTabStarlab2.LightFader();
		}
	}
	
	void M3SF_onTabCheck3Handler()
	{
		SetSelectOnGlow(StarLab.StarlabType_xy); 
		
		if (NGUITools.GetActive(tabCheck3.target))
		{
			mTabStarlab3.Build();
			mTabStarlab3.LightFader();
		}
		
	}
	
	/// <summary>
	/// Blocks input while the frame slides out. On finish it dismisses the panel, saves the guide
	/// step and unblocks input, in that order of registration.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound(); 

		FrameOnDismissed(); 
		
		M3GameTe.TouchProtect(true); 
		SSlide_s.SetOnFinished( DismissPanel, true ); 
		SSlide_s.AddOnFinished( SaveGuideOnSlideOut, true ); 

		SSlide_s.AddOnFinished( M3GameTe.TouchProtect_dis, true ); 
		FrameSlideOut( SSlide_s ); 
	}
	
	/// <summary>
	/// Saves newbie-guide step 1171 and updates the task-goto stats.
	/// </summary>
	static void SaveGuideOnSlideOut()
	{
		int dataID = 1171; 
		
		M3TaskGoto.SaveNewbieGuide(dataID); 
		M3GiftShake.StatsUpdateTaskGoto(); 
	}
		
	void M3SF_onTabCheck4Handler()
	{
		SetSelectOnGlow(StarLab.StarlabType_hm); 

		if (NGUITools.GetActive(tabCheck4.target))
		{
			mTabStarlab4.Build();
			mTabStarlab4.LightFader();
		}
	}
	void M3SF_onTabCheck8Handler()
	{
		SetSelectOnGlow(StarLab.StarlabType_mech); 

		if (NGUITools.GetActive(tabCheck8.target))
		{
		    mTabStarlab8.Build();
		    mTabStarlab8.LightFader();
		}
	}
	
	/// <summary>
	/// Rebuilds only the page whose lab type is lab, and only if the frame exists and that page is
	/// visible. Array positions must equal the StarLab type values passed as lab; an index past 9
	/// throws.
	/// </summary>
	public static void UpdateStarlab_now(int lab)
	{
		M3UIStarlab selfUI = M3UI2DParent.Find< M3UIStarlab >(); 
		if (selfUI == null)
		{
			return; 
		}
		M3TabStone[] TABS = new M3TabStone[10] {
			null,
			selfUI.mTabStarlab1, 
			selfUI.mTabStarlab2, 
			selfUI.mTabStarlab3, 
			selfUI.mTabStarlab4, 
			null, null, null, 
			selfUI.mTabStarlab8, 
			null, 
		}; 
		
		M3CC_STONE.Refresh(); 
		int StarStoneCount = M3CC_STONE.sStarStoneCount;
		sBiaoTiStar.text = string.Format("(Q) {0}", StarStoneCount);
		
		M3TabStone TABS_te = TABS[lab]; 
		if (TABS_te == null)
		{
			return; 
		}
		if (NGUITools.GetActive(TABS_te.gameObject))
		{
			TABS_te.Build();
		}
	}
	
	/// <summary>
	/// Refreshes the star-stone text and rebuilds the first visible page found by scanning indices
	/// 1 to 9.
	/// </summary>
	public static void StatsUpdateStarStone()
	{
		M3UIStarlab selfUI = M3UI2DParent.Find< M3UIStarlab >(); 
		if (selfUI == null)
		{
			return; 
		}
		
		M3CC_STONE.Refresh(); 
		int StarStoneCount = M3CC_STONE.sStarStoneCount;
		sBiaoTiStar.text = string.Format("(Q) {0}", StarStoneCount);

		M3TabStone[] TABS = new M3TabStone[10] {
			null,
			selfUI.mTabStarlab1, 
			selfUI.mTabStarlab2, 
			selfUI.mTabStarlab3, 
			selfUI.mTabStarlab4, 
			null, null, null, 
			selfUI.mTabStarlab8, 
			null, 
		}; 

		M3TabStone TABS_te = null; 
		for (int tet=1; tet<10; ++tet)
		{
			if (TABS[tet] == null)
			{
				continue; 
			}
			GameObject tetogfs = TABS[tet].gameObject; 
			if (tetogfs == null)
			{
				continue; 
			}
			if (NGUITools.GetActive(tetogfs))
			{
				TABS_te = TABS[tet]; 
				break; 
			}
		}
		if (TABS_te == null)
		{
			return; 
		}
		if (NGUITools.GetActive(TABS_te.gameObject))
		{
			TABS_te.Build();
		}
	}
	
	/// <summary>
	/// Opens or creates the frame at the given depth and registers idle and guide callbacks for
	/// slide-in, and an idle-done callback for dismissal. It then refreshes, which builds or
	/// activates the first tab.
	/// </summary>
	public static void DOGotoStarlab(float DEPTH)
	{
		M3UIStarlab ui = M3UI2DParent.GetOrCreateFrame<M3UIStarlab>();
		if (ui == null)
		{
			return; 
		}

		M3GameTe.TouchProtect(true); 
		ui.Set1stOnSlideTo( M3GameTe.TouchProtect_dis, true );
		ui.AddOnSlideTo( M3GameTe.DOIdleOn, true ); 
		ui.AddOnSlideTo( M3UIGuide.AckOnGuideSlideToRstEvent, true ); 
		ui.AddOnDismissed( M3GameTe.DOIdleDone, true ); 
		ui.ToSlide(DEPTH); 
		ui.Refresh(); 
	}
}

/// <summary>
/// Static stone ID lists per lab type and the cached star-stone count.
/// </summary>
public static class M3CC_STONE
{
	#region Starlab
	public static int[] IDs_zl = new int[] {
		10001, 
		10002, 10003, 10004, 10005, 10006, 
		10007, 
	}; 
	public static int[] IDs_qt = new int[] {
		10011, 
		10012, 10013, 10014, 10015, 10016, 
		10017, 
	}; 
	public static int[] IDs_xy = new int[] {
		10021, 
		10022, 10023, 10024, 10025, 10026, 
		10027, 
	}; 
	public static int[] IDs_hm = new int[] {
		10031, 
		10032, 10033, 10034, 10035, 10036, 
		10037,
	}; 
	public static int[] IDs_mech = new int[] {
		10075, 
		10076, 10077, 
	}; 
	
	/// <summary>
	/// Star-stone count read from the item map; ToBuild compares prices against it.
	/// </summary>
	public static int sStarStoneCount = 0;
	
	/// <summary>
	/// Reads the count from item 2009, or 0 when that item is absent.
	/// </summary>
	public static void Refresh()
	{
		sStarStoneCount = 0; 

		if (PropData.s_ItemMap.ContainsKey(2009))
		{
			sStarStoneCount = PropData.s_ItemMap[2009].wNum2; 
		}
	}
	
	/// <summary>
	/// Resets s_StoneMap to every known stone at level 0. Clear runs first because Dictionary.Add
	/// throws on a duplicate key. The loop bounds 7 and 3 match the array lengths.
	/// </summary>
	public static void SetStoneMap()
	{
		Dictionary<int, Stone> stoneMap = StarlabData.s_StoneMap; 
		stoneMap.Clear(); 
		for (int pwd=0; pwd<7; pwd++)
		{
			Stone stone10001; 
			stone10001.nStoneID1 = IDs_zl[pwd]; 
			stone10001.byStoneLvl2 = 0; 
			stoneMap.Add(IDs_zl[pwd], stone10001); 
			Stone stone10011; 
			stone10011.nStoneID1 = IDs_qt[pwd]; 
			stone10011.byStoneLvl2 = 0; 
			stoneMap.Add(IDs_qt[pwd], stone10011); 
			Stone stone10021; 
			stone10021.nStoneID1 = IDs_xy[pwd]; 
			stone10021.byStoneLvl2 = 0; 
			stoneMap.Add(IDs_xy[pwd], stone10021); 
			Stone stone10031; 
			stone10031.nStoneID1 = IDs_hm[pwd]; 
			stone10031.byStoneLvl2 = 0; 
			stoneMap.Add(IDs_hm[pwd], stone10031); 
		} 

		for (int pwe=0; pwe<3; pwe++)
		{
			Stone stone10076; 
			stone10076.nStoneID1 = IDs_mech[pwe]; 
			stone10076.byStoneLvl2 = 0;
			stoneMap.Add(IDs_mech[pwe], stone10076); 
		}
	}
}

/// <summary>
/// Owns the shared stone level map and the request/acknowledgement pair for stone upgrades.
/// </summary>
public class StarlabData : MonoBehaviour
{
	public static Dictionary< int, Stone > s_StoneMap; 
	static StarlabData()
	{
		// The map starts with capacity 10 and grows as SetStoneMap adds its 31 entries.
		s_StoneMap = new Dictionary< int, Stone >( 10 ); 
	}
	
	public delegate void F_onAckStoneShift(); 
	/// <summary>
	/// Single pending callback for an upgrade reply; it is cleared after every reply.
	/// </summary>
	public static F_onAckStoneShift onAckStoneShiftRst; 
	/// <summary>
	/// Registers command 19 as waiting before sending it. The level is truncated to a byte.
	/// </summary>
	public static void ReqStoneShift( int nStoneID, int level ) //type 19
	{
		cts_char_stone_t data; 
		data.byCmd1 = 19; 
		data.nStoneID2 = nStoneID; 
		data.byStoneLvl3 = (byte)level; 
		
		M3UIWaiting.AddWaitingCmd( 19 ); 
		net.Send( data ); 
	}
	/// <summary>
	/// Parses the reply from offset 1. Result 0 runs the pending callback, while -3 and -4 show
	/// their localized messages; other results only clear the callback and log.
	/// </summary>
	public static void AckStoneShiftRst( byte[] data )
	{
		stc_char_stone_rst_t rst_msg = xd_pack.ByteToStruct< stc_char_stone_rst_t >( data, 1 ); 

		if ( rst_msg.byRst2 == 0 )
		{
			if (onAckStoneShiftRst != null) 
			{
				onAckStoneShiftRst(); 
			}
		}
		else if ( rst_msg.byRst2 == -3 )
		{
			string langageKey = "pre lvl limit"; 
			string equipStarLimitMsg = mb.GetLangByTag( langageKey ); 
			M3UIAck.GO_ack( equipStarLimitMsg, null );
		}
		else if ( rst_msg.byRst2 == -4 )
		{
			string langageKey = "star stone limit"; 
			string equipStarLimitMsg = mb.GetLangByTag( langageKey ); 
			M3UIAck.GO_ack( equipStarLimitMsg, null );
		}
		onAckStoneShiftRst = null; 
		
		M3Debuger.Log( "stc_char_stone_rst_t:{0}", GCBetter.X_SByteToString(rst_msg.byRst2) ); 
	}
}
#endregion

//shop_view
public class M3BuyHonor : ScrollSurface
{
	public UISprite buyIcon; 
	public UILabel namedLabel; 
	public UILabel dem1; 
	public GameObject PayHonor; 
	/// <summary>
	/// Prompt keys indexed by mAutoDailyID; indices 0 and 1 share a key, so valid IDs are 0 to 5.
	/// </summary>
	static string[] reputation_prompt = new string[] {
		"reputation_scene_prompt_0",
		"reputation_scene_prompt_0", 
		"reputation_scene_prompt_1",
		"reputation_scene_prompt_2", 
		"reputation_scene_prompt_3", 
		"reputation_scene_prompt_4", 
	}; 
	/// <summary>
	/// Daily honor ID derived from mAutoItemID in LateUpdate.
	/// </summary>
	int mAutoDailyID; 
	
	bool hasChanged = false; 
	int mAutoItemID; 
	/// <summary>
	/// Setting gid only stores the item ID and marks the row dirty; the rebuild is deferred to
	/// LateUpdate.
	/// </summary>
	public override int gid
	{
		get
		{
			return mAutoItemID; 
		}
		set
		{
			mAutoItemID = value; 
			hasChanged = true; 
		}
	}
	public override void ResetItem()
	{
		hasChanged = true; 
	}

	public void Init()
	{
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003); 
		M3CC_LABEL.SetTeLabelScale(dem1, M3CC_LABEL.FONT_DESC_002); 
		UIEventListener.Get(PayHonor).onClick = M3UI_onPayHonorGUI; 
	}
	
	/// <summary>
	/// Shows a confirm popup with the prompt for this honor ID and calls the OK delegate on
	/// confirm. Input is blocked until the popup finishes.
	/// </summary>
	void M3UI_onPayHonorGUI(GameObject go)
	{
		string langageKey = reputation_prompt[mAutoDailyID]; 
		string artMsgMemo = mb.GetLangByTag( langageKey ); 
		
		M3UIConfirm frame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>(); 
		if (frame == null)
		{
			return; 
		}
		
		M3GameTe.TouchProtect(true); 
		frame.AddOnFinished( M3GameTe.TouchProtect_dis, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateFader, true ); 
		frame.AddOnFinished( frame.M3UI_DOUpdateScaler, true ); 
		
		frame.M3UC_SetChoice(1); 
		frame.Build(artMsgMemo, M3UI_onReputation_OkDelegate); 
		float DEPTH = M3UI2DParent.GetNearDEPTH<M3UIPlayer>(M3UI2DParent.DEPTH_TOP3); 
		frame.Popup(DEPTH); 
	}
	/// <summary>
	/// Shop request ID is 101 plus the honor ID minus 1: honor 1 gives 101 and honor 3 gives 103.
	/// </summary>
	void M3UI_onReputation_OkDelegate()
	{
		int initID = 101; 
		int autoID = initID + mAutoDailyID - 1; 
		ShopData.ReqBuyxx(autoID); 
	}
	
	/// <summary>
	/// Disables the pay button first; it is enabled only when table data exists, both prices are
	/// within the player's gems and gold, and byDailyHonorBuy99 equals 1. Example: priceGems 50
	/// with 40 gems leaves the button disabled.
	/// </summary>
	public void ToBuild()
	{
		M3CC_LABEL.SetImageButtonInst(PayHonor, false); 
		
		if (mb.daily_honor_map.ContainsKey(mAutoDailyID))
		{
			mb_daily_honor daily_honor = mb.daily_honor_map[mAutoDailyID]; 
			namedLabel.text = mb.GetLangByTag( daily_honor.szName ); 
			dem1.text = mb.GetLangByTag( daily_honor.szDesc ); 
			buyIcon.spriteName = daily_honor.szIconAddr; 
			int gem = (int)ChaID.sData.nGem13; 
			int gold = (int)ChaID.sData.nGold14; 
			bool canPay = !(daily_honor.priceGems > gem || daily_honor.priceGold > gold); 
			bool reputation_buy = 1 == ChaID.sData.byDailyHonorBuy99; 
			M3CC_LABEL.SetImageButtonInst(PayHonor, canPay && reputation_buy); 
		}
	}
	
	/// <summary>
	/// Coalesces any number of changes within a frame into one ID lookup and rebuild.
	/// </summary>
	void LateUpdate()
	{
		if (hasChanged)
		{
			hasChanged = false; 
			mAutoDailyID = M3DailyHonor.GetID(mAutoItemID); 
			ToBuild(); 
		}
	}
}
