/*
 * Frame listing daily-recharge reward tiers, with a progress bar toward the next tier. Awake
 * builds the shared board, title and help text, then initialises the scroll list as page 3 through
 * M3FundPage, which sets up each M3FundItem row. Build reloads the recharge ID list, resizes or
 * rebuilds the rows and refreshes the bar. StatsFundDailybuyState is called by FundSData after a
 * recharge list reply; it does nothing while the frame is absent or in the background.
 */
using UnityEngine;
using System.Collections;

/**
 * 活动日常充值
 * */
public class M3FundDailybuy : M3UI2DFrame
{
	private M3UIBoard boardUI; 
	
	public M3FundPage fundTab;
	public M3SV_cr TeSV;
	
	public UISlider Status;
	public UILabel helpDesc;
	private UILabel fundDailynum;
	public GameObject rechargeBtn; 
	
	public UISprite fundBiaoTi;
	
	public M3FundDailybuy()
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
		fundTab.Init(3);
		SSlide_s.Init(gameObject);
	}
	private void InitTabBoard()
	{
		GameObject boardPrefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
		// Without the prefab, boardUI stays null and InitTabBiaoTi returns early, leaving the
		// title, help text, bar label and recharge button unset.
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
		
		Transform numStatus = Status.transform;
		fundDailynum = M3CC_LABEL.FindCall_label(numStatus, "Label");
		M3CC_LABEL.SetTeLabelScale(fundDailynum, M3CC_LABEL.FONT_COUNT_003);
		M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_FAQ_LOC);
		
		string szTag;
		szTag = M3FundPage.GetFundDesc(M3CC_ACTId.k_goto_dailyrecharge);
		helpDesc.text = M3FundPage.GetHelpDesc(szTag);
		
		UIEventListener.Get(rechargeBtn).onClick = M3UI_onGotoRechargeGUI;
		Transform rechargeTx = rechargeBtn.transform;
		UILabel rechargeCap = M3CC_LABEL.FindCall_label(rechargeTx, "Label");
		
		M3CC_LABEL.SetTeLabelScale(rechargeCap, M3CC_LABEL.FONT_BUTTON);
		rechargeCap.text = mb.GetLangByTag("recharge");
		if (M3UIPrefs.GetLanguage()==(M3UIPrefs.k_loc_en))
		{
			fundBiaoTi.spriteName = "dailyrecharge_en";
		}
		else
		{
			fundBiaoTi.spriteName = "dailyrecharge_cn";
		}
		fundBiaoTi.MakePixelPerfect();
	}
	
	/// <summary>
	/// Touch is blocked while the frame slides out; the finish callbacks unblock it and then
	/// dismiss the panel.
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
		M3CC_FUNDIN.CopyRechargeToList();
		M3UIRollObjects rAni = fundTab.CCTab();
		int num2 = M3CC_FUNDIN.IDs_fund.Count;
		// A changed row count resets the roll list to the new capacity. With the same count, the
		// existing rows are rebuilt directly, but only while the frame is active.
		if (num2 != rAni.Capa)
		{
			rAni.ResetPosition();
			rAni.SetCapacity(num2);
		}
		else if (NGUITools.GetActive(gameObject))
		{
			ToBuild_pub();
		}
		
		// The progress bar is refreshed on every path.
		ToBuild_dailyrecharge();
	}
	/// <summary>
	/// Tier thresholds are the recharge_map keys, sorted ascending, and the bar targets the first
	/// key above today's recharge, measured from the previous key. With keys 60, 300, 980 and
	/// recharge 100, the index is 1, the label reads "100/300" and the value is (100-60)/(300-60) ≈
	/// 0.17. With recharge 1000, no key is higher, so index 2 is used and the label reads
	/// "1000/980".
	/// </summary>
	private void ToBuild_dailyrecharge()
	{
		ArrayList idList = new ArrayList(mb_fund_sp.recharge_map.Keys);
		idList.Sort();
		
		int oneDayRecharge = ChaID.sData.nDailyRecharge108;
		int maxId = idList.Count;
		
		M3CC_LABEL.SetButtonIcon(rechargeBtn, 0<maxId);
		M3CC_LABEL.SetButtonIcon(Status.gameObject, 0<maxId);
		// With no tiers configured, the button and bar are hidden and nothing else is set.
		if (maxId < 1)
		{
			return;
		}
		
		int nGot_nID = -1;
		for (int i=0; i<maxId; ++i)
		{
			int nTab_nID = (int)idList[i];
			if (oneDayRecharge < nTab_nID)
			{
				nGot_nID = i;
				break;
			}
		}
		
		int oneAutoDaily = oneDayRecharge;
		if (-1 == nGot_nID)
		{
			oneAutoDaily = (int)idList[maxId-1];
			if (oneDayRecharge >= oneAutoDaily)
			{
				nGot_nID = Mathf.Max(0, maxId-1);
			}
		}
		
		if (0 == nGot_nID)
		{
			int nId1 = (int)idList[nGot_nID];
			
			fundDailynum.text = string.Format("{0}/{1}", oneDayRecharge, nId1);
			// Max(1, …) keeps the division defined if the first key is 0.
			Status.sliderValue = (float)oneDayRecharge / Mathf.Max(1, nId1);
		}
		else if (nGot_nID < maxId)
		{
			int nId0 = (int)idList[nGot_nID-1];
			int nId1 = (int)idList[nGot_nID];
			
			fundDailynum.text = string.Format("{0}/{1}", oneDayRecharge, nId1);
			Status.sliderValue = (float)(oneDayRecharge-nId0) / Mathf.Max(1, nId1-nId0);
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
	
	/// <summary>
	/// Opens the gem purchase frame at a depth taken from DEPTH_TOP3 relative to this frame, with
	/// touch blocked until its slide-in finishes.
	/// </summary>
	private void M3UI_onGotoRechargeGUI(GameObject go)
	{
		M3UIGem tUI = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
		if (null == tUI)
		{
			return;
		}
		
		M3GameTe.TouchProtect(true);
		tUI.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
		tUI.AddOnSlideTo(tUI.DOInfeedMonthCard, true);
		tUI.ToBuild_month();
		
		float foward = M3UI2DParent.GetNearDEPTH<M3FundDailybuy>(M3UI2DParent.DEPTH_TOP3);
		tUI.ToSlide(foward);
	}
	
	/**
	 * 每次打开/关闭活动时刷新UI
	 * */
	public static void StatsFundDailybuyState()
	{
		M3FundDailybuy fundDailybuy = M3UI2DParent.Find<M3FundDailybuy>();
		if (null == fundDailybuy || fundDailybuy.DepthInBackground)
		{
			return;
		}
		
		fundDailybuy.ToBuild_pub();
		fundDailybuy.ToBuild_dailyrecharge();
	}
	
	/**
	 * 关闭每日充值界面
	 * */
	public static void M3UI_DODestroyOnRecharge()
	{
		// Does nothing when no daily-recharge frame exists.
		M3FundDailybuy fundDailybuy = M3UI2DParent.Find<M3FundDailybuy>();
		if (null == fundDailybuy)
		{
			return;
		}
		
		fundDailybuy.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3FundDailybuy>();
	}
}
