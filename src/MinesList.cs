using System;
using UnityEngine;

/// <summary>
/// Places the plots of the mine map: one building icon on each resource site (sites 1 up, holding
/// metal, oil or silicon mines, empty until built) and on each uranium site. The site anchors are
/// set on the mine map prefab, in site order.
/// </summary>
[Serializable]
public class MinesList
{
	public Transform	root;
	/// <summary>
	/// Anchor of resource site i+1 at index i; at most BuildData.s_BuildRes.Length - 1 sites.
	/// </summary>
	public Transform[]	ResSites		= new Transform[0];
	/// <summary>
	/// Anchor of uranium site i+1 at index i; at most BuildData.s_BuildUranium.Length - 1 sites.
	/// </summary>
	public Transform[]	UraniumSites	= new Transform[0];

	private IconAtlasList	STabAtlas;

	private void InitTabAtlas()
	{
		GameObject proto = M3CC_LABEL.LoadUI("Icon/DemandIconAtlas");
		if (proto == null) { return; }
		GameObject go = NGUITools.AddChild(root.gameObject, proto);
		go.name = "IconAtlasList";
		STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(go);
	}

	/// <summary>
	/// Empties M3Mineland.mineBuilds and makes one icon a site. A resource plot is keyed by
	/// PosAndIDToU16(0, site) whatever mine stands on it (the key M3Mineland looks it up by), a
	/// uranium plot by PosAndIDToU16(4, site).
	/// </summary>
	public void Init()
	{
		M3Mineland.mineBuilds.Clear();
		M3CC_UNLOCKED.RefreshGrade();
		InitTabAtlas();

		GameObject proto = FactoryList.prefab;
		if (proto == null)
		{
			proto = M3CC_LABEL.LoadUI("preload/ItemBuildImg");
		}

		int resMax = Mathf.Min(ResSites.Length, BuildData.s_BuildRes.Length - 1);
		for (int i = 0; i < resMax; ++i)
		{
			int site = i + 1;
			int gID = BuildData.s_BuildRes[site];
			AddPlot(proto, ResSites[i], new BUILD_SET_ID("mine-" + site, gID, site), mb.PosAndIDToU16(0, site));
		}

		int uraMax = Mathf.Min(UraniumSites.Length, BuildData.s_BuildUranium.Length - 1);
		for (int i = 0; i < uraMax; ++i)
		{
			int site = i + 1;
			int gID = (int)BUILD_ID.eUranium;
			AddPlot(proto, UraniumSites[i], new BUILD_SET_ID("uranium-" + site, gID, site), mb.PosAndIDToU16(gID, site));
		}
	}

	private void AddPlot(GameObject proto, Transform anchor, BUILD_SET_ID id, int key)
	{
		if (anchor == null) { return; }

		GameObject go = NGUITools.AddChild(root.gameObject, proto);
		go.name = id.name;
		Transform tran = GCBetter.X_GetComponent<Transform>(go);
		tran.localPosition = anchor.localPosition;

		M3BuildImg plot = GCBetter.X_GetComponent<M3BuildImg>(go);
		M3BuildImg.SetBuildSite(plot, id);
		plot.BindAtlas(STabAtlas);
		plot.Init();
		if (plot.CheckMineCanBeCreated())
		{
			plot.ToBuild();
			plot.UpgradeTime_now();
		}

		UIEventListener.Get(plot.TeCol.gameObject).onClick = M3Mineland.M3UI_onMineButtonHandler;
		M3Mineland.mineBuilds[key] = plot;
	}
}
