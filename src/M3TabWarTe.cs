/*
 * Fills a fixed bank of ten fleet-task rows from four static tables: combat, assist, king-war and
 * horde-build entries, taken in that order. WarTeList.Init creates the ten rows once and stores
 * them in the static S_TabTasks array. CheckWarteTable reuses those same rows on every Build, so
 * Init must run before any Build. Build then shows the total entry count against the VIP march
 * limit. Rows left without an entry are hidden instead of destroyed.
 */
using UnityEngine;

using System.Collections;


using DG.Tweening;



[System.Serializable]

public class WarTeList

{

	public Transform root;

	public GameObject prefab;

	/// <summary>
	/// Set only by InitTabAtlas; it stays null when the atlas prefab fails to load, and every row
	/// is then bound to null.
	/// </summary>
	IconAtlasList STabAtlas;



	public WarTeList()

	{ }



	/// <summary>
	/// Loads the atlas before the loop so BindAtlas receives it. Each of the ten rows is bound,
	/// initialised and stored at its own index in M3TabWarTe.S_TabTasks, which CheckWarteTable
	/// later fills by position.
	/// </summary>
	public void Init()

	{

		InitTabAtlas();

		// Rows stack downward 72 units apart, so index 3 sits at y = -216.
		float dy = -72f;



		for (int index = 0; index < 10; ++index)

		{

			GameObject go = NGUITools.AddChild(root.gameObject, this.prefab);

			// The "D3" format pads the index to three digits, e.g. index 3 gives "M3WarTe-003".
			go.name = "M3WarTe-" + index.ToString("D3");



			Transform tx = go.transform;

			tx.localPosition = new Vector3(0f, index * dy, 0f);

			

			M3WarTeItem wtbi = go.GetComponent<M3WarTeItem>();

			wtbi.BindAtlas(STabAtlas);

			wtbi.Init();

			M3TabWarTe.S_TabTasks[index] = wtbi;

		}

	}



	void InitTabAtlas()

	{

		// Instantiates the atlas prefab under the list root and keeps its IconAtlasList component
		// for the rows.
		GameObject goUIRoot = M3CC_LABEL.LoadUI("Icon/AssistIconAtlas");

		if (goUIRoot == null)

		{ return; }



		GameObject goUI = NGUITools.AddChild(root.gameObject, goUIRoot);

		goUI.name = "IconAtlas";

		STabAtlas = goUI.GetComponent<IconAtlasList>();

	}

}



public class M3TabWarTe : MonoBehaviour

{

	public M3SV_cr TeSV;
	public WarTeList TeTaskRoot;
	public UILabel teCountLabel;
	public UILabel teTipLabel;
	TabFader SFader = new TabFader();
	/// <summary>
	/// Shared slot array of exactly ten rows. It is filled by WarTeList.Init and indexed by slot in
	/// CheckWarteTable.
	/// </summary>
	public static M3WarTeItem[] S_TabTasks = new M3WarTeItem[10];



	public void Init()

	{
		// TeTaskRoot.Init must run here because CheckWarteTable reads the rows it places in
		// S_TabTasks.
		SFader.Init(gameObject);
		TeTaskRoot.Init();
		TeSV.Init(16);

		M3CC_LABEL.SetTeLabelScale(teCountLabel, M3CC_LABEL.FONT_MEMO_004);

		M3CC_LABEL.SetTeLabelScale(teTipLabel, M3CC_LABEL.FONT_MEMO_004);

	}



	/// <summary>
	/// Assigns table entries to rows in category order. iCombatCount is the shared next-free-slot
	/// cursor across all four loops, so later categories only get the slots left over. Each filled
	/// row is activated, tagged with its class (1 to 4) and given only its own ID, with the other
	/// IDs zeroed.
	/// </summary>
	int CheckWarteTable()

	{

		ArrayList alCombatKeys = new ArrayList(CombatData.s_TeCombatAMap.Keys);

		// Combat keys are unboxed to ulong and sorted highest first; assist keys below use the
		// default ascending order instead.
		alCombatKeys.Sort(new FlightHighToLowComparer());

		int iCombatCount = 0;

		int max = Mathf.Min(10, alCombatKeys.Count);

		for (int index = 0; index < max; ++index)
		{
			M3WarTeItem wtbi = S_TabTasks[iCombatCount];

			SetWarTeCtrl(wtbi, true);
			wtbi.mWarte_class = 1;

			wtbi.qwTEID = (ulong)alCombatKeys[index];

			wtbi.qwHordeBuildTEID = 0;

			wtbi.qwAssistCharID = 0;

			wtbi.qwKingWarTEID = 0;

			wtbi.UpdateTECancel();
			wtbi.ToBuild_TECombatA();

			++iCombatCount;
		}

		ArrayList alAssistKeys = new ArrayList(AssistData.s_TEAssistAMap.Keys);

		alAssistKeys.Sort();

		int iAssistCount = 0;

		// With 7 combat rows already placed, at most 3 assist entries fit.
		max = Mathf.Min(10 - iCombatCount, alAssistKeys.Count);

		for (int index = 0; index < max; ++index)
		{
			M3WarTeItem wtbi = S_TabTasks[iCombatCount];

			SetWarTeCtrl(wtbi, true);
			wtbi.mWarte_class = 2;

			wtbi.qwAssistCharID = (ulong)alAssistKeys[index];

			wtbi.qwHordeBuildTEID = 0;

			wtbi.qwKingWarTEID = 0;

			wtbi.qwTEID = 0;

			wtbi.UpdateTECancel();
			wtbi.ToBuild_TEAssistA();

			++iCombatCount;
		}

		ArrayList alKingWarKeys = new ArrayList(KingsData.s_TEKingWarMap.Keys);

		alKingWarKeys.Sort(new FlightHighToLowComparer());

		int iWarCount = 0;

		max = Mathf.Min(10 - iCombatCount - iAssistCount, alKingWarKeys.Count);

		for (int index = 0; index < max; ++index)
		{
			M3WarTeItem wtbi = S_TabTasks[iCombatCount];

			SetWarTeCtrl(wtbi, true);
			wtbi.mWarte_class = 3;

			wtbi.qwKingWarTEID = (ulong)alKingWarKeys[index];

			wtbi.qwHordeBuildTEID = 0;

			wtbi.qwAssistCharID = 0;

			wtbi.qwTEID = 0;

			wtbi.UpdateTECancel();
			wtbi.ToBuild_TEKingWar();

			++iCombatCount;
		}

		ArrayList alHordeBuildKeys = new ArrayList(FortressData.s_TEHordeBuildMap.Keys);

		alHordeBuildKeys.Sort(new FlightHighToLowComparer());

		max = Mathf.Min(10 - iCombatCount - iAssistCount - iWarCount, alHordeBuildKeys.Count);

		for (int index = 0; index < max; ++index)
		{
			M3WarTeItem wtbi = S_TabTasks[iCombatCount];

			SetWarTeCtrl(wtbi, true);
			wtbi.mWarte_class = 4;

			wtbi.qwHordeBuildTEID = (ulong)alHordeBuildKeys[index];

			wtbi.qwAssistCharID = 0;

			wtbi.qwKingWarTEID = 0;

			wtbi.qwTEID = 0;

			wtbi.UpdateTECancel();
			wtbi.ToBuild_TEHordeBuild();

			++iCombatCount;
		}



		// Clears every remaining slot. UpdateTECancel runs only on rows that were still active;
		// then the class is reset to 0 and the row is hidden.
		while (iCombatCount < 10)
		{
			M3WarTeItem wtbi = S_TabTasks[iCombatCount];
			if (NGUITools.GetActive(wtbi.gameObject))
			{ wtbi.UpdateTECancel(); }

			wtbi.mWarte_class = 0;

			SetWarTeCtrl(S_TabTasks[iCombatCount], false);
			++iCombatCount;
		}



		// Counts every key, including entries that found no slot: 8 combat plus 5 assist returns
		// 13 even though only 10 rows show.
		int totalCount = alCombatKeys.Count + alAssistKeys.Count + alKingWarKeys.Count + alHordeBuildKeys.Count;

		alHordeBuildKeys.Clear();
		alKingWarKeys.Clear();
		alAssistKeys.Clear();
		alCombatKeys.Clear();
		return totalCount;

	}



	public void Build()

	{

		int iCount = CheckWarteTable();



		int iMax = M3CC_vip.vip_MarchTE;

		// {0} - memoNowFleet

		// {1} - memoMaxFleet

		string zs = mb.GetLangByTag("fleetInMission") + "{0}/{1}";

		// For example, 3 entries with a VIP limit of 5 appends "3/5" to the localized prefix.
		teCountLabel.text = string.Format(zs, iCount, iMax);



		bool HasTE = (iCount > 0);

		// 当前无可用舰队

		teTipLabel.text = mb.GetLangByTag("haveNoActionFleet");

		// The flag is true only when the count is zero.
		M3CC_LABEL.SetTeLabelInst(teTipLabel, 0 == (HasTE ? 1 : 0));

	}



	public void LightFader()

	{

		M3CC_LABEL.FadeTo(ref SFader);

	}



	static void SetWarTeCtrl(M3WarTeItem s, bool b)

	{

        NGUITools.SetActive(s.gameObject, b);

	}



	/// <summary>
	/// Sorts boxed ulong keys in descending order by comparing y to x: keys 5, 9, 2 become 9, 5, 2.
	/// Any key that is not a ulong makes the unboxing cast throw.
	/// </summary>
	class FlightHighToLowComparer : IComparer

	{

		public FlightHighToLowComparer()

		{ }



		public int Compare(object x, object y)

		{

			ulong ax = (ulong)x;

			ulong ay = (ulong)y;

			return ay.CompareTo(ax);

		}

	}



}
