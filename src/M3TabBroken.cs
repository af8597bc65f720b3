/*
 * M3CC_SHIP_BROKEN gathers the IDs of ships in ShipData.s_ShipMap that have at least one broken
 * unit. It then sums their repair prices from mb.ship_repair_map into gold and gem totals.
 * M3TabBroken calls RefreshBroken in Build and sizes its scroll roll to the ID count. It shows a
 * no-damage title when the list is empty and enables each repair-all button only when its total is
 * above zero.
 */
using UnityEngine;

#region . CC
public static class M3CC_SHIP_BROKEN {
	public static System.Collections.Generic.List<int> IDs = new System.Collections.Generic.List<int>();
	public static int RepairByGold = 0;
	public static int RepairByGem = 0;
	
	public static void RefreshBroken()
	{
		// The IDs and both totals are static and rebuilt from scratch on each call, so they
		// reflect ShipData only as of the last refresh.
		IDs.Clear();
		
		//from master
		System.Collections.Generic.Dictionary<int, Ship>.Enumerator it;
		it = ShipData.s_ShipMap.GetEnumerator();
		while (it.MoveNext()) {
			Ship temp = it.Current.Value;
			if (temp.wNumBroken3 < 1) {
				continue;
			}
			int temp_key = temp.wShipID1;
			
			IDs.Add(temp_key);
		}
		
		RepairByGold = 0;
		RepairByGem = 0;
		
		int gold = 0;
		int gem = 0;
		
		// Each ship adds its unit price times its broken count. For example, 3 broken at 50 gold
		// adds 150 gold. A ship with no ship_repair_map entry adds nothing to either total.
		for (int i = IDs.Count, j = 0; j < i; j++) {
			int inc = 0;
			int val = IDs[j];
			if (ShipData.s_ShipMap.ContainsKey(val)) {
				Ship warship = ShipData.s_ShipMap[val];
				inc = warship.wNumBroken3;
			}
			
			if (mb.ship_repair_map.ContainsKey(val)) {
				mb_ship_repair temp = mb.ship_repair_map[val];
				
				int goldOfship = temp.priceGold * inc;
				int gemOfship = Mathf.CeilToInt(temp.priceGem * inc);
					
				gold += goldOfship;
				gem += gemOfship;
			}
		}
		
		RepairByGold = gold;
		RepairByGem = gem;
	}
	
	public static int GetBroken(int item)
	{
		int len = IDs.Count;
		// Any index out of range returns 0 instead of throwing, including every index when IDs is
		// empty.
		if (item < 0 || item > len - 1) {
			return 0;
		}
		return IDs[item];
	}
}

#endregion
//-- 
public class M3TabBroken : MonoBehaviour {
	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;
	
	public UILabel biaoTi;
	
	public UILabel damageRepairLabel;
	public GameObject Repair;
	public GameObject RepairGem;
	
	public UILabel biaoTiRepairAll;
	UILabel biaoTiGoldLabel;
	UILabel biaoTiGemLabel;
	
	TabFader SFader = new TabFader();
	
	public void Init()
	{
		SFader.Init(base.gameObject);
		
		// The roll must be built before InitTabItem walks its tab. Build needs the labels that
		// InitTabBiaoTi finds.
		TeSV.Init(6);
		TeRoll.Init();
		
		InitTabBiaoTi();
		InitTabItem();
		
		InitGUIButton();
	}
	
	void InitTabItem()
	{
		ScrollSurface[] tab = TeRoll.GetTab();
		for (int i = tab.Length, j = 0; j < i; j++) {
			// Every roll entry must be an M3BrokenItem, or the cast yields null.
			M3BrokenItem each = (tab[j] as M3BrokenItem);
			each.Init();
		}
	}
	
	public void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(this.damageRepairLabel, M3CC_LABEL.FONT_STATUS);
		damageRepairLabel.text = mb.GetLangByTag("fleetRepairText");

		M3CC_LABEL.SetTeLabelScale(this.biaoTi, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(this.biaoTiRepairAll, M3CC_LABEL.FONT_HEAD_003);
		biaoTiRepairAll.text = mb.GetLangByTag("repairAll");
		
		biaoTiGoldLabel = Repair.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(biaoTiGoldLabel, M3CC_LABEL.FONT_COUNT_002);
		
		biaoTiGemLabel = RepairGem.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(biaoTiGemLabel, M3CC_LABEL.FONT_COUNT_002);
	}
	
	#region . GUIButton
	void InitGUIButton(){
		UIEventListener.Get(Repair).onClick = M3UI_onRepairGoldHandler;
		M3CC_LABEL.SetTeColDepth(Repair, -2.75f);
		
		UIEventListener.Get(RepairGem).onClick = M3UI_onRepairGemHandler;
		M3CC_LABEL.SetTeColDepth(RepairGem, -2.75f);
	}
	
	void M3UI_onRepairGoldHandler(GameObject go){
		//do repair
		ShipData.ReqBrokenRepair(0, 0);
	}
	
	void M3UI_onRepairGemHandler(GameObject go){
		ShipData.ReqBrokenRepair(0, 1);
	}
	#endregion
	
	#region . Re-Build by DataCenter
	public void Build()
	{
		M3CC_SHIP_BROKEN.RefreshBroken();
		
		int ss = M3CC_SHIP_BROKEN.IDs.Count;
		
		// A changed count resets and resizes the roll. An unchanged count rebuilds the rows
		// directly, but only while the tab is active.
		if (ss != TeRoll.Capa) {
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(ss);
		}
		else
		if (NGUITools.GetActive(base.gameObject)){
			ToBuild_broken();
		}
		
		// The title shows only when no ship is broken.
		M3CC_LABEL.SetTeLabelInst(biaoTi, (ss < 1));
		if (ss < 1) {
			biaoTi.text = mb.GetLangByTag("haveNoDamageFleet");
		}
		int gold = M3CC_SHIP_BROKEN.RepairByGold;
		M3CC_LABEL.SetImageButtonInst(Repair, (gold > 0));
		
		biaoTiGoldLabel.text = Currency.get_dot_2(gold);
		
		int gem = M3CC_SHIP_BROKEN.RepairByGem;
		M3CC_LABEL.SetImageButtonInst(RepairGem, (gem > 0));
		
		biaoTiGemLabel.text = Currency.get_dot_2(gem);
	}
	
	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

	void ToBuild_broken()
	{
		ScrollSurface[] tab = TeRoll.GetTab();
		for (int i = tab.Length, j = 0; j < i; j++) {
			M3BrokenItem each = (tab[j] as M3BrokenItem);
			each.ToBuild_pub();
		}
	}
	#endregion
}
