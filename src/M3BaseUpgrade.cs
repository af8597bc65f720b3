/*
 * Drives a panel for building or upgrading one building, identified by the static BBID and SiteID.
 * BuildUpgrade fills the requirement rows, build time and name/level title from the build tables
 * and BuildData.s_BuildingMap, and passes each button a flag telling whether createBy matches it.
 * The create and upgrade handlers compare GetBuildTE_num with vip_BuildTE and then send a build
 * request, open a gem-payment confirm, or show a prompt. A successful request returns through
 * M3UI_onAckBuildUpgradeRst, which records the timer, refreshes the land view and closes the
 * panel. Static GUIDE_ methods let the tutorial locate and press the buttons.
 */
using System.Collections.Generic;

using UnityEngine;

public class M3BaseUpgrade : M3UI2DFrame
{
	/// <summary>
	/// Size given to RequiredList.Init; UpgradeSetRequired fills rows from index 0 and hides every
	/// row left up to this count.
	/// </summary>
	const int RequiredMaxNum = 6;

	public 	DemandList RequiredList;

	public GameObject closeButton;				// 關閉X按鈕
	public GameObject timeGo;					//時間
	public GameObject opUpgrade;				// 升級按鈕
	public GameObject opCreate;					// 建立鈕按鈕
	public GameObject opMaskUI;					//工坊mask

	public GameObject nameGo;					//名稱

	UILabel upgradeBtnText;						// 升級鈕文字
	UILabel createBtnText;						// 建立鈕文字
	UILabel timeCountText;
	UILabel BBnameText;

	/// <summary>
	/// Static, so the latest BuildUpgrade call sets it for every handler and for the static
	/// GUIDE_BaseCanBeUpgrade.
	/// </summary>
	public static int BBID;						// 目前Upgrade這個 mapBudingID
	public static int SiteID;					// 同上
	/// <summary>
	/// Level before the request, 0 for a new building; the ack adds 1 to get the target level and
	/// treats 0 as a first build.
	/// </summary>
	private int BuildNowLevel;					// 目前建築level

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// The tab must be sized before UpgradeSetRequired indexes it.
		RequiredList.Init(RequiredMaxNum);
		InitTabBiaoTi();
		InitButtonClick();
	}

	void InitTabBiaoTi()
	{
		BBnameText = M3CC_LABEL.FindCall_labelX(nameGo, "Label");
		M3CC_LABEL.SetTeLabelScale(BBnameText, M3CC_LABEL.FONT_HEAD_003);

		upgradeBtnText = M3CC_LABEL.FindCall_labelX(opUpgrade, "Label");
		upgradeBtnText.text = mb.GetLangByTag("upgradeBuild");
		M3CC_LABEL.SetTeLabelScale(upgradeBtnText, M3CC_LABEL.FONT_BUTTON);

		timeCountText = M3CC_LABEL.FindCall_labelX(timeGo, "Label");
		M3CC_LABEL.SetTeLabelScale(timeCountText, M3CC_LABEL.FONT_BUFFTIME_001);

		createBtnText = M3CC_LABEL.FindCall_labelX(opCreate, "Label");
		createBtnText.text = mb.GetLangByTag("build");
		M3CC_LABEL.SetTeLabelScale(createBtnText, M3CC_LABEL.FONT_BUTTON);

		// Starts off; M3UI_DOUpdateMaskUI turns it on.
		M3CC_LABEL.SetButtonIcon(opMaskUI, false);
	}
	void InitButtonClick()
	{
		UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;					//關閉X按鈕
		UIEventListener.Get(opUpgrade).onClick = M3UI_onUpgradeHandler;			//升級按鈕
		UIEventListener.Get(opCreate).onClick = M3UI_onCreateHandler;				//建立鈕按鈕
	}

	#region outside
	/// <summary>
	/// The SiteID parameter hides the static field, hence the qualified assignment below.
	/// </summary>
	public void BuildUpgrade(int gID, int SiteID, M3ToolButton.TBS createBy)
	{
		BBID = gID;
		M3BaseUpgrade.SiteID = SiteID;

		UpgradeSetRequired(gID, SiteID);
		UpgradeBiaoTiSet(gID, SiteID);

		M3CC_LABEL.SetButtonIcon(opUpgrade, createBy == M3ToolButton.TBS.TB_upgrade);
		M3CC_LABEL.SetButtonIcon(opCreate, createBy == M3ToolButton.TBS.TB_create);
	}

	public void M3UI_DOUpdateMaskUI()
	{
		M3CC_LABEL.SetButtonIcon(opMaskUI, true);
	}

	public void M3UI_DOUpdateMoveTo()
	{
		// Example: a factory at (100, 50) becomes (100s, 50s) with s = P1_10_SCALE; the pivot then
		// moves to the mask's local position (z set to 0) minus that point.
		Vector3 tempvec3 = FactoryList.GetFactoryPos(BBID, SiteID);
		Vector3 p = new Vector3(Gestures.P1_10_SCALE, Gestures.P1_10_SCALE, 1.0f);
		tempvec3.Scale(p);

		// Touch protection stays on until the move calls TouchProtect_dis on completion.
		M3GameTe.TouchProtect(true);

		Transform tr = opMaskUI.X_GetComponent<Transform>();
		Vector3 nowPos = tr.localPosition;
		nowPos.z = 0.0f;
		Vector3 targetPos = nowPos - tempvec3;
		Gestures.CityMapPivotMoveTo_p1_20(targetPos, M3GameTe.TouchProtect_dis);
	}

	#endregion

	public void UpgradeBiaoTiSet(int gID, int SiteID)
	{
		// Used when gID has no entry in build_app_map.
		string bbname = "resourceBuild5";	// Common
		if (mb.build_app_map.ContainsKey(gID))
		{
			mb_build_app mt = mb.build_app_map[gID];
			bbname = mb.GetLangByTag(mt.szName);
		}

		// An unbuilt site leaves level3 at 0, so the title shows level 0.
		int u32 = mb.PosAndIDToU16(gID, SiteID);

		// 如果建築已經存在
   		int level3 = 0;
		Dictionary<int, Build> dicti = BuildData.s_BuildingMap;

		if (dicti.ContainsKey(u32))
   		{
   			Build build = dicti[u32];
   			level3 = build.byLevel3;
    	}

		//武器工坊 等級
		string str = mb.GetLangByTag("buildNameAndLevel");
		BBnameText.text = string.Format(str, bbname, level3);
	}

	void UpgradeSetRequired(int gID, int SiteID)
	{
		// Keys the player's building map by id and site.
		int u32old = mb.PosAndIDToU16(gID, SiteID);                         // 舊的建築ID

   		int level3old = 0;
		int level3new = 1;
		Dictionary<int, Build> dicti = BuildData.s_BuildingMap;

		if (dicti.ContainsKey(u32old))
   		{
   			Build build = dicti[u32old];
   			level3old = build.byLevel3;
			level3new = build.byLevel3 + 1;
		}

		// The build_map key passes the next level where the site went, so it is keyed by id and
		// level: a level-2 building looks up PosAndIDToU16(gID, 3).
		int u32 = mb.PosAndIDToU16(gID, level3new);                         // 新的建築ID

		// Without a next-level entry nothing here changes, so time and rows keep their earlier
		// values.
		if (mb.build_map.ContainsKey(u32))
		{
			SharedList<int> tmp = SharedList<int>.GetList();

			mb_build mt = mb.build_map[u32];

			int time = M3CC_UNLOCKED.ACCEL_UpgradeTime(mt.nTime);
			timeCountText.text = StringTime.getStringFromSecs(time);

			int idx = 0;
			M3DemandAni[] tab = RequiredList.GetTab();

			// Building 7 takes its requirement from build_core_map for the next level; every other
			// building needs building 7 at level level3new.
			if (mt.nID == 7) {
				mb_build_core mbcore = new mb_build_core();
				mb_build_sp.build_core_map.TryGetValue(level3new, out mbcore);

				if (mbcore.nBuildID > 0) {
					tab[idx].ToBuild_build_core(mbcore.nBuildID, mbcore.nBuildLv);
					idx++;
				}
			} else {
				int IDNEED = 7;
				tab[idx].ToBuild_build(level3new, IDNEED, 1);
				idx++;
			}

			// Index 0 is padding so that the loop index 1–5 is the type passed to ToBuild_gold:
			// metal, oil, silicon, uranium, gold.
			tmp.Add(0);
			tmp.Add(mt.priceMetal);
			tmp.Add(mt.priceOil);
			tmp.Add(mt.priceSilicon);
			tmp.Add(mt.priceUranium);
			tmp.Add(mt.priceGold);

			// Only positive prices get a row. Example: metal 200 and gold 50 fill rows 1 and 2
			// after the building row; rows 3–5 are hidden.
			for (int i = 1; i < 5 + 1; i++)
			{
				if (tmp[i] > 0)
				{
					DemandList.SetDemandCtrl(tab[idx], true);
					tab[idx].ToBuild_gold(i, tmp[i], true);
					idx++;
				}
			}

			// Rows left over after requirements are hidden; a building row and all five resources
			// take the RequiredMaxNum rows of the tab.
			for (; idx < RequiredMaxNum; idx++)
			{
				DemandList.SetDemandCtrl(tab[idx], false);
			}

			// The pooled list goes back only after all reads from it.
			SharedList<int>.PutList(tmp);
		}
	}

	#region CallBack M3UI...

	/// <summary>
	/// Also called by the ack and the guide. Pans the map so the factory, scaled by P0_75_SCALE,
	/// sits at the origin, under touch protection.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)
	{
		FrameOnDismissed();

		DismissPanel();

		Vector3 p = new Vector3(Gestures.P0_75_SCALE, Gestures.P0_75_SCALE, 1.0f);
		Vector3 tempvec3 = FactoryList.GetFactoryPos(BBID, SiteID);
		tempvec3.Scale(p);

		Vector3 zeroPoint = Vector3.zero;
		zeroPoint -= tempvec3;
		M3GameTe.TouchProtect(true);
		Gestures.CityMapPivotMoveTo_p0_75(zeroPoint, M3GameTe.TouchProtect_dis);
	}

	/// <summary>
	/// Returns at once if the site is already built. Below vip_BuildTE it requests level 1;
	/// otherwise, when qwBuildTEID122 is 0, it offers gem payment, else it shows
	/// build_deque_prompt.
	/// </summary>
	void M3UI_onCreateHandler(GameObject o)                       // 建立鈕
	{
		M3CC_LABEL.PlayButtonSound();

		int uBID = mb.PosAndIDToU16(BBID, SiteID);

		Dictionary<int, Build> dicti = BuildData.s_BuildingMap;

		if (dicti.ContainsKey(uBID))
		{
			return;
		}

		int roughProductNum = BuildData.GetBuildTE_num();
		if (roughProductNum < M3CC_vip.vip_BuildTE)
		{
			BuildNowLevel = 0;

			// Set before the request so the result reaches this panel.
			BuildData.onAckBuildUpgradeRst = M3UI_onAckBuildUpgradeRst;
			BuildData.ReqBuildUpgrade(BBID, SiteID, 1);
		}
		else if (ChaID.sData.qwBuildTEID122 == 0)
		{
			M3UI_CostGem_BuildUpgrade(false);
		}
		else
		{
			string msg = mb.GetLangByTag("build_deque_prompt");
			M3UIAck.GO_ack(msg);
		}
	}

	/// <summary>
	/// Mirror of the create handler: returns if the site is unbuilt and requests the current level
	/// plus one.
	/// </summary>
	void M3UI_onUpgradeHandler(GameObject go)         // 升級鈕
	{
		M3CC_LABEL.PlayButtonSound();

		int uBID = mb.PosAndIDToU16(BBID, SiteID);

		// 如果要up的這個 PK
		Dictionary<int, Build> dicti = BuildData.s_BuildingMap;

		if (dicti.ContainsKey(uBID) == false)
		{
			return;
		}

		int roughProductNum = BuildData.GetBuildTE_num();
		if (roughProductNum < M3CC_vip.vip_BuildTE)
		{
			Build build = dicti[uBID];
			BuildNowLevel = build.byLevel3;

			BuildData.onAckBuildUpgradeRst = M3UI_onAckBuildUpgradeRst;
			BuildData.ReqBuildUpgrade(BBID, SiteID, BuildNowLevel + 1);
		}
		else if (ChaID.sData.qwBuildTEID122 == 0)
		{
			M3UI_CostGem_BuildUpgrade(true);
		}
		else
		{
			string msg = mb.GetLangByTag("build_deque_prompt");
			M3UIAck.GO_ack(msg);
		}
	}
	/// <summary>
	/// The upgrade path passes true and gets a depth near M3IslandCenter; the create path uses
	/// DEPTH_TOP3.
	/// </summary>
	void M3UI_CostGem_BuildUpgrade(bool nearBy)
	{
		M3UIConfirm tgly = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();

		if (tgly == null)
		{
			return;
		}

		int cmnCostGem_01 = (int)xd_gameware.GetCmndef(118, 50.0f);
		string str = mb.GetLangByTag("build_event_costgem_tip1");
		string tmpstr = string.Format(str, cmnCostGem_01);

		// Protection is on while the dialog opens; TouchProtect_dis is the first finished
		// callback.
		M3GameTe.TouchProtect(true);
		tgly.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		tgly.AddOnFinished(tgly.M3UI_DOUpdateFader);
		tgly.AddOnFinished(tgly.M3UI_DOUpdateScaler);
		tgly.M3UC_SetChoice((int)UICC.eConfirm);

		tgly.Build(tmpstr, M3UI_PayGemUpgradeCallback);

		float depth = M3UI2DParent.DEPTH_TOP3;
		if (nearBy) {
			depth = M3UI2DParent.GetNearDEPTH<M3IslandCenter>(M3UI2DParent.DEPTH_TOP3);
		}
		tgly.Popup(depth);
	}

	/// <summary>
	/// Reads the cost again and chooses build or upgrade from the building map at confirm time, not
	/// from the button that opened the dialog.
	/// </summary>
	void M3UI_PayGemUpgradeCallback()
	{
		int nowGem = (int)ChaID.sData.nGem13;
		int cmnCostGem_01 = (int)xd_gameware.GetCmndef(118, 50.0f);

		if (nowGem < cmnCostGem_01)
		{
			string msg = mb.GetLangByTag("no enough gems");
			M3UIAck.GO_ack(msg);
		}
		else
		{
			int u32 = mb.PosAndIDToU16(BBID, SiteID);
			// 如果要建立此建築
			if (BuildData.s_BuildingMap.ContainsKey(u32) == false)
			{
				BuildNowLevel = 0;

				BuildData.onAckBuildUpgradeRst = M3UI_onAckBuildUpgradeRst;
				BuildData.ReqBuildUpgradeCostGem(BBID, SiteID, 1);
			}
			// 如果要升級此建築
			else
			{
				// 舊的建築
				Dictionary<int, Build> dicti = BuildData.s_BuildingMap;
				Build build = dicti[u32];
				BuildNowLevel = build.byLevel3;

				BuildData.onAckBuildUpgradeRst = M3UI_onAckBuildUpgradeRst;
				BuildData.ReqBuildUpgradeCostGem(BBID, SiteID, BuildNowLevel + 1);
			}
		}
	}

	/// <summary>
	/// Target level is BuildNowLevel + 1; for a new building SetBuild first adds it at level 0.
	/// BBID above 4 refreshes city land, otherwise mine land. The panel closes before the
	/// deduction, and BBID 6 or 7 notifies the guide.
	/// </summary>
	void M3UI_onAckBuildUpgradeRst(ulong qwTEID, int ms)     // (成功)開始generate
	{
		BuildData.SetTEBuild(BBID, SiteID, qwTEID, BuildNowLevel + 1, ms);

		if (BuildNowLevel == 0)
		{
			BuildData.SetBuild(BBID, SiteID, 0);
		}

		if (BBID > 4)
		{
			M3Cityland.UpdateTime_now(BBID, SiteID);
		}
		else
		{
			M3Mineland.UpdateTime_now(BBID, SiteID);
		}

		M3UI_onCloseGUI(closeButton);

		M3GameTe.Deduct(BBID, BuildNowLevel + 1);
		M3UIMicro.StatsUpdateMicro_now((int)MinstatData.UpgradeBuild);

		if (BBID == 6) {
			M3UIGuide.AckOnGuideWaitingRstEvent();
		} else if (BBID == 7) {
			M3UIGuide.AckOnGuideWaitingRstEvent();
		}
	}
	#endregion

	#region GUIDE
	/// <summary>
	/// True when the button is active and, if it has a UIImageButton, that button is enabled.
	/// </summary>
	bool GUIDE_BuildUpgrade_check()
	{
		bool enable = NGUITools.GetActive(opUpgrade);
		UIImageButton imageBtn = opUpgrade.X_GetComponent<UIImageButton>();

		if (imageBtn != null)
		{
			enable = enable && imageBtn.isEnabled;
		}
		return enable;
	}

	/// <summary>
	/// Null when no panel is found or it sits in background depth; every GUIDE_ method stops on
	/// null.
	/// </summary>
	static M3BaseUpgrade CheckGoto1st()
	{
		M3BaseUpgrade comp = M3UI2DParent.Find<M3BaseUpgrade>();

		if ((comp == null) || comp.DepthInBackground) {
			return null;
		}
		return comp;
	}

	/// <summary>
	/// Empty array when unavailable; otherwise the button's position within its parents, rounded
	/// up: (12.3, -4.7) gives [13, -4].
	/// </summary>
	static public int[] GUIDE_GotoFactoryCreate()
	{
		M3BaseUpgrade comp = CheckGoto1st();
		if (comp == null) {
			return (new int[0]);
		}

		Vector3 pos = GuideData.LocalInParents(comp.opCreate);
		int[] tmp = new int[2];
		tmp[0] = Mathf.CeilToInt(pos.x);
		tmp[1] = Mathf.CeilToInt(pos.y);
		return tmp;
	}

	static public int[] GUIDE_GotoUpgradeButton()
	{
		M3BaseUpgrade comp = CheckGoto1st();
		if (comp == null) {
			return (new int[0]);
		}

		Vector3 pos = GuideData.LocalInParents(comp.opUpgrade);
		int[] tmp = new int[2];
		tmp[0] = Mathf.CeilToInt(pos.x);
		tmp[1] = Mathf.CeilToInt(pos.y);
		return tmp;
	}

	static public int[] GUIDE_GotoCloseButton()
	{
		M3BaseUpgrade comp = CheckGoto1st();
		if (comp == null) {
			return (new int[0]);
		}

		Vector3 pos = GuideData.LocalInParents(comp.closeButton);
		int[] tmp = new int[2];
		tmp[0] = Mathf.CeilToInt(pos.x);
		tmp[1] = Mathf.CeilToInt(pos.y);
		return tmp;
	}

	/// <summary>
	/// Runs the same handler as a click, sound included.
	/// </summary>
	static public void GUIDE_DOBaseCreate()
	{
		M3BaseUpgrade comp = CheckGoto1st();

		if (comp == null) {
			return ;
		}
		comp.M3UI_onCreateHandler(comp.opCreate);
	}

	static public void GUIDE_DOBaseUpgrade()
	{
		M3BaseUpgrade comp = CheckGoto1st();

		if (comp == null) {
			return ;
		}
		comp.M3UI_onUpgradeHandler(comp.opUpgrade);
	}

	static public void GUIDE_DOBaseUpgradeClose()
	{
		M3BaseUpgrade comp = CheckGoto1st();

		if (comp == null) {
			return ;
		}
		comp.M3UI_onCloseGUI(comp.closeButton);
	}

	/// <summary>
	/// Returns 0 only if the panel is available, the site is built, the count is below vip_BuildTE,
	/// the upgrade button is usable, RetryToUpgrade allows the next level, and the current level is
	/// below 3; any other case returns 1.
	/// </summary>
	static public int GUIDE_BaseCanBeUpgrade()
	{
		M3BaseUpgrade comp = CheckGoto1st();

		if (comp == null) {
			return 1;
		}

		bool c = comp.GUIDE_BuildUpgrade_check();
		int level3 = 1;

		int u32 = mb.PosAndIDToU16(BBID, SiteID);
		Dictionary<int, Build> dicti = BuildData.s_BuildingMap;
		if (dicti.ContainsKey(u32) == false) {
			return 1;
		}

		int roughProductNum = BuildData.GetBuildTE_num();

		if (roughProductNum < M3CC_vip.vip_BuildTE)
		{
			Build build = dicti[u32];

			level3 = build.byLevel3;
		}
		else
		{
			return 1;
		}

		bool utmp = M3CC_UNLOCKED.RetryToUpgrade(BBID, SiteID, level3 + 1);

		if ((level3 < 3) && c && utmp) {
			return 0;
		}

		return 1;
	}
	#endregion
}

/// <summary>
/// The three-argument constructor sets UnBuild to 0.
/// </summary>
public class BUILD_SET_ID
{
	public string name;
	public int gID;
	public int SiteID;
	public int UnBuild;

	public BUILD_SET_ID(string n, int i1, int i2, int i3)
	{
		name = n;
		gID = i1;
		SiteID = i2;
		UnBuild = i3;
	}

	public BUILD_SET_ID(string n, int i1, int i2)
	{
		name = n;
		gID = i1;
		SiteID = i2;
		UnBuild = 0;
	}
}

public class BUILD_LOCK_ID
{
	public string s;
	public int level;

	public BUILD_LOCK_ID(string n, int lvl)
	{
		s = n;
		level = lvl;
	}
}

public class BUILD_COL
{
	public Vector2 s;
	public Vector2 c;
	public int at;

	/// <summary>
	/// The first two arguments go to c and the next two to s; at defaults to 0.
	/// </summary>
	public BUILD_COL(float x, float y, float sx, float sy, int a = 0)
	{
		s.x = sx;
		s.y = sy;
		c.x = x;
		c.y = y;
		at = a;
	}
}
