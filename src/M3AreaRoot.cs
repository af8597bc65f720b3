/*
 * Sets up the base scene when it wakes. It prepares gesture scaling and prefab loading, adds the
 * city, mine and world map prefabs as children, and reads the slide and scale speeds from config
 * entries, falling back to defaults. It then resets the scene state and lands on the city map. The
 * static fields it fills (the maps, the camera and the scale transform) are used by the static
 * methods that point Gestures at one map's scroll transform, size its board and correct its bounds
 * against the camera. Init must run before any of those methods, because they dereference these
 * fields.
 */
using UnityEngine;
using DG.Tweening;

public class M3AreaRoot : MonoBehaviour
{
	public static M3Cityland cityMap;
	public static M3Mineland mineMap;
	public static M3UIWorld  worldMap;
	public static M3UIGuide  guideUI;

	/// <summary>
	/// Copied from camerascene in Init and kept static so the static map-switching methods can pass
	/// it to Gestures.CorrectBounds.
	/// </summary>
	private static Camera mycamera;
	/// <summary>
	/// Its localScale is passed to every CorrectBounds call. It comes from Gestures when mycontrib
	/// has that component, and from this root's transform otherwise.
	/// </summary>
	private static Transform ScaleUi;

	public Camera camerascene;
	public GameObject mycontrib;
	public static int s_GetSmpState = 0;

	/// <summary>
	/// Starting zoom of the city map. ToCityMap applies it and multiplies the 852x720 board by the
	/// same 0.75, giving 639x540.
	/// </summary>
	private static Vector3 CityScale1st = new Vector3(0.75f, 0.75f, 1f);

	private void Awake ()
	{
		Init ();
	}

	private static void InitPrefabManager ()
	{
		PrefabManager.Init ();
	}

	private void Init ()
	{
		M3UIRoot.sSceneRoot = gameObject;
		// Provisional value only; InitRetinaPixelScale reassigns it in both of its branches.
		ScaleUi = transform;

		InitRetinaPixelScale ();
		InitPrefabManager ();
		// The maps are created before the FadeInBackground calls and ToCityMap below, which
		// dereference them.
		InitCityMap ();
		InitMineMap ();
		InitWorldMap ();

		mycamera = camerascene;
		// Default used when config entry 803 is absent; when present, its fVal replaces 1828.
		M3UI2DFrame.SlideSpeed = 1828f;
		if (mb.cmndef_map.ContainsKey (803)) {
			mb_cmndef cmndef = mb.cmndef_map [803];
			M3UI2DFrame.SlideSpeed = cmndef.fVal;
		}
		// Same pattern with entry 804 and a default of 2.15.
		M3UI2DFrame.ScaleSpeed = 2.15f;
		if (mb.cmndef_map.ContainsKey (804)) {
			mb_cmndef cmndef = mb.cmndef_map [804];
			M3UI2DFrame.ScaleSpeed = cmndef.fVal;
		}

		// State 0 selects the city map in DOIdleStateGround, matching the ToCityMap call at the
		// end.
		M3UIGame.s_SceneState = 0;
		mineMap.FadeInBackground ();
		mineMap.SetIdleInBackground (true);
		worldMap.FadeInBackground ();
		M3UIWorld.TiledSetEscapeAlliesWarChannel ();
		M3UIWorld.TiledSetEscapeKingwarChannel ();
		M3UIWorld.TiledCheckBorderlandsBackhome ();
		TiledMarchData.TroopsMarch_Clear ();

		// Must come last, because it needs mycamera, ScaleUi and cityMap, all assigned above.
		ToCityMap ();
	}

	private void InitRetinaPixelScale ()
	{
		Gestures gc = mycontrib.GetComponent<Gestures> ();
		if (gc != null) {
			gc.Init ();
			ScaleUi = gc.GetScaleUi ();
		} else {
			ScaleUi = transform;
		}
	}

	private void InitCityMap ()
	{
		GameObject go = M3CC_LABEL.LoadUI ("M3Cityland");
		GameObject item = NGUITools.AddChild (gameObject, go);
		item.name = "M3Cityland";
		cityMap = GCBetter.X_GetComponent<M3Cityland> (item);
	}

	private void InitMineMap ()
	{
		GameObject go = M3CC_LABEL.LoadUI ("M3Mineland");
		GameObject item = NGUITools.AddChild (gameObject, go);
		item.name = "M3Mineland";
		mineMap = GCBetter.X_GetComponent<M3Mineland> (item);
	}

	private void InitWorldMap ()
	{
		GameObject go = M3CC_LABEL.LoadUI ("M3UIWorld");
		GameObject item = NGUITools.AddChild (gameObject, go);
		item.name = "M3UIWorld";
		worldMap = GCBetter.X_GetComponent<M3UIWorld> (item);
	}

	public static void ToMineMap ()
	{
		Vector3 sUiScale = ScaleUi.localScale;

		Gestures.GestTarget = mineMap.GetScroll ();
		// The mine map runs at unit scale, so its 890x700 board is used unscaled, unlike the city
		// board.
		Gestures.GestTarget.localScale = Vector3.one;

		Gestures.BoardScale = new Vector2 (890f, 700f);
		Gestures.ResetKeepWithinBounds ();
		Gestures.CorrectBounds (mycamera, sUiScale);
		Gestures.MoveAndKeepWithinBounds (Vector3.zero);
	}

	public static void ToCityMap ()
	{
		Vector3 sUiScale = ScaleUi.localScale;

		Gestures.GestTarget = cityMap.GetScroll ();
		Gestures.GestTarget.localScale = CityScale1st;

		Gestures.BoardScale = new Vector2 (852f, 720f) * 0.75f;
		Gestures.ResetKeepWithinBounds ();
		Gestures.CorrectBounds (mycamera, sUiScale);
		Gestures.PivotPosition (137, -20);
	}

	public static void CorrectCityMapWithinBounds ()
	{
		Vector3 sUiScale = ScaleUi.localScale;
		Vector3 gcScale = Gestures.GestTarget.localScale;

		// The board follows the current zoom. At a scale of 1.2 it becomes 1022.4x864.
		Gestures.BoardScale = new Vector2 (852f, 720f) * gcScale.x;
		// With no active touch, bounds are corrected against the camera. During a gesture they are
		// only reset.
		if (Gestures.TestsGestTouchIsNull ()) {
			Gestures.CorrectBounds (mycamera, sUiScale);
		} else {
			Gestures.ResetKeepWithinBounds ();
		}
	}

	/// <summary>
	/// Unlike ToCityMap, it leaves the current scale and board size alone and only retargets and
	/// pivots.
	/// </summary>
	public static void PivotCityMapKeep (int X, int Y)
	{
		Vector3 sUiScale = ScaleUi.localScale;

		Gestures.GestTarget = cityMap.GetScroll ();
		Gestures.CorrectBounds (mycamera, sUiScale);
		Gestures.PivotPosition (X, Y);
	}

	public static void PivotMineMapKeep (int X, int Y)
	{
		Vector3 sUiScale = ScaleUi.localScale;

		Gestures.GestTarget = mineMap.GetScroll ();
		Gestures.CorrectBounds (mycamera, sUiScale);
		Gestures.PivotPosition (X, Y);
	}

	public static float GetSvGap ()
	{
		// Default when config entry 809 is absent.
		float def = 45f;
		if (mb.cmndef_map.ContainsKey (809)) {
			mb_cmndef cmndef = mb.cmndef_map [809];
			def = cmndef.fVal;
		}
		return def;
	}

	public static void DOIdleStateGround (bool inst)
	{
		// 0 is the city and 1 the mine. For 2 (world) nothing is done, and any other value is
		// ignored.
		int sceneState = M3UIGame.s_SceneState;
		if (sceneState == 0 && cityMap != null) {
			cityMap.SetIdleInBackground (inst);
		} else if (sceneState == 1 && mineMap != null) {
			mineMap.SetIdleInBackground (inst);
		} else if (sceneState == 2 && worldMap != null) {

		}
	}

	public static void ForceUpgradeTime_now ()
	{
		if (cityMap != null) {
			M3Cityland.MCL_UpgradeTime_now ();
		}
		if (mineMap != null) {
			M3Mineland.MCL_UpgradeTime_now ();
		}
	}

	public static void ForceUpgradeBuild_now ()
	{
		// Packs building 7 at position 1 with the same key scheme as BuildData. When that entry
		// exists, grades are refreshed before the maps update.
		int sID = 7;
		int workID = mb.PosAndIDToU16 (sID, 1);
		if (BuildData.s_BuildingMap.ContainsKey (workID)) {
			M3CC_UNLOCKED.RefreshGrade ();
		}
		if (cityMap != null) {
			M3Cityland.MCL_UpgradeBuild_now ();
		}
		if (mineMap != null) {
			M3Mineland.MCL_UpgradeBuild_now ();
		}
	}

	public static void ReConnUpdateState ()
	{
		// After a reconnect, the factory icons are refreshed first, then the timers, then the
		// counts.
		M3UIMechFactory.UpdateWorkingIcon ();
		M3UIShipFactory.UpdateWorkingIcon ();
		M3UIBoostFactory.UpdateWorkingIcon ();
		M3UIRefitFactory.UpdateWorkingIcon ();
		M3UITechCenter.UpdateWorkingIcon ();
		M3UIWorkshop.UpdateWorkingIcon ();

		M3IslandCenter.ForceBuildUpgradeTe_now ();
		M3UIShipFactory.UpdateShipTe_now ();
		M3UIBoostFactory.UpdateBoostTe_now ();
		M3UIRefitFactory.UpdateRefitTe_now ();
		M3UITechCenter.UpdateTechTe_now ();
		M3UIMechFactory.UpdateMechTe_now ();
		M3UIWorkshop.UpdatePropTe_now ();

		M3Cityland.StatsShipCount_now ();
		M3UIWorld.StatsSlaveIconFalse ();
	}

	public static void UpdateHomeland_clear ()
	{
		// Map, UI and timer state are cleared before the world channels and march and build data.
		M3Cityland.M3UI_DOCitylandMap_clear ();
		M3Mineland.M3UI_DOMinelandMap_clear ();
		M3UIMicro.M3UI_DOMicroMap_clear ();

		M3GameTe.M3UI_DOSetMainUI_clear ();
		M3GameTe.M3UI_DOSetTimer_clear ();
		M3GameTe.StopMusic_now ();

		M3UIWorld.TiledSetEscapeAlliesWarChannel ();
		M3UIWorld.TiledSetEscapeKingwarChannel ();
		TiledMarchData.TroopsMarch_Clear ();
		TiledBuildData.Clear ();
	}
}
