/*
 * Drives the ship build, refit and boost panel together with the ship detail popup it opens. Init
 * wires the buttons, the slider and the trait rows. SetBuiltArgs then loads a ship's per-unit
 * costs and maximum count for one of the modes in ShipRefitType. ToBuild re-checks unlock limits
 * and resets the slider. Each slider move recomputes the count, the build time and the scaled cost
 * rows. Pressing the make button sends a request for the current mode and handles the reply with
 * the count captured at press time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Mode codes compared against checkIsRefit throughout the panel; SLT_0 has no initializer, so it
/// is 0.
/// </summary>
public static class ShipRefitType{
	public static int SLT_0;
	public static int SLT_made=1;
	public static int SLT_refit=2;
	public static int SLT_boost=3;

}

public class M3ShipBuiltin : MonoBehaviour
{
	/// <summary>
	/// Per-unit time passed to the M3CC_SHIP_ACCEL time functions, together with the chosen count,
	/// when the label is refreshed.
	/// </summary>
	[SerializeField]	private int BuildTimePer=1;
	[SerializeField]	private int ShipID;

	public DemandList TeList;

	public GameObject backButton;
	public GameObject madeButton;
	public UILabel madeCountLabel;
	public UILabel shipNameLabel;
	public UISlider slider;
	public UILabel TimeCountLabel;
	public GameObject Intro;
	
	/// <summary>
	/// Upper count from M3CC_SHIP_ACCEL for the current mode; zero or less disables the make button
	/// and dims the slider thumb.
	/// </summary>
	private int madeMaxCount;
	private int madeCount	= 1;
	/// <summary>
	/// Count captured when the make button is pressed, so server replies use that value even if
	/// madeCount changes before they arrive.
	/// </summary>
	private int reqMadeCount	= 1;
	private int checkIsRefit=ShipRefitType.SLT_made;

	public UISprite IconSprite;
	private UILabel MadeLabel;

	/// <summary>
	/// Index 0 is never filled or read; slots 1 to 5 hold per-unit resource prices, and the slot
	/// number is passed as the resource id to the cost rows.
	/// </summary>
	private int[] IDs_mine	= new int[6];
	/// <summary>
	/// Flat list read in pairs (id, per-unit amount) for refit and boost item costs.
	/// </summary>
	private int[] IDs_ship	= new int[2];

	public M3TraitAni teProAP;
	public M3TraitAni teProHP;
	public M3TraitAni teProDesc;

	private IconAtlasList STabAtlas;
	
	public void Init ()
	{
		// Five demand rows; UpdateTE_sets fills rows from index 0 and hides the rest up to index
		// 5.
		TeList.Init(5);
		SSlider.Init(gameObject);
		
		// Runs before SetBuiltArgs, so the button caption comes from the default mode unless
		// checkIsRefit was set before Init.
		InitTabBiaoTi();
		InitTabAtlas();
		
		InitGUIButton();
		
		// From here every slider move goes through MSBF_onSliderChange, which recomputes count,
		// time and costs.
		EventDelegate.Add(slider.onChange,MSBF_onSliderChange);

	}
	private void InitGUIButton ()
	{
		UIEventListener.Get(madeButton).onClick	= MSBF_onMadeButtonHandler;
		UIEventListener.Get(infoButton).onClick	= MSBF_onInfoButtonHandler;
		UIEventListener.Get(backButton).onClick	= MSBF_onBackButtonHandler;
	}

	public GameObject infoButton;

	private void InitTabAtlas ()
	{
		// If the atlas prefab cannot be loaded, the trait widgets are never bound to an atlas.
		GameObject origAtlas= M3CC_LABEL.LoadUI("Icon/TraitIconAtlas");
		if(origAtlas==null)
		{
			return;
		}
		GameObject tabObj = NGUITools.AddChild(gameObject,origAtlas);
		
		STabAtlas = tabObj.GetComponent <IconAtlasList>();
		teProAP.BindAtlas(STabAtlas);
		teProHP.BindAtlas(STabAtlas);
		teProDesc.BindAtlas(STabAtlas);
	}

	private void InitTabBiaoTi ()
	{
		// Caption key for make mode; refit and boost each swap in their own key.
		string mCapMode="startBuild";
		if(checkIsRefit==ShipRefitType.SLT_refit)mCapMode="upgradeShip";
		else if(checkIsRefit==ShipRefitType.SLT_boost)mCapMode="advancedShip";
		MadeLabel=M3CC_LABEL.FindCall_labelX(madeButton,"Label");
		MadeLabel.text=mb.GetLangByTag(mCapMode);
		
		M3CC_LABEL.SetTeLabelScale(MadeLabel
		                           ,M3CC_LABEL.FONT_BUTTON);
		
		M3CC_LABEL.SetTeLabelScale(madeCountLabel
		                           ,M3CC_LABEL.FONT_COUNT_001);
		
		
		M3CC_LABEL.SetTeLabelScale(TimeCountLabel
		                           ,M3CC_LABEL.FONT_STATUS);
		
		M3CC_LABEL.SetTeLabelScale(madeCountLabel
		                           ,M3CC_LABEL.FONT_COUNT_001);
		M3CC_LABEL.SetTeLabelScale(shipNameLabel
		                           ,M3CC_LABEL.FONT_HEAD_003);
		

		teProDesc.Init();
		teProAP.Init();
		teProHP.Init();
	}
	
	/// <summary>
	/// gID is the ship id, ms the per-unit time, and byMade one of the ShipRefitType codes. Call it
	/// before ToBuild so madeMaxCount and the costs match the ship.
	/// </summary>
	public void SetBuiltArgs(int gID,int ms,int byMade)
	{
		BuildTimePer=ms;
		ShipID=gID;
		checkIsRefit=byMade;
		
		// Clear the previous ship's costs first, so a ship missing from the cost maps shows no
		// cost rows instead of stale ones.
		Array.Clear(IDs_mine,0,6);
		IDs_ship	= new int[0];
		if(checkIsRefit==ShipRefitType.SLT_made)
		{
			
			madeMaxCount= M3CC_SHIP_ACCEL.MADECOUNT_ship(gID);
			if(mb.ship_made_map.ContainsKey(ShipID))
			{
				mb_ship_made TEstar = mb.ship_made_map[ShipID];
				
				IDs_mine[1]	= TEstar.priceMetal;
				IDs_mine[2]	= TEstar.priceOil;
				IDs_mine[3]	= TEstar.priceSilicon;
				IDs_mine[4]	= TEstar.priceUnrauim;
				IDs_mine[5]	= TEstar.priceGold;
			}
			
		}
		else if(checkIsRefit==ShipRefitType.SLT_refit
		        ||checkIsRefit==ShipRefitType.SLT_boost)
		{
			
			// Refit and boost both take their count from REFITCOUNT_ship and their prices from
			// ship_lvlup_map.
			madeMaxCount= M3CC_SHIP_ACCEL.REFITCOUNT_ship(gID);
			if(mb.ship_lvlup_map.ContainsKey(ShipID))
			{
				mb_ship_lvlup TEstar = mb.ship_lvlup_map[ShipID];
				
				IDs_mine[1]	= TEstar.priceMetal;
				IDs_mine[2]	= TEstar.priceOil;
				IDs_mine[3]	= TEstar.priceSilicon;
				IDs_mine[4]	= TEstar.priceUranium;
				IDs_mine[5]	= TEstar.priceGold;
				
				// priceItem is copied as-is; UpdateTE_sets reads it as (id, amount) pairs and
				// ignores an odd trailing entry.
				int len	= TEstar.priceItem.Length;
				IDs_ship	= new int[len];
				Array.Copy(	TEstar.priceItem
				           ,	IDs_ship
				           ,	len);
			}
		}
		
		if (mb.ship_app_map.ContainsKey (ShipID)) {
			mb_ship_app TEstar = mb.ship_app_map [ShipID];
			string szName = mb.GetLangByTag(TEstar.szName);
			shipNameLabel.text = string.Format ("[77D966]{0}[-]", szName);
			IconSprite.spriteName = TEstar.szIconAddr;
		
		}
		if (mb.ship_map.ContainsKey (ShipID)) {

			mb_ship TEstar = mb.ship_map [ShipID];
			// The subtype is reduced to one trait key that drives the description row.
			int key = M3TraitAni.BeProType (TEstar.nSubtype);
			
			teProAP.ToBuild_AP_proto (TEstar.nAP);
			teProHP.ToBuild_HP_proto (TEstar.nHP);
			teProDesc.ToBuild_pro (key);
		}
		

		GameObject slider_thumb = slider.thumb.gameObject;
		
		// Thumb and button stay usable only while at least one unit can be made.
		M3CC_LABEL.SetTeColInst(	slider_thumb
		                       	,	(madeMaxCount>0)
		                       	);
		
		M3CC_LABEL.SetImageButtonInst(	madeButton
		                              ,	(madeMaxCount>0)
		                              );
	}
	/// <summary>
	/// Maps the slider from 0 to 1 onto 1 to min(madeMaxCount, 100). For example, value 0.5 with
	/// madeMaxCount 30 gives floor(15) = 15, while value 0.5 with madeMaxCount 250 is capped at 100
	/// and gives 50.
	/// </summary>
	private void MSBF_onSliderChange()
	{
		float len	= UISlider.current.value*Mathf.Min(madeMaxCount,100);
		madeCount	= Mathf.Max(1,Mathf.FloorToInt(len));
		
		// With nothing available the label reads 0, but madeCount is held at 1, so the times and
		// costs below are still for one unit.
		if(madeMaxCount<1)
		{
			madeCountLabel.text = "0";
			madeCount = 1;
		}
		else
		{
			madeCountLabel.text = madeCount.ToString();
		}
		if(checkIsRefit==ShipRefitType.SLT_made)
		{
			// Only make mode takes the shipyard site into account when computing time.
			int shID=M3UIShipFactory.SiteID;
			int me	= M3CC_SHIP_ACCEL.ACCEL_ShipMadeTime(shID,madeCount,BuildTimePer);
			TimeCountLabel.text = StringTime.getStringFromSecs (me);

		}else if(checkIsRefit==ShipRefitType.SLT_refit)
		{
			int me	= M3CC_SHIP_ACCEL.ACCEL_ShipRefitTime(madeCount,BuildTimePer);
			TimeCountLabel.text = StringTime.getStringFromSecs (me);
		}else if(checkIsRefit==ShipRefitType.SLT_boost)
		{
			int me	= M3CC_SHIP_ACCEL.ACCEL_ShipBoostTime(madeCount,BuildTimePer);
			TimeCountLabel.text = StringTime.getStringFromSecs (me);
		}
		
		UpdateTE_sets();
	}
	
	/// <summary>
	/// Re-evaluates whether the ship is unlocked and how many can be made, then resets the slider
	/// to one unit; call after SetBuiltArgs.
	/// </summary>
	public void ToBuild()
	{
		
		if(checkIsRefit==ShipRefitType.SLT_made)
		{
			bool isLimited=false;
			if(mb.ship_limit_map.ContainsKey(ShipID))
			{
				int shID	= M3UIShipFactory.SiteID;
				int lv	= M3CC_SHIP_ACCEL.shipyardLevel[shID];
				mb_ship_limit ltmit = mb.ship_limit_map[ShipID];
				// Locked when the unlock grade needed is above the current site's shipyard level.
				isLimited	= (ltmit.nUnlockGrade > lv);
			}
			
			// A locked ship gets its button and icon disabled and its thumb dimmed, and
			// madeMaxCount keeps whatever value it had before.
			if(isLimited)
			{
				M3CC_LABEL.SetImageButtonInst(madeButton,false);
				M3CC_LABEL.SetButtonIcon(madeButton,false);
				GameObject slider_thumb = slider.thumb.gameObject;
				M3CC_LABEL.SetTeColInst(	slider_thumb
				                       	,	false);
				
			}
			else
			{
				madeMaxCount= M3CC_SHIP_ACCEL.MADECOUNT_ship(ShipID);
				GameObject slider_thumb = slider.thumb.gameObject;
				M3CC_LABEL.SetTeColInst(	slider_thumb
				                       	,	(madeMaxCount>0)
				                       	);
				
				M3CC_LABEL.SetButtonIcon(madeButton,true);
				M3CC_LABEL.SetImageButtonInst(	madeButton
				                              ,	(madeMaxCount>0)
				                              );
			}
			
		}else if(checkIsRefit==ShipRefitType.SLT_refit)
		{
			
			bool isLimited=false;
			if(mb.ship_limit_map.ContainsKey(ShipID))
			{
				// Refit compares the unlock grade with getMaxLevel instead of a site level.
				int maxLv	= M3CC_SHIP_ACCEL.getMaxLevel();
				mb_ship_limit ltmit = mb.ship_limit_map[ShipID];
				isLimited	= (ltmit.nUnlockGrade > maxLv);
			}
			
			if(isLimited)
			{
				M3CC_LABEL.SetImageButtonInst(madeButton,false);
				M3CC_LABEL.SetButtonIcon(madeButton,false);
				GameObject slider_thumb = slider.thumb.gameObject;
				M3CC_LABEL.SetTeColInst(	slider_thumb
				                       	,	false);
				
			}
			else
			{
				madeMaxCount= M3CC_SHIP_ACCEL.REFITCOUNT_ship(ShipID);
				GameObject slider_thumb = slider.thumb.gameObject;
				M3CC_LABEL.SetTeColInst(	slider_thumb
				                       	,	(madeMaxCount>0)
				                       	);
				
				M3CC_LABEL.SetButtonIcon(madeButton,true);
				M3CC_LABEL.SetImageButtonInst(	madeButton
				                              ,	(madeMaxCount>0)
				                              );
			}
			
		}else if(checkIsRefit==ShipRefitType.SLT_boost)
		{
			
			bool isLimited=false;
			// Boost reads its unlock grade from ship_boost_map and compares it with getBoostLevel.
			if(mb.ship_boost_map.ContainsKey(ShipID))
			{
				int lv	= M3CC_SHIP_ACCEL.getBoostLevel();
				mb_ship_boost ltmit = mb.ship_boost_map[ShipID];
				isLimited	= (ltmit.nUnlockGrade > lv);
			}
			
			if(isLimited)
			{
				M3CC_LABEL.SetImageButtonInst(madeButton,false);
				M3CC_LABEL.SetButtonIcon(madeButton,false);
				GameObject slider_thumb = slider.thumb.gameObject;
				M3CC_LABEL.SetTeColInst(	slider_thumb
				                       	,	false);
				
			}
			else
			{
				madeMaxCount= M3CC_SHIP_ACCEL.REFITCOUNT_ship(ShipID);
				GameObject slider_thumb = slider.thumb.gameObject;
				M3CC_LABEL.SetTeColInst(	slider_thumb
				                       	,	(madeMaxCount>0)
				                       	);
				
				M3CC_LABEL.SetButtonIcon(madeButton,true);
				M3CC_LABEL.SetImageButtonInst(	madeButton
				                              ,	(madeMaxCount>0)
				                              );
			}
			
		}
		// Aims the slider at one unit. For madeMaxCount 20 the value is 1/20 = 0.05, and 0.05 × 20
		// floors to 1. For 250 the value is 0.004, and 0.004 × 100 = 0.4 floors to 0, which the
		// Max(1, …) in the change handler lifts to 1.
		const float base_count=1f;
		float len	= base_count/Mathf.Max(1,madeMaxCount);
		slider.sliderValue	= len;
		slider.ForceUpdate();
	
	}

	/// <summary>
	/// Multiplies each per-unit price by madeCount and fills the demand rows in order. For example,
	/// prices {_,100,0,50,0,0} with madeCount 3 show resource 1 × 300 in row 0 and resource 3 × 150
	/// in row 1, and rows 2 to 4 are hidden.
	/// </summary>
	private void UpdateTE_sets()
	{
		
		int[] m_IDs_mine=new int[6];
		for(int i=1;i<6;++i)
		{
			m_IDs_mine[i]=IDs_mine[i]*madeCount;
		}
		M3DemandAni[] setTab	= TeList.GetTab();
		
		
		// Rows are packed from index 0, so zero-cost resources leave no gaps.
		int index=0;
		for(int i=1;i<6;++i)
		{
			if(m_IDs_mine[i]>0)
			{
				DemandList.SetDemandCtrl(setTab[index],true);
				setTab[index].ToBuild_gold(i,m_IDs_mine[i],true);
				index++;
			}
		}
		
		// Item costs only apply in refit or boost mode. Each pair with a positive amount takes the
		// next row, so pair (12, 2) at madeCount 4 shows id 12 × 8.
		if(checkIsRefit==ShipRefitType.SLT_refit)
		{
			int len	= IDs_ship.Length/2;
			for(int i=0;i<len;++i)
			{
				int g= IDs_ship[i*2+0];
				int p= IDs_ship[i*2+1];
				if(p>0)
				{
					DemandList.SetDemandCtrl(setTab[index],true);
					
					int num=p*madeCount;
					setTab[index].ToBuild_ship(g,num);
					index++;
				}
			}	
		}else if(checkIsRefit==ShipRefitType.SLT_boost)
		{
			int len	= IDs_ship.Length/2;
			for(int i=0;i<len;++i)
			{
				int g= IDs_ship[i*2+0];
				int p= IDs_ship[i*2+1];
				if(p>0)
				{
					DemandList.SetDemandCtrl(setTab[index],true);
					
					int num=p*madeCount;
					setTab[index].ToBuild_boost(g,num,true);
					index++;
				}
			}	
		}
		// Hide every row left over after the costs so earlier selections don't linger.
		for(;index<5;index++)
		{
			DemandList.SetDemandCtrl(setTab[index],false);
		}
		
	}
	
	/// <summary>
	/// Guide hook that presses the make button in code, using the current madeCount.
	/// </summary>
	public void GUIDE_DOMake_1stShip()
	{
		MSBF_onMadeButtonHandler (madeButton);
	}
	/// <summary>
	/// Reports whether the make button's UIImageButton is enabled; a button without that component
	/// counts as disabled.
	/// </summary>
	public bool GUIDE_DOMake_1stShip_check()
	{
		UIImageButton imgW = madeButton.GetComponent<UIImageButton>();
		if(imgW!=null)
		{
			return imgW.isEnabled;
		}
		
		return false;
	}
	public void GUIDE_DOMakeship_x100()
	{
		// Aims the slider at 50 units. For madeMaxCount 100 the value 0.5 gives 50; for 200 the
		// value 0.25 times the cap of 100 gives 25.
		const float base_count=50f;
		float len	= base_count/Mathf.Max(1,madeMaxCount);
		slider.sliderValue	= len;
		slider.ForceUpdate();
	}
	
	/// <summary>
	/// The ack callback is set before the request so the reply goes to this panel; each callback
	/// uses the count stored at request, so a slider moved meanwhile changes nothing.
	/// </summary>
	private void MSBF_onMadeButtonHandler(GameObject go)
	{
		// Snapshot taken before the request so the reply handlers use this count.
		M3CC_LABEL.PlayButtonSound ();
		reqMadeCount = madeCount;
		if(checkIsRefit==ShipRefitType.SLT_made)
		{
			int shID=M3UIShipFactory.SiteID;
			ShipData.onAckMadeShipRst = MSBF_onAckMadeShipRst;
			ShipData.ReqMadeShip(ShipID,shID,madeCount);
		}
		else if(checkIsRefit==ShipRefitType.SLT_refit)
		{
			RefitData.onAckRefitShipRst = MSBF_onAckRefitShipRst;
			RefitData.ReqRefitShip(ShipID,madeCount);
		}else if(checkIsRefit==ShipRefitType.SLT_boost)
		{
			BoostData.onAckBoostShipRst = MSBF_onAckBoostShipRst;
			BoostData.ReqBoostShip(ShipID,madeCount);
		}

	}
	/// <summary>
	/// Opens the ship detail popup over this panel; touch input is blocked until the popup's finish
	/// callbacks run.
	/// </summary>
	private void MSBF_onInfoButtonHandler(GameObject go)
	{
		M3ShipIntro panel=M3UI2DParent.GetOrCreateFrame <M3ShipIntro>();
		if (panel == null) {
			return;
		}
		
		M3GameTe.TouchProtect(true);
		// Finish callbacks lift touch protection and then run the popup's scale and fade steps.
		panel.AddOnFinished (M3GameTe.TouchProtect_dis,	true);
		panel.AddOnFinished(panel.M3UI_DOUpdateScaler,	true);
		panel.AddOnFinished(panel.M3UI_DOUpdateFader,	true);
		
		panel.Build(ShipID);
		panel.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	
	/// <summary>
	/// Records the started job from the returned id, type and time for this ship and site,
	/// refreshes the factory lists and icons, and deducts the requested count through M3GameTe.
	/// </summary>
	private void MSBF_onAckMadeShipRst(
		UInt64 qwTEID,int byTEType,int ms)//M3.. from the server
	{
		int shID=M3UIShipFactory.SiteID;
		ShipData	.SetTEMadeShip(
			ShipID,shID,reqMadeCount
			,qwTEID,byTEType,ms
			);
		
		M3UIShipFactory.ShipTeList_Activate();
		M3UIShipFactory.UpdateWorkingIcon();
		
		M3GameTe.Deduct_ship(ShipID,reqMadeCount);
		
		
		M3UIMicro.StatsUpdateMicro_now(5);
		M3UIGuide.AckOnGuideWaitingRstEvent();
	}
	/// <summary>
	/// Same as the make reply, but for refit jobs, with no site id.
	/// </summary>
	private void MSBF_onAckRefitShipRst(
		UInt64 qwTEID,int byTEType,int ms)//M3.. from the server
	{
		RefitData	.SetTERefitShip(
			ShipID,reqMadeCount
			,qwTEID,byTEType,ms
			);
		
		M3UIRefitFactory.RefitTeList_Activate();
		M3UIRefitFactory.UpdateWorkingIcon();
		
		M3GameTe.Deduct_Refit(ShipID,reqMadeCount);
		
	}

	/// <summary>
	/// Boost reply; it records the job in BoostData, but the deduction goes through Deduct_Refit,
	/// the same as refit.
	/// </summary>
	private void MSBF_onAckBoostShipRst(UInt64 qwTEID,int byTEType,int ms)
	{
		BoostData	.SetTEBoostShip(
			ShipID,reqMadeCount
			,qwTEID,byTEType,ms
			);
		
		M3UIBoostFactory.BoostTeList_Activate();
		M3UIBoostFactory.UpdateWorkingIcon();
		
		M3GameTe.Deduct_Refit(ShipID,reqMadeCount);
		
	}
		
	/// <summary>
	/// Asks the factory panel for the current mode to slide this panel out, unless that panel is
	/// not open or is in the background.
	/// </summary>
	private void MSBF_onBackButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound ();
		if(checkIsRefit==ShipRefitType.SLT_boost)
		{//M3..boost^
			M3UIBoostFactory panel	= M3UI2DParent.Find<M3UIBoostFactory>();
			if(panel==null||panel.DepthInBackground)return;
			panel.UpdateInfeedOut();
			
		}else if(checkIsRefit==ShipRefitType.SLT_refit)
		{//M3..refit^
			M3UIRefitFactory panel	= M3UI2DParent.Find<M3UIRefitFactory>();
			if(panel==null||panel.DepthInBackground)return;
			panel.UpdateInfeedOut();
			
		}else if(checkIsRefit==ShipRefitType.SLT_made)
		{//M3..factory^
			M3UIShipFactory panel	= M3UI2DParent.Find<M3UIShipFactory>();
			if(panel==null||panel.DepthInBackground)return;
			panel.UpdateInfeedOut();
		}
		
	}

	[SerializeField]	private TabSlider SSlider=new TabSlider {};
	
	public void M3UI_DOInfeedTo()
	{
		M3CC_LABEL.SetButtonIcon		(gameObject,true);
		// Slide distance is one manual screen width.
		float xto=M3UI2DParent.MANUAL_WIDTH_n*1f;
		
		M3CC_LABEL.SlideInfeedTo(
			SSlider
			,xto);
	}
	
	public void M3UI_DOInfeedOut()
	{
		float xto=M3UI2DParent.MANUAL_WIDTH_n*1f;
		
		// The panel is hidden only after the slide-out finishes, through InfeedOut_callback.
		SSlider.SetOnFinished( InfeedOut_callback,true);
		
		M3CC_LABEL.SlideInfeedOut(
			SSlider
			,xto);
	}
	private void InfeedOut_callback()
	{
		M3CC_LABEL.SetButtonIcon		(gameObject,false);
	}
	
	/// <summary>
	/// Moves the panel off screen at once with no tween and hides it.
	/// </summary>
	public void M3UI_DOInfeedOut_now()
	{
		float xto=M3UI2DParent.MANUAL_WIDTH_n*1f;
		
		SSlider.slide2=Vector3.zero;
		SSlider.slide2=new Vector3(xto,0,0);
		
		M3CC_LABEL.SetButtonIcon		(gameObject,false);
	}
}

/// <summary>
/// Builds and holds the seven trait rows shown by the ship detail popup.
/// </summary>
[Serializable]
public class TraitTeList
{

	private const int k_pro_maxnum	= 7;
	
	public GameObject proRoot;
	public GameObject	prefab;

	/// <summary>
	/// Per-row numbers used only in the child object names; row 1, for example, is named "pro-03".
	/// </summary>
	private static int[] IDs = new int[]{
		1,
		3,
		4,
		6,
		2,
		5,
		7,
	};

	private IconAtlasList STabAtlas;

	private M3TraitAni[] proTab	= new M3TraitAni[0];
	
	/// <summary>
	/// The atlas must load before the rows are created, because each row is bound to it as it is
	/// built.
	/// </summary>
	public void Init ()
	{

		InitTabAtlas();

		InitTabTraitAni();
	}

	/// <summary>
	/// Stacks rows 30 units apart downward under proRoot and sets proItemID to index + 1, so row 0
	/// has id 1 and row 6 has id 7.
	/// </summary>
	private void InitTabTraitAni ()
	{

		float vY=-30;
		proTab = new M3TraitAni[k_pro_maxnum];
		int index;
		for(index=0
		;	index<k_pro_maxnum
		;	++index
		)
		{
			GameObject uio= NGUITools.AddChild(	proRoot
			                                  ,	prefab);
			uio.name="pro-"+(IDs[index]).ToString("D2");
			Transform U	=uio.transform;				
			U.localPosition=new Vector3(0,index*vY,0);

			M3TraitAni co=GCBetter.X_GetComponent <M3TraitAni>(uio);
			co.proItemID=index+1;

			co.BindAtlas(STabAtlas);
			
			co.Init();
			
			proTab[index]=co;
		}
		// Orders rows by ascending proItemID; M3ShipIntro.Build relies on fixed positions 0 to 6
		// in this array.
		Array.Sort(proTab,new UnlockLowToHighComparer());
	}
			
	public M3TraitAni[] GetTab()
	{
		return proTab;
	}
	
	private void InitTabAtlas ()
	{
		GameObject origAtlas= M3CC_LABEL.LoadUI("Icon/TraitIconAtlas");
		if(origAtlas==null)
		{
			return;
		}
		GameObject tabObj = NGUITools.AddChild(	proRoot.gameObject
		                                      ,	origAtlas);
		
		// If the atlas fails to load, STabAtlas stays null and the rows are bound to null.
		STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(	tabObj);
		

			
	}

	//COCO.. comparer helper..
	private class UnlockLowToHighComparer: IComparer<M3TraitAni>
	{

		/// <summary>
		/// Subtraction order: a negative result means x1's proItemID is smaller. Ids here are 1 to
		/// 7, so the difference cannot overflow.
		/// </summary>
		public int Compare(M3TraitAni x1, M3TraitAni y1)
		{
			return (x1.proItemID)-(y1.proItemID);
		}
	}

}

/// <summary>
/// Popup showing a ship's name, description, current count, trait rows, strengths and weaknesses,
/// cargo limit and formation diagram.
/// </summary>
public class M3ShipIntro : M3UI2DFrame
{

	public GameObject GE;

	public GameObject atkForm;

	public GameObject TeBoxCol;

	public UILabel descLabel;

	public UILabel shipCountLabel;
	public UILabel shipNamedLabel;
	
	public GameObject shipDesc;
	public GameObject shipTruck;

	public UISprite teShipIcon;

	private UILabel truckLabel;

	private UILabel strongLabel;
	private UILabel weakLabel;

	public TraitTeList TeList;

	/// <summary>
	/// Index 0 is the normal formation icon and index 1 the highlighted one.
	/// </summary>
	private static string[] sIconActor = new string[]{
		"defender1","defender2",
	};

	/// <summary>
	/// Indexed by the trait key from BeProType; each text entry is split on '|' into strong and
	/// weak parts.
	/// </summary>
	private static string[] sBalance = new string[]{
		"...",											//none
		"armybalance_1",
		"armybalance_2",
		"armybalance_4",
		"armybalance_8",
		"...",											//none
		"...",											//none
		"...",											//none
		"armybalance_128"
	};

	/// <summary>
	/// Slot 0 is unused; slots 1 to 6 match the six formation positions looked up in
	/// InitTabAtkTeam.
	/// </summary>
	private UISprite[] atkPos	= new UISprite[7];

	private void Awake()
	{
		Init ();
	}

	private void Init ()
	{
		TeList.Init();

		InitTabBiaoTi();
		InitTabAtkTeam();

		UIEventListener.Get(TeBoxCol).onClick	= M3SI_onCloseHandler;

		SScaler.Init(GE);
		SFader_s.Init(MaskGE);

	}

	public GameObject MaskGE;
	
	[SerializeField]	private TabScaler SScaler=new TabScaler {};
	
	private void InitTabBiaoTi ()
	{


		M3CC_LABEL.SetTeLabelScale(shipNamedLabel
		                           ,M3CC_LABEL.FONT_HEAD_003);
		
		M3CC_LABEL.SetTeLabelScale(descLabel
		                           ,M3CC_LABEL.FONT_DESC_001);

		M3CC_LABEL.SetTeLabelScale(shipCountLabel
		                           ,M3CC_LABEL.FONT_COUNT_002);
		
		if(truckLabel==null)
			truckLabel			= M3CC_LABEL.FindCall_labelX(shipTruck,	"Label");
		
		M3CC_LABEL.SetTeLabelScale(truckLabel
		                           ,M3CC_LABEL.FONT_MEMO_004);
		
		
		if(strongLabel==null)
			strongLabel			= M3CC_LABEL.FindCall_labelX(	shipDesc
			                                                	,	"strongLabel");
		M3CC_LABEL.SetTeLabelScale(strongLabel
		                           ,M3CC_LABEL.FONT_MEMO_004);
		
		if(weakLabel==null)
			weakLabel			= M3CC_LABEL.FindCall_labelX(	shipDesc
			                                                	,	"weakLabel");
		M3CC_LABEL.SetTeLabelScale(weakLabel
		                           ,M3CC_LABEL.FONT_MEMO_004);
	}

	private void InitTabAtkTeam ()
	{
		atkPos[1]=M3CC_LABEL.FindCall_imgX(	atkForm
		                                 	,	"defener1/actor");
		atkPos[2]=M3CC_LABEL.FindCall_imgX(	atkForm
		                                 	,	"defener2/actor");
		atkPos[3]=M3CC_LABEL.FindCall_imgX(	atkForm
		                                   	,	"defener3/actor");
		atkPos[4]=M3CC_LABEL.FindCall_imgX(	atkForm
		                                   	,	"defener4/actor");
		atkPos[5]=M3CC_LABEL.FindCall_imgX(	atkForm
		                                   	,	"defener5/actor");
		atkPos[6]=M3CC_LABEL.FindCall_imgX(	atkForm
		                                   	,	"defener6/actor");

		for(int index=1;index<7;++index)
		{
			atkPos[index].spriteName=sIconActor[0];
		}
	}
	
	/// <summary>
	/// Plays the close sound, blocks touches, and scales and fades out. DismissPanel runs first and
	/// then touch protection is lifted.
	/// </summary>
	public void M3SI_onCloseHandler (GameObject go)
	{
		M3CC_LABEL.PlayCloseSound ();
		M3GameTe.TouchProtect(true);
		
		SScaler.SetOnFinished(DismissPanel,	true);
		SScaler.AddOnFinished( M3GameTe.TouchProtect_dis,	true);
		
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	
	/// <summary>
	/// The popup can be reused, so every call resets the formation icons and the strong/weak text
	/// before filling them in again.
	/// </summary>
	public void Build (int nShipID)
	{
		// Copies skill, tech and level buffs into their shared stores before the trait rows are
		// built.
		M3CC_SKILL.CopyToShipPro();
		M3CC_TECH.CopyToShipPro();
		M3CC_BUFF_gamelvl.CopyToBUFF();
		if (mb.ship_app_map.ContainsKey (nShipID)) {
			mb_ship_app TEstar = mb.ship_app_map [nShipID];
			string szName = mb.GetLangByTag(TEstar.szName);
			shipNamedLabel.supportEncoding = true;
			shipNamedLabel.text = string.Format ("[77D966]{0}[-]", szName);
			descLabel.text = mb.GetLangByTag (TEstar.szDesc);
			teShipIcon.spriteName = TEstar.szIconAddr;
		
		}

		//in curr ship
		int curShip	= 0;
		// Ships the player doesn't own show a count of 0.
		if (ShipData.s_ShipMap.ContainsKey (nShipID)) {
			Ship fm = ShipData.s_ShipMap [nShipID];
			curShip	= fm.wNum2;
		}

		string szVal = mb.GetLangByTag ("currentNum");
		shipCountLabel.text = string.Format (szVal + "[00FF00]{0}[-]", curShip);
		
		
		float UpAP	= 0,UpHP	= 0;
		// Stone bonuses are found by combining the stone id and level into one key; without a
		// stone or a matching record, both bonuses stay 0.
		if(StarlabData.s_StoneMap.ContainsKey(nShipID))
		{
			Stone mStone = StarlabData.s_StoneMap [nShipID];
			int DB_ID	= mb.PosAndIDToU16(mStone.nStoneID1,mStone.byStoneLvl2);
			if (mb.stone_map.ContainsKey (DB_ID)) {
				mb_stone dbStone = mb.stone_map [DB_ID];
				UpAP = dbStone.UpAP;
				UpHP = dbStone.UpHP;
			}
		}

		for(int index=1;index<7;++index)
		{
			atkPos[index].spriteName=sIconActor[0];
		}
		strongLabel.text=string.Empty;
		weakLabel.text=string.Empty;
		
		if (mb.ship_map.ContainsKey (nShipID)) {

			mb_ship TEstar = mb.ship_map [nShipID];
			
			int key = M3TraitAni.BeProType (TEstar.nSubtype);
			
			
			
			M3TraitAni[] setTab	= TeList.GetTab();
			
			// Slot order follows the sorted TraitTeList array: trait key, attack, health, hit,
			// dodge, crit, then resistance taken from nStamina.
			setTab[0].ToBuild_pro(key);
			setTab[1].ToBuild_AP(TEstar.nAP,UpAP,key);
			setTab[2].ToBuild_HP(TEstar.nHP,UpHP,key);
			setTab[3].ToBuild_hit(TEstar.nHit);
			setTab[4].ToBuild_dodge(TEstar.nDodge);
			setTab[5].ToBuild_crit(TEstar.nCrit);
			setTab[6].ToBuild_resist(TEstar.nStamina);
			
			string st = mb.GetLangByTag(sBalance[key]);
			// "A|B" puts A in the strong label and B in the weak label; text with no '|' fills
			// only the strong label.
			string[] arr = st.Split(new char[]{'|'});
			int len=arr.Length;
			if(len>1)
			{
				weakLabel.text=arr[1];
			}
			if(len>0)
			{
				strongLabel.text=arr[0];
			}

			M3CC_LABEL.SetButtonIcon(shipTruck,true);
			szVal = mb.GetLangByTag ("limitLoad");
			string str_loaCount	= Currency.get_dot_2(TEstar.nCapacity);
			truckLabel.text=string.Format(szVal,str_loaCount);
			
			// Highlights formation positions by the single-bit subtype. Subtype 1 marks positions
			// 1 to 3, and 8 marks all six. Values not listed leave every position normal.
			switch(TEstar.nSubtype)
			{
			case (1<<0):// defenders as 123
				atkPos[1].spriteName=sIconActor[1];
				atkPos[2].spriteName=sIconActor[1];
				atkPos[3].spriteName=sIconActor[1];
				break;
			case (1<<1):
				atkPos[2].spriteName=sIconActor[1];
				break;
			case (1<<2):
				atkPos[2].spriteName=sIconActor[1];
				atkPos[5].spriteName=sIconActor[1];
				break;
			case (1<<3):// defenders all
				for(int index=1;index<7;++index)
				{
					atkPos[index].spriteName=sIconActor[1];
				}
				break;
			case (1<<7):
				atkPos[4].spriteName=sIconActor[1];
				atkPos[5].spriteName=sIconActor[1];
				atkPos[6].spriteName=sIconActor[1];
				break;

			}
			
		}else{
			// Unknown ships hide the cargo box, and their trait rows keep whatever they showed
			// before.
			M3CC_LABEL.SetButtonIcon(shipTruck,false);
		}
		
	}
	
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	/// <summary>
	/// Static entry point that opens the popup at a chosen depth, with touch protection lifted
	/// through the first finish callback.
	/// </summary>
	public static void M3UI_D3X_Intro(int shipID,float DEPTH)
	{
		M3ShipIntro panel=M3UI2DParent.GetOrCreateFrame <M3ShipIntro>();
		if (panel == null) {
			return;
		}
		
		M3GameTe.TouchProtect(true);
		panel.Set1stOnFinished (M3GameTe.TouchProtect_dis,true);
		panel.AddOnFinished(panel.M3UI_DOUpdateScaler,	true);
		panel.AddOnFinished(panel.M3UI_DOUpdateFader,	true);
		
		panel.Build(shipID);
		panel.Popup(DEPTH);
	}
	
}
