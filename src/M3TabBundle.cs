/*
 * Fills a recycled scroll list with the IDs from M3CC_SHOP_LIST, with every cell used as an
 * M3PropInfo. Build resizes the list when the count changes, and otherwise rebuilds every cell in
 * place while the tab is active.
 */
using UnityEngine;

public class M3TabBundle : MonoBehaviour
{
	public M3SV_cr TeSV;

	private M3UIRollObjects mTab;

	private TabFader SFader = new TabFader();

	public void Init()
	{
		this.SFader.Init(base.gameObject);
		this.TeSV.Init(2);
		this.mTab = this.TeSV.root.GetComponent<M3UIRollObjects>();
		this.mTab.Init();
	}

	private void OnDestroy()
	{
	}

	public void Build()
	{
		M3CC_SHOP_LIST.RefreshBundle();
		int count = M3CC_SHOP_LIST.IDs.Count;
		// A changed count resets scroll position and capacity instead of rebuilding cells here.
		if (this.mTab.Capa != count)
		{
			this.mTab.ResetPosition();
			this.mTab.SetCapacity(count);
		}
		else if (NGUITools.GetActive(base.gameObject))
		{
			this.ToBuild_bundle();
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref this.SFader);
	}

	public void CapaToZero()
	{
		this.mTab.SetCapacity(0);
	}

	private void ToBuild_bundle()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropInfo m3PropInfo = tab[i] as M3PropInfo;
			m3PropInfo.ToBuild();
		}
	}

	public void InitTabAtlas(IconAtlasList s)
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropInfo m3PropInfo = tab[i] as M3PropInfo;
			m3PropInfo.BindAtlas(s);
		}
	}
}
