/*
 * Builds a hero's device panel: Init creates star sprites, twelve trait rows and six device slot
 * views, and ToBuild then fills them for HeroID from static game tables. ToBuild first sums the
 * bonuses of the hero's equipped devices per device type into DevProValues and DevItem. It then
 * enables as many primary and secondary slots as the hero record allows, lays out the visible
 * trait rows from top to bottom, and finally builds each slot view with its equipped item id. The
 * panel slides in and out through a TabSlider, and the back button notifies whichever dialog
 * BindStyle selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class M3DeviceBuiltin : MonoBehaviour
{
    /// <summary>
    /// Style values for BindStyle; the back button handler uses them to choose which parent dialog
    /// to notify.
    /// </summary>
    public const int k_style_picker = 1;
    public const int k_style_hero = 2;
    /// <summary>
    /// Number of trait rows created under TabTraits, and the most rows that M3UI_HeroBaseTraits can
    /// fill.
    /// </summary>
    const int hero_pro_num = 12;
    public GameObject SaveButton;
	public GameObject cannoButton;
	public GameObject backButton;
    public GameObject nameGo;
	private UILabel heroNamedLabel;
	private UILabel heroDescLabel;
    public UISprite heroSIcon;
	public GameObject TbDevice;
	public GameObject TbStars;
	
	IconAtlasList mAtlas;
	public GameObject TabTraits;             	// hero pro desc!!!

    public M3SV_cr TeSV;
	public M3UIScrollObjects Table;
	
	int mHeroID;
	public int HeroID
	{
		set { mHeroID = value; }
		get { return mHeroID; }
	}
	
	/// <summary>
	/// Stays the hero style until BindStyle is called.
	/// </summary>
	int m_style = k_style_hero;
			
	/// <summary>
	/// Child names under TbDevice for slot views 1..6. Index 0 is unused, so these arrays line up
	/// with the slot indices of the hero's device card.
	/// </summary>
	static string[] sDevStr =  
	{ 
		string.Empty, "1-primary", "2-primary", "3-primary", "11-secondary", "12-secondary", "13-secondary"
	};
	
	/// <summary>
	/// Slot number given to each slot view: views 1..3 become slots 1..3, and views 4..6 become
	/// slots 11..13.
	/// </summary>
	static int[] sDevSlotID =  
	{ 
		0, 1,2,3, 11,12,13
	};

	UISprite[] sStar = new UISprite[5];
	
	/// <summary>
	/// Index 0 stays empty; InitTabDeviceAni fills views 1..6, and a child name that is not found
	/// leaves its entry null.
	/// </summary>
	M3DeviceAni[] SDevArray = new M3DeviceAni[7];
	
	TabSlider SSlider = new TabSlider();

	M3DevDesc[] SDevDesc = new M3DevDesc[hero_pro_num];
	
	/// <summary>
	/// Must run before ToBuild, which uses the labels, atlas, star sprites, trait rows and slot
	/// views set up here.
	/// </summary>
	public void Init()
	{
		SSlider.Init(gameObject);

		InitTabAtlas();
		InitTabBiaoTi();
		InitTabDeviceAni();
		InitTabScroll();
		InitTabSAtbs();
		InitTabSStar();
		InitGUIButtons();
	}
	
	public void BindStyle(int style)
	{
		m_style = style;
	}
	
	void InitTabSStar()
	{
        // Places five stars 15 units apart along x (0, 15, ... 60), each scaled to 20 by 20. If
        // the prefab fails to load, sStar stays empty.
        GameObject eb = M3CC_LABEL.LoadUI("preload/M3Star");
        if (eb == null) { return; }
		
		Vector3 uv3 = new Vector3(20, 20, 0);
		for (int ii = 0; ii < 5; ii++)
		{
            GameObject go = NGUITools.AddChild(TbStars, eb);
			go.name = "Star-" + ii.ToString("D1");
			Transform Ts = go.transform;
			Ts.localPosition = new Vector3(ii * 15, -1, 0);
			sStar[ii] = go.GetComponent<UISprite>();
			M3CC_LABEL.SetTeIconScale(sStar[ii], uv3);
		}			
	}
	
	void InitGUIButtons()
	{
		UIEventListener.Get(backButton).onClick = M3UI_onBackButtonHandler;
		
		M3CC_LABEL.SetButtonIcon(cannoButton, false);
		M3CC_LABEL.SetButtonIcon(SaveButton, false);
	}
	
	void InitTabScroll()
	{
		TeSV.Init(69);
		Table.Init();  
	}
	
	void InitTabSAtbs()
	{
        GameObject eb = M3CC_LABEL.LoadUI("preload/M3DevDesc");
        if (eb == null) { return; }

        // Rows start stacked 20 units apart (0, -20, ... -220), but M3UI_HeroBaseTraits
        // repositions each shown row from the height of the row above it.
        const float interval = -20;
		for (int ii = 0; ii < hero_pro_num; ii++)
		{
            GameObject go = NGUITools.AddChild(TabTraits, eb);
			go.name = "pro-" + ii.ToString("D1");
			Transform Ts = go.transform;
			Ts.localPosition = new Vector3(0, ii * interval, 0);
			SDevDesc[ii] = go.GetComponent<M3DevDesc>();
			SDevDesc[ii].Init();

			// Every row starts hidden until a trait fills it.
			M3CC_LABEL.SetButtonIcon(go, false);
		}
	}
	
    void InitTabAtlas()
	{
        GameObject eb = M3CC_LABEL.LoadUI("Icon/HeadstyleAtlas");
        if (eb == null) { return; }
        GameObject AtlasFATHER = NGUITools.AddChild(gameObject, eb);
		mAtlas = AtlasFATHER.GetComponent<IconAtlasList>();
	}
	
    void InitTabBiaoTi()
	{
        heroNamedLabel = M3CC_LABEL.FindCall_labelX(nameGo, "Label");
        M3CC_LABEL.SetTeLabelScale(heroNamedLabel, M3CC_LABEL.FONT_HEAD_001);
        heroDescLabel = M3CC_LABEL.FindCall_labelX(nameGo, "heroDesc");
        M3CC_LABEL.SetTeLabelScale(heroDescLabel, M3CC_LABEL.FONT_FLEET_LOC);
    }
	
    void InitTabDeviceAni()
	{
		for (int ii = 1; ii < 7; ii++)
		{
            GameObject go = M3CC_LABEL.FindCall_objX(TbDevice, sDevStr[ii]);
			if (go == null) { continue; }
			
			SDevArray[ii] = go.GetComponent<M3DeviceAni>();
			SDevArray[ii].Init();
			// Every slot starts with its pattern off; ToBuild turns it on per hero.
			SDevArray[ii].CheckSetPattern(false);
			SDevArray[ii].byDevicePos = sDevSlotID[ii];
		}
    }
	
	/// <summary>
	/// Device totals are summed before the traits are laid out, because M3UI_HeroBaseTraits reads
	/// DevProValues and DevItem; if the hero has no device card those arrays are cleared.
	/// </summary>
	public void ToBuild()
	{
		// The header is refreshed only when the hero has an entry in this table; otherwise the
		// previous hero's name, icon and stars stay.
		if (mb_explore_sp.explore_hero_app_map.ContainsKey(mHeroID))
		{
            mb_explore_hero_app heroBase = mb_explore_sp.explore_hero_app_map[mHeroID];
            var langID = mb.GetLangByTag(heroBase.szName);
			heroNamedLabel.text = string.Format("[77D966]{0}[-]", langID);
			mAtlas.SetSprite(heroSIcon, heroBase.szIconAddr);
            M3HeroIcon.SetStar(ref sStar, heroBase.nStars);
            heroDescLabel.text = string.Empty;
        }
		
		if (HeroSData.s_HeroDevSMap.ContainsKey(HeroID))
		{
            HeroDevSCard newHero = HeroSData.s_HeroDevSMap[HeroID];
			M3UI_HeroDeviceValues(newHero);
		}
		else
		{
			System.Array.Clear(DevProValues, 0, DevProValues.Length);
			System.Array.Clear(DevItem, 0, DevItem.Length);
		}
		
		
		if (mb_explore_sp.explore_hero_new_map.ContainsKey(mHeroID))
		{
			mb_hero_new heroNew = mb_explore_sp.explore_hero_new_map[mHeroID];
			
			 int primSlot = 0;
			
			for (int ii = 1; ii < 4; ii++)								// Device Slots : 1  2  3
			{
				// A view is enabled when its index is within nPrimarySlots: with 2 primary slots,
				// views 1 and 2 are on and view 3 is off.
				SDevArray[ii].CheckSetPattern(ii <= heroNew.nPrimarySlots);
				primSlot ++;
			}

			for (int ii = 4; ii < 7; ii++)								// Device Slots : 11 12 13
			{
				// primSlot always ends at 3, so this test becomes ii <= nSecondarySlots + 3. With
				// 2 secondary slots, views 4 and 5 are enabled and view 6 is not.
				SDevArray[ii].CheckSetPattern(ii <= heroNew.nSecondarySlots + primSlot);
			}

			M3UI_HeroBaseTraits(heroNew);
		}
		else
		{
			// Without a hero record, every trait row is hidden.
			for (int ii = 0; ii < hero_pro_num; ii++)
			{
				SetTraitAni(SDevDesc[ii], false);
			}
		}
		
		// Each slot view gets the item id from the matching card entry, or 0 when the hero has no
		// card, and is tagged with the hero id.
		if (HeroSData.s_HeroDevSMap.ContainsKey(HeroID))
		{
            HeroDevSCard newHero = HeroSData.s_HeroDevSMap[HeroID];
			for (int ii = 1; ii < 7; ii++)								// Device Slots : 1  2  3 11 12 13
			{
				int devID = newHero.pro[ii].nItemID3;
				SDevArray[ii].ToBuild(devID);
				SDevArray[ii].byHeroID = mHeroID;
			}
		}
		else
		{
			for (int ii = 1; ii < 7; ii++)								// Device Slots : 1  2  3 11 12 13
			{
				SDevArray[ii].ToBuild(0);
				SDevArray[ii].byHeroID = mHeroID;
			}
		}
	}
	
	/// <summary>
	/// Summed bonus value of the equipped devices, indexed by device type 0..18. Indices 1..4 are
	/// added to the hero's nHit, nDodge, nCrit and nResist in M3UI_HeroBaseTraits.
	/// </summary>
	int[] DevProValues = new int[19];
	
	/// <summary>
	/// For each device type, the id of the equipped device of that type; it is used to look up the
	/// description text.
	/// </summary>
	int[] DevItem= new int[19];
	
	/// <summary>
	/// Device types shown as primary-colored trait rows, in display order.
	/// </summary>
	static int[] DevPrimary = new int[] { 
		5,6,7,8,9 };
	/// <summary>
	/// Device types shown as secondary-colored trait rows, in display order.
	/// </summary>
	static int[] DevSecondary = new int[] { 
		10,11,12,13,14,15,16,17,18 };
	
	/// <summary>
	/// Rebuilds both arrays from the six slots of the card. Empty slots (id 0) and ids missing from
	/// the device table are skipped. When two devices share a type, their values add and the later
	/// slot's id wins: values 3 and 4 of type 5 give DevProValues[5] = 7.
	/// </summary>
	void M3UI_HeroDeviceValues(HeroDevSCard newHero)
	{

		System.Array.Clear(DevProValues, 0, DevProValues.Length);
		
		System.Array.Clear(DevItem, 0, DevItem.Length);
		
		
		Dictionary<int, mb_item_dev> item_dev_map = mb_explore_sp.explore_item_dev_map;
		
		for (int ii = 1; ii < 7; ii++)
		{
			int devID = newHero.pro[ii].nItemID3;
			if (devID == 0)
				continue;
			
			
			if (item_dev_map.ContainsKey(devID))
			{
				mb_item_dev devBase = item_dev_map[devID];
				int devType = devBase.nDevType;
				
				int oldProp = DevProValues[devType];
				
				DevItem[devType] = devID;
				
				DevProValues[devType] = oldProp + devBase.nDevSValue;
			}
		}
		
		
	}
	
	/// <summary>
	/// Shows or hides a trait row by toggling its game object.
	/// </summary>
	static void SetTraitAni(M3DevDesc s, bool b)
	{
		M3CC_LABEL.SetButtonIcon(s.gameObject, b);
	}
	
	/// <summary>
	/// Returns the position just below a widget: its local position moved down by the height of its
	/// bounds scaled by its local scale. For example, a row at y = -20 with a scaled height of 18
	/// yields y = -38.
	/// </summary>
	static Vector3 GetSectTailPos(Transform Ts)
	{
		Vector3 uv3 = Ts.localPosition;
		Bounds xBounds = NGUIMath.CalculateRelativeWidgetBounds(Ts);
		Vector3 scale2TS = Ts.localScale;
		xBounds.min = Vector3.Scale(xBounds.min, scale2TS);
		xBounds.max = Vector3.Scale(xBounds.max, scale2TS);
		uv3 += new Vector3(0, - xBounds.size.y, 0);
		return uv3;
	}
	
	/// <summary>
	/// Fills trait rows in order, placing each at the tail of the previous shown row, so skipped
	/// traits leave no gaps. Stats that combine a base value with a device bonus come first, then
	/// AP and HP, then one row for each device type with a known equipped device; the remaining
	/// rows are hidden.
	/// </summary>
	void M3UI_HeroBaseTraits(mb_hero_new newHero)
	{
		int show_pro = 0;						// 0,1,2,3,4....
		
		Vector3 lastTraitPos = Vector3.zero;
		
		// A stat row appears only when the base value plus the device bonus is positive.
		int total = newHero.nHit + DevProValues[1];
		if (total > 0)
		{
  			SetTraitAni(SDevDesc[show_pro], true);
			SDevDesc[show_pro].SetDevPos(lastTraitPos);
			SDevDesc[show_pro].Hero_ToBuild_hit(3, total);
			lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
			show_pro ++;
		}
	
		total = newHero.nDodge + DevProValues[2];
		if (total > 0)
		{
			SetTraitAni(SDevDesc[show_pro], true);
			SDevDesc[show_pro].SetDevPos( lastTraitPos);
			SDevDesc[show_pro].Hero_ToBuild_dodge(3, total);
			lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
			show_pro ++;
		}
		
		total = newHero.nCrit + DevProValues[3];
		if (total > 0)
		{
			SetTraitAni(SDevDesc[show_pro], true);
			SDevDesc[show_pro].SetDevPos(lastTraitPos);
			SDevDesc[show_pro].Hero_ToBuild_crit(3, total);
			lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
			show_pro ++;
		}
		
		total = newHero.nResist + DevProValues[4];
		if (total > 0)
		{
			SetTraitAni(SDevDesc[show_pro], true);
			SDevDesc[show_pro].SetDevPos(lastTraitPos);
			SDevDesc[show_pro].Hero_ToBuild_resist(3, total);
			lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
			show_pro ++;
		}
		
		// AP and HP have no device bonus, so the row shows the base value alone.
		if (newHero.nAP > 0)
		{
			SetTraitAni(SDevDesc[show_pro], true);
			SDevDesc[show_pro].SetDevPos(lastTraitPos);
			SDevDesc[show_pro].Hero_ToBuild_AP(3, newHero.nAP);
			lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
			show_pro ++;
		}
		
		if (newHero.nHP > 0)
		{
			SetTraitAni(SDevDesc[show_pro], true);
			SDevDesc[show_pro].SetDevPos(lastTraitPos);
			SDevDesc[show_pro].Hero_ToBuild_HP(3, newHero.nHP);
			lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
			show_pro ++;
		}
		
		int primaryDevSlot = DevPrimary.Length;
		for (int ii = 0; ii < primaryDevSlot; ii++)
		{
			int xType = DevPrimary[ii];
			
			int nItemDev = DevItem[xType];
			
			total = DevProValues[xType];
			
			// A DevItem of 0 means no device of that type; the row appears only when the id is in
			// the item display table.
			if (mb.item_app_map.ContainsKey(nItemDev))
			{
				mb_item_app itemApp = mb.item_app_map[nItemDev];
				
				SetTraitAni(SDevDesc[show_pro], true);
				
				string langName = mb.GetLangByTag(itemApp.szDesc);
				
				string Cstr = string.Format("[C64B4A]{0}[-]", langName);
				
				// The localized description is used as the format string, so its {0} placeholder
				// receives the summed value for that type.
				string strfmt = string.Format(Cstr, total);
				
				SDevDesc[show_pro].SetDevPos(lastTraitPos);
				
				SDevDesc[show_pro].ToBuild_DevDesc(1, strfmt);
				
				lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
				
				show_pro ++;
			}
		}
		
		int secondMatSlot = DevSecondary.Length;
		for (int ii = 0; ii < secondMatSlot; ii++)
		{
			int sType = DevSecondary[ii];
			
			int nItemDev = DevItem[sType];
			
			total = DevProValues[sType];
			
			if (mb.item_app_map.ContainsKey(nItemDev))
			{
				mb_item_app itemApp = mb.item_app_map[nItemDev];
				
				SetTraitAni(SDevDesc[show_pro], true);
				
				string langName = mb.GetLangByTag(itemApp.szDesc);
				
				string Cstr = string.Format("[7C7CEA]{0}[-]", langName);
				
				string strfmt = string.Format(Cstr, total);
				
				SDevDesc[show_pro].SetDevPos(lastTraitPos);
				
				SDevDesc[show_pro].ToBuild_DevDesc(2, strfmt);
				
				lastTraitPos = GetSectTailPos(SDevDesc[show_pro].transform);
				
				show_pro ++;
			}
		}
		
		// Hides rows left over from a previous hero that showed more traits.
		for (; show_pro < hero_pro_num; show_pro++)
		{
			SetTraitAni(SDevDesc[show_pro], false);
		}		
	}

	/// <summary>
	/// Shows the panel, slides it by one screen width and resets the scroll table to its start.
	/// </summary>
	public void M3UI_DOInfeedTo()
	{
		M3CC_LABEL.SetButtonIcon(gameObject, true);
		float infeed_out = M3UI2DParent.MANUAL_WIDTH_n * 1;
		M3CC_LABEL.SlideInfeedTo(SSlider, infeed_out);
		
		if (Table != null)
		{
			Table.ResetPosition(false);
		}
	
	}
	
	public void M3UI_DOInfeedOut()
	{
		float infeed_out = M3UI2DParent.MANUAL_WIDTH_n * 1;
		// The object is hidden only after the slide ends, through InfeedOut_callback.
		SSlider.SetOnFinished(InfeedOut_callback, true);
		M3CC_LABEL.SlideInfeedOut(SSlider, infeed_out);
	}
	
	void InfeedOut_callback()
	{
		M3CC_LABEL.SetButtonIcon(gameObject, false);
	}
	
	/// <summary>
	/// Jumps straight to the out position and hides at once, without animating.
	/// </summary>
	public void M3UI_DOInfeedOut_now()
	{
		float infeed_out = M3UI2DParent.MANUAL_WIDTH_n * 1;
		SSlider.slide2 = new Vector3(infeed_out, 0, 0);
		M3CC_LABEL.SetButtonIcon(gameObject, false);
    }

    /// <summary>
    /// Makes the same jump as M3UI_DOInfeedOut_now, but hides only after the end of the frame.
    /// </summary>
    IEnumerator DOInfeedOut_EndOfFrame()
    {
        float infeed_out = M3UI2DParent.MANUAL_WIDTH_n * 1;
        SSlider.slide2 = new Vector3(infeed_out, 0, 0);
        yield return CoroutineTool.waitForEndOfFrame;
       
        M3CC_LABEL.SetButtonIcon(gameObject, false);
    }

    /// <summary>
    /// Picker style asks the pick-hero dialog to slide out. Hero style asks the captain dialog,
    /// unless that dialog is absent or in the background. Any other style value only plays the
    /// click sound.
    /// </summary>
    void M3UI_onBackButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
        if (m_style == k_style_picker)
		{

            M3UIPickHero z_popup = M3UI2DParent.FindDialog<M3UIPickHero>();
            
            if (z_popup == null) { return; }
          
            z_popup.UpdateInfeedOut();
				
		}
        else if (m_style == k_style_hero)
        {
               M3UICaptain z_caption = M3UI2DParent.Find<M3UICaptain>();
             if (z_caption == null || z_caption.DepthInBackground) { return; }
               z_caption.UpdateInfeedOut();
        }
	}
	
	/// <summary>
	/// Guide helper that returns the back button's position relative to its parents; its partner
	/// below returns the collider size, or Vector3.one when there is no collider.
	/// </summary>
	public Vector3 GUIDE_GotoBackButton()
	{
		return GuideData.LocalInParents(backButton);
	}
	
	public Vector3 GUIDE_ScaleBackButton()
	{
		BoxCollider xo = (BoxCollider)backButton.GetComponent<Collider>();
		if (xo == null)
		{
			return Vector3.one;
		}
		return xo.size;
	}
	
	/// <summary>
	/// Returns the same pair of values for the first device slot view, with the size taken from its
	/// boxCol object.
	/// </summary>
	public Vector3 GUIDE_GotoDevice_1st()
	{
		GameObject xGo = SDevArray[1].gameObject;
		
		return GuideData.LocalInParents(xGo);
	}
	
	public Vector3 GUIDE_ScaleDevice_1st()
	{
		GameObject xGo = SDevArray[1].boxCol;
		
		BoxCollider xo = (BoxCollider)xGo.GetComponent<Collider>();
		if (xo == null)
		{
			return Vector3.one;
		}
		return xo.size;
	}
	
	public void GUIDE_DOPickDevice_1st ()
	{
		SDevArray[1].GUIDE_DOPicking_1st();
	}
	
	/// <summary>
	/// Runs the back handler as if the button were clicked, click sound included.
	/// </summary>
	public void GUIDE_DOBackButton_1st()
	{
		M3UI_onBackButtonHandler(backButton);
	}
}
