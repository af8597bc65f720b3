/*
 * Growth fund frame that lists the fund table's steps, sorted by id, in fundTab's scroll list,
 * with a button to start the fund. Awake sets up the board, the title, the help text and the
 * button once. Build then fills the list and sets the button's state. Starting the fund goes
 * through a confirm popup. Its callback sets StatsFundinState as the reply handler before sending
 * the request, so the reply redraws the rows and the button. StatsFundinState and
 * M3UI_DODestroyOnPlan find the open frame themselves and do nothing when there is none.
 */
using UnityEngine;

/**
 * 成长基金
 * */
public class M3Fundin : M3UI2DFrame
{
	private M3UIBoard boardUI; 
	
	public M3FundPage fundTab;
	public M3SV_cr TeSV;
	public UILabel helpDesc;
	
	public UISprite fundBiaoTi;
	/// <summary>
	/// Starts the fund (op 1); shown until the fund is started.
	/// </summary>
	public GameObject buyButton;
	private UILabel buyBtnLabel;
	
	public M3Fundin()
	{}
	void Awake()
	{
		Init();
	}
	void Init()
	{
		InitTabBoard();
		InitTabBiaoTi();
		// Item page id 1 selects the growth fund handlers in M3FundItem.
		TeSV.Init(53);
		fundTab.Init(M3FundPage.k_fund_fundplan);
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
		// Without the board, the help text, the buy button handler and the title sprite are all
		// left unset.
		if (null == boardUI)
		{
			return;
		}
		
		boardUI.biaoTi.text = mb.GetLangByTag("activity_scene_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		
		M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_FAQ_LOC);
		
		string szTag;
		szTag = M3FundPage.GetFundDesc(M3CC_ACTId.k_goto_fundplan);
		helpDesc.text = M3FundPage.GetHelpDesc(szTag);
		
		UIEventListener.Get(buyButton).onClick = M3UI_onBuyFundHandler;
		buyBtnLabel = M3CC_LABEL.FindCall_label(buyButton.transform, "Label");
		M3CC_LABEL.SetTeLabelScale(buyBtnLabel, M3CC_LABEL.FONT_BUTTON);
		buyBtnLabel.text = mb.GetLangByTag("fund_buy");
		
		// English gets the English title sprite and every other language the Chinese one;
		// MakePixelPerfect then resizes the sprite to fit.
		if (M3UIPrefs.GetLanguage()==(M3UIPrefs.k_loc_en))
		{
			fundBiaoTi.spriteName = "fundplan_en";
		}
		else
		{
			fundBiaoTi.spriteName = "fundplan_cn";
		}
		fundBiaoTi.MakePixelPerfect();
	}
	
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		
		// Touches stay blocked while the frame slides out; they are released and the panel is
		// dismissed when the slide finishes.
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SSlide_s.AddOnFinished(DismissPanel, true);
		
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}
	
	/// <summary>
	/// The fund is started once and paid in gems; the server answers with op 1 and the rows turn
	/// claimable for the levels already reached.
	/// </summary>
	private void M3UI_onBuyFundHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		M3UIConfirm win = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (null == win)
		{
			return;
		}
		
		// Touches stay blocked until the popup's open animation finishes.
		M3GameTe.TouchProtect(true);
		win.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		win.AddOnFinished(win.M3UI_DOUpdateFader, true);
		win.AddOnFinished(win.M3UI_DOUpdateScaler, true);
		win.M3UC_SetChoice(1);
		win.Build(mb.GetLangByTag("fund_buy_tip"), M3UI_GotoBuyFund_callback);
		
		float foward = M3UI2DParent.GetNearDEPTH<M3Fundin>(M3UI2DParent.DEPTH_TOP3);
		win.Popup(foward);
	}
	
	private void M3UI_GotoBuyFund_callback()
	{
		// The handler is set before the request, so the reply is handled when it arrives.
		FundSData.onAckFundGotRst = StatsFundinState;
		FundSData.ReqFundID(0, 1);
	}
	
	/// <summary>
	/// Lists every growth fund step, in id order.
	/// </summary>
	public void Build()
	{
		CopyFundToList();
		M3UIRollObjects rAni = fundTab.CCTab();
		int num2 = M3CC_FUNDIN.IDs_fund.Count;
		// If 10 steps meet a list of 8, the list scrolls back and grows to 10. If the count is
		// still 10, the rows are redrawn directly, but only while the frame is active.
		if (num2 != rAni.Capa)
		{
			rAni.ResetPosition();
			rAni.SetCapacity(num2);
		}
		else if (NGUITools.GetActive(gameObject))
		{
			ToBuild_pub();
		}
		
		ToBuild_fundin();
	}
	
	//! The growth fund steps are the rows of the fund table.
	private static void CopyFundToList()
	{
		M3CC_FUNDIN.IDs_fund.Clear();
		foreach (int nID in mb_fund_sp.fund_map.Keys)
		{
			M3CC_FUNDIN.IDs_fund.Add(nID);
		}
		M3CC_FUNDIN.IDs_fund.Sort();
	}
	
	private void ToBuild_fundin()
	{
		// The buy button shows as active only while the fund has not been started.
		M3CC_LABEL.SetButtonIcon(buyButton, !M3CC_FUNDIN.SFundIsStarted);
	}
	
	private void ToBuild_pub()
	{
		ScrollSurface[] ssTab = fundTab.GetTab();
		int iTotal = ssTab.Length;
		for (int i=0; i < iTotal; ++i)
		{
			// Every row of the fund list is taken to be an M3FundItem.
			M3FundItem lltem = ssTab[i] as M3FundItem;
			lltem.ToBuild_pub();
		}
	}
	
	/**
	 * 每次打开/关闭活动时刷新UI
	 * */
	public static void StatsFundinState()
	{
		M3Fundin fundin = M3UI2DParent.Find<M3Fundin>();
		// A frame in the background is skipped, and the next Build redraws it.
		if (null == fundin || fundin.DepthInBackground)
		{
			return;
		}
		
		fundin.ToBuild_pub();
		fundin.ToBuild_fundin();
	}
	
	/**
	 * 关闭成长基金界面
	 * */
	public static void M3UI_DODestroyOnPlan()
	{
		M3Fundin fundin = M3UI2DParent.Find<M3Fundin>();
		if (null == fundin)
		{
			return;
		}
		
		fundin.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3Fundin>();
	}
}
