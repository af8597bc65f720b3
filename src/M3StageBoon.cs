/*
 * Shows one donate button for a single multiple (1, 5 or 10) of the current stage's donation.
 * Build reads M3StageDonate.ByStageResID's record from donate_res_map and sets the cost text, the
 * coin icon and the point and cup reward icons for mDonateType. A click compares the cooldown with
 * a threshold: above it, the M3ResetDonate popup opens; otherwise ReqOpHordeGather is sent.
 * BindSAtlas must come before Init, and SetMultiple before Build.
 */
using UnityEngine;

//-------------------------------------------------------------------
// 捐赠关卡界面
public class M3StageBoon : MonoBehaviour
{
	public const int TbBoonNum = 4; // 特产图标.
	
	/// <summary>
	/// These values match what SetMultiple receives. mDonateType picks the reward tier and is also
	/// sent as the request's multiple.
	/// </summary>
	const int k_donate_1x = 1;
	const int k_donate_5x = 5;
	const int k_donate_10x = 10;
		
	public GameObject DonateBtn; // 捐赠.
	UILabel mCostNumLabel;
	UISprite mCoinIcon;
	public GameObject rotatingIcon;
	
	UILabel BoonDescLabel;
	public GameObject BoonGifts; // 特产容器.
	
	int mDonateType;
	IconAtlasList mAtlas;
	RewardAni[] STab = new RewardAni[TbBoonNum];
	
	static string[] SIconDonateRes = { 
		"IconGem",
		"resourse_small_metal", "resourse_small_oil", "resourse_small_silicon",
		"resourse_small_uranium", "resourse_small_gold"
	};
	//----------------------------------------------------
	public void BindSAtlas( IconAtlasList atlas )
	{
		mAtlas = atlas;
	}
	
	public void SetMultiple( int multiple ) // 捐赠多倍, x1, x5, x10.
	{
		mDonateType = multiple;
	}

	public void Init()
	{
		InitBoonIcon();
		
		InitTabBiaoTi();
		InitDonateDown();
	}
	
	//------------------------------------------------------------------
	// 创建特产的图标.
	void InitBoonIcon()
	{
		GameObject mPrefab = M3CC_LABEL.LoadUI( "preload/M3BoonIcon" );
		if ( mPrefab == null )
		{
			return;
		}
	
		// Icons sit at x = 0, 40, 80 and 120.
		float xPos = 40f;
		for ( int k = 0; k < TbBoonNum; ++k )
		{
			GameObject go = NGUITools.AddChild( BoonGifts, mPrefab );
			go.name = "Boon-" + k.ToString("D2");
			Transform t = go.transform;
			t.localPosition = new Vector3( k * xPos, 0f, 0f );
			
			UIEventListener.Get( go ).onClick = M3UI_onBoonGiftHandler;
			M3CC_LABEL.SetTeColDepth( go, -3.25f );
			RewardAni rWard = go.GetComponent<RewardAni>();
			rWard.BindAtlas( mAtlas );
			rWard.InitDonateGotxx();
			STab[k] = rWard;
		}
	}
	
	void InitTabBiaoTi()
	{
		// rotatingIcon starts switched off; SetOnButton turns it on later.
		M3CC_LABEL.SetButtonIcon( rotatingIcon, false );
		mCoinIcon = M3CC_LABEL.FindCall_imgX( DonateBtn, "Coin" );
		BoonDescLabel = M3CC_LABEL.FindCall_labelX( gameObject, "BoonDes" );
		BoonDescLabel.text = mb.GetLangByTag( "buy" );
		M3CC_LABEL.SetTeLabelScale( BoonDescLabel, M3CC_LABEL.FONT_DESC_LOC );
		
		mCostNumLabel = M3CC_LABEL.FindCall_labelX( DonateBtn, "Label" );
		M3CC_LABEL.SetTeLabelScale( mCostNumLabel, M3CC_LABEL.FONT_DESC_LOC );
	}
	
	void InitDonateDown()
	{
		UIEventListener.Get(DonateBtn).onClick = M3UI_onDonateBtnHandler;
	}
	
	void M3UI_onDonateBtnHandler( GameObject go )
	{
		// diff is the time left until HordeGatherSCard.nCD1. With a threshold of 14400 and nCD1
		// 20000 ahead, the reset popup opens. An expired nCD1 gives a negative diff, and the
		// donation is sent.
		int VelocityTime = (int)xd_gameware.GetCmndef( 133, 14400f );
		int curTime 	 = xd_gameware.GetCurTime();
		int diff = HordeGatherSCard.nCD1 - curTime;
				
		if ( diff > VelocityTime ) // 消除冷却.
		{
			M3ResetDonate reset = M3UI2DParent.GetOrCreateFrame< M3ResetDonate>();
			if ( reset == null )
			{
				return;
			}
			
			reset.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
			reset.AddOnFinished( reset.M3UI_DOUpdateFader, true );
			reset.AddOnFinished( reset.M3UI_DOUpdateScaler, true );
			reset.ToBuild();
			float fDEPTH = M3UI2DParent.GetNearDEPTH<M3StageDonate>( M3UI2DParent.DEPTH_TOP5 );
			reset.Popup( fDEPTH );
		}
		else
		{
			int byStageResID = M3StageDonate.ByStageResID;
			// 响应数据, 和说明.
			HordeData.SetOnHordeOperateRst( M3UI_onAckOperateGatherRst );
			// mDonateType is sent as the multiple, alongside the stage resource and the skill from
			// M3StageDonate.
			HordeData.ReqOpHordeGather( byStageResID, mDonateType, M3StageDonate.BySkillID );
		}
	}
	
	void M3UI_onAckOperateGatherRst()
	{
		// Lets M3StageDonate refresh its display after the reply.
		M3StageDonate.StatsOnStageUpdate();
	}
	
	//-----------------------------------
	// 点击小图标处理.
	void M3UI_onBoonGiftHandler( GameObject go )
	{
		M3CC_LABEL.PlayButtonSound();
		
		RewardAni rWard = go.GetComponent<RewardAni>();
		if ( rWard == null )
		{
			return;
		}
		
		M3PropIntro propIntro = M3UI2DParent.GetOrCreateFrame<M3PropIntro>();
		if ( propIntro == null )
		{
			return;
		}
		
		M3GameTe.TouchProtect( true );
		propIntro.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
		propIntro.AddOnFinished( propIntro.M3UI_DOUpdateFader, true );
		propIntro.AddOnFinished( propIntro.M3UI_DOUpdateScaler, true );
		
		if ( rWard.AutoRewardType == 1 )
		{
			propIntro.Build( rWard.AutoPropID ); // 道具说明.
		}
		else if ( rWard.AutoRewardType == 13 )
		{
			propIntro.ToBuild_horde_cup(); // 奖杯说明.
		}
		else if ( rWard.AutoRewardType == 11 )
		{
			int byStageResID = M3StageDonate.ByStageResID;
			mb_donate_res donateRes;
			mb_horde_sp.donate_res_map.TryGetValue( byStageResID, out donateRes );
			
			if ( donateRes != null )
			{
				int point = 0;
				// Picks the point value for this button's tier. Any other mDonateType shows 0
				// points.
				if ( mDonateType == k_donate_1x ) // 捐赠多倍, x1, x5, x10.
				{
					point = donateRes.nPoint_x1;
				}
				else if ( mDonateType == k_donate_5x )
				{
					point = donateRes.nPoint_x5;
				}
				else if ( mDonateType == k_donate_10x )
				{
					point = donateRes.nPoint_x10;
				}
				
				propIntro.ToBuild_horde_point( point ); // 帮贡说明.
			}
			else
			{
				propIntro.ToBuild_dis();
			}
		}
		else
		{
			propIntro.ToBuild_dis();
		}
		
		float fDEPTH = M3UI2DParent.GetNearDEPTH<M3StageDonate>( M3UI2DParent.DEPTH_TOP5 );
		propIntro.Popup( fDEPTH );
	}
	
	//---------------------------------
	// 特产图标显示.
	static void stage_InitBoonIcon( M3StageBoon s, int kID )
	{
		// aLoot is indexed by reward code: 11 holds points and 13 holds cups.
		int[] aLoot = new int[20];
		System.Array.Clear( aLoot, 0, 20 );
		int SkillID = M3StageDonate.BySkillID;
		
		int byStageResID = M3StageDonate.ByStageResID;
		mb_donate_res donateRes;
		mb_horde_sp.donate_res_map.TryGetValue( byStageResID, out donateRes );
		
		if ( donateRes != null )
		{			
			int nHowPan = 0;
			M3CC_LABEL.SetButtonIcon( s.BoonGifts, true );
			// Cleared first, so a kID other than 1, 5 or 10 leaves the label empty and every icon
			// hidden.
			s.mCostNumLabel.text = string.Empty;
			s.mCoinIcon.spriteName = SIconDonateRes[ byStageResID ];

			if ( kID == k_donate_1x )
			{
				aLoot[13] = 0; // k_donate_1x不掉落奖杯.
				aLoot[11] = donateRes.nPoint_x1;
				s.mCostNumLabel.text = Currency.get_dot_2(donateRes.nCount_x1);
			}
			else if ( kID == k_donate_5x )
			{
				aLoot[13] = donateRes.nCup_x5;
				aLoot[11] = donateRes.nPoint_x5;
				s.mCostNumLabel.text = Currency.get_dot_2(donateRes.nCount_x5);
			}
			else if ( kID == k_donate_10x )
			{
				aLoot[13] = donateRes.nCup_x10;
				aLoot[11] = donateRes.nPoint_x10;
				s.mCostNumLabel.text = Currency.get_dot_2(donateRes.nCount_x10);
			}
						
			int pointNum11 = aLoot[11];
			// Slots are packed in order. Tier x5 with 50 points and 2 cups puts points in slot 0
			// and cups in slot 1, and hides slots 2 and 3.
			if ( pointNum11 > 0 )
			{
				s.STab[nHowPan].ToBuild_horde_point( SkillID, pointNum11 );
				++nHowPan;
			}
			
			if ( aLoot[13] > 0 )
			{
				s.STab[nHowPan].ToBuild_loot_x1( 13, ref aLoot, 1 );
				++nHowPan;
			}

			// 余下的图标数据归零.	
			for ( ; nHowPan < TbBoonNum; ++nHowPan )
			{
				RewardAni.SetRewardAni( s.STab[nHowPan], false );
			}
		}
		else
		{
			M3CC_LABEL.SetButtonIcon( s.BoonGifts, false );
		}
	}
	
	public void Build()
	{
		stage_InitBoonIcon( this, mDonateType );
	}

	/// <summary>
	/// When disabled, the cost shows "???" and the coin icon and button turn off. Here rotatingIcon
	/// follows checkEnable; SetOnButton1st keeps it off.
	/// </summary>
	public void SetOnButton( bool checkEnable )
	{
		if ( !checkEnable )
		{
			mCostNumLabel.text = "???";
		}
		
		M3CC_LABEL.SetTeIconInst( mCoinIcon, checkEnable );
		
		M3CC_LABEL.SetImageButtonInst( DonateBtn, checkEnable );
		
		M3CC_LABEL.SetButtonIcon( rotatingIcon, checkEnable );
	}
	
	public void SetOnButton1st( bool checkEnable )
	{
		if ( !checkEnable )
		{
			mCostNumLabel.text = "???";
		}
		
		M3CC_LABEL.SetTeIconInst( mCoinIcon, checkEnable );
		
		M3CC_LABEL.SetImageButtonInst( DonateBtn, checkEnable );
		
		M3CC_LABEL.SetButtonIcon( rotatingIcon, false );
	}
}
