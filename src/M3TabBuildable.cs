/*
 * Creates three mine rows from a prefab, one for each of IDs 1, 2 and 3, stacked 112 units apart
 * under tabRoot, each given the shared scroll and icon atlas. Init loads the atlas before creating
 * the rows so that BindAtlas receives it. Build refreshes each row, and Collect puts every row
 * back in place and resets the scroll.
 */
using UnityEngine;

public class M3TabBuildable : MonoBehaviour
{
	public M3SV_cr		TeSV;
	public Transform	tabRoot;			// M3TabBuild.tabRoot
	public GameObject	prefab;				// M3MineTeItemPref 预设
	M3UIScrollObjects	mTab;
	IconAtlasList		STabAtlas;
	TabFader			SFader = new TabFader();

	M3MineTeItem[]		mTabMineTe = new M3MineTeItem[0];
	static int[]		IDs = new int[] {1, 2, 3};

	public void Init()
	{
		InitTabAtlas();
		TeSV.Init(14);
		mTab = TeSV.root.GetComponent<M3UIScrollObjects>();
		mTab.Init();

		InitTabBuildTe();

		SFader.Init(gameObject);
	}

	void InitTabBuildTe()
	{
		int max = IDs.Length;
		mTabMineTe = new M3MineTeItem[max];
		for (int i = 0; i < max; ++i) {
			GameObject goR    = NGUITools.AddChild(tabRoot.gameObject, prefab);
			goR.name = "M3MineTe-" + i.ToString("D1");
			Transform pT1 = goR.transform;
			// Rows go downward: i = 2 sits at y = -224.
			pT1.localPosition = new Vector3(0, i * -112.0f, 0);

			M3MineTeItem mTabRes = goR.GetComponent<M3MineTeItem>();
			mTabRes.AutoMineID = IDs[i];
			mTabRes.SetSTab(mTab);
			mTabRes.BindAtlas(STabAtlas);
			mTabRes.Init();
			mTabMineTe[i] = mTabRes;
		}
	}

	void InitTabAtlas()
	{
		GameObject atPref = M3CC_LABEL.LoadUI("Icon/BldgIconAtlas");
        // If the atlas prefab fails to load, STabAtlas stays null and the rows are bound to null.
        if (atPref == null) return;
        GameObject atInst = NGUITools.AddChild(gameObject, atPref);
		STabAtlas = atInst.GetComponent<IconAtlasList>();
	}

	public void Build()
	{
		int max = mTabMineTe.Length;
		for (int i = 0; i < max; ++i) {
			M3MineTeItem mTabRes = mTabMineTe[i];
			mTabRes.ToBuild();
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

	public void Collect()
	{
		int max = mTabMineTe.Length;
		float fix = -112.0f;
		for (int i = 0; i < max; ++i) {
			M3MineTeItem mTabRes = mTabMineTe[i];
			mTabRes.ToCollect();
			Transform pT1 = mTabRes.transform;
			pT1.localPosition = new Vector3(0, i * fix, 0);
		}
		// The scroll is reset only after every row has its position again.
		if (mTab != null)
			mTab.ResetPosition(false);
	}

	/// <summary>
	/// The index is zero-based; M3UIBuildable turns its 1-based n into n - 1 before calling this.
	/// </summary>
	public M3MineTeItem GetBuiltin(int item)
	{
		return mTabMineTe[item];
	}
}
