/*
 * Runs the world-map frame. Awake creates pools of marker widgets under the Mark* containers and
 * stores each one in a static array on a Tiled* class, and OnDestroy clears those same arrays and
 * static references. Build requests office and world data until their result callbacks set the
 * matching flags, and recenters the map when GlobeMapLocation.byFastLocation is 1. A click on the
 * tile collider raycasts into the "NGUI-map" layer, stores the tile's map coordinates in static
 * fields and flashes the tile; when the flash ends, the migrate flow runs for a tile missing from
 * TiledStorgeCacheData and the combat flow for a cached one. The static Stats* methods refresh the
 * map only while the frame exists, and most of them also require that it is not in the background.
 */
using System;

using UnityEngine;
using DG.Tweening;


public class M3UIWorld : M3UI2DFrame 
{
	/// <summary>
	/// Published as TiledConst.MyProtect in Init so other code can reach it; OnDestroy resets that
	/// static to null.
	/// </summary>
	public ProtectState			ProtectState;
	/// <summary>
	/// Handed to TiledMarchData.AbTroops in Init and cleared there again in OnDestroy.
	/// </summary>
	public GameObject			Troops;
	public GameObject			MarkHordeBuild;
	public GameObject			MarkSignets;
	public GameObject			MarkSlaves;
	public GameObject			MarkWildmech;
	public GameObject			MarkHordeLine;
	public GameObject			MarkTileTool;
	public GameObject			MarkIndicator;
	public GameObject			TiledCol;
	/// <summary>
	/// A per-frame copy of the bright flash material. It stays null when the resource fails to
	/// load, and it is bound to SOkFader_s on each tile click.
	/// </summary>
	Material 					BrightMaterial = null;
	Material					BrightMechMaterial = null;
	IconAtlasList				STabAtlas = null;
	IconAtlasList				SPostIconAtlas = null;
	public TiledDraggablePanel	GPS;
	/// <summary>
	/// Passed by ref to M3UIPrefs.MarkFader each time Focus0 moves the indicator.
	/// </summary>
	Tweener						MarkUpdown = null;

	/// <summary>
	/// Flashes the clicked tile's city image. The finish callback set on each click decides whether
	/// the migrate flow or the combat flow runs.
	/// </summary>
	FlashOkFader				SOkFader_s = new FlashOkFader();
	/// <summary>
	/// Flashes a wildmech border. Its finish callback restarts the border animation that the click
	/// handler stopped.
	/// </summary>
	FlashOkFader				SMechFader = new FlashOkFader();
	/// <summary>
	/// The last clicked tile's map coordinates. They are static because the fader callbacks that
	/// read them later are static and take no arguments.
	/// </summary>
	static int					SOkFader_Tiled_X;
	static int					SOkFader_Tiled_Y;
	
	/// <summary>
	/// Indexed by the tile's bySubtype4 for byType 1 tiles, so index 0 and index 1 both give
	/// "world_island_1".
	/// </summary>
	static string[] key = {
		"world_island_1",
		"world_island_1",
		"world_island_2",
		"world_island_3",
		"world_island_4",
		"world_island_5",
		"world_island_6",
	};
	/// <summary>
	/// Indexed by bySubtype4 for byType 4 tiles; subtypes 0 and 1 share one tag.
	/// </summary>
	static string[] mechNameStr = {
		"world_mech_1",
		"world_mech_1",
		"world_mech_2",
	};
	/// <summary>
	/// Indexed by bySubtype4 minus 100, clamped at 0. For example, subtype 103 gives index 3,
	/// "capital_airport_3", and subtype 100 gives "kingCapital".
	/// </summary>
	public static string[] kingWarNameStr = {
		"kingCapital",
		"capital_airport_1",
		"capital_airport_2",
		"capital_airport_3",
		"capital_airport_4",
		"kingCapital",
		"kingCapital",
	};
	M3TileTool					mTileTool = null;
	/// <summary>
	/// Unity calls Awake before the frame is used, so every pool and atlas exists before Build or a
	/// click handler runs.
	/// </summary>
	void Awake()
	{
		Init();
	}
	/// <summary>
	/// The static arrays outlive this frame, so each pool filled in Init is cleared here with the
	/// same count it was created with. That leaves null entries rather than references to destroyed
	/// widgets.
	/// </summary>
	void OnDestroy()
	{
		TiledMarchData.AbTroops = null;
		TiledConst.MyProtect = null;
		
		SOkFader_s.Flash1 = null;
		SOkFader_s.Flash2 = null;
		
		SMechFader.Flash1 = null;
		SMechFader.Flash2 = null;

		BrightMaterial = null;
		BrightMechMaterial = null;
		MarkUpdown = null;

		MarkSignets = null;
		MarkSlaves = null;
		MarkWildmech = null;
		MarkHordeBuild = null;
		MarkTileTool = null;
		
		{
			// The count is capital_maxnum, matching the loop in InitTabSignetItem.
			int DIM = TiledConst.capital_maxnum;
			Array.Clear(TiledConst.MySignet, 0, DIM);
		}
		KingsData.CleanUpKingwarChannel();

		{
			// The counts 20, 22, 12 and 58 below match the loop counts in InitTabSlaveItem,
			// InitTabWildmechItem, InitTabHordeBuildItem and InitTabHordeLineItem.
			int DIM = 20;
			Array.Clear(TiledSlave.sStates, 0, DIM);
		}
		{
			int DIM = 22;
			Array.Clear(TiledWildmech.sStates, 0, DIM);
		}
		FortressData.CleanUpAlliesWarChannel();

		{
			int DIM = 12;
			Array.Clear(TiledHordeBuild.sStates, 0, DIM);
		}
		{
			int DIM = 58;
			Array.Clear(TiledHordeLine.sStates, 0, DIM);
		}
		{
			int DIM = TiledConst.capital_maxnum;
			Array.Clear(TiledConst.MyTile, 0, DIM);
		}
		M3TileTool.MyTileTool = null;
		// Resetting this flag makes the next Build call issue ReqGetAllWorld again.
		WorldData.WorldDataFirstUpdateCFalse = false;
		TiledStorgeCacheData.Clear();
		TiledThroneData.Clear();
	}
	/// <summary>
	/// Registered with KingsData.SetOnGetOfficeRst. Once it runs, Build stops requesting the office
	/// data.
	/// </summary>
	static void OnKingsPostFirstUpdateCFalse()
	{
		KingsData.KingsPostFirstUpdateCFalse = true;
	}
	/// <summary>
	/// Registered with WorldData.SetOnGetAllWorldRst. Once it runs, Build stops requesting all
	/// world data.
	/// </summary>
	static void OnWorldDataPostFirstUpdateCFalse()
	{
		WorldData.WorldDataFirstUpdateCFalse = true;
	}
    /// <summary>
    /// Each request is guarded by a flag that only its result callback sets, so every Build call
    /// made before that callback runs sends the request again.
    /// </summary>
    public void Build()
    {
        if (!KingsData.KingsPostFirstUpdateCFalse)
        {
			KingsData.SetOnGetOfficeRst(OnKingsPostFirstUpdateCFalse);
            // The post map is emptied before the request so that the result fills it from scratch.
            KingsData.s_KingsPostMap.Clear();
            KingsData.ReqGetOffice();
        }
		// StatsUpdateWorld_now sets byFastLocation to 1. Both location flags are reset here, so
		// the recenter runs once for each such request.
		if (1 == GlobeMapLocation.byFastLocation)
		{
			GlobeMapLocation.byFocusMid = 0;
			GlobeMapLocation.byFastLocation = 0;

			int x = GlobeMapLocation.PosX;
			int y = GlobeMapLocation.PosY;

			// Marches are cleared before the view moves to the new location.
			TiledMarchData.TroopsMarch_Clear();
			M3GameTe.ToBuildLocation(x, y);
			// When the player is in the borderlands, the guest server id is remembered in
			// sGotoGuestServerId.
			if (TiledStorge.CheckBorderlands())
			{
				TiledStorge.sGotoGuestServerId = ChaID.sGuestServerId;
			}
			GPS.SetLocation(x, y);
		}
		if (!WorldData.WorldDataFirstUpdateCFalse)
        {
			WorldData.SetOnGetAllWorldRst(OnWorldDataPostFirstUpdateCFalse);
            WorldData.ReqGetAllWorld();
        }
	}
	/// <summary>
	/// The atlases must load first, because InitTabSignetItem binds STabAtlas and InitTabSlaveItem
	/// binds SPostIconAtlas; if an atlas fails to load, those widgets receive null.
	/// </summary>
	void Init()
	{
		InitSignetTabAtlas();
		InitPostIconAtlas();
		InitTabSignetItem();
		InitTabSlaveItem();
		InitTabWildmechItem();
		InitTabHordeLineItem();
		InitTabHordeBuildItem();
		InitTabMineralItem();
		InitTabTileTool();

		BrightMatInit();
		BrightMechMatInit();
		TiledMarchData.AbTroops = Troops;
		
		TiledConst.MyProtect = ProtectState;
		ProtectState.Init();
		ProtectStateShortcut.SetProtectStateVis(ProtectState, false);

		// Every tile tap arrives through this single collider; the handler finds the actual tile
		// with a raycast.
		UIEventListener.Get(TiledCol).onClick = M3UI_onTiledHandler;
    }
    void InitSignetTabAtlas()
	{
		// The atlas is instantiated as a child of this frame and looked up again by component. If
		// the prefab fails to load, STabAtlas stays null.
		GameObject obj = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
		if (null == obj)
		{
			return;
		}
		GameObject shared = NGUITools.AddChild(gameObject, obj);
		shared.name = "IconAtlas";
		STabAtlas = shared.X_GetComponent<IconAtlasList>();
    }
    void InitPostIconAtlas()
	{
		GameObject obj = M3CC_LABEL.LoadUI("Icon/PostIconAtlas");
		if (null == obj)
		{
			return;
		}
		GameObject shared = NGUITools.AddChild(gameObject, obj);
		shared.name = "PostIconAtlas";
		SPostIconAtlas = shared.X_GetComponent<IconAtlasList>();
	}
	void InitTabSignetItem()
    {
		GameObject obj = M3CC_LABEL.LoadUI("preload/SignetIcon30");
        // Creates one signet per capital slot and stores it at the same index in
        // TiledConst.MySignet.
        int count = TiledConst.capital_maxnum;
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(MarkSignets, obj);
			HordeSignet shared = go.X_GetComponent<HordeSignet>();

			shared.SetSAtlas(STabAtlas);
			shared.Init();
			M3CC_LABEL.SetSignetIcon(shared, false);
			TiledConst.MySignet[i] = shared;
		}
	}
	void InitTabSlaveItem()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3SlaveState");
        int count = 20;
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(MarkSlaves, obj);
			// D2 pads the index to two digits, so i = 7 gives "SlaveState-07".
			go.name = string.Format("SlaveState-{0:D2}", i);
			SlaveState shared = go.X_GetComponent<SlaveState>();

			shared.BindSAtlas(SPostIconAtlas);
			shared.Init();
			M3CC_LABEL.SetButtonIcon(go, false);
			TiledSlave.sStates[i] = shared;
		}
	}
	void InitTabWildmechItem()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3WildmechState");
        int count = 22;
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(MarkWildmech, obj);
			go.name = string.Format("State-{0:D2}", i);
			WildmechState shared = go.X_GetComponent<WildmechState>();

			shared.Init();
			M3CC_LABEL.SetButtonIcon(go, false);
			TiledWildmech.sStates[i] = shared;
		}
	}
	/// <summary>
	/// This pool is created under the MarkWildmech container and stored in TiledMineral.sStates,
	/// whose length is mineral_maxnum (22).
	/// </summary>
	void InitTabMineralItem()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3MineralState");
        int count = 22;
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(MarkWildmech, obj);
			go.name = string.Format("Mineral-{0:D2}", i);
			MineralState shared = go.X_GetComponent<MineralState>();

			shared.Init();
			M3CC_LABEL.SetButtonIcon(go, false);
			TiledMineral.sStates[i] = shared;
		}
	}
	void InitTabHordeBuildItem()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3HordeBuildState");
        int count = 12;
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(MarkHordeBuild, obj);
			go.name = string.Format("State-{0:D2}", i);
			HordeBuildState shared = go.X_GetComponent<HordeBuildState>();
			shared.Init();
			M3CC_LABEL.SetButtonIcon(go, false);
			TiledHordeBuild.sStates[i] = shared;
		}
	}
	void InitTabHordeLineItem()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3HordeLine");
        int count = 58;
		for (int i = 0; i < count; ++i)
		{
			GameObject go = NGUITools.AddChild(MarkHordeLine, obj);
			go.name = string.Format("State-{0:D2}", i);
			HordeLineState shared = go.X_GetComponent<HordeLineState>();
			shared.Init();
			M3CC_LABEL.SetButtonIcon(go, false);
			TiledHordeLine.sStates[i] = shared;
		}
	}
	/// <summary>
	/// The tile tool is optional. If the prefab is missing, M3TileTool.MyTileTool stays null and
	/// TS_onStartCombatHandler returns before building a tool.
	/// </summary>
	void InitTabTileTool()
	{
		GameObject obj = M3CC_LABEL.LoadUI("M3TileTool");
		if (null == obj)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(MarkTileTool, obj);
		go.name = "M3TileTool";
		M3TileTool shared = go.X_GetComponent<M3TileTool>();

		shared.Init();
		M3CC_LABEL.SetButtonIcon(go, false);
		M3TileTool.MyTileTool = shared;
	}
	void BrightMatInit()
	{
		Material mat = Resources.Load("Mats&Textures/flashTiledBright material") as Material;
		if (null == mat)
		{
			return;
		}
		// Instantiating gives this frame its own copy, so flashing changes that copy and leaves
		// the loaded asset alone.
		BrightMaterial = GameObject.Instantiate(mat) as Material;
	}
	void BrightMechMatInit()
	{
		Material mat = Resources.Load("Mats&Textures/flashMechBright material") as Material;
		if (null == mat)
		{
			return;
		}
		BrightMechMaterial = GameObject.Instantiate(mat) as Material;
	}
	/// <summary>
	/// Finds the UI camera for the clicked object's layer and casts a ray from the current touch
	/// position. The ray reaches up to 20 units and hits only colliders on the "NGUI-map" layer.
	/// </summary>
	void M3UI_onTiledHandler(GameObject go)
    {
        UICamera cam = UICamera.FindCameraForLayer(go.layer);
        if (null == cam)
        {
            return;
        }
		int mask3 = 1 << LayerMask.NameToLayer("NGUI-map");
        Camera camera0 = cam.cachedCamera;
        Vector3 screenpos = UICamera.currentTouch.pos;
        Ray ray = camera0.ScreenPointToRay(screenpos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 20f, mask3)) 
        {
			// The hit collider sits under the slot object, so the slot component is read from the
			// collider's parent.
			TiledStorgeSlot con1 = hit.transform.parent.X_GetComponent<TiledStorgeSlot>();
			if (null == con1)
			{
				return;
			}
			// These coordinates are stored before the callbacks are queued, because each static
			// callback reads them when the flash finishes.
			SOkFader_Tiled_X = con1.mapX;
			SOkFader_Tiled_Y = con1.mapY;
			M3TileTool.TiledSetTileToolState(con1);
			// A tile missing from the cache leads to the transfer and migrate flow; a cached tile
			// leads to the combat flow.
			TiledName tn = TiledStorgeCacheData.GetTiled(con1.mapX, con1.mapY);
			if (null == tn)
			{
				SOkFader_s.SetOnFinished(TS_onTransferHandler, true);
			}
			else
			{
				SOkFader_s.SetOnFinished(TS_onStartCombatHandler, true);
			}
			// While the flash plays, the wildmech border animation is stopped; the SMechFader
			// finish callback replays it for this same slot.
			if(null != con1.WildmechBorder &&
				null != con1.WildmechBorder.Sprite)
			{
				tk2dSprite	wild0 = con1.WildmechBorder.Sprite;
				if(null != wild0)
				{
					con1.WildmechBorder.Stop();
					SMechFader.SetOnFinished
					(
						new EventDelegate.Callback
						(
							() =>
							{
								TiledStorgeSlotShortcut.WildmechBorder_Play(con1);
							}
						),
						true
					);
					SMechFader.BindBright(wild0, BrightMechMaterial);
					M3CC_LABEL.FlashBrightDelegate(SMechFader, 1.57f);
				}
			}
			if((null != con1.cityImg))
			{
				// The city flash starts only when the slot has a city image.
				SOkFader_s.BindBright(con1.cityImg, BrightMaterial);
				M3CC_LABEL.FlashBrightDelegate(SOkFader_s, 1.47f);
			}
        }
    }
	static void TransferBlae()
	{
		int vipLev = 0;
		int k = M3CC_UID.ITEM_MIGRATE;
		if (PropData.s_ItemMap.ContainsKey(k))
		{
			Item item = PropData.s_ItemMap[k];
			vipLev = item.wNum2;
		}
		if (vipLev < 1)
		{
			string text = mb.GetLangByTag("you_need_buy_one_to_move_island");
			M3UIAck.GO_ack(text, null);
			return;
		}
	}
	/// <summary>
	/// On its own server (guest id equal to server id), a horde leader gets the M3CheckFloor popup,
	/// which offers both the migrate and fortress callbacks. Anyone else on their own server is
	/// stopped with a message while assist plus combat counts are above zero; for example, 1 assist
	/// and 0 combats gives 1 and blocks. On a guest server, the flow goes straight to
	/// CheckMigrateCallback.
	/// </summary>
	static void TS_onTransferHandler()
    {
		bool isHordeLeader = ChaID.sGuestServerId == ChaID.sServerId &&
							HordeAnnounce.isHordeLeader(ChaID.szCharName);
		if (isHordeLeader)
		{
			M3CheckFloor w = M3UI2DParent.GetOrCreateFrame<M3CheckFloor>();
			if (null == w)
			{
				return;
			}
			// Touch input is blocked until the frame's first finished callback calls
			// TouchProtect_dis.
			M3GameTe.TouchProtect(true);
			w.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
			w.AddOnFinished(w.M3UI_DOUpdateFader, true);
			w.AddOnFinished(w.M3UI_DOUpdateScaler, true);
			w.SetMigrateCallback(CheckMigrateCallback);
			w.SetFortressCallback(CheckHordeFortressCallback);
			float nextDepth = M3UI2DParent.GetNearDEPTH<M3UIWorld>(M3UI2DParent.DEPTH_TOP3);
			w.Popup(nextDepth);
		}
		else
		{
			if (ChaID.sGuestServerId == ChaID.sServerId)
			{
				//on assist check
				int assiCount = AssistData.GetAssistTeA_num();
				//on action check
				int combatCount = CombatData.GetCombatTeA_num();
				int totalCount = assiCount + combatCount;
				if (totalCount > 0)
				{
					string text = mb.GetLangByTag("ship is out side");
					M3UIAck.GO_ack(text, null);
					return;
				}
			}
			CheckMigrateCallback();
		}
	}
	/// <summary>
	/// Opens the horde build frame at the stored tile; BuildItem is true when the player is the
	/// horde leader. ReqHordeBuildGet is queued only when the alliance war channel for qwHordeID1
	/// is not already active.
	/// </summary>
	static void CheckHordeFortressCallback()
    {
		M3HordeBuildable w = M3UI2DParent.GetOrCreateFrame<M3HordeBuildable>();
		if (null == w)
		{
			return;
		}
		M3HordeBuildable.Build_Tiled_X = SOkFader_Tiled_X;
		M3HordeBuildable.Build_Tiled_Y = SOkFader_Tiled_Y;
		M3HordeBuildable.BuildItem = HordeAnnounce.isHordeLeader(ChaID.szCharName);
		bool cur = FortressData.CheckAlliesWarChannel(HordeAnnounce.qwHordeID1);
		M3GameTe.TouchProtect(true);
		w.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		if (!cur)
		{
			w.AddOnFinished(FortressData.ReqHordeBuildGet, true);
		}
		w.Build(true);
		float nextDepth = M3UI2DParent.GetNearDEPTH<M3UIWorld>(M3UI2DParent.DEPTH_TOP3);
		w.ToSlide(nextDepth);
	}
	/// <summary>
	/// When CheckGotDiscountFalse is true, the discount is requested first and its result callback
	/// opens the migrate frame; otherwise the frame opens at once.
	/// </summary>
	static void CheckMigrateCallback()
    {
		if (M3UIProps.CheckGotDiscountFalse())
		{
			PropData.onAckShopLogRst = M3UI_onAckShopDiscountRst;
			PropData.ReqShopDiscount();
		}
		else
		{
			M3UI_onAckShopDiscountRst();
		}
	}
	static void M3UI_onAckShopDiscountRst()
	{
		M3UIMigrate w = M3UI2DParent.GetOrCreateFrame<M3UIMigrate>();
		if (null == w)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		w.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		w.AddOnFinished(w.M3UI_DOUpdateFader, true);
		w.AddOnFinished(w.M3UI_DOUpdateScaler, true);
		w.Build(SOkFader_Tiled_X, SOkFader_Tiled_Y);
		float nextDepth = M3UI2DParent.GetNearDEPTH<M3UIWorld>(M3UI2DParent.DEPTH_TOP3);
		w.Popup(nextDepth);
	}
	/// <summary>
	/// Runs after the flash, so the tile is looked up again and nothing happens if it has left the
	/// cache. Combat fields are cleared, then filled by byType; position and qwObjID are set for
	/// every type, including types that no branch matches.
	/// </summary>
	static void TS_onStartCombatHandler()
	{
		int cxone = SOkFader_Tiled_X;
		int czero = SOkFader_Tiled_Y;
		TiledName tn = TiledStorgeCacheData.GetTiled(cxone, czero);
		if (null == tn)
		{
			return;
		}
		M3CC_COMBAT.Clear();
		if(1 == tn.byType)
		{
			// byType 1 is the only branch that fills byFarm from the fleet-arrive setting.
			byte	byAutoMigrate = (byte)SettingsData.GetFleetArriveOpen();
			{
				M3CC_COMBAT.CombatType = 3;
				M3CC_COMBAT.ScoutType = 1;
				M3CC_COMBAT.BookObj = 2;
				M3CC_COMBAT.szName = mb.GetLangByTag(key[tn.bySubtype4]);
				M3CC_COMBAT.byLevel = tn.byLevel3;
				M3CC_COMBAT.bySubtype = tn.bySubtype4;
				M3CC_COMBAT.byFarm = byAutoMigrate;
				M3CC_COMBAT.byResByAct = (byte)tn.byBeCapture;
				M3CC_COMBAT.wUseItem1 = 0;
				M3CC_COMBAT.wUseItem2 = 0;
			}
		}
		else if(4 == tn.byType)
		{
			{
				M3CC_COMBAT.CombatType = 10;
				M3CC_COMBAT.ScoutType = 3;
				M3CC_COMBAT.BookObj = 3;
				M3CC_COMBAT.szName = mb.GetLangByTag(mechNameStr[tn.bySubtype4]);
				M3CC_COMBAT.byLevel = tn.byLevel3;
				M3CC_COMBAT.bySubtype = tn.bySubtype4;
				M3CC_COMBAT.byFarm = 0;
				M3CC_COMBAT.byResByAct = 0;
				M3CC_COMBAT.wUseItem1 = 0;
				M3CC_COMBAT.wUseItem2 = 0;
			}
		}
		else if(2 == tn.byType)
		{
			{
				M3CC_COMBAT.CombatType = 1;
				M3CC_COMBAT.ScoutType = 2;
				M3CC_COMBAT.BookObj = 1;
				M3CC_COMBAT.szName = tn.name;
				M3CC_COMBAT.byLevel = tn.byLevel3;
				M3CC_COMBAT.byFarm = 0;
				M3CC_COMBAT.byResByAct = 0;
				M3CC_COMBAT.wUseItem1 = 0;
				M3CC_COMBAT.wUseItem2 = 0;
			}
		}
		else if(3 == tn.byType)
        {
            M3CC_COMBAT.CombatType = 9;
            M3CC_COMBAT.ScoutType = 100;
            M3CC_COMBAT.BookObj = 2;
            // Subtypes below 100 clamp to index 0; for example, 101 - 100 gives 1,
            // "capital_airport_1".
            int kingSub = Mathf.Max(0, tn.bySubtype4 - 100);
            M3CC_COMBAT.sameHorde = HordeAnnounce.isSameHorde(tn.szHordeName);
            M3CC_COMBAT.szName = mb.GetLangByTag(kingWarNameStr[kingSub]);
            M3CC_COMBAT.bySubtype = tn.bySubtype4;
            M3CC_COMBAT.byFarm = 0;
            M3CC_COMBAT.byResByAct = 0;
            M3CC_COMBAT.wUseItem1 = 0;
            M3CC_COMBAT.wUseItem2 = 0;
        }
        else if(5 == tn.byType)
        {
            // Subtype 4 selects combat type 13; every other subtype selects 12.
            if(4 == tn.bySubtype4)
            {
                M3CC_COMBAT.CombatType = 13;
            }
            else
            {
                M3CC_COMBAT.CombatType = 12;
            }
            M3CC_COMBAT.ScoutType = 110;
            M3CC_COMBAT.BookObj = 1;
            M3CC_COMBAT.byLevel = tn.byLevel3;
            M3CC_COMBAT.sameHorde = HordeAnnounce.isSameHorde(tn.szHordeName);
            M3CC_COMBAT.szName = FortressData.GetHordeBuildNas(tn.bySubtype4, tn.bySitePos);
            // The value set here is overwritten by tn.qwObjID after the branches.
            M3CC_COMBAT.qwObjID = 0;
            M3CC_COMBAT.bySubtype = tn.bySubtype4;
            M3CC_COMBAT.byFarm = 0;
            M3CC_COMBAT.byResByAct = 0;
            M3CC_COMBAT.wUseItem1 = 0;
            M3CC_COMBAT.wUseItem2 = 0;
        }
		M3CC_COMBAT.PosX = cxone;
		M3CC_COMBAT.PosY = czero;
		M3CC_COMBAT.qwObjID = tn.qwObjID;

		// The tile tool opens for types 1, 2 and 4, for type 5 only when the subtype is above 0,
		// and for type 3 only when the subtype is 100 or higher. For example, type 3 with subtype
		// 99 gives sub = -1 and no tool.
		if (2 == tn.byType || 1 == tn.byType || 4 == tn.byType)
		{
			M3TileTool mTileTool = M3TileTool.MyTileTool;
			if (null == mTileTool)
			{
				return;
			}
			mTileTool.M3UI_DOUpdateScaler();
			// When net.m_mode is 1, the tool is built with the full tile data; otherwise
			// BuildGuest receives only the coordinates.
			bool serverHost = net.m_mode == 1;
			if (serverHost)
			{
				mTileTool.BuildTool(cxone, czero, tn);
			}
			else
			{
				mTileTool.BuildGuest(cxone, czero);
			}
		}
		else if (5 == tn.byType)
		{
			int sub = tn.bySubtype4;
			if (sub > 0)
			{
				M3TileTool mTileTool = M3TileTool.MyTileTool;
				if (null == mTileTool)
				{
					return;
				}
				mTileTool.M3UI_DOUpdateScaler();
				bool serverHost = net.m_mode == 1;
				if (serverHost)
				{
					mTileTool.BuildTool(cxone, czero, tn);
				}
				else
				{
					mTileTool.BuildGuest(cxone, czero);
				}
			}
		}
		else if(3 == tn.byType)
        {
            int sub = tn.bySubtype4 - 100;
            if (100 == tn.bySubtype4)
            {
                M3TileTool mTileTool = M3TileTool.MyTileTool;
                if(null == mTileTool)
                {
                    return;
                }
                mTileTool.M3UI_DOUpdateScaler();
                bool serverHost = net.m_mode == 1;
                if(serverHost)
                {
                    mTileTool.BuildTool(cxone, czero, tn);
                }
                else
                {
                    mTileTool.BuildGuest(cxone, czero);
                }
            }
            else if(sub > 0)
            {
                M3TileTool mTileTool = M3TileTool.MyTileTool;
                if (null == mTileTool)
                {
                    return;
                }
                mTileTool.M3UI_DOUpdateScaler();
                bool serverHost = net.m_mode == 1;
                if (serverHost)
                {
                    mTileTool.BuildTool(cxone, czero, tn);
                }
                else
                {
                    mTileTool.BuildGuest(cxone, czero);
                }
            }
        }
	}
	/// <summary>
	/// Points the fast location at the player's own position, and Build then recenters the map
	/// there.
	/// </summary>
	public static void StatsUpdateWorld_now()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		GlobeMapLocation.byFastLocation = 1;
		GlobeMapLocation.byFocusMid = 0;
		GlobeMapLocation.PosX = (ChaID.sData.wPosX1);
		GlobeMapLocation.PosY = (ChaID.sData.wPosY2);
		mFrame_world.Build();
	}
	/// <summary>
	/// Unlike StatsVisionTiledUpdate, this refreshes vision even while the frame is in the
	/// background.
	/// </summary>
	public static void StatsSlaveIcon_now()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world)
		{
			return;
		}
		TiledStorge.VisionForceSetUpdate_now();
	}
	public static void StatsVisionTiledUpdate()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		TiledStorge.VisionForceSetUpdate_now();
	}
	public static void StatsCheckOnTiledUpdate()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		mFrame_world.GPS.Storage.SetCheckOnTiledUpdate();
	}
	public static void StatsSlaveIconFalse()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		TiledSlave.TiledSlaveIconFalse();
	}
	/// <summary>
	/// Records the focus tile, then reparents the indicator under the slot at local zero so that it
	/// moves with the slot. MarkFader restarts its tween through MarkUpdown.
	/// </summary>
	void Focus0(TiledStorgeSlot con1)
	{
		GlobeMapLocation.byFocusMid = 1;
		GlobeMapLocation.MidX = (con1.mapX);
		GlobeMapLocation.MidY = (con1.mapY);
		TiledStorge.FocusMarkX = con1.mapX;
		TiledStorge.FocusMarkY = con1.mapY;
		TiledStorge.Mark = MarkIndicator.X_GetComponent<Transform>();
		Transform trans = TiledStorge.Mark;
		trans.parent = con1.transform;
		trans.localPosition = Vector3.zero;
		M3UIPrefs.MarkFader(trans, ref MarkUpdown, true);
	}
	public static void UpdateFocusMark(TiledStorgeSlot con1)
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		mFrame_world.Focus0(con1);
	}
	public static void ForceBeProtected()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world)
		{
			return;
		}
		int xone = (ChaID.sData.wPosX1);
		int ytwo = (ChaID.sData.wPosY2);
		// The player's land counts as protected while nProtectTe75 is above 0.
		bool protectIs = ChaID.sData.nProtectTe75 > 0;
		TiledStorge.ProtectedMyLand(xone, ytwo, protectIs);
	}
	public static void StatsThroneBeProtected()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world)
		{
			return;
		}
		// protectCD takes nTimeout4 only when the kingswar activity exists and its byStatus2 is 3;
		// in every other case it is 0.
		int goId = M3CC_ACTId.k_goto_kingswar;
		int protectCD = 0;
		if (ArenaData.s_ActMap.ContainsKey(goId))
		{
			ActivitySCard kc = ArenaData.s_ActMap[goId];
			if (3 == kc.byStatus2)
			{
				protectCD = kc.nTimeout4;
			}
			else
			{
				protectCD = 0;
			}
		}
		else
		{
			protectCD = 0;
		}
		
		// TiledConst.MySite and TiledConst.MyTile share index i. Sites missing from the cache are
		// skipped, and the protect time is written into each cached site's tile data.
		int DIM_SITE = TiledConst.capital_maxnum;
		for (int i = 0; i < DIM_SITE; ++i)
		{
			int axSite = TiledConst.MySite[i].x;
			int aySite = TiledConst.MySite[i].y;
			TiledName tn = TiledStorgeCacheData.GetTiled(axSite, aySite);
			if (null == tn)
			{
				continue;
			}
			tn.nProtectTe = protectCD;

			TiledStorgeSlot cs = TiledConst.MyTile[i];
			if (null != cs)
			{
				// Sub 0 refreshes the slot as a capital. Sub above 0 refreshes it as an airport
				// and shows or hides the protect display based on protectCD. A negative sub leaves
				// the slot untouched.
				int sub = tn.bySubtype4 - 100;
				if(0 == sub)
				{
					cs.TileSetCapitalStatus(sub, tn);
				}
				else if(sub > 0)
				{
					cs.TileSetAirportStatus(sub, tn);
					if(protectCD > 0)
					{
						cs.M3UI_ProtectedDown(tn);
					}
					else
					{
						cs.M3UI_ProtectedDown_dis();
					}
				}
			}
		}
	}
	public static void TiledSetEscapeKingwarChannel()
	{
		KingsData.TiledEscapeKingwarChannel();
	}
	public static void TiledSetEscapeAlliesWarChannel()
	{
		FortressData.TiledEscapeAlliesWarChannel();
	}
	/// <summary>
	/// Repeats the borderlands check that Build runs before moving to a location.
	/// </summary>
	public static void TiledCheckBorderlandsBackhome()
	{
		if (TiledStorge.CheckBorderlands())
		{
			TiledStorge.sGotoGuestServerId = ChaID.sGuestServerId;
		}
	}
	public static void StatsMarchUnpack_now()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		mFrame_world.GPS.Storage.ToUnpack1();
	}
	public static void StatsKingdomCapital()
	{
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world)
		{
			return;
		}
		// Slot 0 is refreshed with capital status and sub 0; nothing happens when its slot or
		// cached tile is missing.
		int xoffse = TiledConst.MySite[0].x;
		int yoffse = TiledConst.MySite[0].y;
		TiledStorgeSlot	pj = TiledConst.MyTile[0];
		if (null == pj)
		{
			return;
		}
		TiledName tn = TiledStorgeCacheData.GetTiled(xoffse, yoffse);
		if (null == tn)
		{
			return;
		}
		pj.TileSetCapitalStatus(0, tn);
	}
	/// <summary>
	/// Runs the same site loop as StatsThroneBeProtected but leaves protect state alone, then
	/// refreshes troop stats.
	/// </summary>
	public static void TiledSetUnpackOnChannel()
    {
		M3UIWorld mFrame_world = M3UI2DParent.Find<M3UIWorld>();
		if (null == mFrame_world || mFrame_world.DepthInBackground)
		{
			return;
		}
		int DIM_SITE = TiledConst.capital_maxnum;
		for (int i = 0; i < DIM_SITE; ++i)
		{
			int axSite = TiledConst.MySite[i].x;
			int aySite = TiledConst.MySite[i].y;
			TiledName tn = TiledStorgeCacheData.GetTiled(axSite, aySite);
			if (null == tn)
			{
				continue;
			}
			TiledStorgeSlot cs = TiledConst.MyTile[i];
			if (null != cs)
			{
				int sub = tn.bySubtype4 - 100;
				if(0 == sub)
				{
					cs.TileSetCapitalStatus(sub, tn);
				}
				else if(sub > 0)
				{
					cs.TileSetAirportStatus(sub, tn);
				}
			}
		}
		TiledMarchData.UpdateStatsTroops_now();
	}
}
