/*
 * Drives the craftable prop tab: three category toggles, a recycled list of M3PropMade cells, and
 * a slide in and out. Init loads one icon atlas, then binds it to every cell and initializes them.
 * A toggle writes M3CC_PROP.IDs_item_cate and rebuilds. Build copies M3CC_PROP's list and then
 * either resizes the scroll list or refreshes each cell in place. Sliding out disables cell
 * colliders and dragging, and sliding in restores them.
 */
using UnityEngine;

public class M3TabPropList : MonoBehaviour
{
	public UIToggledObjects tabCheck1;

	public UIToggledObjects tabCheck2;

	public UIToggledObjects tabCheck3;

	private UILabel biaoTiCheck1;

	private UILabel biaoTiCheck2;

	private UILabel biaoTiCheck3;

	public M3SV_cr TeSV;

	private M3UIRollObjects mTab;

	private IconAtlasList STabAtlas;

	private TabSlider SSlider = new TabSlider();

	private TabFader SFader = new TabFader();

	public void Init()
	{
		this.SFader.Init(base.gameObject);
		this.SSlider.Init(base.gameObject);
		this.TeSV.Init(67);
		this.mTab = this.TeSV.root.GetComponent<M3UIRollObjects>();
		this.mTab.Init();
		this.InitTabAtlas();
		this.InitTabItem();
		this.InitTabCates();
	}

	private void InitTabCates()
	{
		EventDelegate.Add(this.tabCheck1.onToggle, new EventDelegate.Callback(this.M3UI_onTabCheckBuff));
		EventDelegate.Add(this.tabCheck2.onToggle, new EventDelegate.Callback(this.M3UI_onTabCheckDevice));
		EventDelegate.Add(this.tabCheck3.onToggle, new EventDelegate.Callback(this.M3UI_onTabCheckDevice2));
		this.biaoTiCheck1 = this.tabCheck1.GetComponentInChildren<UILabel>();
		this.biaoTiCheck2 = this.tabCheck2.GetComponentInChildren<UILabel>();
		this.biaoTiCheck3 = this.tabCheck3.GetComponentInChildren<UILabel>();
		M3CC_LABEL.SetTeLabelScale(this.biaoTiCheck1, M3CC_LABEL.FONT_SUBTAB_LOC);
		this.biaoTiCheck1.text = mb.GetLangByTag("buffText", null);
		M3CC_LABEL.SetTeLabelScale(this.biaoTiCheck2, M3CC_LABEL.FONT_SUBTAB_LOC);
		this.biaoTiCheck2.text = mb.GetLangByTag("deviceText", null);
		M3CC_LABEL.SetTeLabelScale(this.biaoTiCheck3, M3CC_LABEL.FONT_SUBTAB_LOC);
		this.biaoTiCheck3.text = mb.GetLangByTag("deviceText2", null);
	}

	/// <summary>
	/// When the atlas prefab fails to load, STabAtlas stays null and the cells are bound to null.
	/// </summary>
	private void InitTabAtlas()
	{
		GameObject gameObject = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
		if (gameObject == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(base.gameObject, gameObject);
		this.STabAtlas = go.GetComponent<IconAtlasList>();
	}

	private void InitTabItem()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropMade m3PropMade = tab[i] as M3PropMade;
			m3PropMade.BindAtlas(this.STabAtlas);
			m3PropMade.Init();
		}
	}

	/// <summary>
	/// The three toggles select categories 1, 4 and 5 in turn.
	/// </summary>
	private void M3UI_onTabCheckBuff()
	{
		M3CC_PROP.IDs_item_cate = 1;
		this.M3UI_onSecondTabCheck();
	}

	private void M3UI_onSecondTabCheck()
	{
		// Zeroing capacity first makes Build see a count that differs from Capa, so the list
		// resets its scroll position even when the new category has as many entries as the old
		// one. With 0 entries the capacity already matches, so the in-place branch runs instead.
		this.CapaToZero();
		this.Build();
	}

	private void M3UI_onTabCheckDevice()
	{
		M3CC_PROP.IDs_item_cate = 4;
		this.M3UI_onSecondTabCheck();
	}

	private void M3UI_onTabCheckDevice2()
	{
		M3CC_PROP.IDs_item_cate = 5;
		this.M3UI_onSecondTabCheck();
	}

	public void Build()
	{
		M3CC_PROP.CopyMadeToList();
		int count = M3CC_PROP.IDs.Count;
		// A changed count resets scroll position and capacity; an unchanged one rebuilds cells
		// only while the tab is active.
		if (count != this.mTab.Capa)
		{
			this.mTab.ResetPosition();
			this.mTab.SetCapacity(count);
		}
		else if (NGUITools.GetActive(base.gameObject))
		{
			this.ToBuild_pub();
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

	private void ToBuild_pub()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropMade m3PropMade = tab[i] as M3PropMade;
			m3PropMade.ToBuild_now();
		}
	}

	/// <summary>
	/// Also turns off dragging when the scroll view has a drag box.
	/// </summary>
	public void ToBuild_dis()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropMade m3PropMade = tab[i] as M3PropMade;
			m3PropMade.disCollider(false);
		}
		if (this.TeSV.boxDragInst != null)
		{
			this.TeSV.boxDragInst.enabled = false;
		}
	}

	public void ToBuild_no_dis()
	{
		ScrollSurface[] tab = this.mTab.GetTab();
		for (int i = 0; i < tab.Length; i++)
		{
			M3PropMade m3PropMade = tab[i] as M3PropMade;
			m3PropMade.disCollider(true);
		}
		if (this.TeSV.boxDragInst != null)
		{
			this.TeSV.boxDragInst.enabled = true;
		}
	}

	public void M3UI_DOInfeedOut()
	{
		// Touch protection lasts for the slide; when the slide ends, the cells lose their
		// colliders and protection is lifted.
		float num = M3UI2DParent.MANUAL_WIDTH_n * -1f;
		M3GameTe.TouchProtect(true);
		this.SSlider.SetOnFinished(new EventDelegate.Callback(this.ToBuild_dis), true);
		this.SSlider.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		M3CC_LABEL.SlideInfeedOut(this.SSlider, num);
	}

	/// <summary>
	/// Jumps to the slid-out offset without animation and disables input at once.
	/// </summary>
	public void M3UI_DOInfeedOut_now()
	{
		float num = M3UI2DParent.MANUAL_WIDTH_n * -1f;
		this.SSlider.slide2 = new Vector3(num, 0f, 0f);
		this.ToBuild_dis();
	}

	/// <summary>
	/// Colliders and dragging come back only after the slide finishes.
	/// </summary>
	public void M3UI_DOInfeedTo()
	{
		float num = M3UI2DParent.MANUAL_WIDTH_n * -1f;
		this.SSlider.SetOnFinished(new EventDelegate.Callback(this.ToBuild_no_dis), true);
		M3CC_LABEL.SlideInfeedTo(this.SSlider, num);
	}

	/// <summary>
	/// Resets the slide to zero offset at once and re-enables input.
	/// </summary>
	public void M3UI_DOInfeedTo_now()
	{
		float num = M3UI2DParent.MANUAL_WIDTH_n * -1f;
		this.SSlider.slide2 = Vector3.zero;
		this.ToBuild_no_dis();
	}
}
