/*
 * Builds a vertical column of up to 15 reward rows from loot data and shows or hides them. Init
 * loads the row prefab and creates the rows under TbGots, binding each to STabAtlas, so
 * InitTabAtlas or InitTabBoonAtlas has to run first. ToBuild_loot parses a loot string into item
 * pairs and per-type amounts; ToBuild_loot_x3 can put two extra rows first, and ToBuild_loot_x2
 * fills rows in a fixed order, hides the rest and returns the number of rows used.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RewardGotList {
	public const int k_awardxx_num = 15;
	public GameObject TbGots;			// 资源奖励包

	private IconAtlasList STabAtlas;
	/// <summary>
	/// Rows indexed by kItemID, which equals their creation order, so index 0 is the top row.
	/// </summary>
	private RewardAni[] STab = new RewardAni[k_awardxx_num];

	public RewardGotList() {
	}
	
	/**
	 * 初始化页签资源包 无包节点
	 */
	public void Init() {
		// If the prefab fails to load, no rows are created and STab stays all null.
		GameObject Prefab = M3CC_LABEL.LoadUI("preload/RewardAni");
		if(Prefab == null) {
			return;
		}
		
		float spVert = -32f;
		RewardGotxx_Init(Prefab, spVert);
	}
	// 资源奖励
	public void RewardGotxx_Init(GameObject prefab, float spVert) {
		// Each row sits spVert below the previous one; with -32, row 14 ends at y -448.
		for (int i=0; i<k_awardxx_num; ++i) {
			GameObject go = NGUITools.AddChild(TbGots, prefab);
			go.name = "Got-" + i.ToString("D2");
			Transform tf = go.transform;
			tf.localPosition = new Vector3(0, i*spVert, 0);	// 竖排向下
			
			RewardAni sp = go.GetComponent<RewardAni>();
			sp.kItemID = i;
			sp.BindAtlas(STabAtlas);
			sp.Init();
			STab[sp.kItemID] = sp;
		}
	}

	/// <summary>
	/// Returns TbGots' local position moved down by its widgets' scaled height plus 30, e.g. a
	/// height of 96 at scale 1 from (0, 0) gives (0, -126).
	/// </summary>
	public Vector3 GetBasedOnPos() {
		Transform pTf = TbGots.transform;
		Vector3 oldLocalPos = pTf.localPosition;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(pTf);
		Vector3 localScale = pTf.localScale;
		bounds.min = Vector3.Scale(bounds.min, localScale);
		bounds.max = Vector3.Scale(bounds.max, localScale);
		
		// 对icon 做浮动
		oldLocalPos += new Vector3(0f, -bounds.size.y - 30, 0f);
		return oldLocalPos;
	}
	
	/// <summary>
	/// Both atlas loaders replace STabAtlas; only rows created after the call get the new atlas.
	/// </summary>
	public void InitTabAtlas() {
		GameObject Prefab = M3CC_LABEL.LoadUI("Icon/GrabIconAtlas");
		if(Prefab == null) {
			return;
		}
		
		GameObject go = NGUITools.AddChild(TbGots, Prefab);
		STabAtlas = go.GetComponent<IconAtlasList>();
	}
	
	public void InitTabBoonAtlas () {
		GameObject Prefab = M3CC_LABEL.LoadUI("Icon/BoonIconAtlas");
		if(Prefab == null) {
			return;
		}
		
		GameObject go = NGUITools.AddChild(TbGots, Prefab);
		STabAtlas = go.GetComponent<IconAtlasList>();
	}

	public RewardAni[] GetTab() {
		return STab;
	}
	
	/// <summary>
	/// Entries parsed to fewer than three ints are skipped. Type 1 adds a pair, ID first: {1, 5,
	/// 2001} adds 2001 then 5, read later as ID 2001 with count 5. Other types store field 1 at
	/// index type in IDs_mine.
	/// </summary>
	public int ToBuild_loot(string szLootStr) {
		string[] szLoots = xd_gameware.load_string_dot(szLootStr);
		List<int> IDs_prop_x2 = new List<int>();
		int[] IDs_mine = new int[k_awardxx_num];
		for (int j=0, jz=szLoots.Length; j<jz; ++j) {
			int[] Lx3 = xd_gameware.load_int(szLoots[j]);
			if (Lx3.Length < 3) {
				continue;
			}
			
			int t = Lx3[0];
			if (t == 1) {
				IDs_prop_x2.Add(Lx3[2]);
				IDs_prop_x2.Add(Lx3[1]);
			} else {
				// A later entry of the same type overwrites an earlier one; a type of 15 or more
				// is skipped because IDs_mine holds only 15 values.
				if (t >= IDs_mine.Length) {
					continue;
				}
				IDs_mine[t] = Lx3[1];
			}
		}

		int[] IDs_prop_x2_arr = IDs_prop_x2.ToArray();
		int retIdx = ToBuild_loot_x2(0, ref IDs_prop_x2_arr, ref IDs_mine);
		return retIdx;
	}
	public int ToBuild_loot_x1(byte[] LootBytes) {
		string szLootStr = xd_gameware.BytesToStr(LootBytes);
		// Empty data returns 0 before any row changes, so the rows keep what they showed.
		if (string.IsNullOrEmpty(szLootStr)) {
			return 0;
		}
		
		return ToBuild_loot(szLootStr);
	}

	/**
	 * 战报导出
	 */
	public int ToBuild_loot_x3(int f, ref int[] IDs_prop_x2, ref int[] IDs_mine, string nas) {
		int Idx1st = 0;
		// 大叛徒
		if (IDs_mine.Length > 17) {
			int preVal = IDs_mine[gloot.loot_rescue];
			if (IDs_mine[gloot.loot_rescue] > 0) {
				RewardAni cur = STab[Idx1st];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_recuse(nas, f, preVal, 2);
				Idx1st += 1;
			}
		}
		// 小叛徒
		if (IDs_mine.Length > 16 && Idx1st < RewardGotList.k_awardxx_num) {
			int preVal = IDs_mine[gloot.loot_captive];
			if (IDs_mine[gloot.loot_captive] > 0) {
				RewardAni cur = STab[Idx1st];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_captive(f, preVal, 2);
				Idx1st += 1;
			}
		}


		int retIdx = ToBuild_loot_x2(Idx1st, ref IDs_prop_x2, ref IDs_mine);
		return retIdx;
	}

	public int ToBuild_loot_x2(int Idx1st, ref int[] IDs_prop_x2, ref int[] IDs_mine) {
		int idx = Idx1st;

		// VIP 积分
		if (IDs_mine.Length > 14 && idx < RewardGotList.k_awardxx_num) {
			int preVal = IDs_mine[14];
			if (IDs_mine[14] > 0) {
				RewardAni cur = STab[idx];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_VIP_point(preVal, 2);
				idx += 1;
			}
		}
		
		if (IDs_mine.Length > 0) {
			int allowMax = 10;
			// Amount indexes 2 to 9 take one row each in index order, skipping zeros, until all 15
			// rows are used.
			for (int i=2; idx<RewardGotList.k_awardxx_num && i<allowMax; ++i) {
				if (IDs_mine[i] == 0) {
					continue;
				}

				RewardAni cur = STab[idx];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_loot_x1(i, ref IDs_mine, 2);
				idx += 1;
			}
		}

		// ASSET_F_SILVER
		if (IDs_mine.Length > 10) {
			// Indexes 10, 12 and 13 follow, each only when nonzero and a row is still free.
			int Local_silver = 10;
			if (idx < RewardGotList.k_awardxx_num && IDs_mine[Local_silver] > 0) {
				RewardAni cur = STab[idx];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_loot_x1(Local_silver, ref IDs_mine, 2);
				idx += 1;
			}
		}
		
		// ASSET_F_GEM_GIFT
		if (IDs_mine.Length > 12) {
			int Local_gem_gift = 12;
			if (idx < RewardGotList.k_awardxx_num && IDs_mine[Local_gem_gift] > 0) {
				RewardAni cur = STab[idx];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_loot_x1(Local_gem_gift, ref IDs_mine, 2);
				idx += 1;
			}
		}
		
		// ASSET_F_SHIP_H
		if (IDs_mine.Length > 13) {
			int Local_ship_h = 13;
			if (idx < RewardGotList.k_awardxx_num && IDs_mine[Local_ship_h] > 0) {
				RewardAni cur = STab[idx];
				RewardAni.SetRewardAni(cur, true);
				cur.ToBuild_loot_x1(Local_ship_h, ref IDs_mine, 2);
				idx += 1;
			}
		}

		// 物品 / 飞船
		for (int k=0, rzk=Mathf.Min(k_awardxx_num-idx, IDs_prop_x2.Length/2); k < rzk; ++k) {
			RewardAni cur = STab[idx];
			RewardAni.SetRewardAni(cur, true);
			// byte  bClass; 0 物品 1飞船
			// short wType;  物品 飞船
			// int	 dwNum;  数量
			
			int Prop_ID = IDs_prop_x2[k*2];
			int Prop_NA = IDs_prop_x2[k*2+1];
			if (Prop_NA < 1) {
				continue;
			}
			
			if (mb.item_app_map.ContainsKey(Prop_ID)) {
				cur.ToBuild_prop_x1(Prop_ID, Prop_NA, 2);
				idx += 1;
			} else if (mb.ship_app_map.ContainsKey(Prop_ID)) {
				cur.ToBuild_ship_x1(Prop_ID, Prop_NA, 2);
				idx += 1;
			}
		}

		// 空奖励
		for (int inz=idx; inz<k_awardxx_num; ++inz) {
			RewardAni cur = STab[inz];
			RewardAni.SetRewardAni(cur, false);
		}
		
		// Rows in use, which is also the next free index.
		return idx;
	}
	
	public IconAtlasList GetSTabAtlas() {
		return STabAtlas;
	}
}
