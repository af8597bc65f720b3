/*
 * Shows a panel for one map tile, listing its alliance, ruler, flag, countdown and action buttons.
 * On Awake, Init loads a board prefab and two icon-atlas prefabs as children, sets fixed label
 * texts and wires the button clicks. Build fills the panel from a TiledName entry and stores that
 * entry's position in mPosX/mPosY. The static update and check methods find the live instance
 * through M3UI2DParent and rebuild it from the tile cache at that stored position, closing it when
 * the tile is gone. Click handlers open sub-frames after turning on touch protection, and register
 * TouchProtect_dis as the first callback so input is released when the frame's animation ends.
 */
using UnityEngine;
using System.Collections;
using System;

public class M3UIPalace : M3UI2DFrame
{
	public GameObject  	ButtonGroup;

	public GameObject kingsPastButton;
	UILabel			  kingsPastBtnLabel;

	public GameObject kingsPostButton;
	UILabel           kingsPostBtnLabel;

	public GameObject marchToButton;
	UILabel			  marchToBtnLabel;

	public GameObject kingsSetButton;
	UILabel 		  kingsSetBtnLabel;

	public GameObject giftToButton;
	UILabel 		  giftToBtnLabel;

	public GameObject kingsData;
	public GameObject kingsCard;

	UILabel           sKingsName;
	UISprite          sKingsIcon;

	UILabel           alliesNameLabel;

	UILabel           alliesLabel;
	UILabel 		  kingsLabel;

	GameObject        mKingsIconBox;

	public GameObject palaceState;

	UILabel           protectLabel;
	UILabel           protectTeLabel;

	public GameObject flagSCard;

	UILabel           flagLabel;
	public UISprite   flagSprite;

	GameObject flagRefresh;

	public GameObject infoButton;

	public GameObject troopButton;

	IconAtlasList     STabAtlas;
	IconAtlasList     SigTabAtlas;

	M3UIBoard         boardUI;

    /// <summary>
    /// Both coordinates start at TiledConst.map_ccp and are overwritten at the end of every Build.
    /// The troop request and palace_update read them, so before the first Build they point at
    /// (map_ccp, map_ccp).
    /// </summary>
    int mPosX = TiledConst.map_ccp;
    int mPosY = TiledConst.map_ccp;

	tk2dSprite        mProtect;

	HordeSignet       mSignet;

	int               sSavedCurrentFlag;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// The order matters. InitTabBiaoTi returns early when InitTabBoard left boardUI null, and it
	/// also assigns flagRefresh, which InitTabGUIButton needs. InitSTabAtlas must run before any
	/// Build, because BaseToHordeName passes STabAtlas on.
	/// </summary>
	void Init()
	{
		InitTabBoard();
		
		InitTabBiaoTi();
		InitSTabAtlas();
		InitTabSignet();
		InitTabGUIButton();

		SSlide_s.InitTk2dSprite(gameObject);
	}

	/// <summary>
	/// If the atlas prefab fails to load, this returns before looking up mSignet, so mSignet stays
	/// null. The atlas is handed to the HordeSignet before its Init runs.
	/// </summary>
	void InitTabSignet()
	{
		GameObject write = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
		if(write == null)
			return ;

		GameObject silent = NGUITools.AddChild(gameObject, write);
		silent.name = "SignetIconAtlas";

		SigTabAtlas = silent.GetComponent<IconAtlasList>();

		mSignet = GetComponent<HordeSignet>(); 
		if(mSignet != null)
		{
			mSignet.SetSAtlas(SigTabAtlas);
			mSignet.Init();
		}

	}
	
	/// <summary>
	/// Every target must already exist. Seven are serialized fields, and flagRefresh is only found
	/// in InitTabBiaoTi, so that method has to run first.
	/// </summary>
	void InitTabGUIButton()
	{
		UIEventListener.Get(kingsPastButton).onClick = M3UI_onKingsLogHandler;

		UIEventListener.Get(kingsPostButton).onClick = M3UI_onKingsPostHandler;

		UIEventListener.Get(marchToButton).onClick   = M3UI_onMarchToHandler;

		UIEventListener.Get(kingsSetButton).onClick  = M3UI_onKingsSetHandler;

		UIEventListener.Get(flagRefresh).onClick     = M3UI_onFlagRefreshHandler;
		
		UIEventListener.Get(giftToButton).onClick    = M3UI_onGiftToBtnHandler;
		
		UIEventListener.Get(infoButton).onClick      = M3UI_onInfoBtnHandler;

		UIEventListener.Get(troopButton).onClick     = M3UI_onTroopBtnHandler;
	}

	/// <summary>
	/// The result callback is registered before the request is sent, so the reply opens the troop
	/// view for the tile at mPosX/mPosY.
	/// </summary>
	void M3UI_onTroopBtnHandler(GameObject null_go)
	{
        FortressData.SetOnHordeTroopRst(M3UI_onAckHordeTroopRst);

		FortressData.ReqGetHordeTroop(mPosX, mPosY);
	}

	/// <summary>
	/// The depth is taken near the M3SIDFort frame, not near this panel.
	/// </summary>
	void M3UI_onAckHordeTroopRst()
	{
		float depth = M3UI2DParent.GetNearDEPTH<M3SIDFort>(M3UI2DParent.DEPTH_TOP4);
		
		M3HordeTroop.M3UI_StatsHordeTroop(depth);
	}
	
	/// <summary>
	/// If GetOrCreateFrame returns null, nothing happens and touch protection is never turned on.
	/// Otherwise protection stays on until the slide ends, and then the frame moves to its
	/// description section.
	/// </summary>
	void M3UI_onInfoBtnHandler(GameObject null_go)
	{
		M3UIManual frame = M3UI2DParent.GetOrCreateFrame<M3UIManual>();
		if(frame == null)
			return ;

		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		frame.AddOnSlideTo(frame.M3UI_GotoKingsWarDes);
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP3);
		frame.ToSlide(depth);
	}
	
	void M3UI_onKingsLogHandler(GameObject null_go)
	{
		M3KingsLog frame = M3UI2DParent.GetOrCreateFrame<M3KingsLog>();
		if(frame == null)
			return;

		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		frame.ToBuild();
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP3);
		frame.ToSlide(depth);
	}
	
    /// <summary>
    /// This is called either directly or as the server reply from ReqGetKingsGift. In both cases
    /// the gift frame pops up above this panel, and input is released when the popup finishes.
    /// </summary>
    void M3UI_onAckGetKingsGiftRst()
	{
		M3KingsGift frame = M3UI2DParent.GetOrCreateFrame<M3KingsGift>();
		if(frame == null)
			return ;
		
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		frame.ToBuild();
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP3);
		frame.Popup(depth);
	}

	/// <summary>
	/// While KingsGiftFirstUpdateCFalse is false, the data is requested and the frame opens only on
	/// the reply. This method never sets the flag itself.
	/// </summary>
	void M3UI_onGiftToBtnHandler(GameObject null_go)
	{
		if(KingsGiftSCard.KingsGiftFirstUpdateCFalse == false)
		{
            KingsData.SetOnGetKingsGiftRst(M3UI_onAckGetKingsGiftRst);
		    KingsData.ReqGetKingsGift();
		    return ;
		}
		
		M3UI_onAckGetKingsGiftRst();
	}

	/// <summary>
	/// The tile is looked up at (map_ccp, map_ccp), not at mPosX/mPosY. A missing tile does
	/// nothing, and an empty ruler name shows a message instead of the frame.
	/// </summary>
	void M3UI_onKingsPostHandler(GameObject null_go)
	{
		Int32 fx = TiledConst.map_ccp;
		TiledName tiled = TiledStorgeCacheData.GetTiled(fx, fx);
		if(tiled == null)
			return ;

		if(string.IsNullOrEmpty(tiled.szCharName))
		{
			string lpLang = mb.GetLangByTag("kingdom_noset_king");
			M3UIAck.GO_ack(lpLang, null);
			return ;
		}

		if(KingsData.KingsPostFirstUpdateCFalse == false)
		{
            KingsData.SetOnGetOfficeRst(M3UI_onAckFirstUpdateKingsPostRst);

		    // On the first open the cached post map is cleared before the request.
		    // M3UI_onAckFirstUpdateKingsPostRst then sets the flag, so later clicks open the frame
		    // from the cache.
		    KingsData.s_KingsPostMap.Clear();
		    KingsData.ReqGetOffice();
		    return ;
		}

		M3UI_onAckFirstUpdateKingsPostRst();
	}
	
	void M3UI_onFlagRefreshHandler(GameObject null_go)
	{
		M3XFlag frame = M3UI2DParent.GetOrCreateFrame<M3XFlag>();
		if(frame == null)
			return ;
		
		// This writes to the static selection before Build. StatsUpdatePalceFlag later reads the
		// same KingsFlagIcon.flagSelID back to redraw this panel's flag sprite.
		KingsFlagIcon.flagSelID = sSavedCurrentFlag;
		
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		frame.Build();
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP3);
		frame.Popup(depth);
	}
	
	/// <summary>
	/// This popup uses DEPTH_TOP2, where the log, info and flag frames use DEPTH_TOP3. It adds a
	/// scaler update after the fader on finish.
	/// </summary>
	void M3UI_onKingsSetHandler(GameObject null_go)
	{
		M3XAppoint frame = M3UI2DParent.GetOrCreateFrame<M3XAppoint>();
		if(frame == null)
			return ;
		
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		frame.AddOnFinished(frame.M3UI_DOUpdateScalar);
		
		frame.SetOfficer(1);
		frame.Build();
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP2);
		frame.Popup(depth);
	}
	
	
	/// <summary>
	/// If the board prefab is missing, boardUI stays null and InitTabBiaoTi skips all label setup.
	/// </summary>
	void InitTabBoard()
	{
		GameObject w = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if(w == null)
			return ;
		
		GameObject s = NGUITools.AddChild(gameObject, w);
		s.name = "M3UIBoard";
		
		boardUI = s.GetComponent<M3UIBoard>();
		UIEventListener.Get(boardUI.closeButton).onClick  = M3UI_onCloseGUI;
	}
	
	/// <summary>
	/// SetOnFinished starts the slide-out chain with DismissPanel, and the two AddOnFinished calls
	/// follow it. Touch protection is turned on before the slide and released in that chain. The
	/// guide step is saved only after the panel is gone.
	/// </summary>
	void M3UI_onCloseGUI(GameObject null_go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		FrameOnDismissed();
		M3GameTe.TouchProtect(true);
		SSlide_s.SetOnFinished(DismissPanel);
		SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis);
		SSlide_s.AddOnFinished(SaveGuideOnSlideOut);
		M3UI2DFrame.FrameSlideOut(SSlide_s);
	}

	/// <summary>
	/// This is static because it runs as a slide-out callback, after the panel instance may already
	/// be dismissed.
	/// </summary>
	static void SaveGuideOnSlideOut()
	{
		int gid = 1141;
		M3TaskGoto.SaveNewbieGuide(gid);	
		M3GiftShake.StatsUpdateTaskGoto();
	}
	
	/// <summary>
	/// This is registered as a slide callback by M3UI_FleetToPalaceOkDelegate, so this panel closes
	/// once the defended frame has slid in. The close button is passed only to match the handler's
	/// signature.
	/// </summary>
	static void M3UI_PalaceFrameOnDis()
	{
		M3UIPalace s = M3UI2DParent.Find<M3UIPalace>();
		if(s == null)
			return ;
		
		s.M3UI_onCloseGUI(s.boardUI.closeButton);
	}


	/// <summary>
	/// Each FindCall_labelX result is used at once without a null check, so the prefab must contain
	/// every named child. The protect sprite starts hidden here, and Build decides whether to show
	/// it.
	/// </summary>
	void InitTabBiaoTi()
	{
		if(boardUI == null)
			return ;
		

		boardUI.biaoTi.text = mb.GetLangByTag("kingdom_palace_title");
		M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);

		kingsPastBtnLabel        = M3CC_LABEL.FindCall_labelX(kingsPastButton, "Label");
		kingsPastBtnLabel.text   = mb.GetLangByTag("kingdom_past_list");
		M3CC_LABEL.SetTeLabelScale(kingsPastBtnLabel, M3CC_LABEL.FONT_MEMO_004);

		kingsPostBtnLabel        = M3CC_LABEL.FindCall_labelX(kingsPostButton, "Label");
		kingsPostBtnLabel.text   = mb.GetLangByTag("kingdom_post_title");
		M3CC_LABEL.SetTeLabelScale(kingsPostBtnLabel, M3CC_LABEL.FONT_MEMO_004);

		marchToBtnLabel          = M3CC_LABEL.FindCall_labelX(marchToButton, "Label");
		marchToBtnLabel.text     = mb.GetLangByTag("assistCapital");
		M3CC_LABEL.SetTeLabelScale(marchToBtnLabel, M3CC_LABEL.FONT_BUTTON);

		alliesLabel              = M3CC_LABEL.FindCall_labelX(kingsData, "alliesLabel");
		alliesLabel.text         = mb.GetLangByTag("player_message_info_alliance");
		M3CC_LABEL.SetTeLabelScale(alliesLabel, M3CC_LABEL.FONT_DESC_001);

		alliesNameLabel          = M3CC_LABEL.FindCall_labelX(kingsData, "alliesNameLabel");
		M3CC_LABEL.SetTeLabelScale(alliesNameLabel, M3CC_LABEL.FONT_DESC_002);
		
		kingsSetBtnLabel         = M3CC_LABEL.FindCall_labelX(kingsSetButton, "Label");
		kingsSetBtnLabel.text    = mb.GetLangByTag("kingdom_set_king");
		M3CC_LABEL.SetTeLabelScale(kingsSetBtnLabel, M3CC_LABEL.FONT_BUTTON);

		protectLabel             = M3CC_LABEL.FindCall_labelX(palaceState, "Text/ProtectLabel");
		M3CC_LABEL.SetTeLabelScale(protectLabel, M3CC_LABEL.FONT_HEAD_003);

		protectTeLabel           = M3CC_LABEL.FindCall_labelX(palaceState, "Text/ProtectTeLabel");
		M3CC_LABEL.SetTeLabelScale(protectTeLabel, M3CC_LABEL.FONT_HEAD_001);
		
		mProtect                 = M3CC_LABEL.Tk2D_FindCall_imgX(palaceState, "protect");
		M3CC_LABEL.SetTk2DSpriteInst(mProtect, false);

		giftToBtnLabel           = M3CC_LABEL.FindCall_labelX(giftToButton, "Label");
		giftToBtnLabel.text      = mb.GetLangByTag("kings_gift_title");
		M3CC_LABEL.SetTeLabelScale(giftToBtnLabel, M3CC_LABEL.FONT_MEMO_004);

		sKingsName               = M3CC_LABEL.FindCall_labelX(kingsCard, "kingsNameLabel");
		M3CC_LABEL.SetTeLabelScale(sKingsName, M3CC_LABEL.FONT_DESC_002);

		kingsLabel               = M3CC_LABEL.FindCall_labelX(kingsCard, "kingsLabel");
		M3CC_LABEL.SetTeLabelScale(kingsLabel, M3CC_LABEL.FONT_DESC_002);

		mKingsIconBox            = M3CC_LABEL.FindCall_objX(kingsCard, "SIcon");
		sKingsIcon               = M3CC_LABEL.FindCall_imgX(mKingsIconBox, "Icon");

		flagLabel                = M3CC_LABEL.FindCall_labelX(flagSCard, "flagLabel");
		flagLabel.text           = mb.GetLangByTag("kingdom_flag");
		M3CC_LABEL.SetTeLabelScale(flagLabel, M3CC_LABEL.FONT_DESC_002);

		flagRefresh              = M3CC_LABEL.FindCall_objX(flagSCard, "Sets");
	}
	
	/// <summary>
	/// If the prefab fails to load, STabAtlas stays null and is still passed to SetPhotoSprite by
	/// BaseToHordeName.
	/// </summary>
	void InitSTabAtlas()
	{
		GameObject write = M3CC_LABEL.LoadUI("Icon/PhotoIconAtlas");
		if(write == null)
			return ;
		
		GameObject widget = NGUITools.AddChild(gameObject, write);
		widget.name = "IconAtlas";
		
		STabAtlas = widget.GetComponent<IconAtlasList>();
	}
	
	/// <summary>
	/// entry must be non-null, because it is dereferenced straight away. The name and flag parts
	/// are drawn first, then button visibility, then the countdown, and only at the end is the
	/// position stored.
	/// </summary>
	public void Build(TiledName entry)
	{
		BaseToHordeName(entry);
		
		BaseToSetFlag(entry.byFlag);
		
		// The action buttons are shown only when the guest server id equals the player's own
		// server id; otherwise they are hidden. sameHordeIdTrue stays false outside the first
		// branch.
		bool fpCharIdSelfFalse = ( ChaID.sGuestServerId == ChaID.sServerId );
		bool isClientStatOn    = ( net.m_mode == 2 );
		
		bool sameHordeIdTrue = false;
		
		Int32 fxCapitalStatus = TiledConst.getCapitalStatus();
		
		if( fpCharIdSelfFalse )
		{
			M3CC_LABEL.SetButtonIcon(ButtonGroup,  fpCharIdSelfFalse);

			bool isHordeLeaderTrue = HordeAnnounce.isHordeLeader( ChaID.szCharName );
			sameHordeIdTrue  =  HordeAnnounce.isSameHorde(entry.szHordeName);
			bool isKingsEmptyTrue  = string.IsNullOrEmpty(entry.szCharName);
			
			M3CC_LABEL.SetImageButtonInst(kingsPastButton, true);
			// Example: a leader of the same alliance, with no ruler set and status 3, sees the set
			// button. With status 1 the same player does not.
			bool isVisibleSetKingsTrue       = ( isHordeLeaderTrue == true && sameHordeIdTrue == true && isKingsEmptyTrue == true && fxCapitalStatus == 3 );
			
			bool isVisibleTravelTrue         = fxCapitalStatus == 1;
			M3CC_LABEL.SetButtonIcon(kingsSetButton, isVisibleSetKingsTrue);
			M3CC_LABEL.SetButtonIcon(marchToButton, isVisibleTravelTrue);
			
			M3CC_LABEL.SetImageButtonInst(giftToButton, true);
			M3CC_LABEL.SetButtonIcon(flagRefresh, true);
			M3CC_LABEL.SetButtonIcon(troopButton, false);
		}
		else
		{
			M3CC_LABEL.SetButtonIcon(kingsSetButton, false);
			M3CC_LABEL.SetButtonIcon(marchToButton, false);
			
			M3CC_LABEL.SetImageButtonInst(giftToButton, false);
			M3CC_LABEL.SetButtonIcon(flagRefresh, false);
			M3CC_LABEL.SetButtonIcon(troopButton, false);
		}
		
		
		// The status branches below run after the server check and override some of its choices.
		// For example, on another server with status 1, troopButton and giftToButton still end up
		// shown. flagRefresh is shown only when byOffice113 is 1.
		int isOffie113Vaild = ChaID.sData.byOffice113;
		bool isVisibleFlagTrue = ( isOffie113Vaild == 1 );
		
		// With status 1 the countdown runs to the activity timeout taken from ArenaData. The march
		// button text depends on whether the player belongs to the tile's alliance.
		if(fxCapitalStatus == 1)
		{
			M3CC_LABEL.SetTk2DSpriteInst(mProtect, false);
			
			M3CC_LABEL.SetButtonIcon(troopButton, true);
			M3CC_LABEL.SetButtonIcon(giftToButton, true);
			M3CC_LABEL.SetImageButtonInst(flagRefresh, isVisibleFlagTrue);
			M3CC_LABEL.SetImageButtonInst(kingsPostButton, false);
			
			int cooldownId = M3CC_ACTId.k_goto_kingswar;
			ActivitySCard orEle = ArenaData.s_ActMap[cooldownId];
			
			ProtectState.ProtectColor_labelX(protectLabel, 0);
			Begin(orEle.nTimeout4);

			if(sameHordeIdTrue)
			{
				marchToBtnLabel.text = mb.GetLangByTag("assistCapital");
			}
			else
			{
				marchToBtnLabel.text = mb.GetLangByTag("attackGo");
			}
		}
		else if( fxCapitalStatus == 3)
		{
			// With status 3 the protect sprite is shown and the countdown runs to the entry's own
			// nProtectTe.
			M3CC_LABEL.SetTk2DSpriteInst(mProtect, true);

			M3CC_LABEL.SetButtonIcon(giftToButton, true);
			M3CC_LABEL.SetButtonIcon(troopButton, false);

			M3CC_LABEL.SetImageButtonInst(flagRefresh, isVisibleFlagTrue);
			M3CC_LABEL.SetImageButtonInst(kingsPostButton, true);
			
			ProtectState.ProtectColor_labelX(protectLabel, 1);
			Begin(entry.nProtectTe);
			
		}
		else
		{
			// For any other status Begin is not called, so a countdown started by an earlier Build
			// keeps updating protectTeLabel.
			M3CC_LABEL.SetTk2DSpriteInst(mProtect, false);
			M3CC_LABEL.SetImageButtonInst(flagRefresh, false);
			M3CC_LABEL.SetImageButtonInst(kingsPostButton, false);
			M3CC_LABEL.SetButtonIcon(giftToButton, false);
			M3CC_LABEL.SetButtonIcon(troopButton, false);
		}
		
		mPosX = entry.PosX;
		mPosY = entry.PosY;
		
	}

	/// <summary>
	/// The coroutine is started by name so that StopCoroutine with the same name can end the
	/// previous countdown. This keeps a single coroutine writing to protectTeLabel.
	/// </summary>
	void Begin(int endTimeSec)
	{		
		StopCoroutine("ProtectCooldown");
		StartCoroutine("ProtectCooldown", endTimeSec);
	}
	
	/// <summary>
	/// endTimeSec is an absolute time compared with xd_gameware.GetCurTime(). Example: with an end
	/// of 1000 and a current time of 940, the label shows 60 seconds and keeps refreshing until the
	/// value reaches 0. The label is set once before the loop, so a time already past shows zero at
	/// once and the loop never runs.
	/// </summary>
	IEnumerator ProtectCooldown(int endTimeSec) 
	{
		int nSecs = endTimeSec - xd_gameware.GetCurTime();
		if(nSecs < 0)
		{
			nSecs = 0;
		}
		
		string p1st = StringTime.getStringFromSecs(nSecs);
		protectTeLabel.text = p1st;
		
		while(nSecs > 0)
		{
			nSecs = endTimeSec - xd_gameware.GetCurTime();
			if(nSecs < 0)
			{
				nSecs = 0;
			}
			
			protectTeLabel.text = StringTime.getStringFromSecs(nSecs);
			
			yield return CoroutineTool.waitForSeconds_1;
		}
	}
	
	/// <summary>
	/// An empty alliance name shows placeholder text and hides the signet. Otherwise the signet is
	/// drawn from the entry's nick, colour, shape and pattern fields.
	/// </summary>
	void BaseToHordeName(TiledName entry)
	{
		string fp = entry.szHordeName;
		if(string.IsNullOrEmpty(entry.szHordeName))
		{
			fp = mb.GetLangByTag("alliance_info_content");
			M3CC_LABEL.SetSignetIcon(mSignet, false);
		}
		else
		{
			M3CC_LABEL.SetSignetIcon(mSignet, true);
			HordeSignetShortcut.SetSignetX(mSignet, entry.szHordeNick, entry.byIconColor, entry.byIconShape, entry.byIconPat);
		}
		
		bool fpHordeVaildTrue = false;
		
		M3CC_PHOTO.SetPhotoSprite(sKingsIcon, STabAtlas, entry.byIcon);

		string lpLang = mb.GetLangByTag("kingdom_content_style");
		// The style text is formatted with a single space as its argument.
		kingsLabel.text = string.Format(lpLang, " "); 
		
		string czName = entry.szCharName;
		if(string.IsNullOrEmpty(entry.szCharName))
		{
			czName = mb.GetLangByTag("kingdom_content_null");
			fpHordeVaildTrue = false;
		}
		else
		{
			czName = entry.szCharName;
			fpHordeVaildTrue = true;
		}
		
		// Status 1 hides the ruler card and shows the placeholder name, whatever the entry's ruler
		// name holds.
		Int32 fxCapitalStatus = TiledConst.getCapitalStatus();
		if( fxCapitalStatus == 1 )
		{
			M3CC_LABEL.SetButtonIcon(kingsCard, false);
			fpHordeVaildTrue = false;
			
			sKingsName.text = mb.GetLangByTag("kingdom_content_null");
		}
		else
		{
			M3CC_LABEL.SetButtonIcon(kingsCard, true);
			sKingsName.text = czName;
		}
		
		// The icon box is shown only when the ruler name is non-empty and the status is not 1.
		M3CC_LABEL.SetButtonIcon(mKingsIconBox, fpHordeVaildTrue);
		
		alliesNameLabel.text = fp;
	}
	
	/// <summary>
	/// A player whose qwHordeID91 is 0 gets a message and goes no further.
	/// </summary>
	void M3UI_onMarchToHandler(GameObject null_go)
	{
		bool scoutTo11State = true;
		if(ChaID.sData.qwHordeID91 == 0)
		{
			string sfLang = mb.GetLangByTag("Not_have_Alliance");
			M3UIAck.GO_ack(sfLang, null);
			return ;
		}
		
		//侦察状态下
		bool fpScoutState = (M3CC_COMBAT.ScoutType == 100 && ChaID.sData.nProtectTe75 > 0);
		// While scouting with a protect time, the player is asked to confirm first if the buff end
		// time is still ahead. Confirming calls the same delegate that the direct path calls.
		if(fpScoutState)
		{
			Int32 sCurTime   = xd_gameware.GetCurTime();
			
			Int32 protectTe  = M3CC_BUFF.BUFF_ProtectTeEndTimeSecs - sCurTime;
			if(protectTe > 0)
			{
				M3UIConfirm resultFrame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
				if(resultFrame == null)
					return ;
				
				M3GameTe.TouchProtect(true);
				resultFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
				resultFrame.AddOnFinished(resultFrame.M3UI_DOUpdateFader);
				resultFrame.AddOnFinished(resultFrame.M3UI_DOUpdateScaler);
				
				string lechLang = mb.GetLangByTag("attack_warning");
				
				resultFrame.M3UC_SetChoice(1);
				resultFrame.Build(lechLang, M3UI_FleetToPalaceOkDelegate);
				resultFrame.Popup(M3UI2DParent.DEPTH_TOP3);
				
				scoutTo11State = false;
				return ;
			}
		}
		
		if(scoutTo11State == true)
		{
			M3UI_FleetToPalaceOkDelegate();
		}
	}
	
	/// <summary>
	/// The ship and hero combat selections are zeroed before the defended frame opens. When the
	/// slide ends, input is released, the marker is updated and then this panel closes.
	/// </summary>
	void M3UI_FleetToPalaceOkDelegate()
	{
		M3CC_SHIP_DEFIND.COMBAT_SetZero();
		M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
		
		M3UIDefended frame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
		if(frame == null)
			return ;
		
		M3GameTe.TouchProtect(true);
		
		FormXDefault.STLast();
		
		frame.SetSelectState(2);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker);
		frame.AddOnSlideTo(M3UI_PalaceFrameOnDis);
		frame.Build();
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP2);
		frame.ToSlide(depth);
	}
	
	/// <summary>
	/// A flag id missing from flag_map falls back to the fixed sprite name "UN".
	/// </summary>
	void BaseToSetFlag(int byFlagId)
	{
		if(mb_kingwar_sp.flag_map.ContainsKey(byFlagId))
		{
			mb_flag flag = mb_kingwar_sp.flag_map[byFlagId];
			flagSprite.spriteName = flag.szName;
		}
		else
		{
			flagSprite.spriteName = "UN";
		}
	}
	
	/// <summary>
	/// This does nothing when no panel exists or the panel is in the background. It redraws only
	/// the flag from the shared selection id.
	/// </summary>
	public static void StatsUpdatePalceFlag()
	{
		M3UIPalace s = M3UI2DParent.Find<M3UIPalace>();
		if(s == null || s.DepthInBackground)
			return ;
		
		s.BaseToSetFlag(KingsFlagIcon.flagSelID);
	}
	
	public static void StatsUpdatePalace()
	{
		M3UIPalace s = M3UI2DParent.Find<M3UIPalace>();
		if(s == null || s.DepthInBackground)
			return ;
		
		palace_update(s);
	}
	
	/// <summary>
	/// The flag is set here so later post clicks skip the server request. ToSetTop is called before
	/// Build.
	/// </summary>
	void M3UI_onAckFirstUpdateKingsPostRst()
	{
		if(KingsData.KingsPostFirstUpdateCFalse == false)
		{
			KingsData.KingsPostFirstUpdateCFalse = true;
		}

		M3KingsPost frame = M3UI2DParent.GetOrCreateFrame<M3KingsPost>();
		if(frame == null)
			return ;
		
		M3GameTe.TouchProtect(true);
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
		frame.ToSetTop();
		frame.Build();
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIPalace>(M3UI2DParent.DEPTH_TOP2);
		frame.ToSlide(depth);
	}

	/// <summary>
	/// This dismisses the post and log frames but destroys the gift and appoint frames.
	/// </summary>
	public static void  CheckFrameOnDis()
	{
        M3UI2DParent.FrameOnDismissedCall<M3UIPalace>();

		M3UI2DParent.DismissFrame<M3KingsPost>();
		M3UI2DParent.DismissFrame<M3KingsLog>();
		
		M3UI2DParent.DestroyFrame<M3KingsGift>();
		M3UI2DParent.DestroyFrame<M3XAppoint>();
	}
	
	/// <summary>
	/// If the cached tile at the stored position is gone, the panel closes itself instead of
	/// rebuilding.
	/// </summary>
	static void palace_update(M3UIPalace s)
	{
		TiledName tiled = TiledStorgeCacheData.GetTiled(s.mPosX, s.mPosY);
		if(tiled == null)
		{
			s.M3UI_onCloseGUI(s.boardUI.closeButton);
			return ;
		}
		
		s.Build(tiled);
	}
	
	public static void CheckPalaceSubUIOnDis()
	{
		M3UIPalace s = M3UI2DParent.Find<M3UIPalace>();
		if(s == null)
			return ;

		if(false == s.DepthInBackground)
		{
			palace_update(s);
		}
	}
	
	/// <summary>
	/// This works like CheckPalaceSubUIOnDis but also dismisses the post frame and destroys the
	/// gift and appoint frames. That cleanup runs even when the panel is in the background.
	/// </summary>
	public static void CheckStatsPalaceSubUIOnDis()
	{
		M3UIPalace s = M3UI2DParent.Find<M3UIPalace>();
		if(s == null)
			return ;
		
		
		if(false == s.DepthInBackground)
		{
			palace_update(s);
		}
		
		
		M3UI2DParent.DismissFrame<M3KingsPost>();
		
		M3UI2DParent.DestroyFrame<M3KingsGift>();
		M3UI2DParent.DestroyFrame<M3XAppoint>();
	}
}
