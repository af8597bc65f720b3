/*
 * Shows the map tile at the current combat position (M3CC_COMBAT.PosX/PosY): its alliance,
 * coordinates, protection state, building value and a repair or destroy countdown, plus close,
 * remove, help, info and upgrade buttons. Awake wires the labels, signet atlas, scaler, fader and
 * click handlers once. BuildGuest or BuildFortress then fill the frame from a TiledName, and the
 * static Stats methods refresh it later. Click handlers re-read the tile from
 * TiledStorgeCacheData, so they act on the position current at click time. Button states come from
 * alliance membership, leadership and the record in FortressData.s_HordeBuildMap keyed by
 * PosAndIDToU16(subtype, site pos).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M3SIDFort :M3UI2DFrame
{ public GameObject		closeButton;
	public GameObject		breakButton;
	public GameObject		BaseTop;
	public GameObject		helpButton;
	public GameObject		infoButton;
	public GameObject		UpButton;
	public GameObject		AlliesGo;
	/// <summary>
	/// Atlas instance cloned under this object by InitTabSignet and handed to the signet; stays
	/// null if the atlas prefab fails to load.
	/// </summary>
	IconAtlasList			STabAtlas					=	null;
	HordeSignet				mSignet						=	null;
	UILabel					mBuildValue					=	null;
	UILabel					mBiaoTi						=	null;
	UILabel					mLanderName					=	null;
	UILabel					alliesLabel					=	null;
	UILabel					allianceName				=	null;
	UILabel					powerLabel					=	null;
	UILabel					protectLabel				=	null;
	UILabel					mTimeValue					=	null;
	/// <summary>
	/// Initialised on IntroGo in Init; grown in by M3UI_DOUpdateScaler and shrunk by ForceScaleOut
	/// when the frame closes.
	/// </summary>
	TabScaler				SScaler						=	new TabScaler();
	public GameObject		IntroGo;
	public GameObject		MaskGE;
	/// <summary>
	/// Format string whose {0} takes the remaining time; CheckSetBuildTime sets it and
	/// BuildTimeCounter reads it. Being static, it is shared by every instance of this frame.
	/// </summary>
	static string			sTimeValueDesc				=	string.Empty;
	void Awake()
	{ Init();
	}
	/// <summary>
	/// BuildGuest and BuildFortress dereference the labels and signet set up here, so this must run
	/// first; Awake guarantees that.
	/// </summary>
	void Init()
 {	InitTabSignet();
	InitTabBiaoTi();
	SScaler.Init(IntroGo);
	SFader_s.Init(MaskGE);
	InitGUIButton();
 }
 /// <summary>
 /// Each label is found by child name under BaseTop, AlliesGo or breakButton and given its font
 /// scale. Fixed captions get localized text now, while the value and time labels start empty and
 /// are filled per tile.
 /// </summary>
 void InitTabBiaoTi()
 {
	 mBiaoTi		=	M3CC_LABEL.FindCall_labelX(BaseTop,"BiaoTi");
		M3CC_LABEL.SetTeLabelScale(mBiaoTi,M3CC_LABEL.FONT_HEAD_002);
		mBiaoTi.text = mb.GetLangByTag("city_info_targetInfo");
		 mBuildValue	=	M3CC_LABEL.FindCall_labelX(BaseTop,"BuildValue");
		M3CC_LABEL.SetTeLabelScale(mBuildValue,M3CC_LABEL.FONT_MEMO_005);
		mBuildValue.text = string.Empty;
		allianceName	=	M3CC_LABEL.FindCall_labelX(AlliesGo,"alliesName");
	 M3CC_LABEL.SetTeLabelScale(allianceName,M3CC_LABEL.FONT_DESC_002);
	 	alliesLabel	=	M3CC_LABEL.FindCall_labelX(AlliesGo,"allianceLabel");
	 M3CC_LABEL.SetTeLabelScale(alliesLabel,M3CC_LABEL.FONT_DESC_002);
		alliesLabel.text = mb.GetLangByTag("player_message_info_alliance");
		UILabel	label			=	M3CC_LABEL.FindCall_labelX(breakButton,"Label");
	M3CC_LABEL.SetTeLabelScale(label,M3CC_LABEL.FONT_BUTTON);
	label.text = mb.GetLangByTag("removeBuild");
	powerLabel		=	M3CC_LABEL.FindCall_labelX(BaseTop,"powerLabel");
	M3CC_LABEL.SetTeLabelScale(powerLabel,M3CC_LABEL.FONT_DESC_002);
	protectLabel	=	M3CC_LABEL.FindCall_labelX(BaseTop,"protectedLabel");
	M3CC_LABEL.SetTeLabelScale(protectLabel,M3CC_LABEL.FONT_DESC_002);
	mLanderName		=	M3CC_LABEL.FindCall_labelX(BaseTop,"LanderName");
	M3CC_LABEL.SetTeLabelScale(mLanderName,M3CC_LABEL.FONT_DESC_002);
	mTimeValue		=	M3CC_LABEL.FindCall_labelX(BaseTop,"TimeValue");
	M3CC_LABEL.SetTeLabelScale(mTimeValue,M3CC_LABEL.FONT_MEMO_005);
	mTimeValue.text = string.Empty;
 }
 
 /// <summary>
 /// If the atlas prefab cannot be loaded this returns early, leaving STabAtlas null and the signet
 /// uninitialised. On success the clone is renamed "IconAtlas" and given to the HordeSignet on this
 /// same object before its Init.
 /// </summary>
 void InitTabSignet()
 {	GameObject	seTypeObj	=	M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
		if (seTypeObj == null)
		{ return ;	}
		GameObject	go		=	NGUITools.AddChild(this.gameObject,seTypeObj);
		go.name				=	"IconAtlas";
		STabAtlas			=	GCBetter.X_GetComponent<IconAtlasList>(go);
		
		mSignet				=	GCBetter.X_GetComponent<HordeSignet>(this);
		if (mSignet != null)
		{ mSignet.SetSAtlas(STabAtlas);
			mSignet.Init();
		}
 }
 
 /// <summary>
 /// The handlers receive the clicked GameObject but do not use it.
 /// </summary>
 void InitGUIButton()
 {
	 UIEventListener.Get(closeButton).onClick		=	M3UI_onCloseFrameHandler;
	 UIEventListener.Get(breakButton).onClick		=	M3UI_onBreakoutHandler;
	 UIEventListener.Get(infoButton).onClick		= M3UI_onInfoHandler;
	 UIEventListener.Get(UpButton).onClick			=	M3UI_onUpgradeHandler;
	 UIEventListener.Get(helpButton).onClick 		= 	M3UI_onHelpBtnHandler;
 }
 /// <summary>
 /// Opens the build help for the tile's subtype at a depth taken near this frame's top layer; does
 /// nothing if the tile is not cached.
 /// </summary>
 void M3UI_onHelpBtnHandler(GameObject go)
 { int	PosX				=	M3CC_COMBAT.PosX;
		int	PosY				=	M3CC_COMBAT.PosY;
		TiledName	entry	=	TiledStorgeCacheData.GetTiled(PosX,PosY);
		if (entry == null)
		{ return ;	}
		float		par_depth	=	M3UI2DParent.GetNearDEPTH<M3SIDFort>(M3UI2DParent.DEPTH_TOP4);
		M3HordeBuildHelp.M3UI_ToBuild_build(entry.bySubtype4,par_depth);
 }
 
 
 /// <summary>
 /// Opens the building intro for the next level. With a record in s_HordeBuildMap it uses the
 /// record's ID and position and its level plus one (level 3 shows level 4). Without a record it
 /// uses the tile's subtype and site position at level 1.
 /// </summary>
 void M3UI_onInfoHandler(GameObject go)
 { 	int					PosX				=	M3CC_COMBAT.PosX;
		int					PosY				=	M3CC_COMBAT.PosY;
		TiledName	entry	=	TiledStorgeCacheData.GetTiled(PosX,PosY);
		if (entry == null)
		{ return ;	}
		int			PosAndId			=	mb.PosAndIDToU16(entry.bySubtype4,entry.bySitePos);
		HordeBuild	main				=	default(HordeBuild);
		bool			isInBase		=	FortressData.s_HordeBuildMap.TryGetValue(PosAndId,out main);
	
		M3CC_LABEL.PlayButtonSound();
		M3HordeBuildIntro by_intro	=	M3UI2DParent.GetOrCreateFrame<M3HordeBuildIntro>();
		if (by_intro == null)
		{ return ;	}
		int			next_level	=	1;
		if (isInBase)
		{	next_level		=	main.byLevel3 + 1;	}
		// Input is blocked while the popup animates; TouchProtect_dis is put first among the
		// finished callbacks, so input returns when the animation ends.
		M3GameTe.TouchProtect(true);
		by_intro.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
		by_intro.AddOnFinished(by_intro.M3UI_DOUpdateScaler,true);
		by_intro.AddOnFinished(by_intro.M3UI_DOUpdateFader,true);
		if (isInBase)
		{	by_intro.Build(main.byBuildID1,main.byPos2,next_level);	}
		else
		{	by_intro.Build(entry.bySubtype4,entry.bySitePos,next_level);	}
		// Depth is taken relative to M3HordeBuildable, not to this frame.
		float		par_depth	=	M3UI2DParent.GetNearDEPTH<M3HordeBuildable>(M3UI2DParent.DEPTH_TOP4);
		by_intro.Popup(par_depth);
 }
 
 /// <summary>
 /// Only buildings with a record in s_HordeBuildMap can be upgraded. The request asks for the
 /// record's level plus one, so level 2 requests level 3.
 /// </summary>
 void M3UI_onUpgradeHandler(GameObject go)
 { int					PosX				=	M3CC_COMBAT.PosX;
		int					PosY				=	M3CC_COMBAT.PosY;
		TiledName	entry	=	TiledStorgeCacheData.GetTiled(PosX,PosY);
		if (entry == null)
		{ return ;	}
		int			PosAndId			=	mb.PosAndIDToU16(entry.bySubtype4,entry.bySitePos);
		HordeBuild	main				=	default(HordeBuild);
		bool			isInBase		=	FortressData.s_HordeBuildMap.TryGetValue(PosAndId,out main);
		if (!isInBase)
		{ return ;	}
		// The acknowledgement callback is registered before the request is sent, so the reply is
		// routed here.
		FortressData.SetAckHordeBuildRst(new EventDelegate.Callback(M3UI_onUpgrade1stCallback));
		FortressData.ReqHordeBuildUpgrade(main.byBuildID1,main.byPos2,1 + main.byLevel3,0,0,0);
 }
 
 void M3UI_onUpgrade1stCallback()
 {

 }
 
 /// <summary>
 /// Removal is not sent here. A confirm dialog is shown, and only confirming runs the static
 /// breakout callback.
 /// </summary>
 void M3UI_onBreakoutHandler(GameObject go)
 {	M3CC_LABEL.PlayButtonSound();
	M3UIConfirm			by_frame	=	M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
	if (by_frame == null)
	{ return ; }
	string						str	=	mb.GetLangByTag("BuildBoard_remove_prompt");
	M3GameTe.TouchProtect(true);
	by_frame.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
	by_frame.AddOnFinished(by_frame.M3UI_DOUpdateFader,true);
	by_frame.AddOnFinished(by_frame.M3UI_DOUpdateScaler,true);
	by_frame.Build(str,M3UI_HordeBuild_Breakout_callback);
	by_frame.Popup(M3UI2DParent.DEPTH_TOP3);
 }
 
 /// <summary>
 /// Re-reads the tile at confirm time, so the request targets the combat position current when the
 /// player confirms.
 /// </summary>
 static void M3UI_HordeBuild_Breakout_callback()
 {	int					PosX				=	M3CC_COMBAT.PosX;
		int					PosY				=	M3CC_COMBAT.PosY;
		TiledName	entry	=	TiledStorgeCacheData.GetTiled(PosX,PosY);
		if (entry == null)
		{ return ;	}
		FortressData.ReqHordeBuildBreakout(entry.bySubtype4,entry.bySitePos);
 }
 public static void CheckFrameOnDis()
 {
	 M3UI2DParent.DismissFrame<M3SIDFort>();
 }
 /// <summary>
 /// An empty alliance name shows a localized placeholder and hides the signet; otherwise the signet
 /// is drawn from the tile's nick and icon colour, shape and pattern. Tiles whose byType is not 5
 /// return before the protection label is touched, leaving it as it was.
 /// </summary>
 void BaseToHordeName(TiledName entry)
 {	string			szHordeName			=	entry.szHordeName;
		if (string.IsNullOrEmpty(entry.szHordeName))
		{	szHordeName			=	mb.GetLangByTag("alliance_info_content");
			M3CC_LABEL.SetSignetIcon(mSignet,false);
		}else
		{	M3CC_LABEL.SetSignetIcon(mSignet,true);
			HordeSignetShortcut.SetSignetX(mSignet,entry.szHordeNick,entry.byIconColor,entry.byIconShape,entry.byIconPat);	}
		allianceName.text		=	szHordeName;
		mLanderName.text		=	M3CC_COMBAT.szName;
			string				szCoord	=	mb.GetLangByTag("city_info_coordinate");
			string				szStyle	=	mb.GetLangByTag("city_info_coordinate_style");
		// Example: a coordinate prefix plus the style string formatted with PosX and PosY, such as
		// the prefix followed by 12 and 34.
		powerLabel.text	=	szCoord + string.Format(szStyle,entry.PosX,entry.PosY);
		if (entry.byType != 5)
		{ return ;}
		bool		isFortress	=	(entry.bySubtype4 == 1);
		// Protected means a subtype 1 tile of another alliance whose byLevel3 is 0.
		bool		isProtected	=	(isFortress && M3CC_COMBAT.sameHorde == false &&  entry.byLevel3 < 1);
		M3CC_LABEL.SetTeLabelInst(protectLabel,isProtected);
		if (isProtected)
		{	protectLabel.text	=	mb.GetLangByTag("city_info_protected_state");	}
 }
 
 /// <summary>
 /// Guest view: every action button except close is hidden.
 /// </summary>
 public void BuildGuest(int PosX,int PosY,TiledName entry)
 {	BaseToHordeName(entry);
 	M3CC_LABEL.SetButtonIcon(breakButton,false);
 	M3CC_LABEL.SetButtonIcon(helpButton,false);
	M3CC_LABEL.SetButtonIcon(infoButton,false);
	M3CC_LABEL.SetButtonIcon(UpButton,false);
 }
 
 /// <summary>
 /// Subtypes 1, 2 and 3 show "building_value" and the current value with two decimals, but only
 /// when the player's combat subtype matches. Subtype 4 of the own alliance shows the resource name
 /// and Power minus the current value, for example 1000 - 250 = 750. Any other tile clears the
 /// line. When an inner condition fails, the text is left unchanged.
 /// </summary>
 void BaseToFortressValue(TiledName entry)
 { bool		isInHorde		=	HordeAnnounce.isSameHorde(entry.szHordeName);
	 bool		isSameLand	=	M3CC_COMBAT.bySubtype == entry.bySubtype4;
	 if (entry.bySubtype4 == 1 || entry.bySubtype4 == 3 || entry.bySubtype4 == 2)
	 {  	if (isSameLand)
	 	 {
			string		sFort			=	mb.GetLangByTag("building_value");
			string		sPow				=	Currency.get_dot_2(entry.HordeBuildCurVal);
			mBuildValue.text			=	string.Format("{0} {1}",sFort,sPow);
		 }
	 }else if (isInHorde && entry.bySubtype4 == 4)
	 {	 int						ResId			=	mb.LvAndIDToInt32(entry.bySubtype4,entry.byLevel3);
		 	mb_horde_build		data				=	mb_fortress.horde_build_map.X_TryGetValue(ResId);
		 	if (isSameLand && data != null)
		 	{ string				sRes				=	M3DemandAni.sNames[(int)entry.HordeResType];
		 	 	string				resValue		=	mb.GetLangByTag(sRes);
		 	 	string				sPow				=	Currency.get_dot_2(data.Power - entry.HordeBuildCurVal);
				mBuildValue.text			=	string.Format("{0} {1}",resValue,sPow);
			}
	 }else
	 {	mBuildValue.text		=	string.Empty;	}
 }

 /// <summary>
 /// Clears the text and description and stops a running countdown first; StopCoroutine by name
 /// works only because the coroutine is started by name. Subtype 4 and an end time of 0 get no
 /// timer.
 /// </summary>
 void CheckSetBuildTime(TiledName entry)
 {	mTimeValue.text	=	string.Empty;
	sTimeValueDesc		=	string.Empty;
	StopCoroutine("BuildTimeCounter");
	if (entry.bySubtype4 == 4)	{ return ;	}
	int      EndTimeSecs =0;
	bool		isInHorde		=	HordeAnnounce.isSameHorde(entry.szHordeName);
	if (isInHorde)
	{	int					PosAndId			=	mb.PosAndIDToU16(entry.bySubtype4,entry.bySitePos);
		HordeBuild		main				=	default(HordeBuild);
		bool					isInBase		=	FortressData.s_HordeBuildMap.TryGetValue(PosAndId,out main);
		if (isInBase)
		{	EndTimeSecs		=	entry.HordeBuildEndTimeSecs;
			if (EndTimeSecs == 0)					{ return ;	}
			// A positive speed selects the repair text and a negative one the destroy text. A zero
			// speed leaves the description empty, so the countdown label shows nothing.
			// Own-alliance tiles with a record use the record's nSpeed10; all others use the
			// tile's speed.
			if (main.nSpeed10 > 0)
			{	sTimeValueDesc	=	mb.GetLangByTag("hordebuild_repair_counter");	}			
			else if (main.nSpeed10 < 0)
			{	sTimeValueDesc	=	mb.GetLangByTag("hordebuild_destroy_counter");}
			StartCoroutine("BuildTimeCounter",EndTimeSecs);
		}else
		{	EndTimeSecs		=	entry.HordeBuildEndTimeSecs;
			if (EndTimeSecs == 0)					{ return ;	}
			if (entry.HordeBuildSpeed > 0)
			{	sTimeValueDesc	=	mb.GetLangByTag("hordebuild_repair_counter");}
			else if (entry.HordeBuildSpeed < 0)
			{	sTimeValueDesc	=	mb.GetLangByTag("hordebuild_destroy_counter"); }
			StartCoroutine("BuildTimeCounter",EndTimeSecs);	 
		}
	}else
	{	EndTimeSecs		=	entry.HordeBuildEndTimeSecs;
		if (EndTimeSecs == 0)					{ return ;	}
		if (entry.HordeBuildSpeed > 0)
		{	sTimeValueDesc	=	mb.GetLangByTag("hordebuild_repair_counter");}
		else if (entry.HordeBuildSpeed < 0)
		{	sTimeValueDesc	=	mb.GetLangByTag("hordebuild_destroy_counter"); }
		StartCoroutine("BuildTimeCounter",EndTimeSecs);
	}
 }
 
 /// <summary>
 /// Remaining seconds are the end time minus the current server time, recomputed each pass. When
 /// over an hour remains it waits 60 seconds, otherwise 1: with 7200 left the label updates each
 /// minute until under 3600. An end time already past clears the label at once.
 /// </summary>
 IEnumerator BuildTimeCounter(int EndTimeSecs)
 {	int		now	=	xd_gameware.GetCurTime();
	int 		secs	=	EndTimeSecs - now;
	while (secs > 0)
	{	string		szTime	=	StringTime.getStringFromSecs(secs);
		mTimeValue.text		=	string.Format(sTimeValueDesc,szTime);
		secs	=	EndTimeSecs - xd_gameware.GetCurTime();
		if (secs > 3600){ yield return CoroutineTool.waitForSeconds_60;}
		else					{ yield return CoroutineTool.waitForSeconds_1;	}
	}
	mTimeValue.text	=	string.Empty;
 }

 /// <summary>
 /// Only own-alliance tiles whose record has status 0 can show upgrade or info. Building ID 1 is
 /// checked with CheckCanBuildFortress, others with CheckCanBuildOther, both for the next level.
 /// Upgrade needs the record to exist, the player to lead the alliance and a result of 0.
 /// </summary>
 void CheckHordeBuildStatus(TiledName entry)
 {	bool isLeader		=	HordeAnnounce.isHordeLeader(ChaID.szCharName);
	bool	isInHorde		=	HordeAnnounce.isSameHorde(entry.szHordeName);

	if (isInHorde)
	{	HordeBuild main;
		int PosAndId			=	mb.PosAndIDToU16(entry.bySubtype4,entry.bySitePos);
		bool isInBase		=	FortressData.s_HordeBuildMap.TryGetValue(PosAndId,out main);
		if (main.byStatus8 == 0)
		{ int	farErr	=	0;
		   if (main.byBuildID1 == 1)
		   { farErr	=	mb_fortress.CheckCanBuildFortress(main.byBuildID1,1 + main.byLevel3);}
		   else	{  farErr	=	mb_fortress.CheckCanBuildOther(main.byBuildID1,1 + main.byLevel3);}
			bool		serverIDGo				=	isInBase && isLeader;
			bool		isClickable		=	serverIDGo && (0 == farErr);
			M3CC_LABEL.SetButtonIcon(UpButton,isClickable);
			// Info appears only when upgrade is hidden, and never for building ID 4 or when the
			// check returns -2.
			if (main.byBuildID1 == 4)
			{ M3CC_LABEL.SetButtonIcon(infoButton,false);}
			else if (farErr == -2)
			{ M3CC_LABEL.SetButtonIcon(infoButton,false);}
			else
			{ M3CC_LABEL.SetButtonIcon(infoButton,!isClickable);}
		}else
		{  M3CC_LABEL.SetButtonIcon(infoButton,false);
		  M3CC_LABEL.SetButtonIcon(UpButton,false);}
	 }else
	 {	M3CC_LABEL.SetButtonIcon(infoButton,false);
	  	M3CC_LABEL.SetButtonIcon(UpButton,false);
		}
 }
 
 /// <summary>
 /// Help is always shown. Remove is shown only to the leader of the tile's own alliance, and other
 /// alliances' tiles hide info and upgrade.
 /// </summary>
 void CheckFortressButton(TiledName entry)
 {	M3CC_LABEL.SetButtonIcon(breakButton,false);
	M3CC_LABEL.SetButtonIcon(helpButton,true);
	bool		isSameHorde	=	HordeAnnounce.isSameHorde(entry.szHordeName);
	if (isSameHorde)
	{	bool		isLeader		=	HordeAnnounce.isHordeLeader(ChaID.szCharName);
		M3CC_LABEL.SetButtonIcon(breakButton,isLeader);
	}else if (entry.bySubtype4 == 1)
	{	M3CC_LABEL.SetButtonIcon(infoButton,false);
		M3CC_LABEL.SetButtonIcon(UpButton,false);		
	}else
	{	M3CC_LABEL.SetButtonIcon(infoButton,false);
		M3CC_LABEL.SetButtonIcon(UpButton,false);
	}
	// Help moves to x 110 when info or upgrade is visible and to x 145 when neither is. Visibility
	// is read after every other button change, so this comes last.
	bool		goInfoClick		=	NGUITools.GetActiveSelf(infoButton);
	bool		goUpClick		=	NGUITools.GetActiveSelf(UpButton);
	if (goInfoClick || goUpClick)
	{
	Transform	goXform			=	helpButton.transform;
	goXform.localPosition	=	new Vector3(110,3,0);
	}else
	{
	Transform	goXform			=	helpButton.transform;
	goXform.localPosition	=	new Vector3(145,3,0);
	}
 }
 
 /// <summary>
 /// CheckFortressButton must follow CheckHordeBuildStatus because it may hide info and upgrade and
 /// then places help by their final state.
 /// </summary>
 public void BuildFortress(int PosX,int PosY,TiledName entry)
 {	BaseToHordeName(entry);
	CheckHordeBuildStatus(entry);
	CheckSetBuildTime(entry);
	CheckFortressButton(entry);
	BaseToFortressValue(entry);
 }

 /// <summary>
 /// Public so other frames can chain this fader and the scaler below as opening-animation
 /// callbacks.
 /// </summary>
 public void M3UI_DOUpdateFader()
 { M3CC_LABEL.ForceFadeTo(ref SFader_s);}
	
 public void M3UI_DOUpdateScaler()
 { M3CC_LABEL.ForceScaleTo(SScaler);}
	
	/// <summary>
	/// Delta is the protection buff's end time minus server time. Only when it is positive does a
	/// single-choice confirm appear that runs del on confirm; otherwise nothing happens and del is
	/// not run.
	/// </summary>
	static void CheckWarningAttack(System.Action del)
	{ int	ServeTimeSecs		=	xd_gameware.GetCurTime();
		int Delta				=	M3CC_BUFF.BUFF_ProtectTeEndTimeSecs - ServeTimeSecs;
		if (Delta > 0)
		{ 
		M3UIConfirm		by_frame	=	M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (by_frame == null)
		{ return ; }
		M3GameTe.TouchProtect(true);
		by_frame.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
		by_frame.AddOnFinished(by_frame.M3UI_DOUpdateFader,true);
		by_frame.AddOnFinished(by_frame.M3UI_DOUpdateScaler,true);
		string					sLang				=	mb.GetLangByTag("attack_warning");
		by_frame.M3UC_SetChoice(1);
		by_frame.Build(sLang,del);
		by_frame.Popup(M3UI2DParent.DEPTH_TOP3);}
	}
	
 /// <summary>
 /// For scout types 100 and 110, attacking a tile other than subtype 4 while nProtectTe75 is
 /// positive goes through the warning first. All other cases open the fleet frame directly, and a
 /// missing tile returns without acting.
 /// </summary>
 void M3UI_onAttackHandler(GameObject go)
 { bool		ProtCile		=	true;
    if (M3CC_COMBAT.ScoutType == 100 || M3CC_COMBAT.ScoutType == 110)
    {
	 	int					PosX				=	M3CC_COMBAT.PosX;
	 	int					PosY				=	M3CC_COMBAT.PosY;
		TiledName entry			=	TiledStorgeCacheData.GetTiled(PosX,PosY);
		if (entry == null)
		{ return ;	}
	 	if (entry.bySubtype4 != 4 && ChaID.sData.nProtectTe75 > 0)
	 	{ CheckWarningAttack(M3UI_FleetToThroneOkDelegate);
	 	  ProtCile	=	false;
	 	}
    }
   if (ProtCile)   M3UI_FleetToThroneOkDelegate();
 }
 
 /// <summary>
 /// Clears the ship and hero combat selections before opening the defended frame in state 2. Once
 /// it has slid in at DEPTH_TOP2, this frame is destroyed.
 /// </summary>
 void M3UI_FleetToThroneOkDelegate()
 { M3CC_SHIP_DEFIND.COMBAT_SetZero();
    M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
	M3UIDefended		frame		=	M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
	if (frame == null)
	{ return ;	}
	M3GameTe.TouchProtect(true);
	FormXDefault.STLast();
	frame.SetSelectState(2);
	frame.Set1stOnSlideTo(new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
	frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker,true);
	frame.AddOnSlideTo(M3UI_CheckDestroyThis,true);
	frame.Build();
	frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
 }
 
 static void M3UI_CheckDestroyThis()
 { M3UI2DParent.DestroyFrame<M3SIDFort>();}
 
 //close
 void M3UI_onCloseFrameHandler(GameObject go)
 {	M3CC_LABEL.PlayCloseSound();
	M3GameTe.TouchProtect(true);
    SScaler.SetOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis),true);
    SScaler.AddOnFinished(DismissPanel,true);
    M3CC_LABEL.ForceScaleOut(SScaler);
    M3CC_LABEL.ForceFadeOut(ref SFader_s);
 }
 /// <summary>
 /// Refreshes value, status, timer and buttons but not the name row, and only for a byType 5 tile
 /// at the current combat position. The frame is fetched or created before the position is
 /// compared.
 /// </summary>
 public static void StatsHordeBuildValue(TiledName entry)
 {	if (entry == null)
 	{ return ;}
 	if (entry.byType != 5)
 	{ return ;}
	M3SIDFort			frame	=	M3UI2DParent.GetOrCreateFrame<M3SIDFort>();
	if (frame == null)
	{ return ;	}
	if (entry.PosX == M3CC_COMBAT.PosX && entry.PosY == M3CC_COMBAT.PosY)
	{	frame.BaseToFortressValue(entry);
		frame.CheckHordeBuildStatus(entry);
		frame.CheckSetBuildTime(entry);
		frame.CheckFortressButton(entry);
	}
 }
 /// <summary>
 /// Reads the tile at the current combat position itself, so no position comparison is needed.
 /// </summary>
 public static  void StatsTiledHordeBuild()
 {	int		PosX		=	M3CC_COMBAT.PosX;
	int		PosY		=	M3CC_COMBAT.PosY;
	TiledName	entry		=	TiledStorgeCacheData.GetTiled(PosX,PosY);
 	if (entry == null)
 	{ return ;}
 	if (entry.byType != 5)
 	{ return ;}
	M3SIDFort			frame		=	M3UI2DParent.GetOrCreateFrame<M3SIDFort>();
	if (frame == null)
	{ return ;	}
	frame.BaseToFortressValue(entry);
	frame.CheckHordeBuildStatus(entry);
	frame.CheckSetBuildTime(entry);
	frame.CheckFortressButton(entry);
 }
}
