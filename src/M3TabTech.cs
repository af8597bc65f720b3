using UnityEngine;
using DG.Tweening;

/// <summary>
/// Research tab of the research centre: one M3TechItem row per technology. The tab slides out
/// to the left while the built-in detail panel (M3TechBuiltin) is shown and slides back after it.
/// </summary>
public class M3TabTech : MonoBehaviour
{
	public M3SV_cr			TeSV;
	public M3UIRollObjects	TeRoll;

	IconAtlasList			STabAtlas;
	TabFader				SFader = new TabFader();
	TabSlider				SSlider = new TabSlider();

	public void Init()
	{
		// The atlas must exist before the rows are bound to it.
		InitTabAtlas();
		TeSV.Init(0);
		TeRoll.Init();
		InitTabItem();

		SFader.Init(gameObject);
		SSlider.Init(gameObject);
	}

	void InitTabAtlas()
	{
		GameObject pRes = M3CC_LABEL.LoadUI("Icon/TechIconAtlas");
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
			M3TechItem item = tabs[i] as M3TechItem;
			item.BindAtlas(STabAtlas);
			item.Init();
		}
	}

	/// <summary>
	/// A changed count resizes the list, which rebuilds its rows; with the same count the rows are
	/// redrawn here, since their gids do not change.
	/// </summary>
	public void Build()
	{
		M3CC_TECH_LIST.CopyTechToList();
		int count = M3CC_TECH_LIST.IDs.Count;
		if (count != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(count);
		}
		else
		{
			ToBuild_tech();
		}
	}

	void ToBuild_tech()
	{
		ScrollSurface[] tabs = TeRoll.GetTab();
		for (int i = 0, iL = tabs.Length; i < iL; ++i)
		{
			M3TechItem item = tabs[i] as M3TechItem;
			item.ToBuild_now();
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

	//! Back to the first row, so a research started lower down shows at the top.
	public void ToTopset()
	{
		TeRoll.ResetPosition();
	}

	//=======================================================================
	//					infeed: the list gives way to the detail panel
	//=======================================================================
	/// <summary>
	/// The list slides one screen width to the left; it stays active, so the board's toggle alone
	/// decides whether the tab shows.
	/// </summary>
	public void M3UI_DOInfeedOut()
	{
		float x = (-1.0f) * M3UI2DParent.MANUAL_WIDTH_n;
		M3CC_LABEL.SlideInfeedOut(SSlider, x);
	}

	public void M3UI_DOInfeedTo()
	{
		float x = (-1.0f) * M3UI2DParent.MANUAL_WIDTH_n;
		M3CC_LABEL.SlideInfeedTo(SSlider, x);
	}

	//! Puts the list back in place at once.
	public void M3UI_DOInfeedTo_now()
	{
		if (SSlider.Fader != null)
		{
			SSlider.Fader.Kill(false);
			SSlider.Fader = null;
		}
		SSlider.slide2 = Vector3.zero;
	}
}
