/*
 * Drives a secondary donation panel that slides in over the resource list. It lays out six
 * M3OfferSMine rows, binds them to one shared icon atlas and rebuilds them for a single resource
 * type. Showing and hiding are horizontal slides of one screen width.
 */
using UnityEngine;

public class M3OfferBuiltin : MonoBehaviour
{
	public GameObject backBtn;
	public M3SV_cr TeSV;

	private M3UIRollObjects mTab;
	private IconAtlasList STabAtlas;
	private TabSlider SSlider = new TabSlider();


	public void Init()
	{
		UIEventListener.Get(backBtn).onClick = M3UI_onBackBtnHandler;

		TeSV.Init(62);
		mTab = TeSV.root.GetComponent<M3UIRollObjects>();
		mTab.Init();
		// The atlas is loaded before the rows are initialized because InitTabItem hands it to each
		// row; if the prefab fails to load, the rows receive null.
		InitSTabAtlas();
		InitTabItem();

		SSlider.Init(this.gameObject);
	}

	void InitSTabAtlas()
	{
		GameObject go = M3CC_LABEL.LoadUI("Icon/DonateIconAtlas");
		if (go == null)
		{
			return;
		}
		GameObject sGo = NGUITools.AddChild(this.gameObject, go);
		STabAtlas = sGo.GetComponent<IconAtlasList>();
	}

	void InitTabItem()
	{
		ScrollSurface[] sScrollSurface = mTab.GetTab();
		int cnt = sScrollSurface.Length;
		for (int i = 0; i < cnt; ++i)
		{
			M3OfferSMine item = sScrollSurface[i] as M3OfferSMine;
			item.BindSTabAtlas(STabAtlas);
			item.Init();
		}
	}

	public void ToBuild(int byResType)
	{
		mTab.ResetPosition();

		//初始化菜单的数量
		int tabCapas = 6;
		if (mTab.Capa != tabCapas)
		{
			mTab.SetCapacity(tabCapas);
		}

		// The resource type is a static on M3OfferSMine, so every row reads the same value when
		// ToBuild_offer rebuilds them.
		M3OfferSMine.OfferMineType = byResType;

		ToBuild_offer();
	}

	void ToBuild_offer()
	{
		ScrollSurface[] sScrollSurface = mTab.GetTab();
		int cnt = sScrollSurface.Length;
		for (int i = 0; i < cnt; ++i)
		{
			M3OfferSMine item = sScrollSurface[i] as M3OfferSMine;
			item.ToBuild();
		}
	}

	void M3UI_onBackBtnHandler(GameObject go)
	{

		// Going through M3OfferRes lets that frame slide its toc column back as this panel leaves.
		M3OfferRes sOfferRes = M3UI2DParent.Find<M3OfferRes>();
		if (sOfferRes == null || sOfferRes.DepthInBackground)
		{
			return;
		}
		sOfferRes.UpdateInfeedOut();
	}

	public void M3UI_DOInfeedTo()
	{
		NGUITools.SetActive(this.gameObject, true);
		float x = M3UI2DParent.MANUAL_WIDTH_n * 1.0f;
		M3CC_LABEL.SlideInfeedTo(SSlider, x);
	}

	public void M3UI_DOInfeedOut()
	{
		float x = M3UI2DParent.MANUAL_WIDTH_n * 1.0f;
		SSlider.SetOnFinished(InfeedOut_callback, true);
		M3CC_LABEL.SlideInfeedOut(SSlider, x);
	}

	void InfeedOut_callback()
	{
		NGUITools.SetActive(this.gameObject, false);
	}

	public void M3UI_DOInfeedOut_now()
	{
		float x = M3UI2DParent.MANUAL_WIDTH_n * 1.0f;
		// Places the slider at its off-screen position at once and hides the panel, with no
		// animation or callback.
		SSlider.slide2 = new Vector3(x, 0.0f, 0.0f);
		NGUITools.SetActive(this.gameObject, false);
	}

}
