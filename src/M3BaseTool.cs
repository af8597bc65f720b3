/*
 * A ring of up to four action buttons around a selected building. Init creates four button
 * instances at fixed offsets. SetTool derives feature codes from the building maps, and
 * SetToolFeatures pushes them to the buttons and blanks the remaining ones. M3UI_DOUpdateScaler
 * moves the ring onto the factory's position and registers it as NGUI's generic event handler, so
 * clicks reach OnClick, which hides it again. The static guide helpers reach the buttons through
 * the city map.
 */
using UnityEngine;

public class M3BaseTool: MonoBehaviour
{
	private const int MaxToolButton = 4;

	public GameObject ToolGo;
	public GameObject prefab;

	public GameObject BlackCircle;
	private GameObject mGo;
	private Transform  mTrans;

	public GameObject IntroGo;
	private TabScaler SScaler = new TabScaler ();
	private M3ToolButton[] mButtons = new M3ToolButton[0];

	/// <summary>
	/// Building type and site the ring serves. SetTool sets them and M3UI_DOUpdateScaler uses them
	/// for positioning.
	/// </summary>
	public static int BBID = 0;
	public static int BBSite = 0;
	private static string[] Toolbox = new string[] { "Tool-1", "Tool-2", "Tool-3", "Tool-4" };
	/// <summary>
	/// Offsets of 70 above, below, right and left. They index in step with Toolbox and mButtons.
	/// </summary>
	private static Vector3[] TBpos = new Vector3[] {
			new Vector3 (0f, 70f, 0f),
			new Vector3 (0f, -70f, 0f),
			new Vector3 (70f, 0f, 0f),
			new Vector3 (-70f, 0f, 0f)
		};

	/// <summary>
	/// Scratch buffer of feature codes, cleared at the start of each SetTool call and shared by all
	/// instances.
	/// </summary>
	private static int[] ToolFeatures = new int[4];

	public void Init ()
	{
		mGo = gameObject;
		mTrans = transform;
		SScaler.Init (IntroGo);
		InitTabToolButton ();
	}

	public void M3UI_DOUpdateScaler ()
	{
		Vector3 posn = FactoryList.GetFactoryPos (BBID, BBSite);
		posn.z = M3UI2DParent.MANUAL_MAX_HEIGHT * -0.5f;

		mTrans.localPosition = posn;
		UICamera.genericEventHandler = mGo;
		M3CC_LABEL.SetButtonIcon (mGo, true);
		M3CC_LABEL.ForceScaleTo (SScaler);
	}

	private void InitTabToolButton ()
	{
		// Always four buttons, and the loop runs TBpos.Length times, so TBpos, Toolbox and
		// mButtons must keep the same length.
		mButtons = new M3ToolButton[4];
		for (int i = 0, imax = TBpos.Length; i < imax; i++) {
			GameObject item = NGUITools.AddChild (ToolGo, prefab);
			item.name = Toolbox [i];
			Transform tran = GCBetter.X_GetComponent<Transform> (item);
			tran.localPosition = TBpos [i];

			M3ToolButton puff = GCBetter.X_GetComponent<M3ToolButton> (item);
			puff.Init ();
			mButtons [i] = puff;
		}
	}

	public void Cancel ()
	{
		M3CC_LABEL.SetButtonIcon (mGo, false);
		UICamera.genericEventHandler = null;
	}

	public void OnClick ()
	{
		this.Cancel ();
	}

	public void SetTool (int gID, int SiteID)
	{
		BBID = gID;
		BBSite = SiteID;

		int curId = mb.PosAndIDToU16 (gID, SiteID);
		var tBmap = BuildData.s_BuildingMap;
		var tTeBMap = BuildData.s_BuildingTeMap;

		// Slot 0 is 1 if built, else 0. Slot 1 is 4 when a BuildData.s_BuildingTeMap entry exists,
		// else 7, 2 or 0. A third slot is added only for some built types.
		System.Array.Clear (ToolFeatures, 0, MaxToolButton);
		int ToolIndex = 0;

		if (tBmap.ContainsKey (curId)) {
			ToolFeatures [ToolIndex] = 1;
			ToolIndex++;
		} else {
			ToolFeatures [ToolIndex] = 0;
			ToolIndex++;
		}
		if (tTeBMap.ContainsKey (curId)) {
			ToolFeatures [ToolIndex] = 4;
			ToolIndex++;
		} else {
			int nextLv = 1;
			if (tBmap.ContainsKey (curId)) {
				Build build = tBmap [curId];
				nextLv = build.byLevel3 + 1;
			}
			int nextSpaceId = mb.PosAndIDToU16 (gID, nextLv);
			if (mb.build_map.ContainsKey (nextSpaceId)) {
				// Example: an unbuilt site with level-1 config gives 7; a built level 3 with
				// level-4 config gives 2; with no next-level config the code is 0.
				bool canPrebuild = ToolFeatures [0] == 0;
				ToolFeatures [ToolIndex] = canPrebuild ? 7 : 2;
				ToolIndex++;
			} else {
				ToolFeatures [ToolIndex] = 0;
				ToolIndex++;
			}
		}
		if (tBmap.ContainsKey (curId)) {
			// Only for built sites: types 6, 11, 12 and 15 give 3, type 9 gives 6 and type 8 gives
			// 5. Other types add nothing, so ToolIndex stays 2.
			if (gID == 6 || gID == 12 || gID == 11 || gID == 15) {
				ToolFeatures [ToolIndex] = 3;
				ToolIndex++;
			} else if (gID == 9) {
				ToolFeatures [ToolIndex] = 6;
				ToolIndex++;
			} else if (gID == 8) {
				ToolFeatures [ToolIndex] = 5;
				ToolIndex++;
			}
		}

		SetToolFeatures (ToolFeatures, ToolIndex, gID, SiteID);
	}

	private void SetToolFeatures (int[] features, int usedCount, int gID, int sID)
	{
		int count = 0;
		int fIndex = 0;

		for (fIndex = 0; fIndex < usedCount; fIndex++) {
			int fid = features [fIndex];
			// A zero code still occupies its button; only non-zero codes are counted.
			mButtons [fIndex].SetToolIcon (fid, gID, sID);

			count += fid > 0 ? 1 : 0;
		}
		for (; fIndex < MaxToolButton; fIndex++) {
			mButtons [fIndex].SetToolIcon (0, 0, 0);
		}

		// The circle shows only when more than one code is active; for codes 1 and 0 the count is
		// 1, so it stays hidden.
		M3CC_LABEL.SetButtonIcon (BlackCircle, count > 1);
	}

	public void SetOnFadeTo (EventDelegate.Callback del)
	{
		SScaler.SetOnFinished (del, true);
		// The guide acknowledgement runs after the caller's callback.
		SScaler.AddOnFinished (M3UIGuide.AckOnGuideSlideToRstEvent, true);
	}

	public static int[] GUIDE_GotoBaseCreateTool (int index)
	{
		M3BaseTool tool = M3AreaRoot.cityMap.GetBaseTool ();
		if (tool == null) {
			// Returns an empty array when there is no tool, so callers must check the length.
			return new int[0];
		}

		Vector3 localPos = GuideData.LocalInParents (tool.mButtons [index].gameObject);
		int[] objPos = new int[2];
		// Ceiling rounds toward positive infinity, so 12.3 becomes 13 and -12.7 becomes -12.
		objPos [0] = Mathf.CeilToInt (localPos.x);
		objPos [1] = Mathf.CeilToInt (localPos.y);
		return objPos;
	}

	public static void GUIDE_GotoBaseFuncTool (int index)
	{
		M3BaseTool tool = M3AreaRoot.cityMap.GetBaseTool ();
		if (tool == null) {
			return;
		}
		GameObject produceGO = tool.mButtons [index].gameObject;
		tool.mButtons [index].M3UI_DOGotoFuncTool (produceGO);
	}
}
