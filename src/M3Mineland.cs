/*
 * The mine map frame keeps a static dictionary of building images, so static refresh calls can
 * reach a building by gID and site ID without holding the frame. Awake runs Init, which prepares
 * the mine list, a copy of the bright material, the scroll object and the city-map button. Each
 * static update turns gID and site into a key through MCL_PosAndIDToU16, returns quietly on a
 * missing key, then cancels timers and rebuilds as needed. The guide helpers return UI-root
 * coordinates, or an empty array when the target is absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ArabicSupport;

public class M3Mineland : M3UI2DFrame
{
	/// <summary>
	/// Static, so it outlives any frame instance; only M3UI_DOMinelandMap_clear empties it.
	/// </summary>
	public static Dictionary<int, M3BuildImg>	mineBuilds = new Dictionary<int, M3BuildImg>(8);		// mb.PosAndIDToU16 -> M3BuildImg

	public MinesList	Facl;			// BuiltinMine (MinesList)
	public GameObject	FtoCityMap;
	public tk2dSprite	IconUiBase;		// Icon_ui_Base
	Material	BrightMaterial;
	M3UIScrollObjects	F_Scroll;
	/// <summary>
	/// One fader reused for every city-map press; each press resets its finish callback.
	/// </summary>
	FlashOkFader SOkFader = new FlashOkFader();

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		Facl.Init();
		BrightMatInit();
		ScrollObjectInit();

		UIEventListener.Get(FtoCityMap).onClick = M3UI_onToCityMapHandler;
	}

	/// <summary>
	/// Only instance references are dropped here; mineBuilds keeps its entries after the frame is
	/// destroyed.
	/// </summary>
	void OnDestroy()
	{
		BrightMaterial = null;
		F_Scroll = null;
	}

	void ScrollObjectInit()
	{
		GameObject sc1 = M3CC_LABEL.FindCall_objX(gameObject, "ScrollObject");
		F_Scroll = sc1.X_GetComponent<M3UIScrollObjects>();
		F_Scroll.Init();

		SetDragSvGap( M3AreaRoot.GetSvGap() );
		F_Scroll.onDragWithinBounds = Gestures.MoveKeepWithinBounds;
	}

	public Transform	GetScroll()
	{
		return F_Scroll.X_GetComponent<Transform>();
	}

	void SetDragSvGap(float svGapVal)
	{
		M3UIScrollView sv = this.X_GetComponent<M3UIScrollView>();
		if (sv != null) {
			sv.momentumAmount = svGapVal;
		}
	}

	void BrightMatInit()
	{
		// If the asset is missing, BrightMaterial stays null and the city-map press falls back to
		// the gray flash. Instantiate gives this frame its own material copy.
		Material matres = Resources.Load("Mats&Textures/flashIslandBright material") as Material;
        if (matres == null) return;
		BrightMaterial = Instantiate(matres) as Material;
	}

	void M3UI_onToCityMapHandler(GameObject o)
	{
		// The finish callback is set before the flash starts, so DOGotoCityMap runs when the flash
		// ends.
		SOkFader.SetOnFinished(M3GameTe.DOGotoCityMap, true);
        if (BrightMaterial == null) {
            SOkFader.img = IconUiBase;
            M3CC_LABEL.FlashGrayDelegate(SOkFader);
        }
        else {
            SOkFader.BindBright(IconUiBase, BrightMaterial);
            M3CC_LABEL.FlashBrightDelegate(SOkFader, 1.37f);
        }
    }

	public void SetIdleInBackground(bool inst)
	{
		// The values are copied into an ArrayList first, so the loop walks a fixed snapshot even
		// if the dictionary changes while it runs.
		ArrayList listBuilds = new ArrayList(M3Mineland.mineBuilds.Values);
		int max = listBuilds.Count;
		for (int i = 0; i < max; ++i) {
			M3BuildImg buildImg = (M3BuildImg)listBuilds[i];
			buildImg.ToIdle(inst);
		}
	}

	public static void M3UI_onMineButtonHandler(GameObject o)
	{
		// Taps arrive from a child collider, so the image is found by searching up the parents.
		M3BuildImg buildImg = o.GetComponentInParent<M3BuildImg>();
        if (buildImg == null) return;

        BUILD_SET_ID bTour = new BUILD_SET_ID(string.Empty, buildImg.gID, buildImg.SiteId);
        // A locked building shows the unlock popup instead. For example, UnlockGrade 5 against
        // commandCenterLevel 4 stops here.
        if (buildImg.UnlockGrade > BuildData.commandCenterLevel) {
            // 达不到升级条件
            FactoryFrame.MCL_onUnlockBuildPopo(bTour);
            return;
        }

        // The callback is picked by the building's gID from FactoryFrame.s_Functors.
        FactoryFrame.FactoryCallback fCallback = FactoryFrame.s_Functors[buildImg.gID];
        M3CC_LABEL.PlayButtonSound();
        buildImg.FlashOkDelegate(fCallback, bTour);
    }

	public static void UpdateBreakout(int gID, int sID)
	{
		int posID = MCL_PosAndIDToU16(gID, sID);
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) { return; }
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		buildImg.UpgradeTECancel();
		// gID is set to 0 before ToBuild, so the site is rebuilt as empty.
		buildImg.gID = 0;
		buildImg.ToBuild();
	}

	public static void UpdateBuild_now(int gID, int sID)
	{
		int posID = MCL_PosAndIDToU16(gID, sID);
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) return;
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		buildImg.UpgradeTECancel();
		buildImg.ToBuild();
	}

	/// <summary>
	/// Only gID 4 keeps its own key space; every other gID maps to 0. So gID 2 and gID 0 at site 3
	/// give the same key.
	/// </summary>
	static int MCL_PosAndIDToU16(int gID, int sID)
	{
		return gID == 4 ? mb.PosAndIDToU16(4, sID) : mb.PosAndIDToU16(0, sID);
	}

	public static void UpdateTECancel(int gID, int sID)
	{
		int posID = MCL_PosAndIDToU16(gID, sID);
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) return;
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		buildImg.UpgradeTECancel();
	}

	public static void UnlockBuild_now()
	{
		M3CC_UNLOCKED.RefreshGrade();
		ArrayList listBuilds = new ArrayList(M3Mineland.mineBuilds.Values);
		int max = listBuilds.Count;
		for (int i = 0; i < max; ++i) {
			M3BuildImg buildImg = (M3BuildImg)listBuilds[i];
			if (buildImg.CheckMineCanBeCreated()) {
				buildImg.ToBuild();
			}
		}
	}

	public static void UpdateTime_now(int gID, int sID)
	{
		int posID = MCL_PosAndIDToU16(gID, sID);
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) return;
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		// The IDs are written before ToBuild, so the rebuild uses the new gID and site.
		buildImg.gID    = gID;
		buildImg.SiteId = sID;
		buildImg.ToBuild();
		buildImg.UpgradeTime_now();
	}

	public static void MCL_UpgradeTime_now()
	{
		ArrayList listBuilds = new ArrayList(M3Mineland.mineBuilds.Values);
		int max = listBuilds.Count;
		for (int i = 0; i < max; ++i) {
			M3BuildImg buildImg = (M3BuildImg)listBuilds[i];
			buildImg.UpgradeTECancel();
			buildImg.UpgradeTime_now();
		}
	}

	public static void MCL_UpgradeBuild_now()
	{
		ArrayList listBuilds = new ArrayList(M3Mineland.mineBuilds.Values);
		int max = listBuilds.Count;
		for (int i = 0; i < max; ++i) {
			M3BuildImg buildImg = (M3BuildImg)listBuilds[i];
			if (buildImg.CheckMineCanBeCreated()) {
				buildImg.ToBuild();
			}
		}
	}

	public static void M3UI_DOMinelandMap_clear()
	{
		M3Mineland.mineBuilds.Clear();
	}

	public static void GUIDE_DOCreate_1st(int bySiteID)
	{
		int posID = MCL_PosAndIDToU16(0, bySiteID);
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) return;
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		// The tap is simulated only on an empty site. The TeCol object works because the handler
		// searches its parents for the M3BuildImg.
		if (buildImg.gID != 0) return;
		M3UI_onMineButtonHandler(buildImg.TeCol.gameObject);
	}

	public static int GUIDE_DOCheck_1st(int bySiteID)
	{
		int posID = MCL_PosAndIDToU16(0, bySiteID);
		// Returns 0 only when the site exists and is empty; a missing site reports 1, the same as
		// a built one.
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) return 1;
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		return buildImg.gID == 0 ? 0 : 1;
	}
	
	public static void GUIDE_DOBackToCityland()
	{
		M3Mineland mL = M3AreaRoot.mineMap;
		if (mL == null) return;
		mL.M3UI_onToCityMapHandler(mL.FtoCityMap);
	}

	public static int[] GUIDE_GotoBackToCityBtn(int xRel, int yRel)
	{
		M3Mineland mL = M3AreaRoot.mineMap;
		if (mL == null) return new int[0];
		Vector3 bT = LocalToPixel(mL.FtoCityMap);
		return new int[] {
			xRel + Mathf.CeilToInt(bT.x),
			yRel + Mathf.CeilToInt(bT.y),
		};
	}

	public static int[] GUIDE_GotoEmptyPiece(int idx, int xRel, int yRel)
	{
		int posID = MCL_PosAndIDToU16(0, idx);
		if (!M3Mineland.mineBuilds.ContainsKey(posID)) return new int[0];
		M3BuildImg buildImg = M3Mineland.mineBuilds[posID];
		Vector3 bT = LocalToPixel(buildImg.gameObject);
		return new int[] {
			xRel + Mathf.CeilToInt(bT.x),
			yRel + Mathf.CeilToInt(bT.y),
		};
	}

	/// <summary>
	/// Projects the object to the screen through the camera of its own layer, then back into world
	/// space through the UI root's camera, and finally into sCreateRoot local space, which is the
	/// value returned.
	/// </summary>
	public static Vector3 LocalToPixel(GameObject focus)
	{
		int nLayer = focus.layer;
		Vector3 vWPos = focus.transform.position;
		Camera cam = NGUITools.FindCameraForLayer(nLayer);
		vWPos = cam.WorldToScreenPoint(vWPos);

		Transform pUiCameraRoot = M3UI2DParent.sCreateRoot;
		nLayer = pUiCameraRoot.gameObject.layer;
		cam = NGUITools.FindCameraForLayer(nLayer);
		Vector3 vUWPos = cam.ScreenToWorldPoint(vWPos);
		vUWPos = pUiCameraRoot.InverseTransformPoint(vUWPos);

		return vUWPos;
	}
}
