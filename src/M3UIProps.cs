/*
 * Builds the props window: a tab board with a bundle page, a shop page and, when the time shop is
 * open, a time-shop page, plus a row of category toggles that filter whichever page is showing.
 * Awake runs Init, which loads the icon atlas first, then the board, then the pages; each page
 * becomes the target of one board toggle, and each page receives the atlas. Tab handlers build a
 * page only while its target is active. The shop (during the discount activity) and the time shop
 * first request data from PropData and build in the ack callback, tracked by two static first-got
 * flags. Page references are static so the static refresh methods can reach the open window, and
 * OnDestroy clears them.
 */
using UnityEngine;
using DG.Tweening;

public class 	M3UIProps : M3UI2DFrame
{
	/// <summary>
	/// Stays null when the time shop was closed at Init, and ToBuild_shoplog then falls back to the
	/// shop tab.
	/// </summary>
	private			static	M3TabTimeShop	mTabTimeShop;		//Time Shop
	private static	M3TabBundle		mTabBundle = null;														//capa-1: Bundle
	private static	M3TabShop		mTabShop;			//		Shop
	private static	M3UIBoard		boardUI;
	
	
	public UIToggledObjects tabCheckall;
	public UIToggledObjects tabCheck1;
	public UIToggledObjects tabCheck2;
	public UIToggledObjects tabCheck3;
	public UIToggledObjects tabCheck4;
	public UIToggledObjects tabCheck5;
	
	UILabel biaoTiCheckall;
	UILabel biaoTiCheck1;
	UILabel biaoTiCheck2;
	UILabel biaoTiCheck3;
	UILabel biaoTiCheck4;
	UILabel biaoTiCheck5;
	
	/// <summary>
	/// While false, opening the matching tab sends a request instead of building; set true only in
	/// the ack callbacks, and reset by SetFirstGotFlashLogFalse, SetFirstGotDiscount and
	/// ReConnUpdateState.
	/// </summary>
	private static	bool			hadFirstGotTimeShop;
	private static	bool			hadFirstGotDiscount;
	
	/// <summary>
	/// Set by InitTabAtlas before any page exists and passed to each page's InitTabAtlas; it stays
	/// null if the atlas prefab fails to load.
	/// </summary>
	private static	IconAtlasList	STabAtlas;	//to clean after Exit
	
	
	
	//	Awake()->Init()->(Build / Update)
	void Awake()
	{
		
		Init();
	}
	
	void OnDestroy()
	{
		// Static fields would otherwise keep pointing at destroyed components; once they are null,
		// the static refreshers and the ack callbacks return early.
		mTabBundle = null;
		mTabShop = null;
		mTabTimeShop = null;
		boardUI = null;
		
		STabAtlas = null;
	}
	
	
	void Init()
	{
		// Order matters: the atlas must exist before the pages receive it, and the board must
		// exist before each page registers as a toggle target and before the tab titles are set.
		InitTabAtlas();
		
		InitTabBoard();
		
		InitTabCates();
		
		InitTabShop();
		
		InitTabBundle();
		
		InitTabBiaoTi();
		
		// The time-shop page is created only if the shop is open at this moment, and InitTabBiaoTi
		// applies the same check to the third tab title.
		if( ArenaData.IsTimeShopOpen() )
		{
			InitTabTimeShop();
		}
		
		SSlide_s .Init( gameObject );
	}
	
	private	void InitTabAtlas()
	{
		GameObject	stabPrefab = M3CC_LABEL .LoadUI( "Icon/PropIconAtlas" );
		
		if( stabPrefab == null )
		{
			return;
		}
		
		GameObject	stabEx = NGUITools.AddChild( gameObject , stabPrefab );
		STabAtlas = stabEx .GetComponent<IconAtlasList>();
	}
	
	private	void InitTabBoard()
	{
		// The limit-shop activity picks the three-tab board over the two-tab one, and only then is
		// the third toggle wired. The instance is named M3BoardTab2 in both cases.
		bool inDiscount = ArenaData.IsOpen( M3CC_ACTId.k_shop_limit );
		
		GameObject	boardPrefab = null;
		if( inDiscount )
		{
			boardPrefab = M3CC_LABEL .LoadUI( "board/M3BoardTab3" );
		}else{
			boardPrefab = M3CC_LABEL .LoadUI( "board/M3BoardTab2" );
		}
		
		if( boardPrefab == null )
		{
			return;
		}
		
		GameObject	boardEx = NGUITools.AddChild( gameObject , boardPrefab );
		boardEx .name = "M3BoardTab2";
		
		boardUI = boardEx.GetComponent<M3UIBoard>();
		
		UIEventListener.Get( boardUI .closeButton ).onClick = M3UI_onCloseGUI;
		
		EventDelegate.Add( boardUI .tabCheck1 .onToggle , M3AF_onTabCheck1Handler );
		EventDelegate.Add( boardUI .tabCheck2 .onToggle , M3AF_onTabCheck2Handler );
		
		// Each toggle gets its page handler plus the shared toggle sound.
		EventDelegate.Add( boardUI .tabCheck1 .onToggle , M3CC_LABEL.CheckBox_onToggle_Sound );
		EventDelegate.Add( boardUI .tabCheck2 .onToggle , M3CC_LABEL.CheckBox_onToggle_Sound );
		
		
		if( inDiscount )
		{
			EventDelegate.Add( boardUI .tabCheck3 .onToggle , M3AF_onTabCheck3Handler );
			
			EventDelegate.Add( boardUI .tabCheck3 .onToggle , M3CC_LABEL.CheckBox_onToggle_Sound );
		}
	}
	
	
	private	void InitTabCates()
	{
		// Each category toggle stores its index in M3CC_SHOP_LIST.IDs_item_cate (0 for all, up to
		// 5) and rebuilds the visible page.
		EventDelegate.Add( tabCheckall 	.onToggle , M3UI_onTabCheckall );
		EventDelegate.Add( tabCheck1 	.onToggle , M3UI_onTabCheckBuff );
		EventDelegate.Add( tabCheck2 	.onToggle , M3UI_onTabCheckChest );
		EventDelegate.Add( tabCheck3 	.onToggle , M3UI_onTabCheckOther );
		EventDelegate.Add( tabCheck4 	.onToggle , M3UI_onTabCheckDevice );
		EventDelegate.Add( tabCheck5 	.onToggle , M3UI_onTabCheckDevice2 );
		
		biaoTiCheckall = tabCheckall.GetComponentInChildren<UILabel>();
		biaoTiCheck1 = tabCheck1.GetComponentInChildren<UILabel>();
		biaoTiCheck2 = tabCheck2.GetComponentInChildren<UILabel>();
		biaoTiCheck3 = tabCheck3.GetComponentInChildren<UILabel>();
		biaoTiCheck4 = tabCheck4.GetComponentInChildren<UILabel>();
		biaoTiCheck5 = tabCheck5.GetComponentInChildren<UILabel>();
		
		M3CC_LABEL.SetTeLabelScale( biaoTiCheckall , M3CC_LABEL.FONT_SUBTAB_LOC );
		biaoTiCheckall.text = mb.GetLangByTag( "stuffText" );
		
		M3CC_LABEL.SetTeLabelScale( biaoTiCheck1 , M3CC_LABEL.FONT_SUBTAB_LOC );
		biaoTiCheck1.text = mb.GetLangByTag( "buffText" );
		
		M3CC_LABEL.SetTeLabelScale( biaoTiCheck2 , M3CC_LABEL.FONT_SUBTAB_LOC );
		biaoTiCheck2.text = mb.GetLangByTag( "chestText" );
		
		M3CC_LABEL.SetTeLabelScale( biaoTiCheck3 , M3CC_LABEL.FONT_SUBTAB_LOC );
		biaoTiCheck3.text = mb.GetLangByTag( "otherText" );
		
		M3CC_LABEL.SetTeLabelScale( biaoTiCheck4 , M3CC_LABEL.FONT_SUBTAB_LOC );
		biaoTiCheck4.text = mb.GetLangByTag( "deviceText" );
		
		M3CC_LABEL.SetTeLabelScale( biaoTiCheck5 , M3CC_LABEL.FONT_SUBTAB_LOC );
		biaoTiCheck5.text = mb.GetLangByTag( "deviceText2" );
		
		M3CC_LABEL.SetButtonIcon( tabCheckall.gameObject , false );
	}
	
	
	
	void InitTabShop()
	{
		GameObject capaShopPrefab 	= M3CC_LABEL .LoadUI( "M3TabShop" );
		
		if( capaShopPrefab == null )
		{
			return;
		}
		
		GameObject	capaShopEx 	= NGUITools.AddChild( gameObject , capaShopPrefab );
				capaShopEx.name = "M3TabShop";
		// Binding the page as this toggle's target is what the handlers check with
		// NGUITools.GetActive to see whether the page is showing.
		boardUI .tabCheck2 .target = capaShopEx;
		
		
		mTabShop = capaShopEx.GetComponent<M3TabShop>();
		
		// Init runs before the page receives the shared atlas.
		mTabShop .Init ();
		mTabShop .InitTabAtlas( STabAtlas );
		M3CC_LABEL .SetButtonIcon( capaShopEx , false );
	}
	
	//---capa tip :1-bundle
	public	void InitTabBundle()
	{
		GameObject	capaBundlePrefab = M3CC_LABEL.LoadUI( "M3TabBundle" );
		
		if( capaBundlePrefab == null )
		{
			return;
		}
		
		GameObject	capaBundleEx 	= NGUITools.AddChild( gameObject , capaBundlePrefab );
				capaBundleEx.name = "M3TabBundle";
		boardUI .tabCheck1 .target = capaBundleEx;
		
		
		mTabBundle = capaBundleEx.GetComponent<M3TabBundle>();
		
		mTabBundle .Init ();
		mTabBundle .InitTabAtlas( STabAtlas );
		
		M3CC_LABEL .SetButtonIcon( capaBundleEx , false );
	}
	
	//---capa tip :time-shop
	public	void InitTabTimeShop()
	{
		GameObject	capaTimeShopPrefab = M3CC_LABEL.LoadUI( "M3TabTimeShop" );
		if( capaTimeShopPrefab == null )
		{
			return;
		}
		
		GameObject	capaTimeShopEx 	= NGUITools.AddChild( gameObject , capaTimeShopPrefab );
				capaTimeShopEx.name = "M3TabTimeShop";
		boardUI .tabCheck3 .target = capaTimeShopEx;
		mTabTimeShop = capaTimeShopEx.GetComponent<M3TabTimeShop>();
		
		mTabTimeShop .Init ();
		mTabTimeShop .InitTabAtlas( STabAtlas );
		
		M3CC_LABEL .SetButtonIcon( capaTimeShopEx , false );
	}
	
	public	void InitTabBiaoTi()
	{
		if( boardUI == null )
		{
			return;
		}
		
		boardUI .biaoTi .text = mb.GetLangByTag( "prop" );
		M3CC_LABEL.SetTeLabelScale( boardUI .biaoTi , M3CC_LABEL.FONT_HEAD_002 );

		boardUI .biaoTiTab1 .text = mb.GetLangByTag( "bundle" );
		M3CC_LABEL.SetTeLabelScale( boardUI .biaoTiTab1 , M3CC_LABEL.FONT_TABLABEL );
		
		boardUI .biaoTiTab2 .text = mb.GetLangByTag( "market" );
		M3CC_LABEL.SetTeLabelScale( boardUI .biaoTiTab2 , M3CC_LABEL.FONT_TABLABEL );
		
		if( ArenaData.IsTimeShopOpen() )
		{
			boardUI .biaoTiTab3 .text = mb.GetLangByTag( "efficient_promotions_name_4" );
			M3CC_LABEL.SetTeLabelScale( boardUI .biaoTiTab3 , M3CC_LABEL.FONT_TABLABEL );
		}
	}
	
	void M3UI_onTabCheckall()
	{
		M3CC_SHOP_LIST.IDs_item_cate = 0;
		
		M3UI_onSecondTabCheck();
	}
	
	void M3UI_onTabCheckBuff()
	{
		M3CC_SHOP_LIST.IDs_item_cate = 1;
		
		M3UI_onSecondTabCheck();
	}
	
	void M3UI_onTabCheckChest()
	{
		M3CC_SHOP_LIST.IDs_item_cate = 2;
		
		M3UI_onSecondTabCheck();
	}
	
	void M3UI_onTabCheckOther()
	{
		M3CC_SHOP_LIST.IDs_item_cate = 3;
		
		M3UI_onSecondTabCheck();
	}
	
	void M3UI_onTabCheckDevice()
	{
		M3CC_SHOP_LIST.IDs_item_cate = 4;
		
		M3UI_onSecondTabCheck();
	}
	
	void M3UI_onTabCheckDevice2()
	{
		M3CC_SHOP_LIST.IDs_item_cate = 5;
		
		M3UI_onSecondTabCheck();
	}
	
	
	
	
	
	/// <summary>
	/// If the bundle page is already showing, it is rebuilt directly; otherwise the tab is
	/// activated and its registered toggle handler builds it.
	/// </summary>
	public	void 	Build()
	{
		if( boardUI == null )
		{
			return;
		}
		
		if( NGUITools.GetActive( boardUI .tabCheck1 .target ) )
		{
			M3AF_onTabCheck1Handler();
		}else{
			boardUI .tabCheck1 .Activate();
		}
	}
	
	//	Summon ShopLogs
	public	void 	ToBuild_shoplog()
	{
		if( boardUI == null )
		{
			return;
		}
		
		//--handle for No.4
		if( mTabTimeShop == null )
		{
			ToBuild_shop();
			return;
		}
		
		if( NGUITools.GetActive( boardUI .tabCheck3 .target ) )
		{
			M3AF_onTabCheck3Handler();
		}else{
			boardUI .tabCheck3 .Activate();
		}
	}
	
	public	void 	ToBuild_shop()
	{
		if( boardUI == null )
		{
			return;
		}
		
		if( NGUITools.GetActive( boardUI .tabCheck2 .target ) )
		{
			M3AF_onTabCheck2Handler();
		}else{
			boardUI .tabCheck2 .Activate();
		}
	}
	
	//	< 根据3所在页去激活2，且2tab默认在[全部]页，导致2tab全部精灵变暗
	public	void M3UI_FadeTabCheckOther()
	{
		//--handle for No.35
		//--handle for No.4
		if( tabCheck3 != null )
		{
			// Activates this window's third category toggle, whose handler sets category index 3
			// and rebuilds the visible page.
			tabCheck3.Activate();
		}
	}
	
	
	
	
	/// <summary>
	/// Picks the page by which page object is active, testing the shop first, then the time shop,
	/// and otherwise the bundle. It clears the page with CapaToZero before rebuilding with the new
	/// category.
	/// </summary>
	void M3UI_onSecondTabCheck()
	{
		if( IsTabShop() )
		{
			mTabShop .CapaToZero();
			mTabShop .Build();
		}else if( IsTabTimeShop() )
		{
			mTabTimeShop 	.CapaToZero();
			mTabTimeShop .Build();
			
		}else{
			mTabBundle .CapaToZero();
			mTabBundle .Build();
		}
	}
	
	
	
	
	
	private void M3AF_onTabCheck1Handler()
	{
		if( NGUITools.GetActive( boardUI .tabCheck1 .target ) )
		{
			mTabBundle .Build();
			
			mTabBundle .LightFader();
		}
	}
	
	private void M3AF_onTabCheck2Handler()
	{
		if( NGUITools.GetActive( boardUI .tabCheck2 .target ) )
		{
			// While the sale-discount activity is open and no discount data has arrived yet, the
			// page is faded to 0 and data is requested; the ack handler builds it. Otherwise it
			// builds at once.
			bool 	inDiscount 	= ArenaData.IsOpen( M3CC_ACTId.k_sale_discount );
			
			if( inDiscount && !hadFirstGotDiscount )
			{
				//	用来初始化红点提示
				mTabShop .UpdateFader( 0f );
				
				M3UI_onShopDiscount_Init();
			}else{
				
				mTabShop .Build();
				
				mTabShop .LightFader();
			}
		}
	}
	
	private	void M3UI_onShopDiscount_Init()
	{		
		// onAckShopLogRst is one delegate slot shared with the time-shop request, so each
		// assignment replaces the other callback and the latest request decides which ack handler
		// runs.
		PropData.onAckShopLogRst = M3UI_onAckShopDiscountRst;
		PropData.ReqShopDiscount();
	}
	
	private void M3AF_onTabCheck3Handler()
	{
		if( NGUITools.GetActive( boardUI .tabCheck3 .target ) )
		{
			if( !hadFirstGotTimeShop )
			{
				mTabTimeShop .UpdateFader( 0f );
				
				M3UI_onTimeShop_Init();
			}else{
				mTabTimeShop .Build();
				mTabTimeShop .LightFader();
			}
		}
	}
	
	private	void M3UI_onTimeShop_Init()
	{		
		PropData.onAckShopLogRst = M3UI_onAckShopLogRst;
		PropData.ReqShopLog();
	}
	//	<TimeShop done
	public	static 	void 	SetFirstGotFlashLogFalse()
	{
		hadFirstGotTimeShop = false;
		PropData.s_ShopLogMap.Clear();
	}
	
	//	< 用来标记是否第一次获取 按钮打折
	public	static 	void 	SetFirstGotDiscount( bool inst )
	{
		hadFirstGotDiscount = inst;
	}
	
	//	< 用来标记是否需要先请求数据
	public	static 	bool 	CheckGotDiscountFalse()
	{
		int 	actId = M3CC_ACTId.k_sale_discount;
		bool 	inDiscount = ArenaData.IsOpen( actId );
		if( !inDiscount )
		{
			return false;
		}
		
		return !hadFirstGotDiscount;
	}
	
	/// <summary>
	/// Resets both flags and caches, then destroys any open props window so it is rebuilt from
	/// fresh data.
	/// </summary>
	public	static 	void 	ReConnUpdateState()
	{
		hadFirstGotDiscount = false;
		PropData.s_DiscountMap.Clear();
		
		hadFirstGotTimeShop = false;
		PropData.s_ShopLogMap.Clear();
		
		M3UI_DODestroyOnSale();
	}
	
	private void M3UI_onAckShopLogRst()
	{
		// The ack may arrive after the window is destroyed or after the user left the tab; then
		// the flag stays false and the next opening requests again.
		if( boardUI == null || mTabTimeShop == null )
		{
			return;
		}
		if( NGUITools.GetActive( boardUI .tabCheck3 .target ) )
		{
			hadFirstGotTimeShop = true;
	
			mTabTimeShop .Build();	
			mTabTimeShop .LightFader();
		}
	}
	
	private void M3UI_onAckShopDiscountRst()
	{
		if( boardUI == null || mTabShop == null )
		{
			return;
		}
		if( NGUITools.GetActive( boardUI .tabCheck2 .target ) )
		{
			hadFirstGotDiscount = true;
	
			mTabShop .Build();	
		
			mTabShop .LightFader();
		}
	}
	
	//-----------------------
	//	Base process
	void M3UI_onCloseGUI( GameObject go )
	{
		M3CC_LABEL .PlayCloseSound ();
		
		FrameOnDismissed ();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished( M3GameTe.TouchProtect_dis , true );
		SSlide_s.AddOnFinished( DismissPanel , true );
		FrameSlideOut( SSlide_s );
	}
	
	
	//--------------------------
	//	about mTabShop
	//
	public	static 	bool IsTabShop()
	{
		if( mTabShop == null )
		{
			return false;
		}
		
		GameObject capaShopEx = mTabShop.gameObject;
		return NGUITools.GetActive( capaShopEx );
	}
	
	public	static 	bool IsTabTimeShop()
	{
		if( mTabTimeShop == null )
		{
			return false;
		}
		
		GameObject capaShopEx = mTabTimeShop.gameObject;
		return NGUITools.GetActive( capaShopEx );
	}
	
	//---------------------------
	//	< 不再统计单独道具, 既已DirtyMark		人工操作：[标记]/[取消标记]
	public	static 	void SetPropCtrl( M3PropInfo s , bool b )
	{
		M3CC_LABEL.SetButtonIcon( s.gameObject , b );
	}
	
	//--------------------------
	//	To dirty
	
	public	static 	void ForceUpdateBundleRst()
	{
		// Acts only while the bundle page is visible: it rebuilds the page and then asks the other
		// windows to refresh their prop-dependent displays.
		if( mTabBundle == null )
		{
			return;
		}
		
		if( NGUITools.GetActive( mTabBundle.gameObject ) )
		{
			mTabBundle.Build();
			
			StatsToUsePropRst();
			
			//--handle Jewel
			M3UIStarlab.StatsUpdateStarStone();
			
			//--handle Medal
			M3UIPlayer.StatsMedalUpdateSkill();
		}
	}
	
	public	static 	void StatsUpdatePropCount()
	{
		// Needs both pages to exist, and the bundle page takes precedence if both are somehow
		// active.
		if( mTabBundle == null || mTabShop == null )
		{
			return;
		}
		GameObject capaBundleEx = mTabBundle.gameObject;
		GameObject capaShopEx = mTabShop.gameObject;
		
		if( NGUITools.GetActive( capaBundleEx ) )
		{
			mTabBundle.Build();
		}else if( NGUITools.GetActive( capaShopEx ) )
		{
			mTabShop.Build();
		}
	}
	
	//---with s_PropIconMap
	public	static 	void StatsToUsePropRst()
	{
		//--handle for crier refitting_Legend
		//-to change Refit GUI into /Legend/
		M3TabUpgrade.UpgradeSetBiaoTi( true );
		
		
		M3UITechCenter.StatsUpdateBuiltinIcon();
		
		M3UIWorkshop.StatsUpdateBuiltinIcon();
		
		M3UIBoostFactory.StatsUpdateBuiltinIcon();
		
		M3UIRefitFactory.StatsUpdateBuiltinIcon();
		
		M3UIShipFactory.StatsUpdateBuiltinIcon();
		
		M3UIMechFactory.StatsUpdateBuiltinIcon();
	}
	
	//	about onSale
	public	static 	void M3UI_DODestroyOnSale()
	{
		// FrameOnDismissed runs before the frame is destroyed, so the normal dismissal callbacks
		// still fire.
		M3UIProps props = M3UI2DParent.Find<M3UIProps>();
		
		if( props == null )
		{
			return;
		}
		
		props.FrameOnDismissed();
		M3UI2DParent.DestroyFrame<M3UIProps>();
	}
}
