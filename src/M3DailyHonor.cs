/*
 * Lists daily honor entries in a scrolling roll of row surfaces and slides the panel in and out
 * horizontally. Init must run first, because it sets up the slider, the scroll view and every row.
 * ToBuild copies the keys of mb.daily_honor_map into the static IDs list, which rows read back by
 * index through GetID. It then either resizes the roll or rebuilds every row.
 */
using UnityEngine;
using System.Collections;

public class M3DailyHonor : MonoBehaviour
{
	/// <summary>
	/// Static so GetID can be called without an instance; ToBuild replaces it on every call.
	/// </summary>
	private static ArrayList IDs = new ArrayList();

	public UILabel biaoTiDesc;

	public M3SV_cr TeSV;

	public GameObject backButton;

	M3UIRollObjects mTab;
	TabSlider SSlider = new TabSlider();

	public void Init ()
	{			
		SSlider.Init(this.gameObject);
		InitTabBiaoTi();

		const int cap = 37;
		TeSV.Init(cap);

		// The roll component is read from TeSV.root only after TeSV.Init has run, so these calls
		// must stay in this order.
		mTab = TeSV.root.GetComponent<M3UIRollObjects>();
		mTab.Init();
		InitTabItem();

		UIEventListener.Get(backButton).onClick = M3UI_onBackButtonHandler;
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTiDesc, M3CC_LABEL.FONT_DESC_001);
		biaoTiDesc.text = mb.GetLangByTag("reputation_scene_info");
	}
	
	void M3UI_onBackButtonHandler(GameObject go)
	{
	}

	void InitTabItem()
	{
		ScrollSurface[] ts = mTab.GetTab();
		foreach (ScrollSurface s in ts) {
			// Every surface from GetTab must be an M3BuyHonor, because the result of the as cast
			// is used without a check.
			M3BuyHonor tab = s as M3BuyHonor;
			tab.Init();
		}
	}
	
	public void ToBuild()
	{
		IDs = new ArrayList(mb.daily_honor_map.Keys);
		int count = IDs.Count;
		// When the entry count differs from the roll's capacity, this call only resets the scroll
		// position and resizes, and returns without rebuilding rows.
		if (count != mTab.Capa) {
			mTab.ResetPosition();
			mTab.SetCapacity(count);
			return;
		}

		ToBuild_pub();
	}

	public static int GetID(int item)
	{
		int count = IDs.Count;
		// An out-of-range index, including any index while IDs is empty, yields 0 instead of
		// throwing.
		if (item < 0 || item >= count) {
			return 0;
		}

		return (int)IDs[item];
	}			
	
	void ToBuild_pub()
	{
		ScrollSurface[] ts = mTab.GetTab();
		foreach (ScrollSurface s in ts) {
			M3BuyHonor tab = s as M3BuyHonor;
			tab.ToBuild();
		}
	}
	
	public void M3UI_DOInfeedTo()
	{		
		NGUITools.SetActive(this.gameObject, true);

		float f = M3UI2DParent.MANUAL_WIDTH_n * 1f;
		M3CC_LABEL.SlideInfeedTo(SSlider, f);
	}
	
	public void M3UI_DOInfeedOut()
	{				
		float f = M3UI2DParent.MANUAL_WIDTH_n * 1f;

		// Deactivating the panel is deferred to the slider's finish callback, so the slide-out
		// stays visible until it ends.
		SSlider.SetOnFinished(InfeedOut_callback, true);
		M3CC_LABEL.SlideInfeedOut(SSlider, f);
	}
	
	void InfeedOut_callback()
	{
		NGUITools.SetActive(this.gameObject, false);
	}
	
	public void M3UI_DOInfeedOut_now()
	{
		float f = M3UI2DParent.MANUAL_WIDTH_n * 1f;
		
		// Stores the off-screen offset in slide2 without animating, then hides the panel at once.
		SSlider.slide2 = new Vector3(f, 0f, 0f);
		
		NGUITools.SetActive(this.gameObject, false);
	}	
}
