/*
 * Popup frame showing a hero's name, description, icon and stars, six device slots and up to seven
 * trait rows. M3HeroIcon opens it through either ToBuild_heroData_x2, which also totals the hero's
 * equipped devices, or ToBuild_heroDevice_x1, which shows base values and may offer an obtain
 * link. Both fill device slots 1 to 3 as primary and 4 to 6 as secondary, unlocking as many of
 * each as the hero record allows. They then list the positive traits as packed rows. Awake builds
 * all child objects, and closing scales and fades the frame out before dismissing it.
 */
using UnityEngine;

public class M3HeroIntro : M3UI2DFrame
{
    private const int hero_pro_num = 7;
    private const int DEVICE_ITEM_MAX = 7;

    private UILabel heroDescLabel;
    private UILabel heroNamedLabel;
	
	public UISprite SHeroIcon;
	public GameObject TeBoxCol;
	public GameObject TbStars;
	
	private IconAtlasList STabAtlas;

    public GameObject heroGetway;
    private UILabel heroGetwayDesc;

    public GameObject DevTab;
	public GameObject HeroIntro;
	public GameObject MaskGE;

    private int mGetwayHeroID;
	private UISprite[] sStar = new UISprite[5];
	
	private TabScaler SScaler = new TabScaler();
    private M3DevDesc[] SDevDesc = new M3DevDesc[7];
    public M3DeviceAni[] SDevArray = new M3DeviceAni[DEVICE_ITEM_MAX];

    private static int[] IDs = new int[7] {
            0,
            1,
            2,
            3,

            11,
            12,
            13,
        };

	/// <summary>
	/// Builds all children when Unity wakes the object, so the build methods have labels, slots and
	/// rows to fill.
	/// </summary>
	void Awake () {
		
		Init();
	}
	
	private void Init(){
		
		InitTabAtlas();
		
		InitTabSStar();
		
		InitTabBiaoTi();

        InitTabDeviceAni();

        InitTabDevDesc();
		
		// The scaler animates HeroIntro, while the fader works on MaskGE.
		SScaler.Init(HeroIntro);

        SFader_s.Init(MaskGE);
	}
	
	private void InitTabBiaoTi(){
		
		heroNamedLabel = M3CC_LABEL.FindCall_labelX(HeroIntro, "heroName");
		M3CC_LABEL.SetTeLabelScale(heroNamedLabel, M3CC_LABEL.FONT_HEAD_002);
		
		heroDescLabel = M3CC_LABEL.FindCall_labelX(HeroIntro, "heroDesc");
		M3CC_LABEL.SetTeLabelScale(heroDescLabel, M3CC_LABEL.FONT_FLEET_LOC);
		
        // The obtain-link label text is set once here with NGUI colour markup; only its visibility
        // changes per build.
        heroGetwayDesc = M3CC_LABEL.FindCall_labelX(heroGetway, "Label");
		
		string CtxGetway = mb.GetLangByTag("getway");
		heroGetwayDesc.text = string.Format("[00ABFF]{0}[-]", CtxGetway);
		
		M3CC_LABEL.SetTeLabelScale(heroGetwayDesc, M3CC_LABEL.FONT_DESC_LOC);
		
		UIEventListener.Get(TeBoxCol).onClick = M3SI_onCloseHandler;

        UIEventListener.Get(heroGetway).onClick = M3UI_onHeroGetwayHandler;
	}

    private void InitTabDeviceAni()
    {
        // Only slots 1 to 6 are initialised, matching the primary and secondary slots that the
        // build methods fill.
        for (int i = 1; i < DEVICE_ITEM_MAX; ++i)
        {
            SDevArray[i].InitDeviceDesc();
        }
    }

    private void InitTabDevDesc()
    {
        GameObject tePrefab = M3CC_LABEL.LoadUI("preload/M3DevDesc");

        if (tePrefab == null)
        {
            return;
        }

        float sLocUnitY = -20;

        // Rows stack downward 20 units apart, with row 6 at y = -120. They start hidden until
        // M3UI_HeroBaseTraits shows them.
        for (int i = 0; i < 7; ++i)
        {
            GameObject obj = NGUITools.AddChild(DevTab, tePrefab);
            obj.name = "pro-" + i.ToString("D1");

            Transform t = obj.transform;
            t.localPosition = new Vector3(0f, i * sLocUnitY, 0f);

            SDevDesc[i] = obj.GetComponent<M3DevDesc>();
            SDevDesc[i].Init();

            M3CC_LABEL.SetButtonIcon(obj, false);
        }
    }

	private void InitTabSStar(){
		
		GameObject tePrefab = M3CC_LABEL.LoadUI("preload/M3Star");
		
		if(tePrefab == null){
			return;
		}
		
		Vector3 s5 = new Vector3(20f, 20f, 0f);
		
		for(int i = 0; i < 5; ++i){
			
			GameObject obj = NGUITools.AddChild(TbStars, tePrefab);
			obj.name = "Star-" + i.ToString("D1");
			
			Transform t = obj.transform;
			t.localPosition = new Vector3(i * 15f, -1f, 0f);
			
			sStar[i] = obj.GetComponent<UISprite>();
			
			M3CC_LABEL.SetTeIconScale(sStar[i], s5);
		}
	}
	
	private void InitTabAtlas(){
	
		GameObject prefab = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
		
		if(prefab == null){
			return;
		}
		
		GameObject obj = NGUITools.AddChild(gameObject, prefab);
		
		STabAtlas = obj.GetComponent<IconAtlasList>();
	}
	
	/// <summary>
	/// Touch protection stays on while the scale-out runs. On finish, the panel is dismissed first
	/// and then protection is lifted; the fade-out runs alongside.
	/// </summary>
	public void M3SI_onCloseHandler(GameObject go){	
		
		M3CC_LABEL.PlayCloseSound();
		
		M3GameTe.TouchProtect(true);
		
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);

        M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

    public void M3UI_onHeroGetwayHandler(GameObject go)
    {
        float DEPTH = M3UI2DParent.DEPTH_TOP2;

        M3ObtainIntro.M3UI_ToBuild_hero(mGetwayHeroID, DEPTH);

        // The intro closes at once, without its scale-out, after the obtain popup opens above it.
        DismissPanel();
    }

    public void ToBuild_heroData_x2(int nHeroID, ref int[] heroData)
    {
        // In this view the obtain link is always hidden.
        M3CC_LABEL.SetButtonIcon(heroGetway, false);
            
		// Remembered for the obtain-link handler.
		mGetwayHeroID = nHeroID;
		
		if(mb_explore_sp.explore_hero_app_map.ContainsKey(nHeroID)){
			
			mb_explore_hero_app app = mb_explore_sp.explore_hero_app_map [nHeroID];
			
			//Icon sprite
			string szName = mb.GetLangByTag(app.szName);
			heroNamedLabel.text = string.Format("[77D966]{0}[-]", szName);
			
			heroDescLabel.text = mb.GetLangByTag(app.szDesc);
			
			STabAtlas.SetSprite(SHeroIcon, app.szIconAddr);
			
			M3HeroIcon.SetStar(ref sStar, app.nStars);
		}
		
		if(mb_explore_sp.explore_hero_new_map.ContainsKey(nHeroID))
        {
			
			mb_hero_new newHero = mb_explore_sp.explore_hero_new_map [nHeroID];

            int nPrimary = 0;

            int k = 1;
            
            // Slot k from 1 to 3 is primary slot k, unlocked while its zero-based index is below
            // nPrimarySlots. For example, with nPrimarySlots = 2, slots 1 and 2 unlock and slot 3
            // stays locked. heroData[k] supplies the device shown in each slot.
            for (k = 1; k < 4; ++k)
            {                
                bool byIconAnti = nPrimary < newHero.nPrimarySlots;
                SDevArray[k].ToBuild_DeviceLock_x3(byIconAnti, 1, heroData[k], nPrimary + 1);
                ++nPrimary;
            }

            // Secondary numbering restarts at 1 for slots 4 to 6.
            nPrimary = 0;
            
            for (; k < DEVICE_ITEM_MAX; ++k)
            {                
                bool byIconAnti = nPrimary < newHero.nSecondarySlots;
                SDevArray[k].ToBuild_DeviceLock_x3(byIconAnti, 2, heroData[k], nPrimary + 1);
                ++nPrimary;
            }

            // Device totals must be summed before the traits are built, because the traits add
            // them to the base values.
            M3UI_HeroDeviceValues(ref heroData);
            M3UI_HeroBaseTraits(newHero);
		
		}else{

            // Without a hero record every trait row is hidden, while the device slots keep their
            // last state.
            for(int i = 0; i < DEVICE_ITEM_MAX; ++i){
			    SetDevDescAni(SDevDesc[i], false);
			}
		}
	}

    /// <summary>
    /// Per-device-type value totals indexed by nDevType, so each type must be below 19.
    /// M3UI_HeroBaseTraits reads types 1 to 4.
    /// </summary>
    private int[] DevProValues = new int[19];

    private void M3UI_HeroDeviceValues(ref int[] heroData)
    {
        // Cleared on each call so that totals from a previous hero do not carry over.
        System.Array.Clear(DevProValues, 0, DevProValues.Length);

        var assetMap = mb_explore_sp.explore_item_dev_map;

        for (int k = 1; k < DEVICE_ITEM_MAX; ++k)
        {
            int devId = heroData[k];

            // A zero id means an empty slot; ids missing from the device table are skipped as
            // well.
            if(devId == 0){
            	continue;
            }
            
            
            if(assetMap.ContainsKey(devId)){
            	
            	mb_item_dev card = assetMap[devId];
            	int byType = card.nDevType;	//设备类型
            	int byProValue = DevProValues[byType]; //设备属性和
            	DevProValues[byType] += card.nDevSValue;
            	
            }
        }
    }

    private static void SetDevDescAni(M3DevDesc s, bool b)
    {
        GameObject go = s.gameObject;
        M3CC_LABEL.SetButtonIcon(go, b);
    }

    /// <summary>
    /// Fills trait rows from the top, skipping any trait whose value is not positive, then hides
    /// the rest. Hit, dodge, crit and resist add device totals of types 1 to 4, while AP and HP use
    /// base values only. For example, with nHit 5, hit devices totalling 3 and zero dodge, row 0
    /// shows hit 8 and crit takes row 1. At most six rows are filled, so row 6 is always hidden.
    /// </summary>
    private void M3UI_HeroBaseTraits(mb_hero_new newHero)
    {
        int k = 0;
        Vector3 ize = Vector3.zero;       

        int pValue = newHero.nHit + DevProValues[1];

        if (pValue > 0)
        {
            SetDevDescAni(SDevDesc[k], true);
            SDevDesc[k].Hero_ToBuild_hit(3, pValue);
            ++k;
        }

        pValue = newHero.nDodge + DevProValues[2];

        if (pValue > 0)
        {
            SetDevDescAni(SDevDesc[k], true);
            SDevDesc[k].Hero_ToBuild_dodge(3, pValue);
            ++k;
        }

        pValue = newHero.nCrit + DevProValues[3];

        if (pValue > 0)
        { 
             SetDevDescAni(SDevDesc[k], true);
            SDevDesc[k].Hero_ToBuild_crit(3, pValue);
            ++k;
        }

        pValue = newHero.nResist + DevProValues[4];

        if (pValue > 0)
        {
            SetDevDescAni(SDevDesc[k], true);
            SDevDesc[k].Hero_ToBuild_resist(3, pValue);
            ++k;
        }

        //AP
        if (newHero.nAP > 0)
        {
            SetDevDescAni(SDevDesc[k], true);
            SDevDesc[k].Hero_ToBuild_AP(3, newHero.nAP);
            ++k;
        }
        if (newHero.nHP > 0)
        {
            SetDevDescAni(SDevDesc[k], true);
            SDevDesc[k].Hero_ToBuild_HP(3, newHero.nHP);
            ++k;
        }

        for (; k < 7; ++k)
        {
            SetDevDescAni(SDevDesc[k], false);
        }
    }

    /// <summary>
    /// DevProValues is cleared here, so hit to resist show base values only.
    /// </summary>
    public void ToBuild_heroDevice_x1(int nHeroID, bool canBeGetway)
    {
        // canBeGetway alone decides whether the obtain link shows.
        M3CC_LABEL.SetButtonIcon(heroGetway, canBeGetway);
             

        mGetwayHeroID = nHeroID;

        if (mb_explore_sp.explore_hero_app_map.ContainsKey(nHeroID))
        {

            mb_explore_hero_app app = mb_explore_sp.explore_hero_app_map[nHeroID];

            //Icon sprite
            string szName = mb.GetLangByTag(app.szName);
            heroNamedLabel.text = string.Format("[77D966]{0}[-]", szName);

            heroDescLabel.text = mb.GetLangByTag(app.szDesc);

            STabAtlas.SetSprite(SHeroIcon, app.szIconAddr);

            M3HeroIcon.SetStar(ref sStar, app.nStars);
        }

        if (mb_explore_sp.explore_hero_new_map.ContainsKey(nHeroID))
        {

            mb_hero_new newHero = mb_explore_sp.explore_hero_new_map[nHeroID];

            int nPrimary = 0;

            int k = 1;

            for (k = 1; k < 4; ++k)
            {
                bool byIconAnti = nPrimary < newHero.nPrimarySlots;
                // Same locking rule as ToBuild_heroData_x2, but the slots are built without device
                // ids.
                SDevArray[k].ToBuild_DeviceLock_x2(byIconAnti, 1, nPrimary + 1);
                ++nPrimary;
            }

            nPrimary = 0;

            for (; k < DEVICE_ITEM_MAX; ++k)
            {
                bool byIconAnti = nPrimary < newHero.nSecondarySlots;
                SDevArray[k].ToBuild_DeviceLock_x2(byIconAnti, 2, nPrimary + 1);
                ++nPrimary;
            }

            System.Array.Clear(DevProValues, 0, DevProValues.Length);
            M3UI_HeroBaseTraits(newHero);

        }
        else
        {

            for (int i = 0; i < DEVICE_ITEM_MAX; ++i)
            {
                SetDevDescAni(SDevDesc[i], false);
            }
        }
    }

    /// <summary>
    /// Queued by M3HeroIcon as a finish callback when it opens the popup.
    /// </summary>
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    /// <summary>
    /// Queued alongside M3UI_DOUpdateScaler, so it runs after that scaler update.
    /// </summary>
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
}
