/*
 * Frame listing level-gift rewards, built like the daily-recharge frame but without a progress
 * bar. Awake builds the board, title and help text and initialises the list as page 2. Build
 * reloads the level-gift ID list and resizes or rebuilds the rows. StatsFundLvlupState refreshes
 * the rows after a level-gift list reply, unless the frame is absent or in the background.
 */
using UnityEngine;

/**
 * 等级礼包
 * */
public class M3FundLvlup : M3UI2DFrame
{
	private M3UIBoard boardUI; 
	
	public M3FundPage fundTab;
	public M3SV_cr TeSV;
	public UILabel helpDesc;
	
	public UISprite fundBiaoTi;
	
	public M3FundLvlup()
	{}
	void Awake()
	{
		Init();
	}
	void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();
		TeSV.Init(53);
		fundTab.Init(2);
		SSlide_s.Init(gameObject);
	}
	private void InitTabBoard()
	{
		GameObject boardPrefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (null == boardPrefab)
		{
			return;
		}
		
		GameObject gob = NGUITools.AddChild(gameObject, boardPrefab);
		gob.name = "M3UIBoard";
		boardUI = gob.GetComponent<M3UIBoard>();
		
		UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	private void InitTabBiaoTi()
	{
		if (null == boardUI)
		{
			return;
		}
		
		boardUI.biaoTi.text = mb.GetLangByTag("activity_scene_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_FAQ_LOC);
		
		string szTag;
		szTag = M3FundPage.GetFundDesc(M3CC_ACTId.k_goto_levelgift);
		helpDesc.text = M3FundPage.GetHelpDesc(szTag);
		
		if (M3UIPrefs.GetLanguage()==(M3UIPrefs.k_loc_en))
		{
			fundBiaoTi.spriteName = "levelgift_en";
		}
		else
		{
			fundBiaoTi.spriteName = "levelgift_cn";
		}
		fundBiaoTi.MakePixelPerfect();
	}
	
	/// <summary>
	/// Touch stays blocked until the slide-out finishes; the callbacks then unblock it and dismiss
	/// the panel.
	/// </summary>
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished(DismissPanel, true);
		
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
	
	public void Build()
	{
		// Fills M3CC_FUNDIN.IDs_fund; its count decides whether the roll list is resized or
		// rebuilt in place.
		M3CC_FUNDIN.CopyLvlupToList();
		M3UIRollObjects rAni = fundTab.CCTab();
		int num2 = M3CC_FUNDIN.IDs_fund.Count;
		if (num2 != rAni.Capa)
		{
			rAni.ResetPosition();
			rAni.SetCapacity(num2);
		}
		else if (NGUITools.GetActive(gameObject))
		{
			ToBuild_pub();
		}
	}
	
	private void ToBuild_pub()
	{
		ScrollSurface[] ssTab = fundTab.GetTab();
		int iTotal = ssTab.Length;
		for (int i=0; i < iTotal; ++i)
		{
			M3FundItem lltem = ssTab[i] as M3FundItem;
			lltem.ToBuild_pub();
		}
	}
	
	/**
	 * 每次打开/关闭活动时刷新UI
	 * */
	public static void StatsFundLvlupState()
	{
		M3FundLvlup fundLvlup = M3UI2DParent.Find<M3FundLvlup>();
		if (null == fundLvlup || fundLvlup.DepthInBackground)
		{
			return;
		}
		
		fundLvlup.ToBuild_pub();
	}
	
	/**
	 * 关闭等级礼包界面
	 * */
	public static void M3UI_DODestroyOnGift()
	{
		// Does nothing when no level-gift frame exists.
		M3FundLvlup fundLvlup = M3UI2DParent.Find<M3FundLvlup>();
		if (null == fundLvlup)
		{
			return;
		}
		
		fundLvlup.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3FundLvlup>();
	}
}
