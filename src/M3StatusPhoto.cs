/*
 * Drives the portrait and energy row. Init looks up the slider, labels and buttons under proIcon
 * and proEnergy, and wires the refresh, add-energy and post clicks. It also loads the
 * StatusPhotoAtlas prefab as a child, and the IconAtlasList on it supplies the portrait and office
 * sprites. ToBuild draws the energy bar and text, then the avatar and office icon. Each click
 * handler turns touch protection on, opens a frame and releases the protection through that
 * frame's finish or slide callbacks. SetOnSticker scales bg to an even width and refreshes the
 * TabSticker children.
 */
using UnityEngine;

public class M3StatusPhoto : MonoBehaviour
{
	/// <summary>
	/// Indexed by the avatar value. ToBuild_photo reads only entries 1 and 2.
	/// </summary>
	private static string[] ChaPhoto	= {  "ty_42_dis",	"photo1",	"photo2" };
	
	public GameObject proIcon;
	public GameObject proEnergy;

	public UISprite chaPhoto;
	private UISlider energy;
	private UILabel energyNum;

	private GameObject addEnergy;
	private GameObject refreshIcon;

	//---------------------
	private GameObject rowBorder;
	
	//---------------------
	private GameObject	postBoxCol;
	private UISprite	postIcon;
	private IconAtlasList		STabAtlas;
	
	#region System
	public void Init()
	{
		InitTabBiaoTi();
		InitTabAtlas();
	}
	
	private void InitTabBiaoTi()
	{
		//-Energy-
		GameObject proSlider= M3CC_LABEL.FindCall_objX(proEnergy, "Slider");
		energy				= proSlider.GetComponent<UISlider>();
		
		energyNum			= M3CC_LABEL.FindCall_labelX(proSlider, "Label");

		//-Photo-
		refreshIcon			= M3CC_LABEL.FindCall_objX(proIcon, "refresh");
		addEnergy			= M3CC_LABEL.FindCall_objX(proEnergy, "addBtn");
		rowBorder			= M3CC_LABEL.FindCall_objX( this.gameObject, "bg" );

		postBoxCol			= M3CC_LABEL.FindCall_objX(proIcon, "post");
		postIcon			= M3CC_LABEL.FindCall_imgX(proIcon, "post");
		
		UIEventListener.Get(refreshIcon).onClick	= this.M3UI_onRefreshIconGUI;
		UIEventListener.Get(addEnergy)	.onClick	= this.M3UI_onEnergyHandler;
		UIEventListener.Get(postBoxCol).onClick		= M3UI_onPostIntroHandler;
	}
	private void InitTabAtlas()
	{
		GameObject prefab	= M3CC_LABEL.LoadUI("Icon/StatusPhotoAtlas");
		// If the prefab does not load, the method returns early and STabAtlas stays unset.
		if ( null == prefab ) { return; }
		
		GameObject child	= NGUITools.AddChild(this.gameObject, prefab);
		STabAtlas			= child.GetComponent<IconAtlasList>();
	}
	
	public void ToBuild_energy()
	{
		int CurTimes		= xd_gameware.GetCurTime();
		int curEnergy		= (int)ChaID.sData.byEnergyRT63;
		int maxEnergy		= (int)ChaID.sData.byEnergy5;
		// For example, 30 of 60 energy fills half the slider. The division is done in floats, so a
		// maximum of 0 gives infinity or NaN and does not throw.
		float percentVal	= (float)(curEnergy) / (float)(maxEnergy);
		
		energy.sliderValue	= percentVal;

		// Seconds left until energy recovery, clamped to 0 once the end time has passed.
		int aftEnergy		= Mathf.Max(0, M3GameTe.EnergyEndTimeSecs - CurTimes);
		string energyTime	= StringTime.getStringFromSecs(aftEnergy);
		
		//--check-recovery-time--
		if ( curEnergy >= maxEnergy ) {
			
			string EnergyNumber	= string.Format("{0}/{1}", curEnergy, maxEnergy);
			energyNum.text	= EnergyNumber;
		}
		else {
			
			string EnergyNumber		= "{0}/{1}({2})";
			if ( curEnergy == 0 ) {

				EnergyNumber	= "[FF0000]{0}/{1}({2})[-]";
			}
			
			energyNum.text	= string.Format(EnergyNumber, curEnergy, maxEnergy, energyTime );
		}
	}
	public void ToBuild_photo()
	{
		int avatar			= (int)ChaID.sData.byIcon80;
		// Values 1 and 2 pick names from ChaPhoto. Values above 50 map to hero icons, so 53
		// becomes hero_icon_3. Any other value leaves the sprite unchanged.
		if ( (avatar==1)||(avatar==2) ) {
			
			STabAtlas.SetSprite(chaPhoto, ChaPhoto[ChaID.sData.byIcon80] );
		}
		else if( avatar > 50 )	{
			
			string szAvatar	= string.Format("hero_icon_{0}",	(avatar-50));
			STabAtlas.SetSprite(chaPhoto, szAvatar);
		}
		
		//---Officer---
		int cha_LvlOrder	= (int)ChaID.sData.byOffice113;							//1 base
		// The office order is 1-based and the icon index is 0-based, hence the minus one.
		M3CC_PHOTO.SetKingsPostIcon(postIcon, STabAtlas, cha_LvlOrder-1);

		// The post button's icon state depends on whether office_map holds an entry for the
		// current office order.
		bool isLvlUp		= mb_kingwar_sp.office_map.ContainsKey(cha_LvlOrder);
		M3CC_LABEL.SetButtonIcon( postBoxCol, isLvlUp );
	}
	public void ToBuild()
	{
		ToBuild_energy();
		ToBuild_photo();
	}
	
	#endregion
	
	#region Status

	//------------------------------
	private void M3UI_onRefreshIconGUI( GameObject go )
	{
		//$Sound$// 跳出視窗、按鈕
		M3CC_LABEL.PlayButtonSound();

		//Create or Get
		M3XChgIcon frame		= M3UI2DParent.GetOrCreateFrame<M3XChgIcon>();
		if (frame == null) return;

		//Make sure ToTouch is on
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateFader, true );

		//Build and Show
		frame.Build( ChaID.sData.byIcon80 );
		float depth				= M3UI2DParent.GetNearDEPTH<M3UIPlayer>( M3UI2DParent.DEPTH_TOP3 );
		frame.Popup( depth );
	}
	
	private void M3UI_onPostIntroHandler( GameObject go )
	{
		//$Sound$// 跳出視窗、按鈕
		M3CC_LABEL.PlayButtonSound();

		//Create or Get
		M3OfficerIntro frame		= M3UI2DParent.GetOrCreateFrame<M3OfficerIntro>();
		if (frame == null) return;

		//Make sure ToTouch is on
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateFader, true );
		frame.AddOnFinished( frame.M3UI_DOUpdateScaler, true );

		//Build and Show
		frame.SetOfficer( ChaID.sData.byOffice113 );
		frame.Build( ChaID.szCharName );
		float depth				= M3UI2DParent.GetNearDEPTH<M3UIPlayer>( M3UI2DParent.DEPTH_TOP3 );
		frame.Popup( depth );
	}

	/// <summary>
	/// Reached from the add-energy button. The shop frame slides in instead of popping up, so touch
	/// protection is released by its slide callbacks.
	/// </summary>
	private static void M3UI_onGotoShopHandler( GameObject go )
	{
		M3UIProps frame		= M3UI2DParent.GetOrCreateFrame<M3UIProps>();
		if (frame == null) return;

		//Make sure ToTouch is on
		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo( M3GameTe.TouchProtect_dis, true );
		frame.AddOnSlideTo( frame.M3UI_FadeTabCheckOther, true );

		//Build and Show
		frame.ToBuild_shop();
		frame.ToSlide( M3UI2DParent.DEPTH_TOP3 );
	}

	/// <summary>
	/// Refuses once the purchase count reaches the VIP limit. Otherwise the price of the next
	/// purchase is read from row pay_times + 1: after 2 purchases, row 3 is used.
	/// </summary>
	private static void M3UI_onEnergyBuyTimesPrev()
	{
		int pay_times		= (int)ChaID.sData.byEnergyBuyTimes76;
		
		if ( pay_times >= M3CC_vip.vip_PayEnergyTimes )
		{
			string Tstr		= mb.GetLangByTag("maxEnergyCount");
			M3UIAck.GO_ack(Tstr, null);
		}
		else
		{
			mb_energy t		= mb.energy_map[(pay_times+1)];
			int haveGem		= (int)ChaID.sData.nGem13;
			// With too few gems, a prompt to buy gems is shown and no confirm dialog opens.
			if ( haveGem < t.priceGem ) {
				
				string Tstr	= mb.GetLangByTag("pleaseBuyGem");
				M3UIAck.GO_ack(Tstr, null);
				
				return;
			}
			
			//Create or Get
			M3UIConfirm frame	= M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
			if (frame == null) return;
			
			//Make sure ToTouch is on
			M3GameTe.TouchProtect(true);
			frame.Set1stOnFinished( M3GameTe.TouchProtect_dis, true );
			frame.AddOnFinished( frame.M3UI_DOUpdateFader, true );
			frame.AddOnFinished( frame.M3UI_DOUpdateScaler, true );

			string buyFmt	= mb.GetLangByTag("buyEnergy");
			mb_energy energyRow	= mb.energy_map[(pay_times+1)];
			string szMsg= string.Format(buyFmt, energyRow.priceGem, 5 );
			frame.M3UC_SetChoice(1);
			// The confirm dialog gets M3UI_BuyEngeryCallback, which sends the shop purchase
			// request.
			frame.Build( szMsg, M3UI_BuyEngeryCallback );

			//Build and Show
			float depth	= M3UI2DParent.GetNearDEPTH<M3UIPlayer>( M3UI2DParent.DEPTH_TOP3 );
			frame.Popup( depth );
		}
	}
	
	private void M3UI_onEnergyHandler( GameObject go )
	{
		M3CC_LABEL.PlayButtonSound();
		M3UI_onGotoShopHandler( go );
	}
	private static void M3UI_BuyEngeryCallback()
	{
		int propUID			= 2;
		ShopData.ReqBuyxx( propUID );
	}

	public void SetOnSticker( float s1 )
	{
		//-1-X.SCALE-CONTROL
		Transform inst	= rowBorder.transform;
		var scale		= inst.localScale;
		int wVal		= Mathf.FloorToInt(162 * s1);
		scale.x			= wVal & 0xFFFFFFFE;
		inst.localScale	= scale;
		
		//-2-SPRITE-WIDTH
		TabSticker[] childs	= base.GetComponentsInChildren<TabSticker>();
		int childLen		= childs.Length;
		for ( int QQ=0; QQ<childLen; QQ++ )
		{
			TabSticker cur	= childs[QQ];
			cur.DoSticker();
		}
	}
	
	#endregion
}
