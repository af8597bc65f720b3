/*
 * One row of a fund list, shared by the fund-plan, level-gift and daily-recharge pages.
 * AutoFundPageId, set by M3FundPage before Init, picks from two static tables the function that
 * fills the reward icons and the function that sets the title and claim button. Assigning gid
 * marks the row dirty, and LateUpdate rebuilds it at most once per frame; ToBuild_pub rebuilds
 * immediately. The claim button sends a request through FundSData and registers a callback that
 * rebuilds the row after a successful reply.
 */
using UnityEngine;

public class M3FundItem : ScrollSurface
{
	/// <summary>
	/// Number of reward icon slots per row; it is also the cap passed to
	/// RewardAni.PropIconGiftInit.
	/// </summary>
	private const int TbBoonNum = 4;
	
	/**
	 * 活动名称
	 * */
	public UILabel namedLabel;
	public UILabel fundDescLabel;
	public GameObject GotButton;
		private UILabel ButtonLabel;
		private IconAtlasList mAtlas;
	public GameObject BoonGifts;
	private RewardAni[] STab = new RewardAni[TbBoonNum];
	
	/// <summary>
	/// Fund ID for the row, looked up from the list position with M3CC_FUNDIN.GetFundID. A value of
	/// 0 means the position has no entry, and the row stays hidden.
	/// </summary>
	public int AutoFundGotId;
	
	/// <summary>
	/// Setting the position only flags the row, so several assignments in one frame lead to one
	/// rebuild in LateUpdate.
	/// </summary>
	public override int gid
	{
		get
		{
			return mAutoItemID;
		}
		set
		{
			mAutoItemID = value;
			hasChanged = true;
		}
	}
	public override void ResetItem()
	{
		hasChanged = true;
	}
	private bool hasChanged;
	private int mAutoItemID;
	
	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}
	/// <summary>
	/// mAtlas must be bound before this runs, because InitBoonIcon hands it to each icon.
	/// AutoFundPageId must be 0 to 3, the table bounds; any other value makes the lookup throw.
	/// </summary>
	public void Init()
	{
		InitBoonBiaoTi();
		InitBoonIcon();
		
		ForceNoMatch();
		fundInitPropIconFunc = k_fundInitPropFuncs[AutoFundPageId];
		fundBuildFunc = k_fundBuildFuncs[AutoFundPageId];
	}
	private void InitBoonBiaoTi()
	{
		UIEventListener.Get(GotButton).onClick = M3UI_onGotFundHandler;
		
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(fundDescLabel, M3CC_LABEL.FONT_MEMO_LABEL);
		ButtonLabel = M3CC_LABEL.FindCall_label(GotButton.transform, "Label");
		ButtonLabel.text = mb.GetLangByTag("daily_scene_get");
		M3CC_LABEL.SetTeLabelScale(ButtonLabel, M3CC_LABEL.FONT_BUTTON);
	}
	private void InitBoonIcon()
	{
		GameObject gPrefab = M3CC_LABEL.LoadUI("preload/M3BoonGift");
		if (null == gPrefab)
		{
			return;
		}
		
		// Icons are laid out left to right, 50 units apart: x = 0, 50, 100, 150.
		float fBoonX = 50f;
		
		for (int i = 0; i < TbBoonNum; ++i)
		{
			GameObject gob = NGUITools.AddChild(BoonGifts, gPrefab);
			gob.name = "Gift-" + i.ToString("D2");
			
			Transform gTx = gob.transform;
			gTx.localPosition = new Vector3(i*fBoonX, 0f, 0f);
			
			UIEventListener.Get(gob).onClick = M3UI_onBoonGiftHandler;
			
			M3CC_LABEL.SetTeColDepth(gob, -3.25f);
			RewardAni rAni = gob.GetComponent<RewardAni>();
			rAni.BindAtlas(mAtlas);
			rAni.Init();
			STab[i] = rAni;
		}
	}
	
	public int AutoFundPageId;
	/// <summary>
	/// Returns how many reward icons were filled; zero keeps the claim button hidden.
	/// </summary>
	private delegate int F_fundInitPropIcon(M3FundItem s, int kID);
	private F_fundInitPropIcon fundInitPropIconFunc = fund_InitPropIcon_null;
	
	private delegate void F_fundBuild(M3FundItem s, int kID);
	private F_fundBuild fundBuildFunc = fund_Build_null;
	
	/// <summary>
	/// Indexed by AutoFundPageId: 0 none, 1 fund plan, 2 level gift, 3 daily recharge, matching the
	/// constants in M3FundPage.
	/// </summary>
	private static F_fundInitPropIcon[] k_fundInitPropFuncs = new F_fundInitPropIcon[]
	{
		fund_InitPropIcon_null,
		fund_InitPropIcon_fundin,
		fund_InitPropIcon_levelgift,
		fund_InitPropIcon_dailyrecharge,
	};
	private static F_fundBuild[] k_fundBuildFuncs = new F_fundBuild[]
	{
		fund_Build_null,
		fund_Build_fundin,
		fund_Build_levelgift,
		fund_Build_dailyrecharge,
	};
	
	private static int fund_InitPropIcon_null(M3FundItem s, int kID)
	{
		return 0;
	}
	/// <summary>
	/// The fund-plan reward is a gem amount only. The ID array stays empty, and the amount goes
	/// into slot 2 of the zeroed 15-entry reward array. An unknown kID returns 0.
	/// </summary>
	private static int fund_InitPropIcon_fundin(M3FundItem s, int kID)
	{
		int[] nAtTabID = new int[0];
		int[] nAtTabRw = new int[15];
		System.Array.Clear(nAtTabRw, 0, 15);
		
		int fundNum = 0;
		if (mb_fund_sp.fund_map.ContainsKey(kID))
		{
			mb_fund mfd = mb_fund_sp.fund_map[kID];
			
			nAtTabRw[2] = mfd.nGems;
			
			M3CC_LABEL.SetButtonIcon(s.BoonGifts, true);
			
			fundNum = RewardAni.PropIconGiftInit(TbBoonNum, ref s.STab, ref nAtTabID, ref nAtTabRw, 1);
		}
		return fundNum;
	}
	private static int fund_InitPropIcon_levelgift(M3FundItem s, int kID)
	{
		int[] nAtTabID = new int[0];
		int[] nAtTabRw = new int[15];
		System.Array.Clear(nAtTabRw, 0, 15);
		
		int lvlupNum = 0;
		if (mb_fund_sp.level_gift_map.ContainsKey(kID))
		{
			mb_level_gift mlg = mb_fund_sp.level_gift_map[kID];
			// Replaces both arrays with the ones parsed from the gift string.
			M3CC_LOOTS.StatsGiftToArray_x1(mlg.szGifts, out nAtTabID, out nAtTabRw);
			
			M3CC_LABEL.SetButtonIcon(s.BoonGifts, true);
			
			lvlupNum = RewardAni.PropIconGiftInit(TbBoonNum, ref s.STab, ref nAtTabID, ref nAtTabRw, 1);
		}
		return lvlupNum;
	}
	private static int fund_InitPropIcon_dailyrecharge(M3FundItem s, int kID)
	{
		int[] nAtTabID = new int[0];
		int[] nAtTabRw = new int[15];
		System.Array.Clear(nAtTabRw, 0, 15);
		
		int rechargeNum = 0;
		if (mb_fund_sp.recharge_map.ContainsKey(kID))
		{
			M3CC_LABEL.SetButtonIcon(s.BoonGifts, true);
			
			mb_recharge mrc = mb_fund_sp.recharge_map[kID];
			M3CC_LOOTS.StatsGiftToArray_x1(mrc.szGifts, out nAtTabID, out nAtTabRw);
			
			M3CC_LABEL.SetButtonIcon(s.BoonGifts, true);
			
			rechargeNum = RewardAni.PropIconGiftInit(TbBoonNum, ref s.STab, ref nAtTabID, ref nAtTabRw, 1);
		}
		return rechargeNum;
	}
	
	/// <summary>
	/// Maps the page to the claim op FundSData expects: page 1 to op 2, page 2 to op 11, page 3 to
	/// op 21. Other pages send nothing.
	/// </summary>
	private void M3UI_onGotFundHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		int geByOP = 2;
		if (1 == AutoFundPageId)
		{
			geByOP = 2;
		}
		else if (2 == AutoFundPageId)
		{
			geByOP = 11;
		}
		else if (3 == AutoFundPageId)
		{
			geByOP = 21;
		}
		else
		{
			return;
		}
		
		// FundSData keeps one callback, so a claim from another row before this reply arrives
		// replaces this one.
		FundSData.onAckFundGotRst = this.M3UI_onAckFundGiftGotRst;
		FundSData.ReqFundID(AutoFundGotId, geByOP);
	}
	/// <summary>
	/// Runs after FundSData has added the ID to the claimed map, so the rebuild shows the button as
	/// claimed.
	/// </summary>
	private void M3UI_onAckFundGiftGotRst()
	{
		int eGetPropNum = fundInitPropIconFunc(this, AutoFundGotId);
		M3CC_LABEL.SetButtonIcon(GotButton, 0<eGetPropNum);
		
		fundBuildFunc(this, AutoFundGotId);
	}
	
	private void M3UI_onBoonGiftHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		RewardAni rw_ani = go.GetComponent<RewardAni>();
		if (null == rw_ani)
		{
			return;
		}
		
		M3PropIntro gPropUI = M3UI2DParent.GetOrCreateFrame<M3PropIntro>();
		if (null == gPropUI)
		{
			return;
		}
		
		M3GameTe.TouchProtect(true);
		gPropUI.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		gPropUI.AddOnFinished(gPropUI.M3UI_DOUpdateFader, true);
		gPropUI.AddOnFinished(gPropUI.M3UI_DOUpdateScaler, true);
		
		// Picks the detail view by reward type; unknown types fall through to ToBuild_dis.
		if (1 == rw_ani.AutoRewardType)
		{
			gPropUI.Build(rw_ani.AutoPropID);
		}
		else if (2 == rw_ani.AutoRewardType)
		{
			gPropUI.ToBuild_daily_gem();
		}
		else if (9 == rw_ani.AutoRewardType)
		{
			gPropUI.ToBuild_daily_honor();
		}
		else
		{
			gPropUI.ToBuild_dis();
		}
		gPropUI.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	
	void LateUpdate()
	{
		if (hasChanged)
		{
			hasChanged = false;
			
			// Hides the icons, button and description first, so a row whose ID resolves to 0 shows
			// nothing from its previous entry.
			ForceNoMatch();
			
			AutoFundGotId = M3CC_FUNDIN.GetFundID(mAutoItemID);
			if (0 == AutoFundGotId)
			{
				return;
			}
			
			int eGetPropNum = fundInitPropIconFunc(this, AutoFundGotId);
			M3CC_LABEL.SetButtonIcon(GotButton, 0<eGetPropNum);
			
			fundBuildFunc(this, AutoFundGotId);
		}
	}
	
	/// <summary>
	/// The name label is not hidden here; the build functions turn it on when they set its text.
	/// </summary>
	private void ForceNoMatch()
	{
		M3CC_LABEL.SetButtonIcon(BoonGifts, false);
		M3CC_LABEL.SetButtonIcon(GotButton, false);
		
		M3CC_LABEL.SetTeLabelInst(fundDescLabel, false);
	}
	public void ToBuild_pub()
	{
		ForceNoMatch();
		
		AutoFundGotId = M3CC_FUNDIN.GetFundID(mAutoItemID);
		if (0 == AutoFundGotId)
		{
			return;
		}
		
		int eGetPropNum = fundInitPropIconFunc(this, AutoFundGotId);
		M3CC_LABEL.SetButtonIcon(GotButton, 0<eGetPropNum);
		
		fundBuildFunc(this, AutoFundGotId);
	}
	
	/// <summary>
	/// Claiming is allowed when the player level reaches the gift's nGrade and the gift is not in
	/// the claimed map. For nGrade 20 at level 25 with no claim, the button is enabled.
	/// </summary>
	private static void fund_Build_levelgift(M3FundItem s, int kID)
	{
		bool bEnableLvup = false;
		if (mb_fund_sp.level_gift_map.ContainsKey(kID))
		{
			mb_level_gift mlg = mb_fund_sp.level_gift_map[kID];
			
			bEnableLvup = (mlg.nGrade <= (int)ChaID.sData.byLevel3);
			M3CC_LABEL.SetTeLabelInst(s.namedLabel, true);
			string szLang = mb.GetLangByTag("fund_levelgift");
			s.namedLabel.text = string.Format(szLang, mlg.nGrade);
		}
		
		bool bGotFundin = FundSData.s_LevelGiftMap.ContainsKey(kID);
		if (bGotFundin)
		{
			s.ButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
		}
		else
		{
			s.ButtonLabel.text = mb.GetLangByTag("daily_scene_get");
		}
		M3CC_LABEL.SetImageButtonInst(s.GotButton, bEnableLvup && !bGotFundin);
	}
	private static void fund_Build_null(M3FundItem s, int kID)
	{
	}
	/// <summary>
	/// Works like the level gift, but checks the command center level and also requires the fund
	/// plan to be started.
	/// </summary>
	private static void fund_Build_fundin(M3FundItem s, int kID)
	{
		bool bEnableFund = false;
		if (mb_fund_sp.fund_map.ContainsKey(kID))
		{
			mb_fund mfd = mb_fund_sp.fund_map[kID];
			
			int ccu_Lvup = BuildData.commandCenterLevel;
			bEnableFund = (mfd.nGrade <= ccu_Lvup);
			M3CC_LABEL.SetTeLabelInst(s.namedLabel, true);
			string szLang = mb.GetLangByTag("fund_growth");
			s.namedLabel.text = string.Format(szLang, mfd.nGrade);
			
			M3CC_LABEL.SetTeLabelInst(s.fundDescLabel, true);
			szLang = mb.GetLangByTag("fund_base_growth_level");
			s.fundDescLabel.text = string.Format(szLang, mfd.nGrade);
		}
		
		bool bGotFundStarted = M3CC_FUNDIN.SFundIsStarted;
		bool bGotFundin = FundSData.s_FundMap.ContainsKey(kID);
		if (bGotFundin)
		{
			s.ButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
		}
		else
		{
			s.ButtonLabel.text = mb.GetLangByTag("daily_scene_get");
		}
		M3CC_LABEL.SetImageButtonInst(s.GotButton, bEnableFund && !bGotFundin && bGotFundStarted);
	}
	/// <summary>
	/// The config nID also serves as the recharge threshold. For nID 300 and a daily recharge of
	/// 320, the button is enabled unless the tier is already claimed.
	/// </summary>
	private static void fund_Build_dailyrecharge(M3FundItem s, int kID)
	{
		bool bDailyRecharge = false;
		if (mb_fund_sp.recharge_map.ContainsKey(kID))
		{
			mb_recharge rg1 = mb_fund_sp.recharge_map[kID];
			
			int oneDayRecharge = ChaID.sData.nDailyRecharge108;
			bDailyRecharge = (rg1.nID <= oneDayRecharge);
			M3CC_LABEL.SetTeLabelInst(s.namedLabel, true);
			string szLang = mb.GetLangByTag("fund_dailyrecharge");
			s.namedLabel.text = string.Format(szLang, rg1.nID);
		}
		
		bool bGotRecharge = FundSData.s_RechargeMap.ContainsKey(kID);
		if (bGotRecharge)
		{
			s.ButtonLabel.text = mb.GetLangByTag("dailyScene_Button");
		}
		else
		{
			s.ButtonLabel.text = mb.GetLangByTag("daily_scene_get");
		}
		M3CC_LABEL.SetImageButtonInst(s.GotButton, !bGotRecharge && bDailyRecharge);
	}
}
