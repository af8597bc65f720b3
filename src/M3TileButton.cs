/*
 * Turns a tap on a map-tile action button into the matching game action. Init caches the icon
 * sprite and routes clicks to M3UI_DOGotoFuncTool. SetToolTile stores a tool index and tile
 * coordinates, and that index selects both the sprite from FeaturesIconArray and the handler from
 * FeaturesFunc. The static handlers read shared state from M3CC_COMBAT, TiledStorgeCacheData and
 * net. Most look up the cached tile and stop if it is absent, then get or create a frame, lock
 * touch, register the unlock as the frame's first completion callback, and build and show it.
 * Scout, storage and troops go through server requests whose acknowledgement callbacks open
 * frames.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;


public class M3TileButton : MonoBehaviour {
UISprite mSIcon;
Transform mTrans;
GameObject mGo;

/// <summary>
/// Indexed by the same tool id as FeaturesFunc, so both tables must keep the same 16-entry length
/// and order; for example, tool 10 shows "tile_pop_storage" and calls TileTool_DOGotoStorage.
/// </summary>
static string[] FeaturesIconArray = {

    "Unity Bug",
    "tool_icon_info",
    "tile_pop_icon1",
    "tile_pop_icon2",
	"tile_pop_icon3",
	"tile_pop_icon4",
	"tile_pop_icon9",
	"tile_pop_troops",
	"tile_pop_icon8",
	"tile_pop_icon8",
	"tile_pop_storage",	//storge
	"tile_pop_icon1",
	"tile_pop_icon1",
	"tile_pop_icon1",
	"tile_pop_icon1",
	"tile_pop_icon3"
};
/// <summary>
/// Slot 0 is a no-op so tool 0 renders as an uncolored, inert button; ids 11 to 14 all route to the
/// attack flow; 15 opens the tile's own panel.
/// </summary>
static Action<int,int>[] FeaturesFunc = {
	TileTool_DOGotoDummy,
	TileTool_DOGotoInfo,
	TileTool_DOGotoOccupied,
	TileTool_DOGotoBaseCity,
	TileTool_DOGotoScout,
	TileTool_DOGotoAttack,
	TileTool_DOGotoAssistTo,
	TileTool_DOShowTroops,
	TileTool_DOGotoCongress,
	TileTool_DOGotoAirport,
	TileTool_DOGotoStorage,
	TileTool_DOGotoAttack,
	TileTool_DOGotoAttack,
	TileTool_DOGotoAttack,
	TileTool_DOGotoAttack,
	TileTool_DOGotoIsle
};

/// <summary>
/// Written by SetToolTile and read on click; before SetToolTile runs, a click calls slot 0 with
/// (0,0).
/// </summary>
int mFuncTool = 0;
int[] mTwoArgs = new int[2];

/// <summary>
/// Must run before SetToolTile, which dereferences mGo and mSIcon. The click handler is assigned,
/// not added, so it replaces any earlier onClick delegate on this object.
/// </summary>
public void Init() {
	mGo = gameObject;
	mTrans = GCBetter.X_GetComponent<Transform>(this);
	mSIcon = M3CC_LABEL.FindCall_img(mTrans,"Sprite");
	M3CC_LABEL.SetTeColDepth(mGo,(float)-3.5);
	UIEventListener uieml = UIEventListener.Get(mGo);
	uieml.onClick = M3UI_DOGotoFuncTool;
}

static void TileTool_DOGotoDummy(int X,int Y) {

}



/// <summary>
/// Acts only when the combat target has ScoutType 110 and bySubtype 3; otherwise the tap does
/// nothing. The storage frame opens from the acknowledgement handler, not here.
/// </summary>
static void TileTool_DOGotoStorage(int X,int Y) {
  if( M3CC_COMBAT.ScoutType == 110 && M3CC_COMBAT.bySubtype == 3 ) {
	int STORGE_ID_GATHER = 28;
	FortressData.ReqStorageOperate(STORGE_ID_GATHER,0,0);
	HordeData.SetOnHordeOperateRst(M3UI_onAckStorageGetRst);
  }
}


/// <summary>
/// If the frame cannot be created it returns before locking touch, so no lock is left on. Touch is
/// released by the first slide-finished callback.
/// </summary>
static void M3UI_onAckStorageGetRst() {
	M3HordeStorage frame = M3UI2DParent.GetOrCreateFrame<M3HordeStorage>();
        if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
        frame.ToBuild();
	frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
}


/// <summary>
/// Type 5 tiles open the fortress frame and all others open the tile intro; net.m_mode == 1 picks
/// the full build over the guest build. The fortress frame calls Popup before it is filled, while
/// the intro frame is filled before Popup.
/// </summary>
static void TileTool_DOGotoInfo(int X,int Y) {
	TiledName entry = TiledStorgeCacheData.GetTiled(X,Y);
	if( entry == null ) {
		return;
	}

	if( entry.byType == 5 ) {
		M3SIDFort frame = M3UI2DParent.GetOrCreateFrame<M3SIDFort>();
	        if( frame == null ) {
			return;
		}
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
		bool isLoggedIn  = ( net.m_mode == 1 );
		if( isLoggedIn ) {
			frame.BuildFortress(X,Y,entry);
		} else {
			frame.BuildGuest(X,Y,entry);
		}
	} else {
		M3TileIntro frame = M3UI2DParent.GetOrCreateFrame<M3TileIntro>();
	        if( frame == null ) {
			return;
		}
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		bool isLoggedIn  = ( net.m_mode == 1 );
		if( isLoggedIn ) {
			frame.Build(X,Y,entry);
		} else {
			frame.BuildGuest(X,Y,entry);
		}
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
	}
	
}

/// <summary>
/// The tile's own panel, for the target that the tap on the map set in M3CC_COMBAT: its scout,
/// attack, assist and bookmark buttons, or only its details on another server.
/// </summary>
static void TileTool_DOGotoIsle(int X,int Y) {
	TiledName entry = TiledStorgeCacheData.GetTiled(X,Y);
	if( entry == null ) {
		return;
	}
	M3Isle frame = M3UI2DParent.GetOrCreateFrame<M3Isle>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
	frame.AddOnFinished(frame.M3UI_DOUpdateFader);
	frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
	if( net.m_mode == 1 ) {
		frame.Build(X,Y,entry);
	} else {
		frame.BuildGuest(X,Y,entry);
	}
	frame.Popup(M3UI2DParent.DEPTH_TOP2);
}

/// <summary>
/// Only checks that the tile is cached before handing off to the attack flow, which repeats the
/// same lookup.
/// </summary>
static void TileTool_DOGotoOccupied(int X,int Y) {

	TiledName entry = TiledStorgeCacheData.GetTiled(X,Y);
	if( entry == null ) {
		return;
	}
	TileTool_DOGotoAttack(X,Y);

}

/// <summary>
/// The scout cost comes from a level: ScoutType 3 first maps byLevel through GetNpclvlForScout, and
/// other types use byLevel directly. If the cost exceeds the player's gold, a message with the cost
/// is shown and nothing else happens. Otherwise a confirmation dialog runs M3UI_DOScout_Callback on
/// confirm; no gold is taken here.
/// </summary>
static void TileTool_DOGotoScout(int X,int Y) {
	int NpcLevel = M3CC_COMBAT.byLevel;
	if( M3CC_COMBAT.ScoutType == 3 ) {
		NpcLevel = xd_gameware.GetNpclvlForScout( M3CC_COMBAT.byLevel);
	}
	int CosetGold = xd_gameware.GetGoldForScout(NpcLevel);
	long OwnGold = ChaID.sData.nGold14;
	if( OwnGold < CosetGold ) {
		string Tips = mb.GetLangByTag("city_info_not_enough_money");
        	string NewString = string.Format(Tips,CosetGold);
		M3UIAck.GO_ack(NewString);
		return;
	}

	string format = mb.GetLangByTag("city_info_scout_tip");
        string BriefString = string.Format(format,CosetGold);
	M3UIConfirm frame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
	frame.AddOnFinished(frame.M3UI_DOUpdateFader);
	frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
	frame.M3UC_SetChoice(1);
	frame.Build(BriefString,M3UI_DOScout_Callback);
	frame.Popup(M3UI2DParent.DEPTH_TOP3);

}

/// <summary>
/// The acknowledgement handler is set before the request is sent, and the target comes from
/// M3CC_COMBAT rather than from the button's coordinates.
/// </summary>
static void M3UI_DOScout_Callback() {
	ScoutData.s_ScoutType = 0;
	ScoutData.onAckScoutTeRst = M3UI_onAckScoutTeRst;
	ScoutData.ReqScoutTe(M3CC_COMBAT.ScoutType,M3CC_COMBAT.PosX,M3CC_COMBAT.PosY);
}

/// <summary>
/// Only ScoutType 1, 2 and 3 are handled. The cost is recomputed with the same formula as
/// TileTool_DOGotoScout and deducted locally, so the two formulas must stay identical. The
/// deduction happens even if the result frame cannot be created.
/// </summary>
static void M3UI_onAckScoutTeRst() {
	

	bool Matched = 	( M3CC_COMBAT.ScoutType == 2 ) || ( M3CC_COMBAT.ScoutType == 1 ) || ( M3CC_COMBAT.ScoutType == 3 );
	if( !Matched ) {
		return;
	}

	
	int NpcLevel = M3CC_COMBAT.byLevel;
	if( M3CC_COMBAT.ScoutType == 3 ) {
		NpcLevel = xd_gameware.GetNpclvlForScout( M3CC_COMBAT.byLevel);
	}
	int CosetGold = xd_gameware.GetGoldForScout(NpcLevel);
	M3GameTe.Deduct_gold(CosetGold);

	
	M3UIScout frame = M3UI2DParent.GetOrCreateFrame<M3UIScout>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
	frame.AddOnFinished(frame.M3UI_DOUpdateFader);
	if( M3CC_COMBAT.ScoutType == 2 ) {
		frame.Build_player();
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
	} else if( M3CC_COMBAT.ScoutType == 1 ) {
		// For island scouts, the scouted owner name and capture flag are copied into the cached
		// tile before the island view is built.
		TileSetScoutResIsle();
		frame.Build_island();
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
	} else if( M3CC_COMBAT.ScoutType == 3 ) {
		frame.Build_npc();
		frame.Popup(M3UI2DParent.DEPTH_TOP2);
	}

}

static void TileSetScoutResIsle() {
	int PosX = M3CC_COMBAT.PosX;	int PosY = M3CC_COMBAT.PosY;
	TiledName entry = TiledStorgeCacheData.GetTiled(PosX,PosY);
	if( entry == null ) {
		return;
	}
	entry.szCharName = xd_gameware.BytesToStr(ScoutData.s_ScoutRes.szCharName5);
	entry.byBeCapture = ScoutData.s_ScoutRes.byAct3;
}

/// <summary>
/// Clears the ship and hero selection and sets CombatType 7 before opening the defended frame in
/// select state 2. Apart from the CombatType assignment, this matches M3UI_FleetToIsleCallback.
/// </summary>
static void TileTool_DOGotoAssistTo(int X,int Y) {
	
	TiledName entry = TiledStorgeCacheData.GetTiled(X,Y);
	if( entry == null ) {
		return;
	}
	

	M3CC_SHIP_DEFIND.COMBAT_SetZero();
	M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
	M3CC_COMBAT.CombatType = 7;
	M3UIDefended frame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	FormXDefault.STLast();
	frame.SetSelectState(2);
	frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
	frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker);
	frame.Build();
	frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
}


/// <summary>
/// Returns true only when the player's protection has already ended, so the caller can proceed at
/// once. For example, with an end time of 1000 and a current time of 990, SecsLeft is 10, so a
/// warning dialog appears and false is returned; the attack then continues only through
/// attackCallback on confirm. At time 1000, SecsLeft is 0 and the result is true. A frame that
/// cannot be created also yields false, so nothing happens.
/// </summary>
static bool CheckWarningAttack(Action attackCallback) {
	int curTimeSecs = xd_gameware.GetCurTime();
	int SecsLeft = M3CC_BUFF.BUFF_ProtectTeEndTimeSecs - curTimeSecs;
	bool noWarning = ( SecsLeft < 1 );
	bool toWarning = ( SecsLeft > 0 );
	if( toWarning ) {
		M3UIConfirm frame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if( frame == null ) {
			return false;
		}
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
		string format = mb.GetLangByTag("attack_warning");
		frame.M3UC_SetChoice(1);
		frame.Build(format,attackCallback);
		frame.Popup(M3UI2DParent.DEPTH_TOP3);
	}
	return noWarning;
}

/// <summary>
/// toWarning starts true, meaning the fleet screen opens directly. For player targets (ScoutType
/// 2), a target whose object id is already in the assist map only gets a message. Player targets
/// and ScoutType 100 or 110 targets whose tile subtype is not 4 ask for confirmation first while
/// the player is protected.
/// </summary>
static void TileTool_DOGotoAttack(int PosX,int PosY) {
	
	TiledName entry = TiledStorgeCacheData.GetTiled(PosX,PosY);
	if( entry == null ) {
		return;
	}
	
	bool toWarning = true;
	if( M3CC_COMBAT.ScoutType == 2 ) {
		Dictionary<ulong,TEAssistSCard> map = AssistData.s_TEAssistAMap;
        	if( map.ContainsKey(M3CC_COMBAT.qwObjID) ) {
        		string format = mb.GetLangByTag("troop_assisting");
        		M3UIAck.GO_ack(format);
        		return;
        	}
        	bool BeProtect = ChaID.sData.nProtectTe75 > 0;
        	if( BeProtect ) {
        		toWarning = CheckWarningAttack(M3UI_FleetToIsleCallback);
        	}
	} else if ( ( M3CC_COMBAT.ScoutType == 100 ) || ( M3CC_COMBAT.ScoutType == 110 )  ) {
		if( entry.bySubtype4 != 4 ) {
			bool BeProtect = ChaID.sData.nProtectTe75 > 0;
        		if( BeProtect ) {
        			toWarning = CheckWarningAttack(M3UI_FleetToIsleCallback);
        		}
		}
	}
	if( toWarning ) {
		M3UI_FleetToIsleCallback();
	}
}

/// <summary>
/// Unlike the assist path, this leaves M3CC_COMBAT.CombatType at whatever value it already holds.
/// </summary>
static void M3UI_FleetToIsleCallback() {
	M3CC_SHIP_DEFIND.COMBAT_SetZero();
	M3CC_SHIP_DEFIND.COMBAT_SetHeroZero();
	
	M3UIDefended frame = M3UI2DParent.GetOrCreateFrame<M3UIDefended>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	FormXDefault.STLast();
	frame.SetSelectState(2);
	frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
	frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker);
	frame.Build();
	frame.ToSlide(M3UI2DParent.DEPTH_TOP2);
}

/// <summary>
/// Ignores the coordinates and only switches the game UI's scene state, doing nothing if the game
/// UI is absent.
/// </summary>
static void TileTool_DOGotoBaseCity(int X,int Y) {
	M3UIGame uiGame = M3GameTe.gameUI;
	if( uiGame == null ) {
		return;
	}
	uiGame.Game_onSwitchSceneState();
}

/// <summary>
/// Calls ToSlide before Build, and pairs the idle-on at slide end with idle-done on dismissal.
/// </summary>
static void TileTool_DOGotoCongress(int X,int Y) {
	
	
	TiledName entry = TiledStorgeCacheData.GetTiled(X,Y);
	if( entry == null ) {
		return;
	}
	
	M3UIPalace frame = M3UI2DParent.GetOrCreateFrame<M3UIPalace>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
	frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
	frame.AddOnSlideTo(M3GameTe.DOIdleOn);
	frame.AddOnDismissed(M3GameTe.DOIdleDone);
	frame.ToSlide(M3UI2DParent.DEPTH_TOP1);
	frame.Build(entry);
}

static void TileTool_DOGotoAirport(int X,int Y) {
	TiledName entry = TiledStorgeCacheData.GetTiled(X,Y);
	if( entry == null ) {
		return;
	}
	
	M3SIDAirport frame = M3UI2DParent.GetOrCreateFrame<M3SIDAirport>();
	if( frame == null ) {
		return;
	}
	M3GameTe.TouchProtect(true);
        frame.Set1stOnFinished(M3GameTe.TouchProtect_dis);
	frame.AddOnFinished(frame.M3UI_DOUpdateFader);
	frame.AddOnFinished(frame.M3UI_DOUpdateScaler);
	frame.BuildCaptial(X,Y,entry);
	frame.Popup(M3UI2DParent.DEPTH_TOP2);
}


/// <summary>
/// The result handler is registered before the request; the troop stats open only when the
/// acknowledgement arrives.
/// </summary>
static void TileTool_DOShowTroops(int PosX,int PosY) {
	FortressData.SetOnHordeTroopRst(M3UI_onAckHordeTroopRst);
	FortressData.ReqGetHordeTroop(PosX,PosY);
}

static void M3UI_onAckHordeTroopRst() {
	M3HordeTroop.M3UI_StatsHordeTroop(M3UI2DParent.DEPTH_TOP2);
}

/// <summary>
/// mFuncTool must lie within 0..15; the null check only covers an empty slot in the table.
/// </summary>
void M3UI_DOGotoFuncTool(GameObject go) {
	Action<int,int> TeFunc =FeaturesFunc[mFuncTool];
	if( TeFunc != null ) {
		TeFunc(mTwoArgs[0],mTwoArgs[1]);
	}
}

/// <summary>
/// Tool 0 marks the button uncolored, and any positive id colors it. iTool indexes both tables, so
/// it must also lie within 0..15.
/// </summary>
public void SetToolTile(int iTool,int POS_X,int POS_Y) {
	mFuncTool = iTool;
	mTwoArgs[0] = POS_X;	mTwoArgs[1] = POS_Y;
	
	bool isColored = ( iTool > 0 );
	M3CC_LABEL.SetButtonIcon(mGo,isColored);
	mSIcon.spriteName = FeaturesIconArray[iTool];
	
}
}
