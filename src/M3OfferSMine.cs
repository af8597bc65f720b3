/*
 * Shows one row of a scrolling donation list and sends that row's donation request. Row index
 * mAutoItemID stands for donation number mAutoItemID + 1 of the resource type in the static
 * OfferMineType. ToBuild builds a key with mb.PosAndIDToU16(type, number), looks up the gather
 * record, and fills the reward icons, the resource and gem cost buttons and the caption from it.
 * Either button sets ByGem and runs a skill-level check; gem payments also need a confirm popup.
 * ReqOpHordeGather is then sent, and its result callback updates local counters and refreshes the
 * stats. BindSTabAtlas must come before Init, because InitBoonIcon hands mAtlas to each icon.
 */
using UnityEngine;

//-------------------------------------------------------------------
// 买报价的互届.
public class M3OfferSMine : ScrollSurface
{
	/// <summary>
	/// Number of reward slots. A gather record fills at most three of them (points, medals, cups),
	/// and offer_InitPropIcon hides the rest.
	/// </summary>
	public const int TbBoonNum = 4; // 特产图标.
	
	public UILabel offerDescLabel;
	public GameObject BoonGifts; // 特产容器.
	public GameObject StickRight;
	GameObject offerGemBtn; // 买按钮.
	UILabel gemBtnLabel;
	GameObject offerResBtn; // 买按钮.
	UILabel resBtnLabel;
	UISprite resIcon;
	
	IconAtlasList mAtlas;
	/// <summary>
	/// Filled by InitBoonIcon. When a record exists, slot 0 always holds the point reward.
	/// </summary>
	RewardAni[] STab = new RewardAni[TbBoonNum];
	/// <summary>
	/// Set to true whenever the row is given a new gid or reset.
	/// </summary>
	bool hasChanged;
	/// <summary>
	/// Zero-based row index. The donation it shows is number mAutoItemID + 1.
	/// </summary>
	int mAutoItemID;
	
	// 消耗的钻石数.
	int CostGemCount;
	// 购买方式, 是钻石1, 还是资源0.
	public int ByGem;
	/// <summary>
	/// Static, so every row shares it. It indexes SIconOfferRes, HordeGatherSCard.byGatherCount and
	/// the cost arrays, where 1 to 5 are the resource entries.
	/// </summary>
	public static int OfferMineType = 0; // 买类型.
	/// <summary>
	/// Kept in the same order as the cost array in ToBuild_costres: 1 metal, 2 oil, 3 silicon, 4
	/// uranium, 5 gold. Index 0 uses the gem icon.
	/// </summary>
	static string[] SIconOfferRes = { 
		"IconGem",
		"resourse_small_metal", "resourse_small_oil", "resourse_small_silicon",
		"resourse_small_uranium", "resourse_small_gold"
	};
	
	//---------------------------------------------------------------
	public void Init()
	{
		InitOfferBiaoTi();
		InitBoonIcon();
	}
	
	public void BindSTabAtlas( IconAtlasList atlas )
	{
		mAtlas = atlas;
	}
	
	public override int gid
	{
		get { return mAutoItemID; }
		set {
			mAutoItemID = value; 
			hasChanged = true;
		}
	}
	
	public override void ResetItem()
	{
		hasChanged = true;
	}
	
	//---------------------------------------------------------------
	void InitOfferBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale( offerDescLabel, M3CC_LABEL.FONT_HEAD_003 );
		
		offerGemBtn = M3CC_LABEL.FindCall_objX( StickRight, "payGemBtn" );
		UIEventListener.Get(offerGemBtn).onClick = M3UI_onPayGemHandler;
		gemBtnLabel = M3CC_LABEL.FindCall_labelX( offerGemBtn, "Label" );
		M3CC_LABEL.SetTeLabelScale( gemBtnLabel, M3CC_LABEL.FONT_COUNT_001 );
		
		offerResBtn = M3CC_LABEL.FindCall_objX( StickRight, "payResBtn" );
		UIEventListener.Get(offerResBtn).onClick = M3UI_onPayResHandler;
		resBtnLabel = M3CC_LABEL.FindCall_labelX( offerResBtn, "Label" );
		M3CC_LABEL.SetTeLabelScale( resBtnLabel, M3CC_LABEL.FONT_COUNT_001 );
		resIcon = M3CC_LABEL.FindCall_imgX( offerResBtn, "resIcon" );
	}
	
	void M3UI_onPayGemHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		ByGem = 1;
		M3UI_OpHordeOffer_costres();
	}
		
	void M3UI_onPayResHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		ByGem = 0;
		M3UI_OpHordeOffer_costres();
	}
	
	// 操作帮派捐献消耗的钻石和资源.
	void M3UI_OpHordeOffer_costres()
	{
		// SkillID 0 needs no check, so b is true at once. A non-zero skill passes only if it is in
		// s_HordeSkillMap and HordeAnnounce.byLevel >= byLevel2. For example, level 3 against
		// byLevel2 5 shows a tip and sends nothing. A skill missing from the map sends nothing and
		// shows no tip.
		int SkillID = M3OfferRes.BySkillID;
		bool b = (SkillID == 0);
		if ( !b )
		{
			if ( HordeGatherSCard.s_HordeSkillMap.ContainsKey( SkillID ) )
			{
				HordeSkill hdSkill = HordeGatherSCard.s_HordeSkillMap[ SkillID ];
				if ( HordeAnnounce.byLevel < hdSkill.byLevel2 )
				{
					string tipMsg = mb.GetLangByTag( "allianceSkillDes" );
					M3UIAck.GO_ack( tipMsg, null );
				}
				else
				{
					b = true;
				}
			}
		}
		
		// The do/while(false) block lets the break skip the request when the check failed.
		do
		{
			if ( !b )
			{
				break;
			}
			
			// Paying with gems goes through a confirm popup; paying with resources sends at once.
			if ( ByGem == 1 )
			{
				M3UIConfirm confirm = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
				
				string byLang = mb.GetLangByTag( "donateGemAllianceSkill" );
				if ( SkillID == 0 )
				{
					byLang = mb.GetLangByTag( "donateGemAlliance" );
				}
				
				// CostGemCount was stored by ToBuild_gem, so this row must have been built before
				// the click.
				string tipMsg = string.Format( byLang, CostGemCount );
				
				// Touch protection stays on until the popup's first finish callback turns it off;
				// the fade and scale callbacks run after that.
				M3GameTe.TouchProtect( true );
				confirm.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
				confirm.AddOnFinished( confirm.M3UI_DOUpdateFader, true );
				confirm.AddOnFinished( confirm.M3UI_DOUpdateScaler, true );
				
				confirm.M3UC_SetChoice( 1 );
				confirm.Build( tipMsg, M3UI_OpHordeGather_OnOkHandler );
				float fDEPTH = M3UI2DParent.GetNearDEPTH<M3OfferRes>( M3UI2DParent.DEPTH_TOP4 );
				confirm.Popup( fDEPTH );
			}
			else
			{
				M3UI_OpHordeGather_OnOkHandler();
			}
		}while ( false );
	}
	
	void M3UI_OpHordeGather_OnOkHandler()
	{
		int SkillID = M3OfferRes.BySkillID;
		// The result callback is registered before the request so the reply reaches this row's
		// handler.
		HordeData.SetOnHordeOperateRst( M3UI_onAckOperateGatherRst_1 );
		HordeData.ReqOpHordeGather( OfferMineType, ByGem, SkillID );
	}
	
	// 操作响应.
	public void M3UI_onAckOperateGatherRst_1()
	{
		// 不需要绑定要donateType的类型.
		// 一次性计算.
		int dijici = HordeGatherSCard.byGatherCount[ OfferMineType ];
		// Gives the number of the donation just made, capped at 6. With 2 done, dijici is 3. With
		// 6 done it stays 6, and the sixth record is read again.
		dijici = Mathf.Min( 6, dijici + 1 );
		
		int SID = mb.PosAndIDToU16( OfferMineType, dijici );
		if ( mb_horde_sp.horde_gather_map.ContainsKey(SID) )
		{
			mb_horde_gather gather = mb_horde_sp.horde_gather_map[ SID ];
			
			// 飘字告示.
			string byTag = string.Format( "donateSuccess{0}", dijici - 1 );
			// The tag is zero-based: the third donation reads "donateSuccess2".
			string tipMsg = mb.GetLangByTag( byTag );
			M3UIAck.GO_ack( tipMsg, null );
						
			// 本地save.
			HordeGatherSCard.byGatherCount[ OfferMineType ] = dijici;
			// Applies the record locally: the type's count, contribution points, honor, medals,
			// and the resources or gems spent through Deduct_gather.
			HordeAnnounce.MyGongXianZhi += gather.nPoints;
			
			int h105 = ChaID.sData.nHordeHonor105;
			ChaID.sData.nHordeHonor105 = h105 + gather.nCupCount;
		
			PropData.SetPropCount_deduct( M3CC_UID.ITEM_MADAL, gather.nMedalCount, false ); // 消耗勋章.
			M3GameTe.Deduct_gather( OfferMineType, dijici, ByGem );
			if ( ByGem == 1 )
			{
				// Only gem payments count toward daily gem use.
				PropData.AckTryUseGemDaily_now();
			}
			
			// Refreshes the list so each row recomputes its button states from the new count.
			M3OfferRes.StatsUpdeteOfferRes(OfferMineType); // 统计刷新.
		}
	}

	//-----------------------------------------------------------------------
	// 创建特产的图标.
	void InitBoonIcon()
	{
		// If the prefab does not load, STab is left unfilled.
		GameObject mPrefab = M3CC_LABEL.LoadUI( "preload/M3BoonGift" );
		if ( mPrefab == null )
		{
			return;
		}
		
		// Icons sit at x = 0, 50, 100 and 150 inside BoonGifts.
		float xPos = 50f;
		for ( int k = 0; k < TbBoonNum; ++k )
		{
			GameObject go = NGUITools.AddChild( BoonGifts, mPrefab );
			go.name = "Gift-" + k.ToString("D2");
			Transform t = go.transform;
			t.localPosition = new Vector3( k * xPos, 0f, 0f );
			
			UIEventListener.Get( go ).onClick = M3UI_onBoonGiftHandler;
			M3CC_LABEL.SetTeColDepth( go, -3.25f );
			RewardAni rWard = go.GetComponent<RewardAni>();
			// Uses the atlas passed earlier to BindSTabAtlas.
			rWard.BindAtlas( mAtlas );
			rWard.Init();
			STab[k] = rWard;
		}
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
		
		if ( rWard.AutoRewardType == 1 ) // 设置道具usage.
		{
			propIntro.Build( rWard.AutoPropID ); // 此处当usage弹窗.
		}
		else if ( rWard.AutoRewardType == 2 )
		{
			propIntro.ToBuild_daily_gem(); // 钻石说明.
		}
		else if ( rWard.AutoRewardType == 14 )
		{
			propIntro.ToBuild_VIP_point(); // vip点数.
		}
		else if ( rWard.AutoRewardType == 13 ) // 奖杯.
		{
			propIntro.ToBuild_horde_cup();
		}
		else if ( rWard.AutoRewardType == 11 ) // 帮贡.
		{
			// Looks up the same record as ToBuild for this row so the popup shows its point value.
			// If the key is missing, the popup opens without a build call.
			int SID = mb.PosAndIDToU16( OfferMineType, mAutoItemID + 1 ); // 第??个.
			if ( mb_horde_sp.horde_gather_map.ContainsKey(SID) )
			{
				mb_horde_gather gather = mb_horde_sp.horde_gather_map[ SID ];
				propIntro.ToBuild_horde_point( gather.nPoints );
			}
		}
		else
		{
			propIntro.ToBuild_dis();
		}
		// The popup opens for every reward type once propIntro exists.
		propIntro.Popup( M3UI2DParent.DEPTH_TOP3 );
	}
	
	//---------------------------------
	// 特产图标显示.
	static int offer_InitPropIcon( M3OfferSMine s, int kID )
	{		
		// Holds the medal as a pair: item id, then count.
		int[] aPropID = new int[2] { 0, 0 };
		// 下标13: 奖杯数.
		int[] aLoot = new int[20];
		// Indexed by reward code. Here only slot 13, the cup count, is filled, and the array is
		// passed by ref to ToBuild_loot_x1.
		System.Array.Clear( aLoot, 0, 20 );
		
		int SkillID = M3OfferRes.BySkillID;
		
		int nBelong = 0; // 属于几个.
		if ( mb_horde_sp.horde_gather_map.ContainsKey(kID) )
		{
			mb_horde_gather gather = mb_horde_sp.horde_gather_map[ kID ];
			aLoot[13] = gather.nCupCount;
			aPropID[0] = M3CC_UID.ITEM_MADAL;
			aPropID[1] = gather.nMedalCount;
			
			int nHowPan = 0;
			M3CC_LABEL.SetButtonIcon( s.BoonGifts, true );
			
			// 先实现点数.
			const int PROP_DIYICI = 1;
			// Points always go in slot 0, even when nPoints is zero.
			s.STab[0].ToBuild_horde_point( SkillID, gather.nPoints );
			nHowPan++;
			
			// 有些可能没有勋章和奖杯.
			if ( gather.nMedalCount > 0 )
			{
				// Slots are packed in order. A record with 0 medals and 2 cups puts points in slot
				// 0 and cups in slot 1, and hides slots 2 and 3.
				s.STab[nHowPan].ToBuild_prop_x1( aPropID[0], aPropID[1], PROP_DIYICI );
				nHowPan++;
			}
			
			if ( gather.nCupCount > 0 )
			{
				s.STab[nHowPan].ToBuild_loot_x1( 13, ref aLoot, PROP_DIYICI );
				nHowPan++;
			}
			
			// Hides every slot left after the filled ones.
			for ( ; nHowPan < TbBoonNum; ++nHowPan )
			{
				RewardAni.SetRewardAni( s.STab[nHowPan], false );
			}
		}
		else
		{
			M3CC_LABEL.SetButtonIcon( s.BoonGifts, false );
		}
		
		return nBelong;
	}
	
	// 子界面加载.
	public void ToBuild()
	{
		// Row 0 with type 2 reads key PosAndIDToU16(2, 1). ToBuild_gem must run before a gem
		// click, because it sets CostGemCount.
		int byType = OfferMineType;
		int gid01 = mb.PosAndIDToU16( byType, mAutoItemID + 1 ); // 第??个.
		
		offer_InitPropIcon( this, gid01 );
		ToBuild_costres( byType, gid01 );
		ToBuild_gem( byType, gid01 );
		ToBuild_dijici();
	}
	
	//----------------------------------------------------------------------
	// 1st: 捐献第??个.
	void ToBuild_dijici()
	{
		string byTag = mb.GetLangByTag( "horde_offer_tip_2" );
		// The caption shows the 1-based donation number.
		offerDescLabel.text = string.Format( byTag, mAutoItemID + 1 );
	}
	
	// 2nd.
	void ToBuild_costres( int byType, int SID )
	{
		// Number of donations already made for this type; the row equal to it is the next one that
		// can be donated.
		int byGatherCount = HordeGatherSCard.byGatherCount[ byType ];
		// Player stock listed by type index. Entry 0 is 0, so for type 0 any positive nResCount
		// counts as unaffordable.
		int[] cost = new int[6]
		{
			0,
			(int)ChaID.sData.nMetal15,
			(int)ChaID.sData.nOil16,
			(int)ChaID.sData.nSilicon17,
			(int)ChaID.sData.nUranium18,
			(int)ChaID.sData.nGold14,
		};
		
		resIcon.spriteName = SIconOfferRes[ byType ];
		
		string LangStr = string.Empty;
		if ( mb_horde_sp.horde_gather_map.ContainsKey(SID) )
		{
			mb_horde_gather gather = mb_horde_sp.horde_gather_map[ SID ];
			// The cost turns red when it is higher than the stock. NGUI's [FF0000]...[-] markup
			// colors the text.
			bool b = (gather.nResCount <= cost[byType]);
			if ( !b )
			{
				LangStr += "[FF0000]{0}[-]";
			}
			else
			{
				LangStr += "{0}";
			}
			
			// SetButtonIcon gets true for the current and later rows; SetImageButtonInst gets true
			// only on the current row when affordable. With 2 donations done, rows 0 and 1 get
			// false, row 2 is active if affordable, and rows 3 and up get true but stay inactive.
			bool inline = ( b && byGatherCount == mAutoItemID);
			
			// 如果有资源需求, 则接受按钮有效.
			M3CC_LABEL.SetButtonIcon( offerResBtn, (byGatherCount <= mAutoItemID) );
			M3CC_LABEL.SetImageButtonInst( offerResBtn, inline );
			
			string eq_descCost = Currency.get_dot_2(gather.nResCount);
			string now_count = Currency.get_dot_2(cost[byType]);
			resBtnLabel.text = string.Format( LangStr, eq_descCost );
		}
		else
		{
			// With no record for this row, the resource button gets false.
			M3CC_LABEL.SetButtonIcon( offerResBtn, false ); // 没有消耗资源, 则接受按钮无效.
		}
	}
	
	// 3rd.
	void ToBuild_gem( int byType, int SID )
	{
		int play_gem = (int)ChaID.sData.nGem13;
		string LangStr = string.Empty; // 钻石不足, 则红色字体
		int byGatherCount = HordeGatherSCard.byGatherCount[ byType ];
		
		if ( mb_horde_sp.horde_gather_map.ContainsKey(SID) )
		{
			mb_horde_gather gather = mb_horde_sp.horde_gather_map[ SID ];
			// 钻石花费.
			string eq_descCost = Currency.get_dot_2(gather.nGemCount);
			string now_count = Currency.get_dot_2(play_gem);
			
			bool b = (gather.nGemCount <= play_gem);
			if ( !b )
			{
				LangStr += "[FF0000]{0}[-]";
			}
			else
			{		
				LangStr += "{0}";
			}
			
			gemBtnLabel.text = string.Format( LangStr, eq_descCost );
			// Kept for the confirm text in M3UI_OpHordeOffer_costres.
			CostGemCount = gather.nGemCount;
			
			// Same rule as the resource button, but checked against the player's gem count.
			bool inline = (byGatherCount == mAutoItemID && b); // 是否可捐献.
			
			M3CC_LABEL.SetButtonIcon( offerGemBtn, (byGatherCount <= mAutoItemID) );
			M3CC_LABEL.SetImageButtonInst( offerGemBtn, inline );
		}
		else
		{
			M3CC_LABEL.SetButtonIcon( offerGemBtn, false ); // 没有消耗钻石.
		}
	}
}
