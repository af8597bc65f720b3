/*
 * Builds the workshop window: a three-tab board whose tabs show an upgrade page, a prop-production
 * list and a third list page, plus a builtin detail panel that slides over the prop list. Awake
 * runs Init, which creates the board first because each page registers as a board toggle target,
 * and it wires tab handlers that build a page only while its target is active. Static helpers find
 * the open instance through M3UI2DParent and skip work when it is missing or in the background.
 * The Infeed methods swap which of the prop list and the builtin panel is shown, and
 * DOInfeedRecovery snaps back to the list at once before any tab is built.
 */
using UnityEngine;

using DG.Tweening;


public class 	M3UIWorkshop : M3UI2DFrame
{
	/// <summary>
	/// Passed with 1 to the upgrade page's Build and UpdateBiaoTi_set and to
	/// M3Cityland.UpdateProduce_now.
	/// </summary>
	private	static	int			kID_WORKSHOP = 9;
	M3TabPropList	mTabPropList;
	M3TabUpgrade 	mTabUpgrade;	//	Refit;//完成后钩子函数 回调只有针对的这个实例的调用
	M3TabPropTe		mTabTeList;		//	质变
	
	
	M3PropBuiltin	Builtin;
	
	M3UIBoard 		boardUI;
	
	//	Awake()->Init()->(Build / Update)
	void Awake()
	{
		Init();
	}
	
	void Init()
	{
		InitTabBoard();
		
		InitTabUpgrade();
		
		InitTabPropList();
		
		InitTabTeList();
		
		InitTabBuiltin();
		
		InitTabBiaoTi();
		
		SSlide_s .Init( gameObject );
		
		SSlide_s .SetOnTabSlide2( 0 );
	}
	
	private	void InitTabBoard()
	{
		GameObject	boardPrefab = M3CC_LABEL.LoadUI( "board/M3BoardTab3" );
		if( boardPrefab == null )
		{
			return;
		}
		
		GameObject	boardEx = NGUITools.AddChild( gameObject , boardPrefab );
		boardEx .name = "M3BoardTab3";
		boardUI = boardEx.GetComponent<M3UIBoard>();
		
		
		
		EventDelegate.Add( boardUI .tabCheck1 .onToggle , MWSF_onTabCheck1Handler );
		EventDelegate.Add( boardUI .tabCheck2 .onToggle , MWSF_onTabCheck2Handler );
		EventDelegate.Add( boardUI .tabCheck3 .onToggle , MWSF_onTabCheck3Handler );
		
		EventDelegate.Add( boardUI .tabCheck1 .onToggle , M3CC_LABEL.CheckBox_onToggle_Sound );
		EventDelegate.Add( boardUI .tabCheck2 .onToggle , M3CC_LABEL.CheckBox_onToggle_Sound );
		EventDelegate.Add( boardUI .tabCheck3 .onToggle , M3CC_LABEL.CheckBox_onToggle_Sound );
		
		
		UIEventListener.Get( boardUI .closeButton ).onClick = M3UI_onCloseGUI;
	}
	
	void InitTabUpgrade()
	{
		if( boardUI == null )
		{
			return;
		}
		
		GameObject capaUpgradePrefab = M3CC_LABEL.LoadUI( "M3TabUpgrade" );
		
		
		GameObject	capaUpgradeEx 	= NGUITools.AddChild( gameObject , capaUpgradePrefab );
				capaUpgradeEx.name = "M3TabUpgrade";
		boardUI .tabCheck1 .target = capaUpgradeEx;
		mTabUpgrade = capaUpgradeEx.GetComponent<M3TabUpgrade>();
		//--- Sync biaoTi
		mTabUpgrade.biaoTi 		= boardUI .biaoTi;
		mTabUpgrade.tabCheck2 	= boardUI .tabCheck2;
		mTabUpgrade.tabCheck3 	= boardUI .tabCheck3;
		
		mTabUpgrade .Init ();
		
		M3CC_LABEL .SetButtonIcon (capaUpgradeEx , false );
	}
	
	private	void InitTabBuiltin()
	{
		GameObject	builtinPrefab = M3CC_LABEL.LoadUI( "Builtin/M3PropBuiltin" );
		if( builtinPrefab == null )
		{
			return;
		}
		
		GameObject	builtinEx = NGUITools.AddChild( gameObject , builtinPrefab );
			builtinEx.name = "M3PropBuiltin";
		Builtin = builtinEx.GetComponent<M3PropBuiltin>();
		Builtin .Init();
	}
	
	void InitTabPropList()
	{
		if( boardUI == null )
		{
			return;
		}
		
		GameObject capaPropListPrefab = M3CC_LABEL.LoadUI( "M3TabPropList" );
		
		GameObject	capaPropListEx 	= NGUITools.AddChild( gameObject , capaPropListPrefab );
				capaPropListEx.name = "M3TabPropList";
		boardUI .tabCheck2 .target = capaPropListEx;
		
		mTabPropList = capaPropListEx.GetComponent<M3TabPropList>();
		
		mTabPropList .Init();
		
		M3CC_LABEL .SetButtonIcon (capaPropListEx , false );
	}
	
	private	void InitTabTeList()
	{
		if( boardUI == null )
		{
			return;
		}
		
		GameObject prefab = M3CC_LABEL.LoadUI( "M3TabPropTe" );
		
		
		GameObject	capaEx 	= NGUITools.AddChild( gameObject , prefab );
				capaEx.name = "M3TabPropTe";
		boardUI .tabCheck3 .target = capaEx;
		
		mTabTeList = capaEx.GetComponent<M3TabPropTe>();
		
		mTabTeList .Init();
		
		M3CC_LABEL .SetButtonIcon ( capaEx , false );
	}
	
	/// <summary>
	/// Restores the list over the builtin panel first. If the upgrade tab is showing it is built,
	/// otherwise the tab is activated, and M3TabUpgrade.current points at this page either way.
	/// </summary>
	public void Build() 
	{
		if( boardUI == null )
		{
			return;
		}
		
		//--handle for No.35
		DOInfeedRecovery();
		
		if( NGUITools.GetActive( boardUI .tabCheck1 .target ) )
		{
			mTabUpgrade.Build( kID_WORKSHOP , 1 );
		}else{
			boardUI .tabCheck1 .Activate();
		}
		
		M3TabUpgrade.current = mTabUpgrade;
	}
	
	//	tab[道具制作]
	public	void ToBuild_prop()
	{
		if( boardUI == null )
		{
			return;
		}
		
		if( mTabUpgrade != null )
		{
			mTabUpgrade.UpdateBiaoTi_set( kID_WORKSHOP , 1 );
		}
		
		//--handle for No.35
		DOInfeedRecovery();
		
		
		if( NGUITools.GetActive( boardUI .tabCheck2 .target ) )
		{
			mTabPropList.Build();
		}else{
			boardUI .tabCheck2 .Activate();
		}
	}
	
	private	void InitTabBiaoTi()
	{
		if( boardUI == null )
		{
			return;
		}
		
		boardUI .biaoTiTab1 .text = mb.GetLangByTag( "buildingTab" );
		M3CC_LABEL.SetTeLabelScale( boardUI .biaoTiTab1 , M3CC_LABEL.FONT_TABLABEL );
		
		boardUI .biaoTiTab2 .text = mb.GetLangByTag( "startProduceProp" );
		M3CC_LABEL.SetTeLabelScale( boardUI .biaoTiTab2 , M3CC_LABEL.FONT_TABLABEL );
		
		boardUI .biaoTiTab3 .text = mb.GetLangByTag( "chuanwu_scene_process" );
		M3CC_LABEL.SetTeLabelScale( boardUI .biaoTiTab3 , M3CC_LABEL.FONT_TABLABEL );
	}
	
	//----------------------------------------
	
	public static void UpdatePropTe_now()
	{
		// Rebuilds the third page only when the workshop is open, not in the background, and
		// showing that page.
		M3UIWorkshop workshop = M3UI2DParent.Find<M3UIWorkshop>();
		
		if( workshop == null || workshop.DepthInBackground )//--handle for No.29
		{
			return;
		}
		
		//--handle for No.4
		if( workshop.mTabTeList == null )
		{
			return;
		}
		
		if( NGUITools.GetActive( workshop.mTabTeList.gameObject ) )
		{
			workshop.mTabTeList.Build();
		}
	}
	
	//-----------------------
	//	Base process
	void M3UI_onCloseGUI( GameObject o )
	{
		M3CC_LABEL .PlayCloseSound ();
		
		// The pending upgrade is cancelled and current is cleared before dismissal, so static
		// upgrade callbacks stop targeting this closing instance.
		M3TabUpgrade.CheckBuildUpgradeTECancel ();
		M3TabUpgrade.current = null;
		
		FrameOnDismissed ();
		
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished( M3GameTe.TouchProtect_dis , true );
		SSlide_s.AddOnFinished( DismissPanel , true );
		FrameSlideOut( SSlide_s );
	}
	
	
	
	//-------------------------------------
	public	static 	void DOGotoWorkshop( float DEPTH )
	{
		// Creates the window if needed. Touch protection is lifted once the slide finishes, the
		// idle hooks run on slide and on dismissal, and the prop tab is built before ToSlide
		// starts the slide.
		M3UIWorkshop Sc = M3UI2DParent.GetOrCreateFrame<M3UIWorkshop>();
		
		//--handle for No.4
		if( Sc == null )
		{
			return;
		}
		
		M3GameTe.TouchProtect(true);
		Sc.Set1stOnSlideTo( M3GameTe.TouchProtect_dis , true );
		Sc.AddOnSlideTo( M3GameTe.DOIdleOn , true );
		Sc.AddOnDismissed( M3GameTe.DOIdleDone , true );
		
		//--handle for No.35
		Sc.AddOnSlideTo( Sc.M3UI_DOInfeedRecovery , true );
		Sc.ToBuild_prop();
		Sc.ToSlide( DEPTH );
	}
	
	//--update builtin icon
	public	static 	void StatsUpdateBuiltinIcon()
	{
		// Refreshes the builtin panel only if the workshop is open, in the foreground, and the
		// panel is active.
		M3UIWorkshop techCenter = M3UI2DParent.Find<M3UIWorkshop>();
		
		//modified on 150512 [to refresh when ack]
		//with PropData.RSP_ReqStuffCraftRst(), PropData.RSP_StuffCraftOverRst
		if( techCenter == null || techCenter.DepthInBackground )
		{
			return;
		}
		
		//	< for BuiltinItem
		if( techCenter.Builtin == null )
		{
			return;
		}
		if( NGUITools.GetActive( techCenter.Builtin.gameObject ) )
		{
			techCenter.Builtin .ToBuild();
		}
		
	}
	
	public	static 	void UpdateWorkingIcon()
	{
		//	Update immediate
		ulong itemId = 0;
		// An itemId of 0 means nothing is being produced and reports 0. A known id reports its
		// nItemID2, and an id missing from s_ItemTeMap changes nothing.
		PropData.GetWorking( out itemId );
		if( itemId == 0 )
		{
			M3Cityland.UpdateProduce_now( kID_WORKSHOP , 1 , 0 );
		}else if( PropData.s_ItemTeMap.ContainsKey( itemId ) )
		{
			TEMadeItem e = PropData.s_ItemTeMap[itemId];
			M3Cityland.UpdateProduce_now( kID_WORKSHOP , 1 , e.nItemID2 );
		}
	}
	
	
	
	/// <summary>
	/// Restores the list view, then activates the third tab, whose handler builds that page.
	/// </summary>
	public static void PropTeList_Activate()
	{
		M3UIWorkshop workshop = M3UI2DParent.Find<M3UIWorkshop>();
		
		if( workshop == null || workshop.DepthInBackground )//--handle for No.29
		{
			return;
		}

		if( workshop.boardUI == null )
		{
			return;
		}
		
		workshop.DOInfeedRecovery();
		
		if( workshop.boardUI.tabCheck3 != null)
		{
			workshop.boardUI.tabCheck3.Activate();
		}
	}
	//---------------
	private void MWSF_onTabCheck1Handler()
	{
		// Each tab handler restores the list view before building, so a builtin panel left open
		// does not stay over the new page.
		if( NGUITools.GetActive( boardUI .tabCheck1 .target ) )
		{
			//--handle for No.35
			DOInfeedRecovery();
			
			mTabUpgrade.Build( kID_WORKSHOP , 1 );
			
			mTabUpgrade.LightFader();
			
			M3TabUpgrade.current = mTabUpgrade;
		}
	}
	
	private void MWSF_onTabCheck2Handler()
	{
		//--handle for No.4
		if( mTabPropList == null )
		{
			return;
		}
		
		if( NGUITools.GetActive( boardUI .tabCheck2 .target ) )
		{
			//--handle for No.35
			DOInfeedRecovery();
			
			mTabPropList.Build();
			
			mTabPropList.LightFader();
		}
	}
	
	//	774
	private void MWSF_onTabCheck3Handler()
	{
		//--handle for No.4
		if( mTabTeList == null )
		{
			return;
		}
		
		if( NGUITools.GetActive( boardUI .tabCheck3 .target ) )
		{			
			//--handle for No.35
			DOInfeedRecovery();
			
			mTabTeList.Build();
			
			mTabTeList.LightFader();
		}
	}
	
	public	void M3UI_onTabMainDeviceHandler()
	{
		if( mTabPropList == null )
		{
			return;
		}
		
		if( mTabPropList.tabCheck2 == null )
		{
			return;
		}
		
		// Switches the prop list's own sub-tab; the next method does the same for its third
		// sub-tab.
		mTabPropList.tabCheck2.Activate();
	}
	
	public void M3UI_onTabSubDeviceHandler()
	{
		if( mTabPropList == null )
		{
			return;
		}
		
		if( mTabPropList.tabCheck3 == null )
		{
			return;
		}
		
		mTabPropList.tabCheck3.Activate();
	}
	
	//	< 切换UI位置时 属性面板浮动 .
	public	void UpdateInfeedTo( int propID , int ms )
	{
		if( Builtin == null )
		{
			return;
		}
		
		//--handle for No.35
		mTabPropList.M3UI_DOInfeedOut();
		
		Builtin.M3UI_DOInfeedTo();
		
		//--handle for No.35
		Builtin.SetBuiltArgs( propID , ms );
		Builtin.ToBuild();
	}
	
	//	< 切换UI位置时 属性面板浮动 .
	public	void M3UI_DOInfeedTo_x1( int propID , int ms )
	{
		// Same as UpdateInfeedTo, but with the instant (_now) moves instead of the animated ones.
		if( Builtin == null )
		{
			return;
		}
		
		//--handle for No.35
		mTabPropList.M3UI_DOInfeedOut_now();
		
		Builtin.M3UI_DOInfeedTo_now();
		
		//--handle for No.35
		Builtin.SetBuiltArgs( propID , ms );
		Builtin.ToBuild();
	}
	
	public	void UpdateInfeedOut()
	{
		//--handle for No.4
		if( mTabPropList == null )
		{
			return;
		}
		
		// Reverse of UpdateInfeedTo: the builtin panel slides out and the prop list slides back.
		Builtin .M3UI_DOInfeedOut();
		
		mTabPropList .M3UI_DOInfeedTo();
	}
	
	//-----------------
	//	< DOTween Time.timeScale = 3;
	private	void DOInfeedRecovery()
	{
		// Instant reset to the default layout, with the builtin panel out and the prop list in;
		// each part is skipped if it was never created.
		if( Builtin != null )
		{	
			Builtin.M3UI_DOInfeedOut_now();
		}
		
		if( mTabPropList != null )
		{		
			mTabPropList.M3UI_DOInfeedTo_now();
		}
	}
	
	//--safe interface to handle last Tween-Unrevised_air_out
	public	void M3UI_DOInfeedRecovery()
	{
	}
}
