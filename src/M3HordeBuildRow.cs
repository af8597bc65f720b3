/*
 * A scroll-list row that holds two build items side by side and fills them from the site limit
 * table. Init loads the item prefab and creates both children. BindSAtlas must come first, since
 * each child receives the atlas when it is created. Setting gid or calling ResetItem only marks
 * the row as changed, and LateUpdate rebuilds it at most once per frame.
 */
using UnityEngine;

///=============================================================
/// M3HordeBuildRow
/// horde build row
///=============================================================
[AddComponentMenu("NGUI/WELRALIO/BackPack(BP)/M3HordeBuildRow")]
public class M3HordeBuildRow : ScrollSurface
{
	public const int rowSize = 2;
	bool hasChanged = false;
	[SerializeField]
	int mAutoItemID = 0;
	GameObject rowBorder;
	M3HordeBuildItem[] rowBuild = new M3HordeBuildItem[rowSize];

	private IconAtlasList mAtlas;

	public override int gid
	{
		get
		{
			return mAutoItemID;
		}
		set
		{
			mAutoItemID = value;
			hasChanged = true;
		}
	}

	public override void ResetItem()
	{
		hasChanged = true;
	}

	public void BindSAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	public void Init()
	{
		InitRowHordeBuild();
	}

	void InitRowHordeBuild()
	{
		GameObject obj = M3CC_LABEL.LoadUI("preload/M3HordeBuildItem");
		for (int i = 0; i < rowSize; ++i)
		{
			GameObject child = NGUITools.AddChild(gameObject, obj);
			child.name = "BD-" + i.ToString("D2");
			rowBuild[i] = child.GetComponent<M3HordeBuildItem>();
			rowBuild[i].BindSAtlas(mAtlas);
			rowBuild[i].Init();
		}
	}

	void LateUpdate()
	{
		if (hasChanged)
		{
			hasChanged = false;
			ToBuildOnRow();
		}
	}

	public void ToBuildOnRow()
	{
		// Row n covers table indexes 2n and 2n+1; for example, row 3 shows indexes 6 and 7. An
		// index with no entry hides its item.
		int t = mAutoItemID * rowSize;
		for (int i = 0; i < rowSize; ++i)
		{
			mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(t + i);
			SetHordeBuildItemVis(rowBuild[i], null != buildT);
			if(null == buildT)
			{
				continue;
			}
			rowBuild[i].Index = t + i;
			rowBuild[i].ToBuild(buildT.nID, buildT.nPos, buildT.nLimitLevel);
		}
	}

	public void SetOnSticker(float spWidth)
	{
		// Each item gets half the width, floored, with a scale factor of that half over 162, and
		// sits at minus or plus half of it. For example, a width of 400 gives 200, a factor of
		// about 1.23, and items at x -100 and 100.
		float t = Mathf.FloorToInt(spWidth * 0.5f);
		float s1 = t / 162.0f;
		float[] fXX = new float[]
		{
			-0.5f * t,
			0.5f * t,
		};
		for (int i = 0; i < rowSize; ++i)
		{
			M3HordeBuildItem item = rowBuild[i];
			item.SetOnSticker(s1);
			Transform tran = item.transform;
			tran.localPosition = new Vector3(fXX[i], 0.0f, 0.0f);
		}
	}

	private static void SetHordeBuildItemVis(M3HordeBuildItem s, bool Vis)
	{
		M3CC_LABEL.SetButtonIcon(s.gameObject, Vis);
	}
}
