/*
 * Runs the alliance donation frame, made of a title area describing the donation target, a column
 * of resource tocs and the embedded M3OfferBuiltin panel, all created in Awake. Static entry
 * points refresh the frame only while it is found and in front, rebuilding every toc and the
 * description for BySkillID. Choosing a resource slides the toc column one screen width left and
 * the builtin panel in from the right; UpdateInfeedOut reverses both, and DOInfeedRecovery snaps
 * both back without animation. Toc colliders and list dragging are off while the builtin panel is
 * shown.
 */
using UnityEngine;

public class M3OfferRes : M3UI2DFrame
{
	public GameObject DondateTitle;
	public GameObject SlideOnTabOffer;

	private UILabel biaoTiDes;//捐献

	private UISprite donateIcon;//捐献图片
	private UILabel sNameDes;//捐献名称



	//主界面Item
	public M3SV_cr TeSV;
	private M3UIScrollObjects mTab;

	//主界面菜单
	M3UIBoard boardUI;

	private M3OfferBuiltin Builtin;
	//主界面选项卡切换动态效果
	private M3OfferToc[] S_TabOffer = new M3OfferToc[0];
	private TabSlider SSliderOffer = new TabSlider();

	/// <summary>
	/// These are resource ids for the tocs, and index 0 is never used, so toc i gets IDs[i]. For
	/// example, Toc-001 gets 5 and Toc-002 gets 1.
	/// </summary>
	private static int[] IDs = new int[]{0,5,1,2,3,4};

	public static int BySkillID = 0;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// The board is created first because InitTabBiaoTi writes to boardUI.biaoTi.
		InitTabBoard();
		InitTabBiaoTi();
		InitTabBuiltin();

		TeSV.Init(31);
		mTab = TeSV.root.GetComponent<M3UIScrollObjects>();
		mTab.Init();

		M3UI_OfferToc_Init();

		SFader_s.Init(this.gameObject);
		
		SSliderOffer.Init(SlideOnTabOffer);
	}

	void InitTabBuiltin()
	{
		GameObject go = M3CC_LABEL.LoadUI("Builtin/M3OfferBuiltin");
		if (go == null)
		{
			return;
		}
		GameObject sGo = NGUITools.AddChild(this.gameObject, go);
		sGo.name = "M3OfferBuiltin";
		Builtin = sGo.GetComponent<M3OfferBuiltin>();
		Builtin.Init();
		NGUITools.SetActive(sGo, false);
	}

	void InitTabBoard()
	{
		GameObject go = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (go == null)
		{
			return;
		}
		GameObject sGo = NGUITools.AddChild(this.gameObject, go);
		sGo.name = "M3UIBoard";
		boardUI = sGo.GetComponent<M3UIBoard>();

		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		boardUI.biaoTi.text = mb.GetLangByTag("donateTitle");

		biaoTiDes = M3CC_LABEL.FindCall_labelX(DondateTitle, "sDescLabel");
		M3CC_LABEL.SetTeLabelScale(biaoTiDes, M3CC_LABEL.FONT_DESC_001);
		biaoTiDes.text = mb.GetLangByTag("donateDes");

		donateIcon = M3CC_LABEL.FindCall_imgX(DondateTitle, "sDonateIcon");
		sNameDes = M3CC_LABEL.FindCall_labelX(DondateTitle, "sName");
		M3CC_LABEL.SetTeLabelScale(sNameDes, M3CC_LABEL.FONT_HEAD_003);
		sNameDes.text = string.Empty;
	}

	/// <summary>
	/// Touch is blocked during the fade; when the fade ends, the panel is dismissed and touch is
	/// released.
	/// </summary>
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3GameTe.TouchProtect(true);
		SFader_s.SetOnFinished(DismissPanel, true);

		SFader_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);

		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	void M3UI_OfferToc_Init()
	{
		GameObject prefabOfferToc = M3CC_LABEL.LoadUI("preload/M3OfferToc");
		//M3OfferToc
		float Distance = -72f;
		int tocNum = IDs.Length;
		S_TabOffer = new M3OfferToc[tocNum];
		GameObject svRoot = TeSV.root.gameObject;
		//jump title toc
		for (int i = 1; i < tocNum; i++)
		{
			GameObject go = NGUITools.AddChild(svRoot, prefabOfferToc);
			go.name = "Toc-" + i.ToString("D3");
			Transform tf = go.transform;
			// Tocs stack downward 72 units apart: Toc-001 sits at y 0, Toc-002 at -72, and so on
			// down to Toc-005 at -288. S_TabOffer[0] stays null, which is why every loop over the
			// array starts at 1.
			tf.localPosition = new Vector3(0, (i - 1) * Distance, 0.0f);
			M3OfferToc sOfferToc = go.GetComponent<M3OfferToc>();
			sOfferToc.offerResID = IDs[i];
			sOfferToc.Init();
			S_TabOffer[i] = sOfferToc;
		}
	}

	//刷新界面数据---主界面底部水晶数量刷新 Offer界面弹出同时，刷新数据
	public static void StatsUpdeteOfferRes(int byResType) {
		// Only a frame that exists and is not behind another is rebuilt, so calls made while it is
		// closed or covered do nothing.
		M3OfferRes uiframe = M3UI2DParent.Find<M3OfferRes>();
		if (uiframe == null || uiframe.DepthInBackground) { 
			return;
		}
		uiframe.Build();
        uiframe.Builtin.ToBuild(byResType);
	}

	//刷新界面数据---主界面底部水晶数量刷新 Offer界面弹出同时，刷新数据
	public static void StatsUpdateCostRes()
	{
		M3OfferRes uiframe = M3UI2DParent.Find<M3OfferRes>();
		if (uiframe == null || uiframe.DepthInBackground)
		{
			return;
		}
		uiframe.Build();
	}

	//数据Build
	public void Build()
	{
		int tocNum = S_TabOffer.Length;
		for (int i = 1; i < tocNum; i++)
		{
			M3OfferToc sOfferToc = S_TabOffer[i];
			sOfferToc.ToBuild();
		}
		ToBuildOnSkillDesc();
	}

	//捐献技能图标
	void ToBuildOnSkillDesc()
	{
		sNameDes.text = string.Empty;
		// BySkillID 0 stands for donating to the alliance itself, shown with the alliance point
		// icon and the alliance name. Any other value is looked up as a skill; an unknown id hides
		// the icon, while the description keeps its previous text.
		if (BySkillID == 0)
		{
			//allianceTipDes1
			biaoTiDes.text = mb.GetLangByTag("allianceTipDes1");

			M3CC_LABEL.SetTeIconInst(donateIcon, true);
			donateIcon.spriteName = "alliance_point";

			string sName = "[77D966]{0}[-]";
			sNameDes.text = string.Format(sName, HordeAnnounce.szName);
			return;
		}

		//唯一索引
		if (mb_horde_sp.horde_skill_app_map.ContainsKey(BySkillID))
		{

			M3CC_LABEL.SetTeIconInst(donateIcon, true);	

			mb_horde_skill_app sApp = mb_horde_sp.horde_skill_app_map[BySkillID];
			biaoTiDes.text = mb.GetLangByTag(sApp.szDesc);
			donateIcon.spriteName = sApp.szIconAddr;

            string sndesc = mb.GetLangByTag(sApp.szName);
            string sName = "[77D966]{0}[-]";
            sNameDes.text = string.Format(sName, sndesc);

		}
		else {
			M3CC_LABEL.SetTeIconInst(donateIcon, false);
		}
	}

	//=====================================
 	//底部功能选项卡消失动态效果
	//=====================================

	void M3UI_DOInfeedOut()
	{
		float x = M3UI2DParent.MANUAL_WIDTH_n * (-1.0f);
		// Touch stays blocked for the slide. When it finishes, ToBuild_dis switches off toc
		// colliders and list dragging, and then touch is released.
		M3GameTe.TouchProtect(true);

		SSliderOffer.SetOnFinished(ToBuild_dis, true);
		SSliderOffer.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.SlideInfeedOut(SSliderOffer, x);
	}

	public void ToBuild_dis() {
		//处理资源点击交互
		int nums = S_TabOffer.Length;
		for (int i = 1; i < nums; i++)
		{
			M3OfferToc sOfferToc = S_TabOffer[i];
			sOfferToc.disCollider(false);
		}
		//处理主面板主界面交互
		if (TeSV.boxDragInst != null)
		{
			TeSV.boxDragInst.enabled = false;
		}
	}

	public void ToBuild_no_dis()
	{
		//处理资源点击交互
		int nums = S_TabOffer.Length;
		for (int i = 1; i < nums; i++)
		{
			M3OfferToc sOfferToc = S_TabOffer[i];
			sOfferToc.disCollider(true);
		}
		//处理主面板主界面交互
		if (TeSV.boxDragInst != null)
		{
			TeSV.boxDragInst.enabled = true;
		}
	}

	void M3UI_DOInfeedTo()
	{
		float x = M3UI2DParent.MANUAL_WIDTH_n * (-1.0f);
		// Colliders and dragging come back only once the column has finished sliding in.
		SSliderOffer.SetOnFinished(ToBuild_no_dis, true);
		M3CC_LABEL.SlideInfeedTo(SSliderOffer, x);
	}
	void M3UI_DOInfeedTo_now()
	{
		float x = M3UI2DParent.MANUAL_WIDTH_n * (-1.0f);
		SSliderOffer.slide2 = Vector3.zero;

		ToBuild_no_dis();
	}

	/// <summary>
	/// The toc column slides out to the left while the builtin panel is activated and slides in
	/// from the right, and then the panel is built for the chosen resource. With no builtin panel,
	/// nothing moves.
	/// </summary>
	public void UpdateInfeedTo(int byResType, int ms) {
		if (Builtin == null)
		{
			return;
		}

		M3UI_DOInfeedOut();

		Builtin.M3UI_DOInfeedTo();

		Builtin.ToBuild(byResType);

	}

	public void UpdateInfeedOut()
	{
		Builtin.M3UI_DOInfeedOut();
		M3UI_DOInfeedTo();
	}

   
	void DOInfeedRecovery() {
		if (Builtin!=null) {
            Builtin.M3UI_DOInfeedOut_now();
		}
		M3UI_DOInfeedTo_now();
	}

	public void M3UI_DOInfeedRecovery() {
		DOInfeedRecovery();
	}
}
