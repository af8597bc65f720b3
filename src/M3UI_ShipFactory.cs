/*
 * Two NGUI components for the ship production, refit and boost screens. M3ShipItem is a recycled
 * list cell for one ship type. Setting gid or calling ResetItem marks it dirty, and LateUpdate
 * then clears it, maps the list index to a ship id through M3CC_SHIP_LIST, and fills it from the
 * mb tables, comparing the ship's unlock grade with the mode's current level. Tapping a cell sends
 * the ship id and per-unit build time to the open factory frame. M3ShipTeItem shows one queued or
 * running job from the BoostData, RefitData or ShipData job map and runs a countdown coroutine.
 * Its speed-up and cancel buttons go through a confirm dialog and a server request, and a cancel
 * acknowledgement removes the job and reloads the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// List cell for one ship type. BindMade picks the mode, and Init must run before any fill because
/// the fill methods write to labels that Init looks up.
/// </summary>
public class M3ShipItem : ScrollSurface
{
	public GameObject Intro;
	UILabel shipNameLabel;
	UILabel shipCountLabel;
	public GameObject TeTimeicon;
	UILabel TimeCountLabel;
	UILabel canUnlockLabel;
	
	public GameObject TeCol;
	public UISprite shipIcon;
	public UISprite Updown;
	public GameObject infoBtn;
	
	/// <summary>
	/// Ship id resolved from the list index during a refresh. A value of 0 means the cell is
	/// unfilled, and the info button then does nothing.
	/// </summary>
	public int AutoShipID = 0;
	public int UnlockGrade = 0;
	/// <summary>
	/// Unaccelerated per-unit time read from the mode's table. It starts at 1 and is passed
	/// unchanged to the factory frame on selection.
	/// </summary>
	int BuildTimePer = 1;
	/// <summary>
	/// List index, not a ship id. LateUpdate and the *_now methods turn it into AutoShipID.
	/// </summary>
	int mAutoItemID = 0;
	/// <summary>
	/// Dirty flag. Setting gid several times in one frame leads to one rebuild in LateUpdate.
	/// </summary>
	bool hasChanged = false;
	
	/// <summary>
	/// Mode selector, set by BindMade and compared against the ShipRefitType SLT_ constants by
	/// every per-mode branch.
	/// </summary>
	int S_Ship_s = 0;
	
	/// <summary>
	/// Finds the child labels by name under Intro and TeTimeicon, applies their fonts, and wires
	/// the cell and info-button click handlers.
	/// </summary>
	void InitTabBiaoTi()
	{
		shipNameLabel = M3CC_LABEL.FindCall_labelX(Intro, "nameLabel");
		shipCountLabel = M3CC_LABEL.FindCall_labelX(Intro, "numLabel");
		canUnlockLabel = M3CC_LABEL.FindCall_labelX(Intro, "canUnlock");
		TimeCountLabel = M3CC_LABEL.FindCall_labelX(TeTimeicon, "ms");
		M3CC_LABEL.SetTeLabelScale(shipNameLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(shipCountLabel, M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(TimeCountLabel, M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(canUnlockLabel, M3CC_LABEL.FONT_STATUS);
		UIEventListener.Get(TeCol).onClick = MSIF_onSelectHandler;
		UIEventListener.Get(infoBtn).onClick = M3UI_onInfoBtnHandler;
	}
	
	/// <summary>
	/// Resolves the labels first, then hides everything, so the cell stays blank until a gid
	/// arrives.
	/// </summary>
	public void Init()
	{
		InitTabBiaoTi();
		ForceNoMatch();
	}
	
	public void BindMade(int n)
	{
		this.S_Ship_s = n;
	}
	
	override public int gid
	{
		get { return this.mAutoItemID; }
		set
		{
			this.mAutoItemID = value;
			this.hasChanged = true;
		}
	}
	
	/// <summary>
	/// Forces a rebuild with the same index, for example after the underlying ship data changes.
	/// </summary>
	override public void ResetItem()
	{
		this.hasChanged = true;
	}
	
	/// <summary>
	/// With false, disables both the cell and info colliders. With true, the cell collider is
	/// enabled only if the ship has a table row for this mode, and the info button only while the
	/// ship is locked. For example, unlock grade 5 at level 3 gives 5 &gt; 3, so info is enabled.
	/// </summary>
	public void disCollider(bool b)
	{
		if(b)
		{
			if (this.S_Ship_s == ShipRefitType.SLT_boost)
			{
				if (mb.ship_boost_map.ContainsKey(AutoShipID))
				{
					int curLevel = M3CC_SHIP_ACCEL.getBoostLevel();
					mb_ship_boost _mb_ship_boost = mb.ship_boost_map[AutoShipID];
					M3CC_LABEL.SetImageButtonInst(infoBtn, _mb_ship_boost.nUnlockGrade > curLevel);
					M3CC_LABEL.SetTeColInst(TeCol, true);
				}
				else
				{
					M3CC_LABEL.SetTeColInst(TeCol, false);
					M3CC_LABEL.SetImageButtonInst(infoBtn, false);
				}
			}
			else if (this.S_Ship_s == ShipRefitType.SLT_refit)
			{
				if (mb.ship_limit_map.ContainsKey(AutoShipID))
				{
					int curLevel = M3CC_SHIP_ACCEL.getMaxLevel();
					mb_ship_limit _mb_ship_limit = mb.ship_limit_map[AutoShipID];
					M3CC_LABEL.SetImageButtonInst(infoBtn, _mb_ship_limit.nUnlockGrade > curLevel);
					M3CC_LABEL.SetTeColInst(TeCol, true);
				}
				else
				{
					M3CC_LABEL.SetTeColInst(TeCol, false);
					M3CC_LABEL.SetImageButtonInst(infoBtn, false);
				}
			}
			else if (this.S_Ship_s == ShipRefitType.SLT_made)
			{
				if (mb.ship_limit_map.ContainsKey(AutoShipID))
				{
					// Made mode measures the unlock grade against the current shipyard's level,
					// not a global level.
					int SHIPYARD_sID = M3UIShipFactory.SiteID;
					int curLevel = M3CC_SHIP_ACCEL.shipyardLevel[SHIPYARD_sID];
					mb_ship_limit _mb_ship_limit = mb.ship_limit_map[AutoShipID];
					M3CC_LABEL.SetImageButtonInst(infoBtn, _mb_ship_limit.nUnlockGrade > curLevel);
					M3CC_LABEL.SetTeColInst(TeCol, true);
				}
				else
				{
					M3CC_LABEL.SetTeColInst(TeCol, false);
					M3CC_LABEL.SetImageButtonInst(infoBtn, false);
				}
			}
			else
			{
				M3CC_LABEL.SetTeColInst(TeCol, false);
				M3CC_LABEL.SetImageButtonInst(infoBtn, false);
			}
		}
		else
		{
			M3CC_LABEL.SetTeColInst(TeCol, b);
			M3CC_LABEL.SetImageButtonInst(infoBtn, b);
		}
	}
	
	//	ship_boost
	void ToBuild_Boost()
	{
		if (mb.ship_boost_map.ContainsKey(AutoShipID))
		{
			int curLevel = M3CC_SHIP_ACCEL.getBoostLevel();
			mb_ship_boost _mb_ship_boost = mb.ship_boost_map[AutoShipID];
			UnlockGrade = _mb_ship_boost.nUnlockGrade;
			if (mb.ship_app_map.ContainsKey(AutoShipID))
			{
				mb_ship_app _mb_ship_app = mb.ship_app_map[AutoShipID];
				string shipTagName = mb.GetLangByTag(_mb_ship_app.szName);
				this.shipNameLabel.supportEncoding = true;
				// The NGUI colour tag only renders because supportEncoding is switched on first.
				this.shipNameLabel.text = string.Format(@"[77D966]{0}[-]", shipTagName);
				M3CC_LABEL.SetTeLabelInst(this.shipNameLabel, true);
				
				this.shipIcon.spriteName = _mb_ship_app.szIconAddr;
				M3CC_LABEL.SetTeIconInst(this.shipIcon, true);
			}
			Dictionary<int, Ship> shipMap = ShipData.s_ShipMap;
			// Stays 0 when the player owns none of this ship.
			int myNum2 = 0;
			if (shipMap.ContainsKey(AutoShipID))
			{
				Ship _ship = shipMap[AutoShipID];
				myNum2 = _ship.wNum2;
			}
			string text = mb.GetLangByTag("currentNum");
			shipCountLabel.text = string.Format(@"{0}[00FF00]{1}[-]", text, myNum2);
			M3CC_LABEL.SetTeLabelInst(shipCountLabel, true);
			
			
			// Locked ship: the info button and requirement text appear and the time icon is
			// hidden. TeCol stays enabled in both branches, so locked ships can still be selected.
			if (_mb_ship_boost.nUnlockGrade > curLevel)
			{
				M3CC_LABEL.SetImageButtonInst(infoBtn, true);
				M3CC_LABEL.SetImageButtonInst(TeCol, true);

				SetTimeicon(this, false);
				text = mb.GetLangByTag("advanced_building_scene_level_require");
				canUnlockLabel.text = string.Format(text, _mb_ship_boost.nUnlockGrade);
			}
			else
			{
				M3CC_LABEL.SetImageButtonInst(infoBtn, false);
				M3CC_LABEL.SetImageButtonInst(TeCol, true);
			}
			
			if (mb.ship_lvlup_map.ContainsKey(AutoShipID))
			{
				mb_ship_lvlup _mb_ship_lvlup = mb.ship_lvlup_map[AutoShipID];

				// The time icon reappears only when the ship is unlocked, matching the hide done
				// in the locked branch.
				SetTimeicon(this, _mb_ship_boost.nUnlockGrade <= curLevel);
				BuildTimePer = _mb_ship_lvlup.nTimeCount;

				// The label shows the accelerated time for a single unit, while BuildTimePer keeps
				// the raw table value.
				int EndTimeSec = M3CC_SHIP_ACCEL.ACCEL_ShipBoostTime(1, _mb_ship_lvlup.nTimeCount);
				TimeCountLabel.text = StringTime.getStringFromSecs(EndTimeSec);
			}
			M3CC_LABEL.SetTeLabelInst(this.canUnlockLabel, _mb_ship_boost.nUnlockGrade > curLevel);
			M3CC_LABEL.SetTeIconInst(this.Updown, true);
		}
	}
	
	//	ship_limit
	void ToBuild_Refit()
	{
		if (mb.ship_limit_map.ContainsKey(AutoShipID))
		{
			int curLevel = M3CC_SHIP_ACCEL.getMaxLevel();
			mb_ship_limit _mb_ship_limit = mb.ship_limit_map[AutoShipID];
			UnlockGrade = _mb_ship_limit.nUnlockGrade;
			if (mb.ship_app_map.ContainsKey(AutoShipID))
			{
				mb_ship_app _mb_ship_app = mb.ship_app_map[AutoShipID];
				string shipTagName = mb.GetLangByTag(_mb_ship_app.szName);
				this.shipNameLabel.supportEncoding = true;
				this.shipNameLabel.text = string.Format(@"[77D966]{0}[-]", shipTagName);
				M3CC_LABEL.SetTeLabelInst(this.shipNameLabel, true);
				
				this.shipIcon.spriteName = _mb_ship_app.szIconAddr;
				M3CC_LABEL.SetTeIconInst(this.shipIcon, true);
			}
			Dictionary<int, Ship> shipMap = ShipData.s_ShipMap;
			int myNum2 = 0;
			if (shipMap.ContainsKey(AutoShipID))
			{
				Ship _ship = shipMap[AutoShipID];
				myNum2 = _ship.wNum2;
			}
			string text = mb.GetLangByTag("currentNum");
			shipCountLabel.text = string.Format(@"{0}[00FF00]{1}[-]", text, myNum2);
			M3CC_LABEL.SetTeLabelInst(shipCountLabel, true);
			
			if (_mb_ship_limit.nUnlockGrade > curLevel)
			{
				M3CC_LABEL.SetImageButtonInst(infoBtn, true);
				M3CC_LABEL.SetImageButtonInst(TeCol, true);

				SetTimeicon(this, false);
				text = mb.GetLangByTag("chuanwu_level_require");
				canUnlockLabel.text = string.Format(text, _mb_ship_limit.nUnlockGrade);
			}
			else
			{
				M3CC_LABEL.SetImageButtonInst(infoBtn, false);
				M3CC_LABEL.SetImageButtonInst(TeCol, true);
			}
			
			if (mb.ship_lvlup_map.ContainsKey(AutoShipID))
			{
				mb_ship_lvlup _mb_ship_lvlup = mb.ship_lvlup_map[AutoShipID];
				
				SetTimeicon(this, _mb_ship_limit.nUnlockGrade <= curLevel);
				BuildTimePer = _mb_ship_lvlup.nTimeCount;
				int EndTimeSec = M3CC_SHIP_ACCEL.ACCEL_ShipRefitTime(1, _mb_ship_lvlup.nTimeCount);
				
				TimeCountLabel.text = StringTime.getStringFromSecs(EndTimeSec);
			}
			M3CC_LABEL.SetTeLabelInst(this.canUnlockLabel, _mb_ship_limit.nUnlockGrade > curLevel);
			M3CC_LABEL.SetTeIconInst(this.Updown, true);
		}
	}
	
	/// <summary>
	/// Made-mode fill. The level is the given shipyard's level, and the time comes from ship_made,
	/// accelerated for that shipyard and one unit.
	/// </summary>
	void ToBuild(int kSHIPYARD_sID)
	{
		//	ship_limit
		if (mb.ship_limit_map.ContainsKey(AutoShipID))
		{
			int curLevel = M3CC_SHIP_ACCEL.shipyardLevel[kSHIPYARD_sID];
			mb_ship_limit _mb_ship_limit = mb.ship_limit_map[AutoShipID];
			UnlockGrade = _mb_ship_limit.nUnlockGrade;
			if (mb.ship_app_map.ContainsKey(AutoShipID))
			{
				mb_ship_app _mb_ship_app = mb.ship_app_map[AutoShipID];
				string shipTagName = mb.GetLangByTag(_mb_ship_app.szName);
				this.shipNameLabel.supportEncoding = true;
				this.shipNameLabel.text = string.Format(@"[77D966]{0}[-]", shipTagName);
				M3CC_LABEL.SetTeLabelInst(this.shipNameLabel, true);
				
				this.shipIcon.spriteName = _mb_ship_app.szIconAddr;
				M3CC_LABEL.SetTeIconInst(this.shipIcon, true);
			}
			Dictionary<int, Ship> shipMap = ShipData.s_ShipMap;
			int myNum2 = 0;
			if (shipMap.ContainsKey(AutoShipID))
			{
				Ship _ship = shipMap[AutoShipID];
				myNum2 = _ship.wNum2;
			}
			string text = mb.GetLangByTag("currentNum");
			shipCountLabel.text = string.Format(@"{0}[00FF00]{1}[-]", text, myNum2);
			M3CC_LABEL.SetTeLabelInst(shipCountLabel, true);
			
			if (_mb_ship_limit.nUnlockGrade > curLevel)
			{
				M3CC_LABEL.SetImageButtonInst(infoBtn, true);
				M3CC_LABEL.SetImageButtonInst(TeCol, true);

				SetTimeicon(this, false);
				text = mb.GetLangByTag("chuanwu_level_require");
				canUnlockLabel.text = string.Format(text, _mb_ship_limit.nUnlockGrade);
			}
			else
			{
				M3CC_LABEL.SetImageButtonInst(infoBtn, false);
				M3CC_LABEL.SetImageButtonInst(TeCol, true);
			}
			
			if (mb.ship_made_map.ContainsKey(AutoShipID))
			{
				mb_ship_made _mb_ship_made = mb.ship_made_map[AutoShipID];

				// Calls SetButtonIcon directly on the time icon, which does the same as
				// SetTimeicon.
				M3CC_LABEL.SetButtonIcon(this.TeTimeicon, _mb_ship_limit.nUnlockGrade <= curLevel);
				BuildTimePer = _mb_ship_made.nTime;
				int EndTimeSec = M3CC_SHIP_ACCEL.ACCEL_ShipMadeTime(kSHIPYARD_sID, 1, _mb_ship_made.nTime);
				
				TimeCountLabel.text = StringTime.getStringFromSecs(EndTimeSec);
			}
			M3CC_LABEL.SetTeLabelInst(this.canUnlockLabel, _mb_ship_limit.nUnlockGrade > curLevel);
			M3CC_LABEL.SetTeIconInst(this.Updown, true);
		}
	}
		
	/// <summary>
	/// Hides every element and disables both colliders, so a recycled cell never shows the previous
	/// ship's data while it is being refilled.
	/// </summary>
	void ForceNoMatch()
	{
		SetTimeicon(this, false);           //最下面的时间图片
		M3CC_LABEL.SetTeLabelInst(this.shipNameLabel, false);
		M3CC_LABEL.SetTeLabelInst(this.shipCountLabel, false);
		M3CC_LABEL.SetTeLabelInst(this.canUnlockLabel, false);
		M3CC_LABEL.SetTeIconInst(this.shipIcon, false);
		M3CC_LABEL.SetImageButtonInst(TeCol, false);
		M3CC_LABEL.SetImageButtonInst(infoBtn, false);
		M3CC_LABEL.SetTeIconInst(this.Updown, false);
	}
		
	static void SetTimeicon(M3ShipItem s, bool inst)
	{
		M3CC_LABEL.SetButtonIcon(s.TeTimeicon, inst);
	}

	/// <summary>
	/// Lets guide code trigger the same selection as a tap. The handler ignores the GameObject it
	/// is given.
	/// </summary>
	public void GUIDE_DOSelect()
	{
		MSIF_onSelectHandler(gameObject);
	}
		
	/// <summary>
	/// Looks up the factory frame for this mode. It does nothing if that frame is missing or sits
	/// in the background, so a tap cannot feed a hidden frame.
	/// </summary>
	void MSIF_onSelectHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		if (this.S_Ship_s == ShipRefitType.SLT_boost)
		{//	ship_boost
			M3UIBoostFactory s = M3UI2DParent.Find<M3UIBoostFactory>();
			if (s == null || s.DepthInBackground) { return; }
			s.UpdateInfeedTo(this.AutoShipID, this.BuildTimePer);
		}
		else if (this.S_Ship_s == ShipRefitType.SLT_refit)
		{//	ship_limit
			M3UIRefitFactory s = M3UI2DParent.Find<M3UIRefitFactory>();
			if (s == null || s.DepthInBackground) { return; }
			s.UpdateInfeedTo(this.AutoShipID, this.BuildTimePer);
		}
		else if (this.S_Ship_s == ShipRefitType.SLT_made)
		{
			M3UIShipFactory s = M3UI2DParent.Find<M3UIShipFactory>();
			if (s == null || s.DepthInBackground) { return; }
			s.UpdateInfeedTo(this.AutoShipID, this.BuildTimePer);
		}
	}		
	
	void LateUpdate()
	{
		if (this.hasChanged)
		{
			// The flag is cleared before rebuilding, so a gid set during the fill calls triggers
			// another refresh next frame.
			this.hasChanged = false;
			ForceNoMatch();
			
			if (this.S_Ship_s == ShipRefitType.SLT_made)
			{
				// Indexes the mode's id list directly, so mAutoItemID must be within that list's
				// range.
				this.AutoShipID = (int)M3CC_SHIP_LIST.IDs[mAutoItemID];
				int SHIPYARD_sID = M3UIShipFactory.SiteID;
				ToBuild(SHIPYARD_sID);
			}
			else if (this.S_Ship_s == ShipRefitType.SLT_refit)
			{
				this.AutoShipID = (int)M3CC_SHIP_LIST.IDs_lvlup[mAutoItemID];
				ToBuild_Refit();
			}
			else if (this.S_Ship_s == ShipRefitType.SLT_boost)
			{
				this.AutoShipID = (int)M3CC_SHIP_LIST.IDs_boost[mAutoItemID];
				ToBuild_Boost();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds immediately instead of waiting for LateUpdate, using GetID rather than direct
	/// indexing. It leaves hasChanged untouched, so a pending LateUpdate refresh still runs.
	/// </summary>
	public void ToBuild_MadeShip_now()
	{
		ForceNoMatch();
		
		this.AutoShipID = M3CC_SHIP_LIST.GetID(mAutoItemID);
		int SHIPYARD_sID = M3UIShipFactory.SiteID;
		ToBuild(SHIPYARD_sID);
	}
	
	public void ToBuild_BoostShip_now()
	{
		ForceNoMatch();
		
		this.AutoShipID = M3CC_SHIP_LIST.GetBoostID(mAutoItemID);
		ToBuild_Boost();
	}
	
	public void ToBuild_RefitShip_now()
	{
		ForceNoMatch();
		
		this.AutoShipID = M3CC_SHIP_LIST.GetLvlUp(mAutoItemID);
		ToBuild_Refit();
	}
	
	/// <summary>
	/// Opens the ship intro at DEPTH_TOP4, above the factory frames that use DEPTH_TOP3.
	/// </summary>
	void M3UI_onInfoBtnHandler(UnityEngine.GameObject go)
	{
		if (AutoShipID == 0)
		{
			return;
		}
		float depth = M3UI2DParent.DEPTH_TOP4;
		M3ShipIntro.M3UI_D3X_Intro(this.AutoShipID, depth);
	}
}

/// <summary>
/// One row of the job queue. Set AutoShipTEID, call Init, then call the fill method that matches
/// the map holding that id.
/// </summary>
public class M3ShipTeItem : MonoBehaviour
{
	/// <summary>
	/// Key into the job map. The dictionary indexer throws if the fill method runs with an id that
	/// is absent from its map.
	/// </summary>
	public ulong AutoShipTEID = 0;//ID
	/// <summary>
	/// 1 means queued. It is also sent with the cancel request.
	/// </summary>
	int AutoTEType = 0;
	public UISprite shipIcon;       //图片
	public UISlider timectrl;       //进度条，
	public UILabel shipCountLabel;  //数量，
	public UILabel shipCountdown;   //倒计时
	public GameObject opFinite;     //加速
	public GameObject opCancel;     //取消
	
	/// <summary>
	/// Absolute end time on the same clock as xd_gameware.GetCurTime, and also the input to the gem
	/// cost.
	/// </summary>
	int BuildEndTimeSec = 0;
	/// <summary>
	/// Total accelerated duration for the whole batch. The default of 1 keeps a nonzero divisor for
	/// the progress ratio when the table lacks the ship.
	/// </summary>
	int BuildTimeout = 1;
	
	/// <summary>
	/// Says which job map to clear on a cancel acknowledgement. The boost and refit fills overwrite
	/// it, while ToBuild keeps the SLT_made default.
	/// </summary>
	int checkIsRefit = ShipRefitType.SLT_made;
	
	public void Init()
	{
		UIEventListener.Get(opFinite).onClick = M3UI_onFiniteHandler;
		UIEventListener.Get(opCancel).onClick = M3UI_onCancelHandler;
		// State 0 hides the progress bar and both buttons.
		MSUF_SetState(0);            //加速，取消，隐藏，相应的按钮
	}
	
	/// <summary>
	/// Boost job fill: the label reads "name*count" and the time covers all units. A queued job
	/// stops any countdown, shows the waiting text, keeps only cancel visible and empties the bar.
	/// A running job starts the countdown.
	/// </summary>
	public void ToBuild_Boost()
	{
		TEBoost _TEBoost = BoostData.s_TEBoostMap[AutoShipTEID];
		AutoTEType = _TEBoost.byTEType5;
		checkIsRefit = ShipRefitType.SLT_boost;
		int shipid = _TEBoost.wShipID2;
		if (mb.ship_app_map.ContainsKey(shipid))
		{
			mb_ship_app _mb_ship_app = mb.ship_app_map[shipid];
			string shipTagName = mb.GetLangByTag(_mb_ship_app.szName);
			this.shipCountLabel.text = string.Format(@"{0}*{1}", shipTagName, _TEBoost.wNum3);
			this.shipIcon.spriteName = _mb_ship_app.szIconAddr;
		}
		BuildTimeout = 1;
		if (mb.ship_lvlup_map.ContainsKey(shipid))
		{
			mb_ship_lvlup _mb_ship_lvlup = mb.ship_lvlup_map[shipid];
			BuildTimeout = M3CC_SHIP_ACCEL.ACCEL_ShipBoostTime(_TEBoost.wNum3, _mb_ship_lvlup.nTimeCount);
		}
		
		BuildEndTimeSec = _TEBoost.nTimeout4;
		if (AutoTEType == 1)
		{ //	0 建造  1 排队
			UpdateTECancel(true);
			this.shipCountdown.text = mb.GetLangByTag("waiting");
			MSUF_SetState(3);
			
			this.timectrl.sliderValue = 0f;
		}
		else
		{
			MSUF_SetState(1);
			UpdateTE();
		}
	}
	
	public void ToBuild_Refit()
	{
		TERefit _TERefit = RefitData.s_RefitTeMap[AutoShipTEID];
		AutoTEType = _TERefit.byTEType5;
		checkIsRefit = ShipRefitType.SLT_refit;
		int shipid = _TERefit.wShipID2;
		if (mb.ship_app_map.ContainsKey(shipid))
		{
			mb_ship_app _mb_ship_app = mb.ship_app_map[shipid];
			string shipTagName = mb.GetLangByTag(_mb_ship_app.szName);
			this.shipCountLabel.text = string.Format(@"{0}*{1}", shipTagName, _TERefit.wNum3);
			this.shipIcon.spriteName = _mb_ship_app.szIconAddr;
		}
		BuildTimeout = 1;
		if (mb.ship_lvlup_map.ContainsKey(shipid))
		{
			mb_ship_lvlup _mb_ship_lvlup = mb.ship_lvlup_map[shipid];
			BuildTimeout = M3CC_SHIP_ACCEL.ACCEL_ShipRefitTime(_TERefit.wNum3, _mb_ship_lvlup.nTimeCount);
		}
		
		BuildEndTimeSec = _TERefit.nTimeout4;
		if (AutoTEType == 1)
		{ //	0 建造  1 排队
			UpdateTECancel(true);
			this.shipCountdown.text = mb.GetLangByTag("waiting");
			MSUF_SetState(3);
			
			this.timectrl.sliderValue = 0f;
		}
		else
		{
			MSUF_SetState(1);
			UpdateTE();
		}
	}
	
	/// <summary>
	/// Made job fill. Acceleration uses the job's own byPos2 and unit count, not the current
	/// SiteID.
	/// </summary>
	public void ToBuild()
	{
		TEMadeShip _TEMadeShip = ShipData.s_ShipTeMap[AutoShipTEID];
		AutoTEType = _TEMadeShip.byTEType6;
		// 船只 舰船
		int shipid = _TEMadeShip.wShipID3;
		if (mb.ship_app_map.ContainsKey(shipid))
		{
			mb_ship_app _mb_ship_app = mb.ship_app_map[shipid];
			string shipTagName = mb.GetLangByTag(_mb_ship_app.szName);
			this.shipCountLabel.text = string.Format(@"{0}*{1}", shipTagName, _TEMadeShip.wNum4);
			this.shipIcon.spriteName = _mb_ship_app.szIconAddr;
		}
		//生产
		BuildTimeout = 1;
		if (mb.ship_made_map.ContainsKey(shipid))
		{
			mb_ship_made _mb_ship_made = mb.ship_made_map[shipid];
			BuildTimeout = M3CC_SHIP_ACCEL.ACCEL_ShipMadeTime(_TEMadeShip.byPos2, _TEMadeShip.wNum4, _mb_ship_made.nTime);
		}
		
		BuildEndTimeSec = _TEMadeShip.nTimeout5;
		if (AutoTEType == 1)
		{ //	0 建造  1 排队
			UpdateTECancel(true);
			this.shipCountdown.text = mb.GetLangByTag("waiting");
			MSUF_SetState(3);
			
			this.timectrl.sliderValue = 0f;
		}
		else
		{
			MSUF_SetState(1);
			UpdateTE();
		}
	}
	
	/// <summary>
	/// State 1 shows the bar and both clickable buttons. State 2 shows both buttons but disables
	/// their clicks, after a speed-up acknowledgement. State 3 shows the bar and a clickable cancel
	/// button and hides speed-up. State 0, or any other value, hides all three.
	/// </summary>
	public void MSUF_SetState(int val)
	{
		bool bFinite = (val == 1 || val == 2 || val == 3);
		bool bHiden = val == 3;
		
		//	Label 显示用
		SetTimectrl(bFinite);
		
		//	button 显示用
		M3CC_LABEL.SetButtonIcon(this.opFinite, bFinite && !bHiden);
		M3CC_LABEL.SetButtonIcon(this.opCancel, bFinite);
		
		//	button 碰撞
		bool nDismt = (val == 2);
		// Evaluates to !nDismt, so only state 2 disables the clicks.
		M3CC_LABEL.SetImageButtonInst(this.opFinite, 0 == (nDismt ? 1 : 0));
		M3CC_LABEL.SetImageButtonInst(this.opCancel, 0 == (nDismt ? 1 : 0));
	}
	
	void UpdateTE()
	{
		SetTimectrl(true);
		Begin(BuildEndTimeSec);
	}
	
	/// <summary>
	/// The coroutine is started by name so that StopCoroutine with the same name can stop it. This
	/// keeps one countdown per item.
	/// </summary>
	void Begin(int EndTimeSec)
	{
		StopCoroutine("Countdown");
		StartCoroutine("Countdown", EndTimeSec);
	}
	
	/// <summary>
	/// Progress is elapsed over total. For example, with BuildTimeout 600 and 150 s left, elapsed
	/// is 450 and the slider reads 0.75. The loop ticks every 60 s above an hour and every second
	/// below it. A job already past its end skips the loop.
	/// </summary>
	System.Collections.IEnumerator Countdown(int EndTimeSec)
	{
		int secs = EndTimeSec - xd_gameware.GetCurTime();
		if (secs < 0)
		{
			secs = 0;
		}
		int nLastSecs = Mathf.Max(0, (BuildTimeout - secs));
		while (secs > 0)
		{
			secs = EndTimeSec - xd_gameware.GetCurTime();
			nLastSecs = Mathf.Max(0, (BuildTimeout - secs));
			this.timectrl.sliderValue = (float) nLastSecs / (float) BuildTimeout;

			this.shipCountdown.text = StringTime.getStringFromSecs(secs);

			if (secs > 3600)
			{
				yield return CoroutineTool.waitForSeconds_60;
			}
			else
			{
				yield return CoroutineTool.waitForSeconds_1;
			}
		}

		// The end state is forced to zero and a full bar, and both buttons lose their clicks. A
		// later refresh of the list has to replace this row.
		this.shipCountdown.text = StringTime.getStringFromSecs(0);
		this.timectrl.sliderValue = 1f;
		
		//	当时间走完 加速和取消 的按钮全部不可以点
		M3CC_LABEL.SetImageButtonInst(this.opFinite, false);
		M3CC_LABEL.SetImageButtonInst(this.opCancel, false);
	}
	
	void SetTimectrl(bool b)
	{
		M3CC_LABEL.SetButtonIcon(this.timectrl.gameObject, b);
	}
		
	void M3UI_onAckTEMadeFiniteRst()
	{
		MSUF_SetState(2);
	}
		
	void M3UI_onFiniteHandler(UnityEngine.GameObject o)
	{
		M3CC_LABEL.PlayButtonSound();

		// A cost of -1 means a free speed-up is available. The free time is divided by 60 before
		// formatting, for example 300 becomes 5.
		int gemCost = xd_gameware.GetGemsFiniteNoFree(BuildEndTimeSec);
		int curGem = (int)ChaID.sData.nGem13;
		
		string s = mb.GetLangByTag("speedUp");
		string a = string.Format(s, gemCost);
		if (gemCost == -1)
		{
			s = mb.GetLangByTag("speedUpFree");
			int FreeTime = M3CC_vip.vip_SpeedUpFree;
			a = string.Format(s, FreeTime/60);
		}
		else
		{
			// If acceleration props are held, the props frame opens with this job's id and total
			// time instead of the confirm dialog.
			if (M3CC_ACCEL_PROP.NoEmpty())
			{
				M3AccelProps.AutoBuildTEID = AutoShipTEID;
				M3AccelProps.BuildTimeout = BuildTimeout;
				
				M3AccelProps.ACCEL_PROP_Frame_X1(M3UI2DParent.DEPTH_TOP3);
				return;
			}
			else
			{
				// Without enough gems only a prompt is shown and no request is made.
				if (curGem < gemCost)
				{
					s = mb.GetLangByTag("pleaseBuyGem");
					M3UIAck.GO_ack(s, null);
					return;
				}
			}
		}

		M3UIConfirm _M3UIConfirm = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (_M3UIConfirm == null)
		{	return;	}
		// Touch protection is switched on before the dialog, and the first finished callback
		// switches it off again when the dialog closes.
		M3GameTe.TouchProtect(true);
		_M3UIConfirm.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		_M3UIConfirm.AddOnFinished(_M3UIConfirm.M3UI_DOUpdateFader, true);
		_M3UIConfirm.AddOnFinished(_M3UIConfirm.M3UI_DOUpdateScaler, true);
		_M3UIConfirm.M3UC_SetChoice(1);
		_M3UIConfirm.Build(a, M3UI_onFinite_callback);
		_M3UIConfirm.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	
	void M3UI_onFinite_callback()
	{
		// The acknowledgement slot is assigned, not added to, so the item that requested last
		// receives the result. It is set before the request is sent.
		UpgradeData.onAckTEBuildFiniteRst = M3UI_onAckTEMadeFiniteRst;
		UpgradeData.ReqTEBuildFinite(AutoShipTEID);
	}
		
	void M3UI_onCancelHandler(UnityEngine.GameObject go)
	{	
		// Same dialog setup as the speed-up path, minus the choice mode and the gem checks.
		M3UIConfirm _M3UIConfirm = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (_M3UIConfirm == null)
		{	return;	}
		M3CC_LABEL.PlayButtonSound();
		string a = mb.GetLangByTag("ship_produce_cancel_prompt");
		M3GameTe.TouchProtect(true);
		_M3UIConfirm.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		_M3UIConfirm.AddOnFinished(_M3UIConfirm.M3UI_DOUpdateFader, true);
		_M3UIConfirm.AddOnFinished(_M3UIConfirm.M3UI_DOUpdateScaler, true);
		
		_M3UIConfirm.Build(a, M3UI_TECancel_okDelegateRst);
		_M3UIConfirm.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	
	void M3UI_TECancel_okDelegateRst()
	{
		UpgradeData.onAckTEBuildCancelRst = M3UI_onAckTEMadeCancelRst;
		UpgradeData.ReqTEBuildCancel(AutoShipTEID, AutoTEType);
	}
		
	/// <summary>
	/// Stops the countdown and shows or hides the bar. Queued jobs pass true and cancelled jobs
	/// pass false.
	/// </summary>
	void UpdateTECancel(bool inst)
	{
		SetTimectrl(inst);
		StopCoroutine("Countdown");
	}
		
	/// <summary>
	/// Refit and boost jobs call Withdraw_Refit with the ship id and count, reading them from the
	/// entry before it is removed. Made jobs skip that call. An entry already missing from the map
	/// causes nothing to happen. The list reload's callback then refreshes the matching factory.
	/// </summary>
	void M3UI_onAckTEMadeCancelRst()
	{
		if (checkIsRefit == ShipRefitType.SLT_made)
		{
			Dictionary<UInt64, TEMadeShip> shipTeMap = ShipData.s_ShipTeMap;
			if (shipTeMap.ContainsKey(AutoShipTEID))
			{
				shipTeMap.Remove(AutoShipTEID);
				UpdateTECancel(false);
				
				UpgradeData.SetOnChaLoadRst(ShipTe_onAckShipListRst, true);
				ShipData.ReqShipList();
			}
		}
		else if (checkIsRefit == ShipRefitType.SLT_refit)
		{
			Dictionary<UInt64, TERefit> shipTeMap = RefitData.s_RefitTeMap;
			if (shipTeMap.ContainsKey(AutoShipTEID))
			{
				TERefit _TERefit = RefitData.s_RefitTeMap[AutoShipTEID];
				M3GameTe.Withdraw_Refit(_TERefit.wShipID2, _TERefit.wNum3);
				shipTeMap.Remove(AutoShipTEID);
				UpdateTECancel(false);
				
				UpgradeData.SetOnChaLoadRst(RefitTe_onAckRefitListRst, true);
				RefitData.ReqRefitList();
			}
		}
		else if (checkIsRefit == ShipRefitType.SLT_boost)
		{
			Dictionary<UInt64, TEBoost> shipTeMap = BoostData.s_TEBoostMap;
			if (shipTeMap.ContainsKey(AutoShipTEID))
			{
				TEBoost _TEBoost = BoostData.s_TEBoostMap[AutoShipTEID];
				M3GameTe.Withdraw_Refit(_TEBoost.wShipID2, _TEBoost.wNum3);
				shipTeMap.Remove(AutoShipTEID);
				UpdateTECancel(false);

				UpgradeData.SetOnChaLoadRst(BoostTe_onAckBoostListRst, true);
				BoostData.ReqTEBoostList();
			}
		}
	}
	
	void ShipTe_onAckShipListRst()
	{
		// Refreshes the factory's job list and working icon, then passes 5 to the micro-quest
		// stats update.
		M3UIShipFactory.UpdateShipTe_now();
		M3UIShipFactory.UpdateWorkingIcon();
		int microQuest = 5;
		M3UIMicro.StatsUpdateMicro_now(microQuest);
	}

	void RefitTe_onAckRefitListRst()
	{
		M3UIRefitFactory.UpdateRefitTe_now();
		M3UIRefitFactory.UpdateWorkingIcon();
	}
	
	void BoostTe_onAckBoostListRst()
	{
		M3UIBoostFactory.UpdateBoostTe_now();
		M3UIBoostFactory.UpdateWorkingIcon();
	}
	
	/// <summary>
	/// Guide hook that runs the normal speed-up flow, including the props, gem and free branches.
	/// </summary>
	public void GUIDE_ShipTe_make1st_accel()
	{
		M3UI_onFiniteHandler(opFinite);
	}
}
