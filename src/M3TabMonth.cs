/*
 * Drives the month-card tab panel. Init labels the header, builds six gem purchase items, prepares
 * the hot-gift roll with its page dots, wires the buttons and sets up the slide animation. Build
 * then refreshes the card status, the buttons and the hot-gift pages from ChaID.sData and the
 * shared M3CC_HOT.IDs_hotgift list. Every purchase goes through the GetIAPStr coroutine. It starts
 * the IAP waiting timer, asks the server at login.url for an IAP string, and forwards that string
 * through SendMessage. The static handlers IAPStr_onAckHotGiftRst and ForceIAPStr locate the live
 * tab through M3UI2DParent and M3UIGem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M3TabMonth:MonoBehaviour
{
	public GameObject payMonthCard;
	UISprite monthCardIcon;

	public UILabel monthLabel;
	public UILabel descLabel;
	public UILabel moneyLabel;
	public UILabel statsLabel;

	public UILabel payGiftHeaderLabel;				// 付费礼包栏位
	public GameObject payButton;
	public GameObject gotButton;
	public GameObject GiftRoll;

	M3UIRollObjects hotGiftRoll;
	TabSlider SSlider = new TabSlider();
	public M3SV_cr SvPayGem;
	/// <summary>
	/// Starts empty, so M3UI_onSticker lays out nothing if InitTabGemItem returned early because
	/// its prefab did not load.
	/// </summary>
	M3GemItem[] STab = new M3GemItem[0];
	StretchedSticker SSticker;
	IconAtlasList STabAtlas;
	M3UIScrollObjects payScroll;

	UILabel payButtonLabel;
	UILabel gotButtonLabel;

	/// <summary>
	/// One gem item is built per entry, in this order. Each value is passed to ToBuild and used in
	/// the object name, for example 3 gives "Gem-03".
	/// </summary>
	static int[] IDs = new int[] { 1,2,3, 4,5,6 };
	const int PagedDotNum = 18;
	public GameObject DotPaged;						// 使用條類型, 替代 buttonLine 第18頁
	/// <summary>
	/// InitTabPagedDots fills this array from the children of DotPaged named dot1 to dot18.
	/// </summary>
	UISprite[] pagedDots = new UISprite[PagedDotNum];
	/// <summary>
	/// Index 0 is the sprite for an ordinary dot and index 1 is the sprite for the current page, as
	/// OnGift1stRollDragingPage uses them.
	/// </summary>
	static string[] Dots = new string[] { "icon_yebiao", "icon_yebiao2" };
	/// <summary>
	/// Holds the roll tabs whose gid falls inside the current gift count. Yebiao_paged_dots refills
	/// it and ToBuild_hotgift_1st rebuilds each entry.
	/// </summary>
	IAPGiftItem[] STab_hot = new IAPGiftItem[0];

	/// <summary>
	/// The order of the steps matters. IntTabAtlas must run before InitIAPGiftItem, because each
	/// gift item receives STabAtlas. InitTabPagedDots must run before Build, because Build writes
	/// to pagedDots.
	/// </summary>
	public void Init()
	{
		InitTabBiaoTi();
		//
		SSticker = this.SvPayGem.root.GetComponent< StretchedSticker >();
		// The stretch callback is attached to the same root object that InitTabGemItem later fills
		// with gem items.
		SSticker.SetOnStretched(M3UI_onSticker, true);
		//
		hotGiftRoll = GiftRoll.GetComponent<M3UIRollObjects>();
		hotGiftRoll.ForceAwake();					// 特殊需求 (拉動6rolled 似乎是 SpiderGrid 問題, 4rolled 似乎是 SpiderPanel 問題)
		hotGiftRoll.centerOnChild = true;			// 這比較非典型性...不合NGUI的習慣 (DataCard封包問題)
		hotGiftRoll.GapOnSurf = 20;					// 封包預先反應的 DX, 這比較非典型性...不合NGUI的習慣
		// 這兩個擺一起的關係...
		hotGiftRoll.SetDragSvGap(M3CC_LABEL.GetSvGap());
		hotGiftRoll.Init();
		//
		IntTabAtlas();
		InitTabGemItem();
		InitIAPGiftItem();
		InitGUIButton();
		InitTabPagedDots();
		this.SSlider.Init(this.gameObject);
	}

	void IntTabAtlas()
	{
		// If the atlas prefab does not load, STabAtlas stays null and the gift items receive null
		// from SetSTabAtlas.
		GameObject ob = M3CC_LABEL.LoadUI("Icon/GrabIconAtlas");
		if ( ob == null ){ return; }
		//
		GameObject mMozz = NGUITools.AddChild( this.gameObject, ob );
		this.STabAtlas = mMozz.GetComponent< IconAtlasList >();
	}

	public void InitGUIButton()
	{
		UIEventListener.Get(payButton).onClick = M3UI_onPayButtonHandler;
		UIEventListener.Get(gotButton).onClick = M3UI_onMothGemGotHandler;
	}

	void InitIAPGiftItem()
	{
		ScrollSurface[] tabs = this.hotGiftRoll.GetTab();
		// Every tab of hotGiftRoll is cast to IAPGiftItem, so the roll is expected to hold only
		// that type.
		for ( int i = 0, iTabCnt = tabs.Length; i < iTabCnt; ++i )
		{
			IAPGiftItem sc = tabs[ i ] as IAPGiftItem;
			sc.SetSTabAtlas( this.STabAtlas );
			sc.Init();
		}
	}

	void InitTabGemItem()
	{
		GameObject ob = M3CC_LABEL.LoadUI("preload/M3GemItem");
		if (ob == null)
		{
			return;
		}
		// Each gem object is added under SvPayGem.root. All of them share one click handler, which
		// reads gemCount from whichever object was clicked.
		int iTabCnt = IDs.Length;
		this.STab = new M3GemItem[iTabCnt];
		//
		for ( int i = 0; i < iTabCnt; ++i )
		{
			GameObject mob = NGUITools.AddChild(this.SvPayGem.root.gameObject, ob);
			mob.name = "Gem-" + IDs[i].ToString("D2");
			//
			M3GemItem item = mob.GetComponent<M3GemItem>();
			item.Init();
			item.ToBuild(IDs[i]);
			UIEventListener.Get(mob).onClick = M3UI_onGemButtonHandler;
			STab[i] = item;
		}
		// The scroll component is initialised only after all gem children exist under the root.
		this.payScroll = this.SvPayGem.root.GetComponent< M3UIScrollObjects >();
		this.payScroll.Init();
		//
		//-----------場景按鈕月卡, 40/55
		//-----------場景按鈕裝節禮記, 30/535
		int uiPackType = ( int )xd_gameware.GetCmndef(807, 0.0f);
		if ( uiPackType == 1 )
		{//IOS裝節價目表
			this.SvPayGem.Init( 61 );
		}
		else if ( uiPackType == 2 )
		{//審核(苗進)無場景月卡為(當)新充值價目表
			this.SvPayGem.Init( 61 );
		}else
			{//正常月卡為(當)新充值價目表
			this.SvPayGem.Init( 60 );
		}
	}

	/// <summary>
	/// When the pack type is 1, the description shows fixed text. Otherwise the receive_days text
	/// is formatted with {0} as the card's duration in days and {1} as its gem amount. These
	/// default to 30 and 50 when cmndef keys 55 and 43 are missing. The price label is set only if
	/// iap_map holds entry 7; otherwise it keeps its previous text.
	/// </summary>
	void ToSetMonthCardDesc()
	{
		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_MEMO_005);
		// receive_days
		string str = mb.GetLangByTag("receive_days");
		int uiPackType = (int)xd_gameware.GetCmndef(807, 0.0f);
		if ( uiPackType == 1 )
		{
			str = mb.GetLangByTag("receive_days_review");
			descLabel.text = str;
		}
		else
		{
			//
			int MonthCardDurDay = 30;//月卡天数
			if ( mb.cmndef_map.ContainsKey(55) )
			{
				mb_cmndef cmndef = mb.cmndef_map[55];
				// The stored value is in seconds, floored and then divided as integers. 2592000
				// gives 30, and 100000 gives 1.
				MonthCardDurDay = Mathf.FloorToInt( cmndef.fVal ) / 86400;
			}
			//
			int MonthCardGem = 50;//月卡数量
			if ( mb.cmndef_map.ContainsKey(43) )
			{
				mb_cmndef cmndef_gem = mb.cmndef_map[43];
				MonthCardGem = Mathf.FloorToInt( cmndef_gem.fVal );
			}
			//
			descLabel.text = string.Format(str, MonthCardDurDay, MonthCardGem);
		}
		//
		M3CC_LABEL.SetTeLabelScale(moneyLabel, M3CC_LABEL.FONT_MEMO_004);
		// 取 IAP赤道價目表 固定取7
		if ( mb.iap_map.ContainsKey( 7 ) )
		{
			mb_iap item = mb.iap_map[7];
			//
			str = mb.GetLangByTag("buyGemsPrice");
			moneyLabel.text = string.Format(str, item.Price);
		}
	}

	/// <summary>
	/// The header text stays empty until OnGift1stRollDragingPage selects a page. Here payMonthCard
	/// is shown only for pack type 1, while Build later shows it for types 1 or 2.
	/// </summary>
	void InitTabBiaoTi()
	{
		this.payGiftHeaderLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(this.payGiftHeaderLabel, M3CC_LABEL.FONT_HEAD_002);
		//
		M3CC_LABEL.SetTeLabelScale(monthLabel, M3CC_LABEL.FONT_HEAD_004);
		this.monthLabel.text = mb.GetLangByTag("month_card");
		//
		this.statsLabel.text = mb.GetLangByTag("month_card_inactive");
		M3CC_LABEL.SetTeLabelScale(statsLabel, M3CC_LABEL.FONT_MEMO_004);
		//
		this.payButtonLabel = payButton.GetComponentInChildren<UILabel>();
		if ( this.payButtonLabel != null )
		{
			this.payButtonLabel.text = mb.GetLangByTag("buy");
			M3CC_LABEL.SetTeLabelScale(payButtonLabel, M3CC_LABEL.FONT_BUTTON);
		}
		//
		this.gotButtonLabel = gotButton.GetComponentInChildren<UILabel>();
		if ( this.gotButtonLabel != null )
		{
			this.gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
			M3CC_LABEL.SetTeLabelScale(gotButtonLabel, M3CC_LABEL.FONT_BUTTON);
		}
		//
		int uiPackType = ( int )xd_gameware.GetCmndef(807, 0.0f);
		M3CC_LABEL.SetButtonIcon(this.payMonthCard, 1 == uiPackType);
		ToSetMonthCardDesc();
	}

	/// <summary>
	/// If nMonthCard89 is below 1, the status reads inactive. Otherwise the remaining days are
	/// formatted into month_card_days, so 12 fills {0} with 12.
	/// </summary>
	public void Build()
	{
		if ( ChaID.sData.nMonthCard89 <1 )
		{
			statsLabel.text = mb.GetLangByTag("month_card_inactive");
		}else{
			//
			string str = mb.GetLangByTag("month_card_days");
			statsLabel.text = string.Format(str, ChaID.sData.nMonthCard89);
		}
		//
		int uiPackType = ( int )xd_gameware.GetCmndef(807, 0.0f);
		M3CC_LABEL.SetButtonIcon(this.payMonthCard, 1 == uiPackType  || 2 == uiPackType );
		//
		M3CC_LABEL.SetTeLabelInst(statsLabel, 2 == uiPackType );
		// Only pack type 2 shows the claim button, and only while days remain. Its image state
		// follows whether byMonthCardGot90 equals 1. Every other pack type hides the button.
		if ( 2 == uiPackType )
		{//月卡隱藏領取按鈕問題
			M3CC_LABEL.SetButtonIcon(this.gotButton, ChaID.sData.nMonthCard89>0 );
			//
			M3CC_LABEL.SetImageButtonInst(gotButton, ChaID.sData.byMonthCardGot90==1);// ==1 已領 
		}else{
			M3CC_LABEL.SetButtonIcon(this.gotButton, false);
		}
		//
		this.Build_hotgift();
	}
	
	/// <summary>
	/// Always requests the claim with item id 1 through UpgradeData.ReqGotxx. The clicked object is
	/// not read.
	/// </summary>
	void M3UI_onMothGemGotHandler(GameObject go)
	{
		int wItemID = 1;
		UpgradeData.ReqGotxx( wItemID );
	}


	/// <summary>
	/// The timeout comes from cmndef 604 and defaults to 60. On success, the response bytes are
	/// turned into a string and sent to "IAP"/"BuyDiamond". On failure, waiting slot 1 is stopped
	/// here. On success, this method leaves the wait running.
	/// </summary>
	IEnumerator GetIAPStr ( int id )
	{
		// 這兩句須連續
		int timeout = (int)xd_gameware.GetCmndef(604, 60);
		IAPWaiting.SetOnIAPTimeOut(M3UI_OnAckIAPTimeOutRst);
		IAPWaiting.StartWaiting(1, timeout);	// 適用其他 IAP 指令
		//
		BestHTTP.HTTPRequest req = null;
        // The request object is itself yielded as a coroutine, so execution resumes once the
        // request finishes. The assignment inside the call keeps a reference so check_bh can read
        // the response afterwards.
        yield return StartCoroutine(
			req = patcher.http_req_bh(login.url + "&iap=" + id)
		);
		//
		if (patcher.check_bh( ref req ) )
		{
			byte[] tmp = req.Response.Data;
			string szIAP = xd_gameware.BytesToStr(tmp);
            //
			xd_gameware.SendMessage("IAP", "BuyDiamond", szIAP );
		}else{
			IAPWaiting.StopWaiting( 1 );
		}
	}

	void M3UI_onPayButtonHandler(GameObject go)
	{
		StartCoroutine( this.GetIAPStr(1) );// 月卡的ID=1
	}
	
	void M3UI_onGemButtonHandler(GameObject go)
	{
		M3GemItem item = go.GetComponent<M3GemItem>();
		if (item == null)
		{
			return;
		}
		// A gem purchase sends the item's gemCount as the iap query value. The month card sends 1
		// instead.
		StartCoroutine( this.GetIAPStr(item.gemCount) );
	}

	/// <summary>
	/// Shows the cost_fail text in an OK-only confirm box when IAPWaiting times out.
	/// </summary>
	static void M3UI_OnAckIAPTimeOutRst()
	{
		string str = mb.GetLangByTag("cost_fail");
		M3CC_LABEL.SimpConfirmOkOnly(str);
	}



	/// <summary>
	/// Fired when the sticker stretches. Each gem item is sized to the stretched width minus 4,
	/// floored, by 62 high, and stacked downward 65 apart. For example, a width of 300.7 gives 296,
	/// and item 2 sits at y = -130.
	/// </summary>
	void M3UI_onSticker()
	{
		//
		float Gap = -65.0F;
		float W = this.SSticker.StretchedWidth;
		float cx = Mathf.FloorToInt(W-4.0F);
		//
		for ( int i = 0, iCnt = this.STab.Length; i < iCnt; ++i )
		{
			//
			M3GemItem item = this.STab[ i ];
			item.GemSticker(cx, 62.0F);
			Transform mT = item.transform;
			mT.localPosition = new Vector3( 0, i*Gap , 0 );
		}
	}

	/// <summary>
	/// Slides the panel toward +MANUAL_WIDTH_n. InfeedOut_dis deactivates the panel only when the
	/// slide finishes.
	/// </summary>
	public void M3UI_DOInfeedOut()
	{
		//
		float x = ( 1.0F ) * M3UI2DParent.MANUAL_WIDTH_n;// (這是安全版解下面的)
		this.SSlider.SetOnFinished(this.InfeedOut_dis, true);
		M3CC_LABEL.SlideInfeedOut( this.SSlider, x );
	}
	void InfeedOut_dis()
	{//滑入動畫 真正的結束後隱藏模組
		NGUITools.SetActive( this.gameObject, false );
	}
	
	public void M3UI_DOInfeedTo()
	{
		//
		float x = ( 1.0F ) * M3UI2DParent.MANUAL_WIDTH_n;
		// The panel is activated right after the slide-in starts, so it is visible while the
		// slide-in plays.
		M3CC_LABEL.SlideInfeedTo( this.SSlider, x );
		NGUITools.SetActive( this.gameObject, true );
	}

	public void M3UI_DOInfeedOut_now()
	{//即刻隱藏,,請記住下次被呼叫時應該即刻再顯示
		//
		float x = ( 1.0F ) * M3UI2DParent.MANUAL_WIDTH_n;
		// Moves the panel by setting slide2 directly, with no animation. M3UI_DOInfeedTo_now
		// reverses this by setting slide2 back to zero.
		this.SSlider.slide2 = new Vector3( x, 0, 0 );
		NGUITools.SetActive( this.gameObject, false );
	}
	public void M3UI_DOInfeedTo_now()
	{//即刻顯示
		//
		NGUITools.SetActive( this.gameObject, true );
		this.SSlider.slide2 = new Vector3( 0, 0, 0 );
	}

	/// <summary>
	/// Every dot starts hidden. Yebiao_paged_dots later shows as many as there are gift pages.
	/// </summary>
	void InitTabPagedDots()
	{
		//
		for ( int i = 0; i < PagedDotNum; ++i )
		{
			string mstr = string.Format( "dot{0}", i+1 );
			//
			this.pagedDots[ i ] = M3CC_LABEL.FindCall_imgX( DotPaged, mstr );
			M3CC_LABEL.SetTeIconInst( this.pagedDots[ i ], false );
		}
	}

	/// <summary>
	/// Centres Capa dots around x = 0, 12 apart, and shows at most 18. For even Capa 4, mid is 2,
	/// giving offsets -1.5, -0.5, 0.5, 1.5, so the dots sit at -18, -6, 6, 18. For odd Capa 3, mid
	/// is 1, giving -12, 0, 12. Any remaining dots are hidden, and then STab_hot is refilled.
	/// </summary>
	void Yebiao_paged_dots( int Capa )
	{//該實作 CommonUI/top_bar_NormalUI.cs->DotsBuild
		int j = 0;
		if ( 0 == ( Capa & 0x01 ) )
		{
			int mid = Capa /2;
			for ( int i = 0; i < Capa && j < PagedDotNum; ++i )
			{//偶數
				float x = 1.0F*(i-mid) + 0.5F;
				M3CC_LABEL.SetTeIconInst( this.pagedDots[ j ], true );
				this.pagedDots[ j ].spriteName = Dots[ 0 ];
				Transform t = this.pagedDots[ j ].transform;
				t.localPosition = new Vector3( x*12.0F, 0, 0 );// 12 間距
				j = Mathf.Min( PagedDotNum, j+1 );
			}
		}else{
			int mid = (Capa-1) /2;
			for ( int i = 0; i < Capa && j < PagedDotNum; ++i )
			{//奇數
				float x = 1.0F*(i-mid);
				M3CC_LABEL.SetTeIconInst( this.pagedDots[ j ], true );
				this.pagedDots[ j ].spriteName = Dots[ 0 ];
				Transform t = this.pagedDots[ j ].transform;
				t.localPosition = new Vector3( x*12.0F, 0, 0 );// 12 間距
				j = Mathf.Min( PagedDotNum, j+1 );
			}
		}
		//
		for ( ; j< PagedDotNum; ++j )
		{
			M3CC_LABEL.SetTeIconInst( this.pagedDots[ j ], false );
		}

		List<IAPGiftItem> mActive = new List<IAPGiftItem>();
		ScrollSurface[] tabs = this.hotGiftRoll.GetTab();
		for ( int i = 0, iTabCnt = tabs.Length; i < iTabCnt; ++i )
		{
			IAPGiftItem sc = tabs[ i ] as IAPGiftItem;
			// Keeps only tabs with gid between 0 and Capa-1. With Capa 3, gids 0 to 2 are kept.
			if ( (sc.gid < 0 ) || ( sc.gid > (Capa-1)) ){ continue; }//超出提取位置不提取
			mActive.Add( sc );
		}
		this.STab_hot = mActive.ToArray();
	}

	/// <summary>
	/// Refreshes the shared list first. If the gift count changed, the roll is reset and resized,
	/// and the dots and STab_hot are redone; otherwise only the existing items are rebuilt. When
	/// there are gifts, the roll is always re-centred on page 0 and its header and dots are
	/// updated.
	/// </summary>
	void Build_hotgift()
	{
		M3CC_HOT.CopyHotGiftToList();
		int CapaHot = M3CC_HOT.IDs_hotgift.Count;
		if ( CapaHot != this.hotGiftRoll.Capa )
		{
			this.hotGiftRoll.ResetPosition();
			this.hotGiftRoll.SetCapacity( CapaHot );// 父類會置中, 須知 SUrfObject (當然子類再拉回來)
			Yebiao_paged_dots( CapaHot );
		}else{
			ToBuild_hotgift_1st();
		}
		//
		if ( CapaHot > 0 )
		{
			this.hotGiftRoll.onDragingPage = this.OnGift1stRollDragingPage;//如何知道該 Roll--在 onDragingCap
			this.hotGiftRoll.SetCenterOnIndex( 0 );
			this.OnGift1stRollDragingPage( 0 );
		}
	}

	void SendIAPStr( int gemCount )
	{
		StartCoroutine( this.GetIAPStr( gemCount ) );
	}

	/// <summary>
	/// Returns "0" for null or empty input, and otherwise returns s unchanged.
	/// </summary>
	static string cast_0( string s )
	{
		if ( string.IsNullOrEmpty(s) )
		{
			return "0";
		}
		return s;
	}

	/// <summary>
	/// Handles a completed hot-gift purchase for card byPackType. It raises wNum3 by one, capped at
	/// wMax2. Only when the count actually rose does it deduct the prop for byPackType + 10 and
	/// show the result. Afterwards it rebuilds the month tab if that tab is active.
	/// </summary>
	public static void IAPStr_onAckHotGiftRst(int byPackType)
	{
		//live_data 應該優先同步更新的
		Dictionary< int, HotGiftSCard > hot_map = HotGiftData.s_HotGiftMap;
		if ( hot_map.ContainsKey(byPackType)  )
		{
			HotGiftSCard sc = hot_map[byPackType];
			int wNum_cur = sc.wNum3;
			// If wNum3 is 2 and wMax2 is 3, the count becomes 3 and the item is granted. If wNum3
			// is already 3, it stays 3 and nothing is granted.
			sc.wNum3 = Mathf.Min(sc.wNum3 + 1, sc.wMax2);
			hot_map[ byPackType] = sc;
			if ( sc.wNum3 > wNum_cur)
			{//真正的扣錢錢：次數沒超過.. 給道具
				//Create data string
				int itemId = byPackType + 10;
				int mitemid = M3KingsGift.GetPropIcon( itemId );
				if ( mb.item_map.ContainsKey( mitemid ) )
				{
					PropData.SetPropCount_deduct( mitemid, 1, false );
					// For mitemid 205, this produces "1*1*205".
					string strGot = string.Format( "{0}*{1}*{2}", 1, 1, mitemid );
					string strComp = mb.GetLangByTag("cost_success4");
					M3GotxxIntro.g_rept(strComp, strGot);
				}
			}
			//
			//
			M3UIGem n = M3UI2DParent.Find<M3UIGem>();
			if ( n == null ){ return; }
			M3TabMonth y = n.GetTabMonth();
			if ( y == null ){ return; }
			//
			if ( NGUITools.GetActive( y.gameObject))
			{
				y.ToBuild_hotgift_pack();
			}
		}
	}

	/// <summary>
	/// Differs from Build_hotgift in one way: the roll is re-centred on page 0 only when the gift
	/// count changed. When the count is unchanged, the items are rebuilt and the current page is
	/// kept.
	/// </summary>
	void ToBuild_hotgift_pack()
	{
		M3CC_HOT.CopyHotGiftToList();
		int CapaHot = M3CC_HOT.IDs_hotgift.Count;
		if ( CapaHot != this.hotGiftRoll.Capa )
		{
			this.hotGiftRoll.ResetPosition();
			this.hotGiftRoll.SetCapacity( CapaHot );// 父類會置中, 須知 SUrfObject (當然子類再拉回來)
			Yebiao_paged_dots( CapaHot );
			if ( CapaHot > 0 )
			{
				this.hotGiftRoll.onDragingPage = this.OnGift1stRollDragingPage;//如何知道該 Roll--在 onDragingCap
				this.hotGiftRoll.SetCenterOnIndex( 0 );
				this.OnGift1stRollDragingPage( 0 );
			}
		}else{
			ToBuild_hotgift_1st();
		}
	}

	/// <summary>
	/// Does nothing unless byId is in iap_map and the month tab can be found. It registers a
	/// callback that sends the purchase with the entry's nGemCount, then calls tryiap with the same
	/// count. The lambda captures both the tab and the entry.
	/// </summary>
	public static void ForceIAPStr( int byId )
	{
		if ( mb.iap_map.ContainsKey( byId ) == false ){ return; }
		M3UIGem paged = M3UI2DParent.Find<M3UIGem>();
		if ( paged == null ){ return; }
		M3TabMonth n = paged.GetTabMonth();
		if ( n!=null)
		{
			mb_iap item = mb.iap_map[byId];
			HotGiftData.SetOnTryIAPRst( () =>
                    {
                        n.SendIAPStr( item.nGemCount );
                    } );	// 估=work around
			HotGiftData.tryiap( item.nGemCount );
		}
	}

	void OnGift1stRollDragingPage( int idx )
	{
		// GetHotGift returns null for an index outside the list, and in that case neither the dots
		// nor the header change.
		HotGiftSCard sc = M3CC_HOT.GetHotGift( idx );
		if ( sc == null ){ return; }
		//
		int CapaHot = M3CC_HOT.IDs_hotgift.Count;
		// Resets the first min(count, 18) dots to the ordinary sprite, then marks idx with the
		// current-page sprite.
		for ( int i = 0; i < Mathf.Min( CapaHot, PagedDotNum ); ++i )
		{
			this.pagedDots[ i ].spriteName = Dots[ 0 ];
		}
		if ( idx >= 0 && idx < PagedDotNum )
		{
			this.pagedDots[ idx ].spriteName = Dots[ 1 ];
		}
		//
		if ( sc.nItemID1 == M3CC_HOT.k_firstcharge )
		{
			this.payGiftHeaderLabel.text = mb.GetLangByTag("firstCharge_Award");
		}else if ( mb.iap_map.ContainsKey( sc.iapID4 ) )
		{
			mb_iap item = mb.iap_map[ sc.iapID4 ];
			this.payGiftHeaderLabel.text = item.szName;
		}else{
			this.payGiftHeaderLabel.text = string.Empty;
		}
	}

	void ToBuild_hotgift_1st()
	{//內容：無, 寶石, 藥水, 日精, 反應(IAPGiftItem)
		for ( int i = 0, iTabCnt = STab_hot.Length; i < iTabCnt; ++i )
		{
			IAPGiftItem item = this.STab_hot[ i ];
			item.ToBuildGift_iap();
		}
	}

	/// <summary>
	/// Returns the array itself, so a caller sees the same items this tab rebuilds.
	/// </summary>
	public IAPGiftItem[] GetSTab_hot()
	{
		return this.STab_hot;
	}
}
