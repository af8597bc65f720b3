using UnityEngine;

/// <summary>
/// The gem shop, two pages side by side: the VIP page (M3TabVip, the privileges of each level)
/// and the recharge page (M3TabMonth: month card, gem packs, hot gifts). Build opens on the VIP
/// page; ToBuild_month readies the recharge page, which DOInfeedMonthCard slides in over it. The
/// buttons under the pages switch between them.
/// </summary>
public class M3UIGem : M3UI2DFrame
{
	public UILabel		biaoTi;
	public GameObject	closeButton;
	
	public M3TabVip		TabVip;
	public M3TabMonth	TabMonth;
	
	//! On the VIP page: to the recharge page.
	public GameObject	payButton;
	public UILabel		payLabel;
	//! On the recharge page: back to the VIP page.
	public GameObject	vipButton;
	public UILabel		vipLabel;
	
	//! The part that slides out on close.
	public GameObject	GE;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		TabVip.Init();
		TabMonth.Init();
		
		InitTabBiaoTi();
		
		UIEventListener.Get(closeButton).onClick	= M3UI_onCloseGUI;
		UIEventListener.Get(payButton).onClick		= M3UI_onPayButtonGUI;
		UIEventListener.Get(vipButton).onClick		= M3UI_onVipButtonGUI;
		
		SSlide_s.Init(GE);
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,		M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(payLabel,	M3CC_LABEL.FONT_BUTTON);
		M3CC_LABEL.SetTeLabelScale(vipLabel,	M3CC_LABEL.FONT_BUTTON);
		
		biaoTi.text		= mb.GetLangByTag("gemShopTitle");
		payLabel.text	= mb.GetLangByTag("recharge");
		vipLabel.text	= mb.GetLangByTag("vipPrivilege");
	}
	
	//=======================================================================
	//					build
	//=======================================================================
	//! The VIP page at once, the recharge page out of sight.
	public void	Build()
	{
		TabVip.ToBuildOnRow(true);
		TabVip.M3UI_DOInfeedTo_now();
		
		TabMonth.M3UI_DOInfeedOut_now();
		
		SetPageButtons(false);
	}
	
	/// <summary>
	/// The VIP page under a recharge page built and out of sight, ready to slide in
	/// (DOInfeedMonthCard).
	/// </summary>
	public void	ToBuild_month()
	{
		TabVip.ToBuildOnRow(true);
		TabVip.M3UI_DOInfeedTo_now();
		
		TabMonth.M3UI_DOInfeedOut_now();
		TabMonth.Build();
		
		SetPageButtons(false);
	}
	
	//! The recharge page slides in, the VIP page out.
	public void	DOInfeedMonthCard()
	{
		TabVip.M3UI_DOInfeedOut();
		TabMonth.Build();
		TabMonth.M3UI_DOInfeedTo();
		
		SetPageButtons(true);
	}
	
	//! The VIP page back in, and its pages draggable again.
	public void	DOInfeedRecovery()
	{
		TabVip.M3UI_DOInfeedTo_now();
		TabMonth.M3UI_DOInfeedOut_now();
		
		SetPageButtons(false);
	}
	
	//! The recharge page's button leads back to VIP, and the VIP page's to recharge.
	void	SetPageButtons(bool onMonth)
	{
		M3CC_LABEL.SetButtonIcon(vipButton, onMonth);
		M3CC_LABEL.SetButtonIcon(payButton, !onMonth);
	}
	
	public M3TabMonth	GetTabMonth()
	{
		return TabMonth;
	}
	
	/// <summary>
	/// The month card or the packs changed: the recharge page shows them anew while it is up.
	/// </summary>
	public static void	ForceUpdateMonth_now()
	{
		M3UIGem ui = M3UI2DParent.Find<M3UIGem>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		if (NGUITools.GetActive(ui.TabMonth.gameObject))
		{
			ui.TabMonth.Build();
		}
	}
	
	//=======================================================================
	//					buttons
	//=======================================================================
	void	M3UI_onPayButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		DOInfeedMonthCard();
	}
	
	void	M3UI_onVipButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		// The VIP page slides back in from the left, the recharge page out to the right.
		TabMonth.M3UI_DOInfeedOut();
		TabVip.ToBuildOnRow(true);
		TabVip.M3UI_DOInfeedTo();
		
		SetPageButtons(false);
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel, true);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		FrameSlideOut(SSlide_s);
	}
}
