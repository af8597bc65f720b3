/*
 * Full-screen frame showing the guest server's region of the world map: fire walls, mine belts,
 * neighbour server labels, the king's name and a protection countdown. Awake builds all child
 * objects and binds the handlers, and ToBuild refreshes texts and markers for
 * ChaID.sGuestServerId. Tapping the belt raycasts into the map, converts the hit to tile
 * coordinates, closes the frame and jumps the search view there; the GPS button jumps to the
 * player's own land. The server-map handler opens M3WorldServer above this frame, fades this one
 * back, and brings it to the front when that frame closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using xys.UI;
using xd;
using TileProtocol;

public class M3WorldBelt : M3UI2DFrame
{
	#region UI transform --
	public GameObject botToRight;
	public GameObject botToLeft;
	public GameObject topToRight;
	public GameObject topToLeft;
	public GameObject gpsMineBelt;
	public GameObject gpsResText;
	public GameObject colorMaskBelt;
	public GameObject BoxColInst;
	
	public GameObject ButtonGroup;
	public GameObject TouchBelt;
	public GameObject BiaoTiText;
	public GameObject ArrowGroup;
	public GameObject gpsMyLand;
	public UICheckbox CheckResStatus;
	#endregion
	#region UI member -
	private GameObject closeButton;
	private GameObject serverButton;
	private GameObject proTeState;
	private UILabel serverNameLabel;
	private UILabel kingsNameLabel;
	private UILabel protectLabel;
	private UILabel promptText1;
	private UILabel promptText2;
	private UILabel promptText3;
	private UILabel promptText4;
	private UILabel promptText5;
	private GameObject edgeBotLeft;
	private GameObject edgeBotRight;
	private GameObject edgeTopLeft;
	private GameObject edgeTopRight;
	private UILabel sBotLeftLabel;
	private UILabel sBotRightLabel;
	private UILabel sTopLeftLabel;
	private UILabel sTopRightLabel;
	private M3UIScrollObjects F_Scroll;
	#endregion
	
	#region	awake	-
	private void Awake()
	{
		Init();
	}
	#endregion
	#region init	-
	private void Init()
	{
		InitBottomToRight();
		InitBottomToLeft();
		InitTopToLeft();
		InitTopToRight();
		InitColorMineBelt();
		InitGUIButton();
		InitTabBiaoTi();
		InitTabResText();
		InitTabEdgeText();
		// The scroll component is optional: when it is missing, drag setup is skipped and the rest
		// of the frame still works.
		InitDragSvGap();
	}
	#endregion
	#region - InitGUIButton -
	private	void	InitGUIButton()
	{
		GpsMyLoc = M3CC_LABEL.FindCall_objX(gpsMyLand, "loc");
		// GpsMyLoc is the "loc" child of gpsMyLand; clicking it jumps to the player's stored
		// position.
		UIEventListener.Get(GpsMyLoc).onClick = M3UI_onGpsMyLandHandler;
		
		closeButton = M3CC_LABEL.FindCall_objX(ButtonGroup, "closeButton");
		UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
		UIEventListener.Get(BoxColInst).onClick = M3UI_onBeltColInstHandler;
		// Toggling the checkbox shows or hides the color mask and the resource prompts together,
		// both following the checkbox value.
		EventDelegate.Set(CheckResStatus.onChange, M3UI_onCheckResStatusChange);
	}
	#endregion
	#region - InitDragSvGap	-
	private	void	InitDragSvGap()
	{
		F_Scroll = TouchBelt.GetComponent<M3UIScrollObjects>();
		if (null == F_Scroll)
		{
			return;
		}
		F_Scroll.Init();
		F_Scroll.SetDragSvGap(M3CC_LABEL.GetSvGap());
	}
	#endregion
	#region - InitTabResText	-
	private	void	InitTabResText()
	{
		// Each of the five prompts gets its localized text once here; prompt path number and
		// language tag number match one to one.
		promptText1 = M3CC_LABEL.FindCall_labelX(gpsResText, "prompt-1/Label");
		promptText1.text = mb.GetLangByTag("resource_belt_prompt_1");
		M3CC_LABEL.SetTeLabelScale(promptText1, M3CC_LABEL.FONT_COUNT_005);
		
		promptText2 = M3CC_LABEL.FindCall_labelX(gpsResText, "prompt-2/Label");
		promptText2.text = mb.GetLangByTag("resource_belt_prompt_2");
		M3CC_LABEL.SetTeLabelScale(promptText2, M3CC_LABEL.FONT_COUNT_005);
		
		promptText3 = M3CC_LABEL.FindCall_labelX(gpsResText, "prompt-3/Label");
		promptText3.text = mb.GetLangByTag("resource_belt_prompt_3");
		M3CC_LABEL.SetTeLabelScale(promptText3, M3CC_LABEL.FONT_COUNT_005);
		
		promptText4 = M3CC_LABEL.FindCall_labelX(gpsResText, "prompt-4/Label");
		promptText4.text = mb.GetLangByTag("resource_belt_prompt_4");
		M3CC_LABEL.SetTeLabelScale(promptText4, M3CC_LABEL.FONT_COUNT_005);
		
		promptText5 = M3CC_LABEL.FindCall_labelX(gpsResText, "prompt-5/Label");
		promptText5.text = mb.GetLangByTag("resource_belt_prompt_5");
		M3CC_LABEL.SetTeLabelScale(promptText5, M3CC_LABEL.FONT_COUNT_005);
	}
	#endregion
	#region - InitTabEdgeText	-
	private	void	InitTabEdgeText()
	{
		edgeTopLeft = M3CC_LABEL.FindCall_objX(ArrowGroup, "TextTopLeft"); 
		// All four edge markers start hidden; SetMapToNeighour later shows only those whose
		// neighbour server exists and is open.
		M3CC_LABEL.SetButtonIcon(edgeTopLeft, false);
		
		edgeTopRight = M3CC_LABEL.FindCall_objX(ArrowGroup, "TextTopRight"); 
		M3CC_LABEL.SetButtonIcon(edgeTopRight, false);
		
		edgeBotLeft = M3CC_LABEL.FindCall_objX(ArrowGroup, "TextBotLeft"); 
		M3CC_LABEL.SetButtonIcon(edgeBotLeft, false);
		
		edgeBotRight = M3CC_LABEL.FindCall_objX(ArrowGroup, "TextBotRight"); 
		M3CC_LABEL.SetButtonIcon(edgeBotRight, false);
		
		// The labels are looked up inside the edge objects, so those fields must be set first, as
		// above.
		sBotLeftLabel = M3CC_LABEL.FindCall_labelX(edgeBotLeft, "Label");
		M3CC_LABEL.SetTeLabelScale(sBotLeftLabel, M3CC_LABEL.FONT_MEMO_LABEL);
		
		sBotRightLabel = M3CC_LABEL.FindCall_labelX(edgeBotRight, "Label");
		M3CC_LABEL.SetTeLabelScale(sBotRightLabel, M3CC_LABEL.FONT_MEMO_LABEL);
		
		sTopLeftLabel = M3CC_LABEL.FindCall_labelX(edgeTopLeft, "Label");
		M3CC_LABEL.SetTeLabelScale(sTopLeftLabel, M3CC_LABEL.FONT_MEMO_LABEL);
		
		sTopRightLabel = M3CC_LABEL.FindCall_labelX(edgeTopRight, "Label");
		M3CC_LABEL.SetTeLabelScale(sTopRightLabel, M3CC_LABEL.FONT_MEMO_LABEL);
	}
	#endregion
	#region - InitTabBiaoTi	-
	private	void	InitTabBiaoTi()
	{
		serverNameLabel = M3CC_LABEL.FindCall_labelX(BiaoTiText, "ServerId/Label");
		M3CC_LABEL.SetTeLabelScale(serverNameLabel, M3CC_LABEL.FONT_MEMO_004);
		
		kingsNameLabel = M3CC_LABEL.FindCall_labelX(BiaoTiText, "KingsName/Label");
		M3CC_LABEL.SetTeLabelScale(kingsNameLabel, M3CC_LABEL.FONT_MEMO_004);
		
		protectLabel = M3CC_LABEL.FindCall_labelX(BiaoTiText, "ProtectState/Label");
		M3CC_LABEL.SetTeLabelScale(protectLabel, M3CC_LABEL.FONT_MEMO_005);
		proTeState = M3CC_LABEL.FindCall_objX(BiaoTiText, "ProtectState");
		
		GameObject go = M3CC_LABEL.FindCall_objX(BiaoTiText, "ServerId/flag");
		// The flag sprite is filled later by SetKingdomFlag in ToBuild.
		flagSprite = go.GetComponent<UISprite>();
	}
	private	UISprite flagSprite;
	#endregion
	#region click CloseGUI
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// FrameOnDismissed runs before DismissPanel, in the same order as the static close path
		// below.
		FrameOnDismissed();
		DismissPanel();
	}
	/// <summary>
	/// Close path for callers without a reference; it does nothing when no belt frame is open.
	/// </summary>
	public static void M3UI_CheckFrameOnDis()
	{
		M3WorldBelt tThis = M3UI2DParent.Find<M3WorldBelt>();
		if (null == tThis)
		{
			return;
		}
		tThis.FrameOnDismissed();
		tThis.DismissPanel();
	}
	#endregion
	private void M3UI_onCheckResStatusChange()
	{
		M3CC_LABEL.SetButtonIcon(colorMaskBelt, CheckResStatus.value);
		M3CC_LABEL.SetButtonIcon(gpsResText, CheckResStatus.value);
	}
	#region goto
	private const string sTagCapital = "TagCapital";
	/// <summary>
	/// Click handler for the belt collider. It casts a ray of length 10 from the touch point
	/// against the NGUI-belt layer only, and a miss does nothing. A hit on an object tagged
	/// TagCapital jumps to map_ccp on both axes. Any other hit is turned into tile coordinates
	/// relative to the belt's local position.
	/// </summary>
	private void M3UI_onBeltColInstHandler(GameObject go)
	{
		if (null == M3UIRoot.sSceneRoot)
		{
			return;
		}
		UICamera tCam = UICamera.FindCameraForLayer(go.layer);
		if (null == tCam)
		{
			return;
		}
		// Builds a mask with only the NGUI-belt layer's bit set, so other layers are ignored by
		// the raycast.
		int layer1 = 1 << LayerMask.NameToLayer("NGUI-belt");
		Vector3 touchPos = UICamera.currentTouch.pos;
		Ray ray = tCam.cachedCamera.ScreenPointToRay(touchPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10, layer1))
		{
			int cc = TiledConst.map_ccp;
			int locX = cc;
			int locY = cc;
			if (0 != String.Compare(hit.transform.tag, sTagCapital))
			{
				Vector3 scale1 = M3UIRoot.sSceneRoot.transform.localScale;
				// The hit point is divided by the scene root's scale to bring it back into the
				// belt's unscaled units before the belt offset is subtracted.
				Vector3 around2 = Gestures.DividePoint(hit.point, scale1);
				around2.z = 0;
				
				// Tile width 1.01 and half that as height form the isometric grid;
				// CheckLocateMyLand uses the same constants for the opposite mapping.
				float tileSX = 1.01f;
				float tileSY = tileSX * 0.5f;
				Vector3 curpos3 = TouchBelt.transform.localPosition;
				curpos3.z = 0f;
				Vector3 relative4 = around2 - curpos3;
				float locX_f = relative4.x / tileSX;
				float locY_f = relative4.y / tileSY;
				// Inverse of CheckLocateMyLand: a point 1.01 right of the belt origin at y 0 gives
				// locX_f 1 and locY_f 0, so locX = cc+1 and locY = cc-1.
				locX = cc + Mathf.CeilToInt(locX_f - locY_f);
				locY = cc + Mathf.CeilToInt(-locY_f - locX_f);

				// Both axes are clamped to 0..900.
				locX = Mathf.Min(900, Mathf.Max(0, locX));
				locY = Mathf.Min(900, Mathf.Max(0, locY));
			}
			// The frame closes before the jump. closeButton is only the sender argument, which
			// M3UI_onCloseGUI does not read.
			M3UI_onCloseGUI(closeButton);

            // if we are going to another world/server we need to set GuestServerId to map to correctly
            // in M3UISearch.StatsToLocation
            if (TiledStorge.CheckBorderlands())
            {
                TiledStorge.sGotoGuestServerId = ChaID.sGuestServerId;
            }

			// Both calls take the same tile coordinates: first StatsToLocation, then SetMidFocus1.
			M3UISearch.StatsToLocation(locX, locY);
			M3UISearch.SetMidFocus1(locX, locY);
		}
	}
	private	GameObject	GpsMyLoc;
	private void M3UI_onGpsMyLandHandler(GameObject go)
	{
		// The player's stored position. ToBuild hides this button whenever the guest server
		// differs from the player's own server.
		int ccp_x = ChaID.sData.wPosX1;
		int ccp_y = ChaID.sData.wPosY2;
		M3UI_onCloseGUI(closeButton);

        // if we are going to another world/server we need to set GuestServerId to map to correctly
        // in M3UISearch.StatsToLocation
        if (TiledStorge.CheckBorderlands())
        {
            TiledStorge.sGotoGuestServerId = ChaID.sGuestServerId;
        }

		M3UISearch.StatsToLocation(ccp_x, ccp_y);
		M3UISearch.SetMidFocus1(ccp_x, ccp_y);
	}
	#endregion
	/// <summary>
	/// Touch input is blocked while M3WorldServer loads. Finish callbacks lift the block, fade this
	/// belt back and update the server frame's fader, and when the server frame closes,
	/// TakeBeltFront pops this belt at DEPTH_TOP1. The server frame is parented under the scene
	/// root.
	/// </summary>
	private void M3UI_onServerMapGUI(GameObject go)
	{
		Transform pLoadRoot = M3UIRoot.sSceneRoot.transform;
		M3WorldServer tFrame = M3UI2DParent.GetOrCreateFrame<M3WorldServer>(pLoadRoot);
		if (null == tFrame)
		{
			return;
		}
		//The panel is loading...
		M3GameTe.TouchProtect(true);
		tFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		tFrame.AddOnFinished(TakeBeltBack, true);
		tFrame.AddOnFinished(tFrame.M3UI_DOUpdateFader, true);
		tFrame.SetOnDismissed(TakeBeltFront, true);
		
		tFrame.Popup(M3UI2DParent.DEPTH_TOP2);
	}
	/// <summary>
	/// Static callbacks look up the belt when they run and do nothing if it has already closed.
	/// </summary>
	private static void TakeBeltBack()
	{
		M3WorldBelt tThis = M3UI2DParent.Find<M3WorldBelt>();
		if (null == tThis)
		{
			return;
		}
		tThis.FadeInBackground();
	}
	private static void TakeBeltFront()
	{
		M3WorldBelt tThis = M3UI2DParent.Find<M3WorldBelt>();
		if (null == tThis)
		{
			return;
		}
		tThis.Popup(M3UI2DParent.DEPTH_TOP1);
	}
	#region InitTileWall	-
	private void InitBottomToRight()
	{
		// Each of the four wall edges gets R_COUNT (9) copies of the fire wall prefab at local x
		// 0, 80, ..., 640 under its own parent.
		GameObject fireLine = M3CC_LABEL.LoadUI("effect/fireWallAni-1");
		for (int K = 0; K < R_COUNT; ++K)
		{
			GameObject	go2 = NGUITools.AddChild(botToRight, fireLine);
			Transform	go3 = go2.transform;
			go3.localPosition = GnextWall_down(K);
		}
	}
	private void InitBottomToLeft()
	{
		GameObject fireLine = M3CC_LABEL.LoadUI("effect/fireWallAni-1");
		for (int K = 0; K < R_COUNT; ++K)
		{
			GameObject	go2 = NGUITools.AddChild(botToLeft, fireLine);
			Transform	go3 = go2.transform;
			go3.localPosition = GnextWall_down(K);
		}
	}
	private void InitTopToLeft()
	{
		GameObject fireLine = M3CC_LABEL.LoadUI("effect/fireWallAni-1");
		for (int K = 0; K < R_COUNT; ++K)
		{
			GameObject	go2 = NGUITools.AddChild(topToLeft, fireLine);
			Transform	go3 = go2.transform;
			go3.localPosition = GnextWall_down(K);
		}
	}
	private void InitTopToRight()
	{
		GameObject fireLine = M3CC_LABEL.LoadUI("effect/fireWallAni-1");
		for (int K = 0; K < R_COUNT; ++K)
		{
			GameObject	go2 = NGUITools.AddChild(topToRight, fireLine);
			Transform	go3 = go2.transform;
			go3.localPosition = GnextWall_down(K);
		}
	}
	//gap 80
	private const int R_COUNT = 9;
	/// <summary>
	/// Offsets along x only: n = 3 gives (240, 0, 0).
	/// </summary>
	private static Vector3 GnextWall_down(int n)
	{
		Vector3	dy = Vector3.zero;
		dy.x = n * 80.0f;
		return	dy;
	}
	#endregion
	#region InitColorMineBelt	-
	private void InitColorMineBelt()
	{
		// Seven belts are placed at LocBelts. Index 0 is the center and keeps its colors and
		// colliders, while the six around it are greyed and their mesh colliders destroyed, so
		// raycasts no longer hit them through those colliders.
		GameObject fireLine = M3CC_LABEL.LoadUI("effect/MineBelt");
		Vector3[] locl = LocBelts;
		GameObject[] LItems = new GameObject[7];
		for (int K = 0; K < locl.Length; ++K)
		{
			GameObject	go2 = NGUITools.AddChild(gpsMineBelt, fireLine);
			// Names are zero-padded, from MineBelt-00 to MineBelt-06.
			go2.name = "MineBelt-" + K.ToString("D2");
			Transform	go3 = go2.transform;
			go3.localPosition = locl[K];
			LItems[K] = go2;
		}
		for (int K = 1; K < 7; ++K)
		{
			GameObject	go2 = LItems[K];
			tk2dSprite[] tlArr = go2.GetComponentsInChildren<tk2dSprite>();
			foreach (tk2dSprite sp2 in tlArr)
			{
				sp2.color = Color.grey;
				if (null != sp2.meshCollider)
				{
					GameObject.Destroy(sp2.meshCollider);
					sp2.meshCollider = null;
				}
			}
		}
	}
	//pos
	private static Vector3[] LocBelts = new Vector3[]{
		Vector3.zero,
		new Vector3(0, 480, 0.15f),	//上
		new Vector3(-480, 240,0.12f),	//右上
		new Vector3(480, 240,0.12f),	//左上
		new Vector3(480, -240, -0.12f),	//左下
		new Vector3(-480, -240, -0.12f),	//右下
		new Vector3(0, -480,-0.15f),	//下
		
	};
	#endregion
	/// <summary>
	/// The arrow group shows only when the server has a neighbour entry. edge[0] and edge[1] fill
	/// the top-left and top-right labels, edge[3] the bottom-left and edge[2] the bottom-right.
	/// Each label shows only when its ID is in server_map and open, padded to three digits, so ID 7
	/// reads "# 007".
	/// </summary>
	private void SetMapToNeighour(int nServerId)
	{
		Dictionary<int, NeighourSCard>	nMap = mb_server_sp.neighour_map;
		if (nMap.ContainsKey(nServerId))
		{
			M3CC_LABEL.SetButtonIcon(ArrowGroup, true);
			NeighourSCard	tItem = nMap[nServerId];
			int sID = tItem.edge[0];
			bool HasServer = mb.server_map.ContainsKey(sID);
			HasServer = HasServer && WorldData.CheckServerOpen(sID);
			M3CC_LABEL.SetButtonIcon(edgeTopLeft, HasServer);
			if (HasServer)
			{
				sTopLeftLabel.text = string.Format("# {0:D3}", sID);
			}
			
			sID = tItem.edge[1];
			HasServer = mb.server_map.ContainsKey(sID);
			HasServer = HasServer && WorldData.CheckServerOpen(sID);
			M3CC_LABEL.SetButtonIcon(edgeTopRight, HasServer);
			if (HasServer)
			{
				sTopRightLabel.text = string.Format("# {0:D3}", sID);
			}
			
			sID = tItem.edge[3];
			HasServer = mb.server_map.ContainsKey(sID);
			HasServer = HasServer && WorldData.CheckServerOpen(sID);
			M3CC_LABEL.SetButtonIcon(edgeBotLeft, HasServer);
			if (HasServer)
			{
				sBotLeftLabel.text = string.Format("# {0:D3}", sID);
			}
			
			sID = tItem.edge[2];
			HasServer = mb.server_map.ContainsKey(sID);
			HasServer = HasServer && WorldData.CheckServerOpen(sID);
			M3CC_LABEL.SetButtonIcon(edgeBotRight, HasServer);
			if (HasServer)
			{
				sBotRightLabel.text = string.Format("# {0:D3}", sID);
			}
		}
		else
		{
			M3CC_LABEL.SetButtonIcon(ArrowGroup, false);
		}
	}
	/// <summary>
	/// Places the land marker by turning offsets from the map center into isometric local
	/// coordinates: x1 = 2, y1 = 0 gives x2 = 0.505*2 = 1.01 and y2 = -0.2525*2 = -0.505.
	/// </summary>
	private void CheckLocateMyLand()
	{
		int cc = TiledConst.map_ccp;
		int x1 = ChaID.sData.wPosX1 - cc;
		int y1 = ChaID.sData.wPosY2 - cc;
		
		float tileSX = 1.01f;
		float tileSY = tileSX * 0.5f;
		float x2 = (tileSX * 0.5f) * (x1 - y1);
		float y2 = (-tileSY* 0.5f) * (x1 + y1);
		Transform	sf2 = gpsMyLand.transform;
		sf2.localPosition = new Vector3(x2,y2,0);
	}
	#region ToBuild	-
	/// <summary>
	/// Refreshes the frame for the guest server; the land marker shows only on the player's own
	/// server. Kingdom info and the countdown appear only when the world area map has an entry.
	/// Without one, the countdown coroutine is stopped and the title group hidden.
	/// </summary>
	public void ToBuild()
	{
		int msID = ChaID.sGuestServerId;
		SetMapToNeighour(msID);
		if (ChaID.sGuestServerId == ChaID.sServerId)
		{
			M3CC_LABEL.SetButtonIcon(gpsMyLand, true);
			CheckLocateMyLand();
		}
		else
		{
			M3CC_LABEL.SetButtonIcon(gpsMyLand, false);
		}

		// The ID is padded to three digits, matching the edge labels.
		serverNameLabel.text = string.Format("# {0}", msID.ToString("D3"));
		mb_kingwar_sp.SetKingdomFlag(flagSprite, ChaID.sGuestServerId);
        Dictionary<int, WorldKingSCard> tl5 = WorldData.s_WorldAreaMap;
        if (tl5.ContainsKey(msID))
        {
            M3CC_LABEL.SetButtonIcon(BiaoTiText, true);
            WorldKingSCard tItem5 = tl5[msID];
            string szTag = "kingdom_content_style";
            string szFmt = mb.GetLangByTag(szTag);
            
            string kNamedefault = string.Empty;
            // An empty king name uses the localized placeholder; otherwise the horde nick in
            // brackets precedes the name.
            if (string.IsNullOrEmpty(tItem5.szKingName))
            {
            	kNamedefault = mb.GetLangByTag("kingdom_content_null");
            }
            else
            {
            	string hNick = tItem5.szHordeNick;
				kNamedefault = string.Format("[{0}] {1}", hNick, tItem5.szKingName);
			}
			kingsNameLabel.text = string.Format(szFmt, kNamedefault);
			BeginProtectTe();
		}
		else
		{
			StopCoroutine("ProtectCooldown");
			M3CC_LABEL.SetButtonIcon(BiaoTiText, false);
		}
	}
	#endregion
	/// <summary>
	/// Takes the activity end time only when its status is 1 or 3. It stops any running countdown
	/// before starting a new one, so two never run together. With no end time, the countdown stays
	/// stopped.
	/// </summary>
	private void BeginProtectTe()
	{
		int wEndtime = 0;
		int xID1 = M3CC_ACTId.k_goto_kingswar;
		if (ArenaData.s_ActMap.ContainsKey(xID1))
		{
			ActivitySCard	tItem1 = ArenaData.s_ActMap[xID1];
			int	bySts81 = tItem1.byStatus2;
			if (bySts81 == 1 || bySts81 == 3)
			{
				wEndtime = tItem1.nTimeout4;
			}
		}
		StopCoroutine("ProtectCooldown");
		if (wEndtime > 0)
		{
			StartCoroutine("ProtectCooldown", wEndtime);
		}
	}
	/// <summary>
	/// Capital status 1 and 3 map to two prefix strings; any other status yields an empty prefix.
	/// </summary>
	private static string GetProtectStateStr()
	{
		int kpSts32 = TiledConst.getCapitalStatus();
		if (kpSts32 == 1)
		{
			return ProtectState.ProtectColor_strX(0);
		}
		else if (kpSts32 == 3)
		{
			return ProtectState.ProtectColor_strX(1);
		}
		return	string.Empty;
	}
	/// <summary>
	/// Ticks once per second and clamps a negative remainder to 0. The prefix is read once at the
	/// start, so a status change shows only after a restart. If the time has already passed, the
	/// loop is skipped and the label shows the prefix followed by 0.
	/// </summary>
	IEnumerator ProtectCooldown(int endTimeSec)
	{
		int nSecs = endTimeSec - xd_gameware.GetCurTime();
		if (nSecs < 0)
		{
			nSecs = 0;
		}
		string kpStr;
		kpStr = GetProtectStateStr();
		while (nSecs > 0)
		{
			nSecs = endTimeSec - xd_gameware.GetCurTime();
			if (nSecs < 0)
			{
				nSecs = 0;
			}
			string szTimeSecs = StringTime.getStringFromSecs(nSecs);
			protectLabel.text = string.Format("{0} {1}", kpStr, szTimeSecs);
			yield return CoroutineTool.waitForSeconds_1;
		}
		protectLabel.text = string.Format("{0} {1}", kpStr, 0);
	}
}
