/*
 * Drives one building slot on a tk2d base map: its sprite or animation, grade label, click
 * collider, production icon and upgrade progress slider. SetBuildSite and BindAtlas fill the
 * slot's identity and icon atlas, and Init hides everything through ForceNoMatch. ToBuild,
 * ToBuild_empty and ToIdle then set what is shown, each building its lookup key from gID and
 * SiteId through mb.PosAndIDToU16 and checking BuildData.s_BuildingMap. CheckBuildCanBeCreated and
 * CheckMineCanBeCreated check the unlock level and record UnlockGrade. UpgradeTime_now starts the
 * Countdown coroutine that fills TeTimectrl. FlashOkDelegate plays a DOTween click flash before
 * running a callback.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class M3BuildImg : MonoBehaviour
{
    /// <summary>
    /// Index into sSpriteName and ImgCollider; it also picks the branch taken in ToBuild,
    /// ToBuild_produce and the check methods.
    /// </summary>
    [HideInInspector]
	public int gID;
    [HideInInspector]
	public int SiteId;
    /// <summary>
    /// Written by the check methods from the unlock table or the mine formula; not read in this
    /// class.
    /// </summary>
    [HideInInspector]
	public int nLevel;
    [HideInInspector]
    public int UnlockGrade;    
    /// <summary>
    /// Zero marks a building that is expected to exist, so CheckBuildCanBeCreated treats its
    /// absence from s_BuildingMap as under construction; any other value takes the not-yet-built
    /// path.
    /// </summary>
    [HideInInspector]
	public int UnBuild;
	public tk2dTextMesh gradeLabel;
	public tk2dSprite gradeImg;
	public tk2dSprite img;
	public UISlider TeTimectrl;
	public BoxCollider TeCol;
	IconAtlasList mAtlas;
	
	public	GameObject	produce;
	public	UISprite	produceIcon;
	
	public	GameObject popo;
	public	tk2dSpriteAnimator AS_cp;	
    /// <summary>
    /// Full duration of the running upgrade, set by UpgradeTime_now; Countdown divides elapsed
    /// seconds by it to get the slider fraction.
    /// </summary>
    private int                 BuildTimeout;
	
	/// <summary>
	/// The click-flash sequence in flight, or null; kept so a new flash or OnDestroy can kill it.
	/// </summary>
	private Sequence			mFlashGrayOn;
	
	/// <summary>
	/// Sprite shown for the uranium slot while no uranium building exists at this key.
	/// </summary>
	string[] sUraniumName = { "uranium_mine" };
	/// <summary>
	/// Indexed by SiteId, so storage and shipyard slots pick their sprite by site; index 0 holds
	/// null.
	/// </summary>
	string[] sStorageName = { null, "storage_s1", "storage_s2" };
	string[] sShipyardName = { null, "tank_factory", "tank_factory1" };

	#region data
	/// <summary>
	/// Indexed by gID from 0 to 18. It names both the static sprite and the AS_cp animation clip.
	/// </summary>
	public static string[] sSpriteName ={
		"empty_land",
		
		"metal_factory",
		"oil_factory",
		"silicon_factory",
		"uranium_factory",
		"gold_factory", // 5
		
		"tank_factory",
		"commandCenter",
		"tech_factory",
		"zhi_zao_zhong_xin",
		"storage_s1",// = 10
		
        "refit_factory",
		"forge_factory",
		"starlab", // = 13
        "flight_deck", // = 14
        "mech",
        "missile",  // = 16
        "activity",
        "alliance"  // = 18

	};
	/// <summary>
	/// Indexed by gID, with one extra entry at 19 that ToBuild uses for storage at SiteId 2. Each
	/// entry feeds UpdateCollider_now.
	/// </summary>
	static BUILD_COL[] ImgCollider ={
		// 0
		/*  empty_land*/new BUILD_COL(0,0,97,50),
		/* 1 metal_factory*/new BUILD_COL(0,0,72,50),
		/* 2 oil_factory */new BUILD_COL(0,0,76,46),
		/* 3 silicon_factory */new BUILD_COL(0,0,68,54),
		/* 4 uranium_factory */new BUILD_COL(0,0,64,56),
		
		/* 5 gold_factory */new BUILD_COL(-10,0	,60,90	, 60),
		/* 6 tank_factory */new BUILD_COL( 0,0,		80,60	,-30),
		/* 7 commandCenter */new BUILD_COL( 10,-10	,110,70		, 30),
		/* 8 tech_factory */new BUILD_COL( 0,-5	,130,80	, 30),
		/* 9 zhi_zao_zhong_xin */new BUILD_COL( 0,0	,90,80	, -30),
		
		// 10
		/* 10 storage_s1 */new BUILD_COL( -10,0	,50,90		, 0),
		/* 11 refit_factory */new BUILD_COL( 5,0		,60,90	, 65),
		/* 12 forge_factory */new BUILD_COL( 0,-5	,80,60	, 0),
		/* 13 starlab */new BUILD_COL( -15,-10		,150,90	, -35),
        /* 14 flight_deck(xl) */new BUILD_COL( -60,30		,110,160	, 55),
		/* 15 Mech*/new BUILD_COL( 0,0		,100,100	, 0),
        /* 16 missile */new BUILD_COL( 0,0		,110,50		, 0),
        /* 17 activity */new BUILD_COL( 0,0    ,80,90      , 0),
        /* 18 alliance */new BUILD_COL( 0,0    ,80,100     , 0),

        // 19 storage_s2
        /* 19 storage_s2 */new BUILD_COL( 0,10   ,60,70     , 0),
	};

	const int kUranium = 4;
	const int kShipyard = 6;
	const int kCommandCenter = 7;
	const int kTech = 8;
	/// <summary>
	/// Local positions for the popo object, applied in CheckBuildCanBeCreated for tech, flight deck
	/// and mech slots.
	/// </summary>
	static Vector3 sTechPopoPos = new Vector3(27, -13, 0);
	const int kWorkshop = 9;
	const int kStorage = 10;
	const int kRefitFactory = 11;
	const int kForge = 12;
	const int kStarLab = 13;
    const int kShip = 14;
    static Vector3 sDeckPopoPos = new Vector3(-44, -45, 0);
    const int kMech = 15;
    static Vector3 sMechPopoPos = new Vector3(48, 30, 0);
	const int kAlliance = 18;
	/// <summary>
	/// Ids 1 to 4 play the AS_cp animation instead of showing the static img sprite; every other id
	/// uses the sprite.
	/// </summary>
	public static bool CheckIsBuildAni(int gID)
	{
		return gID < 5 && gID >=1;
	}
	static bool CheckIsAirShip(int gID)
	{
        return false;
	}
    public void Init()
    {
        ForceNoMatch();
    }
	#endregion

	/// <summary>
	/// Skips slots that have no animator, so static-only prefabs can go through the same calls.
	/// </summary>
	static void SetTk2dAnimatorInst(M3BuildImg s, bool inst)
	{
		if (s.AS_cp == null)
			return;
		M3CC_LABEL.SetAnimatorFX(s.AS_cp, inst);
	}

	public static void SetBuildSite (M3BuildImg s, BUILD_SET_ID d)
	{
		s.SiteId = d.SiteID;
		s.UnBuild = d.UnBuild;
		s.gID = d.gID;
	}

	
	public void BindAtlas (IconAtlasList atlas)
	{
		mAtlas = atlas;
	}
	
    /// <summary>
    /// First block: the grade shows byLevel3 when the building is in s_BuildingMap; an alliance
    /// slot with no building shows byHordeLevel92 only when qwHordeID91 is nonzero; otherwise the
    /// grade is hidden.
    /// </summary>
    public void ToBuild ( )
    {
        {
            int key = mb.PosAndIDToU16(gID, SiteId);
            if (BuildData.s_BuildingMap.ContainsKey(key))
            {
                Build p = BuildData.s_BuildingMap[key];
                gradeLabel.text = GCBetter.X_IntToString(p.byLevel3);
                M3CC_LABEL.SetTk2DTextInst(gradeLabel, true);
                M3CC_LABEL.SetTk2DSpriteInst(gradeImg, true);
            }
            else if (gID == kAlliance)
            {
                if (ChaID.sData.qwHordeID91 == 0)
                {
                    M3CC_LABEL.SetTk2DTextInst(gradeLabel, false);
                    M3CC_LABEL.SetTk2DSpriteInst(gradeImg, false);
                }
                else
                {
                    gradeLabel.text = GCBetter.X_IntToString(ChaID.sData.byHordeLevel92);
                    M3CC_LABEL.SetTk2DTextInst(gradeLabel, true);
                    M3CC_LABEL.SetTk2DSpriteInst(gradeImg, true);
                }
            }
            else
            {
                M3CC_LABEL.SetTk2DTextInst(gradeLabel, false);
                M3CC_LABEL.SetTk2DSpriteInst(gradeImg, false);
            }

        }

		// Uranium shows its building art only once built; before that it shows sUraniumName and
		// takes collider entry 0, the empty-land shape.
		if ( gID == kUranium)
		{
			if (BuildData.s_BuildingMap.ContainsKey(mb.PosAndIDToU16(gID, SiteId)))
			{
                bool	b_ban = CheckIsBuildAni (gID);
				if ( b_ban)
				{
					SetTk2dAnimatorInst(this, true);
					AS_cp.Play( sSpriteName[gID]);
					M3CC_LABEL.SetTk2DSpriteInst(img, false);
				}
				else
				{
					img.spriteId = img.GetSpriteIdByName(sSpriteName[gID]);
					SetTk2dAnimatorInst(this, false);
					M3CC_LABEL.SetTk2DSpriteInst(img, true);
				}
			}
			else
			{
				img.spriteId = img.GetSpriteIdByName(sUraniumName[0]);
				M3CC_LABEL.SetTk2DSpriteInst(img, true);
			}
			UpdateCollider_now(0);
		}
		else if (gID == kStorage)
		{
			img.spriteId = img.GetSpriteIdByName(sStorageName[SiteId]);
			M3CC_LABEL.SetTk2DSpriteInst(img, true);
			// SiteId 2 has its own collider at index 19 because its storage_s2 art differs in
			// shape from storage_s1.
			if(SiteId == 2)
			{
				UpdateCollider_now(19);
			}
			else
			{
				UpdateCollider_now(gID);
			}
		}
		else if (gID == kShipyard)
		{
			img.spriteId = img.GetSpriteIdByName(sShipyardName[SiteId]);
			M3CC_LABEL.SetTk2DSpriteInst(img, true);
			UpdateCollider_now(gID);
		}
		else if(gID == kStarLab)
		{
			img.spriteId = img.GetSpriteIdByName(sSpriteName[gID]);
			SetTk2dAnimatorInst(this, false);
			M3CC_LABEL.SetTk2DSpriteInst(img, true);
			UpdateCollider_now(gID);
		}
		else
		{
			bool	b_ban = CheckIsBuildAni (gID);

			if ( b_ban)
			{
				SetTk2dAnimatorInst(this, true);
				AS_cp.Play( sSpriteName[gID]);
				M3CC_LABEL.SetTk2DSpriteInst(img, false);
			}
			else
			{
				img.spriteId = img.GetSpriteIdByName(sSpriteName[gID]);
				SetTk2dAnimatorInst(this, false);
				M3CC_LABEL.SetTk2DSpriteInst(img, true);
			}

			UpdateCollider_now(gID);			
		}
		// Returns alpha to 1, undoing the 0.57 set by CheckBuildCanBeCreated for a building under
		// construction; the uranium slot keeps its alpha.
		if (gID != kUranium)
		{
			Color co = img.color;
			img.color = new Color(co.r, co.g, co.b, 1);
		}
    }

	/// <summary>
	/// Has each factory's UI refresh its working icon; gIDs with no case here do nothing.
	/// </summary>
	public void ToBuild_produce()
	{
		if (gID == kShipyard)
		{
			M3UIShipFactory.UpdateWorkingIcon();
		}
		else if (gID == kRefitFactory)
		{
			M3UIRefitFactory.UpdateWorkingIcon();
		}
		else if (gID == kTech)
		{
			M3UITechCenter.UpdateWorkingIcon();
		}
		else if (gID == kWorkshop)
		{
			M3UIWorkshop.UpdateWorkingIcon();
		}
        else if (gID == kMech)
        {
            M3UIMechFactory.UpdateWorkingIcon();
        }
		else if (gID == kForge)
		{
			M3UIBoostFactory.UpdateWorkingIcon();
		}

	}
	
	/// <summary>
	/// Hides the grade, sprite, produce button, collider object, animator and slider, leaving a
	/// blank slot.
	/// </summary>
	void ForceNoMatch()
	{
		M3CC_LABEL.SetTk2DTextInst(gradeLabel, false);
		M3CC_LABEL.SetTk2DSpriteInst(gradeImg, false);
		M3CC_LABEL.SetTk2DSpriteInst(img, false);
        M3CC_LABEL.SetButtonIcon(produce, false);
        M3CC_LABEL.SetButtonIcon(TeCol.gameObject, false);

		SetTk2dAnimatorInst(this, false);

		SetTimeSlider(TeTimectrl, false);

	}
	
	public void ToBuild_empty( )
	{
		ForceNoMatch();				

		img.spriteId = img.GetSpriteIdByName(sSpriteName[0]);
		M3CC_LABEL.SetTk2DSpriteInst(img, true);
		SetTk2dAnimatorInst(this, false);
		Color co = img.color;
				img.color = new Color(co.r, co.g, co.b, 1);
	}
	
	/// <summary>
	/// Command centers return true at once, before the popo offset and the lock check. The other
	/// ids return false if missing from mb.build_limit_map, if locked (shown with gray materials)
	/// or if still being built.
	/// </summary>
	public bool CheckBuildCanBeCreated()
	{		
		if (gID == kCommandCenter)
		{
			return true;
		}
		
		if (gID == kTech)
		{
			// pos 修改
			Transform t = popo.transform;
			t.localPosition = sTechPopoPos;
		}
        else if (gID == kShip)
        {
            Transform t = popo.transform;
            t.localPosition = sDeckPopoPos;
        }
        else if (gID == kMech)
        {            
			Transform t = popo.transform;
            t.localPosition = sMechPopoPos;
        }
        int key = mb.PosAndIDToU16(gID, SiteId);
        if (mb.build_limit_map.ContainsKey(key))
        {
            mb_build_limit p = mb.build_limit_map[key];
            UnlockGrade = p.nUnlockLevel;
            if (p.nUnlockLevel > M3CC_UNLOCKED.commandCenterLevel)
            {  // 禁用
                img.renderer.sharedMaterial = FactoryList.grayMaterial;
                gradeImg.renderer.sharedMaterial = FactoryList.grayLabelMaterial;                
                if (UnBuild == 0)
                    SetTk2dAnimatorInst(this, false);
                return false;
            }
            else
            {
                // Unlocked: restores the sprites' own materials in case an earlier call left them
                // gray.
                img.UpdateMaterial_now();
                gradeImg.UpdateMaterial_now();
                M3CC_LABEL.SetTk2DSpriteInst(gradeImg, true);
            }

            if (UnBuild == 0)
            {   // 是已创建的建筑物
                if (BuildData.s_BuildingMap.ContainsKey(mb.PosAndIDToU16(gID, SiteId)) == false )
                {   // 建造中
                    // Built-to-be but missing from s_BuildingMap counts as under construction:
                    // drawn at 57% alpha and reported false.
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0.57f);
                    img.Build();
                    return false;
                }
                return true; // 已造好的，直接返回
            }
            else
            {   // 不存在的建筑物
                if(gID == kStarLab)
                {
                    M3CC_LABEL.SetTk2DTextInst(gradeLabel, true);
                }
                return true;
            }
        }
        return false;
	}
	
	/// <summary>
	/// Ids below kUranium unlock by site number. Example: SiteId 7, ccUnlockedLevel 5,
	/// commandCenterLevel 12 gives UnlockGrade max(1, 2*5) = 10 and nUnlockCount 12/5 + 5 = 7, so
	/// site 7 is shown and true is returned. Sites up to 5 always get UnlockGrade 1.
	/// </summary>
	public bool CheckMineCanBeCreated()
	{
		int nUnlockCC = M3CC_UNLOCKED.commandCenterLevel;
		if (gID < kUranium)
		{
			int nUnlockSpace = M3CC_UNLOCKED.ccUnlockedLevel;
			UnlockGrade = Mathf.Max(1, (SiteId - 5) * nUnlockSpace);
			int nUnlockCount = nUnlockCC / nUnlockSpace + 5;
			M3CC_LABEL.SetTk2DSpriteInst(img, SiteId <= nUnlockCount);
			return SiteId <= nUnlockCount;			
		}
		else if (gID == kUranium)
		{
			int key = mb.PosAndIDToU16(gID, SiteId);
			if (mb.build_limit_map.ContainsKey(key))
			{
				mb_build_limit p = mb.build_limit_map[key];
				UnlockGrade = p.nUnlockLevel;

				M3CC_LABEL.SetTk2DSpriteInst(img, p.nUnlockLevel <= nUnlockCC);
				return p.nUnlockLevel <= nUnlockCC;
			}
		}
		
		return false;
	}
		
	/// <summary>
	/// Places, sizes and turns TeCol from ImgCollider[id]'s fields c, s and at, and enables the
	/// collider object. The center z is fixed at -1.5. A zero angle leaves the transform's current
	/// rotation unchanged.
	/// </summary>
	void UpdateCollider_now(int id)
	{
		if (TeCol == null)
		{
			return;
		}
		
		BUILD_COL b = ImgCollider[id];
		TeCol.center = new Vector3(b.c.x, b.c.y, -1.5f);
		TeCol.size = new Vector3(b.s.x, b.s.y, 1);
        M3CC_LABEL.SetButtonIcon(TeCol.gameObject, true);
		if (b.at != 0)
		{
			float val = b.at;
			Transform t = GCBetter.X_GetComponent<Transform>(TeCol);
			t.localRotation = Quaternion.Euler(0, 0, val);
		}
	}

	/// <summary>
	/// secs is the time left to EndTimeSec and nLastSecs the time elapsed against BuildTimeout.
	/// Example: 30 s left of 120 gives a slider of 90/120 = 0.75. A past end time skips the loop,
	/// hiding the slider at once.
	/// </summary>
	IEnumerator Countdown(int EndTimeSec)
	{
		SetTimeSlider(TeTimectrl, true);
        int secs = EndTimeSec - xd_gameware.GetCurTime();
        int nLastSecs = Mathf.Max(0, BuildTimeout - secs);
        if (secs < 0)
		{secs = 0;}
        while (secs > 0)
        {
            secs = (EndTimeSec - xd_gameware.GetCurTime());
            nLastSecs = Mathf.Max(0, BuildTimeout - secs);
            TeTimectrl.sliderValue = (float)nLastSecs / (float)BuildTimeout;
            yield return CoroutineTool.waitForSeconds_1;
        }
        SetTimeSlider(TeTimectrl, false);

		Img_onAckTEBuildFiniteRst();
	}

    /// <summary>
    /// Only runs when the slot has an entry in s_BuildingTeMap. A level-1 entry refreshes the art
    /// through ToBuild first. Duration falls back to 10 unless mb.build_map holds the (byBuildID2,
    /// byLevel4) key.
    /// </summary>
    public void UpgradeTime_now()
    {
        int key = mb.PosAndIDToU16(gID, SiteId);
        if (BuildData.s_BuildingTeMap.ContainsKey(key))
        {
            TEBuild p = BuildData.s_BuildingTeMap[key];
            if (p.byLevel4 == 1)
            {
                ToBuild();
            }
            int Study_key = mb.PosAndIDToU16(p.byBuildID2, p.byLevel4);
            
            BuildTimeout = 10;

            if (mb.build_map.ContainsKey(Study_key))
            {
                mb_build p1 = mb.build_map[Study_key];
                BuildTimeout = M3CC_UNLOCKED.ACCEL_UpgradeTime(p1.nTime);
            }
            Begin(p.nTimeout5);
        }
    }

    /// <summary>
    /// Looks the id up in item_app_map, then ship_app_map; the produce button shows only if one of
    /// them has it.
    /// </summary>
    public void SetProduceIcon(int propID)
    {
        bool	b_ok = false;

        if (mb.item_app_map.ContainsKey(propID) )
		{
			mb_item_app p = mb.item_app_map[propID];
			mAtlas.SetSprite(produceIcon, p.szIconAddr);
            b_ok = true;
		}
        else if (mb.ship_app_map.ContainsKey(propID))
        {
            mb_ship_app p = mb.ship_app_map[propID];
            mAtlas.SetSprite(produceIcon, p.szIconAddr);
            b_ok = true;
        }
		
		if (gID == kMech)
		{
			Transform t = produce.transform;
			t.localPosition = new Vector3(-20, 30, 0);
		}

        M3CC_LABEL.SetButtonIcon(produce, b_ok);
    }
    public void SetTechUpgradeIcon(int propID)
    {
        bool b_ok = false;
        
        if (mb.tech_app_map.ContainsKey(propID))
        {
            mb_tech_app p = mb.tech_app_map[propID];
            mAtlas.SetSprite(produceIcon, p.szIconAddr);
            b_ok = true;
        }

        M3CC_LABEL.SetButtonIcon(produce, b_ok);
    }

	/// <summary>
	/// inst true hides the building visuals and false shows them. Resource ids 0 to 4 with no
	/// building return early, so their grade stays as it was.
	/// </summary>
	public void ToIdle(bool inst)
	{
		int key = mb.PosAndIDToU16(gID, SiteId);
        System.Collections.Generic.Dictionary<int, Build> m = BuildData.s_BuildingMap;
		if (CheckIsAirShip(gID))
		{
			M3CC_LABEL.SetAnimatorFX(AS_cp, !inst);
		}
		else if (gID < 5)	// 资源建筑		0 - empty-land 4 - uranium
		{
			if (m.ContainsKey(key) == false)
                return; // 没有建筑就不显示动画

			if (CheckIsBuildAni(gID))
			{	// 动画
				M3CC_LABEL.SetAnimatorFX(AS_cp, !inst);
			}
			else
			{	// 贴图
				M3CC_LABEL.SetTk2DSpriteInst(img, !inst);
			}

		}
		else if (CheckIsBuildAni(gID))
		{	// 动画
			M3CC_LABEL.SetAnimatorFX(AS_cp, !inst);
		}
		else
		{	// 贴图
			M3CC_LABEL.SetTk2DSpriteInst(img, !inst);
		}

		if ( m.ContainsKey( key) )
		{
			M3CC_LABEL.SetTk2DTextInst(gradeLabel, !inst);
			M3CC_LABEL.SetTk2DSpriteInst(gradeImg, !inst);
		}
	}

    /// <summary>
    /// Countdown is started and stopped by name, which Unity requires so that StopCoroutine by
    /// string can find it; this also drops any countdown already running.
    /// </summary>
    void Begin(int EndTimeSec)
    {
        StopCoroutine("Countdown");
        StartCoroutine("Countdown", EndTimeSec);		
    }

	void Img_onAckTEBuildFiniteRst()
	{
	}
	
     /// <summary>
     /// Hides the slider and stops the countdown without running Img_onAckTEBuildFiniteRst.
     /// </summary>
     public void UpgradeTECancel()
     {
        SetTimeSlider(TeTimectrl, false);
        StopCoroutine("Countdown");
     }
     
     /// <summary>
     /// Shows the grade only for a building in s_BuildingMap whose byLevel3 is above 0.
     /// </summary>
     public void UnGradeCancel()
     {
        bool b = false;
        int key = mb.PosAndIDToU16(gID, SiteId);
		if ( BuildData.s_BuildingMap.ContainsKey(key))
			b = BuildData.s_BuildingMap[key].byLevel3 > 0;
		M3CC_LABEL.SetTk2DSpriteInst(gradeImg, b);
		M3CC_LABEL.SetTk2DTextInst(gradeLabel, b);
     }
     static void SetTimeSlider(UISlider s, bool inst)
     {
        M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
     }
	/// <summary>
	/// Click feedback: img darkens to gray and comes back, with touch blocked, then cb runs with
	/// args.
	/// </summary>
	public void FlashOkDelegate(FactoryFrame.FactoryCallback cb, BUILD_SET_ID args)
	{
		// Kill(false) ends the earlier flash without firing its OnComplete, so that callback never
		// runs and touch protection stays on until this new flash completes.
		if (mFlashGrayOn != null)
		{
			mFlashGrayOn.Kill(false);
			mFlashGrayOn = null;
		}
		M3GameTe.TouchProtect(true);
		// Original color captured so the second tween returns to it. Each half is 0.27 s, 0.54 s
		// in total, and alpha is kept.
		Color co = img.color;
		mFlashGrayOn = DOTween.Sequence();
		mFlashGrayOn.Append(DOTween.To(() => img.color, c => img.color = c, new Color(0.5f, 0.5f, 0.5f, co.a), 0.27f));
		mFlashGrayOn.Append(DOTween.To(() => img.color, c => img.color = c, co, 0.27f));
		mFlashGrayOn.SetEase(Ease.Linear);
		// Fixed update with timeScale ignored, so the flash still runs when the game's time scale
		// is 0.
		mFlashGrayOn.SetUpdate(UpdateType.Fixed, true);
		mFlashGrayOn.SetAutoKill(true);
		mFlashGrayOn.OnComplete(() =>
		{
			mFlashGrayOn = null;
			M3GameTe.TouchProtect(false);
			cb(args);
		});
		mFlashGrayOn.Play();
	}

	/// <summary>
	/// Kills any running flash so its callback cannot touch this destroyed component; because it is
	/// not completed, TouchProtect(false) and cb are not called.
	/// </summary>
	void    OnDestroy()
	{
		if (  mFlashGrayOn != null)
		{
			mFlashGrayOn.Kill(false);
			mFlashGrayOn = null;
		}
	}
}
