using UnityEngine;

/// <summary>
/// Captain frame tab of the hero portraits: every hero with a portrait, three to a row
/// (M3PortraitItem). Tapping a portrait opens the hero's intro.
/// </summary>
public class M3TabGotHero : MonoBehaviour
{
	public M3SV_cr			TeSV;
	public M3UIRollObjects	TeRoll;

	IconAtlasList			STabAtlas;
	TabFader				SFader = new TabFader();

	public void Init()
	{
		// The atlas must be loaded before InitTabItem hands it to each row.
		InitTabAtlas();
		TeSV.Init(46);
		TeRoll.Init();
		InitTabItem();

		SFader.Init(gameObject);
	}

	void InitTabAtlas()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		if (pRes == null)
		{
			return;
		}

		GameObject go = NGUITools.AddChild(gameObject, pRes);
		go.name = "IconAtlas";
		STabAtlas = go.GetComponent<IconAtlasList>();
	}

	void InitTabItem()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3PortraitItem item = tabs[i] as M3PortraitItem;
			item.BindAtlas(STabAtlas);
			item.Init();
		}
	}

	/// <summary>
	/// Rows hold three portraits each, so 7 heroes give 3 rows. A changed row count resizes the
	/// list, which rebuilds the rows; with the same count the rows are redrawn here.
	/// </summary>
	public void Build()
	{
		M3CC_HERO.CopyPortraitToList();
		int nRows = (M3CC_HERO.IDs_heroicon.Count + 2) / 3;
		if (nRows != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(nRows);
		}
		else
		{
			ToBuild_portrait();
		}
	}

	void ToBuild_portrait()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3PortraitItem item = tabs[i] as M3PortraitItem;
			item.ToBuild_now();
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}
}
