/*
 * Runs the outdoor city scene. The frame sets up the factory and berth lists, a scroll view and a
 * base tool. Static tables map building images and ship berths to the sprites that static refresh
 * methods push game-state changes into. Bulk refreshes copy the dictionary values into a reusable
 * scratch list before looping. Click handlers go through lock checks and popups, and the GUIDE_
 * methods replay those clicks or return screen coordinates. DemandList builds a column of
 * M3DemandAni rows, and each row shows one requirement as needed against owned, marking a
 * shortage.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 建筑物室外场景的界面
/// </summary>
public class M3Cityland : M3UI2DFrame
{
	public GameObject Fdoodad;
	
	//--------------------------
	public FactoryList Facl;//FactoryList.cs
	public BerthList Fabl;//BerthList.cs
	//--------------------------
	
	private static List<M3BuildImg>		STabIDs_build = new List<M3BuildImg>(10);
	/// <summary>
	/// The key is mb.PosAndIDToU16(building ID, site ID). Every per-building static method below
	/// looks buildings up this way, and a missing key skips the per-building work.
	/// </summary>
	public static Dictionary<int, M3BuildImg>	STabBuildImgs = new Dictionary<int, M3BuildImg>(10);
	//----
	private static List<M3Shipberth>	STabIDs_ship = new List<M3Shipberth>(10);
	/// <summary>
	/// Keyed directly by the ship ID passed to UpdateShipCount_now, with no PosAndIDToU16 packing.
	/// </summary>
	public static Dictionary<int, M3Shipberth>	STabBerthes = new Dictionary<int, M3Shipberth>(10);
	//--------------------------
	private static BUILD_LOCK_ID[] IDs_limit = new BUILD_LOCK_ID[]{
		new BUILD_LOCK_ID("command_finish_tip_3", 3),
		new BUILD_LOCK_ID("command_finish_tip_5", 5),
		new BUILD_LOCK_ID("command_finish_tip_6", 6),
		new BUILD_LOCK_ID("command_finish_tip_7", 7),
		new BUILD_LOCK_ID("command_finish_tip_11", 11),
		new BUILD_LOCK_ID("command_finish_tip_13", 13),
		new BUILD_LOCK_ID("command_finish_tip_30", 30),
		new BUILD_LOCK_ID("command_finish_tip_60", 60)
	};
	
	private M3UIScrollObjects	F_Scroll;
	private DG.Tweening.Tweener StarlabFader;
	private M3BaseTool		F_BaseTool;
	private GameObject mGo;

	#region Mono

	
    void Awake()
    {
		this.Init();
    }
	
	
	/// <summary>
	/// Order matters here. The berth copy and the FactoryList precache run before the two list
	/// Inits, and mGo must be set before ScrollObjectInit searches it. BaseToolInit needs F_Scroll,
	/// because the tool is parented under the scroll object.
	/// </summary>
	void Init()
	{
		M3CC_SHIP_LIST.CopyBerthToList();
		FactoryList.Precache();
		this.Facl.Init();
		this.Fabl.Init();
		
		this.mGo = this.gameObject;
		this.ScrollObjectInit();
		this.BaseToolInit();
	}
	
    void ScrollObjectInit()
    {
		GameObject go = M3CC_LABEL.FindCall_objX(this.mGo,"ScrollObject");
		this.F_Scroll = GCBetter.X_GetComponent<M3UIScrollObjects>(go);
		this.F_Scroll.Init();
		
		// The gap value from M3AreaRoot becomes the scroll view's momentumAmount, so dragging
		// carries on by that amount.
		this.SetDragSvGap(M3AreaRoot.GetSvGap());
		this.F_Scroll.onDragWithinBounds = Gestures.MoveKeepWithinBounds;
    }
	
	public Transform GetScroll()
	{
		return this.F_Scroll.transform;
	}
    
	void SetDragSvGap(float svGapVal)
	{
		// Nothing happens if no M3UIScrollView is found on this object.
		M3UIScrollView sv = GCBetter.X_GetComponent<M3UIScrollView>(this);
		if(sv != null) sv.momentumAmount = svGapVal;
	}
	
	
	void OnDestroy()
	{
		// These FactoryList fields are static and outlive this frame. Clearing them releases the
		// material and prefab references when the scene UI is destroyed.
		FactoryList.grayMaterial = null;
		FactoryList.grayLabelMaterial = null;
		FactoryList.prefab = null;
		FactoryList.starlab = null;
		this.F_Scroll = null;
	}
	
	
	void BaseToolInit()
	{
		GameObject prefab = M3CC_LABEL.LoadUI("M3BaseTool");
		if(null == prefab) return;
		// Adding the tool as a child of the scroll content makes it move with the buildings while
		// scrolling.
		GameObject go = NGUITools.AddChild(this.F_Scroll.gameObject, prefab);
		go.name = "CityBaseTool";
		this.F_BaseTool = GCBetter.X_GetComponent<M3BaseTool>(go);
		this.F_BaseTool.Init();
	}
	
    void OnCityScrollFinished()
    {
		// Nothing happens if the base tool prefab failed to load in BaseToolInit.
		if(null == this.F_BaseTool) return;
		//lock up
		this.F_BaseTool.Cancel();//禁止换建筑
    }
	
	
	public M3BaseTool GetBaseTool()
	{
		return this.F_BaseTool;
	}
	
	
	/// <summary>
	/// Makes building 13, site 1 bob up and down. It is lifted onto sorting order 1, then tweened
	/// 6.12 units up over 1.87 s with yoyo looping. A loop count of -1 repeats forever, so the
	/// building swings between posNow and posNow + (0, 6.12, 0).
	/// </summary>
	void InitStarlabSwim()
	{
		int gID = 13;
        int SiteID = 1;
		int idx = mb.PosAndIDToU16(gID, SiteID);
		if(!STabBuildImgs.ContainsKey(idx)) return;//NotFound
		//Found
		M3BuildImg mbi = STabBuildImgs[idx];
		mbi.img.SortingOrder = 1;
		
		Transform trCached = GCBetter.X_GetComponent<Transform>(mbi);
		Vector3 posNow = trCached.localPosition;
		Vector3 posTo = posNow + new Vector3(0, 6.12f, 0);
		this.StarlabFader = trCached.DOLocalMove(posTo,1.87f);
        this.StarlabFader.SetEase(DG.Tweening.Ease.InOutBack);
        // Uses the fixed update, and the true flag makes the tween independent of Time.timeScale.
        this.StarlabFader.SetUpdate(DG.Tweening.UpdateType.Fixed,true);
        this.StarlabFader.SetLoops(-1,DG.Tweening.LoopType.Yoyo);
        this.StarlabFader.SetAutoKill(true);
		this.StarlabFader.Play();
	}
	
	#endregion
	
	
    /// <summary>
    /// Handles a tap on a city building. The clicked object only has to sit under an M3BuildImg.
    /// Objects with none are ignored.
    /// </summary>
    public static void MCL_onCityBuildHandler(GameObject o)
    {
		
		M3BuildImg mbi = o.GetComponentInParent<M3BuildImg>();
		if(null == mbi) return;
		
		BUILD_SET_ID bIntro = new BUILD_SET_ID(string.Empty,mbi.gID,mbi.SiteId,0);
		// If the building needs a higher command-center level than the current one, only the
		// unlock popup is shown, with no sound and no base tool.
		if(mbi.UnlockGrade > BuildData.commandCenterLevel)
		{
			FactoryFrame.MCL_onUnlockBuildPopo(bIntro);return;
		}
		
		FactoryFrame.FactoryCallback cb = FactoryFrame.MCL_DOCityMapBaseTool;
		M3CC_LABEL.PlayButtonSound();
		// The building flashes and then hands bIntro to MCL_DOCityMapBaseTool through the
		// callback.
		mbi.FlashOkDelegate(cb,bIntro);
    }
	
	
    /// <summary>
    /// Refreshes one building after it is built or upgraded, by cancelling its upgrade effect and
    /// then rebuilding its display.
    /// </summary>
    public static void UpdateBuild_now(int gID,int sID)
    {
		int idx = mb.PosAndIDToU16(gID, sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			mbi.UpgradeTECancel();
			mbi.ToBuild();
		}
		//----------------
		if(gID == 7) //command center
        {
			UnlockBuild_now();
			M3Mineland.UnlockBuild_now();
        }
        if (gID == 6) //shipfactory
        {
			M3UIShipFactory.UnlockShip_now();
        }
    }
	
	
    public static void UpdateTime_now(int gID, int SiteID)
    {
		int idx = mb.PosAndIDToU16(gID, SiteID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			// The IDs are written back onto the image before the refresh, so UpgradeTime_now works
			// with the IDs passed in.
			mbi.gID = gID;
            mbi.SiteId = SiteID;
            mbi.UpgradeTime_now();
		}
    }
	
	
    public static void UpdateProduce_now(int gID, int sID, int propID)
    {
		int idx = mb.PosAndIDToU16(gID, sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			mbi.gID = gID;
			mbi.SiteId = sID;
			// Building type 8 shows a tech-upgrade icon for propID. Every other type shows a
			// production icon.
			if(gID == 8) mbi.SetTechUpgradeIcon(propID);
			else mbi.SetProduceIcon(propID);
		}
    }
	
	
    public static void UpdateTECancel(int gID, int sID)
    {
		int idx = mb.PosAndIDToU16(gID, sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			mbi.UpgradeTECancel();
			mbi.UnGradeCancel();
		}
    }
	
	
	/// <summary>
	/// Re-checks the ten listed building types against the current command-center level.
	/// RefreshGrade runs first so the level read on the next line is current.
	/// </summary>
	public static void UnlockBuild_now()
	{
		M3CC_UNLOCKED.RefreshGrade();
		//-----------------------------------
		int commandCenterLevel = M3CC_UNLOCKED.commandCenterLevel;
		int[] IDs = new int[]{5,6,8,9,10,11,12,13,14,15};
		int nsum = IDs.Length;
		Dictionary<int,mb_build_limit> mMap = mb.build_unlock_map;
		for(int i = 0;i < nsum;i++)
		{
			int gID = IDs[i];
			// In this table the level comes first and the building ID second. Example: at level 3,
			// building 5 looks up PosAndIDToU16(3, 5). Only types with an entry at exactly the
			// current level are checked.
			int idx = mb.PosAndIDToU16(commandCenterLevel,gID);
			if(!mMap.ContainsKey(idx)) continue;
			mb_build_limit mbd = mMap[idx];
			// The limit entry names the real building and site, and these are repacked into the
			// STabBuildImgs key order.
			idx = mb.PosAndIDToU16(mbd.nID,mbd.nPosID);
			if(!STabBuildImgs.ContainsKey(idx)) continue;
			//got u!!
			M3BuildImg mbi = STabBuildImgs[idx];
			mbi.CheckBuildCanBeCreated();
		}
	}
	
	
	/// <summary>
	/// Builds the message from the promptBuildFinish template, with the building's localized name
	/// as {0} and the level as {1}. Then it appends at most one IDs_limit text. Example: level 5
	/// appends command_finish_tip_5, while level 4 appends nothing.
	/// </summary>
	public static void M3CC_UnlockPopo_now(int gID,int commandCenterLevel)
	{
		int csum = IDs_limit.Length;
		mb_build_app app = mb.build_app_map[gID];
		string beheaded1 = mb.GetLangByTag("promptBuildFinish");
		string beheaded2 = mb.GetLangByTag(app.szName);
		string output = string.Format(beheaded1,beheaded2,commandCenterLevel);
		for(int i = 0;i < csum;i++)
		{
			BUILD_LOCK_ID lock_id = IDs_limit[i];
			if(lock_id.level != commandCenterLevel) continue;
			//GOT U!!
			output += mb.GetLangByTag(lock_id.s);
			break;
		}
		M3UIAck.GO_ack(output,null);
	}
	
	
    public static void UpdateShipCount_now(int gShipID)
    {
		if(!STabBerthes.ContainsKey(gShipID)) return;
		//Found
		M3Shipberth mbi = STabBerthes[gShipID];
		mbi.ToBuild();
    }
	
	
	/// <summary>
	/// Refreshes every berth. The values are copied into STabIDs_ship first, so the loop does not
	/// iterate the dictionary itself.
	/// </summary>
	public static void StatsShipCount_now()
	{
		STabIDs_ship.Clear();
		//------------------
        var enumerator = STabBerthes.GetEnumerator();
		while(enumerator.MoveNext())
		{
			STabIDs_ship.Add(enumerator.Current.Value);
		}
		int tsum = STabIDs_ship.Count;
		for(int i = 0;i < tsum;i++)
		{
			M3Shipberth mbi = STabIDs_ship[i];
			mbi.ToBuild();
		}
	}
	
	
	
    public static void MCL_onShipBerthHandler(GameObject go)
    {
		// The sound plays before the berth lookup, so a tap that finds no M3Shipberth still plays
		// it.
		M3CC_LABEL.PlayTankSound();
		
		M3Shipberth share = go.GetComponentInParent<M3Shipberth>();
		if(null == share) return;
		
		M3ShipIntro frame = M3UI2DParent.GetOrCreateFrame<M3ShipIntro>();
		// Touch input is blocked while the popup animates. The first finished callback lifts the
		// block, and the scaler and fader updates are queued after it. All of these are registered
		// before Popup so they are in place when it completes.
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis,true);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler,true);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader,true);
		
		frame.Build(share.AutoSID);
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
		return;
    }
	
	#region SWITCH
	
	/// <summary>
	/// Switches all berths, then all buildings, into their idle state, passing inst through. Both
	/// loops run over scratch copies of the dictionary values.
	/// </summary>
	public void SetIdleInBackground(bool inst)
	{
		STabIDs_ship.Clear();
		var enumerator = STabBerthes.GetEnumerator();
		while(enumerator.MoveNext())
		{
			STabIDs_ship.Add(enumerator.Current.Value);
		}
		int tsum = STabIDs_ship.Count;
		for(int i = 0;i < tsum;i++)
		{
			M3Shipberth mbi = STabIDs_ship[i];
			mbi.ToIdle(inst);
		}
		//----------------
		STabIDs_build.Clear();
		var buildEnumerator = STabBuildImgs.GetEnumerator();
		while(buildEnumerator.MoveNext())
		{
			STabIDs_build.Add(buildEnumerator.Current.Value);
		}
		tsum = STabIDs_build.Count;
		for(int i = 0;i < tsum;i++)
		{
			M3BuildImg mbi = STabIDs_build[i];
			mbi.ToIdle(inst);
		}
	}
	
	#endregion
	
    /// <summary>
    /// Only the two lookup tables are emptied. The scratch lists are cleared again at the start of
    /// every bulk refresh anyway.
    /// </summary>
    public static void M3UI_DOCitylandMap_clear()
    {
		STabBuildImgs.Clear();
		STabBerthes.Clear();
    }
	
	
	/// <summary>
	/// For every building, any running upgrade effect is cancelled before the timer display is
	/// refreshed.
	/// </summary>
	public static void MCL_UpgradeTime_now()
	{
		STabIDs_build.Clear();
		var enumerator = STabBuildImgs.GetEnumerator();
		while(enumerator.MoveNext())
		{
			STabIDs_build.Add(enumerator.Current.Value);
		}
		int tsum = STabIDs_build.Count;
		for(int i = 0;i < tsum;i++)
		{
			M3BuildImg mbi = STabIDs_build[i];
			mbi.UpgradeTECancel();
			mbi.UpgradeTime_now();
		}
	}
	
	
	/// <summary>
	/// Rebuilds every building's display and then re-checks whether it can be created at the
	/// current level.
	/// </summary>
	public static void MCL_UpgradeBuild_now()
	{
		STabIDs_build.Clear();
		var enumerator = STabBuildImgs.GetEnumerator();
		while(enumerator.MoveNext())
		{
			STabIDs_build.Add(enumerator.Current.Value);
		}
		int tsum = STabIDs_build.Count;
		for(int i = 0;i < tsum;i++)
		{
			M3BuildImg mbi = STabIDs_build[i];
			mbi.ToBuild();
			mbi.CheckBuildCanBeCreated();
		}
	}
	
	
	//====GUIDE
	public static int GUIDE_DOCommandCenter()
	{
		// Tutorial hook. It replays a tap on the command center (7, 1) through
		// MCL_onCityBuildHandler, so the lock check still applies. It returns 0 when the building
		// is registered and 1 when it is not.
		int gID = 7;
		int sID = 1;
		int idx = mb.PosAndIDToU16(gID,sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			MCL_onCityBuildHandler(mbi.TeCol.gameObject);
			return 0;
		}
		return 1;
	}
	
	
	/// <summary>
	/// Same as the command-center hook, for building 6, site 1.
	/// </summary>
	public static int GUIDE_DOShipFactory_Open()
	{
		int gID = 6;
		int sID = 1;
		int idx = mb.PosAndIDToU16(gID,sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			MCL_onCityBuildHandler(mbi.TeCol.gameObject);
			return 0;
		}
		return 1;
	}
	
	
	/// <summary>
	/// Same tap replay, for building 13, site 1.
	/// </summary>
	public static int GUIDE_GotoStarlab_Open()
	{
		int gID = 13;
		int sID = 1;
		int idx = mb.PosAndIDToU16(gID,sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			MCL_onCityBuildHandler(mbi.TeCol.gameObject);
			return 0;
		}
		return 1;
	}
	
	
	/// <summary>
	/// Same tap replay, for building 5, site 1.
	/// </summary>
	public static int GUIDE_DOGoldFactory_Open()
	{
		int gID = 5;
		int sID = 1;
		int idx = mb.PosAndIDToU16(gID,sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			MCL_onCityBuildHandler(mbi.TeCol.gameObject);
			return 0;
		}
		return 1;
	}
	
	
	/// <summary>
	/// Returns the pixel position of building 5, site 1 as [x, y], with x rounded up and shifted 10
	/// left. It returns an empty array when the building is not registered.
	/// </summary>
	public static int[] GUIDE_GotoGoldFactory_1st()
	{
		int gID = 5;
		int sID = 1;
		int idx = mb.PosAndIDToU16(gID,sID);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			Vector3 wPix = M3Mineland.LocalToPixel(mbi.gameObject);
			int[] tab = new int[2];
			tab[0] = Mathf.CeilToInt(wPix.x) - 10;
			tab[1] = Mathf.CeilToInt(wPix.y);
			return tab;
		}
		return new int[0];
	}
	
	
	/// <summary>
	/// Always uses site 1. The offsets are added after rounding up. Example: a pixel position of
	/// (100.2, 50.0) with xRel 5 and yRel -3 gives [106, 47].
	/// </summary>
	public static int[] GUIDE_GotoFactory(int kID,int xRel,int yRel)
	{
		int idx = mb.PosAndIDToU16(kID,1);
		if(STabBuildImgs.ContainsKey(idx))
		{
			M3BuildImg mbi = STabBuildImgs[idx];
			Vector3 wPix = M3Mineland.LocalToPixel(mbi.gameObject);
			int[] tab = new int[2];
			tab[0] = xRel + Mathf.CeilToInt(wPix.x);
			tab[1] = yRel + Mathf.CeilToInt(wPix.y);
			return tab;
		}
		return new int[0];
	}
}//end class




/// <summary>
/// Requirement table for a popup. The header labels sit under nameGo, and num rows are spawned from
/// prefab under root.
/// </summary>
[System.Serializable]
public class DemandList
{
	public GameObject nameGo;
	public GameObject root;
	public GameObject prefab;
	
	private M3DemandAni[]	STab = new M3DemandAni[0];
	private UILabel	typeidLabel;
	private UILabel demandLabel;
	private UILabel ownedLabel;
	private IconAtlasList SIconAtlas;
	
	public void Init(int num)
	{
		// The atlas must exist before the rows are created, because each row is bound to
		// SIconAtlas. If the atlas prefab fails to load, the rows are bound to null.
		this.InitIconAtlasList();
		this.InitRequiredTab(num);
		this.InitTabBiaoTi();
	}
	
	void InitRequiredTab(int num)
	{
		float svGap = -30f;
		this.STab = new M3DemandAni[num];
		for(int i = 0;i < num;i++)
		{
			GameObject go = NGUITools.AddChild(this.root,this.prefab);
			go.name = "Required-" + GCBetter.X_IntToString(i);
			
			Transform trCached = go.transform;
			// Rows stack downward 30 units apart. Example: row 2 sits at y = -60.
			trCached.localPosition = new Vector3(0,i * svGap,0);
			
			M3DemandAni s = GCBetter.X_GetComponent<M3DemandAni>(go);
			s.Init();
			s.BindAtlas(SIconAtlas);
			// The row index lets the row show its striped bar on odd rows only.
			s.InSpaceMemo(i);
			this.STab[i] = s;
		}
	}
	
	public M3DemandAni[] GetTab()
	{
		return this.STab;
	}
	
	public static void SetDemandCtrl(M3DemandAni s,bool inst)
	{
		NGUITools.SetActive(s.gameObject,inst);
	}
	
	void InitTabBiaoTi()
	{
		Transform trParent = GCBetter.X_GetComponent<Transform>(this.nameGo);
		
		this.typeidLabel = M3CC_LABEL.FindCall_label(trParent,"typeid");
		this.typeidLabel.text = mb.GetLangByTag("resourceType");
		M3CC_LABEL.SetTeLabelScale(this.typeidLabel,M3CC_LABEL.FONT_DESC_001);
		
		this.demandLabel = M3CC_LABEL.FindCall_label(trParent,"demand");
		this.demandLabel.text = mb.GetLangByTag("resourceRequire");
		M3CC_LABEL.SetTeLabelScale(this.demandLabel,M3CC_LABEL.FONT_DESC_001);
		
		this.ownedLabel = M3CC_LABEL.FindCall_label(trParent,"owned");
		this.ownedLabel.text = mb.GetLangByTag("resourceOwned");
		M3CC_LABEL.SetTeLabelScale(this.ownedLabel,M3CC_LABEL.FONT_DESC_001);
	}
	
	
	void InitIconAtlasList()
	{
		GameObject prefab = M3CC_LABEL.LoadUI("Icon/DemandIconAtlas");
		if(null == prefab) return;
		GameObject go = NGUITools.AddChild(this.root,prefab);
		go.name = "IconAtlasList";
		this.SIconAtlas = GCBetter.X_GetComponent<IconAtlasList>(go);
	}

}//

/// <summary>
/// One requirement row. Each ToBuild_ method fills in the icon, the name, the needed and owned
/// amounts, and the tick or cross sprite, where a cross means needed is greater than owned.
/// </summary>
public class M3DemandAni : MonoBehaviour
{
	private Transform mTrans;
	private UISprite Fullbar;
	public UISprite propIcon;
	public UISprite Full;
	public GameObject gotoBtn;
	private UILabel typeid;
	private UILabel ownedLevel;
	private UILabel propLevel;
	private IconAtlasList mAtlas;
	
	private int mDemandType;
	private int mTypeGoto;
	
	private const int k_demand_res = 1;
	private const int k_demand_prop = 2;
	private const int k_demand_ship = 3;
	/// <summary>
	/// sSpriteImgs and sNames are parallel arrays. Index 0 has no sprite, indices 1 to 5 are the
	/// resources, and index 6 is used by ToBuild_honor.
	/// </summary>
	public static string[] sSpriteImgs = new string[]{string.Empty,"resourse_normal_metal",	"resourse_normal_oil","resourse_normal_silicon","resourse_normal_uranium",	"resourse_normal_gold",		"player_shengwang"};
	public static string[] sNames = new string[]		{"gem",				"metal",							"oil",						"silicon",						"uranium",						"money",							"honor"};
	/// <summary>
	/// Index 0 is used when the requirement is short, index 1 when it is met.
	/// </summary>
	private static string[] sErrors = new string[]{"tool_icon_no","tool_icon_yes"};
	
	public void Init()
	{
		this.mTrans = GCBetter.X_GetComponent<Transform>(this);
		this.Fullbar = M3CC_LABEL.FindCall_img(this.mTrans,"Fullbar");
		
		M3CC_LABEL.SetTeColDepth(this.gotoBtn,-3.5f);
		M3CC_LABEL.SetButtonIcon(this.gotoBtn,false);
		// The go button starts with its icon off. Its collider depth is set to -3.5, and clicks
		// are routed to M3UI_onGotoHandler.
		UIEventListener.Get(this.gotoBtn).onClick = this.M3UI_onGotoHandler;
		
		this.typeid = M3CC_LABEL.FindCall_label(this.mTrans,"typeid");
		M3CC_LABEL.SetTeLabelScale(this.typeid,M3CC_LABEL.FONT_COUNT_004);
		
		this.ownedLevel = M3CC_LABEL.FindCall_label(this.mTrans,"nowLevel");
		M3CC_LABEL.SetTeLabelScale(this.ownedLevel,M3CC_LABEL.FONT_COUNT_004);
		
		this.propLevel = M3CC_LABEL.FindCall_label(this.mTrans,"propLevel");
		M3CC_LABEL.SetTeLabelScale(this.propLevel,M3CC_LABEL.FONT_COUNT_004);
	}
	
	public void InSpaceMemo(int idx)
	{
		// Only odd rows (1, 3, 5, ...) show the Fullbar sprite, which gives alternating stripes.
		M3CC_LABEL.SetTeIconInst(this.Fullbar,idx % 2 == 1);
	}

	
    void M3UI_onGotoIslandCenterGUI()
    {
		M3IslandCenter frame = M3UI2DParent.GetOrCreateFrame<M3IslandCenter>();
		if(null == frame) return;
		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis,true);
		frame.AddOnSlideTo(this.M3UI_onGotoGuideIslandMine,true);
		
		frame.Build();
		frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
    }
	
    /// <summary>
    /// Money (type 5) maps to mine 1, and every other resource maps to its type plus one. Example:
    /// type 1 maps to mine 2.
    /// </summary>
    void M3UI_onGotoGuideIslandMine()
    {
		M3IslandCenter frame = M3UI2DParent.Find<M3IslandCenter>();//
		if(null == frame) return;
        if (mTypeGoto == k_demand_res)
        {
			if(mDemandType == 5)
			{
				M3IslandCenter.GUIDE_GotoIslandMine_Open(1);//idx + space,res = 1
				return;
			}
			else
			{
                M3IslandCenter.GUIDE_GotoIslandMine_Open(mDemandType + 1);//idx + space,res = 1
				return;
			}
        }
    }
	
	void M3UI_onGotoHandler(GameObject go)
	{
		// Only ToBuild_gold and ToBuild_prop set mDemandType and mTypeGoto. The other ToBuild_
		// methods leave them as last set, and type 0 does nothing.
		if(mDemandType == 0) return;
		float depth = M3UI2DParent.DEPTH_TOP3;
        if (mTypeGoto == k_demand_res)//GOTO RES
        {
            // Resource types 1 to 5 open the resource source screen, and larger values fall
            // through to the prop check.
            int MAX_RES = 6;
            if (mDemandType < MAX_RES)
            {
                M3ObtainIntro.M3UI_ToBuild_res(mDemandType, depth);
                return;
            }
        }
		if (mTypeGoto == k_demand_prop)//GOTO PROP
        {
            M3ObtainIntro.M3UI_ToBuild_prop(mDemandType, depth);
            return;
        }
	}
	
	public void BindAtlas(IconAtlasList atlas)
	{
		this.mAtlas = atlas;
	}
	
	public void ToBuild_gold(int id,int n,bool checkGoto)
	{
		// The owned amounts are indexed like sNames. Index 0 is a zero placeholder, so id is read
		// in the range 0 to 5, and id 0 always shows zero owned.
		SharedList<int> tab = SharedList<int>.GetList();
		tab.Add(0);
		tab.Add((int)ChaID.sData.nMetal15);//nMetal15
		tab.Add((int)ChaID.sData.nOil16);//nOil16
		tab.Add((int)ChaID.sData.nSilicon17);//nSilicon17
		tab.Add((int)ChaID.sData.nUranium18);//nUranium18
		tab.Add((int)ChaID.sData.nGold14);//nGold14
		////-------------------------
		this.mAtlas.SetSprite(this.propIcon,sSpriteImgs[id]);
		M3CC_LABEL.SetTeIconInst(this.propIcon,true);
		this.mDemandType = id;
		this.mTypeGoto = k_demand_res;
		this.typeid.text = mb.GetLangByTag(sNames[id]);
		this.propLevel.text = Currency.get_dot_2(n);
		this.ownedLevel.text = Currency.get_dot_2(tab[id]);
		// With checkGoto set, the go button icon follows the shortage. Otherwise it stays hidden.
		if(checkGoto) this.SetGotoFullSprite(n > tab[id]);
		else this.SetFullSprite(n > tab[id]);
		// The pooled list is returned only after the last tab[id] read above.
		SharedList<int>.PutList(tab);
	}
	
	void SetGotoFullSprite(bool inst)
	{
		// When inst is true there is a shortage. That selects sErrors[0] and turns the go button
		// icon on.
		int idx = inst ? 0 : 1;
		this.Full.spriteName = sErrors[idx];
		this.Full.MakePixelPerfect();
		M3CC_LABEL.SetButtonIcon(this.gotoBtn,inst);
	}
	
	void SetFullSprite(bool inst)
	{
		int idx = inst ? 0 : 1;
		this.Full.spriteName = sErrors[idx];
		this.Full.MakePixelPerfect();
		// Unlike SetGotoFullSprite, this always hides the go button icon, whatever the shortage.
		M3CC_LABEL.SetButtonIcon(this.gotoBtn,false);
	}
	
	/// <summary>
	/// The requirement is compared with the player's honor level. Both numbers are shown through
	/// the gradeDesc1 template.
	/// </summary>
	public void ToBuild_honor(int n)
	{
		int nowHonorIcon = ChaID.sData.byHonorLevel10;
		this.mAtlas.SetSprite(this.propIcon,sSpriteImgs[6]);
		M3CC_LABEL.SetTeIconInst(this.propIcon,true);
		this.typeid.text = mb.GetLangByTag(sNames[6]);
		
		string langDesc = mb.GetLangByTag("gradeDesc1");
		this.propLevel.text = string.Format(langDesc,n);
		this.ownedLevel.text = string.Format(langDesc,nowHonorIcon);
		this.SetFullSprite(n > nowHonorIcon);
	}
	
	
	
	public void ToBuild_build(int level,int gID,int sID)
	{
		M3CC_LABEL.SetTeIconInst(this.propIcon,false);
		// The current level stays 0 when the building at (gID, sID) is not in
		// BuildData.s_BuildingMap, so any level of 1 or more shows as short.
		int nowLevel = 0;
		int idx = mb.PosAndIDToU16(gID,sID);
		Dictionary<int,Build> sMap = BuildData.s_BuildingMap;
        if (sMap.ContainsKey(idx))
        {
            Build mStruct = sMap[idx];
            nowLevel = (int)mStruct.byLevel3;
        }
		
		string langDesc = mb.GetLangByTag("gradeDesc1");
		this.propLevel.text = string.Format(langDesc,level);
		this.ownedLevel.text = string.Format(langDesc,nowLevel);
		
		if(mb.build_app_map.ContainsKey(gID))
		{
			mb_build_app app = mb.build_app_map[gID];
			this.typeid.text = mb.GetLangByTag(app.szName);
		}
		else this.typeid.text = string.Empty;
		this.SetFullSprite(level > nowLevel);
	}
	
	//=====
	
	
	public void ToBuild_prop(int gID,int n,bool checkGoto)
	{
		// An item missing from PropData.s_ItemMap counts as 0 owned.
		int numNow = 0;
		if(mb.item_app_map.ContainsKey(gID))
		{
			mb_item_app app = mb.item_app_map[gID];
			this.mAtlas.SetSprite(this.propIcon,app.szIconAddr);
			M3CC_LABEL.SetTeIconInst(this.propIcon,true);
			this.typeid.text = mb.GetLangByTag(app.szName);
			// The go button is kept only when the caller asked for it and the item has a source
			// description.
			bool hopeFulgoto = !string.IsNullOrEmpty(app.szSrcDesc);
			checkGoto = hopeFulgoto && checkGoto;
		}
		else
		{
			// For an unknown item, the icon is left as it was and the goto is turned off.
			this.typeid.text = string.Empty;
			checkGoto = false;
		}
		// These fields are set even for an unknown item, so the handler can still open the prop
		// source for gID.
		this.mTypeGoto = k_demand_prop;
		this.mDemandType = gID;
		if(PropData.s_ItemMap.ContainsKey(gID))
		{
			numNow = (int)PropData.s_ItemMap[gID].wNum2;
		}
		this.propLevel.text = Currency.getCurrencyFormat(n);
		this.ownedLevel.text = Currency.get_dot_2(numNow);
		if(checkGoto) this.SetGotoFullSprite(n > numNow);
		else this.SetFullSprite(n > numNow);
	}
	
	public void ToBuild_ship(int nShipID, int n)
	{
		if(mb.ship_app_map.ContainsKey(nShipID))
		{
			mb_ship_app app = mb.ship_app_map[nShipID];
			this.typeid.text = mb.GetLangByTag(app.szName);
			this.mAtlas.SetSprite(this.propIcon,app.szIconAddr);
			M3CC_LABEL.SetTeIconInst(this.propIcon,true);
		}
		else this.typeid.text = string.Empty;
		
		// A ship missing from ShipData.s_ShipMap counts as 0 owned.
		int numNow = 0;
		if(ShipData.s_ShipMap.ContainsKey(nShipID))
		{
			numNow = (int)ShipData.s_ShipMap[nShipID].wNum2;
		}
		this.ownedLevel.text = Currency.get_dot_2(numNow);
		this.propLevel.text = Currency.getCurrencyFormat(n);
		this.SetFullSprite(n > numNow);
	}
	
	
	/// <summary>
	/// The ship table is checked first, so an ID present in both tables is shown as a ship. An ID
	/// present in neither leaves the row unchanged.
	/// </summary>
	public void ToBuild_boost(int propID,int n,bool checkGoto)
	{
		if(mb.ship_app_map.ContainsKey(propID))
		{
			this.ToBuild_ship(propID,n);
			return;
		}
		if(mb.item_app_map.ContainsKey(propID))
		{
			this.ToBuild_prop(propID,n,checkGoto);
			return;
		}
		return;
	}
	
	/// <summary>
	/// Same dispatch as ToBuild_boost.
	/// </summary>
	public void ToBuild_mech(int propID,int n,bool checkGoto)
	{
		if(mb.ship_app_map.ContainsKey(propID))
		{
			this.ToBuild_ship(propID,n);
			return;
		}
		if(mb.item_app_map.ContainsKey(propID))
		{
			this.ToBuild_prop(propID,n,checkGoto);
			return;
		}
		return;
	}
	
	public void ToBuild_fortress(int level)
	{
		M3CC_LABEL.SetTeIconInst(this.propIcon,false);
		// The fortress name always comes from horde building entry 1. The comparison is against
		// the highest fortress level.
		int beheaded = 1;
		int maxLevel = FortressData.GetMaxFortressLevel();
		string langDesc = mb.GetLangByTag("gradeDesc1");
		this.propLevel.text = string.Format(langDesc,level);
		this.ownedLevel.text = string.Format(langDesc,maxLevel);
		if(mb_fortress.horde_build_app_map.ContainsKey(beheaded))
		{
			mb_horde_build_app app = mb_fortress.horde_build_app_map[beheaded];
			this.typeid.text = mb.GetLangByTag(app.name);
		}
		else this.typeid.text = string.Empty;
		this.SetFullSprite(level > maxLevel);
	}
	
	public void ToBuild_horde_member(int n)
	{
		M3CC_LABEL.SetTeIconInst(this.propIcon,false);
		this.typeid.text = mb.GetLangByTag("alliance_scene_member_num");
		this.propLevel.text = string.Format("{0}",n);
		this.ownedLevel.text = string.Format("{0}",HordeAnnounce.byNum);
		// Compares the required member count with HordeAnnounce.byNum. Both numbers are printed
		// plainly, without currency formatting.
		this.SetFullSprite(n > HordeAnnounce.byNum);
	}
	
	public void ToBuild_horde_power(int n)
	{
		M3CC_LABEL.SetTeIconInst(this.propIcon,false);
		this.typeid.text = mb.GetLangByTag("alliance_power");
		string powe = Currency.get_dot_2(n);
		this.propLevel.text = string.Format("{0}",powe);
		powe = Currency.get_dot_2(HordeAnnounce.nPower);
		this.ownedLevel.text = string.Format("{0}",powe);
		// The required power and the current power both go through Currency.get_dot_2 before
		// display.
		this.SetFullSprite(n > HordeAnnounce.nPower);
	}
	

	public void ToBuild_build_core(int gID,int n)
	{
		M3CC_LABEL.SetTeIconInst(this.propIcon,false);
		// The needed level is compared with the level from M3CC_MISSION.GetBuildLevel, and both
		// are shown through gradeDesc1.
		mb_build_app app = mb.build_app_map[gID];
		this.typeid.text = mb.GetLangByTag(app.szName);

		string langDesc = mb.GetLangByTag("gradeDesc1");
		this.propLevel.text = string.Format(langDesc,n);
		int nowLevel = M3CC_MISSION.GetBuildLevel(gID);
		this.ownedLevel.text = string.Format(langDesc,nowLevel);

		this.SetFullSprite(n > nowLevel);
	}
	
}
